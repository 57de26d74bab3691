/*
 * Manages the cash widgets shown in the UI. Pinned widgets from the serialized list are reused by
 * currency, and other currencies get clones of a sample object under a root transform. List
 * records every widget handed out, and ClearList removes the clones so the list can be rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashListView : MonoBehaviour
{
    [SerializeField] private GameObject sampleCashGO;
    [SerializeField] private Transform additionalWalletsRootTransform;
    [SerializeField] private List<PinnedCashView> pinnedCashViewList;

    public List<CashView> List;
    public bool IsInitialized;

    public LayoutGroup Layout
    {
        get{return this.additionalWalletsRootTransform.GetComponent<LayoutGroup>();}
    }

    public void ClearList()
    {
        foreach (Transform child in additionalWalletsRootTransform)
        {
            // Inactive children and pinned widgets are kept; Destroy removes the rest at the end
            // of the frame.
            if (child.gameObject.activeSelf &&  child.GetComponent<PinnedCashView>() == null)
            {
                GameObject.Destroy(child.gameObject);
            } 
        }
        List.Clear();

        IsInitialized = false;
    }

    public CashView Add(ICash cash)
    {
        CashView view = null;

        // Unity's object bool test is false when no pinned widget matches this currency, and that
        // case falls through to cloning the sample.
        if (pinnedCashViewList.Find(n => n.Currency == cash.Currency))
        {
            view = pinnedCashViewList.Find(n => n.Currency == cash.Currency);
        }else{
            var go = Instantiate(sampleCashGO, additionalWalletsRootTransform);
            go.SetActive(true);
            view = go.GetComponent<CashView>();
        }

        if (!IsInitialized)
        {
            IsInitialized = true;
        }

        List.Add(view);
        return view;
    }

    public void Dispose()
    {
        ClearList();
    }

    public int AdditionalCashesCount {
        get{
            int count = 0;
            foreach (var item in List)
            {
                // Pinned widgets and hidden clones are left out of the count.
                if (!(item is PinnedCashView) && item.gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
