/*
 * Confirms when the last built cell is a market. The parameters are not consulted.
 */
using UnityEngine;
using Singleton;

public class IsAMarketBlock : ConditionContainer
{
    public override bool Confirm(params object[] parameters)
    {
        return Singleton<BuildController>.Instance.LastBuildedCell.Type == StructureTypes.Market;
    }
}
