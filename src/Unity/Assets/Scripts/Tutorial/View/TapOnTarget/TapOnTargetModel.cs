using Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TapOnTargetModel : StepModel
{
	public Vector2 ArrowPos;
	public float ArrowRot;
	public bool isFlipped;
	public bool HasUnderlayTint;
	/// <summary>
	/// Overwritten at step start when a TargetFinder sits on the same GameObject.
	/// </summary>
	public GameObject TargetGO;
}
