/*
 * Base completion check that returns false, so a step using it unmodified never completes.
 */
using UnityEngine;

public class Condition : MonoBehaviour
{
    public virtual bool isCompleted()
    {
        return false;
    }
}
