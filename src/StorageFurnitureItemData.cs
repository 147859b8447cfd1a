using QuavaRix.Blueprint;

/// <summary>
/// One kind of furniture in the furniture storage, and how many of it.
/// </summary>
public class StorageFurnitureItemData
{
	public int RefID;
	public Furniture FurnitureRef;
	public int ItemCount;
}
