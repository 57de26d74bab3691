/*
 * The market popup view. It spawns one card per spec and decore item of the current city into the
 * scroll content, and it scrolls back to the left on each show. Clear destroys the spawned cards
 * but keeps the two templates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketScreenView : PopupView
{
    public GameObject CloseBtnGO;
    private Button CloseBtn;

    public GameObject ScrollGO;
    public ScrollRect ScrollRect;

    public GameObject ContentGO;
    public GameObject TemplateItemGO;
    public GameObject TemplateUpgrItemGO;

    public CashView WalletView;

    private void Awake()
    {
        CloseBtn = CloseBtnGO.GetComponent<Button>();
        ScrollRect = ScrollGO.GetComponent<ScrollRect>();
    }

    public override void Show()
    {
        base.Show();
        ScrollRect.horizontalNormalizedPosition = 0;
    }

    public override void Close()
    {
        base.Close();
    }

    public void Initialize(List<SpecItem> specItems)
    {
        var currentCity = World.CurrentCity;
        SpawnCategory(currentCity.Market.SpecItems);
        SpawnCategory(currentCity.Market.DecoreItems);
    }

    public void Clear()
    {
        foreach (Transform t in ContentGO.transform)
        {
            // Templates are recognised only by these exact object names, so any other name is
            // destroyed.
            if (t.name != "Item_template" && t.name != "UpgradableItem_template")
            {
                Destroy(t.gameObject);
            }
        }
    }

    private void SpawnCategory<T>(List<T> category) where T : Item
    {
        // A null or empty list spawns nothing.
        if (category == null || category.Count == 0) return;

        foreach (Item item in category)
        {
            SpawnItem(item);
        }
    }

    public void SpawnItem(Item item)
    {
        GameObject prefab = TemplateItemGO;

        // Upgradable items past step 1 use the upgrade template, and all other items use the plain
        // one.
        if (item is UpgradableItem)
        {
            var upgrItem = item as UpgradableItem;
            if (upgrItem.Step > 1)
            {
                prefab = TemplateUpgrItemGO;
            }
        }

        var newItem = Instantiate(prefab, Vector3.one, Quaternion.Euler(Vector3.zero));
        newItem.SetActive(true);

        var newItemView = newItem.GetComponent<ItemView>();
        newItemView.Initialize(item, GetBehavior<BehaviorScroll>());

        newItem.transform.SetParent(ContentGO.transform, false);
        // Uses the index that ItemView stored when its card was pressed, so a replacement card
        // takes the bought card's place.
        newItem.transform.SetSiblingIndex(GetBehavior<BehaviorScroll>().ScrollContentIndex);
    }

    public void UpdateWalletView(long amount)
    {
        WalletView.UpdateField(amount);
    }
}
