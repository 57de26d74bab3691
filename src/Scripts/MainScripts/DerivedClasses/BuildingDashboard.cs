/*
 * Runs the timer and progress bar on a building through three states, Processing, Sleep and Wait,
 * which subclasses tick each frame via baseUpdate. Processing fills the bar over
 * building.CollectTime. When it ends, a manual dashboard waits for OnBuildingPressed to pay and
 * restart, while an automated one restarts and pays at once. A building whose currency is Bread
 * spends a third of CollectAmount in Bread per cycle, and it sleeps, listening for Bread changes,
 * while the bank holds too little. Initialize subscribes to global events, Dispose unsubscribes
 * them, and subclasses decide what sendCash pays.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class BuildingDashboard : MonoBehaviour {

    [SerializeField] GameObject IdleFieldGO;
    [SerializeField] GameObject ProcessingFieldGO;
    [SerializeField] GameObject SleepFieldGO;

    [SerializeField] GameObject ProgressBarImg;

    [SerializeField] Animation CurrencyAnim;

    /// <summary>
    /// Seconds gathered in the current state: progress toward CollectTime in Processing, or the
    /// replay timer for the currency animation in Wait.
    /// </summary>
    float currentTime = 0f;
    /// <summary>
    /// Set only through turnAutomation. It decides whether ending Processing waits for a tap or
    /// starts the next cycle at once.
    /// </summary>
    public bool IsAutomated;
    protected Building building;
    [SerializeField] Image ProgressImage;
    [SerializeField] Text RevenueText;
    [SerializeField] Image CurrencyIcon;
    [SerializeField] Image CurrencyBacgIcon;
    [SerializeField] ParticleSystem collectParticles;
    /// <summary>
    /// Serves both as the Wait replay interval in seconds and as the zoom scale in SetOffset.
    /// </summary>
    const float OffsetMultiplier = 1f;

    public float CurrentTime
    {
        get
        {
            return currentTime; }
        set { currentTime=value; }
    }

    bool isEnoughToProcess
    {
        // Needs a third of CollectAmount in Bread: with CollectAmount 90, at least 30 Bread.
        get { return World.CurrentCity.Bank.GetWallet(Currency.Bread).Amount >= building.CollectAmount/3; }
    }

    protected void baseAwake()
    {
        // Replaces the serialized ProgressImage with the Image on ProgressBarImg. It must run
        // before Initialize, because turnAutomation sets this image's colour.
        ProgressImage = ProgressBarImg.gameObject.GetComponent<Image>();
    }

    protected void baseUpdate()
    {
        // Sleep does nothing per frame; a sleeping dashboard wakes only through
        // onParentCurrencyChange.
        switch (this.State)
        {
            case ResourceState.Processing:
                processingState();
                break;
            case ResourceState.Sleep:
                sleepState();
                break;
            case ResourceState.Wait:
                waitState();
                break;
        }
    }

    protected void baseOnEnable()
    {
    }

    protected void baseOnDisable()
    {
    }

    #region State
    public enum ResourceState
    {
        Processing,Sleep,Wait
    }

    ResourceState prevState;
    ResourceState state;

    public ResourceState State
    {
        get { return state; }
        set
        {
            // Same-state assignments are ignored, so the end and start hooks run only on real
            // transitions.
            if (value == state) return;

            prevState = state;
            state = value;

            // The exit hook runs before the entry hook, and it may set State again. For an
            // automated building, Processing to Wait calls StartNewCycle, which sets Processing
            // inside this setter. The entry switch below then reads that newer state, so that
            // state's start hook runs a second time.
            switch (prevState)
            {
                case ResourceState.Processing:
                    onProcessingStateEnded();
                    break;
                case ResourceState.Sleep:
                    onSleepStateEnded();
                    break;
                case ResourceState.Wait:
                    onWaitStateEnded();
                    break;
            }

            switch (state)
            {
                case ResourceState.Processing:
                    onProcessingStateStarted();
                    break;
                case ResourceState.Sleep:
                    onSleepStateStarted();
                    break;
                case ResourceState.Wait:
                    onWaitStateStarted();
                    break;
            }
        }
    }

    void onProcessingStateStarted()
    {
    }
    void onSleepStateStarted()
    {
        // Waking depends on this subscription; onParentCurrencyChange drops it once enough Bread
        // is held.
        Events.CashAmountChanged(Currency.Bread).Subscribe(onParentCurrencyChange);
        DisplaySleep(true);
    }
    void onWaitStateStarted()
    {
    }

    void onProcessingStateEnded()
    {
        // When called from the setter, state is already Wait, so this assignment is ignored. The
        // animation then starts the prompt to collect.
        if (!IsAutomated)
        {
            this.State = ResourceState.Wait;
            CurrencyAnim.Play();
        }
        else
        {
            // The next cycle starts before the payout, and the timer resets last so the new cycle
            // counts from zero.
            StartNewCycle();
            sendCash();
            currentTime = 0f;
        }
    }
    void onSleepStateEnded()
    {
        DisplaySleep(false);
    }
    void onWaitStateEnded()
    {
    }

    

    void onParentCurrencyChange()
    {
        // This moves straight to Processing. Unlike StartNewCycle, it deducts no Bread here.
        if (isEnoughToProcess)
        {
            this.State = ResourceState.Processing;
            Events.CashAmountChanged(Currency.Bread).Unsubscribe(onParentCurrencyChange);
        }
    }

    #endregion

    /// <summary>
    /// building must be stored first, because turnAutomation and StartNewCycle both read it.
    /// </summary>
    public virtual void Initialize(Building building)
    {
        this.building = building;
        turnAutomation(World.CurrentCity.Bank.Automated);
        StartNewCycle();
        Events.LanguageChanged.Subscribe(onLanguageChanged);
        Events.CurrentCityAutomationStarted.Subscribe(turnAutomationOn);
        Events.CurrentCityAutomationExpired.Subscribe(turnAutomationOff);
        Events.OnApplicationFocusIn.Subscribe(onFocusBack);
    }

    Color32 getFillColor(bool isAutomated)
    {
        return isAutomated ? Settings.Data.AutomatedProgressFillColor : Settings.Data.ProgressFillColor;
    }

    void DisplaySleep(bool value)
    {
        if (ProcessingFieldGO == null) return;

        ProcessingFieldGO.SetActive(!value);
        SleepFieldGO.SetActive(value);
    }

    public virtual void Dispose()
    {
        base.GetComponent<PoolObject>().Push();
        
        Events.LanguageChanged.Unsubscribe(onLanguageChanged);
        Events.CurrentCityAutomationStarted.Unsubscribe(turnAutomationOn);
        Events.CurrentCityAutomationExpired.Unsubscribe(turnAutomationOff);
        Events.OnApplicationFocusIn.Unsubscribe(onFocusBack);
    }

    void onFocusBack(object[] parameters)
    {
        // parameters[0] must be the TimeSpan spent away. Automated: the time wraps into the cycle,
        // so with CollectTime 60, currentTime 20 and 130 s away, the result is 150 % 60 = 30.
        // Manual: the whole time is added, so a Processing dashboard passes CollectTime and enters
        // Wait on the next frame.
        TimeSpan awayTime = (TimeSpan)parameters[0];
        if (IsAutomated)
        {
            currentTime = ((float)awayTime.TotalSeconds + currentTime) % building.CollectTime;
        }
        else
        {
            currentTime += (float)awayTime.TotalSeconds;
        }
    }

    void onLanguageChanged()
    {
        UpdateFields();
    }

    public virtual void SetCurrency(Currency cur)
    {
        this.CurrencyIcon.sprite = Specialization.SpecByCurrency[cur].CurrencyOnBuildingSprite;
        this.CurrencyBacgIcon.sprite = Specialization.SpecByCurrency[cur].CurrencyOnBuildingBackSprite;
    }

    void waitState()
    {
        // While waiting, the currency animation replays every OffsetMultiplier (1) seconds until
        // the building is pressed.
        currentTime += Time.deltaTime;

        if (currentTime > OffsetMultiplier)
        {
            CurrencyAnim.Play();
            currentTime = 0f;
        }
    }

    void sleepState()
    {
    }

    void processingState()
    {
        // Time is added until CollectTime is reached, then the state switches to Wait. The bar
        // shows the ratio, such as 15 / 60 = 0.25.
        if (currentTime < building.CollectTime)
        {
            currentTime += Time.deltaTime;
        }
        else this.State=ResourceState.Wait;

        ProgressImage.fillAmount = (currentTime / building.CollectTime);
    }

    void turnAutomationOn()
    {
        turnAutomation(true);
    }
    void turnAutomationOff()
    {
        turnAutomation(false);
    }

    void turnAutomation(bool value)
    {
        IsAutomated = value;

        // Turning on forces Processing. Turning off leaves the state alone, so a running cycle
        // finishes and then waits.
        if (value)
        {
            this.State = BuildingDashboard.ResourceState.Processing;
        }

        ProgressImage.color = getFillColor(value);
    }

    protected virtual void sendCash()
    {
        //empty
    }

    public void OnBuildingPressed()
    {
        // This works in any state. It resets the timer, pays through sendCash, then StartNewCycle
        // charges Bread for Bread buildings and enters Processing or Sleep.
        currentTime = 0f;

        CurrencyAnim.Stop();
        CurrencyAnim.Play();

        sendCash();

        building.JumpUp();
        SoundController.Instance.OnResourceCollected();
        collectParticles.Play(true);

        StartNewCycle();
    }

    void StartNewCycle()
    {
        if (building.Currency == Currency.Bread)
        {
            if (isEnoughToProcess)
            {
                EconomyController.Instance.Change(-building.CollectAmount/3, Currency.Bread);
                this.State = BuildingDashboard.ResourceState.Processing;
            }
            else
            {
                this.State = BuildingDashboard.ResourceState.Sleep;
            }
        }
        else
        {
            this.State = BuildingDashboard.ResourceState.Processing;
        }
    }

    public void UpdateFields()
    {
        RevenueText.text = "+" + BigNumber.Get(building.CollectAmount);
    }

    public void Activate(bool value)
    {
        IdleFieldGO.SetActive(value);
    }
    
    public void Refresh()
    {
        if (isActiveAndEnabled)
        {
            // The coroutine starts only on an active, enabled object; otherwise the call does
            // nothing.
            StartCoroutine(refresh());
        }
    }

    IEnumerator refresh()
    {
        // Hides the revenue text until the end of the frame, then shows it again.
        displayTexts(false);
        yield return new WaitForEndOfFrame();
        displayTexts(true);
    }

    void displayTexts( bool value)
    {
        RevenueText.gameObject.SetActive(value);       
    }

    public void SetSize(bool mayZoomToCamera)
    {
        if (mayZoomToCamera)
        {
            // The scale grows with zoom: a zoom factor of 0.5 gives a scale of 1.5.
            IdleFieldGO.transform.localScale = Vector3.one + Vector3.one * CameraController.Instance.CurrentZoomFactor;
        }
        else IdleFieldGO.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// calculate optimized position for building dash
    /// </summary>
    public void SetOffset(bool value)
    {
        Transform tr = IdleFieldGO.transform;

        if (value)
        {
            // The field is placed at the build controller's current grid position, moved back
            // along its own right and up axes by 1 + zoom: zoom 0.5 gives 1.5 × (right + up).
            Vector3Int pos = SP.Get<BuildController>().currentPos;
            float zoomFactor = CameraController.Instance.CurrentZoomFactor * OffsetMultiplier;
            Vector3 offset = tr.right + tr.up + (tr.right + tr.up) * zoomFactor;
            tr.position = pos - offset;
        }
        else  tr.localPosition = Vector3.zero;
    }

}
