// Stand-in for Unity's MonoBehaviour scripting API: coroutines, yield instructions, AsyncOperation, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        internal override void EnabledChanged()
        {
            if (Engine.suspend > 0 || !awoken)
                return;
            if (isEnabled)
                Engine.Wake(this);
            else if (enabledCalled)
            {
                enabledCalled = false;
                Engine.Call(this, "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo method = null;
            for (var type = GetType(); method == null && type != null; type = type.BaseType)
                method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType));
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return Start(routine, methodName);
        }

        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation(this, methodName, Engine.time + time, -1));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation(this, methodName, Engine.time + time, repeatRate));

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // As in Unity, a nested enumerator that waits a frame at a time until the time has passed.
    public class WaitForSecondsRealtime : IEnumerator
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) => until = Engine.time + time;
        public object Current => null;
        /// <summary>
        /// Unity's WaitForSecondsRealtime counts real, unscaled time, but this one counts the
        /// engine's simulated clock, so it waits as many FrameStep frames as the time needs.
        /// </summary>
        public bool MoveNext() => Engine.time < until - 1e-6;
        public void Reset() { }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity's AsyncOperation, this one has no completed event and no priority; isDone
        /// and progress change only when the engine loads the requested scene at the start of a
        /// later frame.
        /// </summary>
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string method;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        int nextFrame, endOfFrame;
        double until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.method = method;
            stack.Push(routine);
        }

        internal void Stop() => done = true;

        internal bool Ready(bool atEndOfFrame)
        {
            if (done)
                return false;
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return atEndOfFrame && Engine.endOfFrames >= endOfFrame;
                case Coroutine c: return !atEndOfFrame && c.done;
                case AsyncOperation op: return !atEndOfFrame && op.isDone;
                case WaitForSeconds _: return !atEndOfFrame && Engine.FrameCount >= nextFrame && Engine.time >= until - 1e-6;
                default: return !atEndOfFrame && Engine.FrameCount >= nextFrame;
            }
        }

        // Runs the routine up to its next yield; a nested enumerator runs at once inside it, as Unity does.
        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogException(e);
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is Coroutine c && c.done)
                    continue;
                waitingFor = current;
                nextFrame = Engine.FrameCount + 1;
                endOfFrame = Engine.endOfFrames + 1;
                if (current is WaitForSeconds w)
                    until = Engine.time + w.seconds;
                return;
            }
        }
    }
}
