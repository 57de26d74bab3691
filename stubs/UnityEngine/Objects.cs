// Stand-in for Unity's UnityEngine core objects: Object, Component, Behaviour, GameObject, ScriptableObject, StateMachineBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id;
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Ids here are handed out on the first call, counting up from 1 in call order; Unity fixes
        /// them at creation and gives objects made at runtime negative ids.
        /// </summary>
        public int GetInstanceID() => id != 0 ? id : (id = ++nextId);

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => a is null || b is null ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = 0;
            copy.name = name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original) => Serializer.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Serializer.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Serializer.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Serializer.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Serializer.Instantiate(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else
                go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => typeof(T) == typeof(GameObject) ? new Object[] { go } : go.components.ToArray<Object>())
                .OfType<T>().ToArray();
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject constructing;

        public Component() => gameObject = constructing;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject != null ? gameObject.name : base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                EnabledChanged();
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;

        internal virtual void EnabledChanged() { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.buildingAsset;
            transform = (Transform)Create(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            if (!isAsset)
                Engine.objects.Add(this);
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; ; t = t.parent)
                {
                    if (!t.gameObject.active)
                        return false;
                    if (t.parent == null)
                        return !t.gameObject.isAsset && !t.gameObject.destroyed;
                }
            }
        }

        // Active along the parent chain, whether the object is in the scene or a prefab asset.
        internal bool ActiveInTree
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was)
                Engine.ActiveChanged(this, !was);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                    ReplaceTransform();
                return transform;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because it doesn't allow multiple instances.");
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.requiredComponent) == null)
                    AddComponent(require.requiredComponent);
            var component = Create(componentType);
            if (component is MonoBehaviour mb && !isAsset)
            {
                Engine.behaviours.Add(mb);
                if (Engine.suspend == 0 && activeInHierarchy)
                    Engine.Wake(mb);
            }
            return component;
        }

        internal Component Create(Type type)
        {
            var was = Component.constructing;
            Component.constructing = this;
            Component component;
            try { component = (Component)Activator.CreateInstance(type, true); }
            finally { Component.constructing = was; }
            component.gameObject = this;
            if (component is Transform)
                components.Insert(0, component);
            else
                components.Add(component);
            return component;
        }

        void ReplaceTransform()
        {
            var old = transform;
            components.Remove(old);
            transform = (Transform)Create(typeof(RectTransform));
            transform.TakeOver(old);
            old.destroyed = true;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || ActiveInTree)
                Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
                if (includeInactive || child.gameObject.active)
                    Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            if (!ActiveInTree)
                return default;
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is T found)
                        return found;
            return default;
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy && MatchesPath(go.transform, parts, rooted))
                    return go;
            return null;
        }

        static bool MatchesPath(Transform t, string[] parts, bool rooted)
        {
            int i = parts.Length - 1;
            for (; i >= 0 && parts[i] != ""; i--, t = t.parent)
                if (t == null || t.name != parts[i])
                    return false;
            return !rooted || t == null;
        }

        /// <summary>
        /// No tag check is made: a tag that is not defined gives null here, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(go => !go.destroyed && go.tag == tag && go.activeInHierarchy);

        /// <summary>
        /// Every primitive gets a BoxCollider here, whatever its type; Unity gives spheres,
        /// capsules and cylinders round colliders and planes and quads a MeshCollider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
