/*
 * Exposes the single button that ChangeLogController wires up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLogView: PopupView
{
    public Button Button;
}
