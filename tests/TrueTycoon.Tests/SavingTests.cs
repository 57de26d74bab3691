/*
 * Tests of saving and loading run the game over prepared save folders. `Open` writes an encrypted
 * player save naming the last city, an encrypted Clayville save, and optionally a notification the
 * app was launched from. The tests check which city opens, which files are written at the autosave
 * time, on pause and on quit, and what resuming reloads. `Load` decrypts and parses a written file
 * so that its values can be checked.
 */
using System;
using System.IO;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

public class SavingTests
{
    /// <summary>
    /// An unlocked Clayville with one building of one block at (4, 1, 4). `Open` encrypts it before
    /// writing.
    /// </summary>
    const string ClayvilleSave = "{\"ID\":1,\"Name\":\"Clayville\",\"IsUnlocked\":true,\"Buildings\":[{\"Type\":0,\"Currency\":0,\"BlockPositions\":[{\"x\":4.0,\"y\":1.0,\"z\":4.0}]}]}";

    [Fact]
    public void ReturningPlayerStartsInTheLastOpenedCityWithItsSavedBuildings()
    {
        if (Fresh.Run(this, nameof(ReturningPlayerStartsInTheLastOpenedCityWithItsSavedBuildings))) return;
        Open("Clayville", ClayvilleSave, null);

        Assert.Equal("Clayville", World.CurrentCity.Name);
        Assert.Single(BuildController.HouseBuildingList);
        // The saved block position (4.0, 1.0, 4.0) becomes the building's first cell, (4, 1, 4).
        Assert.Equal(new Vector3Int(4, 1, 4), BuildController.HouseBuildingList[0].Cells[0].Pos);
        // Pineville, at index 0, has no buildings in this save, yet its market is filled all the
        // same.
        Assert.Empty(World.Instance.AllCities[0].Buildings);
        Assert.NotEmpty(World.Instance.AllCities[0].Market.SpecItems);
    }

    [Fact]
    public void LaunchFromANotificationOpensItsCity()
    {
        if (Fresh.Run(this, nameof(LaunchFromANotificationOpensItsCity))) return;
        // The save names Clayville, but a notification whose last argument is 0 opens Pineville.
        // The resume test's notification with 1 opens Clayville.
        Open("Clayville", ClayvilleSave, new NotifData(1, "Come back", TimeSpan.FromHours(1), NotifType.Common, 0));

        Assert.Equal("Pineville", World.CurrentCity.Name);
        Assert.Contains(UnityEngine.Analytics.Analytics.SentEvents, e => e.Name == "EnteredViaPush");
    }

    [Fact]
    public void ProgressIsSavedEncryptedByTimeOnPauseAndOnQuit()
    {
        if (Fresh.Run(this, nameof(ProgressIsSavedEncryptedByTimeOnPauseAndOnQuit))) return;
        string folder = Game.Open(99);
        string player = Path.Combine(folder, "PlayerData.txt"), city = Path.Combine(folder, "PinevilleData.txt");
        // The player file is deleted first, so that only a save made after this point can make it
        // appear again.
        File.Delete(player);

        // Nothing is saved one second before `SaveDataTime`. Half a second past it, both the
        // player file and the current city's file exist.
        Engine.Run(Settings.Data.SaveDataTime - 1f);
        Assert.False(File.Exists(player), "saved before SaveDataTime");
        Engine.Run(1.5f);
        Assert.True(File.Exists(player) && File.Exists(city), "no autosave");
        Assert.False(File.Exists(Path.Combine(folder, "ClayvilleData.txt")), "a locked city is saved");

        File.Delete(player);
        File.Delete(city);
        // The changed preference must be in the file the pause writes, which shows that the pause
        // saves current data.
        ProgressController.PlayerData.Prefs.SoundOff = true;
        Engine.Pause();
        Assert.True(Load<PlayerData>(player).Prefs.SoundOff, "the pause has not saved");
        Assert.True(File.Exists(city));

        File.Delete(player);
        World.CurrentCity.Bank.GetWallet(Currency.Soft).Amount = 4321;
        Engine.Resume();
        Engine.Quit();
        Assert.True(File.Exists(player), "the quit has not saved");
        string raw = File.ReadAllText(city);
        // The city's name does not appear in the raw file. Decrypted through `Load`, it gives back
        // the 4321 soft set before the quit.
        Assert.DoesNotContain("Pineville", raw);
        Assert.Equal(4321, Array.Find(Load<City>(city).Bank.Wallets, w => w.Currency == Currency.Soft).Amount);
    }

    [Fact]
    public void ResumeCatchesUpTheTimeAwayAndOpensTheCityOfATappedNotification()
    {
        if (Fresh.Run(this, nameof(ResumeCatchesUpTheTimeAwayAndOpensTheCityOfATappedNotification))) return;
        // Pineville opens first, so the notification at resume must switch to the saved Clayville.
        Open("Pineville", ClayvilleSave, null);
        var sessionData = ProgressController.PlayerData;
        TimeSpan away = TimeSpan.Zero;
        Action<object[]> onFocusIn = p => away = (TimeSpan)p[0];
        Events.OnApplicationFocusIn.Subscribe(onFocusIn);

        var paused = DateTime.Now;
        Engine.Pause();
        // The pause schedules notifications, and the resume below must clear them.
        Assert.NotEmpty(NotificationManager.Scheduled);
        Engine.Away(3600f);
        NotificationManager.SetOpenedFrom(new NotificationCallback { Data = new NotifData(1, "Come back", TimeSpan.FromHours(1), NotifType.Common, 1).ToJson() });
        Engine.Resume();
        Events.OnApplicationFocusIn.Unsubscribe(onFocusIn);

        // The time away reported at focus-in is at least the 3600 seconds the clock moved, and at
        // most that plus the real seconds since the pause.
        Assert.InRange(away.TotalSeconds, 3600.0, 3600.0 + Game.Since(paused));
        // Resuming reads the player save anew, into a new object whose session ID is one higher.
        Assert.NotSame(sessionData, ProgressController.PlayerData);
        Assert.Equal(sessionData.SessionId + 1, ProgressController.PlayerData.SessionId);
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Equal("Clayville", World.CurrentCity.Name);
        Assert.Single(BuildController.HouseBuildingList);
    }

    [Fact]
    public void ABlankPlayerSaveIsReadAsANewPlayerAtStartAndOnResume()
    {
        if (Fresh.Run(this, nameof(ABlankPlayerSaveIsReadAsANewPlayerAtStartAndOnResume))) return;
        // With no change, `Game.Open` writes no player save. The blank file written by `before` is
        // read as a new player, at tutorial step 0.
        string player = Path.Combine(Game.Open(null, folder => File.WriteAllText(Path.Combine(folder, "PlayerData.txt"), "")), "PlayerData.txt");
        Assert.Equal(0, ProgressController.PlayerData.Tutorial.StepID);

        var sessionData = ProgressController.PlayerData;
        Engine.Pause();
        // The save is blanked again during the pause, so the resume must read it as a new player,
        // into a new object.
        File.WriteAllText(player, "");
        Engine.Resume();
        Assert.NotSame(sessionData, ProgressController.PlayerData);
    }

    // Starts the game over a save of a returning player past the tutorial, last in that city, with a saved Clayville;
    // launched from that notification (or from the launcher).
    static string Open(string lastCity, string clayville, NotifData openedFrom)
    {
        // The player save is written before `before` runs, and both are in place before the GDPR
        // dialog is accepted.
        return Game.Open(data => data.LastOpenedCityName = lastCity, folder =>
        {
            File.WriteAllText(Path.Combine(folder, "ClayvilleData.txt"), CryptographyService.Encrypt(clayville));
            if (openedFrom != null)
                NotificationManager.SetOpenedFrom(new NotificationCallback { Data = openedFrom.ToJson() });
        });
    }

    /// <summary>
    /// Reverses what the game does on saving: decrypts the file's text, then parses it as JSON.
    /// </summary>
    static T Load<T>(string path)
    {
        return JsonUtility.FromJson<T>(CryptographyService.Decrypt(File.ReadAllText(path)));
    }
}
