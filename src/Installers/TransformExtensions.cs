using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TransformExtensions
{
    public static List<Component> GetComps(this Transform transform, bool includeInactive, params Type[] types)
    {
        var all = transform.GetComponentsInChildren<Component>(includeInactive);
        var result = new List<Component>();
        foreach (var type in types)
            result.AddRange(all.Where(x => type.IsInstanceOfType(x)));
        return result;
    }

    public static IEnumerable<T> GetComponentsInChildren<T>(GameObject gameObject, bool includeInactive) where T : Component
    {
        return gameObject.transform.GetComponentsInChildren<T>(includeInactive);
    }

    public static IEnumerable<Transform> GetChildren(this Transform transform)
    {
        for (int i = 0; i < transform.childCount; i++)
            yield return transform.GetChild(i);
    }
}
