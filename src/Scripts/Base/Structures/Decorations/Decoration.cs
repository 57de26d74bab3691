/*
 * A multi-cell structure built from a DataDecoration. The constructor instantiates the prefab for
 * the current country and registers one grid cell per data offset around the given position.
 * Moving shifts the view and every cell by the same offset. Release marks all cells built and
 * always returns an accepted licence.
 */
using System.Collections.Generic;
using UnityEngine;

public class Decoration : Structure
{
	private DataDecoration data;
	private GameObject viewGO;
	private GameObject cellsRootGO;

	public Decoration(Vector3Int pos, string decoreId)
	{
		Type = StructureTypes.Decoration;

		data = SP.Get<DecorationsModel>().Get(decoreId);

		viewGO = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Objects/" + World.CurrentCountry.Name + "/Decorations/Decore_" + decoreId));
		viewGO.transform.position = pos;

		Debug.Log ("data.Cells.Count is " + data.Cells.Count);
		CreateCells(data.Cells, pos);

		Debug.Log ("Decoration created");
	}

	/// <summary>
	/// Computed from the cells' Y values instead of a stored field; writes still go to the base
	/// property.
	/// </summary>
	protected override int HighPoint {
		get {
			int result = 0;
			for (int i=0; i < Cells.Count; i++) {
				if (Cells[i].Y > result) {
					result = Cells[i].Y;	
				}
			}
			return result;
		}
		set {
			base.HighPoint = value;
		}
	}

	private void CreateCells(List<Vector3Int> positions, Vector3Int origin)
	{
		Cells = new List<Cell>();

		cellsRootGO = new GameObject("Cells");
		cellsRootGO.transform.SetParent(viewGO.transform, false);

		foreach (var pos in positions)
		{
			CreateCell(pos + origin);
		}
	}

	/// <summary>
	/// Each cell gets an empty GameObject with a BoxCollider, the Block tag and an empty child, and
	/// is written into the grid at its position.
	/// </summary>
	private void CreateCell(Vector3Int p) {
		Debug.Log ("Create Cell in " + p);

		var cell = new Cell(p);
		cell.Structure = this;
		SP.Get<Grid>()[p.x, p.y, p.z] = cell;

		cell.GO = new GameObject("Cell");
		cell.GO.transform.position = cell.Pos;
		cell.GO.transform.tag = "Block";
		cell.GO.AddComponent<BoxCollider>();

		cell.GO.transform.SetParent(cellsRootGO.transform);
		new GameObject("child").transform.SetParent(cell.GO.transform, false);
		cell.DrawDashBoard();

		Cells.Add(cell);
		cell.Buildmode = true;
	}

	public override bool OnGrab(Cell cell)
	{
		foreach (var c in Cells)
		{
			c.Buildmode = true;
		}
		return true;
	}

	/// <summary>
	/// The second pass writes every cell into its new slot after all moves are done, so the result
	/// does not depend on the order in which overlapping cells were moved.
	/// </summary>
	public override void OnMove(Cell cell, Vector3Int Pos, Licence licence)
	{
		viewGO.transform.position += Pos - cell.Pos;

		var offset = Pos - cell.Pos;
		foreach (var c in Cells)
		{
			SP.Get<Grid>().Move(c.Pos, c.Pos + offset);
			c.Pos += offset;
		}
		foreach (var c in Cells)
		{
			SP.Get<Grid>()[c.Pos.x, c.Pos.y, c.Pos.z] = c;
		}
	}
	
	public override Licence OnRelease(Cell cell)
	{
		foreach (var c in Cells)
		{
			c.OnBuildSuccess();
		}

		return Licence.Accepted();
	}
	
	public override void OnTouch(Cell cell)
	{
	}

	public override void OnLeave()
	{
	}
	
	public override List<Cash> GetPrice()
	{
		return this.data.Price;
	}
}
