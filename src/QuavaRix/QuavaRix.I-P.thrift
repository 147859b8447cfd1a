// Protocol messages, change structs, enums and data structs of QuavaRix whose names start with I to P.
// An empty struct is one whose members no caller reads or sets.
namespace csharp QuavaRix

// ---------------------------------------------------------------- Laboratory

struct LaboratoryAddReq (cs.base = "ReqBase") {
    1: i32 LaboratoryRef
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct LaboratoryAddAck (cs.base = "AckBase") {
    1: SkillResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<LaboratoryChangeBase> LaboratoryChangeList
}

struct LaboratoryMoveReq (cs.base = "ReqBase") {
    1: GrPos Pos
    2: Blueprint.Direction Direction
}

struct LaboratoryMoveAck (cs.base = "AckBase") {
    1: LaboratoryResult Result
    2: list<LaboratoryChangeBase> LaboratoryChangeList
}

struct LaboratoryCompleteReq (cs.base = "ReqBase") {
}

struct LaboratoryCompleteAck (cs.base = "AckBase") {
    1: LaboratoryResult Result
    2: list<LaboratoryChangeBase> LaboratoryChangeList
}

struct LaboratoryCompleteNowReq (cs.base = "ReqBase") {
    1: i32 CostCrystalSum
}

struct LaboratoryCompleteNowAck (cs.base = "AckBase") {
    1: LaboratoryResult Result
    2: list<LaboratoryChangeBase> LaboratoryChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

enum LaboratoryResult {
    Success_0 = 0,
    UnderflowCrystal = 1
}

struct LaboratoryChangeBase {
    1: LaboratoryChangeAdd LaboratoryChangeAdd
    2: LaboratoryChangeState LaboratoryChangeState
    3: LaboratoryChangeMove LaboratoryChangeMove
}

struct LaboratoryChangeAdd {
    1: Laboratory NewLaboratory
}

struct LaboratoryChangeState {
    1: i32 LaboratoryNo
    2: i32 LaboratoryRef
    3: LaboratoryState State
    4: DateTime BuildAt
}

struct LaboratoryChangeMove {
    1: i32 LaboratoryNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

enum LaboratoryState {
    Normal = 0
}

struct Laboratory {
    1: i32 LaboratoryNo
    2: i32 LaboratoryRef
    3: GrPos Pos
    4: Blueprint.Direction Direction
    5: LaboratoryState State
    6: DateTime BuildAt
}

// ---------------------------------------------------------------- Letter

struct LetterAddReq (cs.base = "ReqBase") {
    1: string Text
    2: GrPos Pos
}

struct LetterAddAck (cs.base = "AckBase") {
    1: LetterResult Result
    2: LetterPaperInfo LetterPaperInfo
    3: list<LetterChangeBase> LetterChangeList
    4: list<BingoChangeBase> BingoChangeList
    5: list<MainQuestChangeBase> MainQuestChangeList
}

struct LetterReadReq (cs.base = "ReqBase") {
    1: i32 LetterNo
}

struct LetterReadAck (cs.base = "AckBase") {
    1: LetterResult Result
    2: list<LetterChangeBase> LetterChangeList
    3: LetterDetail LetterDetail
}

struct LetterRemoveReq (cs.base = "ReqBase") {
    1: i32 LetterNo
}

struct LetterRemoveAck (cs.base = "AckBase") {
    1: LetterResult Result
    2: list<LetterChangeBase> LetterChangeList
}

struct LetterPaperAddNowReq (cs.base = "ReqBase") {
    1: i32 CostCrystal
}

struct LetterPaperAddNowAck (cs.base = "AckBase") {
    1: LetterResult Result
    2: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: LetterPaperInfo LetterPaperInfo
}

enum LetterResult {
    Ok = 0
}

enum LetterState {
    Undefined = 0
}

struct Letter {
    1: i32 LetterNo
    2: LetterState State
    3: DateTime WillRemoveAt
    4: GrPos Pos
}

struct LetterDetail {
    1: string Text
    2: string SenderNickname
}

struct LetterPaperInfo {
    1: i16 LetterPaperCount
    2: DateTime LetterPaperLastUpdateAt
}

struct LetterChangeBase {
    1: LetterChangeAdd LetterChangeAdd
    2: LetterChangeRemove LetterChangeRemove
    3: LetterChangeState LetterChangeState
}

struct LetterChangeAdd {
    1: Letter NewLetter
}

struct LetterChangeRemove {
    1: i32 LetterNo
}

struct LetterChangeState {
    1: i32 LetterNo
    2: LetterState State
    3: DateTime WillRemoveAt
}

// ---------------------------------------------------------------- Level

struct LevelChanceShopBuyReq (cs.base = "ReqBase") {
    1: i32 SaleItemRef
}

struct LevelChanceShopBuyAck (cs.base = "AckBase") {
    1: LevelChanceShopResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<ArtifactChangeBase> ArtifactChangeList
    9: list<MailChangeBase> MailChangeList
    10: list<LevelChanceShopChangeBase> LevelChanceShopChangeList
    11: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

enum LevelChanceShopResult {
    Success = 0
}

struct LevelChanceShopChangeBase {
    1: LevelChanceShopChangeSet LevelChanceShopChangeSet
}

/// The avatar's level chance shop purchases after the change.
struct LevelChanceShopChangeSet {
    1: AvatarLevelChanceShop NewLevelChanceShop
}

struct LevelRewardCollectReq (cs.base = "ReqBase") {
    1: i16 Level
}

struct LevelRewardCollectAck (cs.base = "AckBase") {
    1: LevelRewardCollectResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<TicketChangeBase> TicketChangeList
    7: list<FurnitureChangeBase> FurnitureChangeList
    8: list<ArtifactChangeBase> ArtifactChangeList
    9: list<MainQuestChangeBase> MainQuestChangeList
    10: list<SideQuestChangeBase> SideQuestChangeList
    11: list<GoalItemEventChangeBase> GoalItemEventChangeList
    12: list<LevelChanceShopChangeBase> LevelChanceShopChangeList
    13: list<FactoryChangeBase> FactoryChangeList
    14: list<FarmChangeBase> FarmChangeList
    15: list<LivestockChangeBase> LivestockChangeList
    16: list<TreeChangeBase> TreeChangeList
}

enum LevelRewardCollectResult {
    Ok = 0
}

// ---------------------------------------------------------------- Linoleum (floors)

struct LinoleumReplaceReq (cs.base = "ReqBase") {
    1: list<Linoleum> LinoleumList
}

struct LinoleumReplaceAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<LinoleumChangeBase> LinoleumChangeList
}

struct LinoleumAddAllReq (cs.base = "ReqBase") {
    1: i32 FurnitureRef
}

struct LinoleumAddAllAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<LinoleumChangeBase> LinoleumChangeList
}

struct LinoleumRemoveByRefReq (cs.base = "ReqBase") {
    1: i32 FurnitureRef
}

struct LinoleumRemoveByRefAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<LinoleumChangeBase> LinoleumChangeList
}

struct Linoleum {
    1: i16 SlotNo
    2: i32 FurnitureRef
}

struct LinoleumChangeBase {
    1: LinoleumChangeReplace LinoleumChangeReplace
    2: LinoleumChangeAddAll LinoleumChangeAddAll
    3: LinoleumChangeRemoveByRef LinoleumChangeRemoveByRef
}

struct LinoleumChangeReplace {
    1: list<Linoleum> LinoleumList
}

struct LinoleumChangeAddAll {
    1: i32 FurnitureRef
}

struct LinoleumChangeRemoveByRef {
    1: i32 FurnitureRef
}

// ---------------------------------------------------------------- Livestock

struct LivestockBuyReq (cs.base = "ReqBase") {
    1: i32 LivestockRef
    2: i32 RanchNo
}

struct LivestockBuyAck (cs.base = "AckBase") {
    1: LivestockResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<MainQuestChangeBase> MainQuestChangeList
    4: list<SideQuestChangeBase> SideQuestChangeList
    5: list<LivestockChangeBase> LivestockChangeList
}

struct LivestockFeedPutReq (cs.base = "ReqBase") {
    1: list<RanchLiveStock> RanchLiveStockList
}

struct LivestockFeedPutAck (cs.base = "AckBase") {
    1: LivestockResult Result
    2: list<LivestockChangeBase> LivestockChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<MainQuestChangeBase> MainQuestChangeList
}

struct LivestockProductFinishNowReq (cs.base = "ReqBase") {
    1: i16 LivestockNo
    2: i32 RanchNo
    3: i32 CostCrystalSum
}

struct LivestockProductFinishNowAck (cs.base = "AckBase") {
    1: LivestockResult Result
    2: list<LivestockChangeBase> LivestockChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct LivestockProductCollectReq (cs.base = "ReqBase") {
    1: list<RanchLiveStock> RanchLiveStockList
}

struct LivestockProductCollectAck (cs.base = "AckBase") {
    1: LivestockResult Result
    2: list<BingoChangeBase> BingoChangeList
    3: list<LivestockChangeBase> LivestockChangeList
    4: list<AchievementChangeBase> AchievementChangeList
    5: list<AvatarLevelChangeBase> LevelChangeList
    6: list<SiloChangeBase> SiloChangeList
    7: list<BarnChangeBase> BarnChangeList
    8: list<SkillChangeBase> SkillChangeList
    9: list<MainQuestChangeBase> MainQuestChangeList
}

enum LivestockResult {
    Ok = 0,
    UnderflowCrystal = 1,
    OverflowStorage = 2
}

struct LivestockChangeBase {
    1: LivestockChangeAdd LivestockChangeAdd
    2: LivestockChangeRemove LivestockChangeRemove
    3: LivestockChangeProduce LivestockChangeProduce
}

struct LivestockChangeAdd {
    1: i32 RanchNo
    2: RanchAnimal NewLivestock
}

struct LivestockChangeRemove {
    1: i32 RanchNo
    2: i16 AnimalNo
}

/// The next time the animal has a product (after feeding or a harvest).
struct LivestockChangeProduce {
    1: i32 RanchNo
    2: i16 AnimalNo
    3: DateTime ProduceAt
}

// ---------------------------------------------------------------- Mail

struct MailReq (cs.base = "ReqBase") {
}

struct MailAck (cs.base = "AckBase") {
    1: MailResult Result
    2: AvatarMail Mail
}

struct MailReadReq (cs.base = "ReqBase") {
    1: i32 MailNo
}

struct MailReadAck (cs.base = "AckBase") {
    1: MailResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<SpecialtyChangeBase> SpecialtyChangeList
    9: list<ArtifactChangeBase> ArtifactChangeList
    10: list<MailChangeBase> MailChangeList
}

struct MailReadAllReq (cs.base = "ReqBase") {
    1: list<i32> MailNoList
}

struct MailReadAllAck (cs.base = "AckBase") {
    1: MailAllResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<SpecialtyChangeBase> SpecialtyChangeList
    9: list<ArtifactChangeBase> ArtifactChangeList
    10: list<MailChangeBase> MailChangeList
}

enum MailResult {
    Success = 0
}

enum MailAllResult {
    Success = 0
}

/// One mail in the mailbox. MailRef 0 marks a free-text mail whose Title and Message come from
/// here rather than from the Mail table.
struct Mail {
    1: i32 MailNo
    2: i32 MailRef
    3: string Title
    4: string Message
    5: DateTime ExpireAt
    6: i32 Coin
    7: i32 Crystal
    8: i32 Heart
    9: list<RewardItem> Stuff
    10: list<RewardItem> Equipment
    11: list<RewardItem> Furniture
    12: list<RewardItem> Artifact
    13: list<RewardItem> Specialty
    14: list<RewardItem> Ticket
}

struct MailChangeBase {
    1: MailChangeAdd MailChangeAdd
    2: MailChangeRemove MailChangeRemove
}

struct MailChangeAdd {
    1: Mail NewMail
}

struct MailChangeRemove {
    1: list<i32> RemovedMailNoList
}

// ---------------------------------------------------------------- MainQuest

struct MainQuestAcceptReq (cs.base = "ReqBase") {
    1: i32 MainQuestRef
}

struct MainQuestAcceptAck (cs.base = "AckBase") {
    1: MainQuestResult Result
    2: list<MainQuestChangeBase> MainQuestChangeList
}

struct MainQuestCloseReq (cs.base = "ReqBase") {
    1: i32 MainQuestRef
}

struct MainQuestCloseAck (cs.base = "AckBase") {
    1: MainQuestResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<BarnChangeBase> BarnChangeList
    6: list<ClothBagChangeBase> ClothBagChangeList
    7: list<FurnitureChangeBase> FurnitureChangeList
    8: list<TicketChangeBase> TicketChangeList
    9: list<ArtifactChangeBase> ArtifactChangeList
    10: list<MainQuestChangeBase> MainQuestChangeList
    11: list<MailChangeBase> MailChangeList
}

struct MainQuestFixedNpcOrderSupplyReq (cs.base = "ReqBase") {
    1: i32 CloseNpcRef
    2: i32 MainQuestRef
}

struct MainQuestFixedNpcOrderSupplyAck (cs.base = "AckBase") {
    1: MainQuestResult Result
    2: list<SiloChangeBase> SiloChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<MainQuestChangeBase> MainQuestChangeList
}

struct MainQuestNpcTalkReq (cs.base = "ReqBase") {
    1: i32 MainQuestRef
    2: i32 NpcRef
}

struct MainQuestNpcTalkAck (cs.base = "AckBase") {
    1: MainQuestResult Result
    2: list<MainQuestChangeBase> MainQuestChangeList
}

struct MainQuestFacilityActionReq (cs.base = "ReqBase") {
    1: i32 FacilityNo
    2: i32 MainQuestRef
}

struct MainQuestFacilityActionAck (cs.base = "AckBase") {
    1: MainQuestResult Result
    2: list<MainQuestChangeBase> MainQuestChangeList
}

enum MainQuestResult {
    Ok = 0
}

enum MainQuestState {
    Opened = 0,
    Closed = 1
}

/// The avatar's current main quest. The action index the client shows advances while Cond1,
/// Cond2 and Cond3 hold in that order.
struct MainQuest {
    1: i32 MainQuestRef
    2: MainQuestState State
    3: bool Cond1
    4: bool Cond2
    5: bool Cond3
    6: i32 Value1
    7: i32 Value2
    8: i32 Value3
}

struct MainQuestChangeBase {
    1: MainQuestChangeSet MainQuestChangeSet
}

struct MainQuestChangeSet {
    1: MainQuest NewMainQuest
}

// ---------------------------------------------------------------- Maintenance

struct Maintenance {
    1: DateTime CloseAt
}

struct MaintenanceChangeBase {
    1: MaintenanceChangeAdd MaintenanceChangeAdd
    2: MaintenanceChangeRemove MaintenanceChangeRemove
}

struct MaintenanceChangeAdd {
    1: Maintenance NewMaintenance
}

struct MaintenanceChangeRemove {
}

// ---------------------------------------------------------------- Market

enum MarketType {
    AppleAppStore = 0,
    GooglePlayStore = 1
}

enum MarketOptionType {
    Coupon = 0,
    Payment = 1,
    ReviewReward = 2
}

struct MarketOption {
    1: MarketType MarketType
    2: MarketOptionType OptionType
    3: bool Active
}

struct MarketReviewRewardCollectReq (cs.base = "ReqBase") {
    1: MarketType Type
}

struct MarketReviewRewardCollectAck (cs.base = "AckBase") {
    1: MarketReviewRewardCollectResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
}

enum MarketReviewRewardCollectResult {
    Success = 0
}

// ---------------------------------------------------------------- Material, mission

struct MaterialItem {
    1: i32 ItemRef
    2: i16 Count
}

enum MissionState {
    Closed = 0,
    Open = 1
}

/// Undefined is the unset state; only Closed counts as a done box.
enum MissionBoxState {
    Undefined = 0,
    Closed = 1
}

// ---------------------------------------------------------------- Money

enum MoneyResult {
    Success = 0,
    UnderflowCrystal = 1
}

struct MoneyAchieveEvent {
    1: i32 MoneyAchieveEventRef
    2: DateTime StartAt
    3: DateTime EndAt
    4: bool Repeat
    5: list<MoneyAchieveEventStep> StepList
    6: string ImageUrl
    7: i16 EventCategory
    8: i16 EventSort
}

struct MoneyAchieveEventStep {
    1: i16 Step
    2: i32 GoalValue
}

struct MoneyAchieveEventChangeBase {
    1: MoneyAchieveEventChangeSet MoneyAchieveEventChangeSet
}

/// The avatar's state of one money-achieve event after the change.
struct MoneyAchieveEventChangeSet {
    1: AvatarMoneyAchieveEvent NewEvent
}

struct MoneyAchieveEventRewardCollectReq (cs.base = "ReqBase") {
    1: i32 MoneyAchieveEventRef
    2: i16 Step
}

struct MoneyAchieveEventRewardCollectAck (cs.base = "AckBase") {
    1: MoneyAchieveEventResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<ArtifactChangeBase> ArtifactChangeList
    9: list<SpecialtyChangeBase> SpecialtyChangeList
    10: list<MailChangeBase> MailChangeList
    11: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

enum MoneyAchieveEventResult {
    Success = 0
}

// ---------------------------------------------------------------- NamePlate

struct NamePlateAddReq (cs.base = "ReqBase") {
    1: i32 ArtifactRef
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct NamePlateAddAck (cs.base = "AckBase") {
    1: GenericResult Result
    2: list<ArtifactChangeBase> ArtifactChangeList
    3: list<FieldPointChangeBase> FieldPointChangeList
    4: list<NamePlateChangeBase> NamePlateChangeList
}

struct NamePlateMoveReq (cs.base = "ReqBase") {
    1: i32 NamePlateNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct NamePlateMoveAck (cs.base = "AckBase") {
    1: GenericResult Result
    2: list<NamePlateChangeBase> NamePlateChangeList
}

struct NamePlateRemoveReq (cs.base = "ReqBase") {
    1: i32 NamePlateNo
}

struct NamePlateRemoveAck (cs.base = "AckBase") {
    1: GenericResult Result
    2: list<ArtifactChangeBase> ArtifactChangeList
    3: list<FieldPointChangeBase> FieldPointChangeList
    4: list<NamePlateChangeBase> NamePlateChangeList
}

struct NamePlateTextChangeReq (cs.base = "ReqBase") {
    1: i32 NamePlateNo
    2: string Text
}

struct NamePlateTextChangeAck (cs.base = "AckBase") {
    1: GenericResult Result
    2: list<NamePlateChangeBase> NamePlateChangeList
}

struct NamePlate {
    1: i32 NamePlateNo
    2: i32 ArtifactRef
    3: GrPos Pos
    4: Blueprint.Direction Direction
    5: string Text
}

struct NamePlateChangeBase {
    1: NamePlateChangeAdd NamePlateChangeAdd
    2: NamePlateChangeRemove NamePlateChangeRemove
    3: NamePlateChangeMove NamePlateChangeMove
    4: NamePlateChangeText NamePlateChangeText
}

struct NamePlateChangeAdd {
    1: NamePlate NewNamePlate
}

struct NamePlateChangeRemove {
    1: i32 NamePlateNo
}

struct NamePlateChangeMove {
    1: i32 NamePlateNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct NamePlateChangeText {
    1: i32 NamePlateNo
    2: string Text
}

// ---------------------------------------------------------------- Network, nickname

enum NetworkReachability {
    NotReachable = 0,
    ReachableViaCarrierDataNetwork = 1,
    ReachableViaLocalAreaNetwork = 2
}

enum NicknameResult {
    Success = 0,
    BadNickname = 1,
    DuplicatedNickname = 2,
    UnderflowCrystal = 3
}

// ---------------------------------------------------------------- Npc

struct NpcOrder {
    1: i32 ItemRef
    2: i16 Count
}

struct NpcTownRoadShopItemBuyReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct NpcTownRoadShopItemBuyAck (cs.base = "AckBase") {
    1: NpcTownRoadShopResult Result
    2: list<BingoChangeBase> BingoChangeList
    3: list<NpcTownRoadShopChangeBase> NpcTownRoadShopChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
    5: list<AvatarMoneyChangeBase> MoneyChangeList
    6: list<SiloChangeBase> SiloChangeList
    7: list<BarnChangeBase> BarnChangeList
    8: list<TicketChangeBase> TicketChangeList
    9: list<ClothBagChangeBase> ClothBagChangeList
    10: list<FurnitureChangeBase> FurnitureChangeList
    11: list<ArtifactChangeBase> ArtifactChangeList
    12: list<SpecialtyChangeBase> SpecialtyChangeList
}

enum NpcTownRoadShopResult {
    Ok = 0,
    OverflowStuff = 1,
    OverflowClothBag = 2,
    UnderflowMoney = 3
}

struct NpcTownRoadShopItem {
    1: i16 SlotNo
    2: NpcTownRoadShopItemType ItemType
    3: i32 ItemRef
    4: i16 ItemCount
    5: NpcTownRoadShopItemMoneyType MoneyType
    6: i32 Price
    7: NpcTownRoadShopItemState SellingState
}

enum NpcTownRoadShopItemType {
    Artifact = 0,
    Equipment = 1,
    Furniture = 2,
    Specialty = 3,
    Stuff = 4,
    Ticket = 5
}

enum NpcTownRoadShopItemMoneyType {
    Coin = 0,
    Crystal = 1
}

/// Undefined is the unset state, an item still for sale.
enum NpcTownRoadShopItemState {
    Undefined = 0,
    SoldOut = 1
}

struct NpcTownRoadShopChangeBase {
    1: NpcTownRoadShopChangeItem NpcTownRoadShopChangeItem
}

/// An NPC town road shop slot after the change.
struct NpcTownRoadShopChangeItem {
    1: NpcTownRoadShopItem NewItem
}

// ---------------------------------------------------------------- OneToOneChat

struct OneToOneChatChangeBase {
    1: OneToOneChatChangePropose OneToOneChatChangePropose
    2: OneToOneChatChangeProposeReply OneToOneChatChangeProposeReply
}

enum OneToOneChatResult {
    OK = 0,
    TargetPreferenceNotActive = 1,
    NotProposeState = 2
}

enum OneToOneChatReplyType {
    Accept = 0,
    Deny = 1
}

// ---------------------------------------------------------------- Outfit

struct OutfitAddReq (cs.base = "ReqBase") {
    1: i32 EquipmentRef
}

enum OutfitResult {
    Success = 0
}

struct OutfitRemoveReq (cs.base = "ReqBase") {
    1: Blueprint.Socket Socket
}

struct OutfitRemoveAck (cs.base = "AckBase") {
    1: OutfitRemoveResult Result
    2: list<OutfitChangeBase> OutfitChangeList
}

enum OutfitRemoveResult {
    Success = 0
}

struct OutfitBeautyReplaceReq (cs.base = "ReqBase") {
    1: i32 SkinColorRef
    2: i32 FaceRef
    3: i32 HairColorRef
    4: i32 HairRef
}

struct OutfitBeautyReplaceAck (cs.base = "AckBase") {
    1: OutfitBeautyReplaceResult Result
    2: list<OutfitChangeBase> OutfitChangeList
    /// Refs of beauty items newly unlocked by this purchase.
    3: list<i32> NewBoughtList
    4: list<AvatarMoneyChangeBase> MoneyChangeList
    5: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

enum OutfitBeautyReplaceResult {
    Success = 0
}

struct OutfitOriginReplaceReq (cs.base = "ReqBase") {
    1: Blueprint.Gender Gender
    2: i32 FaceRef
    3: i32 HairColorRef
    4: i32 HairRef
    5: i32 SkinColorRef
}

struct OutfitOriginReplaceAck (cs.base = "AckBase") {
    1: AvatarResult Result
    2: list<OutfitChangeBase> OutfitChangeList
    3: bool OutfitOriginReplaced
}

/// The paid form of OutfitOriginReplaceReq.
struct OutfitOriginReplaceReq2 (cs.base = "ReqBase") {
    1: Blueprint.Gender Gender
    2: i32 FaceRef
    3: i32 HairColorRef
    4: i32 HairRef
    5: i32 SkinColorRef
}

struct OutfitOriginReplaceAck2 (cs.base = "AckBase") {
    1: OutfitOriginReplaceResult Result
    2: list<OutfitChangeBase> OutfitChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

enum OutfitOriginReplaceResult {
    Success = 0
}

struct OutfitChangeBase {
    1: OutfitChangeSet OutfitChangeSet
}

/// The avatar's look after the change.
struct OutfitChangeSet {
    1: Blueprint.Gender Gender
    2: AvatarOutfit NewOutfit
}

// ---------------------------------------------------------------- Package

struct PackageAddReq (cs.base = "ReqBase") {
    1: string Text
    2: i32 ItemRef
    3: i16 ItemCount
    4: GrPos Pos
}

struct PackageAddAck (cs.base = "AckBase") {
    1: PackageAddResult Result
    2: list<PackageChangeBase> PackageChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<TicketChangeBase> TicketChangeList
}

enum PackageAddResult {
    Success = 0
}

struct PackageReadReq (cs.base = "ReqBase") {
    1: i32 PackageNo
}

struct PackageReadAck (cs.base = "AckBase") {
    1: PackageReadResult Result
    2: list<PackageChangeBase> PackageChangeList
    3: PackageDetail PackageDetail
}

enum PackageReadResult {
    Success = 0
}

struct PackageRemoveReq (cs.base = "ReqBase") {
    1: i32 PackageNo
}

struct PackageRemoveAck (cs.base = "AckBase") {
    1: PackageRemoveResult Result
    2: list<PackageChangeBase> PackageChangeList
}

enum PackageRemoveResult {
    Success = 0
}

struct PackageItemCollectReq (cs.base = "ReqBase") {
    1: i32 PackageNo
}

struct PackageItemCollectAck (cs.base = "AckBase") {
    1: PackageItemCollectResult Result
    2: list<PackageChangeBase> PackageChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
}

enum PackageItemCollectResult {
    Success = 0
}

enum PackageState {
    Undefined = 0
}

enum PackageItemState {
    Undefined = 0
}

struct Package {
    1: i32 PackageNo
    2: PackageState State
    3: PackageItemState ItemState
    4: DateTime WillRemoveAt
    5: GrPos Pos
}

struct PackageDetail {
    1: string Text
    2: string SenderNickname
    3: i64 SenderID
    4: i32 ItemRef
    5: i16 ItemCount
}

struct PackageChangeBase {
    1: PackageChangeAdd PackageChangeAdd
    2: PackageChangeRemove PackageChangeRemove
    3: PackageChangeState PackageChangeState
    4: PackageChangeItemState PackageChangeItemState
}

struct PackageChangeAdd {
    1: Package NewPackage
}

struct PackageChangeRemove {
    1: i32 PackageNo
}

struct PackageChangeState {
    1: i32 PackageNo
    2: PackageState State
    3: DateTime WillRemoveAt
}

struct PackageChangeItemState {
    1: i32 PackageNo
    2: PackageItemState ItemState
}

// ---------------------------------------------------------------- Partition

struct PartitionReplaceReq (cs.base = "ReqBase") {
    1: list<Partition> PartitionList
}

struct PartitionReplaceAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<PartitionChangeBase> PartitionChangeList
}

struct PartitionRemoveByRefReq (cs.base = "ReqBase") {
    1: i32 FurnitureRef
}

struct PartitionRemoveByRefAck (cs.base = "AckBase") {
    1: FurnitureResult Result
    2: list<PartitionChangeBase> PartitionChangeList
}

struct Partition {
    1: i16 SlotNo
    2: i32 FurnitureRef
}

struct PartitionChangeBase {
    1: PartitionChangeReplace PartitionChangeReplace
    2: PartitionChangeRemoveByRef PartitionChangeRemoveByRef
}

struct PartitionChangeReplace {
    1: list<Partition> PartitionList
}

struct PartitionChangeRemoveByRef {
    1: i32 FurnitureRef
}

// ---------------------------------------------------------------- Payment

/// The store receipt sent with a sale item payment.
struct PaymentInfo {
    1: string MarketCode
    2: string OrderId
    3: i32 PaymentRef
    4: string ReceiptData
    5: string Signature
}

enum PayloadPaymentType {
    None = 0,
    Money = 1
}

struct PaymentFirstEvent {
    1: i32 PaymentFirstEventRef
    2: DateTime StartAt
    3: DateTime EndAt
    4: string ImageUrl
    5: i16 EventCategory
    6: i16 EventSort
}

struct PaymentFirstEventChangeBase {
    1: PaymentFirstEventChangeSet PaymentFirstEventChangeSet
}

/// Whether the avatar has made its first payment.
struct PaymentFirstEventChangeSet {
    1: bool PaymentFirst
}

// ---------------------------------------------------------------- PondFishing

struct PondFishingContestJoinReq (cs.base = "ReqBase") {
}

struct PondFishingContestJoinAck (cs.base = "AckBase") {
    1: PondFishingContestResult Result
    2: list<MainQuestChangeBase> MainQuestChangeList
    3: list<PondFishingContestChangeBase> PondFishingContestChangeList
    4: list<PondFishingChangeBase> PondFishingChangeList
    5: list<BingoChangeBase> BingoChangeList
}

struct PondFishingContestRewardInfoReq (cs.base = "ReqBase") {
}

/// An Ok result with no Reward means no reward is waiting.
struct PondFishingContestRewardInfoAck (cs.base = "AckBase") {
    1: PondFishingContestResult Result
    2: AvatarPondFishingContestReward Reward
}

struct PondFishingContestRewardCollectReq (cs.base = "ReqBase") {
}

struct PondFishingContestRewardCollectAck (cs.base = "AckBase") {
    1: PondFishingContestResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<FameChangeBase> FameChangeList
    4: list<AvatarFishingChangeBase> AvatarFishingChangeList
}

struct PondFishingPlayBeginReq (cs.base = "ReqBase") {
}

struct PondFishingPlayBeginAck (cs.base = "AckBase") {
    1: PondFishingContestResult Result
    2: i32 FishRef
    3: i32 FishSize
}

struct PondFishingPlayEndReq (cs.base = "ReqBase") {
    1: i32 FishRef
    2: i32 FishSize
    3: i32 PlayTimeSec
    4: PondFishingPlayResult PlayResult
    5: i32 TicketRef
}

struct PondFishingPlayEndAck (cs.base = "AckBase") {
    1: PondFishingContestResult Result
    2: list<TicketChangeBase> TicketChangeList
    3: list<PondFishingContestChangeBase> PondFishingContestChangeList
}

struct PondFishingTokenAddNowReq (cs.base = "ReqBase") {
    1: i32 CostCrystal
}

struct PondFishingTokenAddNowAck (cs.base = "AckBase") {
    1: PondFishingContestResult Result
    2: list<PondFishingChangeBase> PondFishingChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct PondFishingContestPaperReq (cs.base = "ReqBase") {
}

struct PondFishingContestPaperAck (cs.base = "AckBase") {
    1: PondFishingContestPaperResult Result
    2: list<PondFishingPaperItem> PaperItemList
    3: DateTime PaperExpireAt
}

struct PondFishingContestOpenReq (cs.base = "ReqBase") {
}

struct PondFishingContestOpenAck (cs.base = "AckBase") {
    1: PondFishingContestOpenResult Result
    2: list<MainQuestChangeBase> MainQuestChangeList
    3: list<PondFishingContestChangeBase> PondFishingContestChangeList
    4: list<BingoChangeBase> BingoChangeList
    5: list<AchievementChangeBase> AchievementChangeList
}

enum PondFishingContestResult {
    Ok = 0,
    NotOpened = 1,
    BadPlayTime = 2
}

enum PondFishingContestPaperResult {
    Success = 0
}

enum PondFishingContestOpenResult {
    Success = 0
}

enum PondFishingPlayResult {
    Catch = 0,
    Miss = 1
}

struct PondFishingContest {
    1: DateTime WillCloseAt
    2: DateTime WillNextOpenAt
    3: list<PondFishingPlayer> PlayerList
}

struct PondFishingPlayer {
    1: i64 PlayerId
    2: string Nickname
    3: i16 Rank
    4: list<i32> FishSizeList
    5: i32 RewardFame
    6: bool Rewarded
}

struct PondFishingPaperItem {
}

struct PondFishingChangeBase {
    1: PondFishingChangeSet PondFishingChangeSet
}

/// The avatar's pond fishing tokens after the change.
struct PondFishingChangeSet {
    1: AvatarPondFishing NewPondFishing
}

struct PondFishingContestChangeBase {
    1: PondFishingContestChangeSet PondFishingContestChangeSet
}

/// The town's fishing contest after the change (null when none is held).
struct PondFishingContestChangeSet {
    1: PondFishingContest NewContest
}

/// A fishing action sent to the P2P group; the cast carries CurPos and CorkPos, other states
/// leave them unset.
struct PondFishingRoute (cs.base = "RouteBase") {
    1: i64 ActorId
    2: i64 SyncId
    3: string CharacterState
    4: i32 FishRef
    5: i32 FishSize
    6: Vector2f CurPos
    7: Vector2f CorkPos
}

// ---------------------------------------------------------------- Position

struct PositionSpawnRoute (cs.base = "RouteBase") {
    1: i64 ActorId
    2: bool Broadcast
    3: i32 InteriorType
    4: i64 HouseId
    5: Vector2f CurPos
    6: float CurHeight
    7: float CurAngle
    8: PeerInfo PeerInfo
    9: SpawnAction Action
}

struct PositionMoveRoute (cs.base = "RouteBase") {
    1: i64 ActorId
    2: i64 SyncId
    3: Vector2f TarPos
    4: float TarAngle
}

struct PeerInfo {
}

// ---------------------------------------------------------------- Posy (rose gifts)

struct PosyAddReq (cs.base = "ReqBase") {
    1: i32 TicketRef
    2: i32 TicketCount
    3: GrPos Pos
}

struct PosyAddAck (cs.base = "AckBase") {
    1: PosyResult Result
    2: list<TicketChangeBase> TicketChangeList
    3: list<FameChangeBase> FameChangeList
    4: list<PosyChangeBase> PosyChangeList
}

struct PosyReadReq (cs.base = "ReqBase") {
    1: i32 PosyNo
}

struct PosyReadAck (cs.base = "AckBase") {
    1: PosyResult Result
    2: PosyDetail PosyDetail
}

struct PosyItemCollectReq (cs.base = "ReqBase") {
    1: i32 PosyNo
}

struct PosyItemCollectAck (cs.base = "AckBase") {
    1: PosyResult Result
    2: list<PosyChangeBase> PosyChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<FameChangeBase> FameChangeList
    5: list<TicketChangeBase> TicketChangeList
}

enum PosyResult {
    Ok = 0
}

struct Posy {
    1: i32 PosyNo
    2: i32 PosyRef
    3: GrPos Pos
}

struct PosyDetail {
    1: i64 SenderID
    2: string SenderNickname
    3: i32 TicketRef
    4: i16 TicketCount
}

struct PosyChangeBase {
    1: PosyChangeAdd PosyChangeAdd
    2: PosyChangeRemove PosyChangeRemove
    3: PosyChangeNotice PosyChangeNotice
    4: PosyChangeInform PosyChangeInform
}

struct PosyChangeAdd {
    1: i32 PosyNo
    2: i32 PosyRef
    3: GrPos Pos
}

struct PosyChangeRemove {
    1: i32 PosyNo
}

/// A line notice of a rose gift between two residents, shown once the town has loaded.
struct PosyChangeNotice {
    1: string SenderNickname
    2: string ReceiverNickname
    3: i32 TicketRef
    4: i32 TicketCount
}

/// Starts the rose rain, shown once the town has loaded.
struct PosyChangeInform {
    1: i32 TicketCount
}

// ---------------------------------------------------------------- Other enums

/// The result type of the first commit's AvatarPreviewAck.
enum PreviewResult {
    Ok = 0
}

enum Publisher {
    Voyage = 0
}

enum PropActionPointDirection {
    Undefined = 0
}

/// How often the avatar logs in; Rarely sends a player who has a house into it at login.
enum LoginFreq {
    Undefined = 0,
    Rarely = 1
}
