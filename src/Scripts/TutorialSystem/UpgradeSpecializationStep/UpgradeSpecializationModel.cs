/*
 * Progress step data naming the specialization whose upgrades are counted.
 */
using UnityEngine;

public class UpgradeSpecializationModel : ProgressStepModel
{
    public Currency Specialization;
}
