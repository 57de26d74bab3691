/*
 * Checks the first launch. After the consent dialog is accepted, the session starts and the first
 * city of the first country opens. It must have its grid, ground and environment, a visible HUD
 * and Soft wallet, and the tutorial's welcome dialogue.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void AcceptingConsentOpensTheFirstCityWithTheWelcomeMessage()
    {
        if (Fresh.Run(this, nameof(AcceptingConsentOpensTheFirstCityWithTheWelcomeMessage))) return;
        Game.Start();
        bool sessionStarted = false;
        // Kept in a variable so the finally block can unsubscribe the same delegate.
        System.Action<object[]> onSessionStarted = p => sessionStarted = true;
        Events.SessionStarted.Subscribe(onSessionStarted);
        try
        {
            Assert.True(Game.RunUntil(() => Engine.Find("Accept") != null, 5f), "the GDPR dialog is not shown");
            Game.Tap("Accept");
            Assert.True(Game.RunUntil(() => sessionStarted, 10f), "the session has not started");
            Assert.True(Game.RunUntil(() => UiController.CurrentWindow != null, 5f), "no window is shown");

            var city = World.CurrentCity;
            Assert.Same(World.Instance.Countries[0].Cities[0], city);
            // Comparing as Vector3 checks all three grid axes against BuildController in one
            // assert.
            Assert.Equal(new Vector3(city.GridSize.x, city.GridSize.y, city.GridSize.z), new Vector3(BuildController.GridX, BuildController.GridY, BuildController.GridZ));
            Assert.NotNull(Engine.Find("Ground_InitialArea"));
            Assert.NotNull(Engine.Find("LevelEnvironment"));

            Assert.True(IngameController.Instance.ingameView.gameObject.activeInHierarchy, "the HUD is hidden");
            var softWallet = IngameController.Instance.GetCashView(Currency.Soft);
            Assert.True(softWallet.gameObject.activeInHierarchy, "the Soft wallet is hidden");
            // The wallet view must show the Soft amount as BigNumber.Get formats it, in brackets
            // as in the other Engine.Look checks.
            Assert.Contains("[" + BigNumber.Get(city.Bank.GetWallet(Currency.Soft).Amount) + "]", Engine.Look(softWallet.gameObject));

            // The tutorial is at step 0, and its dialogue window carries the localized welcome
            // text.
            Assert.Equal(0, TutorialModel.Instance.CurrentStepModel.ID);
            Assert.Equal(WindowName.Dialogue, UiController.CurrentWindow.Name);
            Assert.True(MessageView.Instance.gameObject.activeInHierarchy, "the dialogue is hidden");
            Assert.Contains(Localization.GetString(IngameScene.WelcomeText), MessageView.Instance.Message.text);
        }
        finally
        {
            Events.SessionStarted.Unsubscribe(onSessionStarted);
        }
    }
}
