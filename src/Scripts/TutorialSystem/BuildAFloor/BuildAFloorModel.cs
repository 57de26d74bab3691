/// <summary>
/// Step data for the build-a-floor tutorial, where Floor is the level to reach and RequiredValue is
/// redirected to a per-floor target kept in the player's tutorial data.
/// </summary>
public class BuildAFloorModel : ProgressStepModel
{
    public int Floor;
	
	/// <summary>
	/// Reads return the cached per-floor target, while writes still go to the serialized base
	/// field.
	/// </summary>
	public override long RequiredValue
	{
        get
        {
            return ResultBuildingsCount;
        }
        set
        {
            base.RequiredValue = value;
        }
	}
	
    public long ResultBuildingsCount
    {
        get
        {
			//If is it first run?
			if (ProgressController.PlayerData.Tutorial.GetStoryHouseCount(Floor) == 0)
			{
				var buildingsDatas = City.GetByID(CityID).Buildings;
				int buildingsCount = 0;
				foreach (var buildingData in buildingsDatas)
				{
					foreach (var position in buildingData.BlockPositions)
					{
						if ((int)position.y == Floor)
						{
							buildingsCount++;
							// A building is counted once, even if several of its blocks sit at
							// that height.
							break;
						}
					}
				}
                
				// For example, 3 buildings at this height and requiredValue 2 store 5. A stored 0
				// is recomputed on every read.
				ProgressController.PlayerData.Tutorial.SetStoryHouseCount(Floor, buildingsCount + (int)requiredValue);
			}
			return ProgressController.PlayerData.Tutorial.GetStoryHouseCount(Floor);

        }
    }
}
