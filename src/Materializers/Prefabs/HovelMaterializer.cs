/*
 * Hovel look drawn on construction with a 0.17 wall offset; decoration adds stacks, roof timber
 * and a varying chimney.
 */
using UnityEngine;

public class HovelMaterializer : Materializer
{
	public HovelMaterializer (Block parentBlock) : base(parentBlock)
	{
		StraightWallOffset = 0.17f;
		Tag = "Hovel";
		Draw ();
	}

	override public void DrawDecore ()
	{
		DrawDoor ();
		DrawStacks ();
		DrawRoof (false);
		DrawRoofTimber ();
		DrawChimney (true, 0);
		DrawRevement ();
		DrawWindows (0, 0, 25);
		DrawPlanks ();
	}
}
