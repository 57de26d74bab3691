/*
 * One selectable entry of the radial bar. Initialize acts only on its first call: it adds a Button
 * whose click forwards to the owning bar. It disables that button for markets while the market
 * block is locked and listens for the unlock event to enable it again. OnDestroy removes both
 * hooks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RadialItem : MonoBehaviour
{
    public StructureTypes Type;
    public Currency Specialization;

    private bool _isInitialized;

    private Button button;
    private RadialBarConroller controller;

    public void Initialize(RadialBarConroller controller)
    {
        if (_isInitialized) return;
        _isInitialized = true;

        this.controller = controller;
        button = this.gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);

        if (Type == StructureTypes.Market && !TutorialModel.Instance.IsMarketBlockUnlocked)
        {
            button.interactable = false;
        }

        Events.MarketBlockUnlocked.Subscribe(onMarketBlockUnlocked);    
    }

    private void onMarketBlockUnlocked()
    {
        button.interactable = true;
    }

    private void OnDestroy()
    {
        if (button != null) button.onClick.RemoveListener(onClick);
        Events.MarketBlockUnlocked.Unsubscribe(onMarketBlockUnlocked);
    }

    private void onClick()
    {
        Debug.Log("Click");
        controller.OnItemClick(this);
    }

    /// <summary>
    /// The button only exists after Initialize has run.
    /// </summary>
    public void SetIntaractable(bool value)
    {
        Debug.Log(string.Format("button {0} set as {1}", name, value));
        button.interactable = value;
    }
}
