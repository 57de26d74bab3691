using UnityEngine;

/// <summary>
/// It's a base class for view components with basic API.
/// </summary>
public class View : MonoBehaviour
{
    /// <summary>
    /// This method is used to change view visibility.
    /// </summary>
    /// <param name="value">true - visible, false - hidden.</param>
    public virtual void Display(bool value) { }
}
