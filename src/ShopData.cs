using System;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A shop of the town (a beauty shop is a BeautyShopData): its grade's blueprint, when its
/// building is done, the items on its display stands and whether it changed since the player
/// last looked.
/// </summary>
public class ShopData : BuildingData
{
	public QuavaRix.Blueprint.Shop ShopRef { get; private set; }
	/// <summary>
	/// Set for beauty shops only.
	/// </summary>
	public QuavaRix.Blueprint.BeautyShop BeautyShopRef { get; protected set; }
	public DateTime BuildAt { get; protected set; }
	public bool BuildCompleted { get; protected set; }
	public List<ShopItem> DpItems { get; private set; }
	public DateTime DpItemExpireAt { get; private set; }
	public bool ShopChanged { get; set; }
	public ShopInteriorData InteriorData { get; private set; }

	public ShopData Set(int shopNo, int shopRefID, GrPos pos, Direction direction)
	{
		base.Set(new InstanceID(IdentifierType.Shop, shopNo), new InstanceID(IdentifierType.ShopInterior, shopRefID), pos, direction);
		SetShopRefID(shopRefID);
		return this;
	}

	public void SetShopRefID(int shopRefID)
	{
		SetInteriorId(shopRefID);
		ShopRef = BlueprintStorage.Instance.Tables.Shop[shopRefID];
	}

	public void SetBuildAt(DateTime buildAt, bool completed)
	{
		BuildAt = buildAt;
		BuildCompleted = completed;
	}

	public bool IsWaitForBuild()
	{
		return !BuildCompleted && BuildAt > ManagerBase<NetworkManager>.Instance.Now;
	}

	public bool IsWaitForBuildComplete()
	{
		return !BuildCompleted && BuildAt <= ManagerBase<NetworkManager>.Instance.Now;
	}

	/// <summary>
	/// New display items mark the shop changed.
	/// </summary>
	public void SetShopDpItems(List<ShopItem> items, DateTime expireAt)
	{
		DpItems = items;
		DpItemExpireAt = expireAt;
		ShopChanged = true;
	}

	public void SetInteriorData(ShopInteriorData interiorData)
	{
		InteriorData = interiorData;
	}
}
