/*
 * Fills the city popup with the localized city name and building count, and shows the
 * extra-wallets row only when it has an active child.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityScreenView : PopupView {

    [SerializeField] Text cityTitle;
    [SerializeField] Text buildingsCountField;
    [SerializeField] GameObject AdditionalWalletsRoot;
    [SerializeField] Button EnterButton;
    
    public void Initialize(string cityName, int buildingsCount)
    {
        cityTitle.text = Localization.GetString(cityName);
        buildingsCountField.text = buildingsCount.ToString();

        int fieldsCount = 0;
        // Only children active on their own count; with none, the row hides.
        foreach (Transform field in AdditionalWalletsRoot.transform)
        {
            if (field.gameObject.activeSelf) fieldsCount++;
        }
        AdditionalWalletsRoot.SetActive(!(fieldsCount == 0));
    }
    public override void Close()
    {
        // Turns the row back on, so each opening starts with it shown before Initialize counts
        // again.
        AdditionalWalletsRoot.SetActive(true);
        base.Close();
    }

    public override void Show()
    {
        base.Show();
    }

    public GameObject GetActionButton()
    {
        return EnterButton.gameObject;
    }
}
