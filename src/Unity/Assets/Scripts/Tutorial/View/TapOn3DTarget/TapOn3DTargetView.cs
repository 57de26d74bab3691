/*
 * Points at a 3D target. Each frame it projects the target to screen space and casts a ray from
 * there toward OriginTransform against a box sized from the UI resolution. It then shows either a
 * rotated 2D arrow at the hit point or a 3D arrow above the target. Display also turns the Update
 * loop on or off.
 */
using UnityEngine;

public class TapOn3DTargetView : View
{
	public static TapOn3DTargetView Instance;
	public BoxCollider Collider;
	public Transform TargetTransform;
	private Transform target3DGOTransform;
	public Transform OriginTransform;
	public RectTransform Arrow2DRectTransform;
	public RectTransform Arrow3DRectTransform;
	public Camera cam;
	private bool isArrow2dVisible;

	void Awake()
	{
		Instance = this;
		isArrow2dVisible = true;
	}

	void Start()
	{
		Collider.size = new Vector3(UiModel.Instance.ReferenceResolutionWigth, UiModel.Instance.MatchedHeight, 300f);
	}

	void Update()
	{
		DisplayArrows();
	}

	void DisplayArrows()
	{
		RaycastHit hit;
		Ray ray = GetRay();
		// A ray that starts inside the box reports no hit. A hit therefore means the target's
		// screen point lies outside the box, and the 2D arrow sits where the line toward the
		// origin crosses the box edge.
		if (Collider.Raycast(ray, out hit, Mathf.Infinity))
		{
			if (!isArrow2dVisible)
			{
				ShowArrow2d(true);
			}
			Vector3 screenPos = getScreenPosition();
			var angle = AngleBetweenVector2(screenPos, Vector3.up);

			Arrow2DRectTransform.position = hit.point;
			Arrow2DRectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 90));
		}
		else
		{
			if (isArrow2dVisible)
			{
				ShowArrow2d(false);
			}
			Arrow3DRectTransform.position = TargetTransform.position;
			Arrow3DRectTransform.localPosition += new Vector3(0f, 30f);
		}
	}

	Ray GetRay()
	{
		// Moves TargetTransform as a side effect, and both raycast paths rely on that.
		TargetTransform.localPosition = getScreenPosition();
		var dir = OriginTransform.position - TargetTransform.position;
		return new Ray(TargetTransform.position, dir);
	}

	private Vector3 getScreenPosition()
	{
		return UiModel.Instance.GetScreenPosition(target3DGOTransform.position, true);
	}

	private void ShowArrow2d(bool value)
	{
		Arrow3DRectTransform.gameObject.SetActive(!value);
		Arrow2DRectTransform.gameObject.SetActive(value);
		isArrow2dVisible = value;
	}

	float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
	{
		Vector2 diference = vec2 - vec1;
		// Example: vec1 (0,101) and vec2 (0,1) give difference (0,-100), angle 90 and sign -1, so
		// the result is -90 and the arrow gets z 0. A difference of length 3 or less returns 0.
		float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
		if ((vec2 - vec1).magnitude > 3f)

			return Vector2.Angle(Vector2.right, diference) * sign;
		return 0f;
	}

	public override void Display(bool value)
	{
		enabled = value;
		DisplayArrows();
		if (value)
		{
			CheckArrow2DVisibility();
			ShowArrow2d(isArrow2dVisible);
		}
		else
		{
			Arrow3DRectTransform.gameObject.SetActive(value);
			Arrow2DRectTransform.gameObject.SetActive(value);
		}
	}

	void CheckArrow2DVisibility()
	{
		RaycastHit hit;
		Ray ray = GetRay();
		if (Collider.Raycast(ray, out hit, Mathf.Infinity))
		{
			isArrow2dVisible = true;
		}
		else
		{
			isArrow2dVisible = false;
		}
	}

	public void Initialize(Transform target)
	{
		target3DGOTransform = target;
	}
}
