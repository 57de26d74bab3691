/*
 * Shows one price as a minus-prefixed formatted amount on a tape coloured green when affordable
 * and red when not.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashFieldView : MonoBehaviour
{
    public Text priceField;
    public Image tapeImage;
    static Color32 Green = new Color32(38, 144, 34, 255);
    static Color32 Red = new Color32(189, 0, 0, 255);

    public void UpdateField(long value, bool isAvailable)
    {
        this.priceField.text = "-" + BigNumber.Get(value);
        this.tapeImage.color = isAvailable ? Green : Red;
    }
}
