/*
 * Base for steps with a numeric target. Goal text has the span that Extract finds between the <
 * and > markers replaced by RequiredValue, formatted with BigNumber.Get, so overrides of
 * RequiredValue show in the text.
 */
using UnityEngine;

public class ProgressStepModel : StepModel
{
    [SerializeField]
    protected long requiredValue;

    public override string GetGoalText()
    {
        var defaultText = base.GetGoalText();

        var valueToReplace = defaultText.Extract("<", ">", true);

        return defaultText.Replace(valueToReplace, BigNumber.Get(RequiredValue));
    }

    public virtual long RequiredValue
    {
        get { return requiredValue; }
        set { requiredValue = value; }
    }
}
