/*
 * Lists a cell structure's price in a row of CashFieldView slots. Initialize stores the Cell and
 * draws the price at once, and OnEnable scales the panel with the camera zoom.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockDashbord : MonoBehaviour {

    [SerializeField] CashFieldView[] fields;
    Cell model;

    public void Initialize(Cell model)
    {
        this.model = model;
        this.DisplayPrice();
    }

    void OnEnable()
    {
        this.transform.localScale = Vector3.one + Vector3.one * CameraController.Instance.CurrentZoomFactor;
    }

    public void DisplayPrice()
    {
        List<Cash> prices = model.Structure.GetPrice();

        for (int i = 0; i < fields.Length; i++)
        {
            // Slot i shows only when price i exists: with 2 prices and 4 slots, slots 0 and 1 show
            // and 2 and 3 hide. The second loop needs prices.Count to be no larger than
            // fields.Length, or it indexes past the array.
            bool activate = i <= prices.Count-1;
            fields[i].gameObject.SetActive(activate);
        }

        for (int i = 0; i < prices.Count; i++)
        {
            bool isAvailable = model.Structure.HasEnough(prices[i].Currency);
            this.fields[i].UpdateField(prices[i].Amount, isAvailable);
        }
    }
}
