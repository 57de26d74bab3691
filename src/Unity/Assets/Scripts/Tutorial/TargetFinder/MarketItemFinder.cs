/*
 * Returns the first market screen entry whose item specialization matches, and throws when none
 * does.
 */
using System;
using UnityEngine;

public class MarketItemFinder : TargetFinder
{
	[SerializeField]
	private Currency ItemSpecialization;
	public override GameObject Find()
	{
		// FindObjectOfType finds only an active MarketScreenView, so the screen must be open.
		GameObject contentGO = FindObjectOfType<MarketScreenView>().ContentGO;

		foreach(Transform child in contentGO.transform)
		{
			var specItem = child.GetComponent<ItemView>().item as SpecItem;
			if (specItem.Specialization == ItemSpecialization)
			{
				return child.gameObject;
			}
		}

		throw new Exception("No sutable Item found for " + ItemSpecialization + " Specializaton");
	}

}
