/// <summary>
/// Six values numbered 0 to 5; none is 0, the default.
/// </summary>
public enum State
{
    none,
    init,
    idle,
    build,
    ui,
    externalActivity
}
