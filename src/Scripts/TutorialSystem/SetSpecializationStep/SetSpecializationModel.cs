/*
 * Data naming the specialization whose building purchase completes the step.
 */
using UnityEngine;

public class SetSpecializationModel : StepModel 
{
    public Currency Specialization;
}
