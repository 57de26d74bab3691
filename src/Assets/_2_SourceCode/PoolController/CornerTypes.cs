public enum CornerTypes
{
}
