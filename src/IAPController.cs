/*
 * Connects the game to Unity IAP. Start builds a configuration with every product from IAPModel
 * and starts initialization, and each failure schedules another try three seconds later. Once the
 * store is ready, premium subscriptions with no receipt are revoked and queued
 * IStoreExternalListner objects are notified. Buy either grants the product at once, when IAPs are
 * disabled in settings, or starts a store purchase whose outcome arrives in ProcessPurchase or
 * OnPurchaseFailed. Granting goes through ActivateProduct, which sets automation or premium
 * bonuses in PlayerData and shows the completion window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPController : MonoBehaviour, IStoreListener
{
    [Bind] private IAPModel model;
    [Bind] private SettingsData settings;
    [Bind] private WorldController _world;
    [Bind] private AutomationTimerView _ingameTimerView;

    private PlayerData playerData => ProgressController.PlayerData;

    /// <summary>
    /// Seconds ReInit waits before it calls Initialize again.
    /// </summary>
    private const float ReinitDelay = 3f;

    /// <summary>
    /// Listeners that subscribed before the store was ready; OnInitialized calls each of them and
    /// the list is kept.
    /// </summary>
    private List<IStoreExternalListner> externalListners;
    private SubscriptionManager SubscriptionManager;
    private IStoreController storeController;
    private IExtensionProvider storeExtensionProvider;
    private IAppleExtensions appleExtensions;
    private ConfigurationBuilder builder;

    public void RestorePurchases()
    {
    }
 
    public void Buy(IAPnames name)
    {
        // With IAPs disabled, the product is granted immediately, with no store call, no events
        // and no connectivity check.
        if (!settings.IAPSEnabled)
        {
            ActivateProduct(name);
            return;
        }

        Events.IAPS.Proceeded.Publish(name);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UiController.ShowWindow(WindowName.NoInternetConnection);
            Events.IAPS.Failed.Publish(name, "NoConnection");
            return;
        }

        if (IsInitialized())
        {
            Product product = storeController.products.WithID(model.GetProduct(name).ProductId);


            // A missing or unavailable product only logs; no window is shown and no Failed event
            // is published.
            if (product != null && product.availableToPurchase)
            {
                // ProcessingStarted is matched by ProcessingEnded in ProcessPurchase and in
                // OnPurchaseFailed.
                Events.ProcessingStarted.Publish();
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            UiController.ShowWindow(WindowName.SomethingWentWrong);
        }
    }

    public string GetLocalizedPrice(IAPnames name)
    {
        // Until the store controller exists, the localized "Common.Buy" label is returned instead
        // of a price.
        if (storeController != null)
            return storeController.products.WithStoreSpecificID(model.GetProduct(name).ProductId).metadata
                .localizedPriceString;
        else
            return Localization.GetString("Common.Buy");
    }

    public void Subscribe(IStoreExternalListner listner)
    {
        // After initialization the listener is called at once and not stored; before it, the
        // listener is queued, and duplicates are skipped.
        if (IsInitialized())
        {
            listner.OnInitialized();
            return;
        }

        if (externalListners == null)
            externalListners = new List<IStoreExternalListner>();
        if (!externalListners.Contains(listner))
            externalListners.Add(listner);
    }

    private void Start()
    {
        // The builder is kept in a field so that each ReInit retry reuses it.
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        Initialize();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // IsInitialized returns true only once both references are set; subscriptions are checked
        // before listeners are told the store is ready.
        storeController = controller;
        storeExtensionProvider = extensions;
        appleExtensions = extensions.GetExtension<IAppleExtensions>();
        CheckSubscriptions();
        if (externalListners == null) return;
        foreach (var listner in externalListners)
        {
            listner.OnInitialized();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Each failure schedules one more attempt, with no limit on the number of attempts.
        StartCoroutine(ReInit());
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Events.ProcessingEnded.Publish();
        IAPproduct product = model.GetProduct(i.definition.id);

        // User cancellations skip the error window but are still published as Failed, with the
        // reason name.
        if (p != PurchaseFailureReason.UserCancelled)
            UiController.ShowWindow(WindowName.SomethingWentWrong);
        Events.IAPS.Failed.Publish(product.Name, p.ToString());
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Events.ProcessingEnded.Publish();
        IAPproduct product = model.GetProduct(e.purchasedProduct.definition.id);
        // Complete tells Unity IAP the purchase is fully processed once the bonus is granted. An
        // ID not in IAPModel gives the Undefined product, which matches no bonus case but still
        // shows the completion window.
        ActivateProduct(product.Name);

        Events.IAPS.Bought.Publish(product.Name);

        return PurchaseProcessingResult.Complete;
    }

    public bool IsInitialized()
    {
        return storeController != null && storeExtensionProvider != null;
    }

    private void Initialize()
    {
        if (IsInitialized() == true) return;

        foreach (var p in model.GetProducts())
        {
            builder.AddProduct(p.ProductId, p.ProductType);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private IEnumerator ReInit()
    {
        yield return new WaitForSeconds(ReinitDelay);
        Initialize();
    }

    private void ActivateProduct(IAPnames name)
    {
        // Only these two names change bonuses; any other name, including Undefined, just shows the
        // completion window.
        switch (name)
        {
            case IAPnames.InfinityAutomation:
                EnableAutomation(true);
                break;
            case IAPnames.SubscriptionPremium:
                EnablePremiumSubscription(true);
                break;
        }

        UiController.ShowWindow(WindowName.IAPCompleted);
    }

    private void CheckSubscriptions()
    {
        // Example: SubscriptionPremium is in PurchasedIAPs but its store product has no receipt,
        // so EnablePremiumSubscription(false) turns off automation and the caravan boost and
        // removes it from PurchasedIAPs.
        foreach (var i in storeController.products.all)
        {
            if (i.definition.type == ProductType.Subscription)
            {
                if (i.definition != null)
                {
                    Deb.Log("item reciept is: " + i.receipt);
                    if (i.receipt == null)
                    {
                        IAPproduct product = model.GetProduct(i.definition.storeSpecificId);
                        // Subscriptions never recorded as bought are skipped, so revoking applies
                        // only to a premium the player holds.
                        if (playerData.PurchasedIAPs.Contains(product.Name) == false) continue;
                        switch (product.Name)
                        {
                            case IAPnames.SubscriptionPremium:
                            {
                                EnablePremiumSubscription(false); // Diactivate if subscription expire
                            }
                                break;
                        }
                    }
                }
            }
        }
    }

    private void EnablePremiumSubscription(bool value)
    {
        // Premium bundles infinite automation with the transfer boost. PurchasedIAPs records
        // whether premium is active, and CheckSubscriptions and SubscriptionController read it.
        EnableAutomation(value);
        EnableCaravanBoost(value);
        if (value)
            playerData.PurchasedIAPs.Add(IAPnames.SubscriptionPremium);
        else
            playerData.PurchasedIAPs.Remove(IAPnames.SubscriptionPremium);
    }

    private void EnableAutomation(bool value)
    {
        playerData.PlayerBonuses.IsAutomated = value;
        if (value)
        {
            Events.AutomationInfinityApplied.Publish();
            Events.CurrentCityAutomationStarted.Publish();

            // Enabling cancels the current city's running timed automation and closes its window,
            // because the infinite bonus replaces it.
            _world.CurrentCity.Bank.Automation.Cancel();
            UiController.Instance.CloseWindow(WindowName.Automation);
            _ingameTimerView.Display(false); //hide timer when infinitiy automation is enabled
        }
        else
        {
            Events.CurrentCityAutomationExpired.Publish();
            _ingameTimerView.SetState(false); // set 0 timer when infinitiy automation is disabled
        }
    }

    private void EnableCaravanBoost(bool value)
    {
        playerData.PlayerBonuses.TransferBooseted = value;
    }
}
