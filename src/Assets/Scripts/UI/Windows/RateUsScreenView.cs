/*
 * Binds the rate and feedback buttons to the controller's handlers at Start, which needs
 * RateUsScreenController.Instance to have been set already by the controller's Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsScreenView : PopupView
{
    [SerializeField]
    Button RateUsButton;

    [SerializeField]
    Button FeedBackButton;

    private void Start()
    {
        RateUsButton.onClick.AddListener(RateUsScreenController.Instance.OnRateButtonClick);
        FeedBackButton.onClick.AddListener(RateUsScreenController.Instance.OnFeedbackButtonClick);
    }
}
