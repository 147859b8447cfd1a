/// <summary>
/// Construction lifecycle of a ranch, with the same steps as BuildingBuildState.
/// </summary>
public enum RanchBuildState
{
	NONE,
	FIRSTPLACE,
	CONSTRUCTSTART,
	COMPLETEAUTO,
	COMPLETECLICKED,
	COMPLETENOW,
}
