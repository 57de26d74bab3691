/*
 * Sets up the base Materializer for smithy buildings: a 0.15 straight-wall offset and the "Smithy"
 * tag, then Draw. The decoration list adds a door, first-floor assets, windows, revetment, roof
 * and a chimney.
 */
using UnityEngine;

public class SmithyMaterializer : Materializer
{
    public SmithyMaterializer(Block parentBlock) : base(parentBlock)
    {
        StraightWallOffset = 0.15f;
        Tag = "Smithy";
        // The offset and tag are assigned before Draw, so they are already set when drawing
        // starts.
        Draw();
    }

    public override void DrawDecore()
    {
        DrawDoor();
        drawFirstFloorAssets(3, 0, 65);
        DrawWindows(1, gridSeed * gridSeed, 4);        
        DrawRevement();
        DrawRoof();
        DrawChimney(false, angle: 0);
    }

    protected override void DrawChimney(bool hasVariations = true, float angle = 0)
    {
        // Buildings whose Relation is still Undefined get no chimney; otherwise the base chimney
        // is drawn with angle 0, whatever angle was passed.
        if (Relation == Block.RelationType.Undefined) return;
        base.DrawChimney(hasVariations, 0);
    }
}
