/*
 * Inspector-filled list of decoration definitions. Get returns the first entry whose Key matches,
 * or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationsModel : MonoBehaviour
{
	[SerializeField] private List<DataDecoration> decorations;
	
	public DataDecoration Get(string key)
	{
		foreach(DataDecoration item in decorations) {
			if(item.Key == key) {
				return item;
			}
		}
		return null;
	}
}

[System.Serializable]
public class DataDecoration
{
	public string Key;
	public List<Vector3Int> Cells;
	public List<Cash> Price;
}
