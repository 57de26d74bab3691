namespace DI
{
    public enum DISources
    {
        Scene
    }
}
