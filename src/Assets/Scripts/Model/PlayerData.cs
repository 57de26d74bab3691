/*
 * Serializable player save: preferences, bonuses, tutorial and transfer data, learned hints, last
 * city, dates stored as longs, app version, session id, purchases and rating flags.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayerData
{
    public PlayerPreferences Prefs;
    public PlayerBonuses PlayerBonuses;
    public TutorialData Tutorial;
    public TransferData Transfer;
    public List<HintType> LearnedHints;
    public string LastOpenedCityName;
    public long LastPlayDate;
    public string AppVersion;
    public long InstallDate;
    public int SessionId;
    public List<IAPnames> PurchasedIAPs = new List<IAPnames>();
    public long LastSubscriptionShowDate;
    public long LastRateScreenShowDate;
    public bool isRated;
}
