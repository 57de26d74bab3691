/*
 * Builds the environment grid and the per-area data once a level's environment is in the scene.
 * OnLevelInitizlized runs three steps in order. First, dynamic assets are batched, mapped into
 * grid cells and handed to their areas. Next, static groups are batched. Last, each static group
 * is registered as its area's entrance wall together with the matching entrance colliders. Scene
 * objects are found by name, and group names must resolve to areas in EnvironmentController, whose
 * lookup throws otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using Singleton;

public class EnvironmentRegister : Singleton<EnvironmentRegister>
{
    public EnvironmentAssets environmentAssets;

    
    public void OnLevelInitizlized() {
        registerEnvironmentAssets();
        batchStaticAssets();
        AddEntranceWallsToAreas();
    }

    void registerEnvironmentAssets() {
        environmentAssets = new EnvironmentAssets();
        var dynamicAssets = GameObject.Find("DynamicAssets");

        foreach (Transform bussinessType in dynamicAssets.transform)
        {
            // The InitialArea group is still written into the grid, but its assets are not
            // attached to any area.
            var isAvaliableArea = bussinessType.name != "InitialArea";
            List<EnvironmentAsset> assetsWithArea = new List<EnvironmentAsset>();


            //remove risk of changing childs collection while iterating
            List<Transform> childsSaver = new List<Transform>();
            foreach (Transform bussinessAsset in bussinessType)
            {
                childsSaver.Add(bussinessAsset);
            }

            foreach (Transform bussinessAsset in childsSaver)
            {
                GameObject bussinessAssetGO;
                // An asset with children is replaced by the object that MeshTools.BatchOld
                // returns, reparented under the same group; a childless asset is used as it is.
                if (bussinessAsset.childCount > 0)
                {
                    bussinessAssetGO = MeshTools.BatchOld(bussinessAsset.gameObject, true);
                    bussinessAssetGO.transform.SetParent(bussinessType.transform);
                }
                else
                {
                    bussinessAssetGO = bussinessAsset.gameObject;
                }


                EnvironmentAsset asset = new EnvironmentAsset(bussinessAssetGO);
                if (isAvaliableArea) assetsWithArea.Add(asset);

                Mesh mesh = bussinessAssetGO.GetComponent<MeshFilter>().mesh;
                var translate = bussinessAssetGO.transform.position;
                // The tracker starts below the floor so the first vertex can never match it, since
                // y is clamped to at least 1.
                Vector3Int oldVector = Vector3Int.down;
                foreach (Vector3 vertex in mesh.vertices)
                {

                    int vX = (int)Mathf.Round(vertex.x + translate.x);
                    int vY = (int)Mathf.Round(vertex.y + translate.y);
                    int vZ = (int)Mathf.Round(vertex.z + translate.z);
                    // Vertices are offset only by the object's position. Example: vertex (0.4,
                    // -0.2, 2.6) on an object at (3, 0, 1) rounds to (3, 0, 4) and is lifted to
                    // cell (3, 1, 4).
                    if (vY <= 0) vY = 1;

                    Vector3Int newVector = new Vector3Int(vX, vY, vZ);
                    // The first asset to reach a cell keeps it; later vertices or assets landing
                    // there are not recorded.
                    if (environmentAssets[vX, vY, vZ] == null)
                    {
                        if (newVector != oldVector)
                        {
                            environmentAssets[vX, vY , vZ] = asset;
                            asset.Positions.Add(newVector);

                        }
                    }

                    oldVector = new Vector3Int(vX, vY, vZ);
                }


            }

            if (isAvaliableArea) EnvironmentController.Instance.AddAssetsToArea(bussinessType.name, assetsWithArea);
        }
    }
    void batchStaticAssets() {
        var staticAssets = GameObject.Find("StaticAssets");
        foreach (Transform bussinessType in staticAssets.transform)
        {
            // Only groups with children are batched, and the result is parented directly under
            // StaticAssets.
            if (bussinessType.childCount > 0) {
                GameObject batchedGO = MeshTools.BatchOld(bussinessType.gameObject, true);
                batchedGO.transform.SetParent(staticAssets.transform);
            }
        }
    }

    void AddEntranceWallsToAreas() {
        var staticAssets = GameObject.Find("StaticAssets");
        foreach (Transform bussinessType in staticAssets.transform)
        {


            if (bussinessType.name != "Common")
            {
                addToArea(bussinessType);
                Transform entrances = GameObject.Find("AreaEntranceColliders").transform;
                foreach (Transform entrance in entrances)
                {
                    // Entrance colliders that share the group's name move under it, so turning the
                    // entrance wall on or off also switches them.
                    if (entrance.name == bussinessType.name)
                    {
                        entrance.SetParent(bussinessType);
                    }
                }

                EnvironmentController.Instance.AddEntranceGOToArea(bussinessType.gameObject);
            }
        }
    }

    

    void addToArea(Transform transform) {
    }

    /// <summary>
    /// Spawns a cube at every occupied grid cell, named after its asset's object, so the mapping
    /// can be seen.
    /// </summary>
    void DebugWithCubes()
    {
        var GridSize = World.CurrentCity.GridSize;
        for (int i = 0; i < GridSize.x; i++)
        {
            for (int j = 0; j < GridSize.y; j++)
            {
                for (int k = 0; k < GridSize.z; k++)
                {
                    if (environmentAssets[i, j, k] != null)
                    {
                        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        cube.transform.position = new Vector3(i, j, k);
                        cube.name = environmentAssets[i, j, k].gameObject.name;
                    }
                }
            }
        }
    }

    void DebugAssets() {
        bool debugEquality = true;
        EnvironmentAsset item;
        EnvironmentAsset[,,] array = environmentAssets.internalArray;
        for (int i = 0; i < array.GetLength(0); i++)
            for (int j = 0; j < array.GetLength(1); j++)
                for (int k = 0; k < array.GetLength(2); k++)
                {
                    item = array[i, j, k];
                    // Unity's null check also catches destroyed objects, so the message is logged
                    // only when every occupied cell still points at a live object.
                    if (item != null && item.gameObject == null)
                    {
                        debugEquality = false;
                    }

                }
        if (debugEquality)
        {
            Debug.Log("Every Asset is exist");
        }
    }
}
