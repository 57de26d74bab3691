using UnityEngine;
using UnityEngine.UI;

public class CashView : View
{
    [SerializeField] private Text amountField;
    [SerializeField] private Image icon;
    [SerializeField] private Image bigIcon;

    public bool DisplayBigIcon
    {
        set
        {
            icon.gameObject.SetActive(!value);
            bigIcon.gameObject.SetActive(value);
        }
    }

    public void Initialize(Currency currency)
    {
        Specialization specialization;
        if (!Specialization.SpecByCurrency.TryGetValue(currency, out specialization)) return;

        icon.sprite = specialization.CurrencyDashBoardSprite;
        bigIcon.sprite = specialization.MarketItemSprite;
    }

    public void UpdateField(long amount)
    {
        amountField.text = BigNumber.Get(amount);
    }

    public override void Display(bool value)
    {
        gameObject.SetActive(value);
    }
}
