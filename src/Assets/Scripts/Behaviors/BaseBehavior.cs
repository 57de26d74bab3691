/*
 * Empty MonoBehaviour base, used as the type constraint in PopupView.GetBehavior.
 */
using UnityEngine;

public class BaseBehavior : MonoBehaviour
{
}
