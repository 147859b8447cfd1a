/// <summary>
/// The closet: the avatar's equipment storage. Worn and kept clothes live in the cloth bag and
/// cloth cabinet lists of MyAvatarData; this only names the storage.
/// </summary>
public class StorageEquipmentData
{
	public StorageType StorageType
	{
		get { return StorageType.Equipment; }
	}
}
