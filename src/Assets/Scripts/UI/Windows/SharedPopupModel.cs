/*
 * Describes one shared popup. Null texts or a null ContentTransform leave those parts hidden.
 */
using UnityEngine;

public class SharedPopupModel
{
    public string TitleText;
    public string UpperContentText;
    public string LowerContentText;
    public ButtonModel Button;
    public Transform ContentTransform;
    public bool CrossVisible;
}
