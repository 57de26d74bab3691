/*
 * Keeps items with a current position and reports every change through the callback. Setting
 * Current adds an absent value and moves to its first copy; GoNext wraps after the last item, so a
 * later duplicate added with Add never becomes current. An empty list throws on Current or GoNext.
 */
using System;
using System.Collections.Generic;

public class CircularList<T>
{
    private readonly List<T> items = new List<T>();
    private readonly Action<T> onCurrentChanged;
    private int index;

    public CircularList(Action<T> onCurrentChanged)
    {
        this.onCurrentChanged = onCurrentChanged;
    }

    public T Current
    {
        get { return items[index]; }
        set
        {
            if (!items.Contains(value))
            {
                items.Add(value);
            }
            index = items.IndexOf(value);
            onCurrentChanged(value);
        }
    }

    public void Add(T item)
    {
        items.Add(item);
    }

    public bool Contains(T item)
    {
        return items.Contains(item);
    }

    public void GoNext()
    {
        Current = items[(index + 1) % items.Count];
    }
}
