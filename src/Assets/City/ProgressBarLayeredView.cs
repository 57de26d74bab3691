/*
 * Fills a layered progress bar by moving the right edge of ProgressBarTransform relative to the
 * background width, adjusted by BorderSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarLayeredView : MonoBehaviour {
	public float DebugFillRate;

	public RectTransform ProgressBarTransform;
	public RectTransform BackGroundTransform;
	public int BorderSize;

	float currentFillAmount;

	public void UpdateFillRate( float fillRate ) {
		if (fillRate > 1f)
			fillRate = 1f;
		// offsetMax.x = -(W - W*f - B): with W 200, f 0.25 and B 4 this gives -146. Values above 1
		// are capped; lower values pass through unchanged.
		ProgressBarTransform.offsetMax = new Vector2( -( BackGroundTransform.rect.width - BackGroundTransform.rect.width * fillRate - BorderSize ), 0 );
	}


	/// <summary>
	/// Editor context-menu action that applies DebugFillRate with the same formula, without the
	/// cap.
	/// </summary>
	[ContextMenu( "SetDebugFillRate" )]
	void SetFillAmount() {
		ProgressBarTransform.offsetMax = new Vector2( -( BackGroundTransform.rect.width - BackGroundTransform.rect.width * DebugFillRate - BorderSize ), 0 );
	}

}
