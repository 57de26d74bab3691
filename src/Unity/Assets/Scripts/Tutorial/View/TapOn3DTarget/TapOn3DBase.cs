/*
 * Base for 3D tap targets; subclasses override Dispose, which here only logs.
 */
using UnityEngine;

public class TapOn3DBase : MonoBehaviour
{
	public virtual void Dispose()
	{
        Debug.Log("Dispose Base");
	}
}
