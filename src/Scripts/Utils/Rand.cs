/*
 * Wraps System.Random with two shared generators, one behind the InSequence methods and one behind
 * the rest, so neither advances the other; BySeed methods build a new Random per call, so a seed
 * always gives the same number. Upper bounds are exclusive; a percent check is never true for 0
 * and always for 100.
 */
using System;

public static class Rand
{
    private static readonly Random sequence = new Random();
    private static readonly Random random = new Random();

    public static int NextInSequence(int min, int max)
    {
        return sequence.Next(min, max);
    }

    public static bool NextBoolInSequence(int percent)
    {
        return NextInSequence(0, 100) < percent;
    }

    public static int Next(int min, int max)
    {
        return random.Next(min, max);
    }

    public static bool NextBool(int percent)
    {
        return Next(0, 100) < percent;
    }

    public static float NextFloat(float min, float max)
    {
        return min + (float)random.NextDouble() * (max - min);
    }

    public static int NextBySeed(int seed, int max)
    {
        return new Random(seed).Next(max);
    }

    public static int NextBySeed(int seed, int min, int max)
    {
        return new Random(seed).Next(min, max);
    }

    public static bool NextBoolBySeed(int chance, int seed)
    {
        return NextBySeed(seed, 0, 100) < chance;
    }

    /// <summary>
    /// Picks an index with chance proportional to its weight: weights {1, 3} give sum 4, a draw of
    /// 0 returns 0 and a draw of 2 returns 1; an empty array returns -1.
    /// </summary>
    public static int GetIndexByWeight(int[] weights, int seed)
    {
        int sum = 0;
        foreach (var weight in weights)
        {
            sum += weight;
        }
        int value = NextBySeed(seed, sum);
        for (int i = 0; i < weights.Length; i++)
        {
            if (value < weights[i])
            {
                return i;
            }
            value -= weights[i];
        }
        return weights.Length - 1;
    }
}
