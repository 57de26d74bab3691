/*
 * Shows the given title, content and button texts and passes the click action to the button's
 * SetListner.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class NotifyMeScreenView : PopupView
{
	public Text TitleText;
	public Text ContentText;
	public Text ButtonText;
	public Button ActionButton;

	public void Initialize(string title, string content, string actionBtn, UnityAction onButtonClick)
	{
		TitleText.text = title;
		ContentText.text = content;
		ButtonText.text = actionBtn;

		ActionButton.onClick.SetListner(onButtonClick);
	}
}
