/*
 * Item lists a city market offers. FillSpecItems replaces the spec items with one SpecItem per
 * given currency except Soft, each built with 1 as its second argument. Duplicates in the input
 * give duplicate items.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Market
{
    public List<SpecItem> SpecItems = new List<SpecItem>();
    public List<BuildingItem> BuildingItems = new List<BuildingItem>();
    public List<DecoreItem> DecoreItems = new List<DecoreItem>();

    public void FillSpecItems(List<Currency> specializations)
    {
        SpecItems = new List<SpecItem>();
        foreach (var specialization in specializations)
        {
            if (specialization != Currency.Soft)
            {
                SpecItems.Add(new SpecItem(specialization, 1));
            }
        }
    }
}
