/*
 * Rounds a value to one significant digit and multiplies it. For example, 4,700 with Multiplier 3
 * gives 5,000 × 3 = 15,000.
 */
using System;
using UnityEngine;

public class CollectMultiplier : MonoBehaviour
{
    public int Multiplier;

    public int ID;

    public long MultiplyValue(long value)
    {
        int decimalOrder = 0;    

        long numToCheck = value;
        // Values below 10 keep order 0, so they are only rounded and multiplied.
        while (numToCheck >= 10)
        {
            numToCheck /= 10;
            decimalOrder++;
        }

        return (long)(Math.Round(value / Math.Pow(10, decimalOrder)) * Math.Pow(10, decimalOrder) * Multiplier);
    }
}
