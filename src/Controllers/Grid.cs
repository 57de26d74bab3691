/*
 * Stores the cells of a 3D box in one flat array, and every lookup, store, clear and move goes
 * through the x, y, z indexer. Initialize must run before any access, because it sets the sizes
 * and allocates the array that the indexer reads.
 */
using UnityEngine;
using static UnityEngine.Debug;

public class Grid {
  public Grid() { }
  public void Initialize(int x, int y, int z) {
    xSize = x;
    ySize = y;
    zSize = z;
    cells = new Cell[x * y * z];
  }

  public Cell this[int x, int y, int z] {
    set {
      // Layout is x fastest, then y, then z: with xSize 4 and ySize 3, (1,2,0) maps to 4*3*0 + 4*2
      // + 1 = 9.
      int index = xSize * ySize * z + xSize * y + x;
      cells[index] = value;
    }
    get {
      int index = xSize * ySize * z + xSize * y + x;

      // Only the combined flat index is range-checked, not each axis, and an out-of-range read
      // returns null with a warning instead of throwing.
      if (index > cells.Length - 1) {
        LogWarningFormat("Out of Blocks Bounds: {0}. Last Index is {1}", index, cells.Length - 1);
        return null;
      } else if (index < 0) {
        LogWarningFormat("Index is less than zero. {0}.", index);
        return null;
      }

      return cells[index];
    }
  }
  
  public bool IsStored <T>(int x, int y, int z) where T : Cell {
    return  !((this[x, y, z] as T) == null);
  }
  
  public bool IsStored(int x, int y, int z) {
    return !(this[x, y, z] == null);
  }

  public Cell Get(Vector3 pos) {
    int x = (int)pos.x;
    int y = (int)pos.y;
    int z = (int)pos.z;
    return this[x, y, z];
  }

  public T Get<T>(int x, int y, int z) where T : Cell {
    return this[x, y, z] as T;
  }
  public T Get<T>(Vector3Int pos) where T : Cell {
    return this[pos.x, pos.y, pos.z] as T;
  }

  public Cell       Get(Vector3Int pos) => this[pos.x, pos.y, pos.z];
  /// <summary>
  /// Treats the 2D vector as (x, z) on the fixed layer y = 1.
  /// </summary>
  public Cell       Get(Vector2Int pos) => this[pos.x, 1, pos.y];

  public Grid Clear(Vector3Int pos) {
    this[pos.x, pos.y, pos.z] = null;
    return this;
  }
  
  /// <summary>
  /// The source is cleared before the target is written, so moving a cell onto its own position
  /// keeps it in place.
  /// </summary>
  public Grid Move(Vector3Int from, Vector3Int to) {
    var cell = this[from.x, from.y, from.z];
    this[from.x, from.y, from.z] = null;
    this[to.x, to.y, to.z] = cell;
    return this;
  }
  
  private int xSize;
  private int ySize;
  private int zSize;
  private Cell[] cells;
}
