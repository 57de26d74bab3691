public interface IUpgradable
{
    void UpdateProgress(long currentProgress);
}
