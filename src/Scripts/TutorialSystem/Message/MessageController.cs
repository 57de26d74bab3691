/// <summary>
/// Step that stores its MessageModel and opens the Dialogue window, passing itself.
/// </summary>
public class MessageController : StepController
{
    public MessageModel model;

    public override void StartStep(StepModel stepModel)
    {
        model = stepModel as MessageModel;
        UiController.ShowWindow(WindowName.Dialogue, this);
    }

    public void OnInvoke()
    {
    }
}
