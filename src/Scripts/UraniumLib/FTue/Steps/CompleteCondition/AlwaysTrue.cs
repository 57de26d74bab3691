using UnityEngine;

/// <summary>
/// SHOULD BE ATTACHED ONLY IF THERE ISNT ANY OTHER CONDITION
/// </summary>
public class AlwaysTrue : ConditionContainer
{
    public override bool Confirm(params object[] parameters)
    {
        // The parameters are ignored, so the condition is met immediately.
        return true;
    }
}
