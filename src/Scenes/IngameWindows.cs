/*
 * Builds the in-game window hierarchy at runtime out of bare GameObjects. Each window gets an
 * inactive view under the popups or fullscreens root and a controller under the controllers root,
 * and each named reference a view or controller needs is handed over through Prefabs.Set. Build
 * stores the three roots in static fields first, since Window and View read them, and then calls
 * one builder per screen. GlobalMap has to run before TransferSetup, which reads the globalMap
 * field it fills. Small helpers at the bottom create each GameObject, button, label, list and
 * scroll, and the screen builders compose them.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Transfer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class IngameWindows
{
    /// <summary>
    /// Set by GlobalMap during Build and null before it. They hold the city thumbnail container and
    /// the link and node containers of the transfer layer, and the same objects are handed to the
    /// selection and transfer controllers.
    /// </summary>
    public static GameObject CityThumbnailsRoot, TransferNodesRoot, TransferLinksRoot;

    /// <summary>
    /// Assigned at the start of Build. Window parents controllers under controllers, and each
    /// screen builder passes popups or fullscreens to View, so a builder run before these are set
    /// would leave its objects at the scene root.
    /// </summary>
    static Transform controllers, popups, fullscreens;
    /// <summary>
    /// Filled by GlobalMap. TransferSetup later reads it for the TransferController child and for
    /// the close handler, which is why GlobalMap runs first.
    /// </summary>
    static GlobalMapController globalMap;

    public static void Build(Transform rootController, Transform rootPopups, Transform rootFullscreens, Transform canvas)
    {
        controllers = rootController;
        popups = rootPopups;
        fullscreens = rootFullscreens;

        // FindObjectOfType returns null when no active UiController is in the scene. In that case
        // the Settings and Subscription close buttons fall back to the static CloseCurrentWindow,
        // which resolves UiController.Instance only when clicked.
        var ui = UnityEngine.Object.FindObjectOfType<UiController>();
        UnityAction closeCurrent = ui != null ? (UnityAction)ui.CloseCurrentWindow : CloseCurrentWindow;

        // Transform.Find returns null when the canvas has no child of that name, so the ?? builds
        // a fresh PopupsRoot; an existing one is reused.
        var popupsRoot = canvas.Find("PopupsRoot") ?? Ui("PopupsRoot", canvas).transform;
        // SharedPopups is created only when absent, so running Build again does not add a
        // duplicate.
        if (popupsRoot.Find("SharedPopups") == null)
            Ui("SharedPopups", popupsRoot);
        // One inactive template is built here, and the same GameObject is handed to all four
        // shared-popup controllers below, each of which gets a null view.
        var sharedTemplate = SharedPopupTemplate(popupsRoot);
        // Controller names come from the enum: WindowName.TransferCancel gives the GameObject name
        // TransferCancelPopupController.
        foreach (var name in new[] { WindowName.TransferCancel, WindowName.NotEnoughMoney, WindowName.NotImplemented, WindowName.RequestTimeIsOut })
            Prefabs.Set(Window<SharedPopupController>(name + "PopupController", name, null), "sharedPopupTemplate", sharedTemplate);
        // Order matters where builders depend on each other: GlobalMap must come before
        // TransferSetup.
        GlobalMap();
        City();
        LockedCity();
        DailyDouble();
        Building();
        Market();
        Automation();
        Dialogue();
        RateUs();
        Settings(closeCurrent);
        Subscription(closeCurrent);
        TransferSetup();
        NotifyMe();
        Area();
        // These generic popups share one layout: a cross plus Title and Text labels whose keys
        // come from the enum name. For example, NoInternetConnection yields
        // NoInternetConnection.Title and NoInternetConnection.Text.
        foreach (var name in new[] { WindowName.NoInternetConnection, WindowName.SomethingWentWrong, WindowName.AdsFailed, WindowName.IAPCompleted })
        {
            var view = View<PopupView>(name + "Popup", popups);
            Cross(view);
            Label("Title", view.transform, name + ".Title");
            Label("Text", view.transform, name + ".Text");
            Window<WindowController>(name + "Controller", name, view);
        }
    }

    /// <summary>
    /// Builds the fullscreen map view with its controller, plus SelectionController and
    /// TransferController as plain children of that controller. Layers are added in draw order,
    /// because uGUI renders later siblings on top. The tint therefore lies under the selection and
    /// transfer layers, and the bank, action panel, cancel container and hint come after them.
    /// </summary>
    static void GlobalMap()
    {
        var view = View<GlobalMapView>("GlobalMapScreen", fullscreens);
        var t = view.transform;
        var controller = globalMap = Window<GlobalMapController>("GlobalMapController", WindowName.Global, view);
        var selection = Child<SelectionController>("SelectionController", controller.transform);
        var transfer = Child<TransferController>("TransferController", controller.transform);

        // The view receives both a 60% black tint and a fully transparent color.
        Prefabs.Set(view, "tintedColor", new Color(0f, 0f, 0f, 0.6f));
        Prefabs.Set(view, "transpColor", new Color(0f, 0f, 0f, 0f));
        Prefabs.Set(view, "tintLayer", Ui<Image>("TintLayer", t));
        var selectionLayer = Ui("SelectionLayer", t);
        Prefabs.Set(view, "selectionLayer", selectionLayer);
        CityThumbnailsRoot = Ui("CityThumbnails", selectionLayer.transform);
        Prefabs.Set(selection, "root", CityThumbnailsRoot);

        var transferLayer = Ui("TransferLayer", t);
        Prefabs.Set(view, "transferLayer", transferLayer);
        // Links is created before Nodes, so anything under Nodes draws over anything under Links.
        TransferLinksRoot = Ui("Links", transferLayer.transform);
        TransferNodesRoot = Ui("Nodes", transferLayer.transform);
        Prefabs.Set(transfer, "linksRoot", TransferLinksRoot);
        Prefabs.Set(transfer, "nodesRoot", TransferNodesRoot);
        // The marker is an inactive CashItem turned into a clickable image. Its click goes to
        // transfer.onMarkerSelect.
        transfer.marker = CashItem("Marker", transferLayer.transform, false);
        transfer.marker.gameObject.AddComponent<Image>();
        transfer.marker.gameObject.AddComponent<Button>().onClick.AddListener(transfer.onMarkerSelect);

        var bank = Ui("GlobalBank", t);
        Prefabs.Set(view, "globalBankRoot", bank);
        // CashListView is added to the map view's own GameObject, while its wallet grid and cash
        // template go under GlobalBank.
        CashList(view.gameObject, bank.transform, false);

        var actions = Ui("ActionPanel", t);
        Prefabs.Set(view, "actionPannelRoot", actions);
        var transferButton = Btn("TransferButton", actions.transform, controller.OnTransferButtonClick);
        Labelled(transferButton, "GlobalMap.TransferButton");
        view.TransferButton = transferButton.gameObject;
        // The circle starts hidden and is the only entry in the list handed to the transfer
        // controller.
        var circle = Ui<Image>("NotificationCircle", transferButton.transform, false);
        Prefabs.Set(transfer, "notificationCircles", new List<GameObject> { circle.gameObject });

        // Both the container and the button inside it start inactive, so showing the cancel button
        // needs each of them activated.
        var cancelContainer = Ui("CancelContainer", t, false);
        Prefabs.Set(view, "cancellButtonContainer", cancelContainer);
        var cancel = Btn("CancelTransferButton", cancelContainer.transform, transfer.OnCancellButtonClick);
        Labelled(cancel, "GlobalMap.Transfer.CancelButton");
        cancel.gameObject.SetActive(false);
        Prefabs.Set(transfer, "cancellButton", cancel.gameObject);

        // The hint starts hidden. Inside it, the reduce button shows ReduceField while SkipField
        // starts inactive, and the particles start inactive too.
        var hint = Ui<TransferHintView>("TransferHint", t, false);
        var timerTab = Ui("TimerTab", hint.transform);
        Prefabs.Set(hint, "timerTab", timerTab);
        Prefabs.Set(hint, "timerField", Label("TimerText", timerTab.transform));
        var reduce = Btn("ReduceButton", timerTab.transform, transfer.OnReduceButtonClick);
        Prefabs.Set(hint, "reduceContainer", reduce.gameObject);
        var reduceField = Ui("ReduceField", reduce.transform);
        Prefabs.Set(hint, "reduceField", reduceField);
        Prefabs.Set(hint, "reduceAmountField", Label("ReduceAmount", reduceField.transform));
        var skipField = Ui("SkipField", reduce.transform, false);
        Label("Text", skipField.transform, "GlobalMap.Transfer.Skip");
        Prefabs.Set(hint, "skipField", skipField);
        var hintTab = Ui("HintTab", hint.transform);
        Prefabs.Set(hint, "hintTab", hintTab);
        Prefabs.Set(hint, "hintText", Label("HintText", hintTab.transform));
        Prefabs.Set(hint, "particles", Ui("Particles", hint.transform, false));
        Prefabs.Set(transfer, "hintView", hint);

        // The map closes through its own controller handler rather than a Cross button.
        Btn("CloseButton", t, controller.OnCrossButtonClick);
    }

    /// <summary>
    /// City popup with a title, a building count, a wallet list, an enter button bound to
    /// controller.EnterCity and a cross.
    /// </summary>
    static void City()
    {
        var view = View<CityScreenView>("CityScreen", popups);
        var t = view.transform;
        var controller = Window<CityScreenController>("CityScreenController", WindowName.City, view);
        Prefabs.Set(view, "cityTitle", Label("CityTitle", t));
        Label("BuildingsLabel", t, "CityScreen.Buildings");
        Prefabs.Set(view, "buildingsCountField", Label("BuildingsCount", t));
        // CashList returns the Wallets grid transform. The same object is stored on the view as
        // AdditionalWalletsRoot and on the CashListView.
        Prefabs.Set(view, "AdditionalWalletsRoot", CashList(view.gameObject, t, false).gameObject);
        var enter = Btn("EnterButton", t, controller.EnterCity);
        Labelled(enter, "CityScreen.Enter");
        Prefabs.Set(view, "EnterButton", enter);
        Cross(view);
    }

    static void LockedCity()
    {
        var view = View<LockedCityView>("LockedCityScreen", popups);
        var t = view.transform;
        var controller = Window<LockedCityScreenController>("LockedCityScreenController", WindowName.LockedCity, view);
        Prefabs.Set(view, "cityTitle", Label("CityTitle", t));
        // With progress set to true, the cash template gains a layered progress bar.
        CashList(view.gameObject, t, true);
        var buy = Btn("BuyCityButton", t, controller.BuyCity);
        Labelled(buy, "LockedCity.Buy");
        // The working buy button starts hidden, while a non-interactive twin with the same label
        // stays visible in its place.
        buy.gameObject.SetActive(false);
        Prefabs.Set(view, "BuyCityButtonGO", buy.gameObject);
        var unactive = Btn("UnactiveButton", t, null);
        Labelled(unactive, "LockedCity.Buy");
        unactive.interactable = false;
        Prefabs.Set(view, "UnactiveButtonGO", unactive.gameObject);
        Cross(view);
    }

    static void DailyDouble()
    {
        var view = View<DailyDoubleView>("DailyDoubleScreen", popups);
        var t = view.transform;
        Window<DailyDoubleController>("DailyDoubleController", WindowName.DailyDouble, view);
        Prefabs.Set(view, "ContentUpperText", Label("ContentUpperText", t));
        CashList(view.gameObject, t, false);
        // Both buttons are built with no listener; only their GameObjects are handed to the view.
        var daily = Btn("DailyDoubleButton", t, null);
        Labelled(daily, "DailyDouble.Button");
        Prefabs.Set(view, "DailyDoubleButtonGO", daily.gameObject);
        var confirm = Btn("ConfirmButton", t, null);
        Labelled(confirm, "DailyDouble.Confirm");
        Prefabs.Set(view, "ConfirmButtonGO", confirm.gameObject);
        Cross(view);
    }

    static void Building()
    {
        var view = View<BuildingScreenView>("BuildingScreen", popups);
        var t = view.transform;
        // BehaviorScroll sits on the view alongside the scroll and template built below.
        view.gameObject.AddComponent<BehaviorScroll>();
        Window<BuildingScreenController>("BuildingScreenController", WindowName.Building, view);
        view.SpecializationTitleGO = Label("SpecializationTitle", t).gameObject;
        Label("LvlLabel", t, "BuildingScreen.Lvl");
        view.LvlGO = Label("Lvl", t).gameObject;
        Label("BlockCountLabel", t, "BuildingScreen.Blocks");
        view.BLockCountGO = Label("BlockCount", t).gameObject;
        var scroll = Scroll(t);
        view.ScrollGO = scroll.gameObject;
        view.ContentGO = scroll.content.gameObject;
        // The item template is created inactive under the scroll content.
        view.TemplateItemGO = ItemTemplate<ItemView>("Item_template", scroll).gameObject;
        var noContent = Ui("NoContentMessage", t, false);
        Label("Text", noContent.transform, "BuildingScreen.NoContent");
        Prefabs.Set(view, "NoContentMessageGO", noContent);
        Cross(view);
    }

    static void Market()
    {
        var view = View<MarketScreenView>("MarketScreen", popups);
        var t = view.transform;
        view.gameObject.AddComponent<BehaviorScroll>();
        Window<MarketScreenController>("MarketScreenController", WindowName.MarketPlace, view);
        Label("Title", t, "MarketScreen.Title");
        view.WalletView = CashItem("Wallet", t, true);
        var scroll = Scroll(t);
        view.ScrollGO = scroll.gameObject;
        view.ScrollRect = scroll;
        view.ContentGO = scroll.content.gameObject;
        view.TemplateItemGO = ItemTemplate<ItemView>("Item_template", scroll).gameObject;
        // A second, upgradable template shares the ItemTemplate layout and adds a BonusTitle
        // label.
        var upgradable = ItemTemplate<UpgradableItemView>("UpgradableItem_template", scroll);
        upgradable.BonusTitle = Label("BonusTitle", upgradable.transform);
        view.TemplateUpgrItemGO = upgradable.gameObject;
        // Cross returns the close button, so the view also keeps its GameObject as CloseBtnGO.
        view.CloseBtnGO = Cross(view).gameObject;
    }

    static void Automation()
    {
        var view = View<AutomationScreenView>("AutomationScreen", popups);
        var t = view.transform;
        Window<AutomationScreenController>("AutomationScreenController", WindowName.Automation, view);
        view.TitleText = Label("TitleText", t);
        view.ContentText = Label("ContentText", t);
        view.SignTab = Ui("SignTab", t);
        view.DurationText = Label("DurationText", view.SignTab.transform);
        // TimerTab starts hidden while SignTab is visible. TimerText is a TextMeshPro label,
        // unlike the legacy Text that Label creates.
        view.TimerTab = Ui("TimerTab", t, false);
        view.TimerText = Ui<TextMeshProUGUI>("TimerText", view.TimerTab.transform);
        // A null key leaves the caption Text blank and without a Localizator.
        view.AdsButton = Labelled(Btn("AdsButton", t, null), null);
        view.InappButton = Labelled(Btn("InappButton", t, null), null);
        Cross(view);
    }

    static void Dialogue()
    {
        var view = View<MessageView>("DialogueScreen", fullscreens);
        var controller = Window<DialogueScreenController>("DialogueScreenController", WindowName.Dialogue, view);
        // The aggregator holds the boy image and the speech bubble. It gets an Image so UI
        // raycasts can hit it, and its script starts disabled while its GameObject stays active.
        var aggregator = Ui<MessageViewInputAggregator>("Aggregator", view.transform);
        aggregator.gameObject.AddComponent<Image>();
        aggregator.DialogueScreenController = controller;
        aggregator.enabled = false;
        Prefabs.Set(view, "aggregator", aggregator);
        view.BoyIMG = Ui<Image>("Boy", aggregator.transform);
        view.BoyAnimator = view.BoyIMG.gameObject.AddComponent<Animator>();
        var bubble = Ui("Bubble", aggregator.transform);
        view.BubbleAnimator = bubble.AddComponent<Animator>();
        view.Message = Label("Message", bubble.transform);
    }

    static void RateUs()
    {
        var view = View<RateUsScreenView>("RateUsScreen", popups);
        var t = view.transform;
        Window<RateUsScreenController>("RateUsScreenController", WindowName.RateUs, view);
        Label("Title", t, "RateUs.Title");
        Label("Text", t, "RateUs.Text");
        Prefabs.Set(view, "RateUsButton", Labelled(Btn("RateUsButton", t, null), "RateUs.Rate"));
        Prefabs.Set(view, "FeedBackButton", Labelled(Btn("FeedBackButton", t, null), "RateUs.Feedback"));
        Cross(view);
    }

    static void Settings(UnityAction closeCurrent)
    {
        var view = View<SettingsScreenView>("SettingsScreen", fullscreens);
        var t = view.transform;
        Window<SettingsScreenController>("SettingsScreenController", WindowName.Settings, view);
        Label("Title", t, "Settings.Title");
        view.SoundSwitch = SettingsSwitch("SoundSwitch", t, "Settings.Sound");
        view.MusicSwitch = SettingsSwitch("MusicSwitch", t, "Settings.Music");
        view.RoadsUpdatesToggle = SettingsToggle("RoadsUpdatesToggle", t, "Settings.RoadsUpdates");
        view.BlocksAnimatesToggle = SettingsToggle("BlocksAnimatesToggle", t, "Settings.BlocksAnimates");
        view.CloudsToggle = SettingsToggle("CloudsToggle", t, "Settings.Clouds");
        // Quality snaps to whole steps from the slider's default minimum of 0 up to 5; sensitivity
        // runs continuously up to 1.
        view.QualitySlider = SettingsSlider("QualitySlider", t, "Settings.Quality", 5f, true);
        view.SensitivitySlider = SettingsSlider("SensitivitySlider", t, "Settings.Sensitivity", 1f, false);
        view.RateUsButton = Labelled(Btn("RateUsButton", t, null), "Settings.RateUs");
        view.AppVersion = Ui<TextMeshProUGUI>("AppVersion", t);
        // Settings and Subscription close through the closeCurrent handler chosen in Build,
        // instead of a view cross button.
        Btn("CloseButton", t, closeCurrent);
    }

    static void Subscription(UnityAction closeCurrent)
    {
        var view = View<SubscriptionScreenView>("SubscriptionScreen", fullscreens);
        var t = view.transform;
        Window<SubscriptionScreenController>("SubscriptionScreenController", WindowName.Subscription, view);
        Label("Title", t, "Subscription.Title");
        view.HintText = Label("HintText", t);
        view.ItemText = Ui<TextMeshProUGUI>("ItemText", t);
        view.Button = Labelled(Btn("SubscribeButton", t, null), "Subscription.Button");
        Btn("CloseButton", t, closeCurrent);
    }

    static void TransferSetup()
    {
        var view = View<TransferSetupScreenView>("TransferSetupScreen", fullscreens);
        var t = view.transform;
        Window<TransferSetupScreenController>("TransferSetupScreenController", WindowName.TransferSetup, view);
        // Fetches the TransferController that GlobalMap created under the map controller, so
        // globalMap must already be set.
        Prefabs.Set(view, "transferController", globalMap.GetComponentInChildren<TransferController>());

        var currencyTab = Ui("CurrencyTab", t);
        Prefabs.Set(view, "selectCurrencyTab", currencyTab);
        Label("Title", currencyTab.transform, "TransferSetup.Currency.Title");
        // Each implemented currency gets a TransferItem with an Image and a localized caption key
        // such as Specialization.Wood.
        foreach (var currency in new[] { Currency.Soft, Currency.Bread, Currency.Wood, Currency.Stone })
        {
            var item = Ui<TransferItem>("TransferItem_" + currency, currencyTab.transform);
            item.Currency = currency;
            item.gameObject.AddComponent<Image>();
            Label("Text", item.transform, "Specialization." + currency);
        }
        // Meat and Steel are built as buttons wired to their NotImplemented component's onClick
        // instead of as TransferItems.
        foreach (var currency in new[] { Currency.Meat, Currency.Steel })
        {
            var notImplemented = Ui<NotImplemented>("NotImplemented_" + currency, currencyTab.transform);
            Labelled(Btn(notImplemented.gameObject, notImplemented.onClick), "Specialization." + currency);
        }

        // The amount tab starts hidden. The slider begins at 0.5, the midpoint of a default 0 to 1
        // range.
        var amountTab = Ui("AmountTab", t, false);
        Prefabs.Set(view, "selectAmountTab", amountTab);
        Label("Title", amountTab.transform, "TransferSetup.Amount.Title");
        Prefabs.Set(view, "currencyImage", Ui<Image>("CurrencyImage", amountTab.transform));
        Prefabs.Set(view, "amountField", Label("AmountText", amountTab.transform));
        Prefabs.Set(view, "timeField", Label("TimeText", amountTab.transform));
        var slider = Ui<Slider>("AmountSlider", amountTab.transform);
        slider.value = 0.5f;
        Prefabs.Set(view, "amountSlider", slider);
        view.applyAmountButton = Labelled(Btn("ApplyAmountButton", amountTab.transform, null), "TransferSetup.Apply");

        // Closing this screen goes through the map controller's cross handler.
        Btn("CloseButton", t, globalMap.OnCrossButtonClick);
    }

    static void NotifyMe()
    {
        var view = View<NotifyMeScreenView>("NotifyMeScreen", popups);
        var t = view.transform;
        Window<NotifyMeScreenController>("NotifyMeScreenController", WindowName.NotifyMe, view);
        view.TitleText = Label("TitleText", t);
        view.ContentText = Label("ContentText", t);
        view.ActionButton = Btn("ActionButton", t, null);
        // The button caption is a separate unlocalized label, stored on the view as ButtonText.
        view.ButtonText = Label("Text", view.ActionButton.transform);
        Cross(view);
    }

    static void Area()
    {
        var view = View<AreaScreenView>("AreaScreen", popups);
        var t = view.transform;
        Window<AreaScreenController>("AreaScreenController", WindowName.Area, view);
        Prefabs.Set(view, "TitleField", Label("TitleField", t));
        Prefabs.Set(view, "PriceField", Label("PriceField", t));
        Prefabs.Set(view, "buyButton", Labelled(Btn("BuyButton", t, null), "Common.Buy"));
        Prefabs.Set(view, "RewardedButton", Labelled(Btn("RewardedButton", t, null), "Common.Watch"));
        Cross(view);
    }

    /// <summary>
    /// Builds the inactive template shared by the four shared popups and wires its title, texts,
    /// content container and two buttons.
    /// </summary>
    static GameObject SharedPopupTemplate(Transform parent)
    {
        var view = View<SharedPopupView>("SharedPopupTemplate", parent);
        var t = view.transform;
        Prefabs.Set(view, "title", Label("Title", t));
        Prefabs.Set(view, "upperContentText", Label("UpperContentText", t));
        Prefabs.Set(view, "contentTransform", Ui("Content", t).transform);
        Prefabs.Set(view, "lowerContentText", Label("LowerContentText", t));
        Prefabs.Set(view, "defButton", Labelled(Btn("DefButton", t, null), null));
        Prefabs.Set(view, "rewardButton", Labelled(Btn("RewardButton", t, null), null));
        // Among the children made so far, only Title stays active. The loop runs before Cross, so
        // the close button added after it keeps its active state.
        foreach (Transform child in t)
            child.gameObject.SetActive(child.name == "Title");
        Cross(view);
        return view.gameObject;
    }

    /// <summary>
    /// Adds a CashListView to owner and builds a Wallets grid plus an inactive CashTemplate as
    /// siblings under parent, then returns the grid. With progress set to true, the template gains
    /// a ProgressBarLayeredView whose 300 by 40 background holds the bar image. Calling this twice
    /// on one owner adds a second CashListView.
    /// </summary>
    static Transform CashList(GameObject owner, Transform parent, bool progress)
    {
        var list = owner.AddComponent<CashListView>();
        var wallets = Ui<GridLayoutGroup>("Wallets", parent).transform;
        var sample = CashItem("CashTemplate", parent, false);
        if (progress)
        {
            var bar = sample.gameObject.AddComponent<ProgressBarLayeredView>();
            bar.BackGroundTransform = (RectTransform)Ui("Background", sample.transform).transform;
            bar.BackGroundTransform.sizeDelta = new Vector2(300f, 40f);
            bar.ProgressBarTransform = (RectTransform)Ui<Image>("ProgressBar", bar.BackGroundTransform).transform;
        }
        Prefabs.Set(list, "sampleCashGO", sample.gameObject);
        Prefabs.Set(list, "additionalWalletsRootTransform", wallets);
        return wallets;
    }

    /// <summary>
    /// Builds a cash display with the icon and amount visible and the big icon hidden; active
    /// decides whether the whole item starts shown.
    /// </summary>
    static CashView CashItem(string name, Transform parent, bool active)
    {
        var cash = Ui<CashView>(name, parent, active);
        Prefabs.Set(cash, "icon", Ui<Image>("Icon", cash.transform));
        Prefabs.Set(cash, "bigIcon", Ui<Image>("BigIcon", cash.transform, false));
        Prefabs.Set(cash, "amountField", Label("Amount", cash.transform));
        return cash;
    }

    /// <summary>
    /// Builds a scroll area fixed at 1000 by 600 with a Content child assigned as its content,
    /// which is where ItemTemplate places templates.
    /// </summary>
    static ScrollRect Scroll(Transform parent)
    {
        var scroll = Ui<ScrollRect>("Scroll", parent);
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(1000f, 600f);
        scroll.content = (RectTransform)Ui("Content", scroll.transform).transform;
        return scroll;
    }

    /// <summary>
    /// Builds an inactive list item of type T under the scroll content. Its button click goes to
    /// item.OnItemPressed, and the Image that Btn added becomes BtnIMG. The available and
    /// unavailable sprites come from Resources, which gives null for a missing path, and the scroll
    /// references are stored on the item as well.
    /// </summary>
    static T ItemTemplate<T>(string name, ScrollRect scroll) where T : ItemView
    {
        var item = Ui<T>(name, scroll.content, false);
        var t = item.transform;
        item.HeaderIMG = Ui<Image>("Header", t);
        item.ItemIconIMG = Ui<Image>("Icon", t);
        item.Title = Label("Title", t);
        item.CurrencyIconIMG = Ui<Image>("CurrencyIcon", t);
        var button = Btn("ItemButton", t, item.OnItemPressed);
        item.BtnIMG = button.GetComponent<Image>();
        item.AvailableBtnSprite = Resources.Load<Sprite>("Graphics/Ui/Market/ItemButton");
        item.UnavailableBtnSprite = Resources.Load<Sprite>("Graphics/Ui/Market/ItemButtonUnavailable");
        item.PriceField = Label("Price", button.transform);
        item.scrollRect = scroll;
        item.ScrollRectTransform = (RectTransform)scroll.transform;
        return item;
    }

    /// <summary>
    /// Builds a Switch with a knob image and a localized label. The Toggle and Slider variants
    /// below follow the same pattern without the knob.
    /// </summary>
    static Switch SettingsSwitch(string name, Transform parent, string key)
    {
        var result = Ui<Switch>(name, parent);
        Ui<Image>("Knob", result.transform);
        Label("Label", result.transform, key);
        return result;
    }

    static Toggle SettingsToggle(string name, Transform parent, string key)
    {
        var result = Ui<Toggle>(name, parent);
        Label("Label", result.transform, key);
        return result;
    }

    static Slider SettingsSlider(string name, Transform parent, string key, float max, bool wholeNumbers)
    {
        var result = Ui<Slider>(name, parent);
        result.maxValue = max;
        result.wholeNumbers = wholeNumbers;
        Label("Label", result.transform, key);
        return result;
    }

    /// <summary>
    /// Creates the controller as an active plain child of the controllers root and hands it the
    /// window name and the view. The view may be null, as it is for the shared popups.
    /// </summary>
    static T Window<T>(string name, WindowName windowName, WindowView view) where T : WindowController
    {
        var controller = Child<T>(name, controllers);
        Prefabs.Set(controller, "windowName", windowName);
        Prefabs.Set(controller, "view", view);
        return controller;
    }

    /// <summary>
    /// Every window view starts inactive and has a RectTransform.
    /// </summary>
    static T View<T>(string name, Transform parent) where T : WindowView
    {
        return Ui<T>(name, parent, false);
    }

    /// <summary>
    /// Builds a CloseButton with no listener and passes it to the view as crossButton.
    /// </summary>
    static Button Cross(PopupView view)
    {
        var cross = Btn("CloseButton", view.transform, null);
        Prefabs.Set(view, "crossButton", cross);
        return cross;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        return Btn(Ui(name, parent), onClick);
    }

    /// <summary>
    /// Adds an Image first, which gives the button a raycast target, and then a Button; a null
    /// onClick adds no listener.
    /// </summary>
    static Button Btn(GameObject go, UnityAction onClick)
    {
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Adds a Text child named Text and returns the same button, so calls can nest.
    /// </summary>
    static Button Labelled(Button button, string key)
    {
        Label("Text", button.transform, key);
        return button;
    }

    /// <summary>
    /// With a key, the raw key becomes the text and a Localizator is added; with null, the Text
    /// stays empty and unlocalized.
    /// </summary>
    static Text Label(string name, Transform parent, string key = null)
    {
        var text = Ui<Text>(name, parent);
        if (key != null)
        {
            text.text = key;
            text.gameObject.AddComponent<Localizator>();
        }
        return text;
    }

    /// <summary>
    /// Creates a plain GameObject with an ordinary Transform. SetParent with false keeps its local
    /// position, rotation and scale as they are.
    /// </summary>
    static T Child<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Ui(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Creates a UI GameObject with a RectTransform, parents it without keeping world position, and
    /// then sets it active or inactive.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Fallback close handler, used when Build finds no UiController; it looks up
    /// UiController.Instance at click time.
    /// </summary>
    static void CloseCurrentWindow()
    {
        UiController.Instance.CloseCurrentWindow();
    }
}
