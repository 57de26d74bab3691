/// <summary>
/// A currency together with a long amount of it.
/// </summary>
public interface ICash
{
    Currency Currency { get; }
    long Amount { get; }
}
