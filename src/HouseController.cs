using UnityEngine;

/// <summary>
/// The player's house on the field. Items sent home fly to its holder point over the roof, and
/// the house locator points at it while it is off screen. Its actions go in and upgrade it.
/// </summary>
public class HouseController : BuildingController
{
	const float HolderHeight = 3f;

	HouseData data;

	public HouseController(HouseData data)
		: base(data, data.HouseRef.ID, data.HouseRef.BundleNumber, data.HouseRef.Name, data.HouseRef.Area, data.HouseRef.PivotOffset)
	{
		this.data = data;
	}

	public new HouseData GetData()
	{
		return data;
	}

	public Vector3 GetHolderPos()
	{
		return GetGameObject().transform.position + Vector3.up * HolderHeight;
	}

	protected override void OnLoad()
	{
		base.OnLoad();
		GOHelper.GetComponent<HouseActionEnter>(physicalObject.gameObject);
		GOHelper.GetComponent<HouseActionUpgrade>(physicalObject.gameObject);
	}

	public void ShowHouseLocator()
	{
		HouseLocatorWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<HouseLocatorWidget>("House Locator Widget");
		widget.attachTr = GetGameObject().transform;
		widget.Show();
	}
}
