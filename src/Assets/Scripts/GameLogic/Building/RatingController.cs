/*
 * Shows the rate-us window when certain tutorial steps complete, at most once per calendar day and
 * never after the player has rated. Start subscribes to the tutorial-step and rated events. The
 * rated flag and the last show time live in the player data that ProgressController exposes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RatingController : MonoBehaviour
{
    private PlayerData playerData { get { return ProgressController.PlayerData; } }


    /// <summary>
    /// Names of the tutorial steps that trigger the window; they are compared with the current
    /// step's Name.
    /// </summary>
    List<string> stepsForShow = new List<string>()
    {
        "Message (Let'sCollectForCity)", "Message (Cool) (CV)", "Message (MakeBuildingHigher) PV", "Message (TimeForCatles) SH", "UpgradeSpec (Smithy) SH"
    };

    private bool isShownToday
    {
        get
        {
            // The stored value is in ticks, so only its date part is compared with today. A show
            // at 23:50 stops further shows only until midnight.
            return new DateTime(playerData.LastRateScreenShowDate).Date == TimeService.Today;
        }
    }
    void Start()
    {
        Events.TutorialStepCompleted.Subscribe(onTutorialStepSucceed);
        Events.Rated.Subscribe(onRate);
    }

    private void onRate(object[] p)
    {
        playerData.isRated = true;
    }

    private void onTutorialStepSucceed(object[] obj)
    {
        Debug.Log("StepSucceded");
        Debug.Log("playerData.isRated ==" + playerData.isRated);
        Debug.Log("isShownToday ==" + isShownToday);
        Debug.Log("has step to show " + stepsForShow.Contains(TutorialModel.Instance.CurrentStepModel.Name));

        if (playerData.isRated || isShownToday)
            return;

        var stepName = TutorialModel.Instance.CurrentStepModel.Name;

        if (stepsForShow.Contains(stepName))
        {
            // The first listed step is skipped when the current city's bank is already automated.
            if (stepName == "Message (Let'sCollectForCity)" && World.CurrentCity.Bank.Automated)
            {
                return;
            }

            UiController.ShowWindow(WindowName.RateUs);
            // Saving the tick time makes isShownToday true for the rest of the day.
            playerData.LastRateScreenShowDate = TimeService.Now.Ticks;
        }
    }
}
