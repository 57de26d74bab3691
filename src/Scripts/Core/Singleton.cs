/*
 * Gives a MonoBehaviour type a lazily fetched static instance: the first read of Instance takes
 * SP.Get<T>() and, if it is a Singleton<T>, calls OnInitialize; once Unity destroys it, the next
 * read fetches and initializes again.
 */
using UnityEngine;

namespace Singleton
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = SP.Get<T>();
                    var singleton = instance as Singleton<T>;
                    if (singleton != null)
                    {
                        singleton.OnInitialize();
                    }
                }
                return instance;
            }
        }

        public virtual void OnInitialize()
        {
        }
    }
}
