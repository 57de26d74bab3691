/*
 * Finds the building screen item object for the configured Spec currency.
 */
using UnityEngine;

public class BuildingItemFinder :TargetFinder
{
	public Currency Spec;
	public override GameObject Find()
	{
		return BuildingScreenController.Instance.GetItemGO(Spec);
	}
}
