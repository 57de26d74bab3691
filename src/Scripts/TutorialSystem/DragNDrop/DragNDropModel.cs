/*
 * Data for a drag-and-drop step: hint sprite and path, item currency and type, and completion
 * condition.
 */
using UnityEngine;

public class DragNDropModel : StepModel
{
    public Sprite ItemSprite;
	public ConditionContainer ConditionContainer;
	public Currency ItemCurrency;
	public StructureTypes ObjectType;

	public Transform Path;
}
