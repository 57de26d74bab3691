/*
 * Shortens a count for display: between -9999 and 9999 it prints in full, otherwise it is divided
 * by 1000 per suffix up to Q, so 12345 becomes 12.3K; from 99.95 on the decimal is dropped, so
 * 150000 becomes 150K.
 */
using System;
using System.Globalization;

public static class BigNumber
{
    private static readonly string[] suffixes = { "", "K", "M", "B", "T", "Q" };

    public static string Get(long value)
    {
        if (value > -10000 && value < 10000)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
        double shown = value;
        int index = 0;
        while (Math.Abs(shown) >= 999.5 && index < suffixes.Length - 1)
        {
            shown /= 1000;
            index++;
        }
        string format = Math.Abs(shown) >= 99.95 ? "0" : "0.#";
        return shown.ToString(format, CultureInfo.InvariantCulture) + suffixes[index];
    }
}
