/*
 * Central static registry of game-wide event objects that any code can subscribe to or publish on.
 * EventArg fields hand an object[] payload to their handlers. The Event fields, including the
 * per-currency and per-window ones, are a separate type whose handlers take no arguments, as
 * HintController shows. The static constructor builds one Event per Currency value and two per
 * WindowName value, so every caller asking for the same key gets the same instance. GetEvent and
 * GetEventArg find a public field by its exact name through reflection.
 */
using System;
using System.Collections.Generic;
using GameEvents;

public class Events
{
    /// <summary>
    /// The transfer and purchase events live in group objects. GetEvent and GetEventArg return null
    /// for these two fields, since neither is an Event or an EventArg.
    /// </summary>
    public static TransferEvents Transfer = new TransferEvents();
    public static IAPEvents IAPS = new IAPEvents();

    public static EventArg EnteredViaPush = new EventArg();

    public static EventArg SessionStarted = new EventArg();
    public static EventArg PlayerDataLoaded = new EventArg();

    public static Event BlockBuilded = new Event();
    public static Event BlockMoved = new Event();
    public static EventArg BlockForbidden = new EventArg();

    public static EventArg NewHighPoint = new EventArg();
    public static EventArg MarketPlaced = new EventArg();

    public static Event RanOutOfMoney = new Event();

    public static Event InitStateStarted = new Event();
    public static Event InitStateEnded = new Event();

    public static Event BuildStateStarted = new Event();
    public static Event BuildStateEnded = new Event();

    public static Event IdleStateStarted = new Event();
    public static Event IdleStateEnded = new Event();

    public static Event UiStateStarted = new Event();
    public static Event UiStateEnded = new Event();

    public static EventArg ItemBought = new EventArg();
    public static EventArg SpecializationAssigned = new EventArg();
    public static EventArg SpecializationUpgraded = new EventArg();
    public static Event ProfitBoostApplied = new Event();

    public static Event MarketScreenOpened = new Event();
    public static Event BuildingScreenOpened = new Event();

    public static EventArg TutorialStepCompleted = new EventArg();
    public static EventArg Rated = new EventArg();
    /// <summary>
    /// HintController reads parameters[0] of this payload as a Currency, so publishers must pass
    /// the currency first.
    /// </summary>
    public static EventArg CollectCurrencyStepStarted = new EventArg();

    public static Event MarketScreenUnlocked = new Event();
    public static Event MarketBlockUnlocked = new Event();

    public static Event LevelLoaded = new Event();
    public static Event LevelCleared = new Event();

    public static Event LanguageChanged = new Event();

    public static Event AccesableCashAmountReached = new Event();

    private static Dictionary<Currency, Event> cashEventDict;

    public static EventArg CityChanged = new EventArg();
    public static EventArg CityUnlocked = new EventArg();
    public static EventArg AreaUnlocked = new EventArg();

    public static Event CurrentCityAutomationStarted = new Event();
    public static Event CurrentCityAutomationExpired = new Event();
    public static Event AutomationInfinityApplied = new Event();

    public static Event IngameLayerDisabled = new Event();
    public static Event IngameLayerEnabled = new Event();

    public static EventArg WindowOpenedAny = new EventArg();
    public static EventArg WindowClosedAny = new EventArg();

    public static EventArg WindowFocused = new EventArg();

    public static EventArg VideoStarted = new EventArg();
    public static EventArg VideoWatched = new EventArg();
    public static EventArg VideoFailed = new EventArg();

    public static Event ProcessingStarted = new Event();
    public static Event ProcessingEnded = new Event();

    public static Event RequestFailed = new Event();
    public static Event RequestFailedDueConnectionTrouble = new Event();
    public static Event RequestFailedDueAdProviderTroubles = new Event();
    public static EventArg RequestTimeIsOut = new EventArg();

    public static EventArg RewardGiven = new EventArg();

    public static Event GlobalMapSelectionState = new Event();
    public static Event GlobalMapGraphState = new Event();

    public static EventArg OnApplicationFocus = new EventArg();
    public static EventArg OnApplicationFocusIn = new EventArg();
    public static Event OnFocusFromExternalActivity = new Event();

    /// <summary>
    /// Static field initializers run before this body, including the ones declared below the
    /// methods, so every field is set by the time the dictionaries are built.
    /// </summary>
    static Events()
    {
        cashEventDict = new Dictionary<Currency, Event>();
        // One entry is added per value from Enum.GetValues. Two enum names sharing a value would
        // make Add throw on the duplicate key.
        foreach (Currency currency in Enum.GetValues(typeof(Currency)))
        {
            cashEventDict.Add(currency, new Event());
        }

        windowOpenEventDict = new Dictionary<WindowName, Event>();
        windowCloseEventDict = new Dictionary<WindowName, Event>();
        foreach (WindowName windowName in Enum.GetValues(typeof(WindowName)))
        {
            windowOpenEventDict.Add(windowName, new Event());
            windowCloseEventDict.Add(windowName, new Event());
        }
    }

    /// <summary>
    /// Returns the same Event on every call for a given currency, so a subscriber and a later
    /// unsubscriber meet on one object. A value outside the enum's members throws
    /// KeyNotFoundException.
    /// </summary>
    public static Event CashAmountChanged(Currency currency)
    {
        return cashEventDict[currency];
    }

    /// <summary>
    /// GetFields without binding flags lists only public fields, so the name lookup below cannot
    /// reach these dictionaries.
    /// </summary>
    private static Dictionary<WindowName, Event> windowOpenEventDict;
    private static Dictionary<WindowName, Event> windowCloseEventDict;

    public static Event WindowOpened(WindowName name)
    {
        return windowOpenEventDict[name];
    }

    public static Event WindowClosed(WindowName name)
    {
        return windowCloseEventDict[name];
    }

    /// <summary>
    /// Returns the first public field whose name matches exactly, case included, and names must be
    /// passed as declared, e.g. "CloudsToggleSwithed". A match of another type gives null; an
    /// unknown name throws.
    /// </summary>
    public static GameEvents.Event GetEvent(string eventName)
    {
        if(eventName == null)
        {
            throw new NullReferenceException("eventName is null");
        }
        if (eventName == string.Empty)
        {
            throw new Exception("eventName may not be Empty");
        }

        var eventsFields = typeof(Events).GetFields();
        foreach (var field in eventsFields)
        {
            if (field.Name == eventName)
            {
                return field.GetValue(null) as GameEvents.Event;
            }
        }

        throw new Exception("Event with " + eventName + " name is not found");
    }

    /// <summary>
    /// Same lookup as GetEvent, but the match is cast to EventArg. Asking for an Event field such
    /// as LevelLoaded therefore returns null instead of throwing.
    /// </summary>
    public static GameEvents.EventArg GetEventArg(string eventName)
    {
        if (eventName == null)
        {
            throw new NullReferenceException("eventName is null");
        }
        if (eventName == string.Empty)
        {
            throw new Exception("eventName may not be Empty");
        }

        var eventsFields = typeof(Events).GetFields();
        foreach (var field in eventsFields)
        {
            if (field.Name == eventName)
            {
                return field.GetValue(null) as GameEvents.EventArg;
            }
        }

        throw new Exception("Event with " + eventName + " name is not found");
    }

    public static EventArg QualityLevelSelected = new EventArg();
    public static EventArg SensitivityLevelSelected = new EventArg();
    public static EventArg CloudsToggleSwithed = new EventArg();
    public static EventArg BlocksAnimationToggleSwithed = new EventArg();
    public static EventArg RoadUpdateToggleSwithed = new EventArg();
    public static EventArg SoundToggleSwithced = new EventArg();
    public static EventArg MusicToggleSwitched = new EventArg();
}
