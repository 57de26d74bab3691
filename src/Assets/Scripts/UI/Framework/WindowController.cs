/*
 * Base window with a serialized name and view. UiController stores InitialParameters before
 * calling Invoke, which shows the view, and Close closes it. Subclasses can override View, Invoke
 * and Close.
 */
using UnityEngine;

public class WindowController : MonoBehaviour
{
    [SerializeField] private WindowName windowName;
    [SerializeField] protected WindowView view;

    public WindowName Name { get { return windowName; } }

    public object[] InitialParameters { get; set; }

    public virtual WindowView View { get { return view; } }

    public virtual void Invoke()
    {
        View.Show();
    }

    public virtual void Close()
    {
        View.Close();
    }
}
