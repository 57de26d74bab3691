/*
 * On pointer release it removes only this component, not its object, and then ends the 3D tap
 * step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Target3DAggregator : TapOn3DBase, IPointerUpHandler
{
	public void OnPointerUp(PointerEventData eventData)
	{
		Dispose();
		TapOn3DTargetController.Instance.EndStep();
	}

	public override void Dispose()
	{
        Debug.Log("Dispose override");
		base.Dispose();
		Destroy(this);
	}
}
