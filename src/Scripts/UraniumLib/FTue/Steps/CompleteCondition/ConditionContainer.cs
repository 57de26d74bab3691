/*
 * Base component whose subclasses decide from the given arguments what Confirm returns.
 */
using UnityEngine;

public abstract class ConditionContainer : MonoBehaviour
{
    public abstract bool Confirm(params object[] parameters);
}
