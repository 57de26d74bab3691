/*
 * Serializable record of a building's type, currency and block positions. Lvl is the highest
 * integer Y among the positions, or 0 when the list is empty or every Y is below 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuildingData {
	
	public StructureTypes Type;
	public Currency Currency;

	public List<Vector3> BlockPositions;

	public BuildingData(Currency curr, StructureTypes type) {
		BlockPositions = new List<Vector3> ();
		Currency = curr;
		Type = type;
	}

	public int Lvl {
		get {
			int result = 0;
			foreach (Vector3 blockPos in BlockPositions) {
				if((int)blockPos.y > result) {
					result = (int)blockPos.y;
				}
			}
			return result;
		}
	}
}
