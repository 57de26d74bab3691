/*
 * Full-screen dialogue view, reachable through the static Instance, that shows a localized message
 * in quotes beside a character sprite. Showing it enables click input on the aggregator only after
 * the settings' WindowShowupLockTime, and closing disables input at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageView : FullScreenView
{
    public static MessageView Instance;

    [SerializeField]
    private MessageViewInputAggregator aggregator;

    [Bind]
    private SettingsData _settings;

    public Text Message;

    public Image BoyIMG;

    public Animator BoyAnimator;

    public Animator BubbleAnimator;

    private void Awake()
    {
        Instance = this;
    }

    public void Initialize(string message, Sprite sprite)
    {
        // message is a localization key, and the result is wrapped in quote marks with inner
        // spaces.
        Message.text = "\" " + Localization.GetString(message) + " \"";
        BoyIMG.sprite = sprite;
    }


    public override void Show()
    {
        base.Show();

        EnableInputAggregator(true);
    }

    public override void Close()
    {
        base.Close();

        EnableInputAggregator(false);
    }


    public void DisplayNext()
    {
        BoyAnimator.Play("ShowUp");
        BubbleAnimator.Play("ShowUp");
    }

    public void EnableInputAggregator(bool value)
    {
        if (value)
        {
            // The delay keeps taps made while the window appears from reaching the dialogue.
            StartCoroutine(EnableRoutine());
        }
        else
        {
            aggregator.enabled = false;
        }
    }

    IEnumerator EnableRoutine()
    {
        yield return new WaitForSeconds(_settings.WindowShowupLockTime);
        aggregator.enabled = true;
    }
}
