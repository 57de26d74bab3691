/*
 * Popup view for a locked city: it sets the title and shows exactly one of the buy and inactive
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedCityView : PopupView {

	[SerializeField]
	Text cityTitle;

	[SerializeField]
	GameObject BuyCityButtonGO;

	[SerializeField]
	GameObject UnactiveButtonGO;


	public void Initialize( string cityName ) {
		// The text is assigned before Localizator is added to the same object.
		cityTitle.text = cityName;
		cityTitle.gameObject.AddComponent<Localizator>();
	}

	public void SetState(bool state) {
		BuyCityButtonGO.SetActive(state);
		UnactiveButtonGO.SetActive(!state);
	}


	public GameObject GetCurrentButton() {
		// Returns whichever button SetState last left active.
		return BuyCityButtonGO.activeSelf ? BuyCityButtonGO : UnactiveButtonGO; 
	}
}
