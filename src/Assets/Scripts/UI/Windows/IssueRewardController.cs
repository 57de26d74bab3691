/*
 * A reward popup. Start fills the view with the serialized soft, wood and stone amounts and hooks
 * the button, which adds all three amounts to the economy and closes the current window.
 */
using System.Linq;

public class IssueRewardController : WindowController 
{
    public long SoftAmount;

    public long WoodAmount;

    public long StoneAmount;

    void Start()
    {
        (view as IssueRewardView).Button.onClick.AddListener(onButtonClick);
        (view as IssueRewardView).SetFieldsText(SoftAmount, WoodAmount, StoneAmount);
    }

    private void onButtonClick()
    {
        EconomyController.Instance.Add(new Cash[] { new Cash(SoftAmount, Currency.Soft), new Cash(WoodAmount, Currency.Wood), new Cash(StoneAmount, Currency.Stone) }.ToList());
        UiController.Instance.CloseCurrentWindow();
    }
}
