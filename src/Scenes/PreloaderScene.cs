/*
 * Builds the preloader scene entirely from code: an InstallerPreloader object, a UI canvas that
 * scales against a 1080x1920 reference, a screen root holding a background, a logo and empty hint
 * text, and a Preloader whose HintText, PreloaderScreenRoot and DataCollectionServices members are
 * then set through Prefabs.Set to those objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class PreloaderScene
{
    public static readonly Vector2 ReferenceResolution = new Vector2(1080f, 1920f);

    public static void Build()
    {
        new GameObject("InstallerPreloader", typeof(InstallerPreloader));

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        canvas.layer = LayerMask.NameToLayer("UI");
        canvas.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        canvas.GetComponent<CanvasScaler>().referenceResolution = ReferenceResolution;
        // Puts the canvas at (540, 960, 0), half of the reference width and height.
        canvas.transform.position = new Vector3(ReferenceResolution.x / 2f, ReferenceResolution.y / 2f, 0f);

        var screenRoot = Prefabs.UiChild(canvas, "PreloaderScreenRoot");
        Prefabs.UiChild(screenRoot, "Background", typeof(Image));
        Prefabs.UiChild(screenRoot, "Logo", typeof(Image));
        var hint = Prefabs.TextChild(screenRoot, "HintText", "");

        var preloader = new GameObject("Preloader").AddComponent<Preloader>();
        Prefabs.Set(preloader, "HintText", hint);
        Prefabs.Set(preloader, "PreloaderScreenRoot", screenRoot);
        Prefabs.Set(preloader, "DataCollectionServices", new List<GameObject> { Resources.Load<GameObject>(Prefabs.DevToDevService) });
    }
}
