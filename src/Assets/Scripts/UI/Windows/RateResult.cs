/// <summary>
/// Published with Events.Rated to say which button the player chose.
/// </summary>
public enum RateResult
{
    Store,
    FeedBack
}
