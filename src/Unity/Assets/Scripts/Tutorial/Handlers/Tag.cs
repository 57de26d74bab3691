/// <summary>
/// One value, Automation, numbered 0; ComponentTag holds lists of it.
/// </summary>
public enum Tag
{
    Automation
}
