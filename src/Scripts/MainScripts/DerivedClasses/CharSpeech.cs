/*
 * Shows the character with a speech bubble whose text comes from localization keys. Every message
 * goes through InterruptAndPlay, which stops the running bubble coroutine, restarts the character
 * container and its Enter trigger, and starts ShowBubble, which hides the container after three
 * real-time seconds and the exit clip. Build denials arrive through BlockForbidden, subscribed in
 * Start and dropped in OnDestroy, and show a sad face. Hints show a happy face. Denials and
 * high-point messages are skipped while the game state is ui or none.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using System;

public class CharSpeech : MonoBehaviour {

    public static CharSpeech Instance;
    const int AccessableTutorialStepsCount = 10;
    public GameObject TextGO;
    public GameObject SpeechBubbleGO;
    Text SpeechBText;
    public GameObject BubbleMaskGO;
    public GameObject CharacterContainerGO;
    public Animator CharacterContainerAnimator;
    public CharFace Face;
    /// <summary>
    /// The last value from getUniqueRandomInt. It is shared by high-point and money messages, so
    /// neither picks the previous number.
    /// </summary>
    private int lastRndIndex;
    /// <summary>
    /// Flips on each second-floor denial to alternate messages 1 and 2. It starts false, so message
    /// 2 shows first.
    /// </summary>
    private bool mayShowFirst;

    Coroutine showBubble;

    void Awake()
    {
        Instance = this;
        SpeechBText = TextGO.GetComponent<Text>();
        this.CharacterContainerAnimator.enabled = true;
    }

    void Start()
    {
        // Takes the face Animator from the face object, replacing any assigned value.
        // CharFace.Awake must already have set Instance.
        CharFace.Instance.Anim = CharFace.Instance.GetComponent<Animator>();
        Events.BlockForbidden.Subscribe(onBlockForbidden);
    }

    public void DisplayCharContainer( bool value)
    {
        CharacterContainerGO.SetActive(value);
        if (CharFace.Instance.Anim == null) CharFace.Instance.Anim = CharFace.Instance.GetComponent<Animator>();
    }

    void onNewHighPointReached()
    {
        if (!isAccessable()) return;
        InterruptAndPlay();

        // The integer Random.Range excludes max, so the values are 1 to 3 and each has a case.
        switch (getUniqueRandomInt(1, 4))
        {
            case 1:
                SpeechBText.text = Localization.GetString("Character.Speach.NewHighPoint.1.Text");
                break;
            case 2:
                SpeechBText.text = Localization.GetString("Character.Speach.NewHighPoint.2.Text");
                break;
            case 3:
                SpeechBText.text = Localization.GetString("Character.Speach.NewHighPoint.3.Text");
                break;
        }
    }
    void InterruptAndPlay()
    {
        CoroutineUtils.Reset(showBubble);

        // Turning the container off and on restarts it even mid-bubble, so Enter replays from the
        // start.
        if (CharacterContainerGO.activeSelf)  CharacterContainerGO.SetActive(false);

        CharacterContainerGO.SetActive(true);
        this.CharacterContainerAnimator.SetTrigger("Enter");

        // The coroutine is kept so the next message can reset it.
        showBubble = CoroutineUtils.Start(ShowBubble());
    }

    private int getUniqueRandomInt(int min, int max)
    {
        int result = UnityEngine.Random.Range(min, max);

        // Redraws until the value differs from the last one. The range must allow at least two
        // values, or a range holding only lastRndIndex never ends.
        while (result == this.lastRndIndex)
        {
            result = UnityEngine.Random.Range(min, max);
        }

        this.lastRndIndex = result;
        return result;
    }

    void onBlockForbidden(params object[] parameters)
    {
        if (!isAccessable()) return;

        // parameters[0] must be a Build.DenyReasons value.
        Build.DenyReasons reason = (Build.DenyReasons)parameters[0];
        string localizationQuery;

        bool successfull = true;

        switch (reason)
        {
            case (Build.DenyReasons.RunOutOfMoney):
                int value = getUniqueRandomInt(1, 4);
                localizationQuery = String.Format("Character.Speach.NotEnoughMoney.{0}.Text", value);
                break;
            case (Build.DenyReasons.TooClosetoAnotherBuilding):
                localizationQuery = "Character.Speach.CannotBuild.MarketPlace.Text";
                break;
            case (Build.DenyReasons.TutorialStepSecondFloor):
                int mSValue = mayShowFirst ? 1 : 2;
                mayShowFirst = !mayShowFirst;
                localizationQuery = String.Format("Character.Speach.CannotBuild.FirstFloorDenied.{0}.Text", mSValue);
                break;
            default:
                // Other reasons show nothing; the placeholder key is never looked up.
                successfull = false;
                localizationQuery = "...";
                break;
        }

        if (successfull)
        {
            InterruptAndPlay();
            SpeechBText.text = Localization.GetString(localizationQuery);
            Face.SetSad();
        }
    }

    public void DisplayHint( string hintText)
    {
        InterruptAndPlay();
        SpeechBText.text = Localization.GetString(hintText);
        Face.SetHappy();
    }

    public void OnTutorialScreenMessageStarted(string text ,OnScreenMessageController instance)
    {
        InterruptAndPlay();
        SpeechBText.text = Localization.GetString(text);
        CharFace.Instance.Anim.SetTrigger("happy");
        // The step ends at once, while the bubble is still showing.
        instance.EndStep();
    }

    private void OnDestroy()
    {
        Events.BlockForbidden.Unsubscribe(onBlockForbidden);
    }

    IEnumerator ShowBubble()
    {
        CharacterContainerGO.SetActive(true);
        BubbleMaskGO.SetActive(true);
        yield return new WaitForSecondsRealtime(3f);
        CharacterContainerAnimator.Play("SpeechBubbleExit");
        yield return new WaitForSecondsRealtime(CharacterContainerAnimator.GetCurrentAnimatorClipInfo(0).Length);
        CharacterContainerGO.SetActive(false);
    }

    bool isAccessable()
    {
        // Messages are allowed in every state except ui and none.
        return StateController.CurrentState == State.ui || StateController.CurrentState == State.none ? false : true;
    }
}
