/*
 * Drives one city icon on the global map. It resolves its City from the last character of its
 * GameObject name, creates a CityThumbnailView on the same object, and sends button presses to the
 * City, LockedCity or NotImplemented windows. The icon shows when the Global window opens or
 * selection state is entered, and hides when the window closes or graph state is entered.
 * Initialize must run before anything touches view, and OnDestroy removes the four subscriptions
 * Initialize adds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CityThumbnailController : MonoBehaviour {

	City _model;


	City model {
		// Resolved on first read and cached after that; if City.GetByID yields null, the lookup
		// runs again on the next read.
		get {
			if (_model == null) {
				int cityID = getIDbyName( gameObject.name );
				_model = City.GetByID( cityID );
			} return _model;
		}
	}

	/// <summary>
	/// Only the final character is parsed, so "City7" gives 7 and IDs can only be 0–9; a name
	/// ending in a non-digit makes int.Parse throw FormatException.
	/// </summary>
	int getIDbyName(string name) {
		return int.Parse( name[name.Length - 1].ToString() );
	}

	public CityThumbnailView view;

	public void Initialize() {

		view = gameObject.AddComponent<CityThumbnailView>();
		view.Initialize( model, this );
		view.Display( false );

		// Must come after the view is created, because SetLockState only forwards to view.
		SetLockState( model.IsUnlocked );

		Events.WindowOpened( WindowName.Global ).Subscribe( OnGlobalMapOpen );
		Events.WindowClosed( WindowName.Global ).Subscribe( OnGlobalMapClose );

		Events.GlobalMapSelectionState.Subscribe(onGlobalMapSelectionState);
		Events.GlobalMapGraphState.Subscribe(onGlobalMapGraphState);
	}



	void onGlobalMapGraphState() {
		view.Display(false);
	}
	void onGlobalMapSelectionState() {
		view.Display(true);
	}

	void OnDestroy() {
		Events.WindowOpened( WindowName.Global ).Unsubscribe( OnGlobalMapOpen );
		Events.WindowClosed( WindowName.Global ).Unsubscribe( OnGlobalMapClose );

		Events.GlobalMapSelectionState.Unsubscribe(onGlobalMapSelectionState);
		Events.GlobalMapGraphState.Unsubscribe(onGlobalMapGraphState);
	}

	public void SetLockState( bool value ) {
		view.SetLockState( value );
	}

	public void OnGlobalMapClose() {
		view.Display( false );
	}

	public void OnGlobalMapOpen() {
		view.Display( true );
	}

	public void OnActiveButtonPress() {
		Debug.Log("OnActiveButtonPress");
		UiController.ShowWindow(WindowName.City, model);
	}

	public void OnLockedButtonPress() {
		// IDs at or past ImplementedCitiesCount get a placeholder popup. For example, with a count
		// of 4, ID 4 shows NotImplemented, while ID 3 opens LockedCity with this City as its
		// parameter.
		if (model.ID >= Settings.Data.ImplementedCitiesCount) {
			SharedPopupModel not_available_popup = new SharedPopupModel {
				Button = new ButtonModel() {
				Callback = UiController.Instance.CloseCurrentWindow,
				IsDefault = true,
				Text = "Common.GotIt"
			},
				TitleText = "NotImplementedScreen.Title",
				UpperContentText = "NotImplementedScreen.City.Text"
			};
			UiController.ShowWindow( WindowName.NotImplemented, not_available_popup );
		} else {
			UiController.ShowWindow( WindowName.LockedCity, model );
		}
	}

	void Update() {
		// Display(false) deactivates this object, which also stops Update, so holding A hides the
		// icon once rather than every frame.
		if (Debug.isDebugBuild && Input.GetKey("a"))
			view.Display(false);

	}

}
