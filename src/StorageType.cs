/// <summary>
/// Which of the avatar's storages an item sits in: the silo (crops), the barn (stuff), the closet
/// (equipment), the furniture storage and the ticket storage.
/// </summary>
public enum StorageType
{
	Crop,
	Stuff,
	Equipment,
	Furniture,
	Ticket,
}
