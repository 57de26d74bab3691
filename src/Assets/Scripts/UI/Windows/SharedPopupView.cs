/*
 * Fills and shows a popup from a SharedPopupModel: the title, one of two buttons, optional upper
 * and lower texts, optional extra content and the close cross. Initialize only activates parts.
 * Close deactivates all of them and removes the button listeners, so the same instance can be
 * filled again by the next model.
 */
using UnityEngine;
using UnityEngine.UI;

public class SharedPopupView : PopupView
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text upperContentText;
    [SerializeField]
    private Text lowerContentText;
    [SerializeField]
    private Transform contentTransform;
    [SerializeField]
    private Button defButton;
    [SerializeField]
    private Button rewardButton;

    private Button currentButton;
    private SharedPopupModel model;

    public void Initialize(SharedPopupModel model)
    {
        BaseSetup();

        this.model = model;

        title.text = Localization.GetString(model.TitleText);

        // IsDefault picks defButton, otherwise rewardButton; only the chosen button is activated
        // here.
        if (model.Button.IsDefault)
            currentButton = defButton;
        else
            currentButton = rewardButton;

        currentButton.gameObject.SetActive(true);
        currentButton.GetComponentInChildren<Text>(true).text = Localization.GetString(model.Button.Text);
        // The listener captures the model passed in. Close removes it, so a reused view doesn't
        // invoke earlier callbacks.
        currentButton.onClick.AddListener(() =>
        {
            model.Button.Callback.Invoke();
        });

        if (model.UpperContentText != null)
        {
            upperContentText.text = Localization.GetString(model.UpperContentText);
            upperContentText.gameObject.SetActive(true);
        }

        if (model.LowerContentText != null)
        {
            lowerContentText.text = Localization.GetString(model.LowerContentText);
            lowerContentText.gameObject.SetActive(true);
        }

        if (model.ContentTransform != null)
        {
            contentTransform.gameObject.SetActive(true);
            // The caller's transform is moved under the popup's content holder. Close hides the
            // holder but does not move that transform back.
            model.ContentTransform.SetParent(contentTransform);
        }

        IsCrossHidden = !model.CrossVisible;
    }

    public override void Close()
    {
        GameObject[] gameObjects = new[] { defButton.gameObject, rewardButton.gameObject, upperContentText.gameObject, lowerContentText.gameObject, contentTransform.gameObject };

        foreach (var g in gameObjects)
            g.SetActive(false);

        base.Close();
        defButton.onClick.RemoveAllListeners();
        rewardButton.onClick.RemoveAllListeners();
    }

    public override void Show()
    {
        base.Show();
        // Moving this popup to the last sibling draws it above the other popups under the same
        // parent.
        this.transform.SetAsLastSibling();
    }
}
