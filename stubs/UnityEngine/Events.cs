// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T> listener lists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added while a scene or prefab is built stand for the ones set in the Inspector: Instantiate copies
        // them (pointed at the copy) and RemoveListener/RemoveAllListeners leave them. Listeners added at run time stay
        // with this event only, as in Unity.
        List<Delegate> persistent = new List<Delegate>();
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> runtime = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        List<Delegate> Runtime => runtime.GetValue(this, _ => new List<Delegate>());

        public void RemoveAllListeners() => Runtime.Clear();

        protected void Add(Delegate call)
        {
            if (call != null)
                (Engine.suspend > 0 ? persistent : Runtime).Add(call);
        }

        // As in Unity, removes every registration of that target and method.
        protected void Remove(Delegate call) => Runtime.RemoveAll(d => d.Equals(call));

        // Inspector listeners first, then run-time ones; listeners added while invoking wait for the next Invoke.
        // As in Unity, an exception stops the call and goes to the caller.
        protected Delegate[] Snapshot() => persistent.Concat(Runtime).ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in Snapshot())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Snapshot())
                call(arg0);
        }
    }
}
