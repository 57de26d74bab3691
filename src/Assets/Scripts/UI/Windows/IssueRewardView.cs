/*
 * Holds the reward button and three texts that show the soft, wood and stone amounts as plain
 * numbers.
 */
using UnityEngine.UI;

public class IssueRewardView : PopupView 
{
    public Text SoftField;

    public Text WoodField;

    public Text StoneField;

    public Button Button;

    public void SetFieldsText(long soft, long wood, long stone)
    {
        SoftField.text = soft.ToString();
        WoodField.text = wood.ToString();
        StoneField.text = stone.ToString();
    }
}
