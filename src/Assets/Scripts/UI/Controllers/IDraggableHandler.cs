/// <summary>
/// Callbacks Draggable raises on activation, leaving, re-entering and release.
/// </summary>
public interface IDraggableHandler
{
    void OnActivate();
    void OnExit();
    void OnEnter();
    void OnDeactivate(bool isHover);
}
