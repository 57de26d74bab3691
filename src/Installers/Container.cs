using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class Container
{
    private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private readonly Dictionary<Type, object> bindings = new Dictionary<Type, object>();
    private readonly List<object> bound = new List<object>();

    public void BindAsSingle(List<Component>[] groups)
    {
        foreach (var group in groups)
        {
            foreach (var component in group)
            {
                if (component == null || bound.Contains(component))
                    continue;
                bound.Add(component);
                if (!bindings.ContainsKey(component.GetType()))
                    bindings.Add(component.GetType(), component);
            }
        }
    }

    public void Bind<T>(T instance)
    {
        if (instance == null)
        {
            Debug.LogWarning("Bind<" + typeof(T).Name + "> got no instance");
            return;
        }
        bindings[typeof(T)] = instance;
        if (!bound.Contains(instance))
            bound.Add(instance);
    }

    public object Resolve(Type type)
    {
        object result;
        if (bindings.TryGetValue(type, out result) && !isDestroyed(result))
            return result;

        result = bound.Find(x => type.IsInstanceOfType(x) && !isDestroyed(x));
        if (result == null && typeof(MonoBehaviour).IsAssignableFrom(type))
            result = sceneBehaviours().FirstOrDefault(x => type.IsInstanceOfType(x));
        if (result != null)
            bindings[type] = result;
        return result;
    }

    public void InjectScene()
    {
        foreach (var target in bound.ToArray())
            Inject(target);
        foreach (var behaviour in sceneBehaviours())
        {
            if (!bound.Contains(behaviour))
                Inject(behaviour);
        }
    }

    public void Inject(object target)
    {
        for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
        {
            foreach (var field in type.GetFields(FieldFlags))
            {
                if (!field.IsDefined(typeof(BindAttribute), true))
                    continue;
                var value = Resolve(field.FieldType);
                if (value == null)
                    Debug.LogWarning("Nothing is bound for [Bind] " + type.Name + "." + field.Name + " (" + field.FieldType.Name + ")");
                else
                    field.SetValue(target, value);
            }
        }
    }

    private static IEnumerable<MonoBehaviour> sceneBehaviours()
    {
        return Object.FindObjectsOfType<Transform>().Select(x => x.root).Distinct()
            .SelectMany(x => x.GetComponentsInChildren<MonoBehaviour>(true)).ToArray();
    }

    private static bool isDestroyed(object obj)
    {
        var unityObject = obj as Object;
        return obj is Object && unityObject == null;
    }
}
