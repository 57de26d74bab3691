/*
 * Shows a character hint when the player keeps collecting one currency without building. Enabling
 * subscribes to CollectCurrencyStepStarted, and that step records the currency and the current
 * block count, then listens to that currency's cash changes. Every few counted changes a hint is
 * shown. Once the block count has grown enough, PlaceNewBlocks is stored as learned and the cash
 * listener is dropped.
 */
using UnityEngine;
using System;

public class HintController : Singleton.Singleton<HintController>
{
    #region Fields	

    public Currency currency;
    public int startBlocksCount;
    public int Skips;
    public float iteration;

    [SerializeField] private CharSpeech character;

    private bool isInitialized;
    private bool isEnabled;
    #endregion

    #region Functions	

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            // Enabling is ignored once PlaceNewBlocks is among the learned hints, leaving
            // isEnabled unchanged. Disabling always runs Dispose.
            if (value && ProgressController.PlayerData.LearnedHints.Contains(HintType.PlaceNewBlocks))

                return;

            isEnabled = value;

            if (value)
            {
                initialize();
            }
            else
            {
                Dispose();
            }
        }
    }

    private void initialize()
    {
        // Stops a second subscription when the controller is enabled repeatedly.
        if (isInitialized)
        {
            return;
        }

        Events.CollectCurrencyStepStarted.Subscribe(onCollectCurrencyStepStarted);
        isInitialized = true;
    }

    private void onCollectCurrencyStepStarted(object[] parameters)
    {
        currency = (Currency)parameters[0];

        // Skips is not reset here, so a count left from an earlier step carries over.
        iteration = 1;
        startBlocksCount = BuildController.BlocksCount;

        Events.CashAmountChanged(currency).Subscribe(onCashAmountChanged);
        Events.TutorialStepCompleted.Subscribe(onTutorialStepSucceed);
    }

    private void onTutorialStepSucceed(object[] obj)
    {
        Events.TutorialStepCompleted.Unsubscribe(onTutorialStepSucceed);
        Events.CashAmountChanged(currency).Unsubscribe(onCashAmountChanged);
    }

    private void onCashAmountChanged()
    {
        // Cash changes are not counted while the current city's bank is automated.
        if (World.CurrentCity.Bank.Automated)
        {
            return;
        }

        Skips++;

        // With SkipsToWarn 5, the first hint comes on the 6th counted change (6 > 5*1). Skips then
        // restarts and iteration 2 needs 11 more.
        if (Skips > Settings.Data.SkipsToWarn * iteration)
        {
            Skips = 0;
            iteration++;

            if (!isHintLearned())
            {
                character.DisplayHint("Character.Speach.Hint.1.Text");
            }
        }

        if (isHintLearned())
        {
            ProgressController.PlayerData.LearnedHints.Add(HintType.PlaceNewBlocks);
            Events.CashAmountChanged(currency).Unsubscribe(onCashAmountChanged);
        }
    }

    private bool isHintLearned()
    {
        // With MinBlocksToWarn 3, the hint counts as learned at the 4th block built since the step
        // began.
        return BuildController.BlocksCount - startBlocksCount > Settings.Data.MinBlocksToWarn;
    }

    private void Dispose()
    {
        Events.CollectCurrencyStepStarted.Unsubscribe(onCollectCurrencyStepStarted);
        Events.TutorialStepCompleted.Unsubscribe(onTutorialStepSucceed);
        Events.CashAmountChanged(currency).Unsubscribe(onCashAmountChanged);
        isInitialized = false;
    }

    private void OnDestroy()
    {
        Dispose();
    }

    #endregion
}
