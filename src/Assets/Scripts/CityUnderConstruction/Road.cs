/*
 * One grid cell of road. Construction registers the cell in BuildController.Roads, replacing any
 * earlier occupant, and then settles whether the cell really is a road. Draw reads the four
 * orthogonal neighbours plus the forward-right diagonal and picks a prefab from that pattern. It
 * also places a tree where roads form a 2x2 square and a traffic waypoint at every cell that is
 * not a plain straight or empty. The overloaded == makes a cell that is not a road compare equal
 * to null, so every neighbour check treats such cells as empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Road
{
    /// <summary>
    /// Each member name is put directly into the prefab path "Road/{type}", so the names must match
    /// the prefab files.
    /// </summary>
    public enum types
    {
        Road_Hor,
        Road_Hor_V1,
        Road_Hor_V2,
        Road_Vert,
        Road_Vert_V1,
        Road_Vert_V2,  
        Road_turn_1,
        Road_turn_2,
        Road_turn_3,
        Road_turn_4,
        Road_T_Up,
        Road_T_D,
        Road_T_R,
        Road_T_L,
        Road_X,
        Road_end_L,
        Road_end_R,
        Road_end_D,
        Road_end_Up,
        Empty
    }

    public Block ParentBlock;
    public Block PrevParentBlock;
    public int x, z;
    private Vector3 pos;
    private Vector3 rot;
    public GameObject roadGO;
    private GameObject treeGO;
    public types type;
    public bool isRoad;
    public Road previousRoad;
    /// <summary>
    /// Filled only by Draw, so GetRoadNeighbs, Square and Erase see the grid as it was at the last
    /// Draw.
    /// </summary>
    private Road ForwardRoad, BackRoad, LeftRoad, RightRoad,Diagonalright;
    public WayPoint Waypoint;
    
    public Road(int x, int z, Block parentBlock, bool hasDrawDebugCube = false)
    {
        ParentBlock = parentBlock;
        this.x = x;
        this.z = z;
        pos = new Vector3(x, 1.01f, z);
        rot = new Vector3(0, 0, 0);

        // The old occupant is kept so getResultIsRoad can combine the two placements.
        previousRoad = BuildController.Roads[x, z];
        BuildController.Roads[x, z] = this;

        isRoad = getCurrentIsRoad();
        // This has to run after getCurrentIsRoad, because it reads current.isRoad. If the old cell
        // was a road, the result is the inverse of the current value. For example, a ring cell
        // placed over an existing road becomes not-road, and a cell next to the block placed over
        // a road becomes road.
        isRoad = getResultIsRoad(previousRoad, this);
    }

    public static bool operator ==(Road m1, Road m2)
    {
        if (ReferenceEquals(m1, m2))
        {
            return true;
        }
        if ((object)m1 == null)
            return false;
        // A Road whose isRoad is false equals null, so "cell != null" means "cell holds a real
        // road".
        if ((object)m2 == null && m1.isRoad == false)
            return true;

        return m1.Equals(m2);
    }

    public static bool operator !=(Road m1, Road m2)
    {
        return !(m1 == m2);
    }

    public void Draw()
    {
        // Indexes x±1 and z±1, so the cell must not sit on the outer edge of the Roads array.
        ForwardRoad = BuildController.Roads[x, z + 1];
        BackRoad = BuildController.Roads[x, z - 1];
        LeftRoad = BuildController.Roads[x - 1, z];
        RightRoad = BuildController.Roads[x + 1, z];
        Diagonalright = BuildController.Roads[x + 1, z + 1];

        // The type has to be decided before the prefab path is built and before createWayPoint
        // reads it.
        type = getRoadType();
        var url = Materializer.GetRootPath() + $"Road/{type}";
        roadGO = Util.instantiate(url, pos, rot);
        
        drawTree();
        createWayPoint();
    }

    public void Erase()
    {
        if (roadGO != null)
        {
            roadGO.GetComponent<PoolObject>().Push();
        }
        // Square uses the neighbours cached at Draw to decide whether a tree was created.
        if (Square())
        {
            treeGO.GetComponent<PoolObject>().Push();
        }
        if (Waypoint != null)
        {
            Waypoint.Remove();
        }
    }

    public void Delete()
    {
        Erase();
        // Clears the grid cell; previousRoad is not put back.
        BuildController.Roads[x, z] = null;
    }

    void createWayPoint()
    {
        // Only the exact Road_Hor, Road_Vert and Empty types are skipped, so the straight variants
        // V1 and V2 do get waypoints.
        if (type != types.Empty && type != types.Road_Hor && type != types.Road_Vert)
        {
            Waypoint = new WayPoint(x, 1, z, this);
        }
    }

    public List<Road> GetRoadNeighbs()
    {
        // The list holds only real roads, because the != checks go through the overloaded
        // operator.
        var neighbours = new List<Road>();
        if (ForwardRoad != null)
            neighbours.Add(ForwardRoad);
        if (BackRoad != null)
            neighbours.Add(BackRoad);
        if (LeftRoad != null)
            neighbours.Add(LeftRoad);
        if (RightRoad != null)
            neighbours.Add(RightRoad);
        return neighbours;
    }

    private void drawTree()
    {       
        if (Square())
        {
            var fileNameWithoutExtension = "Small_Tree";
            var url = Materializer.GetRootPath() + $"Road/Decore/{fileNameWithoutExtension}";
            // The tree sits at the centre of the 2x2 square made up of this cell and its right,
            // forward and diagonal neighbours. Its yaw is seeded by x*z.
            treeGO = Util.instantiate(url, new Vector3(x + 0.5f, 0.4f, z + 0.5f), new Vector3(0, Rand.NextBySeed(x * z, 10), 0));

            // The seeded value is divided by 10; a result of 8, for example, gives a scale of 0.8.
            treeGO.transform.localScale = Rand.NextBySeed(x * z, 8, 12)/ 10f * Vector3.one;
            treeGO.AddComponent<PoolObject>();
        }
    }

    bool getCurrentIsRoad()
    {
        // Any cell within one step of the parent block's X,Z (the 3x3 area around it) is not road;
        // anything farther away is.
        return (Math.Abs(ParentBlock.X - x) <= 1 && Math.Abs(ParentBlock.Z - z) <= 1) ? false : true;
    }

    bool getResultIsRoad(Road elder, Road current)
    {
        if (elder != null)
        {
            return (elder.isRoad == true && current.isRoad == true) ? false : true;
        }

        return current.isRoad;
    }

    /// <summary>
    /// Each pattern check fixes all four neighbours, so at most one can match. The 16 combinations
    /// map to 15 types, and the case with no neighbours falls through to Empty.
    /// </summary>
    types getRoadType()
    {
        if (Road_Hor())
            switch (Rand.GetIndexByWeight(new int[] { 75, 25, 15 }, x * z))
            {
                case 0: return types.Road_Hor;
                case 1: return types.Road_Hor_V1;
                case 2: return types.Road_Hor_V2;
                default: throw new Exception("Unknwon Road type detected");
            }
        if (Road_Vert())
            switch (Rand.GetIndexByWeight(new int[] { 75, 75, 15 }, x * z))
            {
                case 0: return types.Road_Vert;
                case 1: return types.Road_Vert_V1;
                case 2: return types.Road_Vert_V2;
                default: throw new Exception("Unknwon Road type detected");
            }
        if (Road_turn_1())
            return types.Road_turn_1;
        if (Road_turn_2())
            return types.Road_turn_2;
        if (Road_turn_3())
            return types.Road_turn_3;
        if (Road_turn_4())
            return types.Road_turn_4;
        if (Road_T_Up())
            return types.Road_T_Up;
        if (Road_T_D())
            return types.Road_T_D;
        if (Road_T_R())
            return types.Road_T_R;
        if (Road_T_L())
            return types.Road_T_L;
        if (Road_X())
            return types.Road_X;
        if (Road_end_L())
            return types.Road_end_L;
        if (Road_end_R())
            return types.Road_end_R;
        if (Road_end_Up())
            return types.Road_end_Up;
        if (Road_end_D())
            return types.Road_end_D;

        return types.Empty;
    }

    bool Road_Hor()
    {
        return (LeftRoad != null && RightRoad != null && ForwardRoad == null && BackRoad == null);
    }

    bool Road_Vert()
    {
        return (LeftRoad == null && RightRoad == null && ForwardRoad != null && BackRoad != null);
    }

    bool Road_turn_1()
    {
        return (LeftRoad != null && RightRoad == null && ForwardRoad == null && BackRoad != null);
    }

    bool Road_turn_2()
    {
        return (LeftRoad == null && RightRoad != null && ForwardRoad == null && BackRoad != null);
    }

    bool Road_turn_3()
    {
        return (LeftRoad == null && RightRoad != null && ForwardRoad != null && BackRoad == null);
    }

    bool Road_turn_4()
    {
        return (LeftRoad != null && RightRoad == null && ForwardRoad != null && BackRoad == null);
    }

    bool Road_T_Up()
    {
        return (LeftRoad != null && RightRoad != null && ForwardRoad != null && BackRoad == null);
    }

    bool Road_T_D()
    {
        return (LeftRoad != null && RightRoad != null && ForwardRoad == null && BackRoad != null);
    }

    bool Road_T_R()
    {
        return (LeftRoad == null && RightRoad != null && ForwardRoad != null && BackRoad != null);
    }

    bool Road_T_L()
    {
        return (LeftRoad != null && RightRoad == null && ForwardRoad != null && BackRoad != null);
    }

    bool Road_X()
    {
        return (LeftRoad != null && RightRoad != null && ForwardRoad != null && BackRoad != null);
    }

    bool Road_end_L()
    {
        return (LeftRoad == null && RightRoad != null && ForwardRoad == null && BackRoad == null);
    }

    bool Road_end_R()
    {
        return (LeftRoad != null && RightRoad == null && ForwardRoad == null && BackRoad == null);
    }

    bool Road_end_D()
    {
        return (LeftRoad == null && RightRoad == null && ForwardRoad != null && BackRoad == null);
    }

    bool Road_end_Up()
    {
        return (LeftRoad == null && RightRoad == null && ForwardRoad == null && BackRoad != null);
    }

    bool Square()
    {
        // True when this cell forms the lower-left corner of a 2x2 block of roads.
        if(Diagonalright!=null && RightRoad!= null && ForwardRoad!= null)
        {
            return true;
        }
        return false;
    }
}
