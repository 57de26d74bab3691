/*
 * Polls the step's Condition every frame after StartStep. It ends the step once, then disables
 * itself so Update stops.
 */
using UnityEngine;

public class DoConditionController : StepController
{
    private DoConditionModel model;

    public override void StartStep(StepModel stepModel)
    {
        model = stepModel as DoConditionModel;
        enabled = true;
    }

    void Update()
    {
        if (model.Condition.isCompleted())
        {
            EndStep();
            enabled = false;
        }
    }
}
