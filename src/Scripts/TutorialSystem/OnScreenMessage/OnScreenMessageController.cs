/*
 * Step that shows its model's MessageText through CharSpeech, passing itself. StartStep queues the
 * display as a UI action. When that action runs, a coroutine waits one frame before handing the
 * text over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnScreenMessageController : StepController 
{
    public static OnScreenMessageController Instance;

    private OnScreenMessageModel model;

    private void Awake()
    {
        Instance = this;
    }

    IEnumerator showOnScreen()
    {
        yield return null;

        CharSpeech.Instance.OnTutorialScreenMessageStarted(model.MessageText, this);
    }

    public override void StartStep(StepModel stepModel)
    {
        model = stepModel as OnScreenMessageModel;

        System.Action action = () =>
        {
            StartCoroutine(showOnScreen());

            return;
        };

        UiController.Instance.AddUIAction(action);
    }
}
