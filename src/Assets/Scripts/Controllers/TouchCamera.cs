/*
 * Rotates the pivot around its local Y axis by following a two-finger twist. Previous touch
 * positions are kept between frames. A null entry means that slot is not being tracked, so any
 * change in finger count restarts the gesture from a fresh baseline. One finger is tracked but
 * causes no rotation.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
    private Camera camera;

    [SerializeField]
    private Transform pivot;

    private Vector2 oldTouchVector;
    private float oldTouchDistance;
    /// <summary>
    /// Slot 1 is non-null only while a two-finger gesture was tracked last frame.
    /// </summary>
    private readonly Vector2?[] oldTouchPositions = new Vector2?[2];

    private void Awake()
    {
        camera = GetComponentInChildren<Camera>();
    }

    private void Update()
    {
        if (Input.touchCount == 0)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
        }
        else if (Input.touchCount == 1)
        {
            // Dropping from two fingers to one restarts single-touch tracking.
            if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = null;
            }
            else
            {
                Vector2 newTouchPosition = Input.GetTouch(0).position;
                oldTouchPositions[0] = newTouchPosition;
            }
        }
        else
        {
            // The first two-finger frame only records a baseline vector and length, without
            // rotating.
            if (oldTouchPositions[1] == null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = Input.GetTouch(1).position;
                oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                oldTouchDistance = oldTouchVector.magnitude;
            }
            else
            {
                Vector2[] newTouchPositions = {
                    Input.GetTouch(0).position,
                    Input.GetTouch(1).position
                };

                Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                float newTouchDistance = newTouchVector.magnitude;

                // Cross product divided by both lengths is the sine of the turn angle. The clamp
                // keeps rounding inside Asin's domain, and dividing by Deg2Rad gives degrees.
                // Example: old (1,0), new (0,1) gives (0·0 − 1·1)/1/1 = −1, so Asin is −90° and
                // the rotation is +90° about Y.
                pivot.localRotation *= Quaternion.Euler(new Vector3(
                    0,
                    -Mathf.Asin(
                        Mathf.Clamp(
                            (oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance,
                            -1f,
                            1f
                        )
                    ) / Mathf.Deg2Rad,
                    0
                ));

                oldTouchPositions[0] = newTouchPositions[0];
                oldTouchPositions[1] = newTouchPositions[1];
                oldTouchVector = newTouchVector;
                oldTouchDistance = newTouchDistance;
            }
        }
    }

    /// <summary>
    /// Clearing on disable makes the next enable start with no tracked touches.
    /// </summary>
    private void OnDisable()
    {
        if (oldTouchPositions != null)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
        }
    }
}
