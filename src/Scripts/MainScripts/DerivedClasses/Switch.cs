/*
 * A toggle that flips on each pointer click, raises OnClick with the new value, and tints its
 * images with the active or inactive colour. The images come from the serialized list or, when
 * that is empty, from this object and its children, inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Simple non-animated switch
/// </summary>
[DisallowMultipleComponent()]
[SelectionBase]
[ExecuteInEditMode] // execute in editor for the initial color setup
public class Switch : UIBehaviour, IPointerClickHandler
{
    public class SwitchClickEvent<T> : UnityEvent<T> { }

    [SerializeField] Image[] _images;

    [SerializeField] bool _isOn;

    [SerializeField] Color ActiveColor = Color.white;
    [SerializeField] Color InactiveColor = Color.grey;

    /// <summary>
    /// Nothing in this class changes this field, so lookups always include children.
    /// </summary>
    bool colorizeChilds = true;

    #region code

    Image[] images
    {
        get
        {
            // An empty list is filled once by lookup and kept in _images.
            if (_images == null || _images.Length == 0)
            {
                _images = GetImages();
            }
            return _images;
        }
    }

    Image[] GetImages()
    {        
        Image[] images;
        if (colorizeChilds)
        {
            images = GetComponentsInChildren<Image>(true);
        }
        else
        {
            images = GetComponents<Image>();
        }
        return images;
    }

    public bool isOn
    {
        get { return _isOn; }
        set
        {
            // Setting isOn recolours but raises no OnClick; only a click raises it.
            _isOn = value;
            SetColor();
        }
    }

    public SwitchClickEvent<bool> OnClick = new SwitchClickEvent<bool>();

    #endregion

    public void OnPointerClick(PointerEventData eventData)
    {
        // invert state
        _isOn = !_isOn;

        // raise click event
        if (OnClick != null)
            OnClick.Invoke(_isOn);

        SetColor();
    }

    private void SetColor()
    {
        // get color
        Color color = _isOn ? ActiveColor : InactiveColor;

        // set colors
        foreach (var img in images)
        {
            // Every image gets the same colour, replacing any colour set on it before.
            img.color = color;
        }
    }
}
