/*
 * Registers builders for world-space dashboards and small helper objects. Each dashboard is a
 * world-space Canvas on the UI layer, whose child objects are created first and then passed by
 * field name to the dashboard script through Set. HardDashboard builds on BuildingDashboard and
 * locates its IdleField by name.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    /// <summary>
    /// BlockDashboard builds exactly this many price fields.
    /// </summary>
    const int BlockPriceFields = 3;

    static void RegisterUiObjects()
    {
        Engine.RegisterPrefab(UiObjects + "Dashboards/Block_DashBoard", BlockDashboard);
        Engine.RegisterPrefab(UiObjects + "Dashboards/Building_Dashboard", () => BuildingDashboard<HouseBuilding_Dashboard_script>("Building_Dashboard"));
        Engine.RegisterPrefab(UiObjects + "Dashboards/Hard_Dashboard", HardDashboard);
        Engine.RegisterPrefab(UiObjects + "Access_Cube", AccessCube);
        Engine.RegisterPrefab(UiObjects + "HelperObjects/EmptyBlock", EmptyBlock);
        // The empty tile reuses BlockTile, so it has the same model, tag, collider and clip as the
        // wall tiles.
        Engine.RegisterPrefab(UiObjects + "HelperObjects/EmptyTiles/Empty", () => BlockTile("Empty"));
        Engine.RegisterPrefab(UiObjects + "RegionView", RegionView);
        Engine.RegisterPrefab("Prefabs/Ui/Transfer/InfoHint", InfoHint);
    }

    static GameObject WorldCanvas(string name)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Canvas));
        go.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        go.layer = LayerMask.NameToLayer("UI");
        return go;
    }

    static GameObject BlockDashboard()
    {
        var go = WorldCanvas("Block_DashBoard");
        var fields = new CashFieldView[BlockPriceFields];
        for (int i = 0; i < fields.Length; i++)
        {
            var field = UiChild(go, "PriceField" + (i + 1), typeof(CashFieldView));
            fields[i] = field.GetComponent<CashFieldView>();
            fields[i].tapeImage = UiChild(field, "Tape", typeof(Image)).GetComponent<Image>();
            fields[i].priceField = TextChild(field, "Price", "");
            // The fields stack upward 0.3 canvas units apart, at 0, 0.3 and 0.6.
            field.transform.localPosition = Vector3.up * 0.3f * i;
        }
        Set(go.AddComponent<BlockDashbord>(), "fields", fields);
        return go;
    }

    static GameObject BuildingDashboard<T>(string name) where T : BuildingDashboard
    {
        var go = WorldCanvas(name);
        var dashboard = go.AddComponent<T>();
        var idle = UiChild(go, "IdleField");
        var processing = UiChild(idle, "ProcessingField");
        var progressBack = UiChild(processing, "ProgressBack", typeof(Image));
        var progressBar = UiChild(progressBack, "ProgressBar", typeof(Image));
        var fill = progressBar.GetComponent<Image>();
        // A Filled image at fillAmount 0 starts the progress bar empty.
        fill.type = Image.Type.Filled;
        fill.fillAmount = 0f;
        var currency = UiChild(processing, "Currency", typeof(Animation));
        var pulse = currency.GetComponent<Animation>();
        pulse.clip = new AnimationClip { name = "CurrencyPulse" };
        // The clip is registered under its own name, CurrencyPulse.
        pulse.AddClip(pulse.clip, pulse.clip.name);
        var currencyBack = UiChild(currency, "CurrencyBack", typeof(Image));
        var currencyIcon = UiChild(currencyBack, "CurrencyIcon", typeof(Image));
        var revenue = TextChild(processing, "Revenue", "");
        var sleep = UiChild(idle, "SleepField");
        UiChild(sleep, "SleepIcon", typeof(Image));
        // The sleep field starts hidden, while the processing field stays visible.
        sleep.SetActive(false);
        var particles = Child(go, "CollectParticles", typeof(ParticleSystem));

        Set(dashboard, "IdleFieldGO", idle);
        Set(dashboard, "ProcessingFieldGO", processing);
        Set(dashboard, "SleepFieldGO", sleep);
        Set(dashboard, "ProgressBarImg", progressBar);
        Set(dashboard, "ProgressImage", fill);
        Set(dashboard, "CurrencyAnim", pulse);
        Set(dashboard, "RevenueText", revenue);
        Set(dashboard, "CurrencyIcon", currencyIcon.GetComponent<Image>());
        Set(dashboard, "CurrencyBacgIcon", currencyBack.GetComponent<Image>());
        Set(dashboard, "collectParticles", particles.GetComponent<ParticleSystem>());
        return go;
    }

    static GameObject HardDashboard()
    {
        var go = BuildingDashboard<MarketBuilding_Dashboard_Script>("Hard_Dashboard");
        var dashboard = go.GetComponent<MarketBuilding_Dashboard_Script>();
        // Finds IdleField by the name BuildingDashboard gave it. If it is renamed there, Find
        // returns null and this line throws.
        var button = UiChild(go.transform.Find("IdleField").gameObject, "MarketPlaceButton", typeof(Image), typeof(Toggle));
        TextChild(button, "Label", "Market");
        // Toggle raises onValueChanged on every change, on or off, and passes the new state to
        // OpenMarketScreen.
        button.GetComponent<Toggle>().onValueChanged.AddListener(dashboard.OpenMarketScreen);
        dashboard.MarketPlaceBtnGO = button;
        return go;
    }

    static GameObject AccessCube()
    {
        var go = new GameObject("Access_Cube", typeof(MeshFilter), typeof(MeshRenderer));
        go.layer = LayerMask.NameToLayer("Ignore Raycast");
        return go;
    }

    static GameObject EmptyBlock()
    {
        var go = new GameObject("EmptyBlock", typeof(BoxCollider));
        // Uses the same tag as the model in BlockTile.
        go.tag = Settings.T_Block;
        return go;
    }

    static GameObject RegionView()
    {
        var go = new GameObject("RegionView", typeof(RegionView));
        go.layer = LayerMask.NameToLayer("Ignore Raycast");
        // The radius circle sits 0.55 above the root, turned 90 degrees about X, and starts
        // hidden.
        var circle = MeshChild(go, "RadiusCircle", new Vector3(0f, 0.55f, 0f));
        circle.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        circle.SetActive(false);
        return go;
    }

    static GameObject InfoHint()
    {
        var go = new GameObject("InfoHint", typeof(RectTransform));
        var hint = UiChild(go, "Hint", typeof(CashView));
        // Back is added first so the icons and the amount draw over it; the amount starts as 0.
        UiChild(hint, "Back", typeof(Image));
        var icon = UiChild(hint, "Icon", typeof(Image));
        var bigIcon = UiChild(hint, "BigIcon", typeof(Image));
        var amount = TextChild(hint, "Amount", "0");
        var view = hint.GetComponent<CashView>();
        Set(view, "amountField", amount);
        Set(view, "icon", icon.GetComponent<Image>());
        Set(view, "bigIcon", bigIcon.GetComponent<Image>());
        return go;
    }
}
