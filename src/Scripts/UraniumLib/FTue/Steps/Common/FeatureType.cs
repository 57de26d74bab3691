/// <summary>
/// Fourteen values; none is 0, the default, and UiElement is 13.
/// </summary>
public enum FeatureType
{
    none,
    MarketScreen,
    MarketBlock,
    BuildingScreen,
    Editing,
    CameraScroll,
    Area,
    FirstFloor,
    Build,
    Hints,
    ItemSelect,
    GlobalScreen,
    ResourceCollecton,
    UiElement
}
