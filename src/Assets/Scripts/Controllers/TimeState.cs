/// <summary>
/// Unlock lifecycle of an area: locked, counting down, then unlocked.
/// </summary>
public enum TimeState
{
    Locked,
    Proceccing,
    Unlocked
}
