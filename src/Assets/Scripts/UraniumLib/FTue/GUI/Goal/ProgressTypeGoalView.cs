/*
 * Progress-bar goal view whose fill animates upward and drops at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressTypeGoalView : GoalBaseView, IUpgradable
{
    public Image ProgressBarIMG;

    protected long maxProgressStageCached;

    private float previousFillAmount = 0;

    public virtual void Initialize(string textContent, long maxProgressStage)
    {
        maxProgressStageCached = maxProgressStage;
        previousFillAmount = 0;
        displayTextField(textContent); 

        ProgressBarIMG.fillAmount = 0;
    }

    public virtual void UpdateProgress(long currentProgress)
    { 
        // The comparison is against the last requested fraction, not the current fill. A decrease
        // sets the bar immediately, and anything else restarts the fill animation.
        if (previousFillAmount > (float)currentProgress / maxProgressStageCached)
        {
            ProgressBarIMG.fillAmount = (float)currentProgress / maxProgressStageCached;
        }
        else
        {
            // The coroutine is started and stopped by name so that the string form of
            // StopCoroutine can cancel a running fill. If the object is inactive, no animation
            // starts, but the fraction is still recorded below.
            StopCoroutine("IncreaseProgress");

            if (transform.gameObject.activeInHierarchy)
            StartCoroutine("IncreaseProgress", currentProgress);
        }

        previousFillAmount = ((float)currentProgress / maxProgressStageCached);        
    }

    private IEnumerator IncreaseProgress(long currentProgress)
    {
        var currentFillAmount = ProgressBarIMG.fillAmount;
        var gateFillAmount = ((float)currentProgress / maxProgressStageCached);
        while (currentFillAmount < gateFillAmount)
        {
            // The fill grows by 0.005 per frame, so going from 0 to 0.5 takes 100 frames, and the
            // final fill can pass the target by less than 0.005.
            ProgressBarIMG.fillAmount += 0.005f;
            currentFillAmount = ProgressBarIMG.fillAmount;
            yield return null;
        }
    }
}
