/*
 * Draws a transfer link as three layers under child 0: a base Image tinted by lock state, a
 * scrolling RawImage for flow, and a filled Image for progress. Initialize must run first, since
 * it finds all three layers and adds the scroller. SetDirection flips the fill origin and the
 * scroll together.
 */
using UnityEngine;
using UnityEngine.UI;
using Singleton;

public class LinkView : MonoBehaviour {
	/// <summary>
	/// Both colours are half transparent; the locked one differs only in RGB greyed to 0.75.
	/// </summary>
	private static Color inactiveColor = new Color( .75f, .75f, .75f, .5f );
	private static Color activeColor = new Color( 1, 1, 1, .5f );

	//Initial Layer
	Image InactiveLayer;
	RawImage ProcessingLayer;
	Image ComplitingLayer;

	TileOffsetAnimator_Raw tilingAnimator;

	const float flowSpeed = .7f;

	public void Initialize() {
		var layerGroup = transform.GetChild( 0 );
		InactiveLayer = layerGroup.GetChild( 0 ).GetComponent<Image>();

		ProcessingLayer = layerGroup.GetChild( 1 ).GetComponent<RawImage>();
		tilingAnimator = ProcessingLayer.gameObject.AddComponent<TileOffsetAnimator_Raw>();

		// internalDirection -1 flips the texture vertically in the animator's SetDirection; 0.7 is
		// the scroll speed in UV units per second.
		tilingAnimator.Initialize(-1, flowSpeed);

		ComplitingLayer = layerGroup.GetChild( 2 ).GetComponent<Image>();

	}

	public void SetLockState( bool value ) {
		InactiveLayer.color = value ? activeColor : inactiveColor;
	}

	public void SetProcessing( bool value ) {

		ProcessingLayer.gameObject.SetActive( value );
		// The progress layer is shown and hidden together with the flow layer.
		ComplitingLayer.gameObject.SetActive( value );

	}

	public void SetInactive() {
		ProcessingLayer.gameObject.SetActive( false );
		ComplitingLayer.gameObject.SetActive( false );
	}

	public void SetFillAmount( float value ) {
		ComplitingLayer.fillAmount = value;
	}

	public void SetDirection( bool isForward ) {
		// Forward fills from the left edge and backward from the right; this only has an effect on
		// a horizontally filled Image.
		ComplitingLayer.fillOrigin = (int)( isForward ? Image.OriginHorizontal.Left : Image.OriginHorizontal.Right );
		tilingAnimator.SetDirection( isForward );
	}

	public Vector3 GetBottomPos() {
		var corners = new Vector3[4];
		RectTransform rt = ComplitingLayer.GetComponent<RectTransform>();
		// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so averaging
		// corners 0 and 3 gives the midpoint of the bottom edge.
		rt.GetWorldCorners( corners );

		return ( corners[0] + corners[3] ) / 2;
	}


	public Vector3 GetTopPos() {
		var corners = new Vector3[4];
		RectTransform rt = ComplitingLayer.GetComponent<RectTransform>();
		rt.GetWorldCorners( corners );

		// Corners 1 and 2 are top-left and top-right, so this gives the midpoint of the top edge.
		return ( corners[1] + corners[2] ) / 2;
	}

}
