/// <summary>
/// Source of a reward: a tutorial goal or a rewarded video.
/// </summary>
public enum RewardPlacement
{
    TutorialGoal,
    RewardedVideo
}
