/*
 * Renders a timer's seconds as short text into a UI Text, a TextMesh or both, whichever are
 * assigned, and bounces a field whenever its shown string changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Abstract relord of timer counter. It should not know nothing about what this timer refers to.
/// </summary>
public class TimerView : MonoBehaviour
{
    delegate void updateDelegate(float value);
    private updateDelegate update;

    [SerializeField]
    Text counterField;
    [SerializeField]
    TextMesh meshCounterField;

    string cachedValue;
    float releaseValue;

    public void Initialize(float releaseValue)
    {
        this.releaseValue = releaseValue;

        // Starting from a no-op keeps update callable when neither field is assigned. Initialize
        // shows the release value at once.
        update = (_) => { };

        if (counterField != null)
        {
            update += updateTextField;
        }
        if (meshCounterField != null)
        {
            update += updateTextMeshField;
        }
        update(releaseValue);
    }

    public void UpdateElements(float currentValue)
    {
        update(currentValue);
    }

    void updateTextField(float currentValue)
    {
        var newValue = SecondsToString.GetShortString(currentValue);

        // The field bounces only when the formatted string differs, so ticks that leave the text
        // unchanged do not animate.
        if (newValue != cachedValue)
        {
            Util.Bounce(counterField.gameObject);
        }

        cachedValue = newValue;

        counterField.text = cachedValue;
    }

    void updateTextMeshField(float currentValue)
    {
        var newValue = SecondsToString.GetShortString(currentValue);

        if (newValue != meshCounterField.text)
        {
            Util.Bounce(meshCounterField.gameObject);
        }

        cachedValue = newValue;

        meshCounterField.text = cachedValue;
    }
}
