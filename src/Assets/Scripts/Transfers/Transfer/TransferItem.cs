/*
 * A clickable currency entry: it adds its own Button at Start and, on click, passes its Currency
 * to the transfer setup screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Transfer
{
	public class TransferItem : MonoBehaviour
	{
		public Currency Currency;
		Button button;

		private void Start()
		{
			button = gameObject.AddComponent<Button>();
			button.onClick.AddListener(OnClick);

		}
 
		private void OnDestroy()
		{
			button.onClick.RemoveListener(OnClick);
		}

		public void OnClick()
		{
			UiController.GetWindowView<TransferSetupScreenView>().OnCurrencySelected(Currency);
		}
	}
}
