public enum Countries
{
}
