/*
 * Tracks a drag while the mouse button stays down. Setting State from Inactive to another state
 * calls the parent handler's OnActivate. After that, each Update raycasts the pointer from the UI
 * camera against this collider. It reports OnExit or OnEnter when the pointer crosses the edge. On
 * release it returns to Inactive, disables itself, and calls OnDeactivate with whether the pointer
 * ended inside.
 */
using UnityEngine;

public class Draggable : MonoBehaviour
{
    public enum States
    {
        Inactive,
        Inside,
        Outside
    }

    private States state;

    private IDraggableHandler Handler
    {
        // Looked up on every access, so the nearest IDraggableHandler on this object or a parent
        // at that moment is used.
        get { return GetComponentInParent<IDraggableHandler>(); }
    }

    public States State
    {
        get { return state; }
        set
        {
            var prevState = state;
            state = value;
            if (prevState == States.Inactive && value != States.Inactive)
                Handler.OnActivate();
        }
    }

    private void Update()
    {
        if (state == States.Inactive) return;

        bool isHover = isPointerInside();

        if (!Input.GetMouseButton(0))
        {
            state = States.Inactive;
            // Once released, the component stays disabled; the State setter does not re-enable it.
            enabled = false;
            Handler.OnDeactivate(isHover);
        }
        else if (state == States.Inside && !isHover)
        {
            state = States.Outside;
            Handler.OnExit();
        }
        else if (state == States.Outside && isHover)
        {
            state = States.Inside;
            Handler.OnEnter();
        }
    }

    private bool isPointerInside()
    {
        RaycastHit hit;
        Ray ray = CameraController.Instance.UiCamera.ScreenPointToRay(Input.mousePosition);
        return GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity);
    }
}
