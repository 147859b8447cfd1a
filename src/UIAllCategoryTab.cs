/// <summary>
/// The category tabs of the collection screen, in the order of its tab objects.
/// </summary>
public enum UIAllCategoryTab
{
	Cloth,
	Furniture,
	Field,
}
