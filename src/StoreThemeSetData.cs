using QuavaRix.Blueprint;

/// <summary>
/// A cell of the prop store's theme list: the theme shop, its live event (null for a tutorial
/// theme) and whether all of its pieces are owned.
/// </summary>
public class StoreThemeSetData : IReuseCellData
{
	public StoreThemeSetData(int index, QuavaRix.ThemeShopEvent themeShopEvent, ThemeShop themeShop, bool isCompletePiece)
	{
		Index = index;
		ThemeShopEvent = themeShopEvent;
		ThemeShop = themeShop;
		IsCompletePiece = isCompletePiece;
	}

	public int Index { get; set; }
	public QuavaRix.ThemeShopEvent ThemeShopEvent { get; private set; }
	public ThemeShop ThemeShop { get; private set; }
	public bool IsCompletePiece { get; private set; }
}
