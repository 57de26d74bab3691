/*
 * Placeholder look that draws no block or decoration, since both draw methods are empty. Its
 * prefab name is always Block_Def; only the rotation written to parentBlock.Rot varies with the
 * relation, in 90-degree steps for outer corners and a 90-degree turn for vertical straights.
 */
using UnityEngine;
public class DebugMaterializer : Materializer
{
	public DebugMaterializer (Block parentBlock) : base(parentBlock)
	{
		StraightWallOffset = 0f;
		Tag = "Debug";
		Draw ();
	}

	override public void DrawDecore(){}
	override public void DrawBlockGO(){}

	/// <summary>
	/// Rotation is set as a side effect; StraightHor and unlisted relations keep whatever Rot
	/// already held.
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
			return "Block_Def";
		case Block.RelationType.Corner_Outer_BothSided_BackwardRight:
			parentBlock.Rot = new Vector3 (0, 90, 0);
			return "Block_Def";
		case Block.RelationType.Corner_Outer_BothSided_ForwardRight:
			parentBlock.Rot = new Vector3 (0, 180, 0);
			return "Block_Def";
		case Block.RelationType.Corner_Outer_BothSided_ForwardLeft:
			parentBlock.Rot = new Vector3 (0, 270, 0);
			return "Block_Def";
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
