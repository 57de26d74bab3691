/*
 * Forwards each pointer click on this object to the assigned DialogueScreenController's
 * OnScreenPress.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class MessageViewInputAggregator : MonoBehaviour, IPointerClickHandler
{
	public DialogueScreenController DialogueScreenController;

    public void OnPointerClick(PointerEventData eventData)
    {
        DialogueScreenController.OnScreenPress();

    }
}
