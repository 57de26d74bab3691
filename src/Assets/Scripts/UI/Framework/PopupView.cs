/*
 * Popup window view. Its close cross is wired to UiController.CloseCurrentWindow on first show.
 * Callers can also hide the cross and fetch BaseBehavior components from the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupView : WindowView
{
    [SerializeField] private Button crossButton;

    private bool isSetUp;

    public bool IsCrossHidden { set { crossButton.gameObject.SetActive(!value); } }

    public GameObject CrossButtonGO { get { return crossButton.gameObject; } }

    protected void BaseSetup()
    {
        // The flag keeps later Show calls from adding the close listener again.
        if (isSetUp) return;
        crossButton.onClick.AddListener(UiController.Instance.CloseCurrentWindow);
        isSetUp = true;
    }

    public override void Show()
    {
        BaseSetup();
        base.Show();
    }

    public T GetBehavior<T>() where T : BaseBehavior
    {
        return GetComponent<T>();
    }
}
