/*
 * Wooden variant of Materializer: 0.2 wall offset and "Wooden" tag. Its decoration adds revetment,
 * planks and a default chimney to door, roof and windows.
 */
using UnityEngine;

public class WoodenMaterializer : Materializer
{
    public WoodenMaterializer(Block parentBlock) : base(parentBlock)
    {
        StraightWallOffset = 0.2f;
        Tag = "Wooden";
        Draw();
    }

    public override void DrawDecore()
    {
        DrawDoor();
        DrawRoof();
        DrawRevement();
        DrawWindows(0, 0, 25);
        DrawPlanks();
        DrawChimney();
    }
}
