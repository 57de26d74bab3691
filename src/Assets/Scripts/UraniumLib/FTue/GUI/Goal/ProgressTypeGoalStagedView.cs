/*
 * Progress-bar goal view that also writes progress as text. It starts at "0/max" and formats both
 * numbers with BigNumber on each update.
 */
using TMPro;

public class ProgressTypeGoalStagedView : ProgressTypeGoalView
{
    public TextMeshProUGUI ProgressTextField;
    public override void Initialize(string textContent, long maxProgressStage)
    {
        base.Initialize(textContent, maxProgressStage);

        ProgressTextField.text = ("0/" + maxProgressStageCached);
    }

    public override void UpdateProgress(long currentProgress)
    {
        base.UpdateProgress(currentProgress);

        ProgressTextField.text = (BigNumber.Get(currentProgress) + "/" + BigNumber.Get(maxProgressStageCached));
    }
}
