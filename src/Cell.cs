/*
 * Models one grid cell: its coordinates, scene object, structure and build-mode visuals. Touch,
 * grab, move and release are forwarded to the cell's Structure with the cell itself as argument.
 * Turning build mode on disables the colliders under GO, spawns an access cube coloured by the
 * combined cell and structure licence, and listens for soft-currency changes to refresh the
 * dashboard price and the cube colour. Environment assets that overlap the cell are taken out of
 * the shared EnvironmentRegister grid and kept in this cell's list, then written back and shown
 * again on Delete.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cell : ICell
{
	/// <summary>
	/// Filled once from Settings.Data by the static constructor and shared by every cell.
	/// </summary>
	protected static SettingsData settings;
	public int X;
	public int Y;
	public int Z;
	public GameObject GO;
	public StructureTypes Type;
	public GameObject AccesCubeGO;
	public Block_Anim_Script Anim;
	public GameObject DashBoardGO;
	BlockDashbord dashBoard;
	/// <summary>
	/// Resolved through SP when each cell is constructed.
	/// </summary>
	public Grid Grid = SP.Get<Grid>();
	/// <summary>
	/// Assets this cell has hidden and taken out of the register; unloadEnvironmentAssets puts them
	/// back.
	/// </summary>
	public List<EnvironmentAsset> environmentAssets;
    bool buildmode;

	public Cell (Vector3Int pos) 
	{
		Pos = pos;
		X = pos.x;
		Y = pos.y;
		Z = pos.z;
		environmentAssets = new List<EnvironmentAsset> ();
	}
	static Cell ()
	{
		settings = Settings.Data;
	}

	protected static PlayerPreferences prefs { get { return ProgressController.PlayerData.Prefs; } }

	public virtual Structure Structure { get; set; }

	public Vector3Int Pos	 	{ get; set; }
	public Vector3 Rot 			{ get; set; }
	public virtual Licence Licence { get { return Licence.Accepted(); } }

    /// <summary>
    /// Turning build mode off pushes both DashBoardGO and AccesCubeGO back to their pools, so
    /// DrawDashBoard and a prior switch to true must come first.
    /// </summary>
    public virtual bool Buildmode
    {
        get { return buildmode; }
        set
        {
            // Colliders are disabled while building, so the placed object's children are not hit
            // by input.
            if (GO != null) {
                var childs = GO.GetComponentsInChildren<Transform>();
                foreach (var child in childs) {
                    if(child.GetComponent<Collider>() != null) child.GetComponent<Collider>().enabled = !value;
                }
            }
            buildmode = value;
            displayAccessCube (value);
            if (value) {
                Events.CashAmountChanged (Currency.Soft).Subscribe (onSoftCountChanged);            
            } else {
                DashBoardGO.GetComponent<PoolObject>().Push ();
                Events.CashAmountChanged (Currency.Soft).Unsubscribe (onSoftCountChanged);            
            }
        }
    }

	/// <summary>
	/// True spawns a new cube at Pos and Rot; false pushes the current one, so calls must alternate
	/// starting with true.
	/// </summary>
	protected void displayAccessCube(bool value)
	{
        Debug.Log("DisplayAccessCube");
        if (value) {
            AccesCubeGO = Util.instantiate ("Prefabs/Objects/UiObjects/Access_Cube", Pos, Rot);
            // The colour follows the first denied licence of cell and structure, or Allow when
            // both accept.
            setAccessCubeColor ((Licence+Structure.Licence).IsAllowed);
        } else {
            AccesCubeGO.GetComponent<PoolObject> ().Push ();
        }
	}

	private void setAccessCubeColor(bool value)
	{
		string materialName;
        if (value)  materialName = "Access_mat_Allow" ;
        else materialName = "Access_mat_Forb";

		Material mat = Resources.Load ("Graphics/Materials/3D_Ui_Materials/" + materialName, typeof(Material)) as Material;
		AccesCubeGO.GetComponent<Renderer> ().sharedMaterial = mat;

	}

    public virtual void Delete()
	{
		DashBoardGO.GetComponent<PoolObject> ().Push ();
		unloadEnvironmentAssets (); 
	}

	public virtual void Draw()
	{
	}

	/// <summary>
	/// The board is parented to GO's first child and initialised only when GO exists; without GO,
	/// dashBoard stays unset and onSoftCountChanged cannot show a price.
	/// </summary>
	public void DrawDashBoard()
	{
		DashBoardGO = Util.instantiate ("Prefabs/Objects/UiObjects/Dashboards/Block_DashBoard", Pos, Vector3.zero);
		if (GO != null) {
			DashBoardGO.transform.SetParent (GO.transform.GetChild (0));
			dashBoard = DashBoardGO.GetComponent<BlockDashbord> ();
			dashBoard.Initialize (this);
		}
	}

	public virtual void Redraw() 
	{
	}

	public virtual void OnBuildSuccess()
	{
        Buildmode = false;
    }
	protected void onSoftCountChanged()
	{
		dashBoard.DisplayPrice ();
		setAccessCubeColor ((Licence+Structure.Licence).IsAllowed);
	}
	public void storeEnvironmentAsset(Vector3Int pos) 
	{
		// Local name shadows the field; the shared register grid is indexed by x, y and z.
		EnvironmentAssets environmentAssets = Singleton.Singleton<EnvironmentRegister>.Instance.environmentAssets;
		if (environmentAssets [pos.x, pos.y, pos.z] != null) 
		{
			this.environmentAssets.Add (environmentAssets [pos.x, pos.y, pos.z]);
			environmentAssets [pos.x, pos.y, pos.z].Display (false);
			// A multi-cell asset is cleared from every position it covers, e.g. an asset on
			// (3,1,4) and (4,1,4) stored from (3,1,4) nulls both entries.
			foreach (Vector3Int position in environmentAssets [pos.x, pos.y, pos.z].Positions) {
				environmentAssets [position.x, position.y, position.z] = null;
			}
		}
	}
	public void storeEnvironmentAsset()
	{
		storeEnvironmentAsset (new Vector3Int (X, Y, Z));
	}
	private void unloadEnvironmentAsset(EnvironmentAsset asset) 
	{
		if (asset == null)
			return;
		EnvironmentAssets environmentAssets = Singleton.Singleton<EnvironmentRegister>.Instance.environmentAssets;
		// Writes the asset back into each position it covers before showing it again.
		foreach (Vector3Int position in asset.Positions) {
			environmentAssets [position.x, position.y, position.z] = asset;
		}
		this.environmentAssets.Remove (asset);
		asset.Display (true);
	}
	public void storeEnvironmentAssets()
	{
		// Only ground-level cells clear assets, across a 5×5 square centred on the cell: X=10, Z=7
		// checks x 8..12 and z 5..9, 25 positions at y 1.
		if (Y == 1) { for (int x = X - 2; x <= X + 2; ++x) for (int z = Z - 2; z <= Z + 2; ++z) {
				storeEnvironmentAsset (new Vector3Int (x, 1, z));
			} }
	}
	public void unloadEnvironmentAssets()
	{
		// Iterates backwards because unloadEnvironmentAsset removes each item from the list.
		for (int i = environmentAssets.Count - 1; i >= 0; --i) {
			unloadEnvironmentAsset (environmentAssets [i]);
		}
	}
	public virtual void Touch () 				{ Structure.OnTouch (this); }
	public bool Grab () 						{ return Structure.OnGrab (this); }
	public virtual void Move (Vector3Int Pos, Licence licence) 	{ Structure.OnMove (this, Pos, licence); }
	public virtual Licence Release () 			{ return Structure.OnRelease (this); }
}
public class CellDecoration : Cell
{
	public CellDecoration (Vector3Int pos) : base(pos){}
}
