/// <summary>
/// Enum with no named constants; only its zero default exists.
/// </summary>
public enum ElementTypes
{
}
