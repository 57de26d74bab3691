/// <summary>
/// Step data holding the ID of the city the player must reach.
/// </summary>
public class GoToCityModel : StepModel
{
	public int To;
}
