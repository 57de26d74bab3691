/*
 * A publish-subscribe event whose subscribers are plain callbacks. Changes made while publishing
 * are queued and applied at the start of the next Publish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameEvents {
	public class Event
	{
		private readonly List<Action> callbacks = new List<Action>();
		private readonly List<Action> callbacksToRemove = new List<Action>();
		private readonly List<Action> callbacksToAdd = new List<Action>();
		private bool isPublishing;
	
		public void Subscribe(Action callback)
		{
			if (this.isPublishing) 
			{
				callbacksToAdd.Add(callback);
			} else 
			{
				callbacks.Add(callback);
			}
		}

		public void SubscribeDelayed(Action callback) {
			callbacksToAdd.Add(callback);
		}
		
		public void Unsubscribe(Action callback)
		{
			if (this.isPublishing) 
			{
				callbacksToRemove.Add(callback);
			} else 
			{
				callbacks.Remove(callback);
			}
		}

		public void UnsubscribeDelayed(Action callback) {
			callbacksToRemove.Add(callback);
		}

		public void Publish()
		{
			if (isPublishing)
            {
                // A nested Publish from inside a callback is logged and dropped rather than run.
                Debug.LogException(new Exception("Is Already Publishing Exception!"));
                return;
            }
			
			isPublishing = true;
			// Pending additions apply before pending removals, so a callback subscribed during one
			// publish first runs on the next one.
			callbacks.AddRange(callbacksToAdd);
			callbacksToAdd.Clear();
			callbacksToRemove.ForEach(p => callbacks.Remove(p));
			callbacksToRemove.Clear();

			try
			{
				for(int i = 0; i < callbacks.Count; i++) 
				{
					callbacks[i].Invoke();
				}
			}
			finally
			{
				// Resetting the flag in finally keeps the event usable after a callback throws,
				// though the later callbacks in that round are skipped.
				isPublishing = false;
			}
		}
	}
}
