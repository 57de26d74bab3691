/*
 * Shows a region overlay from the first child, tweening its scale to a given size; hiding resets
 * the scale to one so the next SetSize starts there.
 */
using UnityEngine;

public class RegionView : MonoBehaviour
{
    GameObject region;
    LTDescr tween;

    private void Awake()
    {
        region = transform.GetChild(0).gameObject;
    }

    public RegionView SetSize(float size)
    {
        tween = LeanTween.scale(region, new Vector3(size, size, 1), 0.4f)
            .setEase(LeanTweenType.easeInOutExpo);
        return this;
    }

    public RegionView Display(bool value)
    {
        region.SetActive(value);
        if (!value)
        {
            region.transform.localScale = Vector3.one;
        }
        return this;
    }
}
