/// <summary>
/// The beauty shop of the town shown: the button goes in as the house's does, VisitBuildingJob
/// putting the player in the beauty shop's room with its chair.
/// </summary>
public class BeautyShopActionEnter : HouseActionEnter
{
	protected override IJob EnterJob()
	{
		return new VisitBuildingJob(ManagerBase<DataManager>.Instance.GetBuilding<BeautyShopData>().ID, false);
	}
}
