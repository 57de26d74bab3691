using System;
using DI;
using UnityEngine;

public static class DIExtensions
{
    public static T AddComponent<T>(this GameObject gameObject, DISources source) where T : Component
    {
        return (T)gameObject.AddComponent(typeof(T), source);
    }

    public static Component AddComponent(this GameObject gameObject, Type type, DISources source)
    {
        var component = gameObject.AddComponent(type);
        SP.Container.Inject(component);
        return component;
    }
}
