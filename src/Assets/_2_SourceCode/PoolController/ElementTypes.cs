public enum ElementTypes
{
}
