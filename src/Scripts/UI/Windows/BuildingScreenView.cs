/*
 * Lists specialization items in a horizontal scroll view by cloning a template item that stays
 * under ContentGO. Awake caches components from the GameObject fields. Show scrolls back to the
 * start, and Close and ClearBuildingScreen destroy every clone except the template. OnEnable
 * publishes BuildingScreenOpened each time the view becomes active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingScreenView : PopupView
{

    public GameObject SpecializationTitleGO;
    private Text SpecializationTitle;
    
    public GameObject LvlGO;
    private Text Lvl;
    
    public GameObject BLockCountGO;    
    private Text BlockCount;

    public GameObject ScrollGO;
    private ScrollRect scroll;
    public GameObject ContentGO;
    [SerializeField]
    private GameObject NoContentMessageGO;
    
    public GameObject TemplateItemGO;

    /// <summary>
    /// These cached components must exist before Show or Initialize use them.
    /// </summary>
    private void Awake()
    {
        SpecializationTitle = SpecializationTitleGO.GetComponent<Text>();
        Lvl = LvlGO.GetComponent<Text>();
        BlockCount = BLockCountGO.GetComponent<Text>();
        scroll = ScrollGO.GetComponent<ScrollRect>();
    }

    public override void Show()
    {
        base.Show();
        // A value of 0 scrolls to the left edge.
        scroll.horizontalNormalizedPosition = 0;
    }

    public override void Close()
    {
        base.Close();
        ClearBuildingScreen();
    }
    

    public void Initialize(string buildingTitle, List<BuildingItem> items, int blocksCount, int lvl)
    {
        for (int i=0;i<items.Count;i++)
        {
            SpawnItem(items[i]);
        }
        
        
        DisplayBuildingTitle(buildingTitle);
        

        BlockCount.text = blocksCount.ToString();
        Lvl.text = lvl.ToString();
        
        // The template stays under ContentGO, so a single child means no item was spawned.
        // ClearBuildingScreen hides the message again.
        if (ContentGO.transform.childCount == 1)
        {
            NoContentMessageGO.SetActive(true);
        }
    }
    
    public void ClearBuildingScreen()
    {
        
        
        foreach (Transform child in ContentGO.transform)
        {
            // The template is recognized only by this name; a template with another name would be
            // destroyed as well.
            if (child.name != "Item_template")
            {
                Destroy(child.gameObject);
            }
        }

        NoContentMessageGO.SetActive(false);
    }

    public void DisplayBuildingTitle(string key)
    {
        SpecializationTitle.text = Localization.GetString(key);
    }
    

    public void SpawnItem(Item item)
    {
        GameObject go = Instantiate(TemplateItemGO, Vector3.one, Quaternion.Euler(Vector3.zero));
        // The clone is activated explicitly, so the template itself may stay inactive.
        go.SetActive(true);
        ItemView view = go.GetComponent<ItemView>();
        view.Initialize(item, this.GetBehavior<BehaviorScroll>());
        
        go.transform.SetParent(ContentGO.transform, false);
        // Each new item goes to the sibling index given by the scroll behavior instead of the end
        // of the list.
        go.transform.SetSiblingIndex(this.GetBehavior<BehaviorScroll>().ScrollContentIndex);
    }

    /// <summary>
    /// Returns the first non-template item whose BuildingItem has the given specialization, or null
    /// if there is none.
    /// </summary>
    public GameObject GetItem(Currency spec)
    {
        foreach (Transform child in ContentGO.transform)
        {
            if (child.gameObject == TemplateItemGO)
            {
                continue;
            }
            
            var item = child.GetComponent<ItemView>();
            if (item != null && (item.item as BuildingItem).Specialization == spec)
            {
                return child.gameObject;
            }
        }

        return null;
    }
    
    public void OnEnable()
    {
        Events.BuildingScreenOpened.Publish();
    }
}
