/*
 * Holds a three-dimensional grid of environment assets sized from the current city's GridSize when
 * the grid is constructed. Reads outside the grid return null, and writes outside it are logged
 * and ignored, so callers can probe any coordinate.
 */
using UnityEngine;

public class EnvironmentAssets
{
    public EnvironmentAsset[,,] internalArray;
    private Vector3Int range;

    public EnvironmentAssets() {
        Vector3 gridSize = World.CurrentCity.GridSize;
        range = new Vector3Int((int)gridSize.x, (int)gridSize.y, (int)gridSize.z);
        // Sizes are truncated to whole cells: GridSize (10.7, 5, 8) gives valid indices x 0–9, y
        // 0–4, z 0–7.
        internalArray = new EnvironmentAsset[range.x, range.y, range.z];
    }

    public EnvironmentAsset this[int x, int y, int z]
    {
        get {
            if (isOutOfRange(x, y, z)) {
                return null;
            }

            if (internalArray[x, y, z] != null)
            {
                return internalArray[x, y, z];
            }
            else
            {
                return null;
            }

        }
        set {
            if (isOutOfRange(x, y, z)) {
                Debug.LogError("is out of EnvAssets range ");
                return;
            }
            internalArray[x, y, z] = value;
        }
    }

    bool isOutOfRange(int x, int y, int z) {
        // Upper bounds are exclusive, so an index equal to the size counts as outside.
        if (x >= range.x || y >= range.y || z >= range.z || x < 0 || y < 0 || z < 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void outOfRangeException(int x, int y, int z) {
        if(isOutOfRange(x, y, z))
        {
            throw new System.Exception("Current indexers are OutOfRange: " + x + "," + y + "," + z);
        }
    }
}
