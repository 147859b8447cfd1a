/// <summary>
/// Where the prop store was left (the selected cell and the scroll), so it opens there again.
/// </summary>
public class StoreUIData
{
	public int selectedIndex;
	public float scrollX;
}
