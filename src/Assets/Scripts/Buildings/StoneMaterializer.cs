/*
 * Stone variant of Materializer: 0.1 wall offset, "Stone" tag, and decoration limited to door,
 * windows and roof.
 */
using UnityEngine;

public class StoneMaterializer : Materializer
{
    public StoneMaterializer(Block parentBlock) : base(parentBlock)
    {
        StraightWallOffset = 0.1f;
        Tag = "Stone";
        Draw();
    }

    public override void DrawDecore()
    {
        DrawDoor();
        DrawWindows(0, 0, 25);
        DrawRoof();
    }
}
