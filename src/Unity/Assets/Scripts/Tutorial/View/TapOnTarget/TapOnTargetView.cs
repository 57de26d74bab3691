/*
 * Shows a tap target. Initialize stores the click callback, attaches either an input-lock overlay
 * or a one-shot EventTrigger to the target, and parents a lazily created arrow under it. Setup
 * places the arrow, Display toggles it, and Dispose hides it and drops the callback and trigger.
 * Initialize and Setup return this, so they can be chained.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TapOnTargetView : MonoBehaviour
{
	public static TapOnTargetView Instance;

	[SerializeField]
	private InputLockOverlay inputLockOverlay;

	[SerializeField]
	private GameObject ArrowTemplate;
	[SerializeField]
	private GameObject HandTemplate;
	GameObject target;
	EventTrigger trigger;
	Transform targetParent;
	GameObject _pointerGO;
	GameObject pointerGO
	{
		get
		{
			if (_pointerGO == null)
			{
				_pointerGO = Instantiate(ArrowTemplate);
			}
			return _pointerGO;
		}
	}
	private Action onClick;
	public void Dispose()
	{
		Display(false);
		onClick = null;
		if (trigger != null)
			Destroy(trigger);
	}
	private Action OnClick
	{
		get { return onClick; }
		set { onClick = value; }
	}

	public TapOnTargetView Initialize(Action onClick, GameObject target, bool soloInteraction = false)
	{
		OnClick = onClick;

		this.target = target;

		if (soloInteraction)
		{
			lockOverlay();
		}
		else
		{
			// The listener fires once and then destroys its own trigger. It calls the captured
			// onClick parameter, not the field that Dispose clears.
			var trigger = this.trigger = target.AddComponent<EventTrigger>();
			AddEventTriggerListener(trigger, EventTriggerType.PointerClick, eventData =>
				{
					if (onClick != null)
						onClick();
					Destroy(trigger);
				});
		}
		// worldPositionStays false keeps the arrow's local values, which Setup then sets relative
		// to the target.
		pointerGO.transform.SetParent(target.transform, false);
		return this;
	}

	public TapOnTargetView Setup(Vector3 pos, float rot, bool isFlipped)
	{
		pointerGO.transform.localPosition = pos;
		pointerGO.transform.localRotation = Quaternion.Euler(0, 0, rot);
		// isFlipped true keeps the x scale at 1; false mirrors the arrow with -1.
		var x = isFlipped ? 1 : -1;
		pointerGO.transform.localScale = new Vector3(x, 1, 1);
		return this;
	}

	void onTargetClick()
	{
		if (onClick != null)
			onClick();
		target.GetComponent<Button>().onClick.RemoveListener(onTargetClick);
	}

	public void Display(bool value)
	{
		if (pointerGO != null)
		{
			pointerGO.SetActive(value);
		}
	}

	void lockOverlay()
	{
		// The overlay callback clicks the target button itself, releases the input lock, and then
		// runs the step callback.
		inputLockOverlay.Initialize(target.gameObject, () =>
		{
			target.GetComponent<Button>().onClick.Invoke();
			inputLockOverlay.Display(false);
			if (onClick != null)
				onClick();
		});
		inputLockOverlay.Display(true);
	}

	public static void AddEventTriggerListener(EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData> callback)
	{
		var entry = new EventTrigger.Entry();
		entry.eventID = eventType;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener(callback.Invoke);
		trigger.triggers.Add(entry);
	}
}
