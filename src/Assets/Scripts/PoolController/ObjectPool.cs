/*
 * Keeps inactive instances of one Resources prefab path for reuse. The constructor loads the
 * prefab and makes an inactive sample, with a PoolObject pointing back to this pool. It then
 * clones that sample PoolSize times. GetObject pops a stored clone or makes a new one, and
 * PoolObject.Push returns it. Everything is parented under PoolController.RootGO and sized from
 * PoolController.Instance, so both must exist before construction.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPool
{
    public int PoolSize;
    public string prefabPath;
    public GameObject SampleGO;
    public Stack<GameObject> Objects = new Stack<GameObject>();

    public ObjectPool(string prefabPath)
    {
        this.prefabPath = prefabPath;
        // Size is computed first because fillThisPool loops over it.
        PoolSize = getPoolSize();
        fillThisPool();
    }

    void CreateSampleGO()
    {
        if (Resources.Load(prefabPath) == null)
        {
        }

        // The sample is never handed out; clones copy its inactive state and its PoolObject
        // component.
        SampleGO = Object.Instantiate(Resources.Load(prefabPath), PoolController.RootGO.transform) as GameObject;
        SampleGO.AddComponent<PoolObject>();
        SampleGO.GetComponent<PoolObject>().Pool = this;
        SampleGO.SetActive(false);
    }

    void fillThisPool() 
    {
        CreateSampleGO();
        for (int i = 0; i < PoolSize; i++)
        {
            GameObject GO = GameObject.Instantiate(SampleGO, PoolController.RootGO.transform);
            GO.GetComponent<PoolObject>().Pool = this;
            Objects.Push(GO);
        }
    }

    public void clearThisPool() 
    {
        int i = Objects.Count;
        while (i-- > 0) 
        {
            GameObject GO = Objects.Pop();
            Object.Destroy(GO);
        }
        Object.Destroy(SampleGO);
    }

    public GameObject GetObject() 
    {
        GameObject GO;
        if (Objects.Count > 0)
        {
            GO = Objects.Pop();
            GO.SetActive(true);
            // Pushed false marks the instance as in use.
            GO.GetComponent<PoolObject>().Pushed = false;
        }
        else 
        {
            // An empty stack grows the pool by one clone, and PoolSize counts every clone ever
            // made.
            GO = GameObject.Instantiate(SampleGO, PoolController.RootGO.transform);
            GO.SetActive(true);
            GO.GetComponent<PoolObject>().Pool = this;
            PoolSize++;
        }

        return GO;
    }

    /// <summary>
    /// Uses the name after the last slash, for example "Prefabs/Objects/X/Road_Hor" becomes
    /// "Road_Hor" and gives MinPoolSize × 30. A path without a slash gives LastIndexOf −1, so
    /// Remove(0, 0) keeps the whole string.
    /// </summary>
    int getPoolSize() 
    {
        int slashIndex = prefabPath.LastIndexOf("/");
        string name = prefabPath.Remove(0, slashIndex + 1);

        switch (name)
        {
            case "Block_Def":
                return PoolController.Instance.MinPoolSize * 10;
            case "Block_Straight":
            case "Block_Straight_Plank":
            case "Revement":
                return PoolController.Instance.MinPoolSize * 7;
            case "window":
            case "Accent_Plank":
                return PoolController.Instance.MinPoolSize * 20;
            case "Road_Hor":
            case "Road_Vert":
                return PoolController.Instance.MinPoolSize * 30;
            case "Road_turn_1":
            case "Road_turn_2":
            case "Road_turn_3":
            case "Road_turn_4":
            case "Man_01":
                return PoolController.Instance.MinPoolSize * 10;
            default:
                return PoolController.Instance.MinPoolSize;
        }
    }
}
