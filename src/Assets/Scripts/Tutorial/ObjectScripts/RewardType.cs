/// <summary>
/// Reward kinds: Soft, Hard, Bread, Wood, Stone and AutomationSeconds.
/// </summary>
public enum RewardType
{
    Soft,
    Hard,
    Bread,
    Wood,
    Stone,
    AutomationSeconds
}
