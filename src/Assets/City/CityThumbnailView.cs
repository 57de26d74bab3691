/*
 * Shows or hides a city icon and chooses which of its two buttons is visible. Display(true) hands
 * unhide to CoroutineUtils with a value that grows with the city ID. Display(false) hides the
 * object at once and clears mayUnhide, so an unhide still pending afterwards does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class CityThumbnailView : MonoBehaviour {
	Coroutine displayCoroutine;
	bool mayUnhide;

	private Button ActiveButton;
	private Button LockedButton;

	City model;
	CityThumbnailController controller;

	public void Initialize( City model, CityThumbnailController controller ) {

		this.model = model;
		this.controller = controller;

		// Expects child 0 to hold the active button at index 0 and the locked button at index 1;
		// both forward their clicks to the controller.
		ActiveButton = transform.GetChild(0).GetChild(0).GetComponent<Button>();
		LockedButton = transform.GetChild(0).GetChild(1).GetComponent<Button>();

		ActiveButton.onClick.AddListener(controller.OnActiveButtonPress);
		LockedButton.onClick.AddListener(controller.OnLockedButtonPress);
	}

	public void Display( bool value ) {
		if (value) {
			mayUnhide = true;
			float min = 0, max = .1f;
			// A draw from Rand.NextInSequence(0, 10) is divided by 100, then ID/12 is added: a
			// draw of 5 with ID 3 gives 0.05 + 0.25 = 0.3.
			float rand = ((float)Rand.NextInSequence( (int)(min * 100), (int)(max * 100) ) / 100) + ((float)model.ID / 12);
			displayCoroutine = CoroutineUtils.Start( unhide, rand, true );
		}
		else {
			mayUnhide = false;
			gameObject.SetActive( false );
		}


	}

	void unhide() {
		// Guards against a Display(false) that arrived after Display(true) scheduled this call.
		if (!mayUnhide)
			return;
		gameObject.SetActive( true );
		displayCoroutine = null;

	}


	public void SetLockState( bool value ) {
		// Exactly one of the two buttons is active at any time.
		ActiveButton.gameObject.SetActive( value );
		LockedButton.gameObject.SetActive( !value );
	}
	public GameObject GetLockedCityButton() {
		return LockedButton.gameObject;
	}
	public GameObject GetUnlockedCityButton() {
		return ActiveButton.gameObject;
	}
}
