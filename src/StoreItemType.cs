/// <summary>
/// The kind of reward a theme shop exchange item gives.
/// </summary>
public enum StoreItemType
{
	ARTIFACT,
	TICKET,
	SPECIALTY,
}
