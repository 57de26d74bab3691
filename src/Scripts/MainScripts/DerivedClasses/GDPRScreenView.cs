/*
 * A popup view that adds nothing to PopupView.
 */
using UnityEngine;

public class GDPRScreenView : PopupView
{

}
