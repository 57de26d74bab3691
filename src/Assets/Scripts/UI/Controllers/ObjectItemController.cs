/*
 * Connects a draggable build item in the UI to the radial selection bar and to the global build
 * state. Initialize wires up the view, the draggable aggregator object with its collider, and the
 * RadialBarConroller, then picks the Soft currency item as the starting selection.
 * OnRadialBarItemSelected stores CurrentItem and swaps the sprite. The pointer and drag callbacks
 * copy CurrentItem into BuildController and move StateController between ui, build and idle.
 * Opening any window forces the draggable back to Inactive.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectItemController : MonoBehaviour, IDraggableHandler
{
    public RadialItem CurrentItem;
    public GameObject AggregatorGO;
    public ObjectItemView view;

    Draggable draggable;
    Collider agregatorCollider;

    RadialBarConroller radialBarController;

    /// <summary>
    /// Must run before any other member, because draggable, agregatorCollider and
    /// radialBarController stay null until then.
    /// </summary>
    public void Initialize()
    {
        view = GetComponent<ObjectItemView>();
        view.SetCurrentSprite(Currency.Soft);

        draggable = AggregatorGO.GetComponent<Draggable>();
        agregatorCollider = AggregatorGO.GetComponent<Collider>();

        // Passing true includes inactive children, so the radial bar is found even while it is
        // hidden.
        radialBarController = GetComponentInChildren<RadialBarConroller>(true);
        radialBarController.Initialize(this, World.CurrentCity.Specializations);
        CurrentItem = radialBarController.GetItem(Currency.Soft);

        Events.WindowOpenedAny.Subscribe(onWindowOpened);
    }

    private void OnDestroy()
    {
        Events.WindowOpenedAny.Unsubscribe(onWindowOpened);
    }

    void onWindowOpened(params object[] obj)
    {
        if (draggable.State != Draggable.States.Inactive)
            draggable.State = Draggable.States.Inactive;
    }

    /// <summary>
    /// The selection goes through the radial bar's click handler rather than assigning CurrentItem
    /// here, so the bar's own click handling runs as well.
    /// </summary>
    public void SetCurrentItemByCurrency(Currency cur)
    {
        RadialItem item = radialBarController.GetItem(cur);
        radialBarController.OnItemClick(item);
    }

    public void SetCurrentItemByType(StructureTypes type)
    {
        RadialItem item = radialBarController.GetItem(type);
        radialBarController.OnItemClick(item);
    }

    public void OnRadialBarItemSelected(RadialItem item)
    {
        CurrentItem = item;
        // Specialization items pass their specialization to the view. Any other type uses the
        // StructureTypes overload, which only changes the sprite for Market.
        if (item.Type == StructureTypes.Specialization)
            view.SetCurrentSprite(item.Specialization);
        else
            view.SetCurrentSprite(item.Type);

        view.ScaleUp();
    }

    public void OnPointerDown()
    {
        Debug.Log("OnPointerDown");
        // While already in build state, a press changes nothing. Otherwise the selection is copied
        // into BuildController before switching to ui. SelectedSpecialization is only written for
        // Specialization items, so for other items it keeps its previous value.
        if (StateController.CurrentState == State.build) return;
        BuildController.selectedItemType = CurrentItem.Type;

        if (CurrentItem.Type == StructureTypes.Specialization)
            BuildController.SelectedSpecialization = CurrentItem.Specialization;

        StateController.CurrentState = State.ui;
    }

    public void OnDragStart()
    {
        Debug.Log("OnDragStart");
        draggable.enabled = true;
        agregatorCollider.enabled = true;
        draggable.State = Draggable.States.Inside;
    }

    public void OnActivate()
    {
        Debug.Log("OnActivate");
    }

    /// <summary>
    /// Switching to build here makes later OnPointerDown calls return early until something moves
    /// the state away from build.
    /// </summary>
    public void OnExit() // OnAgregatorExit
    {
        Debug.Log("OnExit");
        view.DisplayBin(true);

        SP.Get<InputController>().IsHoveringCellItem = false;

        if (radialBarController.State == RadialBarConroller.States.active)
            radialBarController.SetState(false);

        StateController.CurrentState = State.build;
    }

    public void OnEnter()
    {
        Debug.Log("OnEnter");
        SP.Get<InputController>().IsHoveringCellItem = true;
    }

    /// <summary>
    /// With isHover false the state is left untouched and only the bin is hidden.
    /// </summary>
    public void OnDeactivate(bool isHover) // OnTileEmpty
    {
        if (isHover)
            StateController.CurrentState = State.idle;

        view.DisplayBin(false);
    }

    public void OnThisTypeObjectSelected()
    {
        if (view.isActiveAndEnabled) view.DisplayBin(true);//нужна дополнительная проверка, потому что функция ниже вызывается не только при запуске сессии, но и при загрузке последнего сохранения

        draggable.enabled = true;
        agregatorCollider.enabled = true;
        draggable.State = Draggable.States.Outside;
    }

    /// <summary>
    /// True gives full colour, unlocks drag and leaves clicks to LockTouch's tutorial check. False
    /// greys the image and locks both drag and touch.
    /// </summary>
    public void Enable(bool value)
    {
        view.Enable(value);
        LockDrag(!value);
        LockTouch(!value);
    }

    /// <summary>
    /// Locking hides the aggregator and disables the EventTrigger. Both locking and unlocking hide
    /// the bin and reset the drag to Inactive.
    /// </summary>
    public void LockDrag(bool value)
    {
        AggregatorGO.SetActive(!value);

        GetComponent<EventTrigger>().enabled = !value;

        view.DisplayBin(false);
        draggable.State = Draggable.States.Inactive;
    }

    public void LockTouch(bool value)
    {
        bool touchUnlocked;
        // The button is enabled only when the tutorial has unlocked item selection and touch is
        // not locked. For example, value false with selection still locked gives a disabled
        // button.
        if (Singleton.Singleton<TutorialModel>.Instance.IsItemSelectUnlocked && !value)
            touchUnlocked = true;
        else
            touchUnlocked = false;
        GetComponent<UnityEngine.UI.Button>().enabled = touchUnlocked;
    }

    public void onClick()
    {
        // A click during an Inside drag is ignored, so it isn't also passed to the radial bar.
        if (draggable.State == Draggable.States.Inside)
            return;

        radialBarController.OnCurrentItemClick();
    }
}
