/*
 * Holds one prerequisite of a tutorial step. DemandType selects which of the other fields
 * AutoResolve and GetDynamicStep read.
 */
using Tutorial;

public class TutorialDemand
{
	public TutorialDemandType DemandType;
	public int CityID;
	public Cash Cash;
	public FeatureType Feature;
	public Specialization Specialization;
	public StructureTypes GridObjectType;
}
