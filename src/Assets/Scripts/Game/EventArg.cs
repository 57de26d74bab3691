/*
 * Keeps an ordered list of callbacks that take an object[] payload, and Publish calls them in
 * subscription order. Subscribing or unsubscribing while a publish is running goes into side
 * queues instead. Those queues are applied only at the start of the next Publish, so the list
 * being walked never changes mid-loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameEvents
{
    public class EventArg
    {
        /// <summary>
        /// True only inside Publish. The finally block resets it even when a callback throws, but a
        /// throwing callback skips the callbacks after it.
        /// </summary>
        private bool isPublishing;
        private readonly List<Action<object[]>> callbacks = new List<Action<object[]>>();
        private readonly List<Action<object[]>> callbacksToRemove = new List<Action<object[]>>();
        private readonly List<Action<object[]>> callbacksToAdd = new List<Action<object[]>>();

        public void Subscribe(Action<object[]> callback)
        {
            if (isPublishing)
            {
                callbacksToAdd.Add(callback);
            }
            else
            {
                callbacks.Add(callback);
            }
        }

        /// <summary>
        /// Always queues, even when no publish is running, so the callback takes effect at the next
        /// Publish rather than at once.
        /// </summary>
        public void SubscribeDelayed(Action<object[]> callback)
        {
            callbacksToAdd.Add(callback);
        }

        public void Unsubscribe(Action<object[]> callback)
        {
            if (isPublishing)
            {
                callbacksToRemove.Add(callback);
            }
            else
            {
                callbacks.Remove(callback);
            }
        }

        public void UnsubscribeDelayed(Action<object[]> callback)
        {
            callbacksToRemove.Add(callback);
        }

        public void Publish(params object[] parameters)
        {
            if (isPublishing)
            {
                // A nested Publish started from inside a callback is logged as an exception and
                // does not run.
                Debug.LogException(new Exception("Is Already Publishing Exception!"));
                return;
            }

            isPublishing = true;

            // Queued adds are applied before queued removes, so a callback that is both added and
            // removed while pending ends up removed.
            callbacks.AddRange(callbacksToAdd);
            callbacksToAdd.Clear();

            callbacksToRemove.ForEach(p => callbacks.Remove(p));
            callbacksToRemove.Clear();

            try
            {
                for (int i = 0; i < callbacks.Count; i++)
                {
                    callbacks[i](parameters);
                }
            }
            finally
            {
                isPublishing = false;
            }
        }
    }
}
