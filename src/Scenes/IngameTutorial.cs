/*
 * Builds an in-game tutorial at runtime as a tree of GameObjects, one child per step, each
 * carrying a StepModel component and created in the order the player meets them. Build stores the
 * model transform, tutorial view root and canvas in static fields that every helper reads, so it
 * must run before any helper. The steps field is the current parent: Build points it at a city
 * pointer for the city-specific steps, then back at the model for the closing message. Helpers
 * such as Goal and Automation change a step and return it, so calls can be chained.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class IngameTutorial
{
    /// <summary>
    /// steps is the parent that new steps are attached to and changes during Build; view and canvas
    /// are set once for each Build call.
    /// </summary>
    static Transform steps, view, canvas;

    public static void Build(TutorialModel model, Transform tutorialView, Transform canvasRoot)
    {
        steps = model.transform;
        view = tutorialView;
        canvas = canvasRoot;
        // Views must run before the first DragNDrop call, because DragNDrop looks up the
        // "DragNDrop" view under view by name.
        Views();
        // Both buttons start hidden; the AutomateButton object is later handed to the automation
        // message as its UI element and used as the tap target.
        canvas.Find("Hud/GlobalMapButton").gameObject.SetActive(false);
        canvas.Find("Hud/AutomateButton").gameObject.SetActive(false);

        // The name comes from IngameScene, and Text is then overwritten with
        // IngameScene.WelcomeText in place of the key-derived "Tutorial.Message.Welcome.Text".
        var welcome = Message(IngameScene.WelcomeStep, "Welcome", FeatureType.Build, FeatureType.FirstFloor);
        welcome.Text = IngameScene.WelcomeText;
        DragNDrop<AlwaysTrue>("DragNDrop (FirstHouse)", StructureTypes.Building, Currency.Soft);
        Message("Message (Collect)", "Collect", FeatureType.ResourceCollecton, FeatureType.Hints);
        Collect("CollectCurrency (Soft)", Currency.Soft, 1200);
        Message("Message (Market)", "Market", FeatureType.MarketBlock, FeatureType.ItemSelect);
        Collect("CollectCurrency (ForMarket)", Currency.Soft, 3300);
        Tap("TapOnTarget (ItemMenu)", canvas.Find("Hud/ObjectItem").gameObject);
        var market = DragNDrop<IsAMarketBlock>("DragNDrop (Market)", StructureTypes.Market, Currency.Soft);
        market.gameObject.AddComponent<PathModifier>();
        market.Features.Add(FeatureType.MarketScreen);
        Collect("CollectCurrency (ForBakery)", Currency.Soft, 0).gameObject.AddComponent<CollectAmountReplacer>().Spec = Currency.Bread;
        Tap3D("TapOn3DTarget (Market)", TapOn3DTargetModel.ObjectTypes.Market);
        UpgradeSpec("UpgradeSpec (Bakery)", Currency.Bread);
        Message("Message (Specialization)", "Specialization", FeatureType.BuildingScreen);
        Tap3D("TapOn3DTarget (House)", TapOn3DTargetModel.ObjectTypes.Singleton).ForceSpawn = true;
        SetSpec("SetSpecialization (Bakery)", Currency.Bread);
        Step<WaitForEventModel>("WaitForEvent (SpecializationAssigned)").EventName = "SpecializationAssigned";
        Collect("CollectCurrency (Bread)", Currency.Bread, 10);
        Collect("CollectCurrency (ForFloors)", Currency.Soft, 2000);
        Message("Message (MakeBuildingHigher) PV", "MakeBuildingHigher");
        Tap("TapOnTarget (OpenItems)", canvas.Find("Hud/ObjectItem").gameObject);
        Tap("TapOnTarget (BakeryItem)", canvas.Find("Hud/ObjectItem/RadialBar/Item_Bread").gameObject);
        var higher = DragNDrop<IsFloorMatched>("DragNDrop (SecondFloor)", StructureTypes.Building, Currency.Bread);
        // Sets the condition's "requiredHight" value to 2, matching Floor 2 in the BuildAFloor
        // goal that follows.
        Prefabs.Set(higher.ConditionContainer, "requiredHight", 2);
        higher.gameObject.AddComponent<PathModifier>();
        higher.Mute(FeatureType.FirstFloor);
        // Goal gives this step the text key "Tutorial.Goal.BuildAFloor.Text".
        var floor = Goal(Step<BuildAFloorModel>("BuildAFloor (2)"), "BuildAFloor");
        floor.Floor = 2;
        floor.RequiredValue = 2;
        Message("Message (Areas)", "Areas", FeatureType.Area, FeatureType.CameraScroll, FeatureType.Editing);
        Tap3D("TapOn3DTarget (Area)", TapOn3DTargetModel.ObjectTypes.Area);
        Tap("TapOnTarget (BuyArea)", canvas.Find("Popups/AreaScreen/BuyButton").gameObject);
        var area = Goal(Step<DoConditionModel>("DoCondition (AreaOpened)"), "AreaOpened").gameObject.AddComponent<IsAreaOpened>();
        area.AreaID = 0;
        area.CityID = 0;
        Message("Message (Let'sCollectForCity)", "LetsCollectForCity", FeatureType.GlobalScreen);
        Step<BuyCityModel>("BuyCity (Clayville)").To = 1;
        var goToCity = Step<GoToCityModel>("GoToCity (Clayville)");
        goToCity.To = 1;
        goToCity.Worldwide = true;

        // City(1) is created under the current steps parent, the model, and every step up to the
        // reset below becomes a child of that pointer rather than of the model.
        steps = City(1);
        Message("Message (Cool) (CV)", "Cool");
        var send = Step<MakeTransferModel>("MakeTransfer (Send) (CV)");
        send.From = 0;
        send.To = 1;
        send.ResourceToTransfer = Currency.Soft;
        var delivered = Goal(Step<DoConditionModel>("DoCondition (TransferDelivered) (CV)"), "TransferDelivered");
        delivered.gameObject.AddComponent<IsTransferDelivered>();
        var claim = Step<MakeTransferModel>("MakeTransfer (Claim) (CV)");
        claim.From = 0;
        claim.To = 1;
        claim.ResourceToTransfer = Currency.Soft;
        claim.TransferGoalType = MakeTransferModel.TransferGoalTypes.Claim;
        var automation = Message("Message (Automation) (CV)", "Automation", FeatureType.UiElement);
        automation.UIElementsGOs = new[] { canvas.Find("Hud/AutomateButton").gameObject };
        // The tap target is the same GameObject the automation message lists as its UI element.
        Automation(Tap("TapOnTarget (Automate) (CV)", automation.UIElementsGOs[0]));
        Automation(Step<WaitForEventModel>("WaitForEvent (CurrentCityAutomationStarted) (CV)")).EventName = "CurrentCityAutomationStarted";
        Step<OnScreenMessageModel>("OnScreenMessage (WellDone) (CV)").MessageText = "Tutorial.OnScreenMessage.WellDone.Text";

        // Restores the model as parent so the closing message is not nested under the city
        // pointer.
        steps = model.transform;
        Message("Message (TutorialEnd)", "TutorialEnd").Worldwide = true;
    }

    /// <summary>
    /// Builds four view objects under view, named TapOnTarget, TapOn3DTarget, DragNDrop and
    /// CollectCurrency. Arrow and hand templates are created inactive, and the 3D, drag and collect
    /// view components are created disabled.
    /// </summary>
    static void Views()
    {
        var tap = Ui("TapOnTarget", view).gameObject.AddComponent<TapOnTargetView>();
        var overlay = Ui("InputLockOverlay", tap.transform).gameObject.AddComponent<InputLockOverlay>();
        var tint = Ui("Tint", overlay.transform).gameObject.AddComponent<Image>();
        tint.enabled = false;
        // Prefabs.Set assigns the named member on the view component, here wiring the overlay
        // created just above.
        Prefabs.Set(tap, "inputLockOverlay", overlay);
        var arrow = Ui("Arrow", tap.transform, false);
        arrow.gameObject.AddComponent<Image>();
        Prefabs.Set(tap, "ArrowTemplate", arrow.gameObject);
        var hand = Ui("Hand", tap.transform, false);
        hand.gameObject.AddComponent<Image>();
        Prefabs.Set(tap, "HandTemplate", hand.gameObject);

        var tap3D = Ui("TapOn3DTarget", view).gameObject.AddComponent<TapOn3DTargetView>();
        tap3D.Collider = tap3D.gameObject.AddComponent<BoxCollider>();
        tap3D.TargetTransform = Ui("Target", tap3D.transform);
        tap3D.OriginTransform = Ui("Origin", tap3D.transform);
        tap3D.Arrow2DRectTransform = (RectTransform)Ui("Arrow2D", tap3D.transform, false);
        tap3D.Arrow3DRectTransform = (RectTransform)Ui("Arrow3D", tap3D.transform, false);
        tap3D.enabled = false;

        var drag = Ui("DragNDrop", view).gameObject.AddComponent<DragNDropView>();
        drag.HandContainerGO = Ui("Hand", drag.transform, false).gameObject;
        drag.HandAnimator = drag.HandContainerGO.AddComponent<Animator>();
        drag.HandContainerGO.AddComponent<Image>();
        Prefabs.Set(drag, "itemContainer", Ui("Item", drag.HandContainerGO.transform).gameObject);
        drag.enabled = false;

        var collect = Ui("CollectCurrency", view).gameObject.AddComponent<CollectCurrencyView>();
        var collectHand = Ui("Hand", collect.transform, false);
        collectHand.gameObject.AddComponent<Image>();
        Prefabs.Set(collect, "handContainerGO", collectHand.gameObject);
        Prefabs.Set(collect, "animator", collectHand.gameObject.AddComponent<Animator>());
        collect.enabled = false;
    }

    /// <summary>
    /// The pointer is parented to whatever steps holds at call time, so the caller must set steps
    /// back afterwards.
    /// </summary>
    static Transform City(int id)
    {
        var pointer = new GameObject("City" + id);
        pointer.transform.SetParent(steps, false);
        pointer.AddComponent<CityPointer>().CityIndex = id;
        return pointer.transform;
    }

    /// <summary>
    /// Features is a new list built from the params array, so a call with no features gets an empty
    /// list. UIElementsGOs starts as an empty array, so steps that never set it do not hold null.
    /// </summary>
    static T Step<T>(string name, params FeatureType[] features) where T : StepModel
    {
        var go = new GameObject(name);
        go.transform.SetParent(steps, false);
        var step = go.AddComponent<T>();
        step.Features = new List<FeatureType>(features);
        step.UIElementsGOs = new GameObject[0];
        return step;
    }

    /// <summary>
    /// Example: key "AreaOpened" becomes "Tutorial.Goal.AreaOpened.Text". The progress text is
    /// shown only when the step is a ProgressStepModel.
    /// </summary>
    static T Goal<T>(T step, string key) where T : StepModel
    {
        step.isGoalVisiable = true;
        step.hasShowUpAnimation = true;
        step.hasCompleteAnimation = true;
        step.isProgressBarTextVisible = step is ProgressStepModel;
        step.Goaltext = "Tutorial.Goal." + key + ".Text";
        return step;
    }

    /// <summary>
    /// Example: key "Collect" becomes "Tutorial.Message.Collect.Text". The advisor sprite is loaded
    /// from Resources on each call.
    /// </summary>
    static MessageModel Message(string name, string key, params FeatureType[] features)
    {
        var step = Step<MessageModel>(name, features);
        step.Text = "Tutorial.Message." + key + ".Text";
        step.Sprite = Resources.Load<Sprite>("Graphics/Tutorial/Advisor");
        return step;
    }

    static void UpgradeSpec(string name, Currency currency)
    {
        // The enum name goes into the key, so Currency.Bread gives
        // "Tutorial.Goal.UpgradeSpec.Bread.Text".
        var step = Goal(Step<UpgradeSpecializationModel>(name), "UpgradeSpec." + currency);
        step.Specialization = currency;
        step.RequiredValue = 1;
    }

    static void SetSpec(string name, Currency currency)
    {
        Step<SetSpecializationModel>(name).Specialization = currency;
    }

    /// <summary>
    /// The condition container of type T is added to the step's own GameObject. The path is an
    /// inactive object under the DragNDrop view, named "Path " plus the step name. Its Start child
    /// sits at local (400, -780) and its End child at the origin.
    /// </summary>
    static DragNDropModel DragNDrop<T>(string name, StructureTypes type, Currency currency) where T : ConditionContainer
    {
        var step = Step<DragNDropModel>(name);
        step.ConditionContainer = step.gameObject.AddComponent<T>();
        step.ObjectType = type;
        step.ItemCurrency = currency;
        step.ItemSprite = Resources.Load<Sprite>("Graphics/Tutorial/DragItem");
        var path = Ui("Path " + name, view.Find("DragNDrop"), false);
        Ui("Start", path, true, 400f, -780f);
        Ui("End", path, true, 0f, 0f);
        step.Path = path;
        return step;
    }

    /// <summary>
    /// Example: Currency.Soft with 1200 gives goal text "Tutorial.Goal.Collect.Soft.Text" and a
    /// required value of 1200.
    /// </summary>
    static CollectCurrencyModel Collect(string name, Currency currency, long amount)
    {
        var step = Goal(Step<CollectCurrencyModel>(name), "Collect." + currency);
        step.Currency = currency;
        step.IsVisible = true;
        step.RequiredValue = amount;
        return step;
    }

    static TapOn3DTargetModel Tap3D(string name, TapOn3DTargetModel.ObjectTypes type, params FeatureType[] features)
    {
        var step = Step<TapOn3DTargetModel>(name, features);
        step.ObjectType = type;
        return step;
    }

    static TapOnTargetModel Tap(string name, GameObject target)
    {
        var step = Step<TapOnTargetModel>(name);
        step.TargetGO = target;
        return step;
    }

    /// <summary>
    /// Adds a ComponentTag holding only Tag.Automation and returns the same step, so a setter can
    /// follow the call.
    /// </summary>
    static T Automation<T>(T step) where T : StepModel
    {
        step.gameObject.AddComponent<ComponentTag>().Tags = new List<Tag> { Tag.Automation };
        return step;
    }

    /// <summary>
    /// The RectTransform is created along with the object so it can take UI layout. Parenting with
    /// worldPositionStays false, before localPosition is set, keeps x and y relative to the parent.
    /// SetActive comes last, so inactive templates still get their parent and position.
    /// </summary>
    static Transform Ui(string name, Transform parent, bool active = true, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(active);
        return go.transform;
    }
}
