/*
 * Fades an overlay image in or out by tweening its alpha with LeanTween over fadeTime seconds.
 * Awake publishes the component as Instance and subscribes FadeOut to level loading, so an overlay
 * faded in beforehand fades away when the level loads; FadeOut does nothing while the overlay is
 * inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlapLayerController : MonoBehaviour
{
    public static OverlapLayerController Instance;

    [SerializeField] private Image overlay;
    [SerializeField] private float fadeTime = 0.5f;

    private void Awake()
    {
        Instance = this;
        Events.LevelLoaded.Subscribe(FadeOut);
    }

    private void OnDestroy()
    {
        Events.LevelLoaded.Unsubscribe(FadeOut);
    }

    public void FadeIn()
    {
        overlay.gameObject.SetActive(true);
        fade(0f, 1f);
    }

    public void FadeOut()
    {
        if (!overlay.gameObject.activeSelf) return;
        fade(1f, 0f).setOnComplete(() => overlay.gameObject.SetActive(false));
    }

    private LTDescr fade(float from, float to)
    {
        setAlpha(from);
        return LeanTween.value(overlay.gameObject, from, to, fadeTime).setOnUpdate((float alpha) => setAlpha(alpha));
    }

    private void setAlpha(float alpha)
    {
        Color color = overlay.color;
        color.a = alpha;
        overlay.color = color;
    }
}
