/*
 * Builds each city's ground and environment objects from the world JSON, registering one pair of
 * factories per city. Geometry is in cell units: InitialCells bounds the city's available cells,
 * and AreaCells grows that rectangle strip by strip, alternating between +X and +Z, so each area's
 * place depends on its index in city.Areas. Ground and Environment both walk the areas in list
 * order with the same rectangles, which keeps colliders, fences and scenery aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Prefabs
{
    public const string EnvironmentPrefabs = "Prefabs/EnvironmentPrefabs/";
    const float GroundThickness = 0.2f;
    const int AreaDepth = 4;

    /// <summary>
    /// JsonUtility matches the JSON key Countries to this field by name.
    /// </summary>
    [Serializable]
    class WorldFile
    {
        public List<Country> Countries;
    }

    /// <summary>
    /// Bounds are inclusive: MinX 6 and MaxX 9 give a center of 7.5 and a size of 4.
    /// </summary>
    struct CellsRect
    {
        public int MinX, MaxX, MinZ, MaxZ;

        public Vector3 Center(float y)
        {
            return new Vector3((MinX + MaxX) / 2f, y, (MinZ + MaxZ) / 2f);
        }

        public Vector3 Size(float height)
        {
            return new Vector3(MaxX - MinX + 1, height, MaxZ - MinZ + 1);
        }
    }

    static List<Country> Countries()
    {
        // Resources.Load returns null for a missing asset, which makes .text throw. Each caller
        // parses the file afresh.
        return JsonUtility.FromJson<WorldFile>(Resources.Load<TextAsset>(World.DataPath).text).Countries;
    }

    static void RegisterEnvironments()
    {
        foreach (var city in Countries().SelectMany(c => c.Cities))
        {
            var model = city;
            Engine.RegisterPrefab(EnvironmentPrefabs + "GroundAreas/" + city.Name + "Ground", () => Ground(model));
            Engine.RegisterPrefab(EnvironmentPrefabs + city.Name + "Environment", () => Environment(model));
        }
    }

    static CellsRect InitialCells(City city)
    {
        // Min and Max throw on an empty AvailableCells. The cell's y component maps to world Z.
        return new CellsRect
        {
            MinX = city.AvailableCells.Min(c => c.x), MaxX = city.AvailableCells.Max(c => c.x),
            MinZ = city.AvailableCells.Min(c => c.y), MaxZ = city.AvailableCells.Max(c => c.y)
        };
    }

    /// <summary>
    /// Replays the growth up to index. For example, with an initial area of X 0..5 and Z 0..5,
    /// index 0 is X 6..9, Z 0..5; index 1 is X 0..9, Z 6..9; index 2 is X 10..13, Z 0..9. Each
    /// strip spans the whole rectangle opened so far.
    /// </summary>
    static CellsRect AreaCells(City city, int index)
    {
        var open = InitialCells(city);
        var area = open;
        for (int i = 0; i <= index; i++)
        {
            area = open;
            if (i % 2 == 0)
            {
                area.MinX = open.MaxX + 1;
                area.MaxX = open.MaxX + AreaDepth;
                open.MaxX = area.MaxX;
            }
            else
            {
                area.MinZ = open.MaxZ + 1;
                area.MaxZ = open.MaxZ + AreaDepth;
                open.MaxZ = area.MaxZ;
            }
        }
        return area;
    }

    static GameObject Ground(City city)
    {
        var go = new GameObject(city.Name + "Ground");
        GroundArea(go, "Ground_InitialArea", InitialCells(city));
        // Area objects are named by Model.Id but placed by list index, so reordering Areas moves
        // them.
        for (int i = 0; i < city.Areas.Count; i++)
            GroundArea(go, "Ground_Area" + city.Areas[i].Model.Id, AreaCells(city, i));
        return go;
    }

    static void GroundArea(GameObject ground, string name, CellsRect cells)
    {
        var area = Child(ground, name, typeof(MeshRenderer));
        var mesh = MeshChild(area, "GroundMesh", cells.Center(0f));
        // The collider covers every cell of the rectangle and is GroundThickness tall.
        mesh.AddComponent<BoxCollider>().size = cells.Size(GroundThickness);
    }

    static GameObject Environment(City city)
    {
        var go = new GameObject(city.Name + "Environment");
        var dynamicAssets = Child(go, "DynamicAssets");
        var staticAssets = Child(go, "StaticAssets");
        var entrances = Child(go, "AreaEntranceColliders");

        var initial = InitialCells(city);
        var initialAssets = Child(dynamicAssets, "InitialArea");
        Scenery(initialAssets, "Tree", new Vector3(initial.MinX, 0.5f, initial.MaxZ));
        Scenery(initialAssets, "Bush", new Vector3(initial.MaxX, 0.5f, initial.MinZ));
        var common = Child(staticAssets, "Common");
        // The hills and river sit one cell outside the initial area's minimum corners.
        MeshChild(common, "Hills", new Vector3(initial.MinX - 1, 0f, initial.MinZ - 1));
        MeshChild(common, "River", new Vector3(initial.MinX - 1, 0f, initial.MaxZ));

        for (int i = 0; i < city.Areas.Count; i++)
        {
            var name = "Area" + city.Areas[i].Model.Id;
            var cells = AreaCells(city, i);
            var assets = Child(dynamicAssets, name);
            Scenery(assets, "Tree", new Vector3(cells.MinX, 0.5f, cells.MinZ));
            Scenery(assets, "Rock", new Vector3(cells.MaxX, 0.5f, cells.MaxZ));

            var wall = Child(staticAssets, name);
            wall.transform.localPosition = cells.Center(1f);
            MeshChild(wall, "Fence", Vector3.zero);

            // Each area gets a LevelBound collider that is one unit tall, spans its cells and is
            // centered at the same point as its fence.
            var entrance = Child(entrances, name, typeof(BoxCollider));
            entrance.tag = "LevelBound";
            entrance.transform.localPosition = cells.Center(1f);
            entrance.GetComponent<BoxCollider>().size = cells.Size(1f);
        }
        return go;
    }

    static void Scenery(GameObject area, string name, Vector3 position)
    {
        var go = MeshChild(area, name, position);
        // The new mesh has a single vertex and no triangles.
        go.GetComponent<MeshFilter>().mesh = new Mesh { name = name, vertices = new[] { Vector3.zero } };
    }
}
