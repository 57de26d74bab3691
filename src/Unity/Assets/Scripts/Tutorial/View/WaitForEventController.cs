/*
 * Ends a step a set delay after a named game event fires. It subscribes to the argument-less event
 * when one exists, and otherwise to the argument version. Dispose removes that same subscription
 * using delayed unsubscription.
 */
using System.Collections;
using Tutorial;
using UnityEngine;

public class WaitForEventController : StepController
{
    private WaitForEventModel model;

	GameEvents.Event _event;
	GameEvents.EventArg _eventArg;
	public override void StartStep(StepModel stepModel)
	{
		model = stepModel as WaitForEventModel;
		_event = Events.GetEvent(model.EventName);
		if (_event == null)
		{
			_eventArg = Events.GetEventArg(model.EventName);
			_eventArg.Subscribe(onEventArg);
		}
		else
		{
			_event.Subscribe(onEvent);
		}
    }

    public override void Dispose()
    {
        if (_event != null)
        {
            // Uses whether _event is null to tell which kind of event StartStep subscribed to.
            _event.UnsubscribeDelayed(onEvent);
        }
        else
        {
            _eventArg.UnsubscribeDelayed(onEventArg);
        }
    }

    private void onEvent()
    {
		StartCoroutine(endStepCoroutine());
	}

	private void onEventArg(object[] parameters)
	{
		StartCoroutine(endStepCoroutine());
	}

	IEnumerator endStepCoroutine()
	{
		yield return new WaitForSeconds(model.PostEventDelayTime);
		EndStep();
    }
}
