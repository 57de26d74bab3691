/*
 * Base component whose subclasses return some GameObject from Find.
 */
using UnityEngine;

public abstract class TargetFinder : MonoBehaviour
{
	public abstract GameObject Find();
}
