/*
 * Shows a generic popup built from a SharedPopupModel passed as the first initial parameter. On
 * first access to View, the view is created from a template under the SharedPopups child of the
 * popups root. That child is looked up once and cached for all instances.
 */
using UnityEngine;

public class SharedPopupController : WindowController
{
    [SerializeField]
    private GameObject sharedPopupTemplate;

    private static Transform sharedPopupRoot;
    #region Get
    private static Transform SharedPopupRoot
    {
        get
        {
            if (sharedPopupRoot == null)
                sharedPopupRoot = UiController.Instance.PopupsRoot.Find("SharedPopups");
            return sharedPopupRoot;
        }
    }

    public override WindowView View
    {
        get
        {
            if (view == null)
                view = Instantiate(sharedPopupTemplate, SharedPopupRoot).GetComponent<SharedPopupView>();
            return view;
        }
    }
    #endregion

    public override void Invoke()
    {
        SharedPopupModel model = InitialParameters[0] as SharedPopupModel;
        (View as SharedPopupView).Initialize(model);

        base.Invoke();
    }
}
