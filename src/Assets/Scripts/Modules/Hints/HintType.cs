/// <summary>
/// Hint kinds the player can learn; PlaceNewBlocks is the only one.
/// </summary>
public enum HintType
{
    PlaceNewBlocks
}
