/*
 * A popup offering push notifications. Invoke reads an AdPlacement, chooses title and content keys
 * for Automation or Transfer, and localizes them along with the button key. It wires the button to
 * enable notifications and close the window.
 */
using UnityEngine.Events;

public class NotifyMeScreenController : WindowController
{
	[Bind]
	private PushNotificationsController _pushNotificationsController;

	public override void Invoke()
	{
		base.Invoke();

		// The cast is unchecked, so the window must be opened with an AdPlacement as its first
		// parameter.
		var placement = (AdPlacement)InitialParameters[0];

		string titleKey = string.Empty;
		string contentKey = string.Empty;

		string actionBtnKey = "NotifyMe.Button";
		
		switch (placement)
		{
			case AdPlacement.Automation:
				titleKey = "NotifyMe.Automation.Title";
				contentKey = "NotifyMe.Automation.Content";
				break;
			case AdPlacement.Transfer:
				titleKey = "NotifyMe.Transfer.Title";
				contentKey = "NotifyMe.Transfer.Content";
				break;
			default:
				break;
		}

		(view as NotifyMeScreenView).Initialize(Localization.GetString(titleKey), Localization.GetString(contentKey), Localization.GetString(actionBtnKey), OnNotifyButtonClick);
	}

	private void OnNotifyButtonClick()
	{
		_pushNotificationsController.EnableNotifications();
		UiController.Instance.CloseCurrentWindow();
	}

	public override void Close()
	{		
		base.Close();
	}
}
