/// <summary>
/// Two values: Batch is 0 and UnBatch is 1.
/// </summary>
public enum BatchTypes
{
    Batch,
    UnBatch
}
