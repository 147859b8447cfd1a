/*
 * Client-side record of a craft shop building. Set fills the base BuildingData with instance IDs
 * built from a group ID and a blueprint reference ID, then loads the CraftShop blueprint and its
 * BGM. Build timing is held as BuildAt plus a CraftShopState. While the state is None, the two
 * IsWaitFor methods compare BuildAt with the network clock. Interior data is attached separately
 * through SetInteriorData.
 */
using System;

using QuavaRix;
using QuavaRix.Blueprint;

public class CraftShopData : BuildingData
{
    public CraftShopData()
    {
    }

    public QuavaRix.Blueprint.CraftShop                CraftShopRef  { get; private set; }
    public DateTime                 BuildAt       { get; private set; }
    public CraftShopState           BuildingState { get; private set; }
    public CraftShopInteriorData    InteriorData  { get; private set; }

    public bool IsWaitForBuild()
    {
        // With state None, a BuildAt later than network Now means building is still pending. Once
        // Now reaches BuildAt, IsWaitForBuildComplete turns true instead, and any other state
        // makes both methods false.
        return BuildingState == CraftShopState.None && BuildAt > ManagerBase<NetworkManager>.Instance.Now;
    }

    public bool IsWaitForBuildComplete()
    {
        return BuildingState == CraftShopState.None && BuildAt <= ManagerBase<NetworkManager>.Instance.Now;
    }

    // 건물데이타의 형태로 만들어주자...
    public CraftShopData Set( int buildingGroupId, int buildingRefID, GrPos pos, Direction direction )
    {
        // The same buildingRefID serves as the interior instance ID and, through
        // SetCraftShopRefID, as the blueprint key. Returning this lets calls chain.
        base.Set( new InstanceID(IdentifierType.CraftShop, buildingGroupId), new InstanceID(IdentifierType.CraftShopInterior, buildingRefID), pos, direction );
        this.SetCraftShopRefID( buildingRefID );

        return this;
    }

    public void SetCraftShopRefID( int buildingRefID )
    {
        this.SetInteriorId( buildingRefID );
        
        this.CraftShopRef = BlueprintStorage.Instance.Tables.CraftShop[buildingRefID];
        this.BGM = this.CraftShopRef.BGM;
    }

    public void SetBuildingState( DateTime buildAt, CraftShopState state )
    {
        this.BuildAt        = buildAt;
        this.BuildingState  = state;
    }

    public void SetInteriorData( CraftShopInteriorData interiorData )
    {
        this.InteriorData = interiorData;
    }
}
