// Stand-in for the Unity player loop: the host API (Engine) that registers scenes and prefabs, runs frames and the script life cycle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly float rate;
            internal double due;

            internal Invocation(MonoBehaviour owner, string method, double due, float rate)
            {
                this.owner = owner;
                this.method = method;
                this.due = due;
                this.rate = rate;
            }
        }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();

        internal static int suspend, endOfFrames;
        internal static bool buildingAsset;
        internal static double time;
        static TimeSpan away;
        static string pendingScene;
        static AsyncOperation pendingOperation;

        public static float FrameStep { get; } = 0.05f;
        internal static int FrameCount { get; private set; }
        internal static DateTime Now => DateTime.Now + away;

        static partial void BeforeUpdate();
        static partial void AfterFrame();
        static partial void ResetInput();

        public static void Reset(string persistentDataPath)
        {
            suspend = 0;
            buildingAsset = false;
            foreach (var root in Roots().ToList())
                DestroyNow(root);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            templates.Clear();
            Resources.Clear();
            pendingScene = null;
            pendingOperation = null;
            time = 0;
            endOfFrames = 0;
            FrameCount = 0;
            away = TimeSpan.Zero;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Debug.unityLogger.logEnabled = true;
            // Unity seeds its random generator differently at each start; here every Reset reseeds
            // it with 0, so the same calls give the same random numbers on every run.
            Random.generator = new System.Random(0);
            PlayerPrefs.Load();
            ResetInput();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            prefabs[Resources.Normalize(resourcesPath)] = build;
            templates.Remove(Resources.Normalize(resourcesPath));
        }

        internal static IEnumerable<GameObject> Roots() => objects.Where(go => !go.destroyed && go.transform.parent == null);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        public static void Away(float seconds) => away += TimeSpan.FromSeconds(seconds);

        public static void Pause() => Broadcast("OnApplicationPause", true);
        public static void Resume() => Broadcast("OnApplicationPause", false);
        /// <summary>
        /// Only the message is sent; unlike a quitting Unity player, afterwards no object is
        /// disabled or destroyed and frames can still run.
        /// </summary>
        public static void Quit() => Broadcast("OnApplicationQuit");

        static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
                    Call(mb, message, args);
        }

        public static void Frame()
        {
            FrameCount++;
            // Unlike Unity, where the frame time is measured and varies, each frame moves the
            // clock by exactly FrameStep, so Run(0.12) gives ceil(2.4) = 3 frames and advances
            // time by 0.15.
            time += FrameStep;
            LoadPendingScene();
            RunStarts();
            // Unity runs FixedUpdate on its own fixed timestep, zero or more times in a frame;
            // here it runs exactly once per frame, just before Update.
            Send("FixedUpdate");
            BeforeUpdate();
            Send("Update");
            ResumeCoroutines(false);
            RunInvokes();
            Send("LateUpdate");
            endOfFrames++;
            ResumeCoroutines(true);
            for (int pass = 0; toDestroy.Count > 0 && pass < 100; pass++)
            {
                var batch = toDestroy.ToList();
                toDestroy.Clear();
                batch.ForEach(DestroyNow);
            }
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            coroutines.RemoveAll(c => c.done);
            AfterFrame();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var pending = behaviours.Where(mb => !mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled).ToList();
                if (pending.Count == 0)
                    return;
                foreach (var mb in pending)
                    if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
            }
        }

        static void Send(string message)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    Call(mb, message);
        }

        static void ResumeCoroutines(bool atEndOfFrame)
        {
            foreach (var c in coroutines.ToList())
                if (c.Ready(atEndOfFrame))
                    c.Step();
        }

        static void RunInvokes()
        {
            foreach (var invocation in invokes.ToList())
            {
                for (int n = 0; n < 100 && invocation.due <= time + 1e-6 && invokes.Contains(invocation); n++)
                {
                    if (invocation.rate < 0)
                        invokes.Remove(invocation);
                    else
                        invocation.due += Math.Max(invocation.rate, 1e-3);
                    if (invocation.owner.destroyed)
                        invokes.Remove(invocation);
                    else if (Message(invocation.owner.GetType(), invocation.method, 0) == null)
                        Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.method + " couldn't be called.");
                    else
                        Call(invocation.owner, invocation.method);
                }
            }
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (which(c))
                    c.Stop();
        }

        // Unity's message call by name: private or public, declared by the script or a base class; exceptions are logged.
        internal static void Call(object target, string message, params object[] args)
        {
            var method = Message(target.GetType(), message, args.Length);
            if (method == null)
                return;
            try
            {
                var result = method.Invoke(target, args.Length == 0 ? null : args);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo Message(Type type, string name, int parameters)
        {
            if (messages.TryGetValue((type, name, parameters), out var found))
                return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            return messages[(type, name, parameters)] = found;
        }

        // Awake once, then OnEnable while enabled and active.
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.isEnabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
                return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                Wake(mb);
            foreach (var child in go.transform.children.ToList())
                Activate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (suspend > 0)
                return;
            if (nowActive)
            {
                Activate(go);
                return;
            }
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                Disable(mb);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active)
                    ActiveChanged(child.gameObject, false);
        }

        static void Disable(MonoBehaviour mb)
        {
            StopCoroutines(c => c.owner == mb);
            if (mb.enabledCalled)
            {
                mb.enabledCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed && !toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            switch (obj)
            {
                case GameObject go:
                    var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                    var scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                    foreach (var mb in scripts)
                        Disable(mb);
                    foreach (var mb in scripts)
                        Forget(mb);
                    foreach (var g in tree)
                    {
                        g.destroyed = true;
                        g.components.ForEach(c => c.destroyed = true);
                    }
                    go.transform.Detach();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour script)
                    {
                        Disable(script);
                        Forget(script);
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Forget(MonoBehaviour mb)
        {
            invokes.RemoveAll(i => i.owner == mb);
            if (mb.awoken && !mb.destroyed)
                Call(mb, "OnDestroy");
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null)
                return;
            var operation = pendingOperation;
            if (operation != null && !operation.allowSceneActivation)
            {
                operation.progress = 0.9f;
                return;
            }
            var name = pendingScene;
            pendingScene = null;
            pendingOperation = null;
            LoadScene(name);
            if (operation != null)
            {
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        static void LoadScene(string name)
        {
            foreach (var root in Roots().Where(go => !go.dontDestroy).ToList())
                DestroyNow(root);
            toDestroy.RemoveAll(o => o.destroyed);
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            int first = objects.Count;
            suspend++;
            try
            {
                // Unity reads a scene from the build; here the registered function creates its
                // objects, and Awake and OnEnable wait until the whole scene is built and its
                // references are filled.
                build();
                foreach (var go in objects.Skip(first).ToList())
                    Serializer.FillReferences(go);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                suspend--;
            }
            foreach (var root in objects.Skip(first).Select(go => go.transform.root.gameObject).Distinct().ToList())
                Activate(root);
        }

        // The prefab template at a Resources path: built once, kept out of the scene, its serialized references filled.
        internal static GameObject Template(string path)
        {
            if (templates.TryGetValue(path, out var template) && template != null)
                return template;
            if (!prefabs.TryGetValue(path, out var build))
                return null;
            // Unity loads a prefab from an asset; here the registered function builds it on first
            // use, and later calls return the cached result.
            return templates[path] = BuildAsset(build);
        }

        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            suspend++;
            try
            {
                var root = build();
                foreach (var t in root.GetComponentsInChildren<Transform>(true))
                    Serializer.FillReferences(t.gameObject);
                return root;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
            finally
            {
                suspend--;
                buildingAsset = was;
            }
        }
    }
}
