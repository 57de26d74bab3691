/*
 * Shows or hides the processing overlay by toggling its root object.
 */
using UnityEngine;

public class ProcessingView : MonoBehaviour
{
    [SerializeField]
    GameObject ProcessingRootGO;

    public void Display(bool value)
    {
        ProcessingRootGO.SetActive(value);
    }
}
