/// <summary>
/// Currencies: Soft, Hard, Bread, Wood, Stone, Meat, Steel, Def and neutral.
/// </summary>
public enum Currency
{
    Soft,
    Hard,
    Bread,
    Wood,
    Stone,
    Meat,
    Steel,
    Def,
    neutral
}
