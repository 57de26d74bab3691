/*
 * Each frame places the object at the pointer's offset from screen centre, times
 * UiModel.Instance.Ratio.
 */
using UnityEngine;

public class SwipeTrailView : MonoBehaviour
{
    private void Update()
    {
        var screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f);
        transform.localPosition = (Input.mousePosition - screenCenter) * UiModel.Instance.Ratio;
    }
}
