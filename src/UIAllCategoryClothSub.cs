/// <summary>
/// The sub-tabs of the collection screen's clothing tab, in the order of its sub-tab objects: one
/// per socket of the body.
/// </summary>
public enum UIAllCategoryClothSub
{
	Body,
	HeadAcc,
	BodyAcc,
	Hair,
	Face,
}
