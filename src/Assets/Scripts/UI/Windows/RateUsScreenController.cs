/*
 * Runs the rate-us window. Its buttons open the store page or the feedback page, publish Rated and
 * start processing. If the app pauses after such a click while this window is current, the state
 * becomes externalActivity. On resume the handler restores the previous state, closes the window
 * and ends processing. isCurrent follows Invoke and Close, so pauses outside this window are
 * ignored.
 */
using System;
using UnityEngine;

public class RateUsScreenController : WindowController
{
    private SettingsData settings;
    public static RateUsScreenController Instance;

    bool buttonPressedDown = false;

    [SerializeField]
    bool isCurrent;

    private void Awake()
    {
        settings = Settings.Data;
        // RateUsScreenView.Start reads Instance, so it relies on this Awake having run first.
        Instance = this;
    }

    public override void Invoke()
    {
        isCurrent = true;

        base.Invoke();
    }

    public override void Close()
    {
        isCurrent = false;

        base.Close();
    }

    void OnApplicationPause(bool pause)
    {
        if (isCurrent)
        {
            if (pause)
            {
                // Only a pause that follows a button press counts. The flag is cleared, so a
                // second pause is ignored.
                if (buttonPressedDown)
                {
                    StateController.CurrentState = State.externalActivity; // Событие вызывает вызов события Unpause
                    buttonPressedDown = false;
                }
            }
            else
            {
                // Resume does nothing unless the pause branch set externalActivity, so ordinary
                // app switching leaves the window open.
                if (StateController.CurrentState == State.externalActivity)
                {
                    StateController.SetPrevState();
                    UiController.Instance.CloseCurrentWindow();
                    Events.ProcessingEnded.Publish();
                }
            }
        }
    }

    public void OnRateButtonClick()
    {
        Application.OpenURL("market://details?id=" + Application.identifier + "&reviewId=0");
        Events.Rated.Publish(RateResult.Store);
        onButtonClick();
    }

    void onButtonClick()
    {
        // ProcessingStarted shows the processing overlay until the resume handler publishes
        // ProcessingEnded.
        Events.ProcessingStarted.Publish();
        buttonPressedDown = true;
    }

    public void OnFeedbackButtonClick()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;
        try
        {
            // If the Facebook app isn't installed, the lookup returns null. If it throws, the
            // exception is logged. Either way launchIntent stays null.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.facebook.katana");
        }
        catch (Exception e)
        {
            Debug.Log("exception" + e.Message);
        }

        if (launchIntent == null) // facebook не установлен, поэтому с сайта 
            Application.OpenURL("http://facebook.com/" + settings.ServicesLinks.FacebookPageID);
        else
            Application.OpenURL("fb://page/" + settings.ServicesLinks.FacebookPageID);

        Events.Rated.Publish(RateResult.FeedBack);
        onButtonClick();
    }
}
