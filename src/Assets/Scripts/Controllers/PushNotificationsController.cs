/*
 * Schedules local notifications when the app is paused and cancels them when it resumes, taking
 * the list from a lazily built PushNotificationFabric and sending each through
 * NotificationManager. A single flag pairs each build with one cancel, so repeated pause or resume
 * events do nothing. On launch, GetEnterIndex reads the notification callback, caches it,
 * publishes it and returns its EnterID. EnteredViaPush compares the current callback's GUID
 * against that cache. OnVideoWatched can open a NotifyMe window after some ad placements and
 * starts a timer whose progress is kept in player prefs.
 */
using Assets.SimpleAndroidNotifications;
using System;
using UnityEngine;

public class PushNotificationsController : MonoBehaviour
{
    [Bind] private WorldController _world;
    [Bind] private TransferController _transferController;
    [Bind] private SettingsData _settings;
    [Bind] private ProgressController _progressController;

    #region BarNotifications

    /// <summary>
    /// Set true by BuildAllNotifications and false by CancelAllNotifications, so each batch is sent
    /// once and cancelled once.
    /// </summary>
    private bool notificationsBuilded = false;

    private PushNotificationFabric _fabric;

    private NotifData cachedCallbackData;//Single plase that cache notification data

    private PlayerPreferences prefs => _playerData.Prefs;
    private PlayerData _playerData => ProgressController.PlayerData;

    /// <summary>
    /// Created on first access, using whatever world, transfer and settings values are bound at
    /// that moment.
    /// </summary>
    private PushNotificationFabric fabric
    {
        get
        {
            if (_fabric == null)
            {
                _fabric = new PushNotificationFabric(_world, _transferController, _settings);
            }
            return _fabric;
        }
    }

    /// <summary>
    /// True when a callback exists and either nothing is cached yet or its GUID differs from the
    /// cached one, meaning GetEnterIndex has not yet handled this notification.
    /// </summary>
    public bool EnteredViaPush
    {
        get
        {
            var data = NotificationManager.GetNotificationCallback();
            if (data == null)
                return false;

            if (cachedCallbackData == null)
                return true;
            else
                return cachedCallbackData.GUID != NotifData.FromJson(data.Data).GUID;
        }
    }

    /// <summary>
    /// Caching the parsed data makes later EnteredViaPush checks return false for the same
    /// notification; returns -1 when there is no callback.
    /// </summary>
    public int GetEnterIndex()
    {
        var data = NotificationManager.GetNotificationCallback();
        if (data != null)
        {
            cachedCallbackData = NotifData.FromJson(data.Data);
            var notifData = NotifData.FromJson(data.Data);
            Events.EnteredViaPush.Publish(notifData);
            return notifData.EnterID;
        }

        return -1;
    }

    public bool AreNotificationsEnabled()
    {
        return true;
    }

    public void EnableNotifications()
    {
        
    }

    /// <summary>
    /// Going to background schedules notifications and returning cancels them; pauses before World
    /// initialization are ignored.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!World.IsInitialized)
            return;

        if (!pause)
            CancelAllNotifications();
        else
            BuildAllNotifications();
    }
    #endregion


    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// p[0] must be an AdPlacement. For Transfer, no suggestion is shown when the current transfer
    /// time is already at or below MinReduceTime.
    /// </summary>
    private void OnVideoWatched(object[] p)
    {
        if (AreNotificationsEnabled())
            return;

        if (!MaySuggestNotification)
            return;

        AdPlacement placement = (AdPlacement)p[0];

        if (placement != AdPlacement.Automation && placement != AdPlacement.Transfer)
            return;

        switch (placement)
        {
            case AdPlacement.Automation:
                {
                    // close window
                    UiController.Instance.CloseWindows();
                }
                break;
            case AdPlacement.Transfer:
                {
                    TransferData currentTransfer = _transferController.GetCurrentTransfer();

                    if (currentTransfer != null && currentTransfer.CurrentTime <= _settings.MinReduceTime)
                        return;
                }
                break;
        }
        UiController.ShowWindow(WindowName.NotifyMe, placement);
        CreateNotifyTimer();
    }

    /// <summary>
    /// Zero means no suggestion timer is pending; the timer's release sets it back to zero.
    /// </summary>
    private bool MaySuggestNotification => prefs.NotifySuggestionTime == 0;

    /// <summary>
    /// The timer resumes from the stored value and writes it back on every tick, so elapsed time
    /// survives a restart until release resets it.
    /// </summary>
    private void CreateNotifyTimer()
    {
        Debug.Log("CreateNotifyTimer");
        TimerController timer = TimerService.New;
        timer.SetReleaseTime(_settings.NotifySuggestionTime).SetCurrentTime(prefs.NotifySuggestionTime).SetOnRelease(delegate () {
            prefs.NotifySuggestionTime = 0;
        }).SetOnTick((float t) => {
            prefs.NotifySuggestionTime = t;
        }).Play();
    }

    private void CancelAllNotifications()
    {
        if (!notificationsBuilded)
            return;

        notificationsBuilded = false;
        NotificationManager.CancelAll();
    }

    private void BuildAllNotifications()
    {
        if (notificationsBuilded)
            return;

        notificationsBuilded = true;
        foreach (var notif in fabric.GetNotifications())
        {
            // The JSON becomes the callback data that GetEnterIndex and EnteredViaPush parse
            // later.
            BuildNotification(notif.ID, notif.Body, notif.Delay, notif.ToJson());
        }
    }

    private void BuildNotification(int id, string alertBody, TimeSpan delay, string callbackData)
    {
        var parameters = new NotificationParams
        {
            Id = id,
            Delay = delay,
            Message = alertBody,
            LargeIcon = "app_icon",
            SmallIcon = NotificationIcon.Tower,
            SmallIconColor = _settings.NotificationColor,
            Multiline = true,
            CallbackData = callbackData //(only for android)
        };

        NotificationManager.SendCustom(parameters);
    }
}
