/// <summary>
/// Tutorial step that completes once enough buildings in the step's city reach the model's Floor
/// level. It checks progress at start and again on each BlockBuilded event, reports the count to
/// GoalController, and unsubscribes in Dispose.
/// </summary>
public class BuildAFloorController : StepController
{
    public override void StartStep(StepModel stepModel)
    {
        checkProgress();

        Events.BlockBuilded.Subscribe(onBlockBuilded);
    }

    public override void Dispose()
    {
        Events.BlockBuilded.Unsubscribe(onBlockBuilded);
        base.Dispose();
    }

    private void onBlockBuilded()
    {
        checkProgress();
    }

    private void checkProgress()
    {
        int currentCount;

        // The city on screen is counted from BuildController's house list, and any other city from
        // its stored Buildings.
        if (City.GetByID(baseModel.CityID).IsCurrent)
        {
            currentCount = BuildController.HouseBuildingList.FindAll(x => x.Lvl >= (baseModel as BuildAFloorModel).Floor).Count;
        }
        else
        {
            currentCount = 0;

            foreach (var building in City.GetByID(baseModel.CityID).Buildings)
            {
                if (building.Lvl >= (baseModel as BuildAFloorModel).Floor)
                {
                    currentCount++;
                }
            }
        }

        GoalController.Instance.UpdateProgress(currentCount);

        // RequiredValue resolves to BuildAFloorModel.ResultBuildingsCount, a cached target that
        // includes buildings already present on first read.
        if (currentCount >= (baseModel as BuildAFloorModel).RequiredValue)
        {
            EndStep();
        }
    }
}
