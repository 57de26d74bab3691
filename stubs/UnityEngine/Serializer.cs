// Stand-in for Unity's serializer: which fields are serialized, scene references filled as in a saved scene, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<Type> core = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
        static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray || IsList(t))
            {
                var element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !element.IsArray && !IsList(element) && IsSerializableType(element);
            }
            if (t.IsValueType && t.Assembly == engine)
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        /// <summary>
        /// Only public fields and fields marked SerializeField count here; Unity also serializes
        /// fields marked SerializeReference, which this check leaves out.
        /// </summary>
        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

        // Fields of the type and its bases, base first: the serialized ones, or for a copy every field of the stand-in's own
        // classes; the core object classes keep their own state.
        internal static FieldInfo[] Fields(Type type, bool forCopy)
        {
            if (fieldCache.TryGetValue((type, forCopy), out var fields))
                return fields;
            var levels = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !core.Contains(t); t = t.BaseType)
                levels.Insert(0, t);
            return fieldCache[(type, forCopy)] = levels.SelectMany(t => t.GetFields(Declared))
                .Where(f => !f.IsLiteral && (forCopy && f.DeclaringType.Assembly == engine || IsSerialized(f))).ToArray();
        }

        internal static FieldInfo[] SerializedFields(Type type) => Fields(type, false);

        internal static void FillReferences(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c.GetType().Assembly != engine)
                    Fill(c, go, 0);
        }

        static void Fill(object target, GameObject owner, int depth)
        {
            // Nesting stops after depth 7 here, while Unity's serializer goes 10 levels deep
            // before it warns and stops.
            if (depth > 7)
                return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(target);
                if (value != null)
                {
                    if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !IsList(t))
                        Fill(value, owner, depth + 1);
                    continue;
                }
                // A null string becomes empty, as in Unity. Unlike Unity, this stub also fills
                // other null references: a GameObject field or a concrete engine component field
                // gets a new child object named after the field, and other engine object types get
                // a blank asset. In Unity, an unassigned reference field stays null.
                if (t == typeof(string))
                    value = "";
                else if (t == typeof(GameObject))
                    value = Child(owner, f.Name).gameObject;
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    if (t.Assembly == engine && !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour))
                        value = typeof(Transform).IsAssignableFrom(t) ? (object)Child(owner, f.Name, t == typeof(RectTransform)) : Child(owner, f.Name).gameObject.AddComponent(t);
                }
                else if (typeof(Object).IsAssignableFrom(t))
                {
                    if (t.Assembly == engine && t != typeof(Object))
                        value = Resources.Blank(t, f.Name);
                }
                else if (t.IsArray)
                    value = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t))
                    value = Activator.CreateInstance(t);
                else if (!t.IsValueType)
                {
                    value = New(t);
                    Fill(value, owner, depth + 1);
                }
                if (value != null)
                    f.SetValue(target, value);
            }
        }

        static Transform Child(GameObject owner, string name, bool rect = false)
        {
            var go = rect || owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        // A new instance, through its parameterless constructor where it has one.
        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return original.CloneAsset();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.suspend++;
            try
            {
                root = CloneTree(source, map);
                Func<object, object> remap = o => o is Object u && map.TryGetValue(u, out var copy) ? copy : o;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, (Component)pair.Value, remap);
                root.name = source.name + "(Clone)";
                if (position.HasValue)
                {
                    root.transform.SetParent(parent, false);
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
                else if (parent == null || worldSpace)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                    root.transform.SetParent(parent, true);
                }
                else
                    root.transform.SetParent(parent, false);
            }
            finally
            {
                Engine.suspend--;
            }
            if (Engine.suspend == 0)
                Engine.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform from && go.transform is RectTransform to)
            {
                to.sizeDelta = from.sizeDelta;
                to.pivot = from.pivot;
            }
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var copy = go.Create(c.GetType());
                    if (c is Behaviour b)
                        ((Behaviour)copy).isEnabled = b.isEnabled;
                    if (copy is MonoBehaviour mb && !go.isAsset)
                        Engine.behaviours.Add(mb);
                    map[c] = copy;
                }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Instantiate's copy of a component's state: serialized fields for game scripts, every field for stand-in parts.
        static void CopyFields(Component source, Component target, Func<object, object> remap)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var f in Fields(source.GetType(), true))
                f.SetValue(target, Copy(f.GetValue(source), f.DeclaringType.Assembly == engine, remap, copies));
        }

        // Values are copied, collections and serializable classes deeply; references into the copied hierarchy point at the copy.
        static object Copy(object value, bool all, Func<object, object> remap, Dictionary<object, object> copies)
        {
            if (value == null || value is string)
                return value;
            if (value is Object)
                return remap(value);
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == engine))
                return value;
            if (value is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(part =>
                    part.Target is Object target && !ReferenceEquals(remap(target), target)
                        ? Delegate.CreateDelegate(part.GetType(), remap(target), part.Method) : part).ToArray());
            if (!t.IsValueType && copies.TryGetValue(value, out var done))
                return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                copies[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), all, remap, copies), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                copies[value] = copy;
                foreach (var item in list)
                    copy.Add(Copy(item, all, remap, copies));
                return copy;
            }
            if (value is IDictionary dictionary && all)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                copies[value] = copy;
                foreach (DictionaryEntry e in dictionary)
                    copy[e.Key] = Copy(e.Value, all, remap, copies);
                return copy;
            }
            if (t.Assembly != engine && !IsSerializableType(t))
                return value;
            var clone = t.IsValueType ? value : New(t);
            if (!t.IsValueType)
                copies[value] = clone;
            foreach (var f in Fields(t, true))
                f.SetValue(clone, Copy(f.GetValue(value), f.DeclaringType.Assembly == engine, remap, copies));
            return clone;
        }
    }
}
