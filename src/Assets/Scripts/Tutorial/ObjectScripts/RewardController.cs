/*
 * Grants rewards with an animation. For the TutorialGoal placement, each cash is added to the
 * current city's bank at once through ChangeInvisible. A coroutine then sends particles from the
 * goal field to that currency's dashboard and raises the shown value step by step from the
 * pre-reward amount. Other placements do nothing. Only the coroutine for the last cash gets
 * onComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Singleton;
using UnityEngine;

public class RewardController : Singleton<RewardController>
{
	[SerializeField]
	float awaitTime;

	[SerializeField]
	GameObject goalField;

    [Bind]
    IngameController _ingameController;

    [SerializeField]
    RewardView view;

    public void GiveReward(List<Cash> cashes, RewardPlacement placement, System.Action onComplete = null)
    {
        
        switch (placement)
        {
            case RewardPlacement.TutorialGoal:
                giveGoalReward(cashes, placement, onComplete);
                break;
            case RewardPlacement.RewardedVideo:
                break;
            default:
                break;
        }
    }

    private void giveGoalReward(List<Cash> cashes, RewardPlacement placement, Action onComplete)
    {
        foreach (var cash in cashes)
        {
            // The wallet amount is read before the change so the dashboard can count up from it.
            long beforeAmount = World.CurrentCity.Bank.GetWallet(cash.Currency).Amount;
            EconomyController.Instance.ChangeInvisible(cash.Amount, cash.Currency, World.CurrentCity);
            var dashboard = _ingameController.GetCash(cash.Currency).GetCashView();
            var from = goalField.transform;
            Action last = null;
            // The index test picks the final entry of the list, so the callback runs after the
            // last animation.
            if(cashes.IndexOf(cash) == cashes.Count - 1 && onComplete != null)
            {
                last = onComplete;
            }
            StartCoroutine(giveResourceRewardIE(view.PieceCount, cash, beforeAmount, from, dashboard, last));
        }
    }

    /// <summary>
    /// view.PieceCount must be above zero for the division. For example, 100 in 3 pieces gives 33
    /// with remainder 1. The shown amounts are before+34, then before+67, then before+100, because
    /// the last step adds the remainder.
    /// </summary>
    IEnumerator giveResourceRewardIE(int count, Cash cash, long beforeAmount, Transform from, CashView dashboard, Action onComplete)
    {
        long pieceAmount = cash.Amount / count;
        long pieceRemainder = cash.Amount % count;

        Currency currency = cash.Currency;
        while (count > 0)
        {

            view.SpawnParticle(currency, from, dashboard.transform);
            yield return new WaitForSeconds(awaitTime);
            if (count == 1)
                pieceAmount += pieceRemainder;
            count--;
            Debug.Log("set sashoboard value as" + (beforeAmount + (cash.Amount - pieceAmount * count)));
            dashboard.UpdateField(beforeAmount + (cash.Amount - pieceAmount * count));
            // Only the coroutine holding onComplete waits FlowDuration, then calls it and disposes
            // the view.
            if(count == 0 && onComplete != null)
            {
                yield return new WaitForSeconds(view.FlowDuration);
                onComplete();
                view.Dispose();

            }
        }

    }
}
