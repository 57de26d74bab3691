public interface IStoreExternalListner
{
    void OnInitialized();
}
