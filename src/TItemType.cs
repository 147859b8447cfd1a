/// <summary>
/// The kind of item a TItemView shows: a stored item by its ref, or one of the three moneys.
/// </summary>
public enum TItemType
{
	Stuff,
	Equipment,
	Furniture,
	Ticket,
	Artifact,
	Coin,
	Crystal,
	Heart,
}
