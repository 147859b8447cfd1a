/// <summary>
/// Graphics presets, lowest first; QualityController holds one setting for each.
/// </summary>
public enum QualityLevel
{
	Low,
	Medium,
	High,
}
