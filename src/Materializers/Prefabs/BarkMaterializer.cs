/*
 * Bark-styled block with no wall offset, drawn on construction with door, roof, revetment, windows
 * from two variations and a default chimney.
 */
using UnityEngine;

public class BarkMaterializer : Materializer
{
	public BarkMaterializer (Block parentBlock) : base(parentBlock)
	{
		StraightWallOffset = 0f;
		Tag = "Bark";
		Draw ();
	}

	override public void DrawDecore ()
	{
		DrawDoor ();
		DrawRoof (false);
		DrawRevement ();
		DrawWindows (2, 0, 25);
		DrawChimney ();
	}
}
