/*
 * Runs the window for changing a building's specialization. Invoke takes the building from
 * parameter 0 and lists every market item whose specialization differs from the building's
 * currency, each priced for that building. OnItemBuy switches the building's currency and adds the
 * old specialization back as an item. It defers OnSpecializationChanged until Close. Awake sets
 * the static Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingScreenController : WindowController
{
    public static BuildingScreenController Instance;

    public Building pickedBuilding;
    
    private Action onClose;

    private void Awake()
    {
        Instance = this;
    }

    public override void Invoke()
    {
        base.Invoke();
        pickedBuilding = InitialParameters[0] as Building;
        string specialization = pickedBuilding.Specialization.LocalizedName;
        int blocksCount = pickedBuilding.Cells.Count;
        int lvl = pickedBuilding.Lvl;

        List<BuildingItem> itemsToSpawn = new List<BuildingItem>();
        
        
        var city = World.CurrentCity;
        foreach (var item in city.Market.BuildingItems)
        {
            // Hides the building's current specialization, so only alternatives are offered.
            if (item.Specialization != pickedBuilding.Currency)
            {
                item.SetPrice(pickedBuilding);
                itemsToSpawn.Add(item);
            }
        }

        (View as BuildingScreenView).Initialize(
            specialization,
            itemsToSpawn,
            blocksCount,
            lvl
        );
    }

    public bool IsEmpty
    {
        get
        {
            // True when the market has exactly one building item; Invoke hides that item when it
            // matches the building's currency.
            return World.CurrentCity.Market.BuildingItems.Count == 1;
        }
    }
    
    public override void Close()
    {
        (View as BuildingScreenView).ClearBuildingScreen();
        
        // Runs the deferred change notification at most once, then clears it.
        if (onClose != null)
        {
            onClose();
        }

        onClose = null;
        
        base.Close();
    }

    public void OnItemBuy(Currency specialization)
    {
        // The building's previous specialization goes back into the list as a buyable item, priced
        // for this building.
        BuildingItem instanceBuildItem = new BuildingItem(pickedBuilding.Currency);
        instanceBuildItem.SetPrice(pickedBuilding);
                    
        (View as BuildingScreenView).SpawnItem(instanceBuildItem);
        pickedBuilding.Currency = specialization;
        
        (View as BuildingScreenView).DisplayBuildingTitle(Specialization.SpecByCurrency[specialization].LocalizedName);
        // Repeated purchases overwrite this callback, so OnSpecializationChanged runs once, on
        // Close.
        onClose = () =>
        {
            pickedBuilding.OnSpecializationChanged();
        };
    }

    public GameObject GetItemGO(Currency spec)
    {
        return (View as BuildingScreenView).GetItem(spec);
    }
    
}
