/*
 * View for the global map screen. It switches between a selection layout, with bank and action
 * panels visible, and a transfer layout, with a tinted background, the transfer layer and a cancel
 * button. It can also inset the whole rect on one side in landscape.
 */
using UnityEngine;
using UnityEngine.UI;
using Transfer;

public class GlobalMapView : FullScreenView {

	[Bind]
	UiModel uiModel;

	[SerializeField] Color tintedColor;
	[SerializeField] Color transpColor;



	[SerializeField]
	GameObject selectionLayer;

		[SerializeField]
		GameObject transferLayer;

	[SerializeField]
	GameObject globalBankRoot;

	[SerializeField]
	GameObject actionPannelRoot;

	[SerializeField]
	Image tintLayer;

	[SerializeField]
	GameObject cancellButtonContainer;

	public GameObject TransferButton;

	public override void Show() {

		// Activates the city bank object held by UiController before the base Show runs.
		UiController.Instance.CurrentCityBankViewGO.SetActive(true);

		base.Show();
	}

	public override void Close() {
		base.Close();
	}

	public void DisplayPannels( bool value ) {

		globalBankRoot.SetActive( value );
		actionPannelRoot.SetActive( value );
	}

	public void DisplayTint( bool value ) {


		// For true, the tint runs from transpColor to tintedColor over 0.5 s with easeOutExpo; for
		// false, it runs the other way.
		Color color = value ? transpColor : tintedColor;
		Color toColor = !value ? transpColor : tintedColor;


		LeanTween.value( gameObject, color, toColor, .5f )
			.setOnUpdate( ( Color val ) => {
				tintLayer.color = val;
			} ).setEase( LeanTweenType.easeOutExpo );
	}

	public void SwitchLayer( bool isSelection ) {
		// Selection shows the panels and clears the tint; transfer hides the panels and tints, and
		// shows the transfer layer and cancel container.
		DisplayPannels(isSelection);
		DisplayTint( !isSelection );
		transferLayer.SetActive(!isSelection);
		cancellButtonContainer.SetActive( !isSelection );
	}


	public void ModifyToIPhoneX(ScreenOrientation orientation) {

		var rectTransform = transform as RectTransform;

		// With an IPhoneX_Offset of 40, LandscapeLeft pulls the right edge in by 40 and
		// LandscapeRight pushes the left edge in by 40. Other orientations leave the rect as it
		// is.
		if (orientation == ScreenOrientation.LandscapeLeft) {
			rectTransform.offsetMin = Vector2.zero;
			rectTransform.offsetMax = new Vector2(-uiModel.IPhoneX_Offset, 0);
		} else if (orientation == ScreenOrientation.LandscapeRight) {
			rectTransform.offsetMin = new Vector2(uiModel.IPhoneX_Offset, 0);
			rectTransform.offsetMax = Vector2.zero;
		}
	}
}
