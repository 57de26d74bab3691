/*
 * Skips a tutorial step tagged Automation once the player's automation bonus is active; otherwise
 * starts it.
 */
using Tutorial;

public class TagHandler
{
    public HandleResult Handle(ComponentTag componentTag)
    {
        if (componentTag.Tags.Contains(Tag.Automation) 
            && ProgressController.PlayerData.PlayerBonuses.IsAutomated)
        {
            return HandleResult.SkipStep;
        }
        return HandleResult.StartStep;
    }
}
