public static class SP
{
    private static Container container = new Container();

    public static Container Container
    {
        get { return container; }
        set { container = value; }
    }

    public static T Get<T>()
    {
        return (T)container.Resolve(typeof(T));
    }
}
