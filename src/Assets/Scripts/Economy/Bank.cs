/*
 * Per-city bank for serialized currency wallets. Initialize has to run before GetWallet,
 * ContainsWallet or the Soft and Hard properties, because it builds the currency lookup and the
 * two cached indices. Automation is either the bank's own flag or a player-wide bonus, and
 * CurrentAutomationTime tracks how long the bank's own automation still has to run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Bank
{
    public Wallet[] Wallets;
    private int softIndex, hardIndex;


    private Dictionary<Currency, Wallet> internalDict;

    [SerializeField]
    private bool IsAutomated;
    public float CurrentAutomationTime;

    [NonSerialized]
    public float AwayTimeDumped;
    public long LastDailyDoubleDate;

    public Wallet GetWallet(Currency curr)
    {
        Wallet wallet;
        if (internalDict.TryGetValue(curr, out wallet))
        {
            return wallet;
        }
        else
        {
            throw new Exception("No Wallet found with " + curr + " Currency ");
        }
    }

    public bool ContainsWallet(Currency curr)
    {
        return internalDict.ContainsKey(curr);
    }

    public long SoftAmount
    {
        // softIndex stays at its default of 0 if no Soft wallet exists.
        get { return Wallets[softIndex].Amount; }
        set { Wallets[softIndex].Amount = value; }
    }

    public long HardAmount
    {
        get { return Wallets[hardIndex].Amount; }
        set { Wallets[hardIndex].Amount = value; }
    }

    public bool Automated
    {
        get
        {
            // The player bonus counts as automation even when the bank's own flag is off.
            return IsAutomated || ProgressController.PlayerData.PlayerBonuses.IsAutomated;
        }
        set
        {
            IsAutomated = value;
            // Turning off the bank's own automation also clears its remaining time.
            if (!value)
                CurrentAutomationTime = 0;
        }
    }

    public bool AutomatedSelf
    {
        get
        {
            return IsAutomated;
        }
    }

    public void Initialize()
    {
        CacheDict();
    }

    public void CacheDict()
    {
        internalDict = new Dictionary<Currency, Wallet>();
        for (var i = 0; i < Wallets.Length; i++)
        {
            foreach (Currency currEnum in Enum.GetValues(typeof(Currency)))
            {
                if (Wallets[i].Currency == currEnum)
                {
                    if (currEnum == Currency.Soft)
                        softIndex = i;
                    if (currEnum == Currency.Hard)
                        hardIndex = i;

                    // Add throws if two wallets share a currency.
                    internalDict.Add(currEnum, Wallets[i]);
                }
            }
        }
    }

    public long PredictedProfit(Currency currency)
    {
        // The result is truncated to long; for example, Revenue 2, time 100 and factor 0.5 give
        // 100.
        return (long)(GetWallet(currency).Revenue * CurrentAutomationTime * Settings.Data.AwayFactor);
    }
}
