/*
 * Holds a beauty shop's table row, building state and interior. Set looks up the row and passes
 * ShopData ids made from the row's group id and from its own ref id.
 */
using System;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The town's beauty shop: a shop whose grade comes from the BeautyShop table.
/// </summary>
public class BeautyShopData : ShopData
{
	public BeautyShopState BuildingState { get; private set; }
	/// <summary>
	/// Hides ShopData's InteriorData with the beauty-shop type.
	/// </summary>
	public new BeautyShopInteriorData InteriorData { get; private set; }

	public BeautyShopData Set(int beautyShopRefID, GrPos pos, Direction direction)
	{
		BeautyShopRef = BlueprintStorage.Instance.Tables.BeautyShop[beautyShopRefID];
		base.Set(new InstanceID(IdentifierType.BeautyShop, BeautyShopRef.GroupID), new InstanceID(IdentifierType.BeautyShopInterior, beautyShopRefID), pos, direction);
		return this;
	}

	public void SetBuildingState(DateTime buildAt, BeautyShopState state)
	{
		BuildAt = buildAt;
		BuildingState = state;
		// Any state other than Normal counts as not yet built.
		BuildCompleted = state == BeautyShopState.Normal;
	}

	public void SetInteriorData(BeautyShopInteriorData interiorData)
	{
		InteriorData = interiorData;
	}
}
