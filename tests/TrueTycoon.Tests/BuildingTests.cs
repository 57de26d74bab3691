/*
 * Tests of city building and input. Each test opens save 99 after the Fresh.Run guard and drives
 * input with Engine press, move and release or with Game taps. Results are read back from
 * BuildController, the Grid got from SP, the city's wallets, and lists or counters filled by
 * Events subscriptions. Aim points pick the cell: a drag to height 0.5 builds on the ground at y
 * 1, and height 1.5 aims at the top of a y 1 block and builds at y 2. An x of 6.5 at height 1 hits
 * the -x face of a block at 7 and builds at 6. The start wallet holds 1000 soft and a ground house
 * costs 100.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// City building: the item button and radial menu, dragging blocks into the city, taps, moves, the camera, growing
// buildings, roads and citizens. The start city's buildable cells are x, z 4..9 (its ground is 2..9, less the grid
// border); the camera looks from -x,-z, so a ground cell is aimed at when no block stands before it.
public class BuildingTests
{
    [Fact]
    public void TheRadialMenuChoosesTheItemThatIsDraggedIntoTheCity()
    {
        if (Fresh.Run(this, nameof(TheRadialMenuChoosesTheItemThatIsDraggedIntoTheCity))) return;
        Game.Open(99);
        var bar = IngameController.Instance.RadialBarController;
        // The item button opens the radial menu and switches the state to ui.
        Game.Tap("ObjectItem");
        Assert.True(bar.gameObject.activeSelf, "the radial menu is closed");
        Assert.Equal(State.ui, StateController.CurrentState);
        Assert.True(Engine.Find("Item_Market").GetComponent<Button>().interactable, "the market entry is disabled");

        // Choosing an entry closes the menu, returns to idle and puts that specialization's sprite
        // on the item icon.
        Game.Tap("Item_Bread");
        Assert.False(bar.gameObject.activeSelf, "the radial menu stays open");
        Assert.Equal(State.idle, StateController.CurrentState);
        Assert.Same(Specialization.SpecByCurrency[Currency.Bread].IngameItemSprite, Engine.Find("ObjectItem/Icon").GetComponent<Image>().sprite);

        Game.Tap("ObjectItem");
        // The chosen entry is left out of the menu and the other one is offered instead.
        Assert.Null(Engine.Find("Item_Bread"));
        Assert.NotNull(Engine.Find("Item_Soft"));
        Game.Tap("SettingsButton");
        Assert.Equal(WindowName.Settings, UiController.CurrentWindow.Name);
        // Opening a window also closes the radial menu.
        Assert.False(bar.gameObject.activeSelf, "opening a window leaves the radial menu open");
        UiController.Instance.CloseCurrentWindow();

        // The drag now builds the chosen Bread item, so the block gets a Bread building with a
        // bakery materializer.
        Drag(6, 0.5f, 6);
        var bakery = BlockAt(6, 1, 6);
        Assert.Equal(Currency.Bread, bakery.Building.Currency);
        Assert.IsType<BakeryMaterializer>(bakery.Materializer);
    }

    [Fact]
    public void DraggingAHouseIntoTheCityBuysAndPlacesIt()
    {
        if (Fresh.Run(this, nameof(DraggingAHouseIntoTheCityBuysAndPlacesIt))) return;
        Game.Open(99);
        int built = 0;
        Events.BlockBuilded.Subscribe(() => built++);
        Engine.Press(Engine.Find("ObjectItem"));
        // While dragging, the state is build and the aimed cell sits one above the ground, at y 1.
        Engine.MoveTo(new Vector3(6, 0.5f, 6));
        Assert.Equal(State.build, StateController.CurrentState);
        Assert.Equal(new Vector3Int(6, 1, 6), BuildController.Instance.CurrentCell.Pos);
        Assert.True(BinShown(), "the bin is hidden while building");
        Engine.Release();
        Engine.Run(0.2f);

        Assert.Equal(State.idle, StateController.CurrentState);
        Assert.Equal(1, built);
        // 1000 start soft less the 100 price.
        Assert.Equal(900, Amount(Currency.Soft));
        var block = BlockAt(6, 1, 6);
        Assert.Same(block.Building, Assert.Single(BuildController.HouseBuildingList));
        Assert.Equal(1, BuildController.BlocksCount);
        // After placement the building is batched: the block's own GO is hidden and EmptyBlock
        // shown, which is why taps go through Shown.
        Assert.True(block.EmptyBlock.activeSelf && !block.GO.activeSelf, "the building is not batched");
        Assert.False(block.AccesCubeGO.activeSelf || block.DashBoardGO.activeSelf, "the access cube or price tag stays");
        Assert.False(BinShown(), "the bin stays");
    }

    [Fact]
    public void BlocksOutOfTheGridOnTheLockedAreaOrTooDearAreNotBuilt()
    {
        if (Fresh.Run(this, nameof(BlocksOutOfTheGridOnTheLockedAreaOrTooDearAreNotBuilt))) return;
        Game.Open(99);
        var reasons = Forbidden();
        // x 3 is ground border outside the buildable 4..9; like the off-ground x 12 below, it
        // builds nothing and raises no deny reason.
        Drag(3, 0.5f, 6);
        Engine.Press(Engine.Find("ObjectItem"));
        Engine.MoveTo(new Vector3(12, 0.5f, 6));
        // Off the ground, the ray hits the LevelBound collider and leaves no current cell.
        Assert.Equal("LevelBound", BuildController.Instance.levelHit.transform.tag);
        Assert.Null(BuildController.Instance.CurrentCell);
        Engine.Release();
        Engine.Run(0.2f);
        Assert.Equal(0, BuildController.BlocksCount);
        Assert.Empty(reasons);
        Assert.Equal(1000, Amount(Currency.Soft));

        // 1000 - 950 leaves 50, below the 100 price, so the block is refused with RunOutOfMoney
        // and nothing is charged.
        EconomyController.Instance.Change(-950, Currency.Soft);
        Drag(6, 0.5f, 6);
        Assert.Equal(new[] { Build.DenyReasons.RunOutOfMoney }, reasons);
        Assert.Equal(0, BuildController.BlocksCount);
        Assert.Null(BlockAt(6, 1, 6));
        Assert.Equal(50, Amount(Currency.Soft));
        // The advisor shows one of the three NotEnoughMoney lines.
        Assert.Contains(Advisor(), Enumerable.Range(1, 3).Select(i => Localization.GetString("Character.Speach.NotEnoughMoney." + i + ".Text")));
    }

    [Fact]
    public void AHouseTooCloseToAMarketIsNotBuilt()
    {
        if (Fresh.Run(this, nameof(AHouseTooCloseToAMarketIsNotBuilt))) return;
        Game.Open(99);
        // Extra soft keeps the price from being the reason for the refusals below.
        EconomyController.Instance.Change(10000, Currency.Soft);
        var reasons = Forbidden();
        Choose("Item_Market");
        Assert.EndsWith("MarketItem", Engine.Find("ObjectItem/Icon").GetComponent<Image>().sprite.name);
        Drag(6, 0.5f, 6);
        var market = BlockAt(6, 1, 6);
        Assert.IsType<MarketBuilding>(market.Building);
        Assert.IsType<DefMarketMaterilizer>(market.Materializer);

        Choose("Item_Soft");
        // The diagonal neighbour of the market at 6,6 is refused as too close, while 4,8 is
        // accepted.
        Drag(5, 0.5f, 5);
        Assert.Equal(new[] { Build.DenyReasons.TooClosetoAnotherBuilding }, reasons);
        Assert.Null(BlockAt(5, 1, 5));
        Assert.Equal(Localization.GetString("Character.Speach.CannotBuild.MarketPlace.Text"), Advisor());
        Drag(4, 0.5f, 8);
        Assert.IsType<HouseBuilding>(BlockAt(4, 1, 8).Building);
    }

    [Fact]
    public void ThePriceTagsAndTheAccessCubeShowWhetherTheBlockCanGoThere()
    {
        if (Fresh.Run(this, nameof(ThePriceTagsAndTheAccessCubeShowWhetherTheBlockCanGoThere))) return;
        Game.Open(99);
        Engine.Press(Engine.Find("ObjectItem"));
        Engine.MoveTo(new Vector3(6, 0.5f, 6));
        var cell = BuildController.Instance.CurrentCell;
        // An affordable house shows one price tag reading -100 with a green tape and the Allow
        // cube material.
        Assert.Equal(new[] { "-100" }, Prices(cell));
        Assert.Equal(new[] { true }, GreenTapes(cell));
        Assert.EndsWith("Access_mat_Allow", cell.AccesCubeGO.GetComponent<Renderer>().sharedMaterial.name);

        // Cutting soft to 50 while still hovering turns the tape and the cube to forbidden without
        // moving. The money is restored before release, so the block is still built.
        EconomyController.Instance.Change(-950, Currency.Soft);
        Assert.Equal(new[] { false }, GreenTapes(cell));
        Assert.EndsWith("Access_mat_Forb", cell.AccesCubeGO.GetComponent<Renderer>().sharedMaterial.name);
        EconomyController.Instance.Change(950, Currency.Soft);
        Engine.Release();
        Engine.Run(0.2f);

        Engine.Press(Engine.Find("ObjectItem"));
        // Aiming at the top of the 6,1,6 block targets 6,2,6, whose price lists Soft then Wood;
        // with no wood owned, only the first tape is green.
        Engine.MoveTo(new Vector3(6, 1.5f, 6));
        cell = BuildController.Instance.CurrentCell;
        Assert.Equal(new Vector3Int(6, 2, 6), cell.Pos);
        Assert.Equal(new[] { Currency.Soft, Currency.Wood }, cell.Structure.GetPrice().Select(c => c.Currency));
        Assert.Equal(cell.Structure.GetPrice().Select(c => "-" + BigNumber.Get(c.Amount)), Prices(cell));
        Assert.Equal(new[] { true, false }, GreenTapes(cell));
        Engine.Release();
    }

    [Fact]
    public void TappingABuildingCollectsOrOpensItsScreenOrTheMarketplace()
    {
        if (Fresh.Run(this, nameof(TappingABuildingCollectsOrOpensItsScreenOrTheMarketplace))) return;
        Game.Open(99);
        EconomyController.Instance.Change(10000, Currency.Soft);
        Drag(6, 0.5f, 6);
        var house = BlockAt(6, 1, 6).Building;
        // Waits at most one cycle plus a second for the house to fill.
        Assert.True(Game.RunUntil(() => house.Dashboard.State == BuildingDashboard.ResourceState.Wait, house.CollectTime + 1f), "the house produces nothing");
        long soft = Amount(Currency.Soft);
        Engine.Tap(Shown(BlockAt(6, 1, 6)));
        Assert.Equal(soft + house.CollectAmount, Amount(Currency.Soft));
        Assert.Equal(BuildingDashboard.ResourceState.Processing, house.Dashboard.State);

        // A processing house with no specialization items to offer opens no window; once the
        // market lists a Bread item, a tap opens the Building screen for that house.
        Engine.Tap(Shown(BlockAt(6, 1, 6)));
        Assert.Null(UiController.CurrentWindow);
        World.CurrentCity.Market.BuildingItems.Add(new BuildingItem(Currency.Bread));
        Engine.Tap(Shown(BlockAt(6, 1, 6)));
        Assert.Equal(WindowName.Building, UiController.CurrentWindow.Name);
        Assert.Same(house, BuildingScreenController.Instance.pickedBuilding);
        UiController.Instance.CloseCurrentWindow();
        // The 0.5 s lets the window finish closing before the next input.
        Engine.Run(0.5f);

        Choose("Item_Market");
        Drag(4, 0.5f, 8);
        Engine.Tap(Shown(BlockAt(4, 1, 8)));
        Assert.Equal(WindowName.MarketPlace, UiController.CurrentWindow.Name);
    }

    [Fact]
    public void ALongPressPicksABlockUpToPlaceItElsewhere()
    {
        if (Fresh.Run(this, nameof(ALongPressPicksABlockUpToPlaceItElsewhere))) return;
        Game.Open(99);
        // Animation is switched on so the animation check on the lifted block can hold.
        ProgressController.PlayerData.Prefs.BlockAnimationEnabled = true;
        Drag(6, 0.5f, 6);
        // The action got with false turns editing off, so a 1.5 s press neither shows the progress
        // bar nor lifts the block.
        StepModel.GetFeatureAction(FeatureType.Editing, false)();
        Engine.Press(Shown(BlockAt(6, 1, 6)));
        Engine.Run(1.5f);
        Assert.Equal(State.idle, StateController.CurrentState);
        Assert.Null(Engine.Find("LongTapView"));
        Engine.Release();
        StepModel.GetFeatureAction(FeatureType.Editing)();

        int moved = 0;
        Events.BlockMoved.Subscribe(() => moved++);
        Engine.Press(Shown(BlockAt(6, 1, 6)));
        Engine.Run(0.5f);
        // The progress bar shows after 0.5 s and the block is lifted after about 1 s.
        Assert.True(Engine.Find("LongTapView") != null, "no progress bar");
        Assert.Equal(State.idle, StateController.CurrentState);
        Engine.Run(0.5f);
        Assert.Equal(State.build, StateController.CurrentState);
        // Lifting refunds the 100 and raises BlockMoved; placing it again charges the 100 back
        // (900 below).
        Assert.Equal(1000, Amount(Currency.Soft));
        Assert.Equal(1, moved);
        Assert.True(BinShown(), "the bin is hidden");

        Engine.MoveTo(new Vector3(4, 0.5f, 8));
        var moving = (Block)BuildController.Instance.CurrentCell;
        Assert.True(moving.GO.GetComponentInChildren<Animation>().isPlaying, "the moved block does not play its animation");
        Engine.Release();
        Engine.Run(0.2f);
        Assert.Null(BlockAt(6, 1, 6));
        Assert.Same(moving, BlockAt(4, 1, 8));
        Assert.Same(moving.Building, Assert.Single(BuildController.HouseBuildingList));
        Assert.Equal(1, BuildController.BlocksCount);
        Assert.Equal(900, Amount(Currency.Soft));

        Engine.Press(Shown(moving));
        Engine.Run(1f);
        // Dropping the lifted block on the item button's Aggregator deletes it, so the 100 is
        // refunded and no house remains.
        Engine.MoveTo(Engine.Find("ObjectItem/Aggregator"));
        Engine.Release();
        Engine.Run(0.2f);
        Assert.Null(BlockAt(4, 1, 8));
        Assert.Empty(BuildController.HouseBuildingList);
        Assert.Equal(1000, Amount(Currency.Soft));
    }

    [Fact]
    public void TheOnlyOneBlockBakeryCannotBePickedUp()
    {
        if (Fresh.Run(this, nameof(TheOnlyOneBlockBakeryCannotBePickedUp))) return;
        Game.Open(99);
        Choose("Item_Bread");
        Drag(6, 0.5f, 6);
        long soft = Amount(Currency.Soft);
        // With Bread still selected, the lone bakery block cannot be lifted and no money changes
        // hands.
        Engine.Press(Shown(BlockAt(6, 1, 6)));
        Engine.Run(1.5f);
        Assert.Equal(State.idle, StateController.CurrentState);
        Assert.Equal(soft, Amount(Currency.Soft));
        Engine.Release();

        Drag(4, 0.5f, 8);
        // Once a second bread block stands at 4,8, the block at 6,6 can be lifted.
        Engine.Press(Shown(BlockAt(6, 1, 6)));
        Engine.Run(1f);
        Assert.Equal(State.build, StateController.CurrentState);
        Engine.Release();
    }

    [Fact]
    public void DraggingTheGroundPansTheCameraWithInertiaWhileNavigationIsUnlocked()
    {
        if (Fresh.Run(this, nameof(DraggingTheGroundPansTheCameraWithInertiaWhileNavigationIsUnlocked))) return;
        Game.Open(99);
        var rig = CameraController.Instance.transform;
        var start = rig.position;
        // With camera scroll turned off, a pan leaves the rig where it started.
        StepModel.GetFeatureAction(FeatureType.CameraScroll, false)();
        PanTo(8, 8);
        Engine.Run(1f);
        Assert.Equal(start, rig.position);

        StepModel.GetFeatureAction(FeatureType.CameraScroll)();
        PanTo(8, 8);
        var released = rig.position;
        // Moving the finger towards +x, +z moves the rig towards -x, -z.
        Assert.True(released.x < start.x && released.z < start.z, "the camera does not follow the finger");
        Engine.Run(0.5f);
        Assert.True(rig.position.x < released.x, "the camera stops at once");
        // After release the camera keeps gliding, and BuildController.Drag must decay to zero
        // within 10 s.
        Assert.True(Game.RunUntil(() => BuildController.Drag == Vector3.zero, 10f), "the camera never stops");
    }

    [Fact]
    public void BlocksJoinAndMergeBuildingsAndRemovingABridgeSplitsThem()
    {
        if (Fresh.Run(this, nameof(BlocksJoinAndMergeBuildingsAndRemovingABridgeSplitsThem))) return;
        Game.Open(99);
        EconomyController.Instance.Change(100000, Currency.Soft);
        Drag(7, 0.5f, 5);
        var first = BlockAt(7, 1, 5).Building;
        // The block aimed at the -x face of 7,1,5 lands at 6,1,5 and joins the same building.
        Drag(6.5f, 1f, 5);
        Assert.Same(first, BlockAt(6, 1, 5).Building);
        Drag(4, 0.5f, 5);
        Assert.Equal(2, BuildController.HouseBuildingList.Count);

        // 5,1,5 fills the gap between 4 and 6, merging both buildings into one of four cells.
        Drag(5.5f, 1f, 5);
        var merged = Assert.Single(BuildController.HouseBuildingList);
        Assert.Equal(4, merged.Cells.Count);
        Assert.Equal(Block.RelationType.StraightHor_BothSided, BlockAt(5, 1, 5).Relation);
        Assert.Equal(Block.RelationType.End4, BlockAt(4, 1, 5).Relation);
        Assert.IsType<HovelMaterializer>(BlockAt(5, 1, 5).Materializer);

        // Lifting the bridge block at 5,1,5 and dropping it at 4,8 leaves three buildings: 6 and 7
        // together, 4 alone, and the moved block.
        Engine.Press(Shown(BlockAt(5, 1, 5)));
        Engine.Run(1f);
        Engine.MoveTo(new Vector3(4, 0.5f, 8));
        Engine.Release();
        Engine.Run(0.2f);
        Assert.Null(BlockAt(5, 1, 5));
        Assert.Equal(3, BuildController.HouseBuildingList.Count);
        Assert.Same(BlockAt(6, 1, 5).Building, BlockAt(7, 1, 5).Building);
        Assert.NotSame(BlockAt(4, 1, 5).Building, BlockAt(6, 1, 5).Building);
        Assert.Equal(Block.RelationType.Singleton, BlockAt(4, 1, 5).Relation);
    }

    [Fact]
    public void AGroundBlockInsideACrossBlendHasNoBasement()
    {
        if (Fresh.Run(this, nameof(AGroundBlockInsideACrossBlendHasNoBasement))) return;
        Game.Open(99);
        EconomyController.Instance.Change(100000, Currency.Soft);
        // Builds 6,6 with neighbours on all four sides plus 7,5; 6,6 becomes an XBlend_OneSided_4
        // block.
        foreach (var cell in new[] { new Vector2Int(6, 7), new Vector2Int(7, 6), new Vector2Int(6, 6), new Vector2Int(7, 5), new Vector2Int(5, 6), new Vector2Int(6, 5) })
            Drag(cell.x, 0.5f, cell.y);
        var block = BlockAt(6, 1, 6);
        Assert.Equal(Block.RelationType.XBlend_OneSided_4, block.Relation);
        Assert.DoesNotContain(block.decore, d => d.name.Contains("Basemant_Singleton"));
    }

    [Fact]
    public void AfterARefusedMergeBothBuildingsCanStillBeBuiltOn()
    {
        if (Fresh.Run(this, nameof(AfterARefusedMergeBothBuildingsCanStillBeBuiltOn))) return;
        Game.Open(99);
        EconomyController.Instance.Change(1000, Currency.Wood);
        Drag(7, 0.5f, 5);
        Drag(5, 0.5f, 5);
        // Sets soft to exactly 100 before trying to bridge the two houses, and the bridge is
        // refused.
        EconomyController.Instance.Change(100 - Amount(Currency.Soft), Currency.Soft);
        Drag(6.5f, 1f, 5);
        Assert.Null(BlockAt(6, 1, 5));
        Assert.Equal(2, BuildController.HouseBuildingList.Count);
        EconomyController.Instance.Change(10000, Currency.Soft);
        // After the refusal, each house still takes a second floor and reaches level 2.
        Drag(7, 1.5f, 5);
        Drag(5, 1.5f, 5);
        Assert.Equal(2, BlockAt(7, 2, 5).Building.Lvl);
        Assert.Equal(2, BlockAt(5, 2, 5).Building.Lvl);
    }

    [Fact]
    public void ABlockDraggedAlongABuildingNeverTakesTheCellOfOneOfItsBlocks()
    {
        if (Fresh.Run(this, nameof(ABlockDraggedAlongABuildingNeverTakesTheCellOfOneOfItsBlocks))) return;
        Game.Open(99);
        Drag(6, 0.5f, 6);
        var block = BlockAt(6, 1, 6);
        Engine.Press(Engine.Find("ObjectItem"));
        // The drag passes beside the house and then over its block; the aimed cell must never
        // become the occupied one.
        Engine.MoveTo(new Vector3(5, 0.5f, 6));
        Engine.MoveTo(new Vector3(6, 0.5f, 5));
        Engine.MoveTo(new Vector3(6, 0.5f, 6));
        Assert.NotEqual(block.Pos, BuildController.Instance.CurrentCell.Pos);
        Engine.Release();
        Engine.Run(0.2f);
        Assert.Same(block, BlockAt(6, 1, 6));
        // On release the new block joins the house, which then has two cells, and the original
        // block keeps its place.
        Assert.Equal(2, block.Building.Cells.Count);
    }

    [Fact]
    public void GroundBlocksLayRoadsAndCitizensWalkOutsideBuildMode()
    {
        if (Fresh.Run(this, nameof(GroundBlocksLayRoadsAndCitizensWalkOutsideBuildMode))) return;
        Game.Open(99);
        Drag(6, 0.5f, 6);
        for (int x = 4; x <= 8; x++)
            for (int z = 4; z <= 8; z++)
            {
                var road = BuildController.Roads[x, z];
                // Within 4..8, exactly the cells two steps from 6,6 in the larger axis form the
                // road ring around the house.
                bool ring = System.Math.Max(System.Math.Abs(x - 6), System.Math.Abs(z - 6)) == 2;
                Assert.True(ring == road.isRoad && ring == (road.roadGO != null && road.roadGO.activeInHierarchy), "wrong road at " + x + "," + z);
            }
        Assert.NotEmpty(TrafficController.Instance.Waypoints);
        Assert.Equal(3, TrafficController.Instance.People.Count);

        Engine.Press(Engine.Find("ObjectItem"));
        Engine.MoveTo(new Vector3(4, 0.5f, 9));
        // Citizens are cleared while in build mode.
        Assert.Empty(TrafficController.Instance.People);
        Engine.Release();
        Engine.Run(0.2f);
        // After a second house the city holds six citizens, all active.
        Assert.Equal(6, TrafficController.Instance.People.Count);
        Assert.All(TrafficController.Instance.People, man => Assert.True(man.activeInHierarchy));
    }

    [Fact]
    public void StackingABlockHigherThanBeforeReachesANewHeight()
    {
        if (Fresh.Run(this, nameof(StackingABlockHigherThanBeforeReachesANewHeight))) return;
        Game.Open(99);
        EconomyController.Instance.Change(10000, Currency.Soft);
        EconomyController.Instance.Change(10000, Currency.Wood);
        var heights = new List<object[]>();
        Events.NewHighPoint.Subscribe(heights.Add);
        Drag(6, 0.5f, 6);
        Assert.Empty(heights);
        Drag(6, 1.5f, 6);
        // The first time level 2 is reached, the event carries the city name and the new height.
        Assert.Equal(new object[] { "Pineville", 2 }, Assert.Single(heights));
        Assert.Equal(2, BlockAt(6, 2, 6).Building.Lvl);
        Drag(5, 0.5f, 6);
        // A further ground block raises no new event.
        Assert.Single(heights);
    }

    [Fact]
    public void ADecorationIsPlacedMovedAndReleasedThroughTheBuildController()
    {
        if (Fresh.Run(this, nameof(ADecorationIsPlacedMovedAndReleasedThroughTheBuildController))) return;
        Game.Open(99);
        Drag(5, 0.5f, 5);
        Engine.Press(Engine.Find("ObjectItem"));
        // The item type is switched to Decoration after the press, before the drag reaches the
        // ground.
        BuildController.selectedItemType = StructureTypes.Decoration;
        Engine.MoveTo(new Vector3(5, 0.5f, 6));
        Engine.MoveTo(new Vector3(7, 0.5f, 7));
        var cell = BuildController.Instance.CurrentCell;
        Assert.IsType<Decoration>(cell.Structure);
        Assert.Equal(new Vector3Int(7, 1, 7), cell.Pos);
        Engine.Release();
        Engine.Run(0.2f);

        // Scans the 20 by 20 layer at y 1; only the block and the lamp must occupy it, in scan
        // order.
        var occupied = Enumerable.Range(0, 20).SelectMany(x => Enumerable.Range(0, 20).Select(z => SP.Get<Grid>().Get(new Vector3Int(x, 1, z)))).Where(c => c != null).ToList();
        Assert.Equal(new[] { BlockAt(5, 1, 5), cell }, occupied);
        Assert.Equal(new Vector3(7, 1, 7), Assert.Single(Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Decore_Lamp"))).position);
        Assert.False(cell.AccesCubeGO.activeSelf, "the access cube stays");

        Engine.Press(Shown(BlockAt(5, 1, 5)));
        Engine.Run(1f);
        Assert.Equal(State.build, StateController.CurrentState);
        Assert.Equal(new Vector3Int(5, 1, 5), BuildController.Instance.CurrentCell.Pos);
        Engine.Release();
    }

    [Fact]
    public void AWideDecorationDraggedByItsSecondCellMovesWithIt()
    {
        if (Fresh.Run(this, nameof(AWideDecorationDraggedByItsSecondCellMovesWithIt))) return;
        Game.Open(99);
        // A cell at offset 0,0,-1 is added to the Lamp model, so a lamp placed at 7,7 also fills
        // 7,6.
        SP.Get<DecorationsModel>().Get("Lamp").Cells.Add(new Vector3Int(0, 0, -1));
        Engine.Press(Engine.Find("ObjectItem"));
        BuildController.selectedItemType = StructureTypes.Decoration;
        Engine.MoveTo(new Vector3(7, 0.5f, 7));
        Engine.Release();
        Engine.Run(0.2f);
        var second = SP.Get<Grid>().Get(new Vector3Int(7, 1, 6));
        Assert.IsType<Decoration>(second.Structure);

        Engine.Press(second.GO);
        Engine.Run(1f);
        Assert.Same(second, BuildController.Instance.CurrentCell);
        // Dragging the second cell to 7,4 keeps the offset, so the lamp's origin moves to 7,5.
        Engine.MoveTo(new Vector3(7, 0.5f, 4));
        Engine.Release();
        Engine.Run(0.2f);
        Assert.Same(second, SP.Get<Grid>().Get(new Vector3Int(7, 1, 4)));
        Assert.Equal(new Vector3(7, 1, 5), Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Decore_Lamp")).position);
        Assert.Equal(new Vector3(7, 1, 4), second.GO.transform.position);
    }

    [Fact]
    public void SpawningForACallerBuildsAOneBlockHouseOnAFreeCellNearTheCamera()
    {
        if (Fresh.Run(this, nameof(SpawningForACallerBuildsAOneBlockHouseOnAFreeCellNearTheCamera))) return;
        Game.Open(99);
        // SpawnSingletone builds a one-block house at y 1 inside the grid without charging the
        // wallet.
        var block = BuildController.Instance.SpawnSingletone();
        Assert.Equal(1, block.Pos.y);
        Assert.True(BuildController.isInsideGrid(block.Pos), "spawned outside the grid at " + block.Pos);
        Assert.Single(Assert.IsType<HouseBuilding>(block.Building).Cells);
        Assert.Equal(1000, Amount(Currency.Soft));
        Assert.IsType<MarketBuilding>(BuildController.Instance.SpawnSingletone(StructureTypes.Market).Building);

        var camera = Vector3Int.RoundToInt(CameraController.Instance.transform.position);
        // Each of the 40 calls must return a cell inside the grid that is still empty.
        for (int i = 0; i < 40; i++)
        {
            var pos = BuildController.Instance.GetFreePosition(camera, 5);
            Assert.True(BuildController.isInsideGrid(pos) && SP.Get<Grid>().Get(pos) == null, "not a free cell of the grid: " + pos);
        }
    }

    static long Amount(Currency currency)
    {
        return World.CurrentCity.Bank.GetWallet(currency).Amount;
    }

    static Block BlockAt(int x, int y, int z)
    {
        return SP.Get<Grid>().Get<Block>(x, y, z);
    }

    // What the player sees of a block: its tile, or the stand-in left while the building is batched.
    static GameObject Shown(Block block)
    {
        return block.EmptyBlock.activeInHierarchy ? block.EmptyBlock : block.GO;
    }

    /// <summary>
    /// The 0.2 s lets placement and its events finish before the caller reads the grid.
    /// </summary>
    static void Drag(float x, float y, float z)
    {
        Game.Drag(new Vector3(x, y, z));
        Engine.Run(0.2f);
    }

    static void PanTo(float x, float z)
    {
        // Pressing the ground mesh starts a camera pan rather than a build.
        Engine.Press(Engine.Find("Ground_InitialArea/GroundMesh"));
        Engine.MoveTo(new Vector3(x, 0.5f, z));
        Engine.Release();
    }

    static void Choose(string item)
    {
        Game.Tap("ObjectItem");
        Game.Tap(item);
    }

    static bool BinShown()
    {
        // The bin counts as shown while the item button's animator is in its ShowUp state.
        return Engine.Find("ObjectItem").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowUp");
    }

    static List<Build.DenyReasons> Forbidden()
    {
        var reasons = new List<Build.DenyReasons>();
        // The deny reason is taken from the first element of the event's payload.
        Events.BlockForbidden.Subscribe(p => reasons.Add((Build.DenyReasons)p[0]));
        return reasons;
    }

    static string Advisor()
    {
        return CharSpeech.Instance.TextGO.GetComponent<Text>().text;
    }

    static IEnumerable<CashFieldView> PriceFields(Cell cell)
    {
        return cell.DashBoardGO.GetComponentsInChildren<CashFieldView>();
    }

    static string[] Prices(Cell cell)
    {
        return PriceFields(cell).Select(f => f.priceField.text).ToArray();
    }

    static bool[] GreenTapes(Cell cell)
    {
        // A tape counts as green only when its colour is exactly this one Color32 value.
        return PriceFields(cell).Select(f => ((Color32)f.tapeImage.color).Equals(new Color32(38, 144, 34, 255))).ToArray();
    }
}
