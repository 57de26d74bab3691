/*
 * A Building that takes its Currency from the current selection and stays in
 * BuildController.HouseBuildingList until destroyed; the count of that list feeds the price
 * formulas.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseBuilding: Building {
 
	public HouseBuilding(Block block): base(block) {
		Type = StructureTypes.Building;
		DashboardOffset = new Vector3(0f, 0.3f, 0f);
		Currency = BuildController.SelectedSpecialization;
		BuildController.HouseBuildingList.Add (this);
		GO.name = "buildingGO";
	}

	public override void Destroy() {
		base.Destroy();
		BuildController.HouseBuildingList.Remove(this);
	}
}
