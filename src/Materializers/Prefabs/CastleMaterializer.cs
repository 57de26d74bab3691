/*
 * Castle-styled block drawn on construction with roof, revetment, door, windows and a tower
 * basement. Windows are skipped at ground level and on outer corners, and their variation seed is
 * the block's floor, so blocks on the same floor share it. A tower basement is drawn under a tower
 * segment whose lower block is not a straight wall or tower segment.
 */
using UnityEngine;

public class CastleMaterializer : Materializer
{
	public CastleMaterializer (Block parentBlock) : base(parentBlock)
	{
		StraightWallOffset = 0f;
		Tag = "Castle";
		Draw ();
	}

	override public void DrawDecore ()
	{
		DrawRoof(true);
        DrawRevement();
		DrawDoor ();
        DrawWindows (1, 0, 25);
		DrawTowerBasement ();
	}

	/// <summary>
	/// False when there is no lower block, which also guards isBottomBlockCorner from a null lower
	/// block.
	/// </summary>
	bool mustDrawTowerBasement{
		get{
		if (parentBlock.BottomBlock == null) {
			return false;
		}
		if (Relation == Block.RelationType.TowerSegment && isBottomBlockCorner) {
			return true;
		}
		return false;
		}
	}

	/// <summary>
	/// Counts any relation outside the six straight kinds and TowerSegment as a corner, so
	/// Singleton and the End kinds also return true.
	/// </summary>
	bool isBottomBlockCorner{
		get{
			if (parentBlock.BottomBlock.Relation != Block.RelationType.StraightB_OneSided &&
				parentBlock.BottomBlock.Relation != Block.RelationType.StraightF_OneSided && 
				parentBlock.BottomBlock.Relation != Block.RelationType.StraightHor_BothSided && 
				parentBlock.BottomBlock.Relation != Block.RelationType.StraightL_OneSided && 
				parentBlock.BottomBlock.Relation != Block.RelationType.StraightR_OneSided && 
				parentBlock.BottomBlock.Relation != Block.RelationType.StraightVert_BothSided && 
				parentBlock.BottomBlock.Relation != Block.RelationType.TowerSegment) {
				return true;
			}
			return false;
		}
	}

	override protected void DrawWindows (int variationsCount = 0, int seed = 0, int returnChance = 25)
	{
		if (parentBlock.Y == 1)
			return;
		// The incoming seed is replaced by the floor index, e.g. every block at Y=3 uses seed 3.
		seed = parentBlock.Y;
		if (Relation == Block.RelationType.Corner_Outer_BothSided_BackwardLeft
			|| Relation == Block.RelationType.Corner_Outer_BothSided_BackwardRight
			|| Relation == Block.RelationType.Corner_Outer_BothSided_ForwardLeft
			|| Relation == Block.RelationType.Corner_Outer_BothSided_ForwardRight
			|| Relation == Block.RelationType.Corner_Outer_OneSided_BackwardLeft
			|| Relation == Block.RelationType.Corner_Outer_OneSided_BackwardRight
			|| Relation == Block.RelationType.Corner_Outer_OneSided_ForwardLeft
			|| Relation == Block.RelationType.Corner_Outer_OneSided_ForwardRight) {
			return;
		}
		// The return chance is passed as 25 whatever the caller gave.
		base.DrawWindows (variationsCount, seed, 25);
	}


	private void DrawTowerBasement ()
	{
		if (mustDrawTowerBasement) {
			drawDecoreGO ("Basemant_TowerBase", new Vector3 (0, 0, 0));
		}
	}

	/// <summary>
	/// Besides naming the prefab, each case writes parentBlock.Rot; Singleton and BackwardLeft
	/// reset it, while StraightHor, Tower and default leave the previous value.
	/// </summary>
	string GetBattlementName() {
		switch (Relation) {
		case Block.RelationType.Singleton:
			parentBlock.Rot = Vector3.zero;
			return "Battlement_Def";
		//Angle Outer
		case Block.RelationType.Corner_Outer_BothSided_BackwardLeft:
			parentBlock.Rot = Vector3.zero;
			return "Battlement_Corner";
		case Block.RelationType.Corner_Outer_BothSided_BackwardRight:
			parentBlock.Rot = new Vector3 (0, 270, 0);
			return "Battlement_Corner";
		case Block.RelationType.Corner_Outer_BothSided_ForwardRight:
			parentBlock.Rot = new Vector3 (0, 180, 0);
			return "Battlement_Corner";
		case Block.RelationType.Corner_Outer_BothSided_ForwardLeft:
			parentBlock.Rot = new Vector3 (0, 90, 0);
			return "Battlement_Corner";
		//Straight
		case Block.RelationType.StraightHor_BothSided:
			return "Battlement_Straight";
		case Block.RelationType.StraightVert_BothSided:
			parentBlock.Rot = new Vector3 (0, 90, 0);
			return "Battlement_Straight";
		//Twin
		case Block.RelationType.End1:
			parentBlock.Rot = new Vector3 (0, 90, 0);
			return "Battlement_Twin";
		case Block.RelationType.End3:
			parentBlock.Rot = new Vector3 (0, 270	, 0);
			return "Battlement_Twin";	
		case Block.RelationType.End4:
			parentBlock.Rot = new Vector3 (0, 0, 0);
			return "Battlement_Twin";
		case Block.RelationType.End2:
			parentBlock.Rot = new Vector3 (0, 180, 0);
			return "Battlement_Twin";
		case Block.RelationType.Tower:
			return "Battlement_Def";
		default:
			return "Battlement_Def";
		}
	}
}
