/*
 * Holds shared UI settings and converts screen pixels to canvas units. Ratio is the canvas
 * reference width divided by the screen's pixel width. GetScreenPosition projects a world point
 * with the main camera and can move the origin to the screen centre. It then scales the result by
 * Ratio.
 */
using System;
using Singleton;
using UnityEngine;
using UnityEngine.UI;

public class UiModel : Singleton<UiModel>
{
    [SerializeField] private CanvasScaler canvasScaler;
    [SerializeField] private float referenceDpi = 160f;

    public float IPhoneX_Offset;
    public Color TransferAccentColor;
    public Color TransferProcessingColor;
    public LeanTweenType BounceStart = LeanTweenType.easeOutExpo;
    public LeanTweenType BounceComplete = LeanTweenType.easeInOutExpo;
    public Sprite Node_Filled;
    public Sprite Node_Empty;

    public bool IsInputLocked { get; set; }

    public float ReferenceResolutionWigth { get { return canvasScaler.referenceResolution.x; } }

    /// <summary>
    /// Canvas height for the reference width at the screen's aspect. For example, width 750 on a
    /// 1080x1920 screen gives about 1333.
    /// </summary>
    public float MatchedHeight { get { return ReferenceResolutionWigth * Screen.height / Screen.width; } }

    public float Ratio { get { return ReferenceResolutionWigth / Screen.width; } }

    public double actualScreenDiagonal
    {
        // Diagonal in pixels divided by referenceDpi. For example, 1080x1920 gives about 2203
        // pixels, or 13.8 at 160.
        get { return Math.Sqrt((double)Screen.width * Screen.width + (double)Screen.height * Screen.height) / referenceDpi; }
    }

    public Vector3 GetScreenPosition(Vector3 worldPos, bool fromCenter)
    {
        Vector3 screenPos = CameraController.Instance.MainCamera.WorldToScreenPoint(worldPos);
        if (fromCenter)
            screenPos -= new Vector3(Screen.width / 2f, Screen.height / 2f);
        // Depth is dropped. For example, with Ratio 0.5 a point 200 pixels right of centre gives x
        // 100.
        return new Vector3(screenPos.x * Ratio, screenPos.y * Ratio, 0f);
    }
}
