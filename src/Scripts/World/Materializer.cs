/*
 * Turns one grid Block into Unity scene objects: a wall prefab chosen from the block's Relation,
 * plus decorations such as a door, roof, revement, windows, planks, timber, chimney and stacks of
 * boxes or barrels. The constructor records the four neighbours and keeps in AvailableSidesList
 * only the sides with no neighbour. Door and wall-asset placement then remove the sides they use,
 * so the order in which subclasses call the Draw helpers decides which decoration gets which wall.
 * The Get*Name methods map Relation to a prefab name and, as a side effect, write a yaw into
 * parentBlock.Rot or currentDecoreGORotation, which the calling Draw method reads right after.
 * Each decoration is parented under parentBlock.GO and added to parentBlock.decore, so DrawBlockGO
 * has to run first, and most random choices are seeded from gridSeed.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Materializer
{
    /// <summary>
    /// Placeholder block prefab, instantiated when GetPrefabName yields "Empty" so that
    /// parentBlock.GO still exists for decorations to be parented to.
    /// </summary>
    private const string emptyPath = "Prefabs/Objects/UiObjects/HelperObjects/EmptyTiles/Empty"; 
    /// <summary>
    /// Placeholder decoration prefab, used for an "Empty" revement and as the temporary pivot
    /// object in drawStack.
    /// </summary>
    private const string emptyDecorePath = "Prefabs/Objects/UiObjects/HelperObjects/EmptyTiles/EmptyDecore"; 
    /// <summary>
    /// The declared order matters: BlockRelationArr uses the same indices, a 1-based wall index is
    /// the enum value plus one (forward = 1 ... left = 4), and getAngleBy turns the value into a
    /// yaw of 90 degrees per step.
    /// </summary>
    public enum wallSide {
        forward,
        right,
        backward,
        left
    };

    /// <summary>
    /// Sides with no neighbouring block that are still free for decoration. DrawDoor and
    /// drawWallAssets remove the sides they use; planks, straight planks and stacks only read the
    /// list.
    /// </summary>
    public List<wallSide> AvailableSidesList = new List<wallSide>();
    protected Block.RelationType Relation;
    /// <summary>
    /// X * Z of the block, for example 2 * 3 = 6. Blocks at (3, 2) or anywhere in the same X/Z
    /// column get the same value, and a block with X or Z equal to 0 gets 0.
    /// </summary>
    protected int gridSeed;
    /// <summary>
    /// 0 means no door, otherwise the 1-based wall index (enum value + 1) of the door chosen in
    /// DrawDoor.
    /// </summary>
    protected int DoorWallIndex;
    /// <summary>
    /// Neighbours indexed like wallSide: 0 forward, 1 right, 2 backward, 3 left; a null entry means
    /// that side is open.
    /// </summary>
    private Block[] BlockRelationArr = new Block[4];
    protected Block parentBlock;
    /// <summary>
    /// Yaw for roof, timber, chimney and drawDecoreGO objects. It is written by GetRoofName and
    /// GetRevementName and reset to zero at the start of DrawRoof.
    /// </summary>
    protected Vector3 currentDecoreGORotation;
    /// <summary>
    /// Set only to true, by GetPrefabName when the narrow straight variant is picked; GetOffset
    /// returns a non-zero shift only while it is set.
    /// </summary>
    public bool isTileNarrow;
    /// <summary>
    /// Set when DrawRoofTimber places timber on top, which makes DrawChimney skip this block.
    /// </summary>
    protected bool isTopStored;
    /// <summary>
    /// Material folder name that GetBasePath inserts into every block and decoration path.
    /// </summary>
    public string Tag;
    /// <summary>
    /// Read by DrawStacks for the chance of stopping stack placement.
    /// </summary>
    static SettingsData settings;
    bool Chimney;
    /// <summary>
    /// Distance GetOffset moves doors and wall assets on narrow straight tiles; at the default of 0
    /// they are not moved.
    /// </summary>
    public float StraightWallOffset = 0F;

    /// <summary>
    /// Runs once before the first Materializer is used, capturing Settings.Data in the shared
    /// static field.
    /// </summary>
    static Materializer()
    {
        settings = Settings.Data;
    }

    /// <summary>
    /// The steps must run in this order: BlockRelationArr is filled before RemoveOccupiedSides
    /// reads it, and the side list must hold all four sides in enum order when the removal pass
    /// starts.
    /// </summary>
    public Materializer(Block parentBlock)
    {

        gridSeed = parentBlock.X * parentBlock.Z;
        
        // Resets the rotation so GetPrefabName cases that set no yaw leave the block at zero.
        parentBlock.Rot = Vector3.zero;

        this.parentBlock = parentBlock;
        this.Relation = parentBlock.Relation;
        AssignBlocks();
        AssignAvailableSides();
        RemoveOccupiedSides();
    }

	/// <summary>
	/// Returns the side opposite the given direction: Vector3.back gives forward, Vector3.left
	/// gives right, Vector3.right gives left, Vector3.forward gives backward. Any other vector,
	/// including non-unit ones, falls back to forward.
	/// </summary>
	public static wallSide WallsideByDir(Vector3 dir) {
		if (dir == -Vector3.forward) return wallSide.forward;
		if (dir == -Vector3.right) return wallSide.right;
		if (dir == -Vector3.left) return wallSide.left;
		if (dir == -Vector3.back) return wallSide.backward;
		return wallSide.forward;
	}

    /// <summary>
    /// True when the neighbour's stored door sits on the wall it shares with this block. The
    /// forward neighbour must have index 3 (its backward wall), the right neighbour 4, the backward
    /// neighbour 1 and the left neighbour 2. A block that is none of the four neighbours yields
    /// false.
    /// </summary>
    bool isBlockStoredDoor(Block neighbor)
    {

        if (neighbor == parentBlock.ForwardBlock)
        {
            if (neighbor.DoorWallIndex == 3) {
                return true;
            } else {
                return false;
            }
        }
        else if (neighbor == parentBlock.RightBlock)
        {
            if (neighbor.DoorWallIndex == 4) {
                return true;
            } else {
                return false;
            }
        }
        else if (neighbor == parentBlock.BackwardBlock)
        {
            if (neighbor.DoorWallIndex == 1) {
                return true;
            } else
            {
                return false;
            }
        }
        else if (neighbor == parentBlock.LeftBlock)
        {
            if(neighbor.DoorWallIndex == 2) {
                return true;
            } else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Yaw for a 1-based wall index: index 1 gives 0, 3 gives 180. With prefabFixing 90 a 0-based
    /// index also works, for example 2 gives 90 + 90 = 180, which matches getAngleBy(wallSide).
    /// </summary>
    protected virtual Vector3 getAngleBy(int dirIndex, float prefabFixing = 0F)
    {
        return new Vector3(0, prefabFixing + 90 * (dirIndex - 1), 0);
    }

    /// <summary>
    /// Root of every Resources path, chosen by the name of World.CurrentCountry.
    /// </summary>
    public static string GetRootPath()
    {
        return "Prefabs/Objects/" + World.CurrentCountry.Name + "/";
    }

    protected string GetBasePath()
    {
        return GetRootPath() + "Block/" + this.Tag + "_Material/";
    }

    /// <summary>
    /// Returns the sentinel "Empty" for tiles with no wall. Otherwise it returns the
    /// material-specific prefab if Resources can load it, and falls back to Wall_Singleton in the
    /// same folder.
    /// </summary>
    public string GetBlockGOPath()
    {
        // GetPrefabName runs again on each call, which also reapplies its yaw to parentBlock.Rot.
        if(GetPrefabName() == "Empty") {
            return "Empty";
        }

        string specialGoPath = GetBasePath() + GetPrefabName();
        
        // Loads the asset only to test that it exists; a missing prefab makes Resources.Load
        // return null.
        if( Resources.Load(specialGoPath) != null)
        {
            return specialGoPath;
        } else
        {
            return GetBasePath() + "Wall_Singleton";
        }
    }

    /// <summary>
    /// No existence check here: the path is returned even if no prefab exists under Decore for that
    /// name.
    /// </summary>
    protected string GetDecoreGOPath(string decoreName)
    {
        string specialGoPath = GetBasePath() + "Decore/" + decoreName;
        return specialGoPath;
    }

    /// <summary>
    /// The path is fully resolved before the call, so parentBlock.Rot already holds the yaw
    /// GetPrefabName wrote for this Relation.
    /// </summary>
    public virtual void DrawBlockGO()
    {
        string path;
        if(this.GetBlockGOPath() == "Empty") {
            path = emptyPath;
        } else {
            path = this.GetBlockGOPath();
        }
        parentBlock.GO = Util.instantiate(path, parentBlock.Pos, parentBlock.Rot);
    }

    /// <summary>
    /// Empty hook that subclasses override to call the protected Draw helpers in the order they
    /// need.
    /// </summary>
    public virtual void DrawDecore(){

    }
    protected void AssignBlocks(){
        BlockRelationArr[0] = this.parentBlock.ForwardBlock;
        BlockRelationArr[1] = this.parentBlock.RightBlock;
        BlockRelationArr[2] = this.parentBlock.BackwardBlock;
        BlockRelationArr[3] = this.parentBlock.LeftBlock;
    }

    /// <summary>
    /// Must be called on an empty list: RemoveOccupiedSides assumes list index i is side i.
    /// </summary>
    protected void AssignAvailableSides()
    {
        this.AvailableSidesList.Add(wallSide.forward);
        this.AvailableSidesList.Add(wallSide.right);
        this.AvailableSidesList.Add(wallSide.backward);
        this.AvailableSidesList.Add(wallSide.left);
    }

    /// <summary>
    /// Walks backwards so that RemoveAt only shifts entries already checked, keeping the index of
    /// each remaining entry equal to its BlockRelationArr index. For example, with neighbours
    /// forward and left, indices 3 and 0 are removed and [right, backward] remains.
    /// </summary>
    protected void RemoveOccupiedSides()
    {
        int i = this.AvailableSidesList.Count;
        while(i-- > 0)
        {
            if(this.BlockRelationArr[i] != null)
            {
                this.AvailableSidesList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The block object is created first because every decoration is parented to parentBlock.GO.
    /// </summary>
    public void Draw()
    {
        this.DrawBlockGO();
        this.DrawDecore();
    }

    /// <summary>
    /// Maps Relation to a wall prefab name and writes its yaw into parentBlock.Rot in 90-degree
    /// steps. Each group of four variants shares one prefab rotated 0/90/180/270. Cases that set no
    /// yaw keep whatever Rot holds, which is zero after the constructor. Relations that are covered
    /// by their neighbours return "Empty".
    /// </summary>
    protected virtual string GetPrefabName()
    {
        switch (this.Relation)
        {
            case Block.RelationType.Singleton:
                parentBlock.Rot = Vector3.zero;
                return "Wall_Singleton";
            case Block.RelationType.Corner_Outer_BothSided_BackwardLeft:
                parentBlock.Rot = Vector3.zero;
                return "Wall_OneSided_Corner";
            case Block.RelationType.Corner_Outer_BothSided_ForwardLeft:
                parentBlock.Rot = new Vector3(0, 90, 0);
                return "Wall_OneSided_Corner";
            case Block.RelationType.Corner_Outer_BothSided_ForwardRight:
                parentBlock.Rot = new Vector3(0, 180, 0);
                return "Wall_OneSided_Corner";
            case Block.RelationType.Corner_Outer_BothSided_BackwardRight:
                parentBlock.Rot = new Vector3(0, 270, 0);
                return "Wall_OneSided_Corner";
            // Picks the wide or narrow straight wall by gridSeed; choosing the narrow one sets
            // isTileNarrow so doors and wall assets get shifted in GetOffset.
            case Block.RelationType.StraightHor_BothSided:
                string horizontalTileName = chooseTile(
                    "Wall_BothSided_Straight",
                    "Wall_BothSided_Straight_Narrow"
                );
                if(horizontalTileName == "Wall_BothSided_Straight_Narrow") {
                    isTileNarrow = true;
                }
                return horizontalTileName;
            case Block.RelationType.StraightVert_BothSided:
                parentBlock.Rot = new Vector3(0, 90, 0);
                string verticalTileName = chooseTile(
                    "Wall_BothSided_Straight",
                    "Wall_BothSided_Straight_Narrow"
                );
                if(verticalTileName == "Wall_BothSided_Straight_Narrow") {
                    isTileNarrow = true;
                }
                return verticalTileName;
            case Block.RelationType.TShape_BothSided_Forward:
                return "Wall_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Right:
                parentBlock.Rot = new Vector3(0, 90, 0);
                return "Wall_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Backward:
                parentBlock.Rot = new Vector3(0, 180, 0);
                return "Wall_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Left:
                parentBlock.Rot = new Vector3(0, 270, 0);
                return "Wall_BothSided_TShape";
            case Block.RelationType.Cross_BothSided:
                return "Empty";
            case Block.RelationType.End1:
                parentBlock.Rot = Vector3.zero;
                return "Wall_BothSided_End";
            case Block.RelationType.End2:
                parentBlock.Rot = new Vector3(0, 90, 0);
                return "Wall_BothSided_End";
            case Block.RelationType.End3:
                parentBlock.Rot = new Vector3(0, 180, 0);
                return "Wall_BothSided_End";
            case Block.RelationType.End4:
                parentBlock.Rot = new Vector3(0, 270, 0);
                return "Wall_BothSided_End";
            case Block.RelationType.Corner_Outer_OneSided_BackwardLeft:
                parentBlock.Rot = Vector3.zero;
                return "Wall_OneSided_Corner";
            case Block.RelationType.Corner_Outer_OneSided_ForwardLeft:
                parentBlock.Rot = new Vector3(0, 90, 0);
                return "Wall_OneSided_Corner";
            case Block.RelationType.Corner_Outer_OneSided_ForwardRight:
                parentBlock.Rot = new Vector3(0, 180, 0);
                return "Wall_OneSided_Corner";
            case Block.RelationType.Corner_Outer_OneSided_BackwardRight:
                parentBlock.Rot = new Vector3(0, 270, 0);
                return "Wall_OneSided_Corner";
            case Block.RelationType.StraightF_OneSided:
                string forwardTileName = chooseTile(
                    "Wall_OneSided_Straight",
                    "Wall_OneSided_Straight_Narrow"
                );
                if(forwardTileName == "Wall_OneSided_Straight_Narrow") {
                    isTileNarrow = true;
                }
                return forwardTileName;
            case Block.RelationType.StraightR_OneSided:
                parentBlock.Rot = new Vector3(0, 90, 0);
                string rightTileName = chooseTile(
                    "Wall_OneSided_Straight",
                    "Wall_OneSided_Straight_Narrow"
                );
                if(rightTileName == "Wall_OneSided_Straight_Narrow") {
                    isTileNarrow = true;
                }
                return rightTileName;
            case Block.RelationType.StraightB_OneSided:
                parentBlock.Rot = new Vector3(0, 180, 0);
                string backwardTileName = chooseTile(
                    "Wall_OneSided_Straight",
                    "Wall_OneSided_Straight_Narrow"
                );
                if(backwardTileName == "Wall_OneSided_Straight_Narrow") {
                    isTileNarrow = true;
                }
                return backwardTileName;
            case Block.RelationType.StraightL_OneSided:
                parentBlock.Rot = new Vector3(0, 270, 0);   
                string leftTileName = chooseTile(
                    "Wall_OneSided_Straight",
                    "Wall_OneSided_Straight_Narrow"
                );
                if(leftTileName == "Wall_OneSided_Straight_Narrow") {
                    isTileNarrow = true;
                }
                return leftTileName;
            // These relations get the empty placeholder instead of a wall prefab.
            case Block.RelationType.TShape_OneSided_Forward:
            case Block.RelationType.TShape_OneSided_Right:
            case Block.RelationType.TShape_OneSided_Backward:
            case Block.RelationType.TShape_OneSided_Left:
                return "Empty";
            case Block.RelationType.TWideShape_OneSided_Forward:
                return "Wall_OneSided_Straight";
            case Block.RelationType.TWideShape_OneSided_Right:
                parentBlock.Rot = new Vector3(0, 90, 0);
                return "Wall_OneSided_Straight";
            case Block.RelationType.TWideShape_OneSided_Backward:
                parentBlock.Rot = new Vector3(0, 180, 0);
                return "Wall_OneSided_Straight";
            case Block.RelationType.TWideShape_OneSided_Left:
                parentBlock.Rot = new Vector3(0, 270, 0);
                return "Wall_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Forward:
                return "Wall_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Right:
                parentBlock.Rot = new Vector3(0, 90, 0);
                return "Wall_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Backward:
                parentBlock.Rot = new Vector3(0, 180, 0);
                return "Wall_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Left:
                parentBlock.Rot = new Vector3(0, 270, 0);
                return "Wall_OneSided_Straight";
            case Block.RelationType.Cross_OneSided_FLtoBR:
            case Block.RelationType.Cross_OneSided_FRtoBL:
            case Block.RelationType.XBlend_OneSided_1:
            case Block.RelationType.XBlend_OneSided_2:
            case Block.RelationType.XBlend_OneSided_3:
            case Block.RelationType.XBlend_OneSided_4:
                return "Empty";
            case Block.RelationType.Inner:
                return "Empty";
            // Any relation not listed, including Tower, falls back to the singleton wall.
            default:
                return "Wall_Singleton";
        }
    }

    /// <summary>
    /// Maps Relation to a roof prefab name under Decore and writes its yaw into
    /// currentDecoreGORotation. DrawRoof zeroes that field first, so cases that set nothing draw at
    /// 0. Unlike GetPrefabName, no case here returns "Empty".
    /// </summary>
    protected virtual string GetRoofName()
    {
        switch (this.Relation)
        {
            case Block.RelationType.Singleton:
                // Singleton roofs get a seeded yaw of either 0 or 90 degrees.
                if(Rand.NextBySeed(gridSeed, 2) == 0) {
                    currentDecoreGORotation = Vector3.zero;
                } else {
                    currentDecoreGORotation = new Vector3(0, 90, 0);
                }

                // Weights 75 and 25 choose between the simple roof (index 0) and the arched one
                // (index 1); any other index also gives the simple roof.
                int variation = Rand.GetIndexByWeight(
                    new int[]{75, 25},
                    this.gridSeed
                );
                switch(variation) {
                    case 0: default: return "Roof_Singleton_Simple";
                    case 1: return "Roof_Singleton_Arched";
                }
            // Tower has a roof prefab here but no entry in GetPrefabName or GetRevementName, so
            // its wall and revement come from their default cases.
            case Block.RelationType.Tower: return "Roof_Tower";
            case Block.RelationType.Corner_Outer_BothSided_BackwardLeft:
                parentBlock.Rot = Vector3.zero;
                return "Roof_BothSided_Corner";
            case Block.RelationType.Corner_Outer_BothSided_ForwardLeft:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_BothSided_Corner";
            case Block.RelationType.Corner_Outer_BothSided_ForwardRight:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_BothSided_Corner";
            case Block.RelationType.Corner_Outer_BothSided_BackwardRight:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_BothSided_Corner";
            case Block.RelationType.StraightHor_BothSided:
                return "Roof_BothSided_Straight";
            case Block.RelationType.StraightVert_BothSided:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_BothSided_Straight";
            case Block.RelationType.TShape_BothSided_Forward:
                return "Roof_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Right:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Backward:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Left:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_BothSided_TShape";
            case Block.RelationType.Cross_BothSided:
                return "Roof_BothSided_XShape";
            case Block.RelationType.End1:
                currentDecoreGORotation = Vector3.zero;
                return "Roof_BothSided_End";
            case Block.RelationType.End2:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_BothSided_End";
            case Block.RelationType.End3:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_BothSided_End";
            case Block.RelationType.End4:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_BothSided_End";
            case Block.RelationType.Corner_Outer_OneSided_BackwardLeft:
                currentDecoreGORotation = Vector3.zero;
                return "Roof_OneSided_CornerOuter";
            case Block.RelationType.Corner_Outer_OneSided_ForwardLeft:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_OneSided_CornerOuter";
            case Block.RelationType.Corner_Outer_OneSided_ForwardRight:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_OneSided_CornerOuter";
            case Block.RelationType.Corner_Outer_OneSided_BackwardRight:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_OneSided_CornerOuter";
            case Block.RelationType.Corner_Inner_OneSided_1:
                currentDecoreGORotation = Vector3.zero;
                return "Roof_OneSided_CornerInner";
            case Block.RelationType.Corner_Inner_OneSided_2:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_OneSided_CornerInner";
            case Block.RelationType.Corner_Inner_OneSided_3:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_OneSided_CornerInner";
            case Block.RelationType.Corner_Inner_OneSided_4:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_OneSided_CornerInner";
            case Block.RelationType.StraightF_OneSided:
                return chooseTile(
                    "Roof_OneSided_Straight",
                    "Roof_OneSided_Straight_Arched"
                );
            case Block.RelationType.StraightR_OneSided:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return chooseTile(
                    "Roof_OneSided_Straight",
                    "Roof_OneSided_Straight_Arched"
                );
            case Block.RelationType.StraightB_OneSided:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return chooseTile(
                    "Roof_OneSided_Straight",
                    "Roof_OneSided_Straight_Arched"
                );
            case Block.RelationType.StraightL_OneSided:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return chooseTile(
                    "Roof_OneSided_Straight",
                    "Roof_OneSided_Straight_Arched"
                );
            case Block.RelationType.TShape_OneSided_Forward:
                return "Roof_OneSided_TShape";
            case Block.RelationType.TShape_OneSided_Right:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_OneSided_TShape";
            case Block.RelationType.TShape_OneSided_Backward:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_OneSided_TShape";
            case Block.RelationType.TShape_OneSided_Left:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_OneSided_TShape";
            case Block.RelationType.TWideShape_OneSided_Forward:
                return "Roof_OneSided_TWideShape";
            case Block.RelationType.TWideShape_OneSided_Right:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_OneSided_TWideShape";
            case Block.RelationType.TWideShape_OneSided_Backward:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_OneSided_TWideShape";
            case Block.RelationType.TWideShape_OneSided_Left:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_OneSided_TWideShape";
            case Block.RelationType.TWideFlip_OneSided_Forward:
                return "Roof_OneSided_TWideShapeFlip";
            case Block.RelationType.TWideFlip_OneSided_Right:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_OneSided_TWideShapeFlip";
            case Block.RelationType.TWideFlip_OneSided_Backward:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_OneSided_TWideShapeFlip";
            case Block.RelationType.TWideFlip_OneSided_Left:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_OneSided_TWideShapeFlip";
            case Block.RelationType.Cross_OneSided_FLtoBR:
                return "Roof_OneSided_XShape";
            case Block.RelationType.Cross_OneSided_FRtoBL:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_OneSided_XShape";
            case Block.RelationType.XBlend_OneSided_1:
                return "Roof_OneSided_XBlend";
            case Block.RelationType.XBlend_OneSided_2:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Roof_OneSided_XBlend";
            case Block.RelationType.XBlend_OneSided_3:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Roof_OneSided_XBlend";
            case Block.RelationType.XBlend_OneSided_4:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Roof_OneSided_XBlend";
            case Block.RelationType.Inner:
                return "Roof_OneSided_Inner";
            // Unlisted relations get the simple singleton roof.
            default:
                return "Roof_Singleton_Simple";
        }
    }

    /// <summary>
    /// Picks one of the given names, using Rand.NextBySeed with gridSeed and the bounds 0 and
    /// tiles.Length, so the choice is tied to the block's X * Z. With no names there is nothing to
    /// index.
    /// </summary>
    protected string chooseTile(params string[] tiles)
    {
        int value = Rand.NextBySeed(gridSeed, 0, tiles.Length);
        return tiles[value];
    }

    /// <summary>
    /// Maps Relation to a revement prefab name, or "Empty" where no revement is drawn. It also
    /// writes currentDecoreGORotation, but DrawRevement places the object with parentBlock.Rot.
    /// </summary>
    protected string GetRevementName()
    {
        switch (this.Relation)
        {
            case Block.RelationType.Singleton:
                return "Basemant_Singleton";
            case Block.RelationType.Corner_Outer_BothSided_BackwardLeft:
                parentBlock.Rot = Vector3.zero;
                return "Basemant_Corner";
            case Block.RelationType.Corner_Outer_BothSided_ForwardLeft:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Basemant_Corner";
            case Block.RelationType.Corner_Outer_BothSided_ForwardRight:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Basemant_Corner";
            case Block.RelationType.Corner_Outer_BothSided_BackwardRight:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Basemant_Corner";
            case Block.RelationType.StraightHor_BothSided:
                return chooseTile(
                    "Basemant_BothSided_Straight",
                    "Basemant_BothSided_Straight_Narrow"
                );
            case Block.RelationType.StraightVert_BothSided:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return chooseTile(
                    "Basemant_BothSided_Straight",
                    "Basemant_BothSided_Straight_Narrow"
                );
            case Block.RelationType.TShape_BothSided_Forward:
                return "Basemant_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Right:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Basemant_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Backward:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Basemant_BothSided_TShape";
            case Block.RelationType.TShape_BothSided_Left:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Basemant_BothSided_TShape";
            // Cross tiles and the inner, T-shape, cross and blend one-sided relations below get
            // the empty decoration placeholder in DrawRevement.
            case Block.RelationType.Cross_BothSided:
                return "Empty";
            case Block.RelationType.End1:
                currentDecoreGORotation = Vector3.zero;
                return "Basemant_End";
            case Block.RelationType.End2:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Basemant_End";
            case Block.RelationType.End3:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Basemant_End";
            case Block.RelationType.End4:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Basemant_End";
            case Block.RelationType.Corner_Outer_OneSided_BackwardLeft:
                currentDecoreGORotation = Vector3.zero;
                return "Basemant_Corner";
            case Block.RelationType.Corner_Outer_OneSided_ForwardLeft:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Basemant_Corner";
            case Block.RelationType.Corner_Outer_OneSided_ForwardRight:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Basemant_Corner";
            case Block.RelationType.Corner_Outer_OneSided_BackwardRight:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Basemant_Corner";
            case Block.RelationType.Corner_Inner_OneSided_1:
            case Block.RelationType.Corner_Inner_OneSided_2:
            case Block.RelationType.Corner_Inner_OneSided_3:
            case Block.RelationType.Corner_Inner_OneSided_4:
                return "Empty";
            case Block.RelationType.StraightF_OneSided:
                return chooseTile(
                    "Basemant_OneSided_Straight",
                    "Basemant_OneSided_Straight_Narrow"
                );
            case Block.RelationType.StraightR_OneSided:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return chooseTile(
                    "Basemant_OneSided_Straight",
                    "Basemant_OneSided_Straight_Narrow"
                );
            case Block.RelationType.StraightB_OneSided:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return chooseTile(
                    "Basemant_OneSided_Straight",
                    "Basemant_OneSided_Straight_Narrow"
                );
            case Block.RelationType.StraightL_OneSided:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return chooseTile(
                    "Basemant_OneSided_Straight",
                    "Basemant_OneSided_Straight_Narrow"
                );
            case Block.RelationType.TShape_OneSided_Forward:
            case Block.RelationType.TShape_OneSided_Right:
            case Block.RelationType.TShape_OneSided_Backward:
            case Block.RelationType.TShape_OneSided_Left:
                return "Empty";
            case Block.RelationType.TWideShape_OneSided_Forward:
                currentDecoreGORotation = Vector3.zero;
                return "Basemant_OneSided_Straight";
            case Block.RelationType.TWideShape_OneSided_Right:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Basemant_OneSided_Straight";
            case Block.RelationType.TWideShape_OneSided_Backward:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Basemant_OneSided_Straight";
            case Block.RelationType.TWideShape_OneSided_Left:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Basemant_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Forward:
                currentDecoreGORotation = Vector3.zero;
                return "Basemant_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Right:
                currentDecoreGORotation = new Vector3(0, 90, 0);
                return "Basemant_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Backward:
                currentDecoreGORotation = new Vector3(0, 180, 0);
                return "Basemant_OneSided_Straight";
            case Block.RelationType.TWideFlip_OneSided_Left:
                currentDecoreGORotation = new Vector3(0, 270, 0);
                return "Basemant_OneSided_Straight";
            case Block.RelationType.Cross_OneSided_FLtoBR:
            case Block.RelationType.Cross_OneSided_FRtoBL:
                return "Empty";
            case Block.RelationType.XBlend_OneSided_1:
            case Block.RelationType.XBlend_OneSided_2:
            case Block.RelationType.XBlend_OneSided_3:
            case Block.RelationType.XBlend_OneSided_4:
                return "Empty";
            case Block.RelationType.Inner:
                return "Empty";
            default:
                return "Basemant_Singleton";
        }
    }

    /// <summary>
    /// Shift for an object on 1-based wall inx of a narrow straight tile. With StraightWallOffset
    /// 0.2 on StraightHor_BothSided, inx 1 gives (0, 0, -0.2) and inx 3 gives (0, 0, 0.2). Walls
    /// across the tile's run, and every non-narrow tile, get zero.
    /// </summary>
    protected Vector3 GetOffset(int inx)
    {
        if(!isTileNarrow) {
            return Vector3.zero;
        }
        // Straight tiles running along X, where only the forward and backward walls move, along Z.
        if( this.Relation == Block.RelationType.StraightHor_BothSided ||
            this.Relation == Block.RelationType.StraightF_OneSided ||
            this.Relation == Block.RelationType.StraightB_OneSided
        )
        {
            switch(inx) {
                case 1: return new Vector3(0F, 0F, -StraightWallOffset);
                case 3: return new Vector3(0F, 0F, StraightWallOffset);
                default: return Vector3.zero;
            }
         
        } else if (
            this.Relation == Block.RelationType.StraightVert_BothSided ||
            this.Relation == Block.RelationType.StraightL_OneSided ||
            this.Relation == Block.RelationType.StraightR_OneSided
        )
        {
            // Straight tiles running along Z, where only the right and left walls move, along X.
            switch(inx) {
            case 2: return new Vector3(-StraightWallOffset, 0F, 0F);
            case 4: return new Vector3(StraightWallOffset, 0F, 0F);
            default: return Vector3.zero;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Places at most one door on a first-floor block and records the chosen 1-based wall in
    /// parentBlock.DoorWallIndex (0 for none). It reads neighbours' DoorWallIndex, so it only sees
    /// doors of neighbours whose DrawDoor already ran.
    /// </summary>
    protected void DrawDoor()
    {
        if(parentBlock.IsFirstFloor == false) {
            return;
        }

        Block neigbour = null;
        if (this.Relation == Block.RelationType.Singleton)
        {
            // A singleton block takes a door on a random side 1 to 4. This uses UnityEngine.Random
            // rather than gridSeed, so the side can differ from one run to the next.
            DoorWallIndex = UnityEngine.Random.Range(1, 5);
        }
        else if (parentBlock.HasDoor)
        {
            // A block already flagged as having a door keeps the wall index stored on it.
            DoorWallIndex = parentBlock.DoorWallIndex;
        }
        else
        {
            // Scans neighbours from left back to forward and stops at the first whose door faces
            // this block. That neighbour's stored index is set to 0, and this block takes a door
            // on one of its own open sides instead.
            bool isNeighborDoor = false;
            int i = BlockRelationArr.Length;
            while (i-- > 0)
            {
                if (BlockRelationArr[i] != null && isBlockStoredDoor(BlockRelationArr[i]))
                {
                    isNeighborDoor = true;
                    neigbour = BlockRelationArr[i];
                    neigbour.DoorWallIndex = 0;
                    break;
                }
            }

            // With no facing neighbour door, or no open side left, the block gets no door.
            if (isNeighborDoor == true && AvailableSidesList.Count > 0)
            {
                // Converts the 0-based side to the 1-based wall index: a random pick of backward
                // (2) gives DoorWallIndex 3.
                DoorWallIndex = (int)AvailableSidesList[UnityEngine.Random.Range(0, AvailableSidesList.Count)] + 1;
            }
            else
            {
                DoorWallIndex = 0;
            }
        }

        if (DoorWallIndex != 0)
        {
            // The door is moved off the centre on narrow straight tiles and turned by 90 degrees
            // per step from wall 1, so wall 3 gives a yaw of 180.
            GameObject doorGO = Util.instantiate(GetDecoreGOPath("Door"), parentBlock.Pos + GetOffset(DoorWallIndex),
                getAngleBy(DoorWallIndex));
            Util.SetParentGO(doorGO, parentBlock.GO);
            parentBlock.decore.Add(doorGO);
            // Removes the door's side so later wall assets that read AvailableSidesList do not
            // land on it; index 3 removes backward (value 2).
            AvailableSidesList.RemoveAll(item => (int)item == DoorWallIndex - 1);
        }
        // Written even when 0, which clears any earlier value on the block.
        parentBlock.DoorWallIndex = DoorWallIndex;
    }

    /// <summary>
    /// Draws the roof one unit above the block. By default it does this only on the topmost block.
    /// With canDrawUnderTheBlock it also draws under a higher block, unless that block is a Tower.
    /// </summary>
    protected virtual void DrawRoof(bool canDrawUnderTheBlock = false)
    {
        if(!canDrawUnderTheBlock)  {
            if(parentBlock.HigherBlock != null) {
                return;
            }
        } else {
            if(
                parentBlock.HigherBlock != null && 
                    parentBlock.HigherBlock.Relation == Block.RelationType.Tower) {
                return;
            }
        }
            
        // Zeroed before GetRoofName so relations whose case sets no yaw do not inherit one from an
        // earlier call.
        currentDecoreGORotation = Vector3.zero;

        // GetRoofName runs while the arguments are built and sets currentDecoreGORotation before
        // that field is read as the rotation.
        GameObject decoreGO =
            Util.instantiate(GetDecoreGOPath(GetRoofName()), parentBlock.Pos + Vector3.up, currentDecoreGORotation);
        Util.SetParentGO(decoreGO, parentBlock.GO);
        this.parentBlock.decore.Add(decoreGO);
    }

    /// <summary>
    /// Uses whatever yaw the last GetRoofName or GetRevementName call left in
    /// currentDecoreGORotation.
    /// </summary>
    protected void drawDecoreGO(string decoreName, Vector3 offset = default(Vector3))
    {
        GameObject decoreGO = Util.instantiate(GetDecoreGOPath(decoreName), parentBlock.Pos + offset, currentDecoreGORotation);
        Util.SetParentGO(decoreGO, parentBlock.GO);
        this.parentBlock.decore.Add(decoreGO);
    }

    /// <summary>
    /// Only blocks with Y equal to 1 get a revement; GetRevementName runs twice here, and its side
    /// effects apply each time.
    /// </summary>
    protected void DrawRevement()
    {
        if(parentBlock.Y - 1 == 0) {
            string path;
            if(GetRevementName() == "Empty") {
                path = emptyDecorePath;
            } else {
                path = GetDecoreGOPath(GetRevementName());
            }

            GameObject decoreGO =
            Util.instantiate(path, parentBlock.Pos, parentBlock.Rot);
            Util.SetParentGO(decoreGO, parentBlock.GO);
            this.parentBlock.decore.Add(decoreGO);
        }
    }

	/// <summary>
	/// Windows go through the same seeded placement as any other wall asset.
	/// </summary>
	protected virtual void DrawWindows(int variationsCount = 0, int seed = 0, int returnChance = 25)
	{
        drawWallAssets("Window", variationsCount, seed, returnChance);
	}

    /// <summary>
    /// Fills open sides, last first, with an asset, optionally a numbered variant such as
    /// "Window_2" when variationsCount is 2. Each placed side is removed from AvailableSidesList. A
    /// hit on returnChance ends the whole loop, so sides not yet visited stay empty too.
    /// </summary>
    protected void drawWallAssets(string assetName = "WallAsset", int variationsCount = 0, int seed = 0, int returnChance = 25)
    {
        int i = AvailableSidesList.Count;
        while (i-- > 0)
        {
            // The seed is overwritten on each pass, so only a first pass with seed 0 uses the
            // plain form. With gridSeed 6, Y 1 and sides [forward, left], left gets 6 - 3 = 3;
            // then forward, since seed is now 3, gets 1 * 6 - 0 = 6.
            if(seed == 0) {
                seed = gridSeed - (int)AvailableSidesList[i];
            } else {
                seed = parentBlock.Y * gridSeed - (int)AvailableSidesList[i];
            }

            if (Rand.NextBoolBySeed(returnChance, seed))
            {
                return;
            }

            int wallIndex = (int)AvailableSidesList[i];

            string assetPath = assetName;
            // Half the time, by seed, a variant index from Rand.NextBySeed(seed, 1,
            // variationsCount + 1) is appended; otherwise the base name is used.
            if(
                variationsCount > 0 &&
                Rand.NextBoolBySeed(
                    50, seed - (int)AvailableSidesList[i])
                )
            {
                assetPath += "_" + Rand.NextBySeed(seed, 1, variationsCount + 1);
            }
            // Removing by value works because the four sides are distinct; walking backwards keeps
            // lower indices valid after the removal.
            AvailableSidesList.Remove(AvailableSidesList[i]);
            // wallIndex is 0-based, hence + 1 for GetOffset, while getAngleBy with 90 gives 90 *
            // wallIndex, so a left wall (3) faces 270.
            GameObject assetGO = Util.instantiate(GetDecoreGOPath(assetPath), parentBlock.Pos + GetOffset(wallIndex + 1),
                                             getAngleBy(wallIndex, 90));
            Util.SetParentGO(assetGO, parentBlock.GO);
            this.parentBlock.decore.Add(assetGO);
        }
    }

    /// <summary>
    /// Runs only for blocks with Y equal to 1, and uses the same side-consuming placement as
    /// windows.
    /// </summary>
    protected virtual void drawFirstFloorAssets(int variationsCount = 0, int seed = 0, int returnChance = 25) {
        if(parentBlock.Y != 1) {
            return;
        }
        drawWallAssets("FirstFloorAsset", variationsCount, seed, returnChance);
    }

    /// <summary>
    /// Puts planks on every side still open, without removing them from AvailableSidesList.
    /// </summary>
    protected virtual void DrawPlanks()
    {
        int i = AvailableSidesList.Count;
        while (i-- > 0)
        {
            int wallIndex = (int)AvailableSidesList[i];

            GameObject decoreGO = Util.instantiate(GetDecoreGOPath("Planks"), parentBlock.Pos + GetOffset(wallIndex + 1),
                                             getAngleBy(wallIndex, 90));
            Util.SetParentGO(decoreGO, parentBlock.GO);
            this.parentBlock.decore.Add(decoreGO);
        }
    }

    /// <summary>
    /// Half of the blocks, by gridSeed * 2, skip this. The rest place timber only when they are a
    /// topmost singleton.
    /// </summary>
    protected void DrawRoofTimber()
    {
        if(Rand.NextBoolBySeed(50, gridSeed * 2)) {
            return;
        }
        if (this.Relation == Block.RelationType.Singleton && parentBlock.HigherBlock == null)
        {
            // Marks the top as used so a later DrawChimney on this block does nothing;
            // DrawRoofTimber must run before DrawChimney for this to matter.
            isTopStored = true;

            string prefabName = Rand.NextBoolBySeed(50, gridSeed + 2) ? "Timber_Curved" : "Timber";

            GameObject decoreGO = Util.instantiate(GetDecoreGOPath(prefabName), parentBlock.Pos + Vector3.up, currentDecoreGORotation);
            Util.SetParentGO(decoreGO, parentBlock.GO);
            parentBlock.decore.Add(decoreGO);
        }
    }

	/// <summary>
	/// Places a chimney on the topmost block, giving a building at most one chimney block. The
	/// first block to draw one becomes parentBlock.Building.ChimneyBlock, and other blocks of that
	/// building then skip; the chimney block itself may draw again.
	/// </summary>
	protected virtual void DrawChimney(bool hasVariations = true, float angle = 0F)
	{
        if(isTopStored){
            return;
        }

        if( // Towers relation won`t accept Chimneys 
            (this.Relation == Block.RelationType.Tower) ||
            (
                ( // the building already has a chimney
                    parentBlock.Building != null &&
                    parentBlock.Building.ChimneyBlock != null
                )
                && 
                (
                // and it is stored at another block of the Building
                    parentBlock.Building.ChimneyBlock != parentBlock
                )
            )
        ) {
            return;
        }
        
        if (parentBlock.HigherBlock == null)
        {
            string prefabName = "";
            if(hasVariations) {
                // Chimney or Chimney_Thin by gridSeed + 2, the same seed DrawRoofTimber uses for
                // its curved choice.
                prefabName = Rand.NextBoolBySeed(50, gridSeed + 2) ? "Chimney" : "Chimney_Thin";
            } else {
                prefabName = "Chimney";
            }

            // Sits 0.07 below the top of the block, turned by the roof's yaw plus angle degrees
            // around Y.
            GameObject decoreGO = Util.instantiate(GetDecoreGOPath(prefabName), parentBlock.Pos + Vector3.up + new Vector3(0F, -0.07F, 0F), currentDecoreGORotation + Vector3.up * angle);
            Util.SetParentGO(decoreGO, parentBlock.GO);
            parentBlock.decore.Add(decoreGO);
            // Blocks with no Building can each have a chimney, since nothing is recorded for them.
            if(parentBlock.Building != null) {
                parentBlock.Building.ChimneyBlock = parentBlock; 
            }
        }
	}

    /// <summary>
    /// Like DrawPlanks but with a different prefab, placed at the block centre with no narrow-tile
    /// offset, and the sides stay in the list.
    /// </summary>
    protected void DrawStraightWallPlanks()
    {
        for (int i = 0; i < AvailableSidesList.Count; i++)
        {
            int wallIndex = (int)AvailableSidesList[i];

            GameObject decoreGO = Util.instantiate(GetDecoreGOPath("Block_Straight_Plank"), parentBlock.Pos,
                                             getAngleBy(wallIndex, 90));
            Util.SetParentGO(decoreGO, parentBlock.GO);
            parentBlock.decore.Add(decoreGO);
        }
    }

    /// <summary>
    /// Walks the open sides in order. Each step may stop placement for all remaining sides, with
    /// chance StackSpawnWeight seeded by gridSeed + i; otherwise it stacks boxes (85 by weight) or
    /// barrels against that side. The sides are not consumed.
    /// </summary>
    protected void DrawStacks()
    {
        for (int i = 0; i < this.AvailableSidesList.Count; i++)
        {
            if(Rand.NextBoolBySeed(settings.StackSpawnWeight, gridSeed + i))
            {
                break;
            }

            StackElement stackElement = Rand.NextBoolBySeed(85, gridSeed * gridSeed - i)
                ? StackElement.Box
                : StackElement.Barrel;

            drawStack(stackElement, AvailableSidesList[i]);
        }
    }

    /// <summary>
    /// Builds the stack around a temporary pivot at the block position so that one rotation swings
    /// every element to the given side, then moves the elements to parentBlock.GO and destroys the
    /// pivot.
    /// </summary>
    protected void drawStack(StackElement stackElement, wallSide wallside)
    {
        // Positions are local to an unrotated stack that points along +Z.
        List<Vector3> posList = getStackElementsPositions(stackElement, wallside);

        GameObject parentGO = (GameObject) Object.Instantiate(Resources.Load(emptyDecorePath));
        parentGO.transform.position = parentBlock.Pos;

        for (int i = 0; i < posList.Count; i++)
        {
            // Vector3.forward pushes the stack one unit out along +Z before rotation. Each element
            // is lowered by 0.25 plus half its height and given a random yaw, a fraction of
            // MaxRotationAngle taken from Rand.NextInSequence(0, 101) / 100.
            GameObject decoreGO = Util.instantiate(
                GetDecoreGOPath(stackElement.Name),
                parentBlock.Pos +
                posList[i] +
                Vector3.forward -
                new Vector3(
                    0,
                    0.25f + stackElement.Height / 2f,
                    0),
                new Vector3(
                    0, Rand.NextInSequence(0, 101) / 100f * stackElement.MaxRotationAngle, 0));

            Util.SetParentGO(decoreGO, parentGO);
            parentBlock.decore.Add(decoreGO);
        }

        // Turns the pivot by 90 degrees per side: for the right side, the stack's +Z offset
        // becomes +X.
        parentGO.transform.rotation = Quaternion.Euler(getAngleBy(wallside));

        // The children are moved out before the pivot is destroyed, so destroying it does not take
        // the elements with it.
        foreach (Transform child in Util.GetChildList(parentGO.transform))
        {
            child.SetParent(parentBlock.GO.transform);
        }

        Object.Destroy(parentGO);
    }

    /// <summary>
    /// Picks a row width and height limit from gridSeed and an item count from gridSeed + side,
    /// then lays the items out as rows stacked upward.
    /// </summary>
    List<Vector3> getStackElementsPositions(StackElement stackElement, wallSide wallside)
    {
        // Row and column sizes use the same seed but different upper bounds passed to
        // Rand.NextBySeed.
        int rowSize = Rand.NextBySeed(gridSeed, 1, stackElement.MaxRowSize + 1);
        int columnSize = Rand.NextBySeed(gridSeed, 1, stackElement.MaxColumnSize + 1);
        int itemsMaxSize = rowSize * columnSize;
        int itemsCount = Rand.NextBySeed(gridSeed + (int) wallside, 1, itemsMaxSize + 1);

        // Full rows and the leftover count: 7 items in rows of 3 give rowCount 2 and remains 1.
        int rowCount = itemsCount / rowSize;
        int remains = itemsCount % rowSize;

        List<Vector3> itemPositions = new List<Vector3>();

        for (int i = 0; i < rowCount; i++)
        {
            // The last full row gets one element fewer. With 7 items in rows of 3 that gives rows
            // of 3, 2 and then 1 from the leftover row, 6 elements in all.
            var elementCount = (i == rowCount - 1) ? rowSize - 1 : rowSize;
            itemPositions.AddRange(getRowPositions(stackElement, elementCount, i));
        }

        // The leftover row sits above the full rows; with remains 0 it adds nothing.
        itemPositions.AddRange(getRowPositions(stackElement, remains, rowCount));

        return itemPositions;
    }

    /// <summary>
    /// Places rowSize elements side by side along X at height rowNumber * Height. With rowSize 3
    /// and Width 1 the centre is 1.5 and the x values are -1.5, -0.5 and 0.5; rowSize 0 yields an
    /// empty list.
    /// </summary>
    List<Vector3> getRowPositions(StackElement stackElement, int rowSize, int rowNumber)
    {
        List<Vector3> positions = new List<Vector3>();
        var center = (rowSize * stackElement.Width) / 2f;
        for (int i = 0; i < rowSize; i++)
        {
            positions.Add(new Vector3(i * stackElement.Width - center, rowNumber * stackElement.Height, 0));
        }

        return positions;
    }

    /// <summary>
    /// Yaw for a side: forward 0, right 90, backward 180, left 270.
    /// </summary>
    Vector3 getAngleBy(wallSide wallside)
    {
        return new Vector3(0, 90 * (int) wallside, 0);
    }
}
