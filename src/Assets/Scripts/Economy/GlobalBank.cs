/*
 * Holds one GlobalWallet for each implemented currency. Initialize must run before GetWallet,
 * which looks wallets up in the dictionary built there.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

[Serializable]
public class GlobalBank
{
    public GlobalWallet[] Wallets;
    private Dictionary<Currency, GlobalWallet> globalWalletsDict;

    public void Initialize()
    {
        globalWalletsDict = new Dictionary<Currency, GlobalWallet>();
        
        var currencies = ((Currency[])Enum.GetValues(typeof(Currency))).ToList();
        // Filtering first makes the array length match the number of implemented currencies, so
        // every slot gets filled.
        currencies.RemoveAll(x => !Specialization.IsImplemented(x));

        Wallets = new GlobalWallet[currencies.Count];
        for (int i = 0; i < currencies.Count; i++)
        {

            if (!Specialization.IsImplemented(currencies[i]))
            { 
                continue;
            }
            Wallets[i] = new GlobalWallet(currencies[i]);
            globalWalletsDict.Add(currencies[i], Wallets[i]);
        }
    }

    public GlobalWallet GetWallet(Currency currency)
    {
        if (!Specialization.IsImplemented(currency))
            Debug.Log(currency + " is not implemented");
        // Unimplemented currencies are only logged; the dictionary indexer then throws
        // KeyNotFoundException.
        return globalWalletsDict[currency];
    }
}
