/*
 * Lays out the welcome-back popup: a localized header, either a double button or a confirm button,
 * and a grid of cash cells sized by how many extra cashes are listed. SetupCashGrid saves the cell
 * size before changing it, and RevertCashGrid restores it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyDoubleView : PopupView {

    [SerializeField] Text ContentUpperText;
    [SerializeField] GameObject DailyDoubleButtonGO;
    [SerializeField] GameObject ConfirmButtonGO;

    //grid settings
    const int CashCountToThick = 2;
    const int CashCountToSetAsWide = 1;
    Vector2 initialGridSize;
    const float ThicknessMultiplier = 1.35f;
    CashListView cashListView;

    public void Initialize(string cityName, bool mustSuggestDailyDouble, CashListView cashListView)
    {
        this.cashListView = cashListView;

        ContentUpperText.text = Localization.GetString("City." + cityName) + " " + Localization.GetString("DailyDouble.UpperContentText");
        // Needs DailyDoubleController.Instance set, which happens in that controller's Awake.
        DailyDoubleButtonGO.GetComponent<Button>().onClick.SetListner(DailyDoubleController.Instance.OnDailyButtonPressed);
        ConfirmButtonGO.GetComponent<Button>().onClick.SetListner(delegate { UiController.Instance.CloseCurrentWindow();});

        DisplayDailyDoubleButton(mustSuggestDailyDouble);
    }

    public void DisplayDailyDoubleButton(bool value)
    {
        DailyDoubleButtonGO.SetActive(value);
        ConfirmButtonGO.SetActive(!value);
    }

    public void SetupCashGrid()
    {
        GridLayoutGroup grid = cashListView.Layout as GridLayoutGroup;
        Vector2 cellSize = grid.cellSize;
        initialGridSize = cellSize;

        float x = cellSize.x;
        float y = cellSize.y;

        // With one or two extra cashes, cells grow 1.35 times taller: 100 × 80 becomes 100 × 108.
        // With exactly one, the cell spans the parent width less one spacing.
        if (cashListView.AdditionalCashesCount <= CashCountToThick)
        {
            y *= ThicknessMultiplier;

            //if this is as packs of resources
            if (cashListView.AdditionalCashesCount == CashCountToSetAsWide)
            {
                x = grid.transform.parent.GetComponent<RectTransform>().rect.size.x - grid.spacing.x;
            }
        }

        grid.cellSize = new Vector2(x, y);

        // The grid hides when there are no extra cashes.
        cashListView.Layout.gameObject.SetActive(! (cashListView.AdditionalCashesCount == 0) );
    }

    public void RevertCashGrid()
    {
        GridLayoutGroup layout = cashListView.Layout as GridLayoutGroup;
        // Restores the size saved by SetupCashGrid; without that call, initialGridSize is still
        // the zero vector.
        layout.cellSize = initialGridSize;
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Close()
    {
        base.Close();
    }
}
