/*
 * Scene helpers. instantiate takes an object from PoolController's pool for a resource path,
 * creating that pool on the first request, and places it; RoundUp rounds a duration up to 5 s
 * steps under a minute, 60 s steps under Settings.SecondsPerHour and 600 s beyond; Bounce scales
 * an object up and back over 0.1 s each way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Util
{
    public static GameObject instantiate(string resourcePath, Vector3 position, Vector3 eulerRotation)
    {
        var pools = PoolController.Instance;
        if (!pools.PoolTable.ContainsKey(resourcePath))
        {
            pools.PoolTable.Add(resourcePath, new ObjectPool(resourcePath));
        }
        var go = pools.GetObject(resourcePath);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(eulerRotation);
        return go;
    }

    public static void SetParentGO(GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform);
    }

    public static List<Transform> GetChildList(Transform parent)
    {
        return parent.GetChildren().ToList();
    }

    public static long RoundUp(long seconds)
    {
        long step = seconds < 60 ? 5 : seconds < Settings.SecondsPerHour ? 60 : 600;
        // Integer ceiling: 61 s with step 60 gives (61 + 59) / 60 * 60 = 120.
        return (seconds + step - 1) / step * step;
    }

    public static void Bounce(this GameObject go, float scale = 1.15f)
    {
        go.transform.localScale = Vector3.one;
        LeanTween.scale(go, Vector3.one * scale, 0.1f).setOnComplete(() =>
        {
            if (go != null)
            {
                LeanTween.scale(go, Vector3.one, 0.1f);
            }
        });
    }
}
