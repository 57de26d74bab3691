/*
 * Overlay that locks input while shown and forwards a click to OnClick only when the click lands
 * within the target's screen rectangle.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputLockOverlay : MonoBehaviour, IPointerClickHandler {
	GameObject target;
	private bool prevActiveState;

	public Action OnClick;
	Image _tint;
	Image tint
	{
		get
		{
			if (_tint == null)
			{
				_tint = GetComponentInChildren<Image>(true);
			}
			return _tint;
		}
	}

	public void Initialize(GameObject target, Action OnClick)
	{
		this.target = target;
		this.OnClick = OnClick;
	}

	public void Display(bool value)
	{
		UiModel.Instance.IsInputLocked = value;
		tint.enabled = value;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		var targetScreenPos = CameraController.Instance.UiCamera.WorldToScreenPoint(target.transform.position);

		Rect rect = target.GetComponent<RectTransform>().rect;
		// The rect size divided by UiModel Ratio gives a screen-space box centred on the target
		// position. Example: with the target at (500,300), width 200 and height 100, a click at
		// (580,340) is inside, while a click at (610,300) is 110 off horizontally and so outside.
		if (IsInsideArea(targetScreenPos, eventData.position, rect.width / UiModel.Instance.Ratio, rect.height / UiModel.Instance.Ratio))
		{
			Debug.Log("OnClick");
			if(OnClick != null)
				OnClick();
		}
	}

	static bool IsInsideArea(Vector2 pos1, Vector2 pos2, float width, float hight)
	{
		Vector2 delta = pos1 - pos2;
		return Mathf.Abs(delta.x) <= width / 2f && Mathf.Abs(delta.y) <= hight / 2f;
	}
}
