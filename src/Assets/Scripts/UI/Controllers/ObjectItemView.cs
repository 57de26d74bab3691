/*
 * Shows the selected build item's sprite and tint and plays the bin animations for
 * ObjectItemController. Sprites come from the currency's specialization data or, for Market, from
 * a serialized sprite. Opening any window resets a running tween and restores the scale to one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectItemView : MonoBehaviour
{
    Animator animator;

    [SerializeField]
    Image image;
    LTDescr tween;

    [SerializeField]
    Sprite marketSpite;

    ObjectItemController controller;

    Color activeColor = Color.white;
    /// <summary>
    /// Disabled items are drawn at 65% brightness with full opacity.
    /// </summary>
    Color inactiveColor = new Color(0.65f, 0.65f, 0.65f, 1f);

    void Awake()
    {
        controller = GetComponent<ObjectItemController>();
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        Events.WindowOpenedAny.Subscribe(onWindowOpened);
    }

    private void OnDestroy()
    {
        Events.WindowOpenedAny.Unsubscribe(onWindowOpened);
    }

    void onWindowOpened(params object[] obj)
    {
        if (tween != null)
            tween.reset();

        gameObject.transform.localScale = Vector3.one;
    }

    public void ScaleUp()
    {
    }

    public void SetCurrentSprite(Currency cur)
    {
        image.sprite = Specialization.SpecByCurrency[cur].IngameItemSprite;
    }

    public void SetCurrentSprite(StructureTypes type)
    {
        // Any structure type other than Market leaves the current sprite unchanged.
        if (type == StructureTypes.Market)
            image.sprite = marketSpite;
    }

    public void DisplayBin(bool value)
    {
        // The Animator is fetched again on every call, so this does not depend on Awake having
        // run.
        animator = GetComponent<Animator>();
        string name = value ? "ShowUp" : "Exit";
        animator.Play(name);
    }

    public void Enable(bool value)
    {
        image.color = (value) ? activeColor : inactiveColor;
    }

    public void LockTouch(bool value)
    {
        image.raycastTarget = !value;
    }
}
