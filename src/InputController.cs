using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Only stores a flag that other code sets and reads; nothing here computes it.
/// </summary>
public class InputController : MonoBehaviour
{
    // not the best solution, but right now, no more time
    public bool IsHoveringCellItem { get; set; }
}
