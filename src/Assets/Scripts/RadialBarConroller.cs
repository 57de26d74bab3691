/*
 * A radial menu of structure choices for an object item. Initialize hides any previously collected
 * entries and gathers every RadialItem child, including inactive ones. It keeps buildings of the
 * given specializations plus markets and neutral items. Clicking the current item toggles the bar,
 * and SetState either tweens it open or snaps it shut while switching the global UI state.
 * Choosing an entry shows the previously current one again, passes the choice on and closes the
 * bar, and opening any window closes it too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class RadialBarConroller : MonoBehaviour
{
    private ObjectItemController itemController;

    [SerializeField]
    private List<RadialItem> _currentCityItems;

    [SerializeField]
    private List<RadialItem> items;

    public LeanTweenType scaleTweenType;
    public float scaleTime;

    public LeanTweenType rotationTweenType;
    public float rotationTime;
    public float angle;

    private LTDescr tween;

    public enum States
    {
        inactive,
        active,
    }
    public States State;


    private List<RadialItem> currentCityItems
    {
        get { return _currentCityItems; }
        set
        {
            _currentCityItems = value;
        }
    }

    private void Awake()
    {
        // The bar starts rotated by angle. Opening tweens the rotation by -angle back to zero, and
        // closing restores this offset.
        gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);

        Events.CityChanged.Subscribe(onCityChanged);
        Events.WindowOpenedAny.Subscribe(onWindowOpened);
    }

    private void OnDestroy()
    {
        Events.CityChanged.Unsubscribe(onCityChanged);
        Events.WindowOpenedAny.Unsubscribe(onWindowOpened);
    }

    private void onWindowOpened(object[] obj)
    {
        SetState(false);
    }

    private void onCityChanged(object[] obj)
    { }

    public void Initialize(ObjectItemController controller, List<Currency> specs)
    {
        Dispose();

        itemController = controller;
        currentCityItems = new List<RadialItem>();
        items = GetComponentsInChildren<RadialItem>(true).ToList();

        // The spec loop is outside, so a building is added once per matching spec. A spec listed
        // twice adds its building twice. Each item's Initialize is repeated per spec, but
        // RadialItem ignores repeat calls.
        foreach (var spec in specs)
        {
            foreach (var item in items)
            {
                item.Initialize(this);
                if (item.Type == StructureTypes.Building && item.Specialization == spec)
                {
                    currentCityItems.Add(item);
                }
            }
        }

        // Markets and neutral items are added whatever specs were passed.
        foreach (var item in items)
        {
            if (item.Type == StructureTypes.Market
                || item.Specialization == Currency.neutral)
            {
                currentCityItems.Add(item);
            }
        }

        foreach (var item in currentCityItems)
        {
            // Neutral items that are not markets stay in the list but are not activated here.
            if (item.Specialization != Currency.neutral || item.Type == StructureTypes.Market)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    private void Dispose() 
    {
        if (items == null) return;
        foreach (var item in items)
        {
            if (item != null) item.gameObject.SetActive(false);
        }
    }

    public void OnCurrentItemClick()
    {
        switch (State)
        {
            case States.inactive:
                SetState(true);
                break;
            case States.active:
                SetState(false);
                break;
            default:
                break;
        }

    }


    public void SetState(bool value)
    {
        gameObject.SetActive(value);

        if (value == true)
        {
            State = States.active;
            StateController.CurrentState = global::State.ui;
            LeanTween.scale(gameObject, Vector3.one, scaleTime).setEase(scaleTweenType);
            tween = LeanTween.rotateAroundLocal(gameObject, Vector3.forward, -angle, rotationTime).setEase(rotationTweenType);

        }
        else
        {
            State = States.inactive;
            StateController.CurrentState = global::State.idle;
            // Closing snaps scale to zero and rotation back to angle, so every opening tween
            // starts from the same pose.
            gameObject.transform.localScale = Vector3.zero;
            gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
            if (tween != null)
            {
                tween.reset();
            }
        }
    }

    public void OnItemClick(RadialItem item)
    {
        // Requires the controller's CurrentItem to be in currentCityItems, because Find returns
        // null otherwise. That entry is shown again before the newly chosen one is hidden.
        currentCityItems.Find(x => x == itemController.CurrentItem).gameObject.SetActive(true);
        itemController.OnRadialBarItemSelected(item);
        item.gameObject.SetActive(false);
        SetState(false);
    }

    public RadialItem GetItem(Currency cur)
    {
        // Returns the first building with that specialization, or null if there is none.
        return currentCityItems.FindAll(x => x.Type == StructureTypes.Building).Find(x => x.Specialization == cur);
    }
    public RadialItem GetItem(StructureTypes type)
    {
        // Returns the first entry of that type, or null if there is none.
        return currentCityItems.FindAll(x => x.Type == type).FirstOrDefault();
    }
}
