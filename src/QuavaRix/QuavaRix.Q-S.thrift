namespace csharp QuavaRix

// ---------------------------------------------------------------- enums

enum RaftResult { Success = 0, UnderflowCrystal = 1 }
/// No caller names a state other than Playing; 0 is left for a raft that is not playing.
enum RaftState { None = 0, Playing = 1 }
enum RaftBoxState { Closed = 0, Open = 1 }
enum RaftBoxHelpState { Active = 0, NeedHelp = 1 }
enum RanchResult { Success = 0, UnderflowCrystal = 1 }
enum RanchState { Normal = 0, WaitForBuild = 1 }
/// Lifecycle order: closed, opening (cooling down, can be skipped), open (reward ready).
enum RandomBoxState { Closed = 0, Opening = 1, Open = 2 }
enum RandomBoxOpenResult { Success = 0 }
enum RandomBoxRewardCollectResult { Success = 0 }
enum RandomBoxCoolTimeSkipResult { Success = 0, UnderflowCrystal = 1 }
enum RankingResult { Success = 0 }
enum RoadShopResult { Ok = 0, UnderflowCrystal = 1, OverflowStuff = 2 }
/// Undefined is the unset state, an item still for sale.
enum RoadShopItemState { Undefined = 0, SoldOut = 1 }
enum RoadShopItemAdvertState { NotAdvert = 0, Advert = 1 }
enum RoseTicketSellResult { Ok = 0 }
/// CylarixHubMain also names AccountNotFound and OrderIdNotCreated (in a comment).
enum SaleItemPaymentResult { Success = 0, DuplicatedOrderId = 1, VerificationError = 2, AccountNotFound = 3, OrderIdNotCreated = 4 }
enum SeasonShopEventResult { Success = 0, OverflowStuff = 1, OverflowClothBag = 2 }
enum ShellfishResult { Success = 0, OverflowStorage = 1 }
enum ShopResult { Ok = 0, BadShopSchedule = 1, UnderflowCrystal = 2, OverflowBagItem = 3 }
enum SideQuestResult { Ok = 0 }
enum SideQuestState { Opened = 0, Closed = 1 }
enum SiloResult { Success = 0, UnderflowCrystal = 1 }
enum SiteOpenResult { Ok = 0 }
enum SkillResult { Ok = 0 }
enum SlotBuildingResult { Ok = 0, UnderflowCrystal = 1 }
enum SnsResult { Ok = 0 }
enum SnsInvitationResult { Success = 0 }
enum SpecialItemEventBuyResult { Success = 0 }
enum SpecialtyResult { Success_0 = 0, OverflowStorage = 1 }
enum SpecialtyHandResult { Success_0 = 0 }
/// Bit flags: Any is no restriction, Friend limits handers to friends.
enum SpecialtyMakerHanderTargetType { Any = 0, Friend = 1 } (cs.attribute = "Flags")

// ---------------------------------------------------------------- data

/// The fields mirror what RaftData (the client's copy, filled by Jobs.SetRaft) is read for.
struct Raft {
    1: RaftState State
    2: DateTime WillOpenAt
    3: list<RaftColumn> Columns
    4: list<RaftBox> Boxes
}

struct RaftColumn {
    1: i16 ColumnNo
    2: i32 ItemRef
    3: i32 ItemCount
}

/// The last decimal digit of BoxNo is the ColumnNo of its column.
struct RaftBox {
    1: i16 BoxNo
    2: RaftBoxState BoxState
    3: RaftBoxHelpState HelpState
    4: i64 HelperId
}

struct RandomBoxReward {
    1: list<i32> Exp
    2: list<i32> Coin
    3: list<i32> Heart
    4: list<i32> Crystal
    5: list<RewardItem> StuffReward
    6: list<RewardItem> EquipmentReward
    7: list<RewardItem> FurnitureReward
    8: list<RewardItem> ArtifactReward
    9: list<RewardItem> TicketReward
}

struct SideQuest {
    1: i32 SideQuestRef
    2: SideQuestState State
    3: bool Cond1
    4: i32 Value1
}

struct SiloInfo {
    1: i32 TypeCount
    2: i32 SiloCapacity
    3: i32 SiloWareHouseRef
    4: list<SiloItem> SiloItemList
}

struct SiloItem {
    1: i32 SiloItemRef
    2: i32 SiloItemCount
}

struct SpecialtyItem {
    1: i32 SpecialtyRef
    2: i32 ItemCount
}

// ---------------------------------------------------------------- changes

struct RaftChangeBase {
    1: RaftChangeSet RaftChangeSet
}

/// The raft after the change (state, columns, boxes).
struct RaftChangeSet {
    1: Raft NewRaft
}

struct RanchChangeBase {
    1: RanchChangeAdd RanchChangeAdd
    2: RanchChangeMove RanchChangeMove
    3: RanchChangeRemove RanchChangeRemove
    4: RanchChangeState RanchChangeState
}

struct RanchChangeAdd {
    1: Ranch NewRanch
}

struct RanchChangeMove {
    1: i32 RanchNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct RanchChangeRemove {
    1: i32 RanchNo
}

struct RanchChangeState {
    1: i32 RanchNo
    2: RanchState State
    3: DateTime BuildAt
}

struct RandomBoxChangeBase {
    1: RandomBoxChangeSet RandomBoxChangeSet
}

/// The avatar's random box after the change.
struct RandomBoxChangeSet {
    1: RandomBox NewRandomBox
}

struct RankingChangeBase {
    1: RankingChangeSet RankingChangeSet
}

/// A ranking board of one category and period after the change.
struct RankingChangeSet {
    1: Blueprint.RankingCategory Category
    2: Blueprint.RankingPeriod Period
    3: Ranking NewRanking
}

struct ShopChangeBase {
    1: ShopChangeAdd ShopChangeAdd
    2: ShopChangeRemove ShopChangeRemove
}

struct ShopChangeAdd {
    1: Shop NewShop
}

struct ShopChangeRemove {
    1: i32 ShopNo
}

struct SideQuestChangeBase {
    1: SideQuestChangeSet SideQuestChangeSet
}

struct SideQuestChangeSet {
    1: SideQuest NewSideQuest
}

struct SiloChangeBase {
    1: SiloItemChangeCount SiloItemChangeCount
}

struct SiloItemChangeCount {
    1: i32 SiloItemRef
    /// Jobs narrows it to int.
    2: i64 DeltaItemCount
}

struct SiteChangeBase {
    1: SiteChangeOpen SiteChangeOpen
}

/// A site (a field slot) that is now open.
struct SiteChangeOpen {
    1: i32 SlotNo
}

struct SkillChangeBase {
    1: SkillChangeExp SkillChangeExp
}

/// The skill's level and exp after the change, and the exp gained.
struct SkillChangeExp {
    1: Blueprint.SkillType SkillType
    2: i32 NewSkillLevel
    3: i32 NewSkillExp
    4: i32 DeltaSkillExp
}

struct SlotBuildingChangeBase {
    1: SlotBuildingChangeAdd SlotBuildingChangeAdd
    2: SlotBuildingChangeRemove SlotBuildingChangeRemove
    3: SlotBuildingChangeState SlotBuildingChangeState
}

struct SlotBuildingChangeAdd {
    1: SlotBuilding NewSlotBuilding
}

struct SlotBuildingChangeRemove {
    1: i32 SlotNo
}

struct SlotBuildingChangeState {
    1: i32 SlotNo
    2: i32 SlotBuildingRef
    3: DateTime BuildAt
}

struct SpecialItemEventChangeBase {
    1: SpecialItemEventChangeSet SpecialItemEventChangeSet
}

/// The avatar's state of one special-item event after the change.
struct SpecialItemEventChangeSet {
    1: AvatarSpecialItemEvent NewEvent
}

struct SpecialtyChangeBase {
    1: SpecialtyItemChangeCount SpecialtyItemChangeCount
}

struct SpecialtyItemChangeCount {
    1: i32 SpecialtyRef
    2: i32 DeltaItemCount
}

struct SpecialtyMakerChangeBase {
    1: SpecialtyMakerChangeAdd SpecialtyMakerChangeAdd
    2: SpecialtyMakerChangeRemove SpecialtyMakerChangeRemove
    3: SpecialtyMakerChangeMove SpecialtyMakerChangeMove
    4: SpecialtyMakerChangeProduct SpecialtyMakerChangeProduct
    5: SpecialtyMakerChangeHander SpecialtyMakerChangeHander
}

struct SpecialtyMakerChangeAdd {
    1: SpecialtyMaker NewSpecialtyMaker
}

struct SpecialtyMakerChangeRemove {
    1: i32 SpecialtyMakerNo
}

struct SpecialtyMakerChangeMove {
    1: i32 SpecialtyMakerNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct SpecialtyMakerChangeProduct {
    1: i32 SpecialtyMakerNo
    2: i32 ProductRef
    3: DateTime FinishAt
}

struct SpecialtyMakerChangeHander {
    1: i32 SpecialtyMakerNo
    2: i64 HanderId
    3: bool HanderAccept
    4: SpecialtyMakerHanderTargetType HanderTargetType
}

// ---------------------------------------------------------------- raft

struct RaftOpenReq (cs.base = "ReqBase") {
}

struct RaftOpenAck (cs.base = "AckBase") {
    1: RaftResult Result
    2: list<RaftChangeBase> RaftChangeList
}

struct RaftOpenNowReq (cs.base = "ReqBase") {
    1: i32 CostCrystal
}

struct RaftOpenNowAck (cs.base = "AckBase") {
    1: RaftResult Result
    2: list<RaftChangeBase> RaftChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct RaftBoxNeedHelpReq (cs.base = "ReqBase") {
    1: i16 BoxNo
}

struct RaftBoxNeedHelpAck (cs.base = "AckBase") {
    1: RaftResult Result
    2: list<RaftChangeBase> RaftChangeList
}

struct RaftBoxSupplyReq (cs.base = "ReqBase") {
    1: i16 BoxNo
}

struct RaftBoxSupplyAck (cs.base = "AckBase") {
    1: RaftResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<TicketChangeBase> TicketChangeList
    7: list<MainQuestChangeBase> MainQuestChangeList
    8: list<BingoChangeBase> BingoChangeList
    9: list<RaftChangeBase> RaftChangeList
}

struct RaftCloseReq (cs.base = "ReqBase") {
    1: i32 RewardCoin
    2: i32 RewardRaftPoint
}

struct RaftCloseAck (cs.base = "AckBase") {
    1: RaftResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<TicketChangeBase> TicketChangeList
    5: list<FameChangeBase> FameChangeList
    6: list<MainQuestChangeBase> MainQuestChangeList
    7: list<BingoChangeBase> BingoChangeList
    8: list<RaftChangeBase> RaftChangeList
    9: list<AchievementChangeBase> AchievementChangeList
    10: list<GoalItemEventChangeBase> GoalItemEventChangeList
    11: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
}

struct RaftBoxSupplyHelpReq (cs.base = "ReqBase") {
    1: i16 BoxNo
}

struct RaftBoxSupplyHelpAck (cs.base = "AckBase") {
    1: RaftResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<TicketChangeBase> TicketChangeList
    7: list<FameChangeBase> FameChangeList
    8: list<MainQuestChangeBase> MainQuestChangeList
    9: list<BingoChangeBase> BingoChangeList
    10: list<RaftChangeBase> RaftChangeList
}

struct RaftBoxHelpCloseReq (cs.base = "ReqBase") {
    1: i16 BoxNo
}

struct RaftBoxHelpCloseAck (cs.base = "AckBase") {
    1: RaftResult Result
    2: list<RaftChangeBase> RaftChangeList
}

// ---------------------------------------------------------------- ranch

struct RanchAddReq (cs.base = "ReqBase") {
    1: i32 RanchRef
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct RanchAddAck (cs.base = "AckBase") {
    1: RanchResult Result
    2: list<RanchChangeBase> RanchChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct RanchMoveReq (cs.base = "ReqBase") {
    1: i32 RanchNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct RanchMoveAck (cs.base = "AckBase") {
    1: RanchResult Result
    2: list<RanchChangeBase> RanchChangeList
}

struct RanchRemoveReq (cs.base = "ReqBase") {
    1: i32 RanchNo
}

struct RanchRemoveAck (cs.base = "AckBase") {
    1: RanchResult Result
    2: list<RanchChangeBase> RanchChangeList
}

struct RanchCompleteReq (cs.base = "ReqBase") {
    1: i32 RanchNo
}

struct RanchCompleteAck (cs.base = "AckBase") {
    1: RanchResult Result
    2: list<RanchChangeBase> RanchChangeList
    3: list<MainQuestChangeBase> MainQuestChangeList
    4: list<SideQuestChangeBase> SideQuestChangeList
}

struct RanchCompleteNowReq (cs.base = "ReqBase") {
    1: i32 RanchNo
    2: i32 CostCrystalSum
}

struct RanchCompleteNowAck (cs.base = "AckBase") {
    1: RanchResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<MainQuestChangeBase> MainQuestChangeList
    4: list<SideQuestChangeBase> SideQuestChangeList
    5: list<RanchChangeBase> RanchChangeList
    6: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- random box

struct RandomBoxOpenReq (cs.base = "ReqBase") {
    1: i32 RandomBoxRef
}

struct RandomBoxOpenAck (cs.base = "AckBase") {
    1: RandomBoxOpenResult Result
    2: list<TicketChangeBase> TicketChangeList
    3: list<RandomBoxChangeBase> RandomBoxChangeList
}

struct RandomBoxRewardCollectReq (cs.base = "ReqBase") {
}

struct RandomBoxRewardCollectAck (cs.base = "AckBase") {
    1: RandomBoxRewardCollectResult Result
    2: RandomBoxReward RandomBoxReward
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<BarnChangeBase> BarnChangeList
    6: list<ClothBagChangeBase> ClothBagChangeList
    7: list<FurnitureChangeBase> FurnitureChangeList
    8: list<AvatarLevelChangeBase> LevelChangeList
    9: list<TicketChangeBase> TicketChangeList
    10: list<ArtifactChangeBase> ArtifactChangeList
    11: list<MailChangeBase> MailChangeList
    12: list<AchievementChangeBase> AchievementChangeList
    13: list<RandomBoxChangeBase> RandomBoxChangeList
}

struct RandomBoxCoolTimeSkipReq (cs.base = "ReqBase") {
    1: i32 CostCrystal
}

struct RandomBoxCoolTimeSkipAck (cs.base = "AckBase") {
    1: RandomBoxCoolTimeSkipResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<RandomBoxChangeBase> RandomBoxChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- ranking

struct Ranking {
}

struct RankingRanker {
}

struct RankingResultRecord {
}

struct RankingRecordReq (cs.base = "ReqBase") {
    1: Blueprint.RankingPeriod Period
    2: Blueprint.RankingCategory Category
}

struct RankingRecordAck (cs.base = "AckBase") {
    1: RankingResult Result
    2: Ranking Ranking
}

struct RankingRankerReq (cs.base = "ReqBase") {
    1: i64 AvatarId
}

struct RankingRankerAck (cs.base = "AckBase") {
    1: RankingResult Result
    2: RankingRanker Ranker
}

struct RankingResultRecordReq (cs.base = "ReqBase") {
}

struct RankingResultRecordAck (cs.base = "AckBase") {
    1: RankingResult Result
    2: list<RankingResultRecord> ResultRecordList
}

struct RankingRewardCollectReq (cs.base = "ReqBase") {
    1: Blueprint.RankingPeriod Period
    2: Blueprint.RankingCategory Category
    3: i64 TurnId
}

struct RankingRewardCollectAck (cs.base = "AckBase") {
    1: RankingResult Result
    2: list<RankingChangeBase> RankingChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<ClothBagChangeBase> ClothBagChangeList
    7: list<FurnitureChangeBase> FurnitureChangeList
    8: list<MailChangeBase> MailChangeList
}

// ---------------------------------------------------------------- road shop

struct RoadShopItemSellReq (cs.base = "ReqBase") {
    1: i16 SlotNo
    2: i32 StuffItemRef
    3: i32 Price
    4: i16 Count
    5: RoadShopItemAdvertState AdvertState
}

struct RoadShopItemSellAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: DateTime CanAdvertAt
    3: list<RoadShopChangeBase> RoadShopChangeList
    4: list<BingoChangeBase> BingoChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<BarnChangeBase> BarnChangeList
    7: list<MainQuestChangeBase> MainQuestChangeList
}

struct RoadShopItemTradeSellReq (cs.base = "ReqBase") {
    1: i16 SlotNo
    2: i32 StuffItemRef
    3: i16 Count
    4: i64 TraderId
    5: i32 TradeItemRef
    6: i16 TradeItemCount
}

struct RoadShopItemTradeSellAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<SiloChangeBase> SiloChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<MainQuestChangeBase> MainQuestChangeList
    5: list<RoadShopChangeBase> RoadShopChangeList
    6: list<BingoChangeBase> BingoChangeList
}

struct RoadShopItemBuyReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct RoadShopItemBuyAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<BingoChangeBase> BingoChangeList
    3: list<RoadShopChangeBase> RoadShopChangeList
    4: list<AvatarMoneyChangeBase> MoneyChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<BarnChangeBase> BarnChangeList
    7: list<MainQuestChangeBase> MainQuestChangeList
}

struct RoadShopItemTradeBuyReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct RoadShopItemTradeBuyAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<BingoChangeBase> BingoChangeList
    3: list<RoadShopChangeBase> RoadShopChangeList
    4: list<SiloChangeBase> SiloChangeList
    5: list<BarnChangeBase> BarnChangeList
    6: list<MainQuestChangeBase> MainQuestChangeList
}

struct RoadShopItemRemoveReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct RoadShopItemRemoveAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<RoadShopChangeBase> RoadShopChangeList
    3: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
    4: list<AvatarMoneyChangeBase> MoneyChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<BarnChangeBase> BarnChangeList
}

struct RoadShopItemTradeRemoveReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct RoadShopItemTradeRemoveAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<RoadShopChangeBase> RoadShopChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
}

struct RoadShopItemIncomeCollectReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct RoadShopItemIncomeCollectAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<RoadShopChangeBase> RoadShopChangeList
    3: list<AchievementChangeBase> AchievementChangeList
    4: list<AvatarMoneyChangeBase> MoneyChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<BarnChangeBase> BarnChangeList
}

struct RoadShopItemTradeCollectReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct RoadShopItemTradeCollectAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<RoadShopChangeBase> RoadShopChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
}

struct RoadShopItemAdvertReq (cs.base = "ReqBase") {
    1: i16 SlotNo
}

struct RoadShopItemAdvertAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: DateTime CanAdvertAt
    3: RoadShopItemAdvertState AdvertState
}

struct RoadShopNoticeModifyReq (cs.base = "ReqBase") {
    1: string Notice
}

struct RoadShopNoticeModifyAck (cs.base = "AckBase") {
    1: RoadShopResult Result
    2: list<RoadShopChangeBase> RoadShopChangeList
}

// ---------------------------------------------------------------- rose ticket

struct RoseTicketBuyReq (cs.base = "ReqBase") {
    1: i32 RoseTicketShopRef
}

struct RoseTicketBuyAck (cs.base = "AckBase") {
    1: PosyResult Result
    2: list<TicketChangeBase> TicketChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct RoseTicketSellReq (cs.base = "ReqBase") {
    1: i32 TicketRef
    2: i32 TicketCount
}

struct RoseTicketSellAck (cs.base = "AckBase") {
    1: RoseTicketSellResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<TicketChangeBase> TicketChangeList
}

// ---------------------------------------------------------------- sale item, special item event

struct SaleItemPaymentCollectReq (cs.base = "ReqBase") {
    1: i32 SaleItemRef
    2: PaymentInfo PaymentInfo
    3: bool FakePayment
}

struct SaleItemPaymentCollectAck (cs.base = "AckBase") {
    1: SaleItemPaymentResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<ArtifactChangeBase> ArtifactChangeList
    9: list<MailChangeBase> MailChangeList
    10: list<ChanceShopChangeBase> ChanceShopChangeList
    11: list<GoalItemEventChangeBase> GoalItemEventChangeList
    12: list<LevelChanceShopChangeBase> LevelChanceShopChangeList
    13: list<PaymentFirstEventChangeBase> PaymentFirstEventChangeList
    14: list<SpecialItemEventChangeBase> SpecialItemEventChangeList
    15: list<GachaPeriodTicketShopChangeBase> GachaPeriodTicketShopChangeList
}

struct SpecialItemEventBuyReq (cs.base = "ReqBase") {
    1: i32 SaleItemRef
}

struct SpecialItemEventBuyAck (cs.base = "AckBase") {
    1: SpecialItemEventBuyResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<ArtifactChangeBase> ArtifactChangeList
    9: list<MailChangeBase> MailChangeList
    10: list<SpecialItemEventChangeBase> SpecialItemEventChangeList
    11: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- season shop event

struct SeasonShopEventBuyReq (cs.base = "ReqBase") {
    1: i32 SeasonShopEventSlotRef
}

struct SeasonShopEventBuyAck (cs.base = "AckBase") {
    1: SeasonShopEventResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<FurnitureChangeBase> FurnitureChangeList
    7: list<TicketChangeBase> TicketChangeList
    8: list<ArtifactChangeBase> ArtifactChangeList
    9: list<MailChangeBase> MailChangeList
    10: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- shellfish

struct ShellfishCollectReq (cs.base = "ReqBase") {
    1: list<i32> ShellfishNoList
}

struct ShellfishCollectAck (cs.base = "AckBase") {
    1: ShellfishResult Result
    2: list<BingoChangeBase> BingoChangeList
    3: list<AchievementChangeBase> AchievementChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<SiloChangeBase> SiloChangeList
    6: list<MainQuestChangeBase> MainQuestChangeList
}

// ---------------------------------------------------------------- shop

struct ShopItemBuyReq (cs.base = "ReqBase") {
    1: i32 ShopNo
    2: i32 SlotNo
    3: i32 ItemRef
}

struct ShopItemBuyAck (cs.base = "AckBase") {
    1: ShopResult Result
    2: list<ShopChangeBase> ShopChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<FurnitureChangeBase> FurnitureChangeList
    5: list<ClothBagChangeBase> ClothBagChangeList
    6: list<MainQuestChangeBase> MainQuestChangeList
    7: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct ShopItemRewardCollectReq (cs.base = "ReqBase") {
    1: i32 ShopNo
    2: i32 SlotNo
}

struct ShopItemRewardCollectAck (cs.base = "AckBase") {
    1: ShopResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<ShopChangeBase> ShopChangeList
}

struct ShopItemUpdateReq (cs.base = "ReqBase") {
    1: i32 ShopNo
}

struct ShopItemUpdateAck (cs.base = "AckBase") {
    1: ShopResult Result
    2: list<ShopChangeBase> ShopChangeList
}

struct ShopItemUpdateNowReq (cs.base = "ReqBase") {
    1: i32 ShopNo
    2: i32 CostCrystal
}

struct ShopItemUpdateNowAck (cs.base = "AckBase") {
    1: ShopResult Result
    2: list<ShopChangeBase> ShopChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct ShopMoveReq (cs.base = "ReqBase") {
    1: i32 ShopNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct ShopMoveAck (cs.base = "AckBase") {
    1: ShopResult Result
    2: list<ShopChangeBase> ShopChangeList
}

struct ShopUpgradeReq (cs.base = "ReqBase") {
    1: i32 ShopNo
}

struct ShopUpgradeAck (cs.base = "AckBase") {
    1: ShopResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<ShopChangeBase> ShopChangeList
}

// ---------------------------------------------------------------- side quest

struct SideQuestAcceptReq (cs.base = "ReqBase") {
    1: i32 SideQuestRef
}

struct SideQuestAcceptAck (cs.base = "AckBase") {
    1: SideQuestResult Result
    2: list<SideQuestChangeBase> SideQuestChangeList
}

struct SideQuestCloseReq (cs.base = "ReqBase") {
    1: i32 SideQuestRef
}

struct SideQuestCloseAck (cs.base = "AckBase") {
    1: SideQuestResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
    4: list<SideQuestChangeBase> SideQuestChangeList
}

// ---------------------------------------------------------------- silo

struct SiloCapacityIncreaseReq (cs.base = "ReqBase") {
    1: i32 WareHouseRef
}

struct SiloCapacityIncreaseAck (cs.base = "AckBase") {
    1: WareHouseResult Result
    2: list<SiloChangeBase> SiloChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<WareHouseChangeBase> WareHouseChangeList
}

struct SiloItemBuyNowReq (cs.base = "ReqBase") {
    1: list<MaterialItem> ItemList
    2: i32 CostCrystal
}

struct SiloItemBuyNowAck (cs.base = "AckBase") {
    1: SiloResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- site

struct SiteOpenReq (cs.base = "ReqBase") {
    1: i32 FieldSlotRef
}

struct SiteOpenAck (cs.base = "AckBase") {
    1: SiteOpenResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<BarnChangeBase> BarnChangeList
    4: list<SiteChangeBase> SiteChangeList
    5: list<AchievementChangeBase> AchievementChangeList
}

// ---------------------------------------------------------------- skill

struct SkillLevelUpgradeReq (cs.base = "ReqBase") {
    1: Blueprint.SkillType SkillType
}

struct SkillLevelUpgradeAck (cs.base = "AckBase") {
    1: SkillResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<TicketChangeBase> TicketChangeList
    4: list<SkillChangeBase> SkillChangeList
}

struct SkillTicketBuyReq (cs.base = "ReqBase") {
    1: i32 ItemRef
    2: i16 ItemCount
}

struct SkillTicketBuyAck (cs.base = "AckBase") {
    1: SkillResult Result
    2: list<BarnChangeBase> BarnChangeList
    3: list<TicketChangeBase> TicketChangeList
}

// ---------------------------------------------------------------- slot building

struct SlotBuildingUpgradeReq (cs.base = "ReqBase") {
    1: i32 SlotBuildingNo
}

struct SlotBuildingUpgradeAck (cs.base = "AckBase") {
    1: SlotBuildingResult Result
    2: list<SlotBuildingChangeBase> SlotBuildingChangeList
    3: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct SlotBuildingCompleteReq (cs.base = "ReqBase") {
    1: i32 SlotBuildingNo
}

struct SlotBuildingCompleteAck (cs.base = "AckBase") {
    1: SlotBuildingResult Result
    2: list<SlotBuildingChangeBase> SlotBuildingChangeList
    3: list<RaftChangeBase> RaftChangeList
}

struct SlotBuildingCompleteNowReq (cs.base = "ReqBase") {
    1: i32 SlotBuildingNo
    2: i32 CostCrystalSum
}

struct SlotBuildingCompleteNowAck (cs.base = "AckBase") {
    1: SlotBuildingResult Result
    2: list<SlotBuildingChangeBase> SlotBuildingChangeList
    3: list<RaftChangeBase> RaftChangeList
    4: list<AvatarMoneyChangeBase> MoneyChangeList
    5: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- sns invitation

struct SnsInvitationAddAck (cs.base = "AckBase") {
    1: SnsResult Result
    2: list<SnsInvitationChangeBase> SnsInvitationChangeList
}

// ---------------------------------------------------------------- specialty maker

struct SpecialtyMakerAddReq (cs.base = "ReqBase") {
    1: i32 SpecialtyRef
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct SpecialtyMakerAddAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<SpecialtyChangeBase> SpecialtyChangeList
    3: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
    4: list<FieldPointChangeBase> FieldPointChangeList
}

struct SpecialtyMakerRemoveReq (cs.base = "ReqBase") {
    1: i32 SpecialtyMakerNo
}

struct SpecialtyMakerRemoveAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<SpecialtyChangeBase> SpecialtyChangeList
    3: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
    4: list<FieldPointChangeBase> FieldPointChangeList
}

struct SpecialtyMakerMoveReq (cs.base = "ReqBase") {
    1: i32 SpecialtyMakerNo
    2: GrPos Pos
    3: Blueprint.Direction Direction
}

struct SpecialtyMakerMoveAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
}

struct SpecialtyMakerHanderTargetReq (cs.base = "ReqBase") {
    1: i32 SpecialtyMakerNo
    2: SpecialtyMakerHanderTargetType HanderTarget
}

struct SpecialtyMakerHanderTargetAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
}

struct SpecialtyMakerHandReq (cs.base = "ReqBase") {
    1: i32 SpecialtyMakerNo
}

struct SpecialtyMakerHandAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<AvatarMoneyChangeBase> MoneyChangeList
    3: list<MainQuestChangeBase> MainQuestChangeList
    4: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
    5: AvatarSpecialtyMakerHandInfo HandInfo
}

struct SpecialtyMakerHanderConfirmReq (cs.base = "ReqBase") {
    1: i32 SpecialtyMakerNo
    2: bool HanderAccept
}

struct SpecialtyMakerHanderConfirmAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
}

struct SpecialtyMakerCollectReq (cs.base = "ReqBase") {
    1: i32 SpecialtyMakerNo
}

struct SpecialtyMakerCollectAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<AvatarLevelChangeBase> LevelChangeList
    3: list<SiloChangeBase> SiloChangeList
    4: list<BarnChangeBase> BarnChangeList
    5: list<TicketChangeBase> TicketChangeList
    6: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
}

struct SpecialtyMakerUpgradeReq (cs.base = "ReqBase") {
    1: i32 SpecialtyMakerNo
}

struct SpecialtyMakerUpgradeAck (cs.base = "AckBase") {
    1: SpecialtyResult Result
    2: list<BarnChangeBase> BarnChangeList
    3: list<SpecialtyMakerChangeBase> SpecialtyMakerChangeList
    4: list<FieldPointChangeBase> FieldPointChangeList
}

// ---------------------------------------------------------------- more data

struct RandomBox {
    1: i32 RandomBoxRef
    2: RandomBoxState State
    3: DateTime ExpireAt
}

/// One animal of a ranch, as LivestockFeedPutReq/LivestockProductCollectReq name it.
struct RanchLiveStock {
    1: i32 RanchNo
    2: i16 LivestockNo
}

struct SeasonShopEvent {
    1: DateTime StartAt
    2: DateTime EndAt
    3: list<SeasonShopEventSlot> SlotList
}

struct SeasonShopEventSlot {
    1: i32 SeasonShopEventSlotRef
    2: i32 Coin
    3: i32 Crystal
    4: i32 Heart
    5: RewardItem Stuff
    6: RewardItem Equipment
    7: RewardItem Furniture
    8: RewardItem Artifact
    9: RewardItem Ticket
    10: i32 CostCrystal
    /// Null when the slot is paid in crystal.
    11: RewardItem CostTicket
}

struct Shop {
    1: i32 ShopNo
    2: i32 ShopRef
}

struct ShopItem {
    1: i32 ItemRef
}

struct SnsInvitation {
    1: i16 InvitationCount
    2: DateTime CanInvitationAt
}

struct SpecialItemEvent {
    1: i32 SpecialItemEventRef
    2: Blueprint.SpecialItemEventType EventType
    3: i16 EventCategory
    4: i16 EventSort
    5: string Title
    6: string ImageUrl
    7: DateTime StartAt
    8: DateTime EndAt
    9: list<SpecialItemEventSlot> SlotList
}

struct SpecialItemEventSlot {
    1: i16 Slot
    2: i32 SaleItemRef
    3: i16 PurchaseCount
}

struct SpecialtyBonusEvent {
    1: i32 GroupRef
    2: DateTime StartAt
    3: DateTime EndAt
}

struct Survey {
    1: Blueprint.SurveyType Type
    2: string LinkUrl
    3: DateTime StartAt
    4: DateTime EndAt
}

// ---------------------------------------------------------------- town buildings (TownBag lists)

struct Ranch {
    1: i32 RanchNo
    2: i32 RanchRef
    3: GrPos Pos
    4: Blueprint.Direction Direction
    5: RanchState State
    6: DateTime BuildAt
    7: list<RanchAnimal> LivestockList
}

/// An animal kept in a ranch.
struct RanchAnimal {
    1: i16 AnimalNo
    2: i32 LivestockRef
    3: GrPos Pos
    4: DateTime ProduceAt
}

struct Shellfish {
    1: i32 SlotNo
    2: i32 ShellfishRef
}

struct SlotBuilding {
    1: i32 SlotNo
    2: i32 SlotBuildingRef
    3: GrPos Pos
    4: Blueprint.Direction Direction
    5: DateTime BuildAt
}

struct SpecialtyMaker {
    1: i32 SpecialtyMakerNo
    2: i32 SpecialtyRef
    3: GrPos Pos
    4: Blueprint.Direction Direction
    5: i32 ProductRef
    6: DateTime FinishAt
    7: i64 HanderId
    8: bool HanderAccept
    9: SpecialtyMakerHanderTargetType HanderTargetType
}
