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
        
        var List = ((Currency[])Enum.GetValues(typeof(Currency))).ToList();
        List.RemoveAll(x => !Specialization.IsImplemented(x));

        Wallets = new GlobalWallet[List.Count];
        for (int i = 0; i < List.Count; i++)
        {

            if (!Specialization.IsImplemented(List[i]))
            { 
                continue;
            }
            Wallets[i] = new GlobalWallet(List[i]);
            globalWalletsDict.Add(List[i], Wallets[i]);
        }
    }

    public GlobalWallet GetWallet(Currency currency)
    {
        if (!Specialization.IsImplemented(currency))
            Debug.Log(currency + " is not implemented");
        return globalWalletsDict[currency];
    }
}
