/*
 * GetLast gives default(T) for an empty list instead of throwing; Shuffle is an in-place
 * Fisher–Yates shuffle drawing from Rand.Next; AddRange takes items as params.
 */
using System.Collections.Generic;

public static class ListExtensions
{
    public static T GetLast<T>(this List<T> list)
    {
        return list.Count == 0 ? default(T) : list[list.Count - 1];
    }

    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Rand.Next(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static void AddRange<T>(this List<T> list, params T[] items)
    {
        list.AddRange(items);
    }
}
