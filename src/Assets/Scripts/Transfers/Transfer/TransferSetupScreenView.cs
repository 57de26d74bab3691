/*
 * Transfer setup window with two tabs, currency selection and amount selection, that passes every
 * choice on to TransferController. Its controller picks the tab to show. Currency items under the
 * currency tab, the amount slider and the apply button are wired in Awake, and the slider and
 * button are unwired in OnDestroy. Slider changes refresh the amount and time labels through the
 * transfer controller, and the apply button sends the slider value as the final amount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TransferSetupScreenView : FullScreenView
{
	[SerializeField]
	GameObject selectCurrencyTab;

	[SerializeField]
	GameObject selectAmountTab;

	[SerializeField]
	TransferController transferController;

	[SerializeField]
	Text amountField;

	[SerializeField]
	Text timeField;

	[SerializeField]
	Image currencyImage;

	GameObject currentTab;

	public List<Transfer.TransferItem> CurrencyItems;

	[SerializeField]
	Slider amountSlider;

    public Button applyAmountButton;

	void Awake()
	{
		// Collected once in Awake from the currency tab's children.
		CurrencyItems = selectCurrencyTab.GetComponentsInChildren<Transfer.TransferItem>().ToList();
		amountSlider.onValueChanged.AddListener(OnSliderValueChange);
		applyAmountButton.onClick.AddListener(onAmountApplyBtnClick);
	}

    public Transfer.TransferItem GetCurrencyItem(Currency cur)
    {
        return CurrencyItems.Find(x => x.Currency == cur);
    }

	void OnDestroy()
	{
		amountSlider.onValueChanged.RemoveListener(OnSliderValueChange);
		applyAmountButton.onClick.RemoveListener(onAmountApplyBtnClick);
	}
    
	public override void Show()
	{
		base.Show();
	}

	public override void Close()
	{
		base.Close();
	}

	public void DisplayTab(Transfer.SetupTabs name)
	{
		if (currentTab != null)
		{
			currentTab.SetActive(false);
		}
		// Opening the amount tab refreshes the labels from the current slider value, so they are
		// filled before the slider is moved.
		if (name == Transfer.SetupTabs.Amount)
		{
			transferController.OnAmountSliderChange(amountField, timeField, amountSlider.value, applyAmountButton);
        }
		currentTab = getTabByName(name);
		currentTab.SetActive(true);

	}

	GameObject getTabByName(Transfer.SetupTabs name)
	{
		switch (name)
		{
			case Transfer.SetupTabs.Currency:
				return selectCurrencyTab;
			case Transfer.SetupTabs.Amount:
				return selectAmountTab;
			default:
				return null;
		}
	}

	public void OnCurrencySelected(Currency cur)
	{
		transferController.OnCurrencySelected(cur);
	}

	public void OnSliderValueChange(float value)
	{
		transferController.OnAmountSliderChange(amountField, timeField, value, applyAmountButton);
	}

	void onAmountApplyBtnClick()
	{
		transferController.OnAmountSelected(amountSlider.value);
	}

	/// <summary>
	/// The sprite is looked up through Specialization.SpecByCurrency for the chosen currency.
	/// </summary>
	public void SetCurrentCurrency(Currency cur)
	{
		currencyImage.sprite = Specialization.SpecByCurrency[cur].MarketItemSprite;
	}

	public void DisplayCurrencies(List<Currency> currencies)
	{
	}
}
