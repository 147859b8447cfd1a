namespace csharp QuavaRix

// Protocol messages, change structs, enums and data structs of QuavaRix whose names start with
// C, D or E.

// ---- Entry server, dispatch server ----

enum ConnectionMode
{
    Unknown = 0,
    GameStart = 1,
    ConnectionLoss = 2,
    AfterRegister = 3,
    ForTownVisit = 4,
}

/// The kind of device; the values follow the engine's DeviceType that GameConfig.GetClientInfo maps from.
enum DeviceType
{
    Unknown = 0,
    Handheld = 1,
    Console = 2,
    Desktop = 3,
}

struct ClientVersion
{
    1: i32 Protocol
    2: i32 AssetBundle
    3: i32 Revision
}

struct ClientInfo
{
    1: DeviceType DeviceType
    2: NetworkReachability InternetReachability
}

/// Sent over HTTP to the entry server, with its message id in the X-MessageId header.
struct ESEntryPointReq (cs.base = "ReqBase")
{
    1: ClientVersion Version
    2: MarketType MarketType
    3: ClientInfo Info
    4: ConnectionMode ConnectionMode
    5: i64 AvatarId
    6: string DeviceCountryCode
    7: string MccCountryCode
    8: string IpCountryCode
    9: string DeviceLangCode
    10: i32 GlobalSessionKey
    11: i64 TownId
    12: Publisher Publisher
}

struct ESEntryPointAck (cs.base = "AckBase")
{
    1: ESEntryPointResult Result
    2: string DispatchServerIp
    3: i32 DispatchServerPort
    4: i64 AvatarId
    5: i32 GlobalSessionKey
    6: string ImageServerUrl
    7: string ImageDownloadUrl
    8: Maintenance Maintenance
}

enum ESEntryPointResult
{
    Success = 0,
    UnderMaintenance = 1,
    BadClientVersion = 2,
    CannotFindServer = 3,
    BadAssetBundleVersion = 4,
    BadProtocolVersion = 5,
    BadRevision = 6,
    BadMarketType = 7,
    BadClientInfo = 8,
    BadAvatarId = 9,
    BadDeviceCountryCode = 10,
    BadMccCountryCode = 11,
    BadIpCountryCode = 12,
    BadDeviceLangCode = 13,
    DuplicatedSession = 14,
    BadTownId = 15,
    BadShardRule = 16,
}

struct DSAccountAuthReq (cs.base = "ReqBase")
{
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

struct DSAccountAuthAck (cs.base = "AckBase")
{
    1: DSAccountAuthResult Result
    /// The town to book next; 0 for an account that has no avatar yet.
    2: i64 MyTownId
    3: i16 LevelPoint
    4: Maintenance Maintenance
}

enum DSAccountAuthResult
{
    Success = 0,
}

enum DSTownBookingResult
{
    Success = 0,
}

/// NetworkManager hands it to the handler registered for its type, even when it answers a request.
struct ErrorAck (cs.base = "AckBase")
{
}

enum CommonResult
{
    Ok = 0,
}

// ---- Chance shop ----

struct ChanceShopBuyReq (cs.base = "ReqBase")
{
    1: i32 SaleItemRef
}

struct ChanceShopBuyAck (cs.base = "AckBase")
{
    1: ChanceShopResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<ArtifactChangeBase> ArtifactChangeList
    9: list<MailChangeBase> MailChangeList
    10: list<ChanceShopChangeBase> ChanceShopChangeList
    11: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct ChanceShopOpenReq (cs.base = "ReqBase")
{
    1: i32 SaleItemRef
}

struct ChanceShopOpenAck (cs.base = "AckBase")
{
    1: ChanceShopResult Result
    2: list<ChanceShopChangeBase> ChanceShopChangeList
}

/// Its members are not known: the job that applies it (Jobs.ApplyChanceShopChange) is missing.
struct ChanceShopChangeBase
{
    1: ChanceShopChangeAdd ChanceShopChangeAdd
    2: ChanceShopChangeRemove ChanceShopChangeRemove
}

/// A chance-shop offer opened to the avatar.
struct ChanceShopChangeAdd
{
    1: AvatarChanceShop NewChanceShop
}

struct ChanceShopChangeRemove
{
    1: i32 SaleItemRef
}

enum ChanceShopResult
{
    Success = 0,
    AlreadyOpenChanceShop = 1,
    AlreadyExpired = 2,
    AlreadyBuyChanceShop = 3,
    AlreadyOpenOtherChanceShop = 4,
}

// ---- Chat ----

struct ChatChannelSwitchReq (cs.base = "ReqBase")
{
    1: i32 ChannelRef
}

struct ChatChannelSwitchAck (cs.base = "AckBase")
{
    1: ChatResult Result
}

struct ChatChannelSendReq (cs.base = "ReqBase")
{
    1: string Message
}

struct ChatChannelSendAck (cs.base = "AckBase")
{
    1: ChatResult Result
    2: DateTime CanSendAt
}

struct ChatGroupSendReq (cs.base = "ReqBase")
{
    1: string Message
}

struct ChatGroupSendAck (cs.base = "AckBase")
{
    1: ChatResult Result
}

struct ChatMegaphoneSendReq (cs.base = "ReqBase")
{
    1: string Message
}

struct ChatMegaphoneSendAck (cs.base = "AckBase")
{
    1: ChatResult Result
    2: list<TicketChangeBase> TicketChangeList
}

struct ChatSpecialMegaphoneSendReq (cs.base = "ReqBase")
{
    1: string Message
}

struct ChatSpecialMegaphoneSendAck (cs.base = "AckBase")
{
    1: ChatResult Result
    2: list<TicketChangeBase> TicketChangeList
}

struct ChatGroupUpdateReq (cs.base = "ReqBase")
{
    1: ChatGroupState ChatGroupState
}

struct ChatGroupUpdateAck (cs.base = "AckBase")
{
    1: ChatResult Result
}

enum ChatResult
{
    OK = 0,
}

/// No caller names a member: the client only keeps the town's state and sends one back.
enum ChatGroupState
{
}

// ---- Clothes: bags, cabinet, record, collection ----

/// The closet's tabs 0, 1, 2 in this order.
enum ClothBagType
{
    Body = 0,
    HeadAcc = 1,
    BodyAcc = 2,
}

struct ClothBag
{
    1: ClothBagType ClothBagType
    2: i32 ClothBagRef
    3: list<ClothBagItem> ItemList
}

struct ClothBagItem
{
    1: i32 EquipmentRef
    2: i16 ItemCount
}

struct ClothBagChangeBase
{
    1: ClothBagChangeCapacity ClothBagChangeCapacity
    2: ClothBagChangeItemCount ClothBagChangeItemCount
    3: ClothBagChangeRecordAdd ClothBagChangeRecordAdd
}

/// The bag of this type now is the bag NewClothBagRef.
struct ClothBagChangeCapacity
{
    1: ClothBagType ClothBagType
    2: i32 NewClothBagRef
}

struct ClothBagChangeItemCount
{
    1: i32 EquipmentRef
    2: i16 DeltaItemCount
}

struct ClothBagChangeRecordAdd
{
    1: list<i32> AddClothList
}

struct ClothCabinetItem
{
    1: i32 EquipmentRef
    2: i16 ItemCount
}

struct ClothCabinetChangeBase
{
    1: ClothCabinetChangeItemCount ClothCabinetChangeItemCount
    2: ClothCabinetChangeRecordAdd ClothCabinetChangeRecordAdd
}

/// NewItemCount is the new count (0 removes the item), DeltaItemCount what it gained.
struct ClothCabinetChangeItemCount
{
    1: i32 EquipmentRef
    2: i16 NewItemCount
    3: i16 DeltaItemCount
}

struct ClothCabinetChangeRecordAdd
{
    1: list<i32> AddClothList
}

struct ClothCabinetItemAddReq (cs.base = "ReqBase")
{
    1: i32 EquipmentRef
}

struct ClothCabinetItemAddAck (cs.base = "AckBase")
{
    1: ClothCabinetItemAddResult Result
    2: list<ClothCabinetChangeBase> ClothCabinetChangeList
    3: list<ClothBagChangeBase> ClothBagChangeList
}

enum ClothCabinetItemAddResult
{
    Success = 0,
}

struct ClothCabinetItemRemoveReq (cs.base = "ReqBase")
{
    1: i32 EquipmentRef
}

struct ClothCabinetItemRemoveAck (cs.base = "AckBase")
{
    1: ClothCabinetItemRemoveResult Result
    2: list<ClothCabinetChangeBase> ClothCabinetChangeList
    3: list<ClothBagChangeBase> ClothBagChangeList
}

enum ClothCabinetItemRemoveResult
{
    Success = 0,
}

struct ClothRecord
{
    1: list<i32> ClothList
}

struct ClothCollection
{
    1: list<i32> RewardedList
}

struct ClothCollectionChangeBase
{
    1: ClothCollectionChangeRewarded ClothCollectionChangeRewarded
}

struct ClothCollectionChangeRewarded
{
    1: i32 CollectionRef
}

struct ClothCollectionRewardCollectReq (cs.base = "ReqBase")
{
    1: i32 CollectionRef
}

struct ClothCollectionRewardCollectAck (cs.base = "AckBase")
{
    1: ClothCollectionRewardCollectResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<ClothCollectionChangeBase> ClothCollectionChangeList
}

enum ClothCollectionRewardCollectResult
{
    Success = 0,
}

// ---- Coins, coupons ----

struct CoinBuyNowReq (cs.base = "ReqBase")
{
    1: i32 Coin
    2: i32 CostCrystal
}

struct CoinBuyNowAck (cs.base = "AckBase")
{
    1: MoneyResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct CouponRewardCollectReq (cs.base = "ReqBase")
{
    1: string Code
}

struct CouponRewardCollectAck (cs.base = "AckBase")
{
    1: CouponResult Result
    2: list<MailChangeBase> MailChangeList
}

enum CouponResult
{
    Success = 0,
    BadCode = 1,
    ExpiredCode = 2,
    AlreadyRewardedPack = 3,
    UnderflowRemainCount = 4,
}

// ---- Craft shop ----

struct CraftShop
{
    1: CraftShopState State
    2: i32 CraftShopRef
    3: GrPos Pos
    4: Blueprint.Direction Direction
    5: DateTime BuildAt
}

enum CraftShopState
{
    None = 0,
    Normal = 1,
}

enum CraftShopResult
{
    Ok = 0,
    UnderflowCrystal = 1,
    OverflowClothBag = 2,
}

/// Its members are not known: the job that applies it (Jobs.ApplyCraftShopChange) is missing.
struct CraftShopChangeBase
{
    1: CraftShopChangeAdd CraftShopChangeAdd
    2: CraftShopChangeState CraftShopChangeState
    3: CraftShopChangeMove CraftShopChangeMove
}

struct CraftShopChangeAdd
{
    1: CraftShop NewCraftShop
}

struct CraftShopChangeState
{
    1: i32 CraftShopRef
    2: CraftShopState State
    3: DateTime BuildAt
}

struct CraftShopChangeMove
{
    1: GrPos Pos
    2: Blueprint.Direction Direction
}

struct CraftShopAddReq (cs.base = "ReqBase")
{
    1: i32 CraftShopRef
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct CraftShopAddAck (cs.base = "AckBase")
{
    1: CraftShopResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<CraftShopChangeBase> CraftShopChangeList
}

struct CraftShopCompleteAck (cs.base = "AckBase")
{
    1: CraftShopResult Result
    2: list<CraftShopChangeBase> CraftShopChangeList
}

// ---- House decorations ----

struct DecoItem
{
    1: i32 ItemNo
    2: i32 ItemRef
    3: GrPos3 Pos
    4: Blueprint.Direction Direction
}

struct DecoItemChangeBase
{
    1: DecoItemChangeAdd DecoItemChangeAdd
    2: DecoItemChangeMove DecoItemChangeMove
    3: DecoItemChangeRemove DecoItemChangeRemove
}

struct DecoItemChangeAdd
{
    1: DecoItem NewDecoItem
}

struct DecoItemChangeMove
{
    1: i32 DecoItemNo
    2: GrPos3 Pos
    3: Blueprint.Direction Direction
}

struct DecoItemChangeRemove
{
    1: i32 DecoItemNo
}

struct DecoItemAddReq (cs.base = "ReqBase")
{
    1: i32 FurnitureRef
    2: GrPos3 Pos
    3: Blueprint.Direction Direction
}

struct DecoItemAddAck (cs.base = "AckBase")
{
    1: FurnitureResult Result
    2: list<FurnitureChangeBase> FurnitureChangeList
    3: list<MainQuestChangeBase> MainQuestChangeList
    4: list<DecoItemChangeBase> DecoItemChangeList
    5: list<HouseChangeBase> HouseChangeList
}

struct DecoItemMoveReq (cs.base = "ReqBase")
{
    1: i32 DecoItemNo
    2: GrPos3 Pos
    3: Blueprint.Direction Direction
}

struct DecoItemMoveAck (cs.base = "AckBase")
{
    1: FurnitureResult Result
    2: list<DecoItemChangeBase> DecoItemChangeList
}

struct DecoItemRemoveReq (cs.base = "ReqBase")
{
    1: i32 DecoItemNo
}

struct DecoItemRemoveAck (cs.base = "AckBase")
{
    1: FurnitureResult Result
    2: list<FurnitureChangeBase> FurnitureChangeList
    3: list<DecoItemChangeBase> DecoItemChangeList
    4: list<HouseChangeBase> HouseChangeList
}

// ---- Dwellers ----

/// No caller names a state other than Running, so 0 is left for a dweller that is not running.
enum DwellerActionState
{
    Running = 1,
}

enum DwellerActionResult
{
    Success = 0,
    BadDwellerOrderState = 1,
}

enum DwellerResult
{
    Success = 0,
}

enum DwellerMissionResult
{
    Success = 0,
    UnderflowStuff = 1,
    OverflowClothBag = 2,
}

enum DwellerOrderResult
{
    Success = 0,
    OverflowStuff = 1,
    OverflowClothBag = 2,
}

struct DwellerChangeBase
{
    1: DwellerChangeAdd DwellerChangeAdd
    2: DwellerChangeRef DwellerChangeRef
}

/// A dweller that moved into town.
struct DwellerChangeAdd
{
    1: Dweller NewDweller
}

/// A dweller of the group now shown as another dweller record (a grade up).
struct DwellerChangeRef
{
    1: i32 DwellerGroupRef
    2: i32 DwellerRef
}

struct DwellerMissionChangeBase
{
    1: DwellerMissionChangeAdd DwellerMissionChangeAdd
    2: DwellerMissionChangeRemove DwellerMissionChangeRemove
    3: DwellerMissionChangeState DwellerMissionChangeState
}

struct DwellerMissionChangeAdd
{
    1: DwellerMission NewMission
}

struct DwellerMissionChangeRemove
{
    1: i32 MissionNo
}

struct DwellerMissionChangeState
{
    1: i32 MissionNo
    2: MissionState State
    3: list<DwellerMissionBox> MissionBoxList
}

struct DwellerOrderChangeBase
{
    1: DwellerOrderChangeSet DwellerOrderChangeSet
    2: DwellerOrderChangeRemove DwellerOrderChangeRemove
}

/// A dweller group's order after the change.
struct DwellerOrderChangeSet
{
    1: DwellerOrder NewOrder
}

struct DwellerOrderChangeRemove
{
    1: i32 DwellerGroupRef
}

struct DwellerInfo
{
    1: i16 DwellerActionCapacity
    2: list<Dweller> DwellerList
}

struct DwellerMission
{
    1: i32 MissionNo
    2: i32 MissionRef
    3: i32 DwellerRef
    4: MissionState State
    5: list<DwellerMissionBox> MissionBoxList
}

struct DwellerMissionBox
{
    1: i16 BoxNo
    2: i32 ItemRef
    3: i16 RemainCount
    4: MissionBoxState BoxState
}

struct DwellerOrder
{
    1: i32 DwellerGroupRef
    2: DateTime RewardAt
    /// DwellerOrderReward refs.
    3: list<i32> RewardList
}

struct DwellerAddReq (cs.base = "ReqBase")
{
    1: i32 DwellerRef
}

struct DwellerAddAck (cs.base = "AckBase")
{
    1: DwellerResult Result
    2: list<TicketChangeBase> TicketChangeList
    3: list<DwellerChangeBase> DwellerChangeList
    4: list<DwellerMissionChangeBase> DwellerMissionChangeList
}

struct DwellerUpgradeReq (cs.base = "ReqBase")
{
    1: i32 DwellerGroupRef
    2: i32 DwellerRef
}

struct DwellerUpgradeAck (cs.base = "AckBase")
{
    1: DwellerResult Result
    2: list<DwellerChangeBase> DwellerChangeList
    3: list<DwellerMissionChangeBase> DwellerMissionChangeList
    4: list<TicketChangeBase> TicketChangeList
}

struct DwellerActionStopReq (cs.base = "ReqBase")
{
    1: i32 DwellerGroupRef
}

struct DwellerActionStopAck (cs.base = "AckBase")
{
    1: DwellerActionResult Result
    2: list<DwellerActionChangeBase> DwellerActionChangeList
}

struct DwellerMissionBoxSupplyReq (cs.base = "ReqBase")
{
    1: i32 MissionNo
    2: i16 BoxNo
    3: i16 Count
}

struct DwellerMissionBoxSupplyAck (cs.base = "AckBase")
{
    1: DwellerMissionResult Result
    2: list<DwellerMissionChangeBase> DwellerMissionChangeList
    3: list<AvatarLevelChangeBase> LevelChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<BarnChangeBase> BarnChangeList
}

struct DwellerMissionCloseReq (cs.base = "ReqBase")
{
    1: i32 MissionNo
}

struct DwellerMissionCloseAck (cs.base = "AckBase")
{
    1: DwellerMissionResult Result
    2: list<ClothBagChangeBase> ClothBagChangeList
    3: list<MailChangeBase> MailChangeList
    4: list<DwellerMissionChangeBase> DwellerMissionChangeList
}

struct DwellerOrderSupplyReq (cs.base = "ReqBase")
{
    1: i32 DwellerGroupRef
    2: list<i32> ItemList
}

struct DwellerOrderSupplyAck (cs.base = "AckBase")
{
    1: DwellerOrderResult Result
    2: list<DwellerOrderChangeBase> DwellerOrderChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
}

struct DwellerOrderCollectReq (cs.base = "ReqBase")
{
    1: i32 DwellerGroupRef
}

struct DwellerOrderCollectAck (cs.base = "AckBase")
{
    1: DwellerOrderResult Result
    2: list<SiloChangeBase> SiloChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<ClothBagChangeBase> ClothBagChangeList
    5: list<FurnitureChangeBase> FurnitureChangeList
    6: list<TicketChangeBase> TicketChangeList
    7: list<ArtifactChangeBase> ArtifactChangeList
    8: list<MailChangeBase> MailChangeList
    9: list<DwellerOrderChangeBase> DwellerOrderChangeList
}

struct DwellerOrderTimeSkipReq (cs.base = "ReqBase")
{
    1: i32 DwellerGroupRef
    2: i32 CostCrystal
}

struct DwellerOrderTimeSkipAck (cs.base = "AckBase")
{
    1: DwellerOrderResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<DwellerOrderChangeBase> DwellerOrderChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct DwellerTicketExchangeReq (cs.base = "ReqBase")
{
    1: i32 SourceTicketRef
    2: i32 TargetTicketRef
    3: i32 SourceTicketCount
}

struct DwellerTicketExchangeAck (cs.base = "AckBase")
{
    1: DwellerResult Result
    2: list<TicketChangeBase> TicketChangeList
}

// ---- Emotions ----

struct EmotionRoute (cs.base = "RouteBase")
{
    1: i64 ActorId
    2: i16 EmotionRef
    3: float Angle
    4: i64 ActeeID
    5: Vector2f ActeePos
}

// ---- Event quests ----

struct EventQuest
{
    1: i32 EventQuestRef
    2: EventQuestState State
    3: bool Cond1
    4: bool Cond2
    5: i32 Value1
    6: i32 Value2
    7: NpcOrder NpcOrder
}

enum EventQuestState
{
    Add = 0,
    Opened = 1,
    WaitForClose = 2,
    Closed = 3,
}

/// Callers name the success member both Ok and Success; both are 0.
enum EventQuestResult
{
    Ok = 0,
    EventQuestTimeUp = 1,
    BadEventQuestRef = 2,
    BadEventQuestState = 3,
}

/// Its members are not known: the job that applies it (Jobs.ApplyQuestChanges) is missing.
struct EventQuestChangeBase
{
    1: EventQuestChangeSet EventQuestChangeSet
    2: EventQuestChangeRemove EventQuestChangeRemove
}

/// A new or advanced event quest.
struct EventQuestChangeSet
{
    1: EventQuest NewEventQuest
}

struct EventQuestChangeRemove
{
    1: i32 EventQuestRef
}

struct EventQuestSyncReq (cs.base = "ReqBase")
{
}

struct EventQuestSyncAck (cs.base = "AckBase")
{
    1: EventQuestResult Result
    2: list<EventQuestChangeBase> EventQuestChangeList
}

struct EventQuestAcceptReq (cs.base = "ReqBase")
{
    1: i32 EventQuestRef
}

struct EventQuestAcceptAck (cs.base = "AckBase")
{
    1: EventQuestResult Result
    2: list<EventQuestChangeBase> EventQuestChangeList
}

struct EventQuestCloseReq (cs.base = "ReqBase")
{
    1: i32 EventQuestRef
}

struct EventQuestCloseAck (cs.base = "AckBase")
{
    1: EventQuestResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<BarnChangeBase> BarnChangeList
    6: list<ClothBagChangeBase> ClothBagChangeList
    7: list<FurnitureChangeBase> FurnitureChangeList
    8: list<TicketChangeBase> TicketChangeList
    9: list<ArtifactChangeBase> ArtifactChangeList
    10: list<FameChangeBase> FameChangeList
    11: list<MailChangeBase> MailChangeList
}

struct EventQuestNpcOrderSupplyReq (cs.base = "ReqBase")
{
    1: i32 CloseNpcRef
    2: i32 EventQuestRef
}

struct EventQuestNpcOrderSupplyAck (cs.base = "AckBase")
{
    1: EventQuestResult Result
    2: list<SiloChangeBase> SiloChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<EventQuestChangeBase> EventQuestChangeList
}

struct EventQuestRemoveReq (cs.base = "ReqBase")
{
    1: i32 EventQuestRef
}

struct EventQuestRemoveAck (cs.base = "AckBase")
{
    1: EventQuestResult Result
    2: list<EventQuestChangeBase> EventQuestChangeList
}
