/*
 * Names the event a wait step listens for and the seconds to wait after it fires.
 */
using Tutorial;

public class WaitForEventModel : StepModel
{
    public string EventName;
    public float PostEventDelayTime;
}
