/*
 * Formats a duration as at most parts units, days to seconds, from the first nonzero unit on,
 * after rounding up to whole seconds; 3725.2 becomes 1h 2m 6s, or 1h 2m with parts 2, and zero or
 * negative gives 0s.
 */
using System;
using System.Collections.Generic;

public static class SecondsToString
{
    public static string GetShortString(float seconds, int parts = 3)
    {
        var span = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(seconds)));
        var values = new[] { (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds };
        var units = new[] { "d", "h", "m", "s" };
        var result = new List<string>();
        for (int i = 0; i < values.Length && result.Count < parts; i++)
        {
            if (values[i] > 0 || result.Count > 0)
            {
                result.Add(values[i] + units[i]);
            }
        }
        return result.Count == 0 ? "0s" : string.Join(" ", result.ToArray());
    }
}
