/*
 * Bakery-styled block: sets its straight wall offset and tag, then draws at once in the
 * constructor, so these fields must be assigned before Draw. Its decoration adds first-floor
 * assets and planks. A lone block gets an arched roof and a chimney turned 90 degrees, and only
 * first-floor blocks draw a chimney at all.
 */
using UnityEngine;

public class BakeryMaterializer : Materializer
{
	public BakeryMaterializer (Block parentBlock) : base(parentBlock)
	{
		StraightWallOffset = 0.15f;
		Tag = "Bakery";
		Draw ();
	}

	override public void DrawDecore ()
	{
		DrawDoor ();
		drawFirstFloorAssets (1, 0, 25);
		DrawRoof (false);
		var angle = (Relation == Block.RelationType.Singleton) ? 90f : 0f;
		DrawChimney (false, angle);
		DrawRevement ();
		DrawWindows (0, 0, 25);
		DrawPlanks ();
	}
	#region Chimney
	override protected void DrawChimney (bool hasVariations = true, float angle = 0)
	{
		if (!parentBlock.IsFirstFloor) {
			return;
		}
		base.DrawChimney (hasVariations, angle);
	}
	#endregion
	override protected string GetRoofName ()
	{
		var roofName = base.GetRoofName ();
		if (Relation == Block.RelationType.Singleton) {
			return "Roof_Singleton_Arched";
		} else {
			return roofName;
		}
	}
}
