/// <summary>
/// Construction lifecycle of a facility, with the same steps as BuildingBuildState.
/// </summary>
public enum FacilityBuildState
{
	NONE,
	FIRSTPLACE,
	CONSTRUCTSTART,
	COMPLETEAUTO,
	COMPLETECLICKED,
	COMPLETENOW,
}
