public enum Materials
{
}
