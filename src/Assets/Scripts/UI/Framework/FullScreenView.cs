/// <summary>
/// Window view subclass that adds no members to WindowView.
/// </summary>
public class FullScreenView : WindowView
{
}
