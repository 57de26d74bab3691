/// <summary>
/// Step settings that choose the 3D target type and whether to force a spawn.
/// </summary>
public class TapOn3DTargetModel : StepModel
{
	public enum ObjectTypes
	{
		Market,
		Singleton,
		Area
	}

	public bool ForceSpawn;
	public ObjectTypes ObjectType;
}
