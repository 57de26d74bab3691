/*
 * Shows the message of the MessageController from InitialParameters[0], closes on a screen press,
 * and ends that message's step after the window closes.
 */
using UnityEngine;

public class DialogueScreenController : WindowController {

    MessageController messageController;

    public void OnScreenPress()
    {
        UiController.Instance.CloseCurrentWindow();
    }

    public override void Invoke()
    {
        base.Invoke();
        messageController = this.InitialParameters[0] as MessageController;
        messageController.OnInvoke();
        (this.View as MessageView).Initialize(messageController.model.Text, messageController.model.Sprite);
    }

    public override void Close()
    {
        base.Close();
        messageController.EndStep();
    }
}
