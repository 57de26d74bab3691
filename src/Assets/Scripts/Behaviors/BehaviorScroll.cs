/// <summary>
/// Popup behavior component that holds an integer ScrollContentIndex, fetched through
/// PopupView.GetBehavior.
/// </summary>
public class BehaviorScroll : BaseBehavior
{
    public int ScrollContentIndex { get; set; }
}
