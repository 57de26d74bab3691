/*
 * Serializable currency-and-amount pair. The private fields carry [SerializeField] so Unity stores
 * them behind the public properties.
 */
using System;
using UnityEngine;

[Serializable]
public class Cash : ICash
{
    [SerializeField]
    private Currency currency;
    [SerializeField]
    private long amount;

    public Cash(long amount, Currency currency)
    {
        Amount = amount;
        Currency = currency;
    }

    public Currency Currency
    {
        get { return currency; }
        set { currency = value; }
    }

    public long Amount
    {
        get { return amount; }
        set { amount = value; }
    }
}
