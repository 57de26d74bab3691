/*
 * Manages area visibility and setup across level events. Start subscribes to the level-loaded and
 * level-cleared events, which show or hide areas that are not yet unlocked and set their
 * environment state. Initialize clears old entrance objects, wires each area back to its city,
 * applies offline time to areas that are still processing, and creates controllers only for areas
 * left locked. OnAreaUnlocked reveals the next area in the same city.
 */
using System.Collections.Generic;
using Singleton;
using UnityEngine;

public class CleanupController : Singleton<CleanupController>
{
    private void Start()
    {
        Events.LevelLoaded.Subscribe(OnLevelLoaded);
        Events.LevelCleared.Subscribe(onLevelCleared);
    }

    private void onLevelCleared()
    {
        foreach (var area in World.CurrentCity.Areas)
        {
            if (area.Model.TimeState != TimeState.Unlocked)
            {
                area.Controller.Display(false);
            }
        }
    }

    public void OnLevelLoaded()
    {
        foreach (var area in World.CurrentCity.Areas)
        {
            if (area.Model.TimeState != TimeState.Unlocked)
            {
                area.Controller.Display(true);
                Singleton<EnvironmentController>.Instance.SetAreaState(area.Model, false);
            }
            else
            {
                Singleton<EnvironmentController>.Instance.SetAreaState(area.Model, true);
            }
        }
    }

    public void Initialize()
    {
        var EntrancesGO = new List<GameObject>();
        // Children are gathered first so that no transform children are destroyed while they are
        // being enumerated.
        foreach (Transform child in AreaController.GetEntranceRootTransform)
        {
            EntrancesGO.Add(child.gameObject);
        }
        foreach (var child in EntrancesGO)
        {
            Object.DestroyImmediate(child);
        }

        foreach (var city in Singleton<World>.Instance.AllCities)
        {
            city.InitialArea.City = city;
            foreach (var area in city.Areas)
            {
                area.Model.City = city;
                if (area.Model.TimeState != TimeState.Unlocked)
                {
                    if (area.Model.TimeState == TimeState.Proceccing)
                    {
                        updateCurrentTime(area.Model);
                    }
                    // Checked again because updateCurrentTime may have just unlocked the area, and
                    // unlocked areas get no controller.
                    if (area.Model.TimeState != TimeState.Unlocked)
                    {
                        area.Controller = AreaController.Create(area.Model);
                    }
                }
            }
        }
    }

    private void updateCurrentTime(AreaModel areaModel)
    {
        var userAwaySeconds = (float)Singleton<ProgressController>.Instance.GetOfflineTime().TotalSeconds;
        // Example: with CurrentTime 100 and 30 seconds away, 70 remain; with 150 seconds away, the
        // area unlocks at 0. Being away exactly 100 leaves 0 but keeps the state unchanged.
        if (userAwaySeconds > areaModel.CurrentTime)
        {
            Debug.Log("userAwaySeconds > areaModel.CurrentTime");
            areaModel.TimeState = TimeState.Unlocked;
            areaModel.CurrentTime = 0;
        }
        else
        {
            Debug.Log("userAwaySeconds <= areaModel.CurrentTime");

            areaModel.CurrentTime -= userAwaySeconds;
        }
    }

    public void OnAreaUnlocked(AreaModel areaModel)
    {
        var city = areaModel.City;

        // Relies on Id being the area's index in city.Areas. With 3 areas, Id 2 has no next area
        // and returns.
        if ((areaModel.Id + 1) >= city.Areas.Count)
            return;

        var nextArea = city.Areas[areaModel.Id + 1];
        if (city.IsCurrent)
            nextArea.Controller.Display(true);
    }
}
