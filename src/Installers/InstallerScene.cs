using UnityEngine;

public abstract class InstallerScene : MonoBehaviour
{
    protected Container Container { get; private set; }

    private void Awake()
    {
        Container = new Container();
        SP.Container = Container;
        InstallBindings();
        Container.InjectScene();
    }

    public virtual void InstallBindings()
    {
    }
}
