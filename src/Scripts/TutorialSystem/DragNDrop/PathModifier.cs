/*
 * Adjusts the drag hint according to the ConditionContainer on the same object. AlwaysTrue changes
 * nothing, and IsAMarketBlock moves the camera to the market spot. IsFloorMatched moves the path's
 * End point to the screen position one unit above the last built cell.
 */
using UnityEngine;

public class PathModifier : MonoBehaviour
{
    public void ModifyPath(Transform path)
    {
        var condition = GetComponent<ConditionContainer>();

        if (condition is AlwaysTrue)
        {
            return;
        }

        if (condition is IsAMarketBlock)
        {
            CameraController.Instance.MoveCameraToTarget(BuildController.Instance.GetPositionForMarket());
        }

        if (condition is IsFloorMatched)
        {
            var blockPos = (Vector3) BuildController.Instance.LastBuildedCell.Pos + Vector3.up;

            var screenPos = UiModel.Instance.GetScreenPosition(blockPos, true);

            var arrPoints = path.GetComponentsInChildren<Transform>(true);

            foreach (var point in arrPoints)
            {
                if (point.name == "End")
                {
                    point.localPosition = screenPos;
                }
            }
        }
    }
}
