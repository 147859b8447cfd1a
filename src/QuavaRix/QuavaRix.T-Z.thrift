namespace csharp QuavaRix

// ---- Town-server login ----

enum TSAccountAuthResult { Success = 0, DuplicatedSession = 1 }

/// Sent by NetworkManager as soon as the town-server connection is up; the same fields as DSAccountAuthReq.
struct TSAccountAuthReq (cs.base = "ReqBase") {
    1: i64 AvatarId
    2: ClientVersion Version
    3: MarketType MarketType
    4: ClientInfo Info
    5: ConnectionMode ConnectionMode
    6: string DeviceCountryCode
    7: string MccCountryCode
    8: string IpCountryCode
    9: string DeviceLangCode
    10: i32 GlobalSessionKey
    11: Publisher Publisher
}

struct TSAccountAuthAck (cs.base = "AckBase") {
    1: TSAccountAuthResult Result
    /// Kept in ConnectionInfo.ShardName whatever the result.
    2: string ShardName
    /// NetworkManager sets its clock from this before the handler runs.
    3: DateTime ServerTime
}

/// Sent when the town connection closes; no reply is expected.
struct TSAccountByeReq (cs.base = "ReqBase") {
}

struct TownLoadFinishedReq (cs.base = "ReqBase") {
}

/// The reply to TownLoadFinishedReq; the client only waits for it.
struct TownLoadFinishedAck (cs.base = "AckBase") {
}

/// A town as ConfigureTownJob builds it; every struct and list may be left out.
struct TownBag {
    1: i32 GroupId
    2: DateTime TownCreatedAt
    3: AvatarRelation AvatarRelation
    4: string TownName
    5: TownDayNightState DayNightState
    6: DwellerInfo DwellerInfo
    7: list<DwellerMission> DwellerMissionList
    8: list<DwellerOrder> DwellerOrderList
    9: PondFishingContest PondFishingContest
    10: ChatGroupState ChatGroupState
    11: RoadShop RoadShop
    12: list<NpcTownRoadShopItem> NpcTownRoadShopItemList
    13: Resident Resident
    14: AvatarRelation Relation
    15: House House
    16: list<Shop> ShopList
    17: list<WareHouseBuilding> WareHouseList
    18: list<SlotBuilding> SlotBuildingList
    19: list<Farm> FarmList
    20: list<Ranch> RanchList
    21: list<FieldDeco> FieldDecoList
    22: list<Factory> FactoryList
    23: Aquarium Aquarium
    24: BeautyShop BeautyShop
    25: list<Tree> TreeList
    26: list<SpecialtyMaker> SpecialtyMakerList
    27: list<NamePlate> NamePlateList
    28: Laboratory Laboratory
    29: list<Facility> FacilityList
    30: CraftShop CraftShop
    /// Opened site slot ids (SiteManager.LoadSlots).
    31: list<i32> SiteList
    32: list<Shellfish> ShellfishList
    33: list<Animal> AnimalList
    34: list<Letter> LetterList
    35: list<Package> PackageList
    36: list<Posy> PosyList
    37: Raft Raft
    38: list<Boat> BoatList
    39: i32 FieldPoint
    40: FishBook FishBook
    41: RealTimeNotice RealTimeNotice
}

// ---- Town ----

/// SettingWidget relies on the values: 0 is the usual day/night cycle, 1 keeps it day.
enum TownDayNightState { Undefined = 0, DayAlways = 1 }

enum TownResult { Success_0 = 0 }

struct TownChangeBase {
    1: TownChangeDayNight TownChangeDayNight
}

struct TownChangeDayNight {
    1: TownDayNightState NewState
}

struct TownDayNightStateChangeReq (cs.base = "ReqBase") {
    1: TownDayNightState State
}

struct TownDayNightStateChangeAck (cs.base = "AckBase") {
    1: TownResult Result
    2: list<TownChangeBase> TownChangeList
}

enum TownNameResult { Success = 0 }

struct TownNameChangeReq (cs.base = "ReqBase") {
    1: string TownName
}

/// Carries no name: the client applies the name it sent.
struct TownNameChangeAck (cs.base = "AckBase") {
    1: TownNameResult Result
}

// ---- Theme shop ----

enum ThemeShopResult { Ok = 0, UnderflowArtifact = 1 }

struct ThemeShopEvent {
    1: i32 ThemeShopEventRef
    2: i32 ThemeShopRef
    3: i32 Sort
    4: DateTime StartAt
    5: DateTime EndAt
    6: i32 CostTicketQtyPick1
    7: i32 CostTicketQtyPick2
    8: i32 NewTag
    9: i32 BonusTag
    10: i32 SaleTag
    /// 0 shows no timer; 1 and 2 pick the timer's look.
    11: i32 TimeTag
}

struct ThemeShopEventBuyReq (cs.base = "ReqBase") {
    1: i32 ThemeShopPickRef
    2: i32 ThemeShopEventRef
}

struct ThemeShopEventBuyAck (cs.base = "AckBase") {
    1: ThemeShopResult Result
    2: list<ArtifactChangeBase> ArtifactChangeList
    3: list<SpecialtyChangeBase> SpecialtyChangeList
    4: list<TicketChangeBase> TicketChangeList
    5: list<GoalItemEventChangeBase> GoalItemEventChangeList
    6: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
    /// ThemeShopPickSet refs of what was drawn.
    7: list<i32> PickedSetItemRefList
}

struct ThemeShopTutorialBuyReq (cs.base = "ReqBase") {
    1: i32 ThemeShopPickRef
    2: i32 ThemeShopRef
}

struct ThemeShopTutorialBuyAck (cs.base = "AckBase") {
    1: ThemeShopResult Result
    2: list<ArtifactChangeBase> ArtifactChangeList
    3: list<SpecialtyChangeBase> SpecialtyChangeList
    4: list<TicketChangeBase> TicketChangeList
    5: list<GoalItemEventChangeBase> GoalItemEventChangeList
    6: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
    /// ThemeShopPickSet refs of what was drawn.
    7: list<i32> PickedSetItemRefList
}

struct ThemeShopExchangeReq (cs.base = "ReqBase") {
    1: i32 ThemeShopExchangeRef
}

struct ThemeShopExchangeAck (cs.base = "AckBase") {
    1: ThemeShopResult Result
    2: list<ArtifactChangeBase> ArtifactChangeList
    3: list<SpecialtyChangeBase> SpecialtyChangeList
}

// ---- Tickets ----

struct TicketItem {
    1: i32 TicketRef
    2: i32 Count
}

struct TicketItemChangeCount {
    1: i32 TicketRef
    2: i32 DeltaCount
}

struct TicketChangeBase {
    1: TicketItemChangeCount TicketItemChangeCount
}

enum TicketShopItemBuyResult { Success = 0 }

struct TicketShopItemBuyReq (cs.base = "ReqBase") {
    1: i32 ItemRef
}

struct TicketShopItemBuyAck (cs.base = "AckBase") {
    1: TicketShopItemBuyResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<TicketChangeBase> TicketChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---- Time orders ----

enum TimeOrderResult { Success = 0 }

enum TimeOrderState { Added = 0, Open = 1, Accepted = 2, Closed = 3 }

enum TimeOrderBoxState { Opened = 0, Closed = 1 }

struct TimeOrderBox {
    1: i16 BoxNo
    2: i32 ItemRef
    3: i16 ItemCount
    4: TimeOrderBoxState BoxState
}

struct TimeOrder {
    1: i32 TimeOrderRef
    2: TimeOrderState TimeOrderState
    3: DateTime ExpireAt
    4: list<TimeOrderBox> BoxList
}

struct TimeOrderChangeBase {
    1: TimeOrderChangeSet TimeOrderChangeSet
}

struct TimeOrderChangeSet {
    1: TimeOrder NewTimeOrder
}

struct TimeOrderAddReq (cs.base = "ReqBase") {
}

struct TimeOrderAddAck (cs.base = "AckBase") {
    1: TimeOrderResult Result
    2: list<TimeOrderChangeBase> TimeOrderChangeList
}

struct TimeOrderAcceptReq (cs.base = "ReqBase") {
    1: i32 TimeOrderRef
}

struct TimeOrderAcceptAck (cs.base = "AckBase") {
    1: TimeOrderResult Result
    2: list<TimeOrderChangeBase> TimeOrderChangeList
}

struct TimeOrderCloseReq (cs.base = "ReqBase") {
    1: i32 TimeOrderRef
}

struct TimeOrderCloseAck (cs.base = "AckBase") {
    1: TimeOrderResult Result
    2: list<ClothBagChangeBase> ClothBagChangeList
    3: list<FurnitureChangeBase> FurnitureChangeList
    4: list<FameChangeBase> FameChangeList
    5: list<MailChangeBase> MailChangeList
    6: list<TimeOrderChangeBase> TimeOrderChangeList
}

struct TimeOrderSupplyReq (cs.base = "ReqBase") {
    1: i32 TimeOrderRef
    2: i16 BoxNo
}

struct TimeOrderSupplyAck (cs.base = "AckBase") {
    1: TimeOrderResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<BarnChangeBase> BarnChangeList
    6: list<TimeOrderChangeBase> TimeOrderChangeList
}

// ---- Trees ----

enum TreeState { Growing = 0, HasFruit = 1 }

enum TreeResult { Success_0 = 0, OverflowStorage = 1, UnderflowCrystal = 2 }

struct Tree {
    1: i32 TreeNo
    2: i32 TreeRef
    3: GrPos Pos
    4: TreeState State
    5: DateTime FruitAt
    /// Harvests left; at 0 the tree's prop entry is removed.
    6: i32 RemainCount
}

struct TreeChangeAdd {
    1: Tree NewTree
}

struct TreeChangeMove {
    1: i32 TreeNo
    2: GrPos Pos
}

struct TreeChangeState {
    1: i32 TreeNo
    2: TreeState State
    3: DateTime FruitAt
    4: i32 RemainCount
}

struct TreeChangeRemove {
    1: i32 TreeNo
}

struct TreeChangeBase {
    1: TreeChangeAdd TreeChangeAdd
    2: TreeChangeMove TreeChangeMove
    3: TreeChangeState TreeChangeState
    4: TreeChangeRemove TreeChangeRemove
}

struct TreeAddReq (cs.base = "ReqBase") {
    1: i32 TreeRef
    2: GrPos Pos
}

struct TreeAddAck (cs.base = "AckBase") {
    1: TreeResult Result
    2: list<TreeChangeBase> TreeChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct TreeFruitCollectReq (cs.base = "ReqBase") {
    1: list<i32> TreeNoList
}

struct TreeFruitCollectAck (cs.base = "AckBase") {
    1: TreeResult Result
    2: list<BingoChangeBase> BingoChangeList
    3: list<AchievementChangeBase> AchievementChangeList
    4: list<AvatarLevelChangeBase> LevelChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<BarnChangeBase> BarnChangeList
    7: list<SkillChangeBase> SkillChangeList
    8: list<MainQuestChangeBase> MainQuestChangeList
    /// The picked trees' fruit count and next fruit time, which the caller applies.
    9: list<TreeChangeBase> TreeChangeList
}

struct TreeMoveReq (cs.base = "ReqBase") {
    1: i32 TreeNo
    2: GrPos Pos
}

struct TreeMoveAck (cs.base = "AckBase") {
    1: TreeResult Result
    2: list<TreeChangeBase> TreeChangeList
}

struct TreeFruitBearNowReq (cs.base = "ReqBase") {
    1: i32 TreeNo
    2: i32 CostCrystalSum
}

struct TreeFruitBearNowAck (cs.base = "AckBase") {
    1: TreeResult Result
    2: list<TreeChangeBase> TreeChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct TreeRemoveReq (cs.base = "ReqBase") {
    1: list<i32> TreeNoList
}

struct TreeRemoveAck (cs.base = "AckBase") {
    1: TreeResult Result
}

// ---- Tutorial ----

/// Open: a lesson not played yet (the state of a record the avatar has just moved to).
enum TutorialState { Open = 0, WaitForClose = 1, Closed = 2 }

enum TutorialSaveResult { Success = 0 }

/// The avatar's current tutorial.
struct Tutorial {
    1: i32 TutorialRef
    2: TutorialState State
}

struct TutorialSaveReq (cs.base = "ReqBase") {
    1: i32 TutorialRef
    2: TutorialState State
}

struct TutorialSaveAck (cs.base = "AckBase") {
    1: TutorialSaveResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<FurnitureChangeBase> FurnitureChangeList
    6: list<ArtifactChangeBase> ArtifactChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<ClothBagChangeBase> ClothBagChangeList
    9: list<MailChangeBase> MailChangeList
}

// ---- P2P routes ----

struct UnsitRoute (cs.base = "RouteBase") {
    1: i64 ActorId
    2: i64 SyncId
    3: PropActionPointDirection Direction
}

struct UnlieRoute (cs.base = "RouteBase") {
    1: i64 ActorId
    2: i64 SyncId
    3: PropActionPointDirection Direction
}

struct UnplayRoute (cs.base = "RouteBase") {
    1: i64 ActorId
    2: i64 SyncId
}

struct UpdateStateRoute (cs.base = "RouteBase") {
    1: i64 ActorId
    2: i64 SyncId
    /// The member name of the sender's UIState.
    3: string UIState
}

// ---- Vectors ----

struct Vector2f {
    1: float X
    2: float Y
}

struct Vector3f {
    1: float X
    2: float Y
    3: float Z
}

/// Named only by a using alias in NetworkHelper.SpecialtyTreesP2P.cs; no member is used.
enum ValueType {
}

// ---- Wallpaper ----

struct WallPaper {
    1: i16 SlotNo
    2: i32 FurnitureRef
}

struct WallPaperChangeReplace {
    1: list<WallPaper> WallPaperList
}

/// Every wallpaper slot takes this furniture ref.
struct WallPaperChangeAddAll {
    1: i32 FurnitureRef
}

struct WallPaperChangeRemoveByRef {
    1: i32 FurnitureRef
}

struct WallPaperChangeBase {
    1: WallPaperChangeReplace WallPaperChangeReplace
    2: WallPaperChangeAddAll WallPaperChangeAddAll
    3: WallPaperChangeRemoveByRef WallPaperChangeRemoveByRef
}

struct WallPaperReplaceReq (cs.base = "ReqBase") {
    1: list<WallPaper> WallPaperList
}

struct WallPaperReplaceAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<WallPaperChangeBase> WallPaperChangeList
}

struct WallPaperAddAllReq (cs.base = "ReqBase") {
    1: i32 FurnitureRef
}

struct WallPaperAddAllAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<WallPaperChangeBase> WallPaperChangeList
}

struct WallPaperRemoveByRefReq (cs.base = "ReqBase") {
    1: i32 FurnitureRef
}

struct WallPaperRemoveByRefAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<WallPaperChangeBase> WallPaperChangeList
}

// ---- Warehouse ----

enum WareHouseResult { Ok = 0 }

struct WareHouseBuilding {
    1: i32 WareHouseNo
    2: i32 WareHouseRef
    3: GrPos Pos
    4: Blueprint.Direction Direction
    5: DateTime BuildAt
}

struct WareHouseChangeBase {
    1: WareHouseChangeAdd WareHouseChangeAdd
    2: WareHouseChangeMove WareHouseChangeMove
    3: WareHouseChangeState WareHouseChangeState
}

struct WareHouseChangeAdd {
    1: WareHouseBuilding NewWareHouse
}

struct WareHouseChangeMove {
    1: i32 WareHouseNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct WareHouseChangeState {
    1: i32 WareHouseNo
    2: i32 WareHouseRef
    3: DateTime BuildAt
}

struct WareHouseMoveReq (cs.base = "ReqBase") {
    1: i32 WareHouseNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct WareHouseMoveAck (cs.base = "AckBase") {
    1: WareHouseResult Result
    2: list<WareHouseChangeBase> WareHouseChangeList
}
