/*
 * Cross-city view of one currency. It adds an internal pocket to the matching wallets of every
 * unlocked city. Spending takes from the pocket first and spreads any remainder over the city
 * wallets in proportion to their balances, while gains go only into the pocket.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GlobalWallet : ICash
{
    public GlobalWallet(Currency currency)
    {
        Currency = currency;
        IsUnlocked = true;
        InitializeSubWallets();
    }
    public Currency Currency
    {
        get; set;
    }

    long internalPocket;
    public long Amount
    {
        get
        {
            long summ = 0;
            for (int i = 0; i < subWallets.Length; i++)
            {
                summ += subWallets[i].Amount;
            }
            // The sum is rebuilt from the current cities on every read.
            return internalPocket + summ;
        }
    }

    public long Revenue
    {
        get
        {
            long Profit = 0;
            for (int i = 0; i < subWallets.Length; i++)
            {
                Profit += subWallets[i].Revenue;
            }
            return Profit;
        }
    }

    public bool IsAutomated
    {
        get
        {
            foreach (var city in Singleton.Singleton<World>.Instance.AllCities)
            {
                // All cities are checked here, not only unlocked ones.
                if(city.Bank.ContainsWallet(Currency) && city.Bank.GetWallet(Currency).Amount>0 && city.Bank.Automated)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsUnlocked
    {
        get; set;
    }

    private Wallet[] subWallets
    {
        get
        {
            // Builds a new array on every access, so loops that index it query the cities again
            // each time.
            var wallets = new List<Wallet>();
            foreach (var city in Singleton.Singleton<World>.Instance.AllCities)
            {
                if (city.IsUnlocked && city.Bank.ContainsWallet(Currency))
                {
                    wallets.Add(city.Bank.GetWallet(Currency));
                }
            }
            return wallets.ToArray();
        }
    }

    public void Substruct(long amount)
    {
        if (amount <= internalPocket)
        {
            internalPocket -= amount;
        }
        else
        {
            var diff = amount - internalPocket;
            internalPocket = 0;

            long RelativeSummWalletAmount = 0;
            long accumulatedAmount = 0;
            for (int i = 0; i < subWallets.Length; i++)
            {
                RelativeSummWalletAmount += subWallets[i].Amount;
            }

            // Cumulative rounding makes the portions add up to exactly diff. For example, with
            // diff 30 and wallets of 50 and 100 (total 150), the first takes 10 - 0 = 10 and the
            // second takes 30 - 10 = 20. When the total is 0, nothing is taken from the wallets.
            for (int i = 0; i < subWallets.Length && RelativeSummWalletAmount != 0; i++)
            {
                // Decimal arithmetic keeps diff * amount from overflowing a long, and the cast
                // truncates.
                var portionFromDiff = (long)((decimal)diff * (accumulatedAmount + subWallets[i].Amount) / RelativeSummWalletAmount) - (long)((decimal)diff * accumulatedAmount / RelativeSummWalletAmount);
                // Accumulating before the subtraction keeps later shares based on the original
                // balances.
                accumulatedAmount += subWallets[i].Amount;
                subWallets[i].Amount -= portionFromDiff;
            }
        }
    }

    public void Change(long amount)
    {

        // Gains never go to the city wallets, only to the pocket.
        if (amount >= 0)
        {
            internalPocket += amount;
        }
        else
        {
            amount = System.Math.Abs(amount);
            if (amount <= internalPocket)
            {
                internalPocket -= amount;
            }
            else
            {
                var diff = amount - internalPocket;
                internalPocket = 0;
                Debug.Log("Find the Summ of all Pockets");

                long RelativeSummWalletAmount = 0;
                long accumulatedAmount = 0;
                for (int i = 0; i < subWallets.Length; i++)
                {
                    RelativeSummWalletAmount += subWallets[i].Amount;
                }

                for (int i = 0; i < subWallets.Length && RelativeSummWalletAmount != 0; i++)
                {
                    var currentWalletRatio = (float)subWallets[i].Amount / RelativeSummWalletAmount;

                    Debug.Log(" sum is" + RelativeSummWalletAmount);
                    Debug.Log(subWallets[i].Currency + " subWallet" + subWallets[i].Amount);
                    Debug.Log(subWallets[i].Currency + " currentWalletRatio" + currentWalletRatio);

                    // Uses the same cumulative split as Substruct.
                    var portionFromDiff = (long)((decimal)diff * (accumulatedAmount + subWallets[i].Amount) / RelativeSummWalletAmount) - (long)((decimal)diff * accumulatedAmount / RelativeSummWalletAmount);
                    accumulatedAmount += subWallets[i].Amount;

                    subWallets[i].Amount -= portionFromDiff;
                    Debug.Log(subWallets[i].Currency + " Subwallet Amount is" + subWallets[i].Amount);
                }
            }
        }
    }

    private void InitializeSubWallets()
    {

    }

    public void Reset()
    {
        // Clears only the wallets of unlocked cities, along with the pocket.
        for (int i = 0; i < subWallets.Length; i++)
        {
            subWallets[i].Amount = 0;
        }
        internalPocket = 0;
    }
}
