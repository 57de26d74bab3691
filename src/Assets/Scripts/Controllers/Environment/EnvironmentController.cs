/*
 * Shows and clears the current city's ground and environment assets, and links scene objects to
 * the city's area models by name. Display(true) spawns the views and then runs
 * EnvironmentRegister, and together they fill each area's ground, assets and entrance wall through
 * the Add methods. SetAreaState relies on those fields being set.
 */
using System.Collections.Generic;
using UnityEngine;
using Singleton;

public class EnvironmentController : Singleton<EnvironmentController>
{
    [SerializeField]
    private EnvironmentView view;

    public void Display(bool value) 
	{
        if (value) 
		{
            view.ShowGround(World.CurrentCity);
            view.ShowEnvironmentAssets(World.CurrentCity);
			Singleton<EnvironmentRegister>.Instance.OnLevelInitizlized();
		}
        else 
		{
            view.ClearGround();
            view.ClearEnvironmentAssets();
        }
    }

    public void SetAreaState(AreaModel areaModel,bool value) 
	{
        view.SetAreaActive (areaModel, value);
        // Only the first collider found on the ground object or its children is switched.
        areaModel.GroundGO.GetComponentInChildren<Collider>().enabled = value;
    }

    public void AddAssetsToArea(string areaGOName, List<EnvironmentAsset> assets) 
	{
        AreaByGOName(areaGOName).Model.EnvironmentAssets = assets;
    }

    public void AddGroundToArea(GameObject groundGO) 
	{
        AreaByGOName(groundGO.name).Model.GroundGO = groundGO;
    }

    public void AddEntranceGOToArea(GameObject entranceGO) 
	{
        AreaByGOName(entranceGO.name).Model.EntranceWall = entranceGO;		
    }

    AreaElement AreaByGOName(string areaName) 
	{
        // The object name is turned into an area id and the city's areas are scanned in order; a
        // name that matches no area throws.
        int areaID = StringUtils.IdByName(areaName);

        foreach (AreaElement item in World.CurrentCity.Areas)
        {
            if (item.Model.Id == areaID)
            {
                return item;
            }
        }
        throw new System.Exception("AreaNotFoundException: " + areaName);
    }
}
