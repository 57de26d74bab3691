/*
 * Boosts house buildings within a circular grid radius of a market and shows a range overlay while
 * blocks move. Initialize creates the BoosterData model and RegionView and subscribes to
 * block-move and build-end events; Setup then stores range and radius and calls Activate, which
 * boosts newly covered houses and unboosts ones no longer covered. The tracked list lets later
 * moves and destruction undo exactly the boosts applied.
 */
using Singleton;
using System.Collections.Generic;
using UnityEngine;

public class RegionBooster : MonoBehaviour
{
    bool marketBuildStateStarted;
    RegionView view;
    BoosterData model;

    List<HouseBuilding> _currentBuildings;
    /// <summary>
    /// Each read drops entries Unity reports as null, such as destroyed buildings.
    /// </summary>
    List<HouseBuilding> currentBuildings
    {
        get
        {
            if (_currentBuildings == null)
            {
                _currentBuildings = new List<HouseBuilding>();
            }

            _currentBuildings.RemoveAll(x => x == null);
            return _currentBuildings;
        }
        set
        {
            _currentBuildings = value;
        }
    }

    public RegionBooster SetBoost(float range)
    {
        model.Range = range;
        return this;
    }

    public RegionBooster SetRadius(int radius)
    {
        model.Radius = radius;
        return this;
    }

    void onBuildStateEnded()
    {
        marketBuildStateStarted = false;
        currentBuildings.ForEach(x =>
        {
            x.DisplayBoosters(false);
        });
        view.Display(false);
    }

    void onBlockMoved()
    {
        var block = BuildController.Instance.CurrentCell as Block;
        if (block == null) return;
        if (block.Type == StructureTypes.Building)
        {
            onHouseBlockMoved(block);
        }
        else
        {
            // Any block that is not a building takes the market path.
            onMarketBlockMoved();
        }
    }

    void onMarketBlockMoved()
    {
        // The flag makes this run once per build state; onBuildStateEnded resets it and hides the
        // overlay.
        if (!marketBuildStateStarted)
        {
            marketBuildStateStarted = true;
            currentBuildings.ForEach(x =>
            {
                x.DisplayBoosters(true);
            });
            view.Display(true).SetSize(model.Radius);
        }
    }

    void onHouseBlockMoved(Block block)
    {
        var buildingHouse = block.Building as HouseBuilding;
        var buildingsInRegion = getBuildingsInRegion(model.Radius);

        // Membership is rechecked against the current region, so a house moved out loses this
        // boost and one moved in gains it.
        if (buildingsInRegion.Contains(buildingHouse))
        {
            buildingHouse.Boost(model);
            currentBuildings.Add(buildingHouse);
        }
        else
        {
            buildingHouse.Unboost(model);
            currentBuildings.Remove(buildingHouse);
        }
    }

    public void Activate()
    {
        var buildings = getBuildingsInRegion(model.Radius);

        // With nothing tracked, every covered house is boosted; otherwise only the difference is
        // applied, so a house kept in range is not boosted twice.
        if(isInitialActivation()){
            buildings.ForEach((x) => {
                x.Boost(model);
            });
        }
        else
        {
            foreach (var item in currentBuildings)
            {
                if (!buildings.Contains(item))
                {
                    item.Unboost(model);
                }
            }

            foreach (var item in buildings)
            {
                if (!currentBuildings.Contains(item))
                {
                    item.Boost(model);
                }
            }
        }

        currentBuildings = buildings;

        // During the init state the boosts still apply but the overlay stays hidden.
        if (StateController.CurrentState == State.init) return;
        view.Display(true).SetSize(model.Radius);
    }

    bool isInitialActivation(){
        return currentBuildings.Count == 0;
    }

    List<HouseBuilding> getBuildingsInRegion(int radius)
    {
        var marketPos = gameObject.transform.position;
        // Position is truncated to a cell, e.g. (10.7, 5.2) gives (10, 5). Radius 2 scans the 5x5
        // square and skips cells farther than 2: (12, 5) at distance 2 is kept, (12, 6) at about
        // 2.24 is not, leaving 13 cells.
        var marketGridPos = new Vector2Int((int)(marketPos.x), (int)(marketPos.z));
        List<HouseBuilding> result = new List<HouseBuilding>();
        for (int i = marketGridPos.x - radius; i <= marketGridPos.x + radius; i++)
        {
            for (int j = marketGridPos.y - radius; j <= marketGridPos.y + radius; j++)
            {
                var distance = Mathf.Sqrt(Mathf.Pow((marketGridPos.x - i), 2) + Mathf.Pow((marketGridPos.y - j), 2));
                if (distance > radius) continue;
                if (!BuildController.isInsideGrid(i, j)) continue;

                // Only height 1 is checked, and a building found through more than one cell is
                // added once.
                Block block = SP.Get<Grid>().Get<Block>(i, 1, j);
                if (block == null) continue;
                if (block.Type == StructureTypes.Building)
                {
                    var building = block.Building as HouseBuilding;

                    if (!result.Contains(building))
                        result.Add(building);
                }
            }
        }
        return result;
    }

    public RegionBooster Initialize()
    {
        model = gameObject.AddComponent<BoosterData>();
        view = Instantiate(Resources.Load("Prefabs/Objects/UiObjects/RegionView") as GameObject,
            transform).GetComponent<RegionView>();

        Events.BuildStateEnded.Subscribe(onBuildStateEnded);
        Events.BlockMoved.Subscribe(onBlockMoved);
        return this;
    }

    public void Setup(float range, int radius)
    {
        SetBoost(range);
        SetRadius(radius);
        Activate();
    }

    /// <summary>
    /// Removes this booster's boost from every tracked house before unsubscribing.
    /// </summary>
    private void OnDestroy()
    {
        currentBuildings.ForEach((x) => {
            x.Unboost(model);
        });
        Events.BuildStateEnded.Unsubscribe(onBuildStateEnded);
        Events.BlockMoved.Unsubscribe(onBlockMoved);
    }
}
