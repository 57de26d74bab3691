/*
 * Turns its BoxCollider into a trigger that reports taps to the 3D target step.
 */
using UnityEngine;

public class TapOn3DColliderAggregator : TapOn3DBase
{
	// Use this for initialization
	void Start()
	{
		GetComponent<BoxCollider>().isTrigger = true;
		// This is a global physics setting, so it stays on for every later query.
		Physics.queriesHitTriggers = true;
	}

	private void OnMouseUp()
	{
		Debug.Log("OnMouseUp");
		if (!BuildController.Instance.isTapTshreshholdExceeded())
			TapOn3DTargetController.Instance.OnColliderPress();
	}

	public override void Dispose()
	{
		Destroy(gameObject);
	}
}
