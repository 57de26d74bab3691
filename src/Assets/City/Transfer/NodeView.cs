/*
 * Draws a transfer node: a filled or empty sprite, a colour set by lock state or transfer stage,
 * and scale tweens through LeanTween. Initialize adds the Button that NodeController listens to
 * and returns this so calls can be chained.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeView : MonoBehaviour {
	private static Color unlockedColor = Color.white;
	/// <summary>
	/// Color times a float scales alpha too, so the locked colour is (0.6, 0.6, 0.6, 0.6).
	/// </summary>
	private static Color lockedColor = Color.white * .6f;

	Image NodeImg;

	[HideInInspector]
	public Button Button;

	public bool isHintFlipped;

	const float pulsingTime = 1;
	const float scaleTime = .1f;

	const float scaleRate = 1.2f;

	LTDescr tween;


	public NodeView Initialize() {
		NodeImg = GetComponent<Image>();
		Button = NodeImg.gameObject.AddComponent<Button>();


		return this;
	}

	public void SetLockState( bool value ) {
		NodeImg.color = value ? unlockedColor : lockedColor;
	}

	public void SetCompleteState( bool value ) {

		if (value) {
			// Only the completed state plays the scale pop; the processing state only changes
			// colour.
			scale( scaleRate );
		}

		NodeImg.color = value ? Singleton.Singleton<UiModel>.Instance.TransferAccentColor : Singleton.Singleton<UiModel>.Instance.TransferProcessingColor;
	}

	public void ResetScale() {
		gameObject.transform.localScale = Vector3.one;
	}

	void scale( float size ) {
		// Grows to 1.2 in 0.1 s, then onComplete settles back to 1 over 0.4 s.
		LeanTween.scale( gameObject, Vector3.one * scaleRate, scaleTime ).setEase( Singleton.Singleton<UiModel>.Instance.BounceStart )
			.setOnComplete( onComplete );
	}

	void onComplete() {
		LeanTween.scale( gameObject, Vector3.one, .4f ).setEase( Singleton.Singleton<UiModel>.Instance.BounceComplete );
	}


	public void setPulsing( float size ) {
		// Ping-pongs between scales 1 and 1.2 at one second per leg; setRepeat(-1) keeps it
		// looping indefinitely.
		LeanTween.value( gameObject, Vector3.one, Vector3.one * scaleRate, pulsingTime ).setEase( LeanTweenType.linear )
			.setLoopPingPong().setRepeat( -1 ).setOnUpdate( ( Vector3 val ) => {
				transform.localScale = val;
			} );
	}

	public void SetFill( bool value ) {
		NodeImg.sprite = value ? Singleton.Singleton<UiModel>.Instance.Node_Filled : Singleton.Singleton<UiModel>.Instance.Node_Empty;
	}

	void OnDisable() {
		if (tween != null)
			tween.reset();
	}
}
