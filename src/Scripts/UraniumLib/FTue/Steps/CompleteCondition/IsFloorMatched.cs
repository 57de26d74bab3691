/*
 * Confirms only when the last built cell's Y equals requiredHight exactly.
 */
using UnityEngine;
using Singleton;

public class IsFloorMatched : ConditionContainer
{
    [SerializeField]
    private int requiredHight;
    public override bool Confirm(params object[] parameters)
    {
        return Singleton<BuildController>.Instance.LastBuildedCell.Y == requiredHight;
    }
}
