/*
 * Links a pooled instance to its ObjectPool; Push deactivates it, resets its scale and returns it
 * to that pool's stack.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    public ObjectPool Pool;
    public const int FarAwayPointParam = 100;
    public bool Pushed = true;

    public void Push()
    {
        gameObject.SetActive(false);
        transform.localScale = Vector3.one;
        Pool.Objects.Push(gameObject);
        Pushed = true;
    }
}
