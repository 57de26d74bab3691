/*
 * Drives the tutorial end to end with simulated taps, drags and engine time, then checks which
 * steps run, which features unlock and what the goal, advisor and dialogue views show. Each test
 * opens a game, either fresh or seeded through OpenAt with a saved step name and id, and then
 * moves on with PlayTo or Await. Completed is subscribed before play, so its list keeps the order
 * in which step ids finish. PlayTo calls Act over and over; Act picks one player action from the
 * open window and the current step's type, and PlayTo then runs the engine for 0.3 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void ANewPlayerPlaysTheStartOfTheTutorialAndUnlocksFeaturesStepByStep()
    {
        // When Fresh.Run returns true for this test and its name, the rest of the body is skipped
        // in this call.
        if (Fresh.Run(this, nameof(ANewPlayerPlaysTheStartOfTheTutorialAndUnlocksFeaturesStepByStep))) return;
        Game.Open();
        // Subscribing before the first tap makes sure step 0's completion is recorded too.
        var completed = Completed();
        var model = TutorialModel.Instance;
        Assert.True(Game.RunUntil(() => UiController.Instance.CurrentWindowName == WindowName.Dialogue, 3f));
        Assert.False(model.IsResourceCollectionUnlocked || model.IsFirstFloorAllowed || model.IsGlobalMapUnlocked);
        Assert.Null(Engine.Find("GlobalMapButton"));

        // This tap falls 0.1 s after the dialogue appears, inside its show-up lock, so step 0 must
        // still be current; only the tap after WindowShowupLockTime moves the dialogue on.
        Game.Tap("Aggregator");
        Engine.Run(0.1f);
        Assert.Equal(0, Step.ID);
        Engine.Run(Settings.Data.WindowShowupLockTime);
        Game.Tap("Aggregator");
        Await("DragNDrop (FirstHouse)", 2f);
        Assert.Equal(new List<int> { 0 }, completed);
        Assert.True(model.IsFirstFloorAllowed);
        Assert.True(DragNDropView.Instance.HandContainerGO.activeInHierarchy);

        // Dropping at (5,1,5), the same cell Act uses by default, builds the first house and hides
        // the drag hand. Resource collection stays locked until the next message is dismissed.
        Game.Drag(new Vector3(5, 1, 5));
        Await("Message (Collect)", 2f);
        Assert.Single(BuildController.HouseBuildingList);
        Assert.False(DragNDropView.Instance.HandContainerGO.activeInHierarchy);
        Assert.False(model.IsResourceCollectionUnlocked);
        Engine.Run(Settings.Data.WindowShowupLockTime);
        Game.Tap("Aggregator");

        Await("CollectCurrency (Soft)", 2f);
        // By the time the soft collect step runs, exactly ids 0, 1 and 2 have completed, in that
        // order.
        Assert.Equal(new List<int> { 0, 1, 2 }, completed);
        Assert.True(model.IsResourceCollectionUnlocked && HintController.Instance.IsEnabled);
        var soft = World.CurrentCity.Bank.GetWallet(Currency.Soft);
        Assert.Contains("[Collect 1200 coins]", Engine.Look(Engine.Find("Goal")));
        Assert.Contains("[" + soft.Amount + "/1200]", Engine.Look(Engine.Find("Goal")));
        var house = BuildController.HouseBuildingList[0];
        // Allows one full CollectTime plus a second for the house's dashboard to reach Wait, the
        // state in which a tap collects.
        Assert.True(Game.RunUntil(() => house.Dashboard.State == BuildingDashboard.ResourceState.Wait, house.CollectTime + 1f));
        Assert.True(Game.RunUntil(() => Engine.Find("CollectCurrency/Hand") != null, 1f), "no hand over the house");
        long before = soft.Amount;
        // This single tap raises the soft wallet, the goal text follows the new amount, and it
        // completes step 3.
        Engine.Tap(house.GO);
        Assert.True(soft.Amount > before);
        Assert.Contains("[" + soft.Amount + "/1200]", Engine.Look(Engine.Find("Goal")));
        Assert.Equal(new List<int> { 0, 1, 2, 3 }, completed);
        Await("Message (Market)", 3f);
        Assert.Null(Engine.Find("ProgressTypeGoalStagedView"));
    }

    [Fact]
    public void ANewPlayerPaysEveryStepWithWhatTheTutorialLeadsThemToEarnAndReachesItsEnd()
    {
        if (Fresh.Run(this, nameof(ANewPlayerPaysEveryStepWithWhatTheTutorialLeadsThemToEarnAndReachesItsEnd))) return;
        Game.Open();
        var completed = Completed();
        var endedAtStart = new List<string>();
        // Records any collect step whose wallet already holds RequiredValue when it starts. Such a
        // step would end without the player earning anything, so the list must stay empty.
        Events.CollectCurrencyStepStarted.Subscribe(p =>
        {
            var collect = Step as CollectCurrencyModel;
            if (collect != null && World.CurrentCity.Bank.GetWallet(collect.Currency).Amount >= collect.RequiredValue)
                endedAtStart.Add(collect.name);
        });
        PlayTo("Message (TutorialEnd)");
        Assert.True(Game.RunUntil(() => UiController.Instance.CurrentWindowName == WindowName.Dialogue, 3f));
        Engine.Run(Settings.Data.WindowShowupLockTime);
        Game.Tap("Aggregator");
        // Range equality means every id from 0 to Steps.Length - 1 completes exactly once and in
        // ascending order.
        Assert.Equal(Enumerable.Range(0, TutorialModel.Instance.Steps.Length), completed);
        Assert.Empty(endedAtStart);
    }

    [Fact]
    public void TheMarketStepsPointAtEachTargetAndEndOnlyThere()
    {
        if (Fresh.Run(this, nameof(TheMarketStepsPointAtEachTargetAndEndOnlyThere))) return;
        Game.Open();
        PlayTo("TapOnTarget (ItemMenu)");
        var item = Engine.Find("ObjectItem");
        // The arrow clone is parented under the object it points at; Pointed relies on the same
        // layout.
        Assert.Same(item.transform, Engine.Find("Arrow(Clone)").transform.parent);
        // Tapping the house instead of the pointed item must leave the step running.
        Engine.Tap(BuildController.HouseBuildingList[0].GO);
        Engine.Run(0.5f);
        Assert.True(Running("TapOnTarget (ItemMenu)"));
        Engine.Tap(item);
        Await("DragNDrop (Market)", 2f);
        Assert.Equal(StructureTypes.Market, UnityEngine.Object.FindObjectOfType<ObjectItemController>().CurrentItem.Type);
        // Choosing the market item does not unlock the marketplace yet; only dropping the market
        // does.
        Assert.False(TutorialModel.Instance.IsMarketPlaceUnlocked);

        Game.Drag(new Vector3(8, 1, 5));
        Await("CollectCurrency (ForBakery)");
        Assert.True(TutorialModel.Instance.IsMarketPlaceUnlocked);
        PlayTo("TapOn3DTarget (Market)");
        var market = BuildController.MarketBuildingList.Last();
        // The newest market is locked until it is tapped. The tap opens the MarketPlace window,
        // unlocks the market and moves on to the bakery upgrade.
        Assert.True(market.IsLocked);
        Engine.Tap(market.GO);
        Await("UpgradeSpec (Bakery)", 2f);
        Assert.Equal(WindowName.MarketPlace, UiController.Instance.CurrentWindowName);
        Assert.False(market.IsLocked);
        Assert.Contains("[Buy the bakery in the market (1)]", Engine.Look(Engine.Find("Goal")));

        // For UpgradeSpec, Act taps the card whose specialization matches the step, which unlocks
        // the Bread wallet.
        Act(Step);
        Await("Message (Specialization)", 3f);
        Assert.True(World.CurrentCity.Bank.GetWallet(Currency.Bread).IsUnlocked);
    }

    [Fact]
    public void TheMarketStepShowsAFreeCellInTheAreaBesideAHouseOnItsEdge()
    {
        if (Fresh.Run(this, nameof(TheMarketStepShowsAFreeCellInTheAreaBesideAHouseOnItsEdge))) return;
        Game.Open();
        PlayTo("DragNDrop (FirstHouse)");
        // The first house goes to (8,1,4) rather than Act's default (5,1,5), so the market step
        // has to pick a camera target beside it.
        Game.Drag(new Vector3(8, 1, 4));
        PlayTo("DragNDrop (Market)");
        Engine.Run(3f);
        // The camera position is rounded, and its x and z must form one of the city's available
        // cells; y is not part of a cell key.
        var at = Vector3Int.RoundToInt(CameraController.Instance.transform.position);
        Assert.Contains(new Vector2Int(at.x, at.z), World.CurrentCity.AvailableCells);
    }

    [Fact]
    public void TheSecondFloorStepRefusesTheGroundAndEndsOnTopOfTheBakery()
    {
        if (Fresh.Run(this, nameof(TheSecondFloorStepRefusesTheGroundAndEndsOnTopOfTheBakery))) return;
        Game.Open();
        PlayTo("DragNDrop (SecondFloor)");
        var model = TutorialModel.Instance;
        Assert.False(model.IsFirstFloorAllowed);
        int blocks = BuildController.BlocksCount;
        // A drop on the ground at (7,1,8) is refused while first floors are not allowed, so the
        // block count stays the same.
        Game.Drag(new Vector3(7, 1, 8));
        Engine.Run(0.5f);
        Assert.Equal(blocks, BuildController.BlocksCount);
        var advisor = Engine.Look(Engine.Find("Advisor"));
        // Passes if the advisor shows either of the two localized denial texts, the ones with
        // suffix 1 or 2.
        Assert.Contains(new[] { 1, 2 }, i => advisor.Contains(Localization.GetString("Character.Speach.CannotBuild.FirstFloorDenied." + i + ".Text")));
        Assert.True(Running("DragNDrop (SecondFloor)"));

        var bakery = BuildController.HouseBuildingList.Single(b => b.Currency == Currency.Bread);
        // Dropping half a unit above the bakery's first cell stacks a floor, which raises it to
        // level 2.
        Game.Drag((Vector3)((Block)bakery.Cells[0]).Pos + Vector3.up * 0.5f);
        Await("BuildAFloor (2)", 2f);
        Assert.Equal(2, bakery.Lvl);
        Assert.True(model.IsFirstFloorAllowed);
        Assert.Contains("[1/2]", Engine.Look(Engine.Find("Goal")));
    }

    [Fact]
    public void WaitForEventAndDoConditionStepsEndWhenTheirEventOrConditionComes()
    {
        if (Fresh.Run(this, nameof(WaitForEventAndDoConditionStepsEndWhenTheirEventOrConditionComes))) return;
        Game.Open();
        PlayTo("WaitForEvent (SpecializationAssigned)");
        Assert.Equal(WindowName.Building, UiController.Instance.CurrentWindowName);
        Engine.Run(1f);
        Assert.True(Running("WaitForEvent (SpecializationAssigned)"));
        // The specialization wait step ends only once the Building window is closed.
        Engine.Tap(UiController.Instance.GetCloseBtn());
        Await("CollectCurrency (Bread)", 2f);

        PlayTo("DoCondition (AreaOpened)");
        var area = World.CurrentCity.Areas[0].Model;
        Assert.Equal(TimeState.Proceccing, area.TimeState);
        // Halfway through the first area's UnlockTime the condition step is still running; Await
        // then allows a full UnlockTime more.
        Engine.Run(area.UnlockTime / 2f);
        Assert.True(Running("DoCondition (AreaOpened)"));
        Await("Message (Let'sCollectForCity)", area.UnlockTime);
        Assert.Equal(TimeState.Unlocked, area.TimeState);
    }

    [Fact]
    public void BuyCityAsksToCollectFirstThenLeadsThroughTheMapToTheNewCity()
    {
        if (Fresh.Run(this, nameof(BuyCityAsksToCollectFirstThenLeadsThroughTheMapToTheNewCity))) return;
        OpenAt("BuyCity (Clayville)", 0);
        var completed = Completed();
        // BuyCity inserts dynamic collect steps: the running model has DynamicStepID, while
        // TutorialModel's current step is still BuyCity.
        Assert.True(Game.RunUntil(() => RunningStep is CollectCurrencyModel, 3f), "no dynamic collect step");
        Assert.Equal(StepModel.DynamicStepID, RunningStep.ID);
        Assert.Equal("BuyCity (Clayville)", Step.name);
        Assert.Contains("[Collect 2000 ", Engine.Look(Engine.Find("Goal")));
        Assert.Contains("to buy Clayville]", Engine.Look(Engine.Find("Goal")));
        EconomyController.Instance.Add(new Cash(2000, Currency.Soft));
        // After 2000 soft are given, the next dynamic collect step asks for Bread.
        Assert.True(Game.RunUntil(() => RunningStep is CollectCurrencyModel && ((CollectCurrencyModel)RunningStep).Currency == Currency.Bread, 3f));
        EconomyController.Instance.Add(new Cash(100, Currency.Bread));
        Await("BuyCity (Clayville)", 3f);
        // No step id completes while the dynamic steps run.
        Assert.Empty(completed);

        var taps = new List<string>();
        // Taps whatever the arrow points at, for up to 10 rounds of one second each. Distinct
        // keeps first-seen order, so the whole path of targets is checked.
        for (int i = 0; i < 10 && !Running("Message (Cool) (CV)"); i++)
        {
            var pointed = Pointed();
            if (pointed != null)
            {
                taps.Add(pointed.name);
                Engine.Tap(pointed);
            }
            Engine.Run(1f);
        }
        Assert.Equal(new[] { "GlobalMapButton", "LockedButton", "BuyCityButton", "ActiveButton", "EnterButton" }, taps.Distinct());
        Assert.True(Running("Message (Cool) (CV)"));
        Assert.Same(City.GetByID(1), World.CurrentCity);
        // Finishing the purchase completes ids 27 and 28 in that order.
        Assert.Equal(new List<int> { 27, 28 }, completed);
    }

    [Fact]
    public void TheSendStepTopsUpAnEmptySourceCityAndAQuickClaimEndsTheClaimStep()
    {
        if (Fresh.Run(this, nameof(TheSendStepTopsUpAnEmptySourceCityAndAQuickClaimEndsTheClaimStep))) return;
        OpenAt("BuyCity (Clayville)", 0);
        // Adds just enough soft for the wallet to hold exactly 2000, so buying the city leaves the
        // first city with 0.
        EconomyController.Instance.Add(new Cash(2000 - World.CurrentCity.Bank.SoftAmount, Currency.Soft));
        EconomyController.Instance.Add(new Cash(100, Currency.Bread));
        for (int i = 0; i < 15 && !Running("Message (Cool) (CV)"); i++)
        {
            var pointed = Pointed();
            if (pointed != null)
                Engine.Tap(pointed);
            Engine.Run(1f);
        }
        var pineville = City.GetByID(0).Bank.GetWallet(Currency.Soft);
        var clayville = City.GetByID(1).Bank.GetWallet(Currency.Soft);
        Assert.Equal(0, pineville.Amount);
        long before = clayville.Amount;
        // By the time the send step runs, the empty first city holds 5 soft and the second city's
        // wallet is unchanged.
        PlayTo("MakeTransfer (Send) (CV)");
        Assert.Equal(5, pineville.Amount);
        Assert.Equal(before, clayville.Amount);

        PlayTo("MakeTransfer (Claim) (CV)");
        var marker = Engine.Find("TransferLayer/Marker");
        // The arrow first points at the transfer marker on the map. Once the map is closed it
        // moves to TransferButton, and tapping the button and then the marker claims the transfer.
        Assert.True(Game.RunUntil(() => Pointed() == marker, 1f));
        Game.Tap("GlobalMapScreen/CloseButton");
        Assert.True(Game.RunUntil(() => Pointed() == Engine.Find("TransferButton"), 1f));
        Game.Tap("TransferButton");
        Engine.Tap(marker);
        Assert.Equal(Transfer.TransferStates.Idle, TransferController.Instance.State);
        Assert.True(Game.RunUntil(() => Step.name != "MakeTransfer (Claim) (CV)", 2f), "the claim step does not end");
    }

    [Fact]
    public void ASavedStepIsFoundByNameAndEarlierUnlocksAreReplayed()
    {
        if (Fresh.Run(this, nameof(ASavedStepIsFoundByNameAndEarlierUnlocksAreReplayed))) return;
        // The saved name matches a step, and that step is resumed whatever the id.
        OpenAt("Message (Specialization)", 3);
        var model = TutorialModel.Instance;
        Assert.Equal("Message (Specialization)", model.CurrentStepModel.name);
        // Features of the steps before the resumed step are unlocked again; later ones such as the
        // global map stay locked.
        Assert.True(model.IsMarketPlaceUnlocked && model.IsMarketBlockUnlocked && model.IsItemSelectUnlocked && model.IsResourceCollectionUnlocked && model.IsFirstFloorAllowed);
        Assert.False(model.IsBuildingScreenUnlocked || model.IsGlobalMapUnlocked || model.IsEditingUnlocked || model.IsNavigationUnlocked);
        Assert.Null(Engine.Find("GlobalMapButton"));
        Assert.True(Game.RunUntil(() => UiController.Instance.CurrentWindowName == WindowName.Dialogue, 2f));
        Assert.Contains(Localization.GetString("Tutorial.Message.Specialization.Text"), MessageView.Instance.Message.text);
    }

    [Fact]
    public void ASavedStepWithAnUnknownNameResumesAtItsId()
    {
        if (Fresh.Run(this, nameof(ASavedStepWithAnUnknownNameResumesAtItsId))) return;
        // No step has this name, so the game resumes at id 4, which is "Message (Market)". Only
        // the features of earlier steps are unlocked.
        OpenAt("Message (Renamed)", 4);
        var model = TutorialModel.Instance;
        Assert.Equal("Message (Market)", model.CurrentStepModel.name);
        Assert.True(model.IsResourceCollectionUnlocked && HintController.Instance.IsEnabled);
        Assert.False(model.IsMarketBlockUnlocked || model.IsItemSelectUnlocked);
    }

    [Fact]
    public void LockedFeaturesRefuseUntilTheirStepUnlocksThem()
    {
        if (Fresh.Run(this, nameof(LockedFeaturesRefuseUntilTheirStepUnlocksThem))) return;
        Game.Open();
        PlayTo("CollectCurrency (Soft)");
        var model = TutorialModel.Instance;
        var house = BuildController.HouseBuildingList[0];
        var cell = (Block)house.Cells[0];
        Engine.Press(house.GO);
        // Holds longer than HoldDelayTime + HoldTime, with 0.5 s to spare. The grid must still
        // hold the same cell with the same building, and navigation and editing must stay off.
        Engine.Run(Settings.Data.HoldDelayTime + Settings.Data.HoldTime + 0.5f);
        Engine.Release();
        Assert.Same(cell, SP.Get<Grid>()[cell.X, cell.Y, cell.Z]);
        Assert.Same(house, cell.Building);
        Assert.False(BuildController.NavigationEnabled || BuildController.EditingEnabled);
        var marketItem = Engine.Find("Item_Market");
        // Passes if the market item is either not created or not interactable.
        Assert.True(marketItem == null || !marketItem.GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.False(model.IsMarketBlockUnlocked);

        PlayTo("CollectCurrency (ForMarket)");
        Assert.True(model.IsMarketBlockUnlocked && model.IsItemSelectUnlocked);
        // Tapping ObjectItem opens the item menu, where the market item is now interactable.
        Engine.Tap(Engine.Find("ObjectItem"));
        Assert.True(Engine.Find("Item_Market").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.False(model.IsMarketPlaceUnlocked);
    }

    [Fact]
    public void ReturningPastTheTutorialUnlocksEveryFeatureAndRunsNoStep()
    {
        if (Fresh.Run(this, nameof(ReturningPastTheTutorialUnlocksEveryFeatureAndRunsNoStep))) return;
        // After Game.Open(99) the current step is the final message, and that step unlocks nothing
        // itself.
        Game.Open(99);
        var model = TutorialModel.Instance;
        Assert.Equal("Message (TutorialEnd)", model.CurrentStepModel.name);
        Assert.Empty(model.CurrentStepModel.Features);
        var features = model.Steps.SelectMany(s => s.Features).ToList();
        // Every FeatureType except none must be listed by at least one step, or it could never be
        // unlocked.
        Assert.All(Enum.GetValues(typeof(FeatureType)).Cast<FeatureType>(), f => Assert.True(f == FeatureType.none || features.Contains(f), f + " is never unlocked"));
        Assert.True(model.IsMarketPlaceUnlocked && model.IsMarketBlockUnlocked && model.IsBuildingScreenUnlocked && model.IsEditingUnlocked
            && model.IsNavigationUnlocked && model.IsFirstFloorAllowed && model.IsItemSelectUnlocked && model.IsGlobalMapUnlocked && model.IsResourceCollectionUnlocked);
        Assert.True(HintController.Instance.IsEnabled);
        Assert.NotNull(Engine.Find("GlobalMapButton"));
        Assert.NotNull(Engine.Find("AutomateButton"));
        Engine.Run(3f);
        Assert.Null(UiController.CurrentWindow);
        // No StepController component is present after the tutorial.
        Assert.Null(GameObject.Find("StepController").GetComponent<StepController>());
    }

    [Fact]
    public void TheBuildMoreHintComesAfterSkipsAndIsLearnedByBuilding()
    {
        if (Fresh.Run(this, nameof(TheBuildMoreHintComesAfterSkipsAndIsLearnedByBuilding))) return;
        Game.Open();
        PlayTo("CollectCurrency (Soft)");
        HintController.Instance.IsEnabled = false;
        HintController.Instance.IsEnabled = true;
        PlayTo("CollectCurrency (ForMarket)");
        string hint = Localization.GetString("Character.Speach.Hint.1.Text");
        // Adds 300 soft at most SkipsToWarn + 1 times and stops as soon as the hint text shows
        // anywhere on screen.
        for (int i = 0; i <= Settings.Data.SkipsToWarn && !Engine.Look().Contains(hint); i++)
            EconomyController.Instance.Add(new Cash(300, Currency.Soft));
        Assert.Contains(hint, Engine.Look(Engine.Find("Advisor")));

        int blocks = BuildController.BlocksCount;
        var soft = World.CurrentCity.Bank.GetWallet(Currency.Soft);
        // Builds MinBlocksToWarn + 1 blocks and sets soft to 3200 before each drag. Positions run
        // in rows of three, 2 units apart: i = 0, 1, 2 give x 4, 6, 8 at z 6, and i = 3 gives x 4
        // at z 8.
        for (int i = 0; i <= Settings.Data.MinBlocksToWarn; i++)
        {
            EconomyController.Instance.Add(new Cash(3200 - soft.Amount, Currency.Soft));
            Game.Drag(new Vector3(4 + 2 * (i % 3), 1, 6 + 2 * (i / 3)));
        }
        Assert.Equal(blocks + Settings.Data.MinBlocksToWarn + 1, BuildController.BlocksCount);
        Assert.Contains(HintType.PlaceNewBlocks, ProgressController.PlayerData.LearnedHints);
        Engine.Run(4f);
        // Once PlaceNewBlocks is learned, 3 × SkipsToWarn skips of 1 coin must not bring the hint
        // back, and the collect step keeps running.
        for (int i = 0; i < 3 * Settings.Data.SkipsToWarn; i++)
            EconomyController.Instance.Add(new Cash(1, Currency.Soft));
        Assert.DoesNotContain(hint, Engine.Look());
        Assert.True(Running("CollectCurrency (ForMarket)"));
    }

    [Fact]
    public void AHintLearnedWhileHintsAreOnIsKeptAndTurningHintsOffThenStopsIt()
    {
        if (Fresh.Run(this, nameof(AHintLearnedWhileHintsAreOnIsKeptAndTurningHintsOffThenStopsIt))) return;
        Game.Open();
        PlayTo("CollectCurrency (Soft)");
        // The hint is learned while hints are on, before they are turned off. It must stay in the
        // saved learned hints and not be shown.
        HintModel.Instance.Add(HintType.PlaceNewBlocks);
        HintController.Instance.IsEnabled = false;
        PlayTo("CollectCurrency (ForMarket)");
        for (int i = 0; i <= Settings.Data.SkipsToWarn; i++)
            EconomyController.Instance.Add(new Cash(1, Currency.Soft));
        Assert.DoesNotContain(Localization.GetString("Character.Speach.Hint.1.Text"), Engine.Look());
        Assert.Contains(HintType.PlaceNewBlocks, ProgressController.PlayerData.LearnedHints);
    }

    [Fact]
    public void TheRateUsPromptOpensAfterAListedStepAndRatingIsRemembered()
    {
        if (Fresh.Run(this, nameof(TheRateUsPromptOpensAfterAListedStepAndRatingIsRemembered))) return;
        OpenAt("Message (Let'sCollectForCity)", 0);
        var data = ProgressController.PlayerData;
        Assert.True(Game.RunUntil(() => UiController.Instance.CurrentWindowName == WindowName.Dialogue, 3f));
        // Before the dialogue is dismissed, the prompt's last show date is not today; dismissing
        // it opens RateUs and sets the date to today.
        Assert.NotEqual(TimeService.Today, new DateTime(data.LastRateScreenShowDate).Date);
        Engine.Run(Settings.Data.WindowShowupLockTime);
        Game.Tap("Aggregator");
        Assert.Equal(WindowName.RateUs, UiController.Instance.CurrentWindowName);
        Assert.Equal(TimeService.Today, new DateTime(data.LastRateScreenShowDate).Date);
        Assert.False(data.isRated);
        Game.Tap("RateUsButton");
        Assert.True(data.isRated);
    }

    static StepModel Step { get { return TutorialModel.Instance.CurrentStepModel; } }

    /// <summary>
    /// Finds the scene object named StepController and returns its StepController component, which
    /// can be null.
    /// </summary>
    static StepController Controller { get { return GameObject.Find("StepController").GetComponent<StepController>(); } }

    static StepModel RunningStep
    {
        get
        {
            var c = Controller;
            // Reads StepController's non-public baseModel field by reflection. Returns null when
            // there is no controller or the controller reports itself completed.
            return c == null || c.IsCompleted() ? null : (StepModel)typeof(StepController).GetField("baseModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
        }
    }

    static GameObject Pointed()
    {
        var arrow = Engine.Find("Arrow(Clone)");
        // Returns the parent of the arrow clone, the object the tutorial points at, or null when
        // no arrow exists.
        return arrow == null ? null : arrow.transform.parent.gameObject;
    }

    static bool Ready(Building house)
    {
        // A house can be collected from when its dashboard is in Wait and it is not locked.
        return house.Dashboard.State == BuildingDashboard.ResourceState.Wait && !house.IsLocked;
    }

    static bool Running(string name)
    {
        // Requires the controller's model to be the same instance as TutorialModel's current step,
        // so dynamic steps inserted by BuyCity never count as running.
        return RunningStep == Step && Step.name == name;
    }

    static void Await(string name, float seconds = 3f)
    {
        // The failure message names the step the tutorial actually reached.
        Assert.True(Game.RunUntil(() => Running(name), seconds), "the tutorial is at " + Step.name + ", not at " + name);
    }

    static List<int> Completed()
    {
        var ids = new List<int>();
        // Each call adds another subscriber; the id is the event's first argument, cast to int.
        Events.TutorialStepCompleted.Subscribe(p => ids.Add((int)p[0]));
        return ids;
    }

    static void OpenAt(string stepName, int stepId)
    {
        // Seeds the saved player data with the step id and name before the game loads.
        Game.Open(data =>
        {
            data.Tutorial.StepID = stepId;
            data.Tutorial.StepName = stepName;
        });
    }

    // Plays the tutorial as a player until the named step runs: taps what the step points at, drags where it asks,
    // and collects from the houses that are ready where a step asks to collect.
    static void PlayTo(string name)
    {
        // Each round can add 0.3 s of engine time, plus whatever time Act runs itself, for up to
        // 1000 rounds.
        for (int i = 0; i < 1000; i++)
        {
            if (Running(name))
                return;
            Act(Step);
            Engine.Run(0.3f);
        }
        Assert.Fail("the tutorial did not reach " + name + "; it is at " + Step.name);
    }

    static void Act(StepModel s)
    {
        // The checks run in order, and the first one that matches performs the only action of this
        // call.
        var window = UiController.Instance.CurrentWindowName;
        // RateUs is always closed; the Building window is closed only while a WaitForEvent step
        // runs.
        if (window == WindowName.RateUs || window == WindowName.Building && s is WaitForEventModel)
        {
            Engine.Tap(UiController.Instance.GetCloseBtn());
            return;
        }
        // Message steps close any other open window, falling back to the global map's close
        // button.
        if (window != WindowName.None && s is OnScreenMessageModel)
        {
            Engine.Tap(UiController.Instance.GetCloseBtn() ?? Engine.Find("GlobalMapScreen/CloseButton"));
            return;
        }
        // The dialogue is tapped only while its input aggregator is enabled, that is, once the
        // show-up lock is over.
        if (window == WindowName.Dialogue && MessageView.Instance.GetComponentInChildren<MessageViewInputAggregator>().enabled)
        {
            Game.Tap("Aggregator");
            return;
        }
        // Checks RunningStep, not the current step, so dynamic collect steps are handled too.
        // Waits up to 60 s for a ready house, then taps every ready one.
        if (RunningStep is CollectCurrencyModel)
        {
            Game.RunUntil(() => BuildController.HouseBuildingList.Exists(Ready), 60f);
            foreach (var house in BuildController.HouseBuildingList.FindAll(Ready))
                Engine.Tap(house.GO);
            return;
        }
        // Nothing is done between steps, while the current step is not the running one.
        if (Controller == null || !Running(s.name))
            return;
        if (window != WindowName.None && (s is DragNDropModel || s is TapOn3DTargetModel || s is BuildAFloorModel))
        {
            Engine.Tap(UiController.Instance.GetCloseBtn());
            return;
        }
        if (s is DragNDropModel)
        {
            var drag = (DragNDropModel)s;
            var bakery = BuildController.HouseBuildingList.Find(b => b.Currency == Currency.Bread);
            // A market drops at (8,1,5); a Bread item stacks half a unit above the bakery's first
            // cell; anything else drops at (5,1,5).
            Game.Drag(drag.ObjectType == StructureTypes.Market ? new Vector3(8, 1, 5) : drag.ItemCurrency == Currency.Bread ? (Vector3)((Block)bakery.Cells[0]).Pos + Vector3.up * 0.5f : new Vector3(5, 1, 5));
        }
        else if (s is TapOn3DTargetModel)
        {
            var type = ((TapOn3DTargetModel)s).ObjectType;
            // Market targets the newest market, Singleton the first locked house, and any other
            // type the first area's button.
            Engine.Tap(type == TapOn3DTargetModel.ObjectTypes.Market ? BuildController.MarketBuildingList.Last().GO
                : type == TapOn3DTargetModel.ObjectTypes.Singleton ? BuildController.HouseBuildingList.First(b => b.IsLocked).GO
                : AreaController.FirstElement.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
        }
        else if (s is UpgradeSpecializationModel)
        {
            var spec = ((UpgradeSpecializationModel)s).Specialization;
            // Finds the item card whose SpecItem specialization matches the step, then taps its
            // ItemButton.
            var card = UnityEngine.Object.FindObjectOfType<MarketScreenView>().ContentGO.GetComponentsInChildren<ItemView>().First(v => v.item is SpecItem && ((SpecItem)v.item).Specialization == spec);
            Engine.Tap(card.transform.Find("ItemButton").gameObject);
        }
        else if (s is WaitForEventModel && window == WindowName.Automation)
            Game.Tap("AdsButton");
        else if (s is SetSpecializationModel)
            Engine.Tap(BuildingScreenController.Instance.GetItemGO(((SetSpecializationModel)s).Specialization).transform.Find("ItemButton").gameObject);
        else if (s is BuildAFloorModel)
        {
            var low = BuildController.HouseBuildingList.Find(b => b.Currency == Currency.Bread && b.Lvl < 2);
            // Switches the selected item to Bread through the item menu first if it is something
            // else.
            if (UnityEngine.Object.FindObjectOfType<ObjectItemController>().CurrentItem.Specialization != Currency.Bread)
            {
                Engine.Tap(Engine.Find("ObjectItem"));
                Engine.Tap(Engine.Find("Item_Bread"));
            }
            if (low != null)
                Game.Drag((Vector3)((Block)low.Cells[0]).Pos + Vector3.up * 0.5f);
            else
            {
                // Picks the first available cell inside the grid whose Chebyshev distance to every
                // building cell exceeds 1, or 2 for market cells. For example, next to a market
                // cell at (8,5), the cell (10,5) is rejected and (11,5) is accepted.
                var free = World.CurrentCity.AvailableCells.First(c => BuildController.isInsideGrid(c)
                    && BuildController.BuildingList.All(b => b.Cells.All(x => Math.Max(Math.Abs(x.X - c.x), Math.Abs(x.Z - c.y)) > (b is MarketBuilding ? 2 : 1))));
                Game.Drag(new Vector3(free.x, 1, free.y));
            }
        }
        else
        {
            // For any other step type, taps whatever the arrow points at, if anything.
            var pointed = Pointed();
            if (pointed != null)
                Engine.Tap(pointed);
        }
    }
}
