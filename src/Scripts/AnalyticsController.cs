/*
 * Forwards gameplay events to analytics services. Initialize subscribes one handler per event on
 * the Events hub, and each handler unpacks the event's object[] payload by position, builds a
 * string-keyed dictionary and passes it to TrackEvent. TrackEvent sends the same name and
 * parameters to Unity Analytics, DevToDev and AppMetrica, converting the dictionary for DevToDev
 * through turnToDev. Events published before Initialize runs are not recorded. Each handler relies
 * on its publisher passing values in the exact order and boxed types it casts to.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.Analytics;
using System;

public static class AnalyticsController
{
    /// <summary>
    /// Set before subscribing, so repeated Initialize calls add no second set of handlers.
    /// </summary>
    private static bool isInitialized;

    public static void Initialize()
    {
        if (isInitialized) return;
        isInitialized = true;
        InitializePlugins();

        //tutorial
        Events.TutorialStepCompleted.Subscribe((parameters) => 
        {
            // Unboxing with (int) needs a boxed int exactly; a boxed long or short here throws
            // InvalidCastException. The step also goes to DevToDev's own tutorial tracking.
            int stepID = (int)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("stepID", stepID);
            TrackEvent("TutorialStepCompleted", eventParams);
            DevToDev.Analytics.Tutorial(stepID);
        });

        //cities
        Events.CityChanged.Subscribe((parameters)=> {
            // The as cast yields null when the first payload item is not a City.
            City city = (parameters[0] as City);
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("cityName", city.Name);
            TrackEvent("CityChanged", eventParams);
        });

        // Payload order is city name, then the count of unlocked cities as a boxed int.
        Events.CityUnlocked.Subscribe((parameters) => {
            string cityName = (parameters[0] as string);
            int unlockedCities = (int)parameters[1];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("cityName", cityName);
            eventParams.Add("unlockedCitiesCount", unlockedCities);
            TrackEvent("CityUnlocked", eventParams);
        });

        //spezialization
        Events.SpecializationUpgraded.Subscribe((parameters) => {
            // Payload is city name, specialization name, then upgrade step as a boxed int;
            // SpecializationAssigned below uses the same layout with a block count in the third
            // slot.
            string city = (parameters[0] as string);
            string type = (parameters[1] as string);
            int upgradeStepId = (int)parameters[2];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("cityName", city);
            eventParams.Add("specializationName", type);
            eventParams.Add("upgradeStepID", upgradeStepId);
            TrackEvent("SpecializationUpgraded", eventParams);
        });

        Events.SpecializationAssigned.Subscribe((parameters) => {
            string city = (parameters[0] as string);
            string type = (parameters[1] as string);
            int blocksCount = (int)parameters[2];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("cityName", city);
            eventParams.Add("specializationName", type);
            eventParams.Add("blocksCount",blocksCount);
            TrackEvent("SpecializationAssigned", eventParams);
        });

        //market
        Events.MarketPlaced.Subscribe((parameters) => {
            string city = (parameters[0] as string);
            // The market identifier is sent under the key cityMarketID.
            int marketID = (int)parameters[1];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("cityName", city);
            eventParams.Add("cityMarketID", marketID);
            TrackEvent("MarketPlaced", eventParams);
        });

        //hight system
        Events.NewHighPoint.Subscribe((parameters) => {
            string city = (parameters[0] as string);
            // The event name sent is NewHighPointAchieved, not the hub event's name.
            int hight = (int)parameters[1];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("cityName", city);
            eventParams.Add("hight",hight);
            TrackEvent("NewHighPointAchieved", eventParams);
        });

        //areas
        Events.AreaUnlocked.Subscribe((parameters) => {
            // Only the AreaModel arrives; city name and area id are read from it.
            AreaModel area = (parameters[0] as AreaModel);
            string city = area.City.Name;
            int areaID = area.Id;
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("cityName", city);
            eventParams.Add("areaID", areaID);
            TrackEvent("AreaUnlocked", eventParams);
        });

        //videos
        Events.VideoStarted.Subscribe((parameters) => {
            // The placement enum is sent as its name string, which turnToDev keeps as a string
            // parameter.
            AdPlacement placement = (AdPlacement)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("placement", placement.ToString());
            TrackEvent("VideoStarted", eventParams);
        });

        Events.VideoWatched.Subscribe((parameters) => {
            AdPlacement placement = (AdPlacement)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("placement", placement.ToString());
            TrackEvent("VideoWatched", eventParams);
        });

        Events.VideoFailed.Subscribe((parameters) => {
            AdPlacement placement = (AdPlacement)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("placement", placement.ToString());
            TrackEvent("VideoFailed", eventParams);
        });

        //sessions
        Events.SessionStarted.Subscribe((parameters) => {
            // Slots are read out of order: [0] total blocks as int, [2] units revenue as a boxed
            // long, [1] an object[] of GlobalWallet entries.
            int totalBlocksPlaced = (int)parameters[0];
            long unitsRevenue = (long)parameters[2];
            object[] wallets = (parameters[1] as object[]);
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("totalBlocksPlaced", totalBlocksPlaced);
            // Each wallet adds one revenue key by its currency; currencies other than these four
            // add nothing, and two wallets with the same currency make Dictionary.Add throw
            // ArgumentException on the repeated key.
            for (int i = 0; i < wallets.Length; i++)
            {
                var wallet = wallets[i] as GlobalWallet;
                switch (wallet.Currency)
                {
                    case Currency.Soft:
                        eventParams.Add("softRevenue", wallet.Revenue);
                        break;
                    case Currency.Hard:
                        eventParams.Add("hardRevenue", wallet.Revenue);
                        break;
                    case Currency.Bread:
                        eventParams.Add("breadRevenue", wallet.Revenue);
                        break;
                    case Currency.Meat:
                        eventParams.Add("meatRevenue", wallet.Revenue);
                        break;
                }
              
            }
            // The device model comes from SystemInfo when the event is handled, not from the
            // payload.
            eventParams.Add("unitsRevenue", unitsRevenue);
            eventParams.Add("deviceModel", SystemInfo.deviceModel);
            TrackEvent("SessionStarted", eventParams);
        });

        //settings
        Events.QualityLevelSelected.Subscribe((parameters) => {
            int qualityLevel = (int)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("qualityLevel",qualityLevel);
            TrackEvent("QualityLevelSelected", eventParams);
        });

        Events.SensitivityLevelSelected.Subscribe((parameters) => {
            // The float is widened to double when added because turnToDev forwards only string,
            // long, int and double values; a float would be left out of the DevToDev event.
            float selectedValue = (float)parameters[0];
            double actualScreenDiagonal = (double)parameters[1];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("sensitivityLevel",(double)selectedValue);
            eventParams.Add("actualScreenDiagonal", actualScreenDiagonal);
            TrackEvent("SensitivityLevelSelected", eventParams);
        });

        Events.CloudsToggleSwithed.Subscribe((parameters) => {
            // Toggle states are sent as the strings True or False, since turnToDev has no bool
            // case.
            bool state = (bool)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("value", state.ToString());
            TrackEvent("CloudsToggleSwithed", eventParams);
        });

        Events.BlocksAnimationToggleSwithed.Subscribe((parameters) => {
            bool state = (bool)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("value", state.ToString());
            TrackEvent("BlocksAnimationToggleSwithed", eventParams);
        });

        Events.RoadUpdateToggleSwithed.Subscribe((parameters) => {
            bool state = (bool)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("value", state.ToString());
            TrackEvent("RoadUpdateToggleSwithed", eventParams);
        });

        Events.Rated.Subscribe(parameters => {
            // The rating result is sent by enum name.
            RateResult rateResult = (RateResult)parameters[0];
            var eventParams = new Dictionary<string, object>();
            eventParams.Add("rateResult", rateResult.ToString());
            TrackEvent("Rated", eventParams);
        });

        //push notifications
        Events.EnteredViaPush.Subscribe((parameters) => {
            // The push delay is sent as a string of its total minutes: a 90-second Delay gives
            // 1.5, formatted with the current culture.
            NotifData notifData = (NotifData)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("type", notifData.Type.ToString());
            eventParams.Add("minutes", notifData.Delay.TotalMinutes.ToString());
            TrackEvent("EnteredViaPush", eventParams);
        });

        //IAPs
        Events.IAPS.Proceeded.Subscribe((parameters) => {
            // The product enum is sent by name; the event name sent is IAPProceded.
            var IAPname = (IAPnames)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("Name", IAPname.ToString());
            TrackEvent("IAPProceded", eventParams);
        });

        Events.IAPS.Bought.Subscribe((parameters) => {
            var IAPname = (IAPnames)parameters[0];
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("Name", IAPname.ToString());
            // SessionId is read from ProgressController when the purchase event is handled.
            eventParams.Add("SessionId", ProgressController.PlayerData.SessionId);
            TrackEvent("IAPBought", eventParams);
        });

        Events.IAPS.Failed.Subscribe((parameters) => {
            var IAPname = (IAPnames)parameters[0];
            // A non-string in the second slot becomes a null FailReason through the as cast.
            string reason = (parameters[1] as string);
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("Name", IAPname.ToString());
            eventParams.Add("FailReason", reason);
            TrackEvent("IAPFailed", eventParams);
        });
    }

    /// <summary>
    /// Called by Initialize before any subscription; its body is empty.
    /// </summary>
    public static void InitializePlugins()
    {
    }

    /// <summary>
    /// A non-empty dictionary goes to each service's parameter overload; null or an empty
    /// dictionary falls back to the name-only calls.
    /// </summary>
    public static void TrackEvent(string eventName, Dictionary<string, object> eventParams = null)
    {
        if (eventParams != null && eventParams.Count > 0)
        {
            Analytics.CustomEvent(eventName, eventParams);
            // DevToDev takes its own parameter type, so values of types other than the four
            // turnToDev handles are dropped from this copy only.
            DevToDev.Analytics.CustomEvent(eventName, turnToDev(eventParams));
            AppMetrica.Instance.ReportEvent(eventName, eventParams);
        }
        else
        {
            Analytics.CustomEvent(eventName);
            DevToDev.Analytics.CustomEvent(eventName);
            AppMetrica.Instance.ReportEvent(eventName);
        }
    }

    /// <summary>
    /// Builds a one-entry dictionary with value as the key and obj as its value.
    /// </summary>
    static Dictionary<string, object> eventParams(string value, object obj)
    {
        var result = new Dictionary<string, object>();
        result.Add(value, obj);
        return result;
    }

    /// <summary>
    /// Copies each entry whose value is a string, long, int or double into DevToDev parameters
    /// through the matching AddParam overload; floats, bools, enums and nulls are skipped. A boxed
    /// value matches at most one of the separate is checks.
    /// </summary>
    static DevToDev.CustomEventParams turnToDev(Dictionary<string, object> parameters)
    {
        var result = new DevToDev.CustomEventParams();
        foreach (var item in parameters)
        {
            if (item.Value is string) { result.AddParam(item.Key, item.Value as string); }
            if (item.Value is long) { result.AddParam(item.Key, (long)item.Value); }
            if (item.Value is int) { result.AddParam(item.Key, (int)item.Value); }
            if (item.Value is double) { result.AddParam(item.Key, (double)item.Value); }
        }
        return result;
    }

   
}
