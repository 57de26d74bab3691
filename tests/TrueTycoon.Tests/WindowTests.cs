/*
 * Checks window behaviour on a game opened with 99: the rate and feedback buttons, the shared
 * popup as laid out from its model, and the popups for failed ads. Opened URLs are collected from
 * log messages, and Engine.Pause and Resume model leaving and returning to the app. The
 * player-data file shows whether a pause saved.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class WindowTests
{
    [Fact]
    public void RateAndFeedbackOpenTheirPagesAndTheWindowClosesOnReturn()
    {
        if (Fresh.Run(this, nameof(RateAndFeedbackOpenTheirPagesAndTheWindowClosesOnReturn))) return;
        string player = Path.Combine(Game.Open(99), "PlayerData.txt");
        var urls = new List<string>();
        // Substring(9) drops the "OpenURL: " prefix, which is nine characters long.
        Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("OpenURL: ")) urls.Add(text.Substring(9)); };
        Engine.Pause();
        Engine.Resume();

        Game.Tap("SettingsButton");
        Game.Tap("SettingsScreen/RateUsButton");
        Assert.Equal(WindowName.RateUs, UiController.CurrentWindow.Name);
        Game.Tap("RateUsScreen/RateUsButton");
        // Rating opens exactly one URL built from Application.identifier and shows the processing
        // overlay.
        Assert.Equal(new[] { "market://details?id=" + Application.identifier + "&reviewId=0" }, urls);
        Assert.NotNull(Engine.Find("ProcessingRoot"));
        // The file is deleted first, so its absence after the pause shows that no save happened
        // while the player was away.
        File.Delete(player);
        Engine.Pause();
        Assert.False(File.Exists(player), "saved while in the store");
        Engine.Resume();
        // Returning closes RateUs, removes the overlay and marks the player as rated; only a later
        // pause saves again.
        Assert.False(UiController.IsShowing(WindowName.RateUs), "the window is still open");
        Assert.Null(Engine.Find("ProcessingRoot"));
        Assert.True(ProgressController.PlayerData.isRated, "not rated");
        Engine.Pause();
        Assert.True(File.Exists(player), "a pause after the return has not saved");
        Engine.Resume();

        Game.Tap("SettingsScreen/RateUsButton");
        Game.Tap("RateUsScreen/FeedBackButton");
        // The feedback page is the second URL collected, after the rating URL.
        Assert.Equal("http://facebook.com/" + Settings.Data.ServicesLinks.FacebookPageID, urls[1]);
        Engine.Pause();
        Engine.Resume();
        // After returning from feedback, Settings is the current window.
        Assert.Equal(WindowName.Settings, UiController.CurrentWindow.Name);
    }

    [Fact]
    public void SharedPopupShowsWhatItsModelGivesAndForgetsItOnClose()
    {
        if (Fresh.Run(this, nameof(SharedPopupShowsWhatItsModelGivesAndForgetsItOnClose))) return;
        Game.Open(99);
        int watched = 0, gotIt = 0;
        var content = new GameObject("Offer", typeof(RectTransform)).transform;
        UiController.ShowWindow(WindowName.NotEnoughMoney, new SharedPopupModel
        {
            TitleText = "NotEnoughMoneyScreen.Title",
            UpperContentText = "NotEnoughMoneyScreen.Text",
            ContentTransform = content,
            Button = new ButtonModel { Text = "Common.Watch", Callback = () => watched++ },
            CrossVisible = true
        });
        // The first model sets the title, the upper text, the content and a non-default button. So
        // the lower text and DefButton are hidden, the content is reparented under Content, and
        // the button shows as RewardButton.
        var popup = UiController.CurrentWindow.View.transform;
        Assert.Equal(Localization.GetString("NotEnoughMoneyScreen.Title"), popup.Find("Title").GetComponent<Text>().text);
        Assert.Equal(Localization.GetString("NotEnoughMoneyScreen.Text"), popup.Find("UpperContentText").GetComponent<Text>().text);
        Assert.False(popup.Find("LowerContentText").gameObject.activeSelf);
        Assert.Same(popup.Find("Content"), content.parent);
        Assert.False(popup.Find("DefButton").gameObject.activeSelf);
        Assert.Contains("[" + Localization.GetString("Common.Watch") + "]", Engine.Look(popup.Find("RewardButton").gameObject));
        Game.Tap("RewardButton");
        Assert.Equal(1, watched);
        Game.Tap("CloseButton");
        Assert.Null(UiController.CurrentWindow);

        UiController.ShowWindow(WindowName.NotEnoughMoney, new SharedPopupModel
        {
            TitleText = "NotImplementedScreen.Title",
            LowerContentText = "NotImplementedScreen.Main.Text",
            Button = new ButtonModel { Text = "Common.GotIt", IsDefault = true, Callback = () => gotIt++ }
        });
        // The same view is reused; fields left unset hide their elements, and the cross is hidden
        // when CrossVisible is not set.
        Assert.Same(popup, UiController.CurrentWindow.View.transform);
        Assert.Null(Engine.Find("RewardButton"));
        Assert.Null(Engine.Find("UpperContentText"));
        Assert.False(popup.Find("CloseButton").gameObject.activeSelf, "the cross is shown");
        Assert.True(popup.Find("LowerContentText").gameObject.activeSelf);
        Game.Tap("DefButton");
        Assert.Equal(1, gotIt);
        // watched stays at 1, so the first model's callback is no longer called.
        Assert.Equal(1, watched);
    }

    [Fact]
    public void AdFailuresShowTheirWindowsAndATimeoutOffersARetry()
    {
        if (Fresh.Run(this, nameof(AdFailuresShowTheirWindowsAndATimeoutOffersARetry))) return;
        Game.Open(99);
        var bank = World.CurrentCity.Bank;
        Game.Tap("AutomateButton");

        // With the ad set for test as false/Finished, tapping AdsButton shows the processing
        // overlay until the timeout popup appears, within MaxVideoWaitTime plus a second.
        Advertisement.SetForTest(false, ShowResult.Finished);
        Game.Tap("AutomationScreen/AdsButton");
        Assert.NotNull(Engine.Find("ProcessingRoot"));
        Assert.True(Game.RunUntil(() => UiController.CurrentWindow.Name == WindowName.RequestTimeIsOut, Settings.Data.MaxVideoWaitTime + 1f), "no timeout popup");
        Assert.Null(Engine.Find("ProcessingRoot"));
        Assert.True(UiController.CurrentWindow.View.transform.Find("CloseButton").gameObject.activeSelf);

        Advertisement.SetForTest(true, ShowResult.Failed);
        // Retrying with a Failed result replaces the timeout popup with AdsFailed, leaves the bank
        // not automated and returns the state to idle.
        Game.Tap("DefButton");
        Assert.Equal(WindowName.AdsFailed, UiController.CurrentWindow.Name);
        Assert.False(UiController.IsShowing(WindowName.RequestTimeIsOut));
        Assert.False(bank.AutomatedSelf, "automated without a video");
        Assert.Equal(State.idle, StateController.CurrentState);
        Game.Tap("AdsFailedPopup/CloseButton");

        Application.SetReachabilityForTest(NetworkReachability.NotReachable);
        // When the network is unreachable, NoInternetConnection opens at once, with no processing
        // overlay.
        Game.Tap("AutomationScreen/AdsButton");
        Assert.Equal(WindowName.NoInternetConnection, UiController.CurrentWindow.Name);
        Assert.Null(Engine.Find("ProcessingRoot"));
        Assert.False(bank.AutomatedSelf, "automated without a video");
    }
}
