public enum SideTypes
{
}
