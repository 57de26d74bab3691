/*
 * Builds the list of local notifications to schedule from the current game state. It adds one for
 * the most profitable self-automated city, one for a transfer being delivered or a random transfer
 * hint, one for the area unlock that finishes last, and eleven common messages spread from one to
 * ninety days out. Each source returns NotifData.Empty when it has nothing to report, and
 * GetNotifications drops those entries. Texts come from Localization keys whose placeholders, such
 * as <CityName>, are filled from the world.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class PushNotificationFabric
{
    private WorldController _world;
    private TransferController _transferController;
    private SettingsData _settings;

    /// <summary>
    /// Delays in hours for the common notifications: 24 is one day and 2160 is ninety days. Each
    /// delay is paired by index with a text ID.
    /// </summary>
    private int[] _timings = new int[] {24, 48, 72, 96, 120, 144, 168, 336, 720, 1440, 2160};

    /// <summary>
    /// Must be at least _timings.Length, because CommonNotifications reads ids[i] for every timing
    /// index.
    /// </summary>
    private const int CommonNotificationsCount = 11;
    private const string CommonNotificationBody = "NativeNotification.common.";
    private const string KeyBiggestCity = "<BiggestCity>";

    /// <summary>
    /// Fixed IDs for each notification type; common notifications use IDs 0 to 10, which stay below
    /// these.
    /// </summary>
    private const int AutomationExpired_ID = 500;
    private const int TransferHint_ID = 550;
    private const int TransferDelivered_ID = 600;
    private const int AreaUnlocked_ID = 650;
    private const int CityUnlocked_ID = 700;

    /// <summary>
    /// MinTimeToWarn is compared with CurrentAutomationTime, which is used as seconds in the delay;
    /// the profit must be strictly above MinProfitToWarn.
    /// </summary>
    private const long MinTimeToWarn = 60;
    private const long MinProfitToWarn = 100L;

    public PushNotificationFabric(WorldController world, TransferController transferController, SettingsData settings)
    {
        _world = world;
        _transferController = transferController;
        _settings = settings;
    }

    /// <summary>
    /// Specific notifications come first, then the common ones; entries of type Empty are removed.
    /// </summary>
    public List<NotifData> GetNotifications()
    {
        List<NotifData> notifsData = new List<NotifData>();
        notifsData.AddRange(new[]
        {
            AutomationNotification,
            TransferNotification,
            AreaNotification,
            CityNotification
        });

        notifsData.AddRange(CommonNotifications);

        notifsData.RemoveAll(r => r.Type == NotifType.Empty);

        return notifsData;
    }

    private List<NotifData> CommonNotifications
    {
        get
        {
            List<int> ids = new List<int>();
            for (int i = 0; i < CommonNotificationsCount; i++)
            {
                ids.Add(i);
            }

            ids.Shuffle();

            List<NotifData> notifsData = new List<NotifData>();
            for (int i = 0; i < _timings.Length; i++)
            {
                // Slot i gets the i-th ID after ids.Shuffle(). For example, slot 0 fires after 24
                // hours with the text "NativeNotification.common." plus whichever ID is first.
                var id = ids[i];
                string body = GetCommonText(id);
                NotifData data = GetNotification(id, body, new TimeSpan(_timings[i], 0, 0), NotifType.Common);
                notifsData.Add(data);
            }

            return notifsData;
        }
    }

    private NotifData TransferNotification
    {
        get
        {
            var transferData = _transferController.GetCurrentTransfer();
            if (transferData != null) // transfer in progress
            {
                // A transfer in progress with no time left yields Empty.
                if (transferData.CurrentTime > 0L)
                {
                    string body = Localization.GetString("NativeNotification.Transfer.Delivered")
                        .Replace("<CityName>", transferData.CityTo.LocalizedName);
                    // Fires after the remaining transfer time in seconds and carries
                    // transferData.To as the entry ID.
                    return GetNotification(TransferDelivered_ID, body,
                        new TimeSpan(0, 0, (int) transferData.CurrentTime), NotifType.TransferDelivered, transferData.To);
                }
            }

            else if (Rand.NextBool(50))
            {
                // With no transfer, a hint is scheduled three hours out only when
                // Rand.NextBool(50) returns true; otherwise Empty is returned.
                string body = Localization.GetString("NativeNotification.Transfer.Hint");
                return GetNotification(TransferHint_ID, body, new TimeSpan(3, 0, 0), NotifType.TransferSkipped);
            }

            return NotifData.Empty;
        }
    }

    private NotifData AreaNotification
    {
        get
        {
            // Flattens the areas of all cities and keeps those still processing.
            var list = _world.model.AllCities.ToList().SelectMany(c => c.Areas).ToList()
                .FindAll(c => c.Model.TimeState == TimeState.Proceccing);
            if (list.Count > 0)
            {
                // Sorting ascending and taking Last picks the longest remaining time. For example,
                // with areas at 120 and 600 seconds, the notification fires after 600 seconds and
                // names the second area.
                var lastArea = list.OrderBy(c => c.Model.CurrentTime).Last();
                if (lastArea != null)
                {
                    string body = Localization.GetString("NativeNotification.Area.Unlocked")
                        .Replace("<AreaName>", lastArea.Model.LocalizedName);
                    return GetNotification(AreaUnlocked_ID, body, new TimeSpan(0, 0, (int) lastArea.Model.CurrentTime),
                        NotifType.AreaUnlocked, lastArea.Model.City.ID);
                }
            }

            return NotifData.Empty;
        }
    }

    private NotifData CityNotification
    {
        get { return NotifData.Empty; }
    }

    private NotifData AutomationNotification
    {
        get
        {
            var list = _world.model.AllCities.ToList().FindAll(c => c.Bank.AutomatedSelf);
            if (list.Count != 0)
            {
                // Sorting by predicted soft profit and taking Last picks the most profitable
                // self-automated city.
                var bestAutomation = list.OrderBy(c => c.Bank.PredictedProfit(Currency.Soft)).Last();
                if (bestAutomation != null)
                {
                    // Under 60 remaining seconds, no warning is scheduled.
                    if (bestAutomation.Bank.CurrentAutomationTime < MinTimeToWarn)
                    {
                        return NotifData.Empty;
                    }

                    // Chooses between the texts "NativeNotification.AutomationExpired.1" and ".2".
                    int variant = Rand.NextBool(60) ? 1 : 2;
                    string body = Localization.GetString("NativeNotification.AutomationExpired." + variant);
                    body = body.Replace("<CityName>", bestAutomation.LocalizedName);
                    long profit = bestAutomation.Bank.PredictedProfit(Currency.Soft);
                    // A profit of exactly 100 yields Empty; 101 is formatted by BigNumber.Get into
                    // the <AutomationProfit> placeholder.
                    if (profit > MinProfitToWarn)
                    {
                        string text = BigNumber.Get(profit);
                        body = body.Replace("<AutomationProfit>", text);
                        return GetNotification(AutomationExpired_ID, body,
                            new TimeSpan(0, 0, (int) bestAutomation.Bank.CurrentAutomationTime), NotifType.Automation,
                            bestAutomation.ID);
                    }
                }
            }

            return NotifData.Empty;
        }
    }

    private string GetCommonText(int id)
    {
        // The city with the most buildings is looked up again on each call; First throws when
        // there are no cities.
        var biggest = _world.model.AllCities.ToList().OrderByDescending(c => c.Buildings.Count)
            .First();
        string commonText = Localization.GetString(CommonNotificationBody + id);
        commonText = commonText.Replace(KeyBiggestCity, biggest.LocalizedName);
        return commonText;
    }

    /// <summary>
    /// The city ID defaults to NotifData.EnterIDEmpty (-1) for notifications that refer to no city.
    /// </summary>
    private NotifData GetNotification(int id, string body, TimeSpan delay, NotifType type, int cityID = NotifData.EnterIDEmpty)
    {
        return new NotifData(id, body, delay, type, cityID);
    }
}
