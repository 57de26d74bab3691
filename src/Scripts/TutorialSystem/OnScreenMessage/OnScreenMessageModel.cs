/// <summary>
/// Data for an on-screen message step: the text and a delay flag.
/// </summary>
public class OnScreenMessageModel : StepModel
{
	public bool HasDelay;

    public string MessageText;	
}
