
/// <summary>
/// Values are explicit and dense from 0 to 87; the numbers may be stored or sent elsewhere, so
/// append new buttons before Max rather than renumbering.
/// </summary>
public enum ActionButtonID
{
    Undefined       = 0,

    Select          = 1,
    AvatarInfo      = 2,
    AvatarChat      = 3,
    AvatarTrade     = 4,
    AvatarBlock     = 5,
    AvatarUccJoin   = 6,
    Talk            = 7,
    TimeTalk        = 8,
    ObjRefresh      = 9,
    Makeover        = 10,
    Magic           = 11,

    DwellerReward   = 12,
    DwellerInfo     = 13,
    DwellerMission  = 14,
    DwellerOrder    = 15,

    VisitorReward   = 16,

    WildGather      = 17,
    WildTreeCut     = 18,
    WildFlowerGather = 19,
    WildShellfishGather = 20,

    TreeReviveReq   = 21,
    TreeHarvest     = 22,
    TreeCut         = 23,
    TreeSelect      = 24,

    FarmSeed        = 25,
    FarmHarvest     = 26,
    FarmWater       = 27,
    FarmSelect      = 28,

    LetterSelect    = 29,
    LetterAdvertSelect = 30,
    SiteSelect      = 31,
    FloatThrow      = 32,
    PondSelect      = 33,
    FactorySelect   = 34,

    BuildingUpgrade = 35,
    BuildingRepair  = 36,
    BuildingEnter   = 37,
    HouseUpgrade    = 38,
    HouseSelect     = 39,

    SlotBuildingSelect  = 40,
    ShopSelect          = 41,
    AquariumSelect      = 42,
    AquariumTankSelect  = 43,
    AquariumToolSelect  = 44,
    AquariumTankFeed    = 45,
    AquariumReward      = 46,
    BeautyShopSelect    = 47,
    CraftShopSelect     = 48,
    WarehouseSelect     = 49,

    ShipStuff           = 50,
    AirShipStuff        = 51,

    RanchFeed           = 52,
    RanchGather         = 53,
    RanchSelect         = 54,

    FurnitureAndFieldDecoSelect = 55,
    RouletteSelect              = 56,
    GachaSelect                 = 57,
    BingoSelect                 = 58,
    Achievement                 = 59,
    ClothCategory               = 60,       //clothing category button on shop
    FurnitureCategory           = 61,       //furniture category button on shop
    AllCategory                 = 62,       //clothing & furniture category button on shop
    TalktreeSelect              = 63,
    BrokenBridgeSelect          = 64,
    FishGuidebookSelect         = 65,
    OrderBoardSelect            = 66,
    RoadShopSelect              = 67,
    DisplaySelect               = 68,
    PostBoxSelect               = 69,
    TownNameSelect              = 70,
    WarpSelect                  = 71,
    TicketShop                  = 72,
    PuzzleBoardSelect           = 73,
    WildAnimalSelect            = 74,
    SpecialtyMakerSelect        = 75,
    BlockBoardSelect            = 76,
    NamePlateSelect             = 77,

    LaboratorySelect            = 78,
    FacilitySelect              = 79,

    CallDwellerSelect           = 80,
    CallDwellerOrderSelect      = 81,
    FameStatue                  = 82,

    CraftMakingCloth            = 83,
    CraftMakingFurniture        = 84,
	CraftMakingArtifact	        = 85,
    CraftEvolution              = 86,
    CraftDismantle              = 87,

    /// <summary>
    /// Max takes the value 88, one past the last button, so it can size arrays indexed by button
    /// ID.
    /// </summary>
    Max
}

/// <summary>
/// Order of priority is Active first, then RunAsDefault, with Inactive last; Unavailable means the
/// button is disabled.
/// </summary>
public enum ActionState
{
    // Button is disabled.
    Unavailable,

    // Use this state when it has no priority as you don't have to think about it of other buttons are active (Eg. Select)
    RunAsDefault,

    // Need top priority. Use as a item selected (Eg. avatar info button)
    Active,

    // Not enough level to use the feature yet.  Use it as a last priority button.
    Inactive,
}

/// <summary>
/// Gives the reason a button is in the Inactive state; None means no reason applies.
/// </summary>
public enum ActionInactiveReason
{
    None,
    NotEnoughLevel,
    ComingSoon,
}
