/// <summary>
/// Construction lifecycle of a factory, with the same steps as BuildingBuildState.
/// </summary>
public enum FactoryBuildState
{
	NONE,
	FIRSTPLACE,
	CONSTRUCTSTART,
	COMPLETEAUTO,
	COMPLETECLICKED,
	COMPLETENOW,
}
