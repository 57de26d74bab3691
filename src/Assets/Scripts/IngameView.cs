/*
 * View that shows or hides itself by toggling its GameObject.
 */
using UnityEngine;

public class IngameView : View
{
    public GameObject GlobalMapBtn;

    public override void Display(bool value)
    {
        gameObject.SetActive(value);
    }
}
