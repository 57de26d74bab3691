/*
 * Represents one grid block of a building. On creation it registers in the shared grid, reads its
 * neighbours, classifies its shape from which neighbours exist, and then starts a building, joins
 * the one building it touches, or merges several touching buildings into a new one. The shape
 * (Relation) and the building decide which materializer draws the block and whether it floats in
 * build mode. Ground-floor blocks also lay a square of road around themselves; on deletion they
 * clear that square and let nearby ground-floor blocks refill it. The BlockListExtensions
 * namespace supplies the type-filtered link helper used for base links.
 */
using System;
using System.Collections.Generic;
using BlockListExtensions;
using UnityEngine;
using static UnityEngine.Debug;


public class Block : Cell {
  /// <summary>
  /// Road half-width: CreateRoadDot lays a (2*2+1) = 5 by 5 road square centred on the block and
  /// redraws a 7 by 7 ring around it.
  /// </summary>
  private const int RoadRadius = 2;

  private Building building;
  private Building prevBuilding;
  /// <summary>
  /// Zero means no door; any other value is a wall index plus one, as written by leaveDoor.
  /// </summary>
  public int DoorWallIndex = 0;
  /// <summary>
  /// Set during a merge in AssignBuilding to the currency of the building the block belonged to
  /// before.
  /// </summary>
  public Currency PrevBuildingSpec;

  public int cashedBranchId = -1;
  public bool isChecked;

  public bool TouchesAnotherTypeCell;
  /// <summary>
  /// Pooled decoration objects; Erase returns each of them to its pool and empties the list.
  /// </summary>
  public List<GameObject> decore;
   
  public Block SameBlock;
  public Block ForwardBlock, BackwardBlock, RightBlock, LeftBlock, DoubleBottBlock, ForwardRight, BackwardRight, BackwardLeft, ForwardLeft, HigherBlock, BottomBlock, DoubleForwardBlock, DoubleRightBlock, DoubleBackwardBlock, DoubleLeftBlock;
  /// <summary>
  /// Neighbours of the same type from the full horizontal, diagonal and downward set, filled by
  /// addBlockLinks.
  /// </summary>
  public List<Block> BlockLinks;
  /// <summary>
  /// Same-type face neighbours (four sides, below, above), used for joining buildings and handing
  /// over the door.
  /// </summary>
  public List<Block> BaseLinks;
  public Materializer Materializer;
  /// <summary>
  /// Placeholder object shown instead of the block model when DisplayBlock(false) is called.
  /// </summary>
  public GameObject EmptyBlock;
  public RelationType Relation;

  /// <summary>
  /// Neighbours are read before the block stores itself in the grid. Buildmode's setter
  /// dereferences Building, so it runs only after AssignBuilding has linked the block to a
  /// building.
  /// </summary>
  public Block(Vector3Int pos, StructureTypes type) : base(pos) {
    Type = type;
    decore = new List<GameObject>();
    updateRelation();
    SP.Get<Grid>()[X, Y, Z] = this;
    BuildController.BlocksCount++;
    AssignBuilding();
    Buildmode = true;
    DrawDashBoard();

    EmptyBlock = 
      Util.instantiate(
        "Prefabs/Objects/UiObjects/HelperObjects/EmptyBlock", 
        Pos, 
        Rot
      );
    EmptyBlock.SetActive(false);
    // With road updates enabled, roads appear at placement; otherwise OnBuildSuccess creates them.
    if(prefs.RoadsUpdateEnabled)CreateRoadDot();
  }

  public bool HasDoor => DoorWallIndex != 0;
  public Building Building {
    get => building;
    // The old building is kept as previous only when one exists and the currency changes.
    // PrevBuilding falls back to the current building, so the first reassignment compares against
    // the current building itself.
    set {
      if (building != null && PrevBuilding.Currency != value.Currency)
        prevBuilding = building;
      building = value;
    }
  }
  public Building PrevBuilding {
    get {
      if (prevBuilding == null) return building;
      return prevBuilding;
    }
  }
  public bool IsFirstFloor => Y == 1;

  public override Licence Licence {
    get {
      // A block touching any block of another type is denied, whatever the base licence says.
      if (TouchesAnotherTypeCell) return Licence.Denied(Build.DenyReasons.TooClosetoAnotherBuilding);
      return base.Licence;
    }
  }
  public override bool Buildmode {
    set {
      base.Buildmode = value;
      // Entering build mode lifts floatable blocks by 0.3 units and leaving lowers them by the
      // same amount.
      floatBlock(0.3f, value);
      // The dashboard is hidden only while in build mode with a licence that is not allowed;
      // outside build mode it is always shown.
      Building.Dashboard.enabled = value ? this.Structure.Licence.IsAllowed ? true : false : true;
    }
    get => base.Buildmode;
  }
  public override Structure Structure {
    get => Building;
    set => Building = value as Building;
  }
  /// <summary>
  /// Blocks with no horizontal neighbours, or with an unclassified shape, are the ones that float.
  /// </summary>
  private bool isBlockFloatable =>
    Relation == RelationType.Singleton
    || Relation == RelationType.Tower
    || Relation == RelationType.Undefined;

  public override void OnBuildSuccess() {
    base.OnBuildSuccess();
    forceScale();
    Building.OnSuccessfulBuild();
    // Mirrors the constructor: roads are laid here only when they weren't laid at placement.
    if (!prefs.RoadsUpdateEnabled) CreateRoadDot();
  }

  private void forceScale() =>
    GO.GetComponentInChildren<Animation>(true).transform.localScale = Vector3.one;

  private void floatBlock(float distance, bool direction) {
    int directionVal;
    if (direction) directionVal = 1;
    else           directionVal = -1;

    if (isBlockFloatable)
      GO.transform.position += Vector3.up * distance * directionVal;
  }

  /// <summary>
  /// Shape and materializer are recomputed on each draw because neighbours may have changed since
  /// the last one. Colliders stay off while build mode is on.
  /// </summary>
  public override void Draw() {
    updateRelation();
    Materializer = GetMaterializer();
    foreach (var collider in GO.GetComponentsInChildren<Collider>()) collider.enabled = !Buildmode;
    Building.SetParentFor(GO);
    Anim = GO.GetComponent<Block_Anim_Script>();
  }

  private void updateRelation() {
    updateBlockLinks();
    Relation = getRelation();
  }
  private bool detectMode() {
    if (StateController.CurrentState == State.build) return true;
    return false;
  }

  public override void Redraw() {
    // Erasing first returns the old pooled objects before Draw builds the new appearance.
    Erase();
    Draw();
  }
  public virtual void Erase() {
    if (GO == null) return;
    forceScale();
    GO.GetComponent<PoolObject>().Push();

    foreach (var obj in decore)
      obj.GetComponent<PoolObject>().Push();
    decore.Clear();
  }
  /// <summary>
  /// Order matters here: the door is handed to a neighbour while BaseLinks is still valid, and the
  /// grid cell is cleared before RemoveRoadDot so that this block is not picked up when nearby
  /// roads are rebuilt. Setting Buildmode to false lowers a floated block and re-enables the
  /// dashboard.
  /// </summary>
  public override void Delete() {
    base.Delete();
    Erase();
    leaveDoor();
    EmptyBlock.GetComponent<PoolObject>().Push();
    SP.Get<Grid>()[X, Y, Z] = null;
    BuildController.BlocksCount--;
    Buildmode = false;
    Building.OnBlockDelete(this);
    if(prefs.RoadsUpdateEnabled || StateController.CurrentState != State.build)
        RemoveRoadDot();
  }

  private void leaveDoor() {
    if (HasDoor && BaseLinks.Count > 0) {
      // The direction from this block to the neighbour picks the wall, and the +1 keeps the value
      // nonzero so HasDoor is true on the receiver.
      BaseLinks[0].DoorWallIndex = (int) Materializer.WallsideByDir(BaseLinks[0].Pos - Pos) + 1;
    }
  }


  /// <summary>
  /// Market buildings and buildings with a non-default currency get their own materializer.
  /// Otherwise the level decides: 1 is hovel, 2 is wooden, 3 is stone on the first floor and wooden
  /// above, and 4 or any other level is castle. A block with no building is treated as level 1.
  /// </summary>
  public virtual Materializer GetMaterializer() {
    int bldgLvl = 1;
    if (Building != null) {
      if (Building is MarketBuilding) return new DefMarketMaterilizer(this);
      bldgLvl = Building.Lvl;
      if (Building.Currency != Currency.Def)
        return GetMatBySpec(this, Building.Currency);
    }

    if (bldgLvl == 1) return new HovelMaterializer(this);
    if (bldgLvl == 2) return (Y == 1) ? new WoodenMaterializer(this) : new WoodenMaterializer(this);
    if (bldgLvl == 3) return (Y == 1) ? (Materializer)new StoneMaterializer(this) : new WoodenMaterializer(this);
    if (bldgLvl == 4) return new CastleMaterializer(this);
    return new CastleMaterializer(this);
  }

  /// <summary>
  /// Bread maps to bakery, Meat and Wood to bark, Steel and Stone to smithy; any other currency
  /// gets the hovel materializer.
  /// </summary>
  private Materializer GetMatBySpec(Block block, Currency cur) {
    switch (cur) {
      case Currency.Bread:
        return new BakeryMaterializer(block);
      case Currency.Meat:
        return new BarkMaterializer(block);
      case Currency.Steel:
        return new SmithyMaterializer(block);
      case Currency.Stone:
        return new SmithyMaterializer(block);
      case Currency.Wood:
        return new BarkMaterializer(block);
      default:
        return new HovelMaterializer(block);
    }
  }

  /// <summary>
  /// Switches between the full model and the EmptyBlock placeholder; it does nothing until a model
  /// object exists.
  /// </summary>
  public void DisplayBlock(bool value) {
    if (GO == null) return;
    GO.SetActive(value);
    EmptyBlock.SetActive(!value);
  }

  /// <summary>
  /// Runs for ground-floor blocks only. It first erases every road in the 7 by 7 ring, then creates
  /// the 5 by 5 square, then redraws the whole ring, so that roads next to the new square can
  /// redraw against their new neighbours.
  /// </summary>
  public virtual void CreateRoadDot() {
    if (Y != 1)
      return;
    for (int i = X - RoadRadius - 1; i <= X + RoadRadius + 1; i++) {
      for (int j = Z - RoadRadius - 1; j <= Z + RoadRadius + 1; j++) {
        if (BuildController.Roads[i, j] != null)
          BuildController.Roads[i, j].Erase();
      }
    }
    for (int i = X - RoadRadius; i <= X + RoadRadius; i++) {
      for (int j = Z - RoadRadius; j <= Z + RoadRadius; j++) {
        new Road(i, j, this, false);
      }
    }
    for (int i = X - RoadRadius - 1; i <= X + RoadRadius + 1; i++) {
      for (int j = Z - RoadRadius - 1; j <= Z + RoadRadius + 1; j++) {
        if (BuildController.Roads[i, j] != null)
          BuildController.Roads[i, j].Draw();
      }
    }
  }

  /// <summary>
  /// Of this block's 5 by 5 road square, recreates only the cells within 3 of the given centre on
  /// both axes, which is the 7 by 7 area RemoveRoadDot cleared.
  /// </summary>
  public virtual void SpawnRoadsInsideArea(int horAreaCenter, int vertAreaCenter) {
    for (int i = X - RoadRadius; i <= X + RoadRadius; i++) {
      for (int j = Z - RoadRadius; j <= Z + RoadRadius; j++) {
        if (isInsideArea(horAreaCenter, vertAreaCenter, i, j))
          new Road(i, j, this, true);
      }
    }
  }

  private bool isInsideArea(
    int horAreaCenter,
    int vertAreaCenter,
    int horPos,
    int vertPos
  ) {
    // Square test, not a circle: with centre (10,10), position (13,7) is inside and (14,10) is
    // outside.
    if (Math.Abs(horAreaCenter - horPos) <= 3 &&
        Math.Abs(vertAreaCenter - vertPos) <= 3)
      return true;
    return false;
  }

  /// <summary>
  /// Deletes the 7 by 7 road area around the block, then has every ground-floor block within 5
  /// cells refill its share of that area. Five is the farthest distance at which a block's 5 by 5
  /// square still overlaps the cleared 7 by 7 area: a block at X+5 covers X+3 to X+7. A final
  /// redraw of the area follows.
  /// </summary>
  public void RemoveRoadDot() {
    if (Y != 1)
      return;
    for (int i = X - RoadRadius - 1; i <= X + RoadRadius + 1; i++) {
      for (int j = Z - RoadRadius - 1; j <= Z + RoadRadius + 1; j++) {
        if (BuildController.Roads[i, j] != null)
          BuildController.Roads[i, j].Delete();
      }
    }
    var rebuildBlocks = new List<Block>();
    for (int i = X - RoadRadius * 2 - 1; i <= X + RoadRadius * 2 + 1; i++) {
      for (int j = Z - RoadRadius * 2 - 1; j <= Z + RoadRadius * 2 + 1; j++) {
        // Coordinates are filtered against the grid bounds before the grid is queried.
        if (BuildController.isInsideGrid(new Vector3Int(i, 1, j)) &&
             SP.Get<Grid>().IsStored<Block>(i, 1, j))
          rebuildBlocks.Add(SP.Get<Grid>().Get<Block>(i, 1, j));
      }
    }
    foreach (var rebuildBlock in rebuildBlocks)
      rebuildBlock.SpawnRoadsInsideArea(X, Z);
    for (int i = X - RoadRadius - 1; i <= X + RoadRadius + 1; i++) {
      for (int j = Z - RoadRadius - 1; j <= Z + RoadRadius + 1; j++) {
        if (BuildController.Roads[i, j] != null)
          BuildController.Roads[i, j].Draw();
      }
    }
  }

  /// <summary>
  /// Forward is +Z, right is +X, higher is +Y. The lookups take blocks of any type; Type is
  /// filtered only later.
  /// </summary>
  private void updateBlockLinks() {
    SameBlock = Grid.Get<Block>(X + 0, Y, Z + 0);
    ForwardBlock = Grid.Get<Block>(X + 0, Y, Z + 1);  
    BackwardBlock = Grid.Get<Block>(X + 0, Y, Z - 1);
    RightBlock = Grid.Get<Block>(X + 1, Y, Z + 0);
    LeftBlock = Grid.Get<Block>(X - 1, Y, Z + 0);
    HigherBlock = Grid.Get<Block>(X + 0, Y + 1, Z + 0);

    DoubleForwardBlock = Grid.Get<Block>(X + 0, Y, Z + 2);
    DoubleRightBlock   = Grid.Get<Block>(X + 2, Y, Z + 0);     
    DoubleBackwardBlock= Grid.Get<Block>(X + 0, Y, Z - 2);
    DoubleLeftBlock    = Grid.Get<Block>(X - 2, Y, Z + 0);

    ForwardRight = Grid.Get<Block>(X + 1, Y, Z + 1);
    BackwardRight = Grid.Get<Block>(X + 1, Y, Z - 1);
    BackwardLeft = Grid.Get<Block>(X - 1, Y, Z - 1);
    ForwardLeft = Grid.Get<Block>(X - 1, Y, Z + 1);
    
    // The guards keep the y coordinate from going negative on the lowest layers.
    BottomBlock = (Y>=1)? Grid.Get<Block>(X + 0, Y - 1, Z + 0) : null;
    DoubleBottBlock = (Y>=2)? Grid.Get<Block>(X + 0, Y - 2, Z + 0) : null;

    // HigherBlock is not in this array, so a block above affects neither BlockLinks nor
    // TouchesAnotherTypeCell.
    addBlockLinks(new[] {
      SameBlock,
      ForwardBlock, BackwardBlock, RightBlock, LeftBlock, 
      BottomBlock, DoubleBottBlock, DoubleForwardBlock, DoubleRightBlock, DoubleBackwardBlock, DoubleLeftBlock,
      ForwardRight, BackwardRight, BackwardLeft, ForwardLeft,
    });
  }

  /// <summary>
  /// A non-null neighbour of another type sets TouchesAnotherTypeCell, which denies the licence.
  /// BaseLinks is also refreshed here, so a relation update keeps it current.
  /// </summary>
  private void addBlockLinks(Block[] links) {
    BlockLinks = new List<Block>();
    var touchesAnotherTypeCell = false;

    for (int i = 0; i < links.Length; i++) {
      if (links[i] == null) continue;
      if (links[i].Type == Type) BlockLinks.Add(links[i]);
      else touchesAnotherTypeCell = true;
    }
    TouchesAnotherTypeCell = touchesAnotherTypeCell;
    BaseLinks = getBaseLinks();
  }

  /// <summary>
  /// Shape of a block computed by getRelation from which neighbouring grid positions hold a block
  /// of any type.
  /// </summary>
  public enum RelationType {
    Singleton,
    TwinF,
    TwinR,
    TwinB,
    TwinL,
    TShape_OneSided_Forward,
    TShape_OneSided_Right,
    TShape_OneSided_Backward,
    TShape_OneSided_Left,
    TWideShape_OneSided_Forward,
    TWideShape_OneSided_Right,
    TWideShape_OneSided_Backward,
    TWideShape_OneSided_Left,
    TWideFlip_OneSided_Forward,
    TWideFlip_OneSided_Right,
    TWideFlip_OneSided_Backward,
    TWideFlip_OneSided_Left,
    Cross_OneSided_FLtoBR,
    Cross_OneSided_FRtoBL,
    XBlend_OneSided_1,
    XBlend_OneSided_2,
    XBlend_OneSided_3,
    XBlend_OneSided_4,
    Corner_Outer_OneSided_BackwardLeft,
    Corner_Outer_OneSided_BackwardRight,
    Corner_Outer_OneSided_ForwardRight,
    Corner_Outer_OneSided_ForwardLeft,
    Corner_Inner_OneSided_1,
    Corner_Inner_OneSided_2,
    Corner_Inner_OneSided_3,
    Corner_Inner_OneSided_4,
    StraightF_OneSided,
    StraightR_OneSided,
    StraightB_OneSided,
    StraightL_OneSided,
    Corner_Outer_BothSided_BackwardLeft,
    Corner_Outer_BothSided_BackwardRight,
    Corner_Outer_BothSided_ForwardRight,
    Corner_Outer_BothSided_ForwardLeft,
    StraightHor_BothSided,
    StraightVert_BothSided,
    Inner,
    Tower,
    TowerSegment,
    End2,
    End4,
    End3,
    End1,
    Cross_BothSided,
    TShape_BothSided_Forward,
    TShape_BothSided_Right,
    TShape_BothSided_Backward,
    TShape_BothSided_Left,
    Undefined
  }

  #region fg

  /// <summary>
  /// Tests run in order and the first match wins, so the looser patterns further down only apply
  /// after the stricter ones have failed. For example, Right, Forward and ForwardRight alone give
  /// Corner_Outer_OneSided_ForwardRight; the same without ForwardRight falls through to
  /// Corner_Outer_BothSided_ForwardRight. Diagonals are ignored for Singleton, and a block with
  /// only vertical neighbours ends as Tower (two below, none above) or TowerSegment.
  /// </summary>
  private RelationType getRelation() {
    if (RightBlock == null
     && ForwardBlock == null
     && LeftBlock == null
     && BackwardBlock == null
     && BottomBlock == null
     && HigherBlock == null
     ) return RelationType.Singleton;
    if (LeftBlock != null
     && RightBlock != null
     && BackwardBlock != null
     && ForwardBlock != null
     && ForwardLeft != null
     && ForwardRight != null
     && BackwardLeft != null
     && BackwardRight != null
     ) return RelationType.Inner;
    if (LeftBlock != null
     && RightBlock != null
     && BackwardBlock != null
     && ForwardBlock != null
     && ForwardLeft != null
     && ForwardRight == null
     && BackwardLeft == null
     && BackwardRight != null
     ) return RelationType.Cross_OneSided_FLtoBR;
    if (LeftBlock != null
     && RightBlock != null
     && BackwardBlock != null
     && ForwardBlock != null
     && ForwardLeft == null
     && ForwardRight != null
     && BackwardLeft != null
     && BackwardRight == null
     ) return RelationType.Cross_OneSided_FRtoBL;
    if (BackwardBlock != null
     && BackwardLeft != null
     && LeftBlock != null
     && RightBlock != null
     && ForwardBlock != null
     && ForwardRight == null
     && ForwardLeft == null
     && BackwardRight == null
     ) return RelationType.XBlend_OneSided_1;
    if (LeftBlock != null
     && ForwardLeft != null
     && ForwardBlock != null
     && BackwardBlock != null
     && RightBlock != null
     && BackwardRight == null
     && ForwardRight == null
     && BackwardLeft == null
     ) return RelationType.XBlend_OneSided_2;
    if (ForwardBlock != null
     && ForwardRight != null
     && RightBlock != null
     && LeftBlock != null
     && BackwardBlock != null
     && BackwardLeft == null
     && BackwardRight == null
     && ForwardLeft == null
     ) return RelationType.XBlend_OneSided_3;
    if (RightBlock != null
     && BackwardRight != null
     && BackwardBlock != null
     && ForwardBlock != null
     && LeftBlock != null
     && ForwardLeft == null
     && BackwardLeft == null
     && ForwardRight == null
     ) return RelationType.XBlend_OneSided_4;
    if (RightBlock != null
     && ForwardBlock != null
     && LeftBlock == null
     && BackwardBlock == null
     && ForwardRight != null
     ) return RelationType.Corner_Outer_OneSided_ForwardRight;
    if (RightBlock == null
     && ForwardBlock != null
     && LeftBlock != null
     && BackwardBlock == null
     && ForwardLeft != null
     ) return RelationType.Corner_Outer_OneSided_ForwardLeft;
    if (RightBlock == null
     && ForwardBlock == null
     && LeftBlock != null
     && BackwardBlock != null
     && BackwardLeft != null
     ) return RelationType.Corner_Outer_OneSided_BackwardLeft;
    if (RightBlock != null
     && ForwardBlock == null
     && LeftBlock == null
     && BackwardBlock != null
     && BackwardRight != null
     ) return RelationType.Corner_Outer_OneSided_BackwardRight;
    if (RightBlock != null
     && BackwardRight == null
     && BackwardBlock != null
     && LeftBlock != null
     && ForwardBlock != null
     && ForwardLeft != null
     && BackwardLeft != null
     && ForwardRight != null
     ) return RelationType.Corner_Inner_OneSided_1;
    if (BackwardBlock != null
     && BackwardLeft == null
     && LeftBlock != null
     && ForwardBlock != null
     && RightBlock != null
     && ForwardRight != null
     && ForwardLeft != null
     && BackwardRight != null
     ) return RelationType.Corner_Inner_OneSided_2;
    if (LeftBlock != null
     && ForwardLeft == null
     && ForwardBlock != null
     && RightBlock != null
     && BackwardBlock != null
     && BackwardRight != null
     && ForwardRight != null
     && BackwardLeft != null
     ) return RelationType.Corner_Inner_OneSided_3;
    if (ForwardBlock != null
     && ForwardRight == null
     && RightBlock != null
     && BackwardBlock != null
     && LeftBlock != null
     && BackwardLeft != null
     && BackwardRight != null
     && ForwardLeft != null
     ) return RelationType.Corner_Inner_OneSided_4;
    if (RightBlock != null
     && LeftBlock != null
     && BackwardBlock != null
     && ForwardBlock == null
     && BackwardLeft != null
     && BackwardRight != null
     ) return RelationType.StraightF_OneSided;
    if (RightBlock == null
     && LeftBlock != null
     && BackwardBlock != null
     && ForwardBlock != null
     && ForwardLeft != null
     && BackwardLeft != null
     ) return RelationType.StraightR_OneSided;
    if (RightBlock != null
     && LeftBlock != null
     && BackwardBlock == null
     && ForwardBlock != null
     && ForwardLeft != null
     && ForwardRight != null
     ) return RelationType.StraightB_OneSided;
    if (RightBlock != null
     && LeftBlock == null
     && BackwardBlock != null
     && ForwardBlock != null
     && ForwardRight != null
     && BackwardRight != null
     ) return RelationType.StraightL_OneSided;
    if (LeftBlock != null
     && RightBlock != null
     && BackwardBlock != null
     && BackwardLeft != null
     && BackwardRight != null
     && ForwardBlock != null
     && ForwardLeft == null
     && ForwardRight == null
     ) return RelationType.TShape_OneSided_Forward;
    if (LeftBlock != null
     && ForwardLeft != null
     && BackwardLeft != null
     && ForwardRight == null
     && BackwardRight == null
     && RightBlock != null
     && BackwardBlock != null
     && ForwardBlock != null
     ) return RelationType.TShape_OneSided_Right;
    if (LeftBlock != null
     && RightBlock != null
     && BackwardBlock != null
     && ForwardBlock != null
     && ForwardLeft != null
     && ForwardRight != null
     && BackwardLeft == null
     && BackwardRight == null
     ) return RelationType.TShape_OneSided_Backward;
    if (LeftBlock != null
     && RightBlock != null
     && ForwardRight != null
     && BackwardRight != null
     && ForwardLeft == null
     && BackwardLeft == null
     && BackwardBlock != null
     && ForwardBlock != null
     ) return RelationType.TShape_OneSided_Left;
    if (ForwardBlock == null
     && BackwardRight == null
     && BackwardBlock != null
     && LeftBlock != null
     && BackwardLeft != null
     && RightBlock != null
     ) return RelationType.TWideShape_OneSided_Forward;
    if (RightBlock == null
     && BackwardLeft == null
     && LeftBlock != null
     && ForwardBlock != null
     && ForwardLeft != null
     && BackwardBlock != null
     ) return RelationType.TWideShape_OneSided_Right;
    if (BackwardBlock == null
     && ForwardLeft == null
     && ForwardBlock != null
     && RightBlock != null
     && ForwardRight != null
     && LeftBlock != null
     ) return RelationType.TWideShape_OneSided_Backward;
    if (LeftBlock == null
     && ForwardRight == null
     && RightBlock != null
     && BackwardBlock != null
     && BackwardRight != null
     && ForwardBlock != null
     ) return RelationType.TWideShape_OneSided_Left;
    if (BackwardLeft == null
     && BackwardBlock != null
     && RightBlock != null
     && BackwardRight != null
     && LeftBlock != null
     && ForwardBlock == null
     ) return RelationType.TWideFlip_OneSided_Forward;
    if (ForwardLeft == null
     && LeftBlock != null
     && BackwardBlock != null
     && BackwardLeft != null
     && ForwardBlock != null
     && RightBlock == null
     ) return RelationType.TWideFlip_OneSided_Right;
    if (ForwardRight == null
     && ForwardBlock != null
     && LeftBlock != null
     && ForwardLeft != null
     && RightBlock != null
     && BackwardBlock == null
     ) return RelationType.TWideFlip_OneSided_Backward;
    if (BackwardRight == null
     && RightBlock != null
     && ForwardBlock != null
     && ForwardRight != null
     && BackwardBlock != null
     && LeftBlock == null
     ) return RelationType.TWideFlip_OneSided_Left;
    if (RightBlock != null
     && ForwardBlock != null
     && LeftBlock == null
     && BackwardBlock == null
     && ForwardRight == null
     ) return RelationType.Corner_Outer_BothSided_ForwardRight;
    if (RightBlock == null
     && ForwardBlock != null
     && LeftBlock != null
     && BackwardBlock == null
     && ForwardLeft == null
     ) return RelationType.Corner_Outer_BothSided_ForwardLeft;
    if (RightBlock == null
     && ForwardBlock == null
     && LeftBlock != null
     && BackwardBlock != null
     && BackwardLeft == null
     ) return RelationType.Corner_Outer_BothSided_BackwardLeft;
    if (RightBlock != null
     && ForwardBlock == null
     && LeftBlock == null
     && BackwardBlock != null
     && BackwardRight == null
     ) return RelationType.Corner_Outer_BothSided_BackwardRight;
    if (RightBlock != null
     && LeftBlock != null
     && BackwardBlock == null
     && ForwardBlock == null
     ) return RelationType.StraightHor_BothSided;
    if (RightBlock == null
     && LeftBlock == null
     && BackwardBlock != null
     && ForwardBlock != null
     ) return RelationType.StraightVert_BothSided;
    if (LeftBlock != null
     && RightBlock != null
     && BackwardBlock != null
     && ForwardBlock != null
     && ForwardLeft == null
     && ForwardRight == null
     && BackwardLeft == null
     && BackwardRight == null
     ) return RelationType.Cross_BothSided;
    if (BackwardBlock != null
     && RightBlock == null
     && ForwardBlock == null
     && LeftBlock == null
     ) return RelationType.End1;
    if (LeftBlock != null
     && BackwardBlock == null
     && RightBlock == null
     && ForwardBlock == null
     ) return RelationType.End2;
    if (ForwardBlock != null
     && LeftBlock == null
     && BackwardBlock == null
     && RightBlock == null
     ) return RelationType.End3;
    if (RightBlock != null
     && ForwardBlock == null
     && LeftBlock == null
     && BackwardBlock == null
     ) return RelationType.End4;
    if (LeftBlock == null
     && RightBlock == null
     && BackwardBlock == null
     && ForwardBlock == null
     && BottomBlock != null
     && DoubleBottBlock != null
     && HigherBlock == null
     ) return RelationType.Tower;
    if (RightBlock == null
     && ForwardBlock == null
     && LeftBlock == null
     && BackwardBlock == null
     && (BottomBlock != null || HigherBlock != null)
     ) return RelationType.TowerSegment;
    if (LeftBlock != null
     && RightBlock != null
     && ForwardBlock != null
     && BackwardBlock == null
     && ForwardRight == null
     && ForwardLeft == null
     ) return RelationType.TShape_BothSided_Forward;
    if (ForwardBlock != null
     && BackwardBlock != null
     && RightBlock != null
     && LeftBlock == null
     && BackwardRight == null
     && ForwardRight == null
     ) return RelationType.TShape_BothSided_Right;
    if (RightBlock != null
     && LeftBlock != null
     && BackwardBlock != null
     && ForwardBlock == null
     && BackwardLeft == null
     && BackwardRight == null
     ) return RelationType.TShape_BothSided_Backward;
    if (BackwardBlock != null
     && ForwardBlock != null
     && LeftBlock != null
     && RightBlock == null
     && ForwardLeft == null
     && BackwardLeft == null
     ) return RelationType.TShape_BothSided_Left;
    return RelationType.Undefined;
  }

  /// <summary>
  /// Compares each entry's Building against every other entry and removes the entry at i on a
  /// match. firstMB stays fixed for the rest of the inner loop even after the list shrinks.
  /// </summary>
  private void removeDuplicatesMB(List<Block> templist) {
    for (int i = 0; i < templist.Count; i++) {
      var firstMB = templist[i].Building;
      for (int j = 0; j < templist.Count; j++) {
        var secondMB = templist[j].Building;
        if (i != j && firstMB == secondMB) templist.RemoveAt(i);
      }
    }
  }

  private void removeDiffObjects(List<Block> templist) {
    templist.RemoveAll(item => item.Type != Type);
  }

  /// <summary>
  /// Returns null for any structure type other than Building and Market.
  /// </summary>
  public static Building GetNewBuilding(Block block) {
    switch (block.Type) {
      case StructureTypes.Building:
        return new HouseBuilding(block);
      case StructureTypes.Market:
        return new MarketBuilding(block);
      default:
        return null;
    }
  }

  /// <summary>
  /// A Singleton gets a fresh building. Relation counts neighbours of any type, so a block touching
  /// only other-type blocks is not a Singleton; its BaseLinks is empty, and it also gets a new
  /// building through the merge branch. Exactly one neighbouring building means joining it.
  /// </summary>
  public virtual void AssignBuilding() {
    BaseLinks = getBaseLinks();

    Building assingingBuilding;
    if (Relation == RelationType.Singleton)
      assingingBuilding = GetNewBuilding(this);
    else {
      removeDuplicatesMB(BaseLinks);
      removeDiffObjects(BaseLinks);

      if (BaseLinks.Count == 1) {
        assingingBuilding = BaseLinks[0].Building;
        assingingBuilding.Cells.Add(this);
        assingingBuilding.UnbatchBlocks(BatchLog.Placemant.buildingUpdate);
      } else {
        assingingBuilding = GetNewBuilding(this);
        for (int i = 0; i < BaseLinks.Count; i++) {
          var members = BaseLinks[i].Building.Cells;
          for (int j = 0; j < members.Count; j++) {
            Block block = (Block) members[j];
            block.PrevBuildingSpec = block.building.Currency;
            assingingBuilding.Add(block);
          }
          if (BaseLinks[i].Building.Currency != assingingBuilding.Currency)
            assingingBuilding.IsCurrencyChanged = true;
          assingingBuilding.DisplayBlocks(true);
          BaseLinks[i].Building.Destroy();
        }
      }
    }
    // Runs for every branch, after the building's block set is final.
    assingingBuilding.OnBlockAdded(Pos);
  }
  #endregion
  private List<Block> getBaseLinks() {
    List<Block> link = new List<Block>();
    link.AddLinks(Type, new[] {
      ForwardBlock, BackwardBlock, LeftBlock, RightBlock, BottomBlock, HigherBlock
    });

    return link;
  }
}

namespace BlockListExtensions {
  public static class BlockExtensions {
    /// <summary>
    /// Appends only the non-null blocks whose type equals referenceType.
    /// </summary>
    public static void AddLinks(this List<Block> links, StructureTypes referenceType, params Block[] blocks) {
      for (int i = 0; i < blocks.Length; i++) {
        if (blocks[i] != null && blocks[i].Type == referenceType)
          links.Add(blocks[i]);
      }
    }
  }
}
