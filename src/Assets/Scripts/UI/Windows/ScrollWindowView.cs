/*
 * A full-screen view whose Show and Close only pass through to the base view.
 */
using UnityEngine;

public class ScrollWindowView : FullScreenView
{
    public override void Show()
    {
        base.Show();
    }

    public override void Close()
    {
        base.Close();
    }
}
