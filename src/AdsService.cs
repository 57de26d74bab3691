/*
 * Shows a rewarded video ad and runs the reward callback when the player watches it to the end. If
 * settings disallow ads, the reward is given at once with no ad. When offline, a connection
 * failure is reported instead. Otherwise the ad SDK is initialized if needed, and a coroutine
 * waits for the placement to be ready, up to a configured time. While the ad shows, the game state
 * is external activity, until onVideoResult restores the previous state and publishes success or
 * failure events.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public static class AdsService
{
    private const string RewardedPlacementId = "rewardedVideo";

    public static void ShowRewardedVideo(AdPlacement placement, Action onRewarded)
    {
        if (!Settings.Data.MayShowAds)
        {
            onRewarded();
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Events.RequestFailedDueConnectionTrouble.Publish();
            return;
        }

        if (!Advertisement.isInitialized)
            Advertisement.Initialize(Settings.Data.ServicesLinks.UnityAdsGameId, Debug.isDebugBuild);

        Events.ProcessingStarted.Publish();
        CoroutineUtils.Start(showWhenReady(placement, onRewarded));
    }

    private static IEnumerator showWhenReady(AdPlacement placement, Action onRewarded)
    {
        float waitTime = 0f;
        while (!Advertisement.IsReady(RewardedPlacementId))
        {
            // waitTime adds up frame deltas, so with MaxVideoWaitTime 10 the wait ends after about
            // ten seconds of frames.
            if (waitTime >= Settings.Data.MaxVideoWaitTime)
            {
                Events.ProcessingEnded.Publish();
                // The timeout event carries a retry action. It closes the current window and
                // starts the whole flow again with the same placement and callback.
                Events.RequestTimeIsOut.Publish(new Action(() =>
                {
                    UiController.Instance.CloseCurrentWindow();
                    ShowRewardedVideo(placement, onRewarded);
                }));
                yield break;
            }
            waitTime += Time.deltaTime;
            yield return null;
        }

        StateController.CurrentState = State.externalActivity;
        Events.VideoStarted.Publish(placement);
        Advertisement.Show(RewardedPlacementId, new ShowOptions
        {
            resultCallback = result => onVideoResult(result, placement, onRewarded)
        });
    }

    private static void onVideoResult(ShowResult result, AdPlacement placement, Action onRewarded)
    {
        // Runs for every result, so state and the processing indicator are restored before any
        // reward or failure events.
        StateController.SetPrevState();
        Events.ProcessingEnded.Publish();

        if (result == ShowResult.Finished)
        {
            Events.VideoWatched.Publish(placement);
            onRewarded();
            Events.RewardGiven.Publish(placement);
        }
        else
        {
            Events.VideoFailed.Publish(placement);
            // A skipped video publishes only VideoFailed; the provider-trouble event is added only
            // for Failed.
            if (result == ShowResult.Failed)
                Events.RequestFailedDueAdProviderTroubles.Publish();
        }
    }
}
