using QuavaRix.Blueprint;

/// <summary>
/// One kind of crop or stuff in the silo or the barn, and how many of it.
/// </summary>
public class StorageStuffItemData
{
	public Stuff StuffRef;
	public int Count;
}
