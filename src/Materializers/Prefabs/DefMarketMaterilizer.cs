/*
 * Market look with no decoration and the base class's default wall offset. Outer corners use
 * Block_Corner turned 0, 90, 180 or 270 degrees, and all other relations use Block_Def, with
 * vertical straights turned 90 degrees.
 */
using UnityEngine;

public class DefMarketMaterilizer : Materializer
{
	public DefMarketMaterilizer (Block parentBlock) : base(parentBlock)
	{
		Tag = "Market";
		Draw ();
	}

	override public void DrawDecore ()
	{}

	/// <summary>
	/// StraightHor and unlisted relations leave parentBlock.Rot as it was.
	/// </summary>
	override protected string GetPrefabName ()
	{
		switch (Relation) {
		case Block.RelationType.Singleton:
			parentBlock.Rot = Vector3.zero;
			return "Block_Def";
		//Angle Outer   
		case Block.RelationType.Corner_Outer_BothSided_BackwardLeft:
			parentBlock.Rot = Vector3.zero;
			return "Block_Corner";
		case Block.RelationType.Corner_Outer_BothSided_BackwardRight:
			parentBlock.Rot = new Vector3 (0, 90, 0);
			return "Block_Corner";
		case Block.RelationType.Corner_Outer_BothSided_ForwardRight:
			parentBlock.Rot = new Vector3 (0, 180, 0);
			return "Block_Corner";
		case Block.RelationType.Corner_Outer_BothSided_ForwardLeft:
			parentBlock.Rot = new Vector3 (0, 270, 0);
			return "Block_Corner";
		//Straight
		case Block.RelationType.StraightHor_BothSided:
			return "Block_Def";
		case Block.RelationType.StraightVert_BothSided:
			parentBlock.Rot = new Vector3 (0, 90, 0);
			return "Block_Def";
		default:
			return "Block_Def";
		}
	}
}
