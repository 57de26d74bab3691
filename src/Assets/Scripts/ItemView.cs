/*
 * A market card that shows one Item and marks whether the current city can afford it. Initialize
 * binds the item and scroll behavior, fills texts and sprites, and subscribes to language changes.
 * Awake subscribes to the market-open and item-bought events, which both re-run the affordability
 * check. Pressing the card records its position, then hides it if the purchase succeeds. Every
 * frame the card shrinks with distance from the scroll rect's center and tilts with horizontal
 * scroll speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemView : MonoBehaviour
{
    public Item item;

    public Text Title;
    /// <summary>
    /// Holds the item's Name as a localization key, so it can be translated again on each language
    /// change.
    /// </summary>
    private string cachedString;

    public  Image ItemIconIMG;
    public  Image CurrencyIconIMG;
    public  Image HeaderIMG;
    public  Text PriceField;

    public Sprite AvailableBtnSprite;
    public Sprite UnavailableBtnSprite;
    public Image BtnIMG;

    private RectTransform rectTransfom;

    public ScrollRect scrollRect;
    public RectTransform ScrollRectTransform;

    public BehaviorScroll Scroll;

    /// <summary>
    /// Chosen once per card in Awake: rotBase is a base tilt between -5 and 5 degrees, and rndRot
    /// scales how strongly scroll speed adds to that tilt.
    /// </summary>
    private float rotBase;
    private float rndRot;

    private bool isAvailable;
    private bool isVisible;

    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
            this.gameObject.SetActive(value);
        }
    }

    public bool IsAvailable
    {
        get
        {
            return isAvailable;
        }
        set
        {
            isAvailable = value;

            if (value)
            {
                BtnIMG.sprite = AvailableBtnSprite;
            }
            else
            {
                BtnIMG.sprite = UnavailableBtnSprite;
            }
        }
    }

    public virtual void Initialize(Item item, BehaviorScroll scroll)
    {
        this.item = item;
        Scroll = scroll;

        cachedString = this.item.Name;
        displayTextField();
        ItemIconIMG.sprite = this.item.IconSprite;
        CurrencyIconIMG.sprite = Specialization.SpecByCurrency[this.item.Currency].MarketItemSprite;
        HeaderIMG.sprite = item.HeaderSprite;
        PriceField.text = BigNumber.Get(this.item.Price);
        setItemState();

        Events.LanguageChanged.Subscribe(onLanguageChanged);
    }

    private void onLanguageChanged()
    {
        displayTextField();
    }

    protected virtual void displayTextField()
    {
        Title.text = Localization.GetString(cachedString);
    }

    void Awake()
    {
        rectTransfom = GetComponent<RectTransform>();
        rotBase = UnityEngine.Random.Range(-5f, 5f);
        rndRot = UnityEngine.Random.Range(0.5f, 2f);

        Events.LevelCleared.Subscribe(onLevelCleared);
        Events.MarketScreenOpened.Subscribe(setItemState);
        Events.ItemBought.Subscribe(onOtherItemBought);
    }

    /// <summary>
    /// Drops the market, purchase and language subscriptions, but the level-clear subscription
    /// itself stays until OnDestroy.
    /// </summary>
    private void onLevelCleared()
    {
        Events.MarketScreenOpened.Unsubscribe(setItemState);
        Events.ItemBought.Unsubscribe(onOtherItemBought);
        Events.LanguageChanged.Unsubscribe(onLanguageChanged);
    }

    private void OnDestroy()
    {
        Events.LevelCleared.Unsubscribe(onLevelCleared);
        Events.MarketScreenOpened.Unsubscribe(setItemState);
        Events.ItemBought.Unsubscribe(onOtherItemBought);
        Events.LanguageChanged.Unsubscribe(onLanguageChanged);
    }

    void Start()
    {
        handleTranform();
    }

    public void OnItemPressed()
    {
        // The sibling index is stored before buying. MarketScreenView places a newly spawned card
        // at this index, so a replacement lands where the pressed card was.
        Scroll.ScrollContentIndex = gameObject.transform.GetSiblingIndex();

        if (item.RequestPurchase())
        {
            this.gameObject.SetActive(false);
        }
    }

    protected void onOtherItemBought(params object[] parameters)
    {
        setItemState();
    }

    private void setItemState()
    {
        var currentCity = World.CurrentCity;
        // An item counts as available when the wallet holds at least Price. For example, an amount
        // of 100 against a price of 100 is available.
        if (currentCity.Bank.GetWallet(item.Currency).Amount >= item.Price)
        {
            IsAvailable = true;
        }
        else
        {
            IsAvailable = false;
        }
    }

    void Update()
    {
        handleTranform();
    }

    private void handleTranform()
    {
        var screenWidth = ScrollRectTransform.rect.width;
        var dist = Vector3.Magnitude(ScrollRectTransform.position - rectTransfom.position);
        // This is half the scroll width in canvas units. With width 800 and 100 pixels per unit it
        // is 4, so a card 2 units from the center gets a factor of 0.5 and a scale of 0.5.
        var scalingDist = screenWidth / 2 / UiController.Instance.Canvas.referencePixelsPerUnit;
        var sizingFactor = dist / scalingDist;
        transform.localScale = Vector3.one - Vector3.one * sizingFactor;
        // With velocity.x at 170 and rndRot at 1, the tilt moves 1 degree away from rotBase.
        var currentRot = rotBase - scrollRect.velocity.x * rndRot / 170f;
        transform.localRotation = Quaternion.Euler(1f, 1f, currentRot);
    }

}
