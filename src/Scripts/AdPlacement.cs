/// <summary>
/// Four values, Area to DailyDouble, numbered 0 to 3.
/// </summary>
public enum AdPlacement
{
    Area,
    Automation,
    Transfer,
    DailyDouble
}
