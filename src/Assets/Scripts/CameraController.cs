/*
 * Moves and zooms the camera rig in LateUpdate. A target set by MoveCameraToTarget takes priority,
 * and the rig eases toward it. Otherwise, while BuildController.NavigationEnabled is true, the rig
 * follows BuildController.Drag within the grid bounds. A two-finger pinch changes the zoom, which
 * scales the main camera's local offset from the rig within the range 1 to maxZoom.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    public Camera MainCamera;
    public Camera UiCamera;

    [SerializeField] private float maxZoom = 2f;
    [SerializeField] private float targetMoveSpeed = 4f;

    private Vector3 cameraOffset;
    private float zoom = 1f;
    private float previousPinch;
    private bool isMovingToTarget;
    private Vector3 target;

    /// <summary>
    /// Zero at the closest zoom, rising to maxZoom - 1, which is 1 with the default maxZoom of 2.
    /// </summary>
    public float CurrentZoomFactor { get { return zoom - 1f; } }

    private void Awake()
    {
        Instance = this;
        // The starting local offset is the zoom-1 baseline that setZoom multiplies.
        cameraOffset = MainCamera.transform.localPosition;
    }

    public void PlaceCameraInInitialPos(Vector3 position)
    {
        isMovingToTarget = false;
        // Clearing Drag keeps LateUpdate from applying a leftover drag after the jump.
        BuildController.Drag = Vector3.zero;
        transform.position = position;
        setZoom(1f);
    }

    public void MoveCameraToTarget(Vector3 targetPosition)
    {
        // Keeps the rig's current height, so only x and z change.
        target = new Vector3(targetPosition.x, transform.position.y, targetPosition.z);
        isMovingToTarget = true;
    }

    private void LateUpdate()
    {
        if (isMovingToTarget)
        {
            moveToTarget();
            return;
        }

        if (!BuildController.NavigationEnabled) return;

        if (BuildController.Drag != Vector3.zero)
            move(BuildController.Drag * Mathf.Clamp01(Settings.Data.DragSensitivity * Time.deltaTime));

        pinch();
    }

    private void moveToTarget()
    {
        // Each frame covers a targetMoveSpeed*deltaTime share of the remaining distance. At 4 and
        // 60 fps that is about 6.7%, so the move slows near the end. The snap below finishes it
        // once within 0.05 units.
        transform.position = Vector3.Lerp(transform.position, target, Mathf.Clamp01(targetMoveSpeed * Time.deltaTime));
        if ((transform.position - target).magnitude < 0.05f)
        {
            transform.position = target;
            isMovingToTarget = false;
        }
    }

    private void move(Vector3 delta)
    {
        Vector3 position = transform.position + new Vector3(delta.x, 0f, delta.z);
        // Clamping applies only once a grid size is set. A GridX of 0 leaves movement unbounded.
        if (BuildController.GridX > 0)
        {
            position.x = Mathf.Clamp(position.x, 0f, BuildController.GridX);
            position.z = Mathf.Clamp(position.z, 0f, BuildController.GridZ);
        }
        transform.position = position;
    }

    private void pinch()
    {
        if (Input.touchCount != 2)
        {
            previousPinch = 0f;
            return;
        }

        float distance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
        // The first frame of a pinch only records the distance. Spreading the fingers lowers zoom,
        // which brings the camera closer. For example, distance going from 300 to 400 on a
        // 1000-pixel-high screen, with speed 1, subtracts 0.1.
        if (previousPinch > 0f)
            setZoom(zoom + (previousPinch - distance) / Screen.height * Settings.Data.PerspectiveZoomSpeed);
        previousPinch = distance;
    }

    private void setZoom(float value)
    {
        zoom = Mathf.Clamp(value, 1f, maxZoom);
        MainCamera.transform.localPosition = cameraOffset * zoom;
    }
}
