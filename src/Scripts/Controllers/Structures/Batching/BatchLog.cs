/*
 * One record of a batch or unbatch request and the place it came from; Building appends these to
 * its BatchLogs.
 */
using System;

public class BatchLog {

	public BatchLog.Placemant Placement;
	public BatchTypes Type;
	public enum Placemant{
		onSeccesBuild,
		OnSpecializationChanged,
		batchPrevBuildingOnForbid,
		batchPrevBuildingWhileBuildMode,
		progressController,
		buildingUpdate,
		Init
	}

	public BatchLog (BatchLog.Placemant placement, BatchTypes type){
		Placement = placement;
		Type = type;
	}
}
