/*
 * Captures a reduced-size snapshot of a camera into a texture and shows it as a sprite on the
 * background Image. The snapshot goes through the camera's Blur effect when one is present.
 * ActivateBluredImage captures the main camera and, if asked, blends a UI-camera capture over it.
 * The texture field keeps the last texture so the next activation can destroy it together with the
 * old sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class CreateBlurBackground : MonoBehaviour
{
    [SerializeField]
    private Image background;
    /// <summary>
    /// Each screen dimension is divided by this with integer division, so 1920x1080 becomes
    /// 384x216.
    /// </summary>
    public const int ReduceFactor = 5;
    [SerializeField]
    private Camera mainCamera;
    
    [SerializeField]
    private Camera uiCamera;
    
    [SerializeField]
    private Texture texture;

    
    private Texture2D CreateTexture(Camera camera)
    {
        RenderTexture renderTexture = new RenderTexture(Screen.width/ReduceFactor, Screen.height/ReduceFactor, 8);
        // ReadPixels below copies from the active RenderTexture, so this one must stay active
        // until after that read.
        RenderTexture.active = renderTexture;
        camera.targetTexture = renderTexture;
        Blur blurEffect = camera.gameObject.GetComponent<Blur>();
        
        // The background is fully transparent during the render so the image does not appear in
        // its own capture. It is restored to opaque white afterwards.
        background.color = new Vector4(0f, 0f, 0f, 0f);
        
        if (blurEffect != null)
        {
            // Blur is enabled only for this one render and then turned off again.
            blurEffect.enabled = true;
            camera.Render();
            blurEffect.enabled = false;
        }
        else
        {
            camera.Render();
        }
        
        background.color = new Vector4(1f, 1f, 1f, 1f);
        camera.targetTexture = null;

        Texture2D texture = new Texture2D(Screen.width/ReduceFactor,  Screen.height/ReduceFactor);
        
        texture.ReadPixels(new Rect(0, 0, Screen.width/ReduceFactor, Screen.height/ReduceFactor), 0, 0);
        texture.Apply();

        RenderTexture.active = null;
        Destroy(renderTexture);
        
        // The field ends up holding the latest capture, which is the UI capture when both cameras
        // are captured.
        this.texture = texture;
        return texture;
    }

    public void ActivateBluredImage(bool withUI = false)
    {
        background.gameObject.SetActive(true);
        // Frees the previous sprite and texture before new ones are created.
        if (texture != null)
        {
            Destroy(background.sprite);
            Destroy(texture);
        }
        Texture2D blur = CreateTexture(mainCamera);
        if (withUI)
        {
            AddOverlay(blur, CreateTexture(uiCamera));
            // At this point the field holds the UI capture, so the UI capture is destroyed after
            // blending and the field is set to the blurred result.
            Destroy(texture);
            texture = blur;
        }
        
        var sprite = Sprite.Create(blur, 
            new Rect(0, 0, Screen.width/ReduceFactor, Screen.height / ReduceFactor), new Vector2(Screen.width/2, Screen.height/2));
        background.sprite = sprite;
    }

    public void HideBlurredImage()
    {
        background.gameObject.SetActive(false);
    }

    /// <summary>
    /// Blends the overlay over the background pixel by pixel in place, forces the result opaque,
    /// and returns the background. For example, an overlay alpha of 0.25 gives 75% background and
    /// 25% overlay. The overlay should be at least as large as the background.
    /// </summary>
    public Texture2D AddOverlay(Texture2D background, Texture2D overlayTexture)
    {
        int startX = 0;
        int startY = 0;
        for(var x = startX; x < background.width; x++)
        {
            for(var y = startY; y < background.height; y++)
            {
                Color bgColor = background.GetPixel(x,y);

                Color overlayColor = overlayTexture.GetPixel(x,y);

                Color final_color = Color.Lerp(bgColor, overlayColor, overlayColor.a/1.0f);

                final_color.a = 1f;
                
                background.SetPixel(x, y, final_color);
            }
        }

        background.Apply();
 
        return background;
    }
}
