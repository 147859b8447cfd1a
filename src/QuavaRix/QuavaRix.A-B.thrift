namespace csharp QuavaRix

// ---------------------------------------------------------------- enums

enum AchievementResult { Success = 0, OverflowStuff = 1, OverflowClothBag = 2 }
/// Closed: reached and ready to collect; Complete: collected.
/// Closed: reached, its reward ready to collect (AchieveSlot); Complete: collected at the last step;
/// Opened: still under way.
enum AchievementState { Closed = 0, Complete = 1, Opened = 2 }
enum AdvertResult { Success = 0 }
enum AnimalResult { Success = 0 }
enum AquariumResult { Success = 0, UnderflowCrystal = 1, OverflowRiverFishTank = 2, OverflowSeaFishTank = 3 }
enum AquariumState { None = 0, Normal = 1 }
enum AttendanceBasicResult { Success = 0 }
enum AttendanceComebackEventResult { Success = 0 }
enum AttendanceEventResult { Success = 0 }
enum AvatarGreetingChangeResult { Ok = 0 }
enum AvatarPreferenceResult { Success = 0 }
enum AvatarRegisterRandomType { None = 0, Outfit = 1 }
enum AvatarRegisterResult { Success = 0 }
/// Friend and Follower are bits: callers test them with &.
enum AvatarRelation { Friend = 1, Follower = 2 } (cs.attribute = "System.Flags")
enum AvatarResult { Ok = 0 }
enum AvatarTownLoginPrepareResult { Success = 0 }
enum AvatarTownLoginVisitResult { Success = 0 }
enum AvatarUnregisterResult { Success = 0 }
enum BarnResult { Success = 0, UnderflowCrystal = 1 }
enum BeautyShopResult { Ok = 0 }
enum BeautyShopState { Normal = 0, Complete = 1 }
enum BillingCollectResult { Success = 0 }
/// Closed: reached, reward not yet collected.
enum BingoBoxState { Opened = 0, Closed = 1, Rewarded = 2 }
enum BingoResult { Success = 0 }
enum BoardOrderItemRefuseResult { Success = 0 }
enum BoardOrderItemState { New = 0, WaitForCollectReward = 1 }
enum BoardOrderOpenResult { Success = 0 }
enum BoardOrderResult { OK = 0, UnderflowCrystal = 1 }
enum BoatBoxHelpState { NeedHelp = 0 }
enum BoatBoxState { Open = 0, Closed = 1 }
enum BoatResult { OK = 0, UnderflowMoney = 1 }
enum BoatState { SupplyDone = 0 }

// ---------------------------------------------------------------- change structs

struct AdvertChangeBase {
  1: AdvertChangeSet AdvertChangeSet
}

/// When the avatar may next be rewarded for an advert.
struct AdvertChangeSet {
  1: Advert NewAdvert
}

struct AttendanceBasicChangeBase {
  1: AttendanceBasicChangeSet AttendanceBasicChangeSet
}

/// The avatar's attendance days after the change.
struct AttendanceBasicChangeSet {
  1: AvatarAttendanceBasic NewAttendance
}

struct AttendanceEventChangeBase {
  1: AttendanceEventChangeSet AttendanceEventChangeSet
}

/// The avatar's event attendance after the change.
struct AttendanceEventChangeSet {
  1: AvatarAttendanceEvent NewAttendance
}

struct AttendanceComebackEventChangeBase {
  1: AttendanceComebackEventChangeSet AttendanceComebackEventChangeSet
}

/// The avatar's comeback attendance after the change.
struct AttendanceComebackEventChangeSet {
  1: AvatarAttendanceComebackEvent NewAttendance
}

struct AvatarNicknameChangeBase {
  1: AvatarNicknameChangeSet AvatarNicknameChangeSet
}

struct AvatarNicknameChangeSet {
  1: string Nickname
  2: i16 NicknameChangeCount
}

struct AvatarFishingChangeBase {
  1: AvatarFishingChangeSet AvatarFishingChangeSet
}

/// The avatar's fishing grade after the change.
struct AvatarFishingChangeSet {
  1: AvatarFishingGrade NewFishingGrade
}

/// The coins that the aquarium's fish have made and that wait to be collected, as counted at
/// RewardAt.
struct AquariumChangeFishReward {
  1: i32 Reward
  2: DateTime RewardAt
}

struct BeautyShopChangeBase {
  1: BeautyShopChangeAdd BeautyShopChangeAdd
  2: BeautyShopChangeState BeautyShopChangeState
  3: BeautyShopChangeMove BeautyShopChangeMove
}

struct BeautyShopChangeAdd {
  1: BeautyShop NewBeautyShop
}

struct BeautyShopChangeState {
  1: BeautyShopState State
  2: DateTime BuildAt
}

struct BeautyShopChangeMove {
  1: GrPos Pos
  2: QuavaRix.Blueprint.Direction Direction
}

struct BoardOrderChangeBase {
  1: BoardOrderChangeItem BoardOrderChangeItem
}

/// A board order slot after the change.
struct BoardOrderChangeItem {
  1: BoardOrderItem NewItem
}

struct BoatChangeBase {
  1: BoatChangeSet BoatChangeSet
}

/// A boat after the change (state, boxes, reward), kept by its ref.
struct BoatChangeSet {
  1: Boat NewBoat
}

// ---------------------------------------------------------------- avatar changes

struct AvatarLevelChangeBase {
  1: AvatarLevelChangeExp AvatarLevelChangeExp
}

/// The avatar's level and exp after the change, and the exp gained.
struct AvatarLevelChangeExp {
  1: i16 NewLevel
  2: i32 NewExp
  3: i32 NewMaxExp
  4: i32 DeltaExp
}

struct AvatarMoneyChangeBase {
  1: AvatarMoneyChangeMoney AvatarMoneyChangeMoney
}

/// The money held after the change (New*) and what it gained or lost (Delta*).
struct AvatarMoneyChangeMoney {
  1: i32 NewCoin
  2: i32 NewCrystal
  3: i32 NewHeart
  4: i32 DeltaCoin
  5: i32 DeltaCrystal
  6: i32 DeltaHeart
}

// ---------------------------------------------------------------- storage changes

struct ArtifactItemChangeCount {
  1: i32 ArtifactRef
  2: i32 DeltaItemCount
}

struct ArtifactChangeBase {
  1: ArtifactItemChangeCount ArtifactItemChangeCount
}

struct BarnItemChangeCount {
  1: i32 BarnItemRef
  2: i32 DeltaItemCount
}

struct BarnChangeBase {
  1: BarnItemChangeCount BarnItemChangeCount
}

// ---------------------------------------------------------------- achievement

struct Achievement {
  1: i32 AchivementRef
  2: i32 GroupRef
  3: i32 Value
  4: AchievementState State
}

struct AchievementChangeBase {
  1: AchievementChangeSet AchievementChangeSet
}

/// The achievement that replaces the one of its group.
struct AchievementChangeSet {
  1: Achievement NewAchievement
}

struct AchievementRewardCollectReq (cs.base = "ReqBase") {
  1: i32 AchievementRef
  2: i32 GroupRef
}

struct AchievementRewardCollectAck (cs.base = "AckBase") {
  1: AchievementResult Result
  2: list<AchievementChangeBase> AchievementChangeList
  3: list<AvatarLevelChangeBase> LevelChangeList
  4: list<AvatarMoneyChangeBase> MoneyChangeList
  5: list<SiloChangeBase> SiloChangeList
  6: list<BarnChangeBase> BarnChangeList
  7: list<ClothBagChangeBase> ClothBagChangeList
  8: list<FurnitureChangeBase> FurnitureChangeList
  9: list<TicketChangeBase> TicketChangeList
  10: list<ArtifactChangeBase> ArtifactChangeList
  11: list<MailChangeBase> MailChangeList
}

// ---------------------------------------------------------------- advert

struct Advert {
  1: i32 AdvertRef
  2: DateTime WillAdvertRewardAt
}

struct AdvertRewardCollectReq (cs.base = "ReqBase") {
  1: i32 AdvertRef
}

struct AdvertRewardCollectAck (cs.base = "AckBase") {
  1: AdvertResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<AdvertChangeBase> AdvertChangeList
}

struct AdvertAbandonReq (cs.base = "ReqBase") {
  1: i32 AdvertRef
}

struct AdvertAbandonAck (cs.base = "AckBase") {
  1: AdvertResult Result
  2: list<AdvertChangeBase> AdvertChangeList
}

struct AdvertFailRewardCollectReq (cs.base = "ReqBase") {
  1: i32 AdvertRef
}

struct AdvertFailRewardCollectAck (cs.base = "AckBase") {
  1: AdvertResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<AdvertChangeBase> AdvertChangeList
}

// ---------------------------------------------------------------- animal

struct Animal {
  1: i32 AnimalNo
  2: i32 AnimalRef
  3: DateTime CreatedAt
}

struct AnimalChangeAdd {
  1: Animal NewAnimal
}

struct AnimalChangeRemove {
  1: i32 AnimalNo
}

struct AnimalChangeBase {
  1: AnimalChangeAdd AnimalChangeAdd
  2: AnimalChangeRemove AnimalChangeRemove
}

struct AnimalCollectReq (cs.base = "ReqBase") {
  1: i32 AnimalNo
}

struct AnimalCollectAck (cs.base = "AckBase") {
  1: AnimalResult Result
  2: list<BingoChangeBase> BingoChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<SiloChangeBase> SiloChangeList
  5: list<BarnChangeBase> BarnChangeList
  6: list<MainQuestChangeBase> MainQuestChangeList
  7: list<AchievementChangeBase> AchievementChangeList
  8: list<AnimalChangeBase> AnimalChangeList
  9: list<GoalItemEventChangeBase> GoalItemEventChangeList
  10: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
}

// ---------------------------------------------------------------- aquarium

struct Aquarium {
  1: i32 AquariumRef
  2: GrPos Pos
  3: QuavaRix.Blueprint.Direction Direction
  4: AquariumState State
  5: DateTime BuildAt
  6: list<Fish> FishList
}

struct AquariumFishFeedInfo {
  1: i16 AquariumFishFeedCount
  2: DateTime AquariumFishFeedLastUpdateAt
}

struct AquariumAddAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<AquariumChangeBase> AquariumChangeList
}

struct AquariumMoveReq (cs.base = "ReqBase") {
  1: GrPos Pos
  2: QuavaRix.Blueprint.Direction Direction
}

struct AquariumMoveAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AquariumChangeBase> AquariumChangeList
}

struct AquariumUpgradeReq (cs.base = "ReqBase") {
  1: i32 AquariumRef
}

struct AquariumUpgradeAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<BarnChangeBase> BarnChangeList
  4: list<AquariumChangeBase> AquariumChangeList
}

struct AquariumCompleteReq (cs.base = "ReqBase") {
}

struct AquariumCompleteAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AquariumChangeBase> AquariumChangeList
  3: AquariumChangeFishReward FishRewardInfo
}

struct AquariumCompleteNowReq (cs.base = "ReqBase") {
  1: i32 CostCrystalSum
}

struct AquariumCompleteNowAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AquariumChangeBase> AquariumChangeList
  3: AquariumChangeFishReward FishRewardInfo
  4: list<AvatarMoneyChangeBase> MoneyChangeList
  5: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct AquariumFishAddReq (cs.base = "ReqBase") {
  1: i32 FishRef
  2: i16 FishGrade
  3: i32 FishSize
}

struct AquariumFishAddAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AquariumChangeBase> AquariumChangeList
  3: list<FishKeepnetChangeBase> FishKeepnetChangeList
  4: AquariumChangeFishReward FishRewardInfo
  5: list<MainQuestChangeBase> MainQuestChangeList
}

struct AquariumFishRemoveReq (cs.base = "ReqBase") {
  1: i32 FishNo
}

struct AquariumFishRemoveAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AquariumChangeBase> AquariumChangeList
  3: AquariumChangeFishReward FishRewardInfo
}

struct AquariumFishRewardCollectReq (cs.base = "ReqBase") {
  1: i32 Reward
}

struct AquariumFishRewardCollectAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: AquariumChangeFishReward FishRewardInfo
  3: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct AquariumFishFeedReq (cs.base = "ReqBase") {
  1: QuavaRix.Blueprint.FishHabitat Habitat
}

struct AquariumFishFeedAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: AquariumFishFeedInfo AquariumFishFeedInfo
  3: list<AquariumChangeBase> AquariumChangeList
  4: list<AvatarMoneyChangeBase> MoneyChangeList
  5: list<TicketChangeBase> TicketChangeList
}

struct AquariumFishFeedRewardCollectReq (cs.base = "ReqBase") {
  1: QuavaRix.Blueprint.FishHabitat Habitat
}

struct AquariumFishFeedRewardCollectAck (cs.base = "AckBase") {
  1: AquariumResult Result
  2: list<AquariumChangeBase> AquariumChangeList
}

// ---------------------------------------------------------------- artifact

struct ArtifactItemBuyReq (cs.base = "ReqBase") {
  1: i32 ArtifactRef
}

struct ArtifactItemBuyAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<TicketChangeBase> TicketChangeList
  4: list<ArtifactChangeBase> ArtifactChangeList
  5: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- attendance

struct AttendanceBasicAttendReq (cs.base = "ReqBase") {
  1: i16 Month
  2: i16 DayNo
}

struct AttendanceBasicAttendAck (cs.base = "AckBase") {
  1: AttendanceBasicResult Result
  2: list<AttendanceBasicChangeBase> AttendanceBasicChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<SiloChangeBase> SiloChangeList
  6: list<ClothBagChangeBase> ClothBagChangeList
  7: list<FurnitureChangeBase> FurnitureChangeList
  8: list<ArtifactChangeBase> ArtifactChangeList
  9: list<TicketChangeBase> TicketChangeList
  10: list<MailChangeBase> MailChangeList
}

struct AttendanceBasicExtraAttendReq (cs.base = "ReqBase") {
  1: i16 Month
  2: i16 DayNo
}

struct AttendanceBasicExtraAttendAck (cs.base = "AckBase") {
  1: AttendanceBasicResult Result
  2: list<AttendanceBasicChangeBase> AttendanceBasicChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<SiloChangeBase> SiloChangeList
  6: list<ClothBagChangeBase> ClothBagChangeList
  7: list<FurnitureChangeBase> FurnitureChangeList
  8: list<ArtifactChangeBase> ArtifactChangeList
  9: list<TicketChangeBase> TicketChangeList
  10: list<MailChangeBase> MailChangeList
  11: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct AttendanceEventAttendReq (cs.base = "ReqBase") {
  1: i32 AttendanceEventRef
  2: i16 DayNo
}

struct AttendanceEventAttendAck (cs.base = "AckBase") {
  1: AttendanceEventResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<ClothBagChangeBase> ClothBagChangeList
  6: list<FurnitureChangeBase> FurnitureChangeList
  7: list<TicketChangeBase> TicketChangeList
  8: list<ArtifactChangeBase> ArtifactChangeList
  9: list<MailChangeBase> MailChangeList
  10: list<AttendanceEventChangeBase> AttendanceEventChangeList
}

struct AttendanceEventRewardReq (cs.base = "ReqBase") {
  1: i32 AttendanceEventRef
}

struct AttendanceEventRewardAck (cs.base = "AckBase") {
  1: AttendanceEventResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<ClothBagChangeBase> ClothBagChangeList
  6: list<FurnitureChangeBase> FurnitureChangeList
  7: list<TicketChangeBase> TicketChangeList
  8: list<ArtifactChangeBase> ArtifactChangeList
  9: list<MailChangeBase> MailChangeList
  10: list<AttendanceEventChangeBase> AttendanceEventChangeList
}

struct AttendanceComebackEventAttendReq (cs.base = "ReqBase") {
  1: i32 AttendanceComebackEventRef
  2: i16 DayNo
}

struct AttendanceComebackEventAttendAck (cs.base = "AckBase") {
  1: AttendanceComebackEventResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<ClothBagChangeBase> ClothBagChangeList
  6: list<FurnitureChangeBase> FurnitureChangeList
  7: list<TicketChangeBase> TicketChangeList
  8: list<ArtifactChangeBase> ArtifactChangeList
  9: list<MailChangeBase> MailChangeList
  10: list<AttendanceComebackEventChangeBase> AttendanceComebackEventChangeList
}

struct AttendanceComebackEventRewardReq (cs.base = "ReqBase") {
  1: i32 AttendanceComebackEventRef
}

struct AttendanceComebackEventRewardAck (cs.base = "AckBase") {
  1: AttendanceComebackEventResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<ClothBagChangeBase> ClothBagChangeList
  6: list<FurnitureChangeBase> FurnitureChangeList
  7: list<TicketChangeBase> TicketChangeList
  8: list<ArtifactChangeBase> ArtifactChangeList
  9: list<MailChangeBase> MailChangeList
  10: list<AttendanceComebackEventChangeBase> AttendanceComebackEventChangeList
}

// ---------------------------------------------------------------- avatar: entry (login, register, unregister)

struct AvatarTownLoginPrepareReq (cs.base = "ReqBase") {
  1: i64 TownId
}

struct AvatarTownLoginPrepareAck (cs.base = "AckBase") {
  1: AvatarTownLoginPrepareResult Result
}

struct AvatarRegisterReq (cs.base = "ReqBase") {
  1: i64 AvatarId
  2: QuavaRix.Blueprint.Gender Gender
  3: AvatarOutfit Outfit
  4: AvatarRegisterRandomType RandomOutfit
  5: string UiLangCode
  6: TimeSpan UtcOffset
}

struct AvatarRegisterAck (cs.base = "AckBase") {
  1: AvatarRegisterResult Result
}

struct AvatarUnregisterReq (cs.base = "ReqBase") {
  1: i64 AvatarId
}

struct AvatarUnregisterAck (cs.base = "AckBase") {
  1: AvatarUnregisterResult Result
}

struct AvatarTownLoginVisitReq (cs.base = "ReqBase") {
  1: i64 AvatarId
  2: i64 TownId
  3: i16 ChatChannelRef
  4: i64 FacebookId
  5: string UiLangCode
  6: TimeSpan UtcOffset
}

struct AvatarTownLoginVisitAck (cs.base = "AckBase") {
  1: AvatarTownLoginVisitResult Result
  2: AvatarBag AvatarBag
  3: TownBag TownBag
}

// ---------------------------------------------------------------- avatar: other messages

struct AvatarNicknameChangeReq (cs.base = "ReqBase") {
  1: string NewNickname
}

struct AvatarNicknameChangeAck (cs.base = "AckBase") {
  1: NicknameResult Result
  2: list<AvatarNicknameChangeBase> NicknameChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct AvatarGreetingChangeReq (cs.base = "ReqBase") {
  1: string NewGreeting
}

struct AvatarGreetingChangeAck (cs.base = "AckBase") {
  1: AvatarGreetingChangeResult Result
}

struct AvatarPreviewReq (cs.base = "ReqBase") {
  1: i64 AvatarId
}

struct AvatarSpecialtyMakerHandCoolTimeSkipReq (cs.base = "ReqBase") {
  1: i32 CostCrystal
}

struct AvatarSpecialtyMakerHandCoolTimeSkipAck (cs.base = "AckBase") {
  1: SpecialtyHandResult Result
  2: AvatarSpecialtyMakerHandInfo HandInfo
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- avatar: data

struct AvatarMail {
  1: list<QuavaRix.Mail> MailList
  2: DateTime WillUpdateAt
}

struct AvatarSpecialtyMakerHandInfo {
  1: i16 HandCount
  2: DateTime LastUpdateAt
}

// ---------------------------------------------------------------- barn

struct BarnCapacityIncreaseReq (cs.base = "ReqBase") {
  1: i32 WareHouseRef
}

struct BarnCapacityIncreaseAck (cs.base = "AckBase") {
  1: BarnResult Result
  2: list<BarnChangeBase> BarnChangeList
  3: list<WareHouseChangeBase> WareHouseChangeList
}

struct BarnItemBuyNowReq (cs.base = "ReqBase") {
  1: list<MaterialItem> ItemList
  2: i32 CostCrystal
}

struct BarnItemBuyNowAck (cs.base = "AckBase") {
  1: BarnResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<BarnChangeBase> BarnChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- beauty shop

struct BeautyShopMoveReq (cs.base = "ReqBase") {
  1: GrPos Pos
  2: QuavaRix.Blueprint.Direction Direction
}

struct BeautyShopMoveAck (cs.base = "AckBase") {
  1: BeautyShopResult Result
  2: list<BeautyShopChangeBase> BeautyShopChangeList
}

struct BeautyShopUpgradeReq (cs.base = "ReqBase") {
}

struct BeautyShopUpgradeAck (cs.base = "AckBase") {
  1: BeautyShopResult Result
  2: list<BeautyShopChangeBase> BeautyShopChangeList
}

struct BeautyShopCompleteReq (cs.base = "ReqBase") {
}

struct BeautyShopCompleteAck (cs.base = "AckBase") {
  1: BeautyShopResult Result
  2: list<BeautyShopChangeBase> BeautyShopChangeList
}

// ---------------------------------------------------------------- billing

struct Billing {
  1: i32 BillingNo
  2: i32 SaleItemRef
}

struct BillingBox {
  1: list<Billing> BillingList
}

struct BillingChangeRemove {
  1: i32 BillingNo
}

struct BillingChangeBase {
  1: BillingChangeRemove BillingChangeRemove
}

struct BillingCollectReq (cs.base = "ReqBase") {
  1: i32 BillingNo
}

struct BillingCollectAck (cs.base = "AckBase") {
  1: BillingCollectResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<BillingChangeBase> BillingChangeList
}

// ---------------------------------------------------------------- bingo

/// A new board, or one box or line replaced by its number.
struct BingoChangeBase {
  1: BingoChangeBoard BingoChangeBoard
  2: BingoChangeBox BingoChangeBox
  3: BingoChangeLine BingoChangeLine
}

struct BingoChangeBoard {
  1: Bingo NewBingo
}

struct BingoChangeBox {
  1: BingoBox NewBox
}

struct BingoChangeLine {
  1: BingoLine NewLine
}

struct BingoBoxCollectReq (cs.base = "ReqBase") {
  1: i16 BoxNo
}

struct BingoBoxCollectAck (cs.base = "AckBase") {
  1: BingoResult Result
  2: list<BingoChangeBase> BingoChangeList
  3: list<AvatarLevelChangeBase> LevelChangeList
  4: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct BingoLineCollectReq (cs.base = "ReqBase") {
  1: i16 LineNo
}

struct BingoLineCollectAck (cs.base = "AckBase") {
  1: BingoResult Result
  2: list<BingoChangeBase> BingoChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<SiloChangeBase> SiloChangeList
  6: list<TicketChangeBase> TicketChangeList
  7: list<GoalItemEventChangeBase> GoalItemEventChangeList
  8: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
}

struct BingoOpenReq (cs.base = "ReqBase") {
}

struct BingoOpenAck (cs.base = "AckBase") {
  1: BingoResult Result
  2: list<BingoChangeBase> BingoChangeList
}

// ---------------------------------------------------------------- board order

struct BoardOrderOpenReq (cs.base = "ReqBase") {
}

struct BoardOrderOpenAck (cs.base = "AckBase") {
  1: BoardOrderOpenResult Result
  2: list<BoardOrderChangeBase> BoardOrderChangeList
}

struct BoardOrderItemRefuseReq (cs.base = "ReqBase") {
  1: i16 SlotNo
}

struct BoardOrderItemRefuseAck (cs.base = "AckBase") {
  1: BoardOrderItemRefuseResult Result
  2: list<BoardOrderChangeBase> BoardOrderChangeList
}

struct BoardOrderItemSupplyReq (cs.base = "ReqBase") {
  1: i16 SlotNo
}

struct BoardOrderItemSupplyAck (cs.base = "AckBase") {
  1: BoardOrderResult Result
  2: list<SiloChangeBase> SiloChangeList
  3: list<BarnChangeBase> BarnChangeList
  4: list<MainQuestChangeBase> MainQuestChangeList
  5: list<BingoChangeBase> BingoChangeList
  6: list<BoardOrderChangeBase> BoardOrderChangeList
  7: list<AchievementChangeBase> AchievementChangeList
  8: list<GoalItemEventChangeBase> GoalItemEventChangeList
  9: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
}

struct BoardOrderItemCollectReq (cs.base = "ReqBase") {
  1: i16 SlotNo
}

struct BoardOrderItemCollectAck (cs.base = "AckBase") {
  1: BoardOrderResult Result
  2: list<BoardOrderChangeBase> BoardOrderChangeList
  3: list<AvatarLevelChangeBase> LevelChangeList
  4: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct BoardOrderItemSkipCoolTimeReq (cs.base = "ReqBase") {
  1: i16 SlotNo
}

struct BoardOrderItemSkipCoolTimeAck (cs.base = "AckBase") {
  1: BoardOrderResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<BoardOrderChangeBase> BoardOrderChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

// ---------------------------------------------------------------- boat

struct BoatAddReq (cs.base = "ReqBase") {
  1: i32 BoatRef
}

struct BoatAddAck (cs.base = "AckBase") {
  1: BoatResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<BoatChangeBase> BoatChangeList
}

struct BoatBoxSupplyReq (cs.base = "ReqBase") {
  1: i32 BoatRef
  2: i16 BoxNo
}

struct BoatBoxSupplyAck (cs.base = "AckBase") {
  1: BoatResult Result
  2: list<BarnChangeBase> BarnChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<AvatarLevelChangeBase> LevelChangeList
  5: list<FameChangeBase> FameChangeList
  6: list<MainQuestChangeBase> MainQuestChangeList
  7: list<SideQuestChangeBase> SideQuestChangeList
  8: list<AchievementChangeBase> AchievementChangeList
  9: list<BoatChangeBase> BoatChangeList
  10: list<GoalItemEventChangeBase> GoalItemEventChangeList
  11: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
  12: list<BingoChangeBase> BingoChangeList
}

struct BoatRewardCollectReq (cs.base = "ReqBase") {
  1: i32 BoatRef
}

struct BoatRewardCollectAck (cs.base = "AckBase") {
  1: BoatResult Result
  2: list<BarnChangeBase> BarnChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<BoatChangeBase> BoatChangeList
}

struct BoatRewardCoolTimeSkipReq (cs.base = "ReqBase") {
  1: i32 BoatRef
  2: i32 CostCrystal
}

struct BoatRewardCoolTimeSkipAck (cs.base = "AckBase") {
  1: BoatResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<BoatChangeBase> BoatChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct BoatBoxNeedHelpReq (cs.base = "ReqBase") {
  1: i32 BoatRef
  2: i16 BoxNo
}

struct BoatBoxNeedHelpAck (cs.base = "AckBase") {
  1: BoatResult Result
  2: list<BoatChangeBase> BoatChangeList
}

struct BoatBoxHelpCloseReq (cs.base = "ReqBase") {
  1: i32 BoatRef
  2: i16 BoxNo
}

struct BoatBoxHelpCloseAck (cs.base = "AckBase") {
  1: BoatResult Result
  2: list<FameChangeBase> FameChangeList
  3: list<MainQuestChangeBase> MainQuestChangeList
  4: list<SideQuestChangeBase> SideQuestChangeList
  5: list<AchievementChangeBase> AchievementChangeList
  6: list<BoatChangeBase> BoatChangeList
  7: list<GoalItemEventChangeBase> GoalItemEventChangeList
  8: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
  9: list<BingoChangeBase> BingoChangeList
}

struct BoatBoxSupplyHelpReq (cs.base = "ReqBase") {
  1: i32 BoatRef
  2: i16 BoxNo
}

struct BoatBoxSupplyHelpAck (cs.base = "AckBase") {
  1: BoatResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<BarnChangeBase> BarnChangeList
  4: list<SiloChangeBase> SiloChangeList
  5: list<AvatarLevelChangeBase> LevelChangeList
  6: list<TicketChangeBase> TicketChangeList
  7: list<FameChangeBase> FameChangeList
  8: list<BoatChangeBase> BoatChangeList
  9: list<BingoChangeBase> BingoChangeList
}

// ---------------------------------------------------------------- town data

struct BeautyShop {
  1: i32 BeautyShopRef
  2: GrPos Pos
  3: QuavaRix.Blueprint.Direction Direction
  4: BeautyShopState State
  5: DateTime BuildAt
}

struct Boat {
  1: i32 BoatRef
  2: BoatState BoatState
  3: list<BoatBox> BoxList
  4: DateTime RewardAt
  5: list<RewardItem> RewardList
}

struct BoatBox {
  1: i16 BoxNo
  2: BoatBoxState BoxState
  3: BoatBoxHelpState HelpState
  4: i64 HelperId
  5: i32 ItemRef
  6: i32 ItemCount
}

// ---------------------------------------------------------------- avatar data

struct AvatarMoney {
  1: i32 Coin
  2: i32 Heart
  3: i32 Crystal
}

struct BarnItem {
  1: i32 BarnItemRef
  2: i32 BarnItemCount
}

struct BarnInfo {
  1: i32 TypeCount
  2: i32 BarnCapacity
  3: i32 BarnWareHouseRef
  4: list<BarnItem> BarnItemList
}

struct ArtifactItem {
  1: i32 ArtifactRef
  2: i32 ItemCount
}

struct ArtifactInfo {
  1: list<ArtifactItem> ArtifactItemList
}

struct ArtifactRecord {
  1: list<i32> ArtifactList
}

struct AvatarFame {
  1: i32 FameRef
  2: i32 FamePoint
}

struct AvatarFishingGrade {
  1: i32 Grade
}

struct AvatarSkill {
  1: QuavaRix.Blueprint.SkillType SkillType
  2: i32 SkillLevel
  3: i32 SkillExp
}

struct AvatarSpecialBoardOrder {
}

struct Bingo {
  1: list<BingoBox> BoxList
  2: list<BingoLine> LineList
}

struct BingoBox {
  1: i16 BoxNo
  2: QuavaRix.Blueprint.BingoAction Action
  3: BingoBoxState BoxState
  4: i32 Value
  5: i32 GoalValue
  6: i32 RewardCoin
  7: i32 RewardExp
}

struct BingoLine {
  1: i16 LineNo
  2: BingoBoxState LineState
  3: QuavaRix.Blueprint.BingoLineRewardType RewardType
  4: i32 RewardCountOrID
}

struct BoardOrderItem {
  1: i16 SlotNo
  2: BoardOrderItemState State
  3: list<MaterialItem> MaterialList
}

/// One day of an attendance calendar and its reward.
struct AttendanceDay {
  1: i16 DayNo
  2: i32 Coin
  3: i32 Crystal
  4: i32 Heart
  5: RewardItem Equipment
  6: RewardItem Stuff
  7: RewardItem Furniture
  8: RewardItem Artifact
  9: RewardItem Ticket
}

struct AttendanceBasic {
  1: i16 Month
  2: list<AttendanceDay> DayList
  3: i16 EventCategory
  4: i16 EventSort
}

struct AvatarAttendanceBasic {
  1: i16 CanAttendDayNo
  2: i16 LastAttendDayNo
  3: i16 CanExtraAttendDayNo
  4: i16 RemainExtraCount
}

/// Coin to Ticket are the reward for attending every day.
struct AttendanceEvent {
  1: i32 AttendanceEventRef
  2: list<AttendanceDay> DayList
  3: DateTime EndAt
  4: string ImageUrl
  5: i16 EventCategory
  6: i16 EventSort
  7: i32 Coin
  8: i32 Crystal
  9: i32 Heart
  10: RewardItem Equipment
  11: RewardItem Stuff
  12: RewardItem Furniture
  13: RewardItem Artifact
  14: RewardItem Ticket
  15: DateTime StartAt
}

struct AvatarAttendanceEvent {
  1: i16 CanAttendDayNo
  2: i16 LastAttendDayNo
  3: bool CompleteRewarded
}

/// Coin to Ticket are the reward for attending every day.
struct AttendanceComebackEvent {
  1: i32 AttendanceComebackEventRef
  2: list<AttendanceDay> DayList
  3: DateTime EndAt
  4: string ImageUrl
  5: i16 EventCategory
  6: i16 EventSort
  7: i32 Coin
  8: i32 Crystal
  9: i32 Heart
  10: RewardItem Equipment
  11: RewardItem Stuff
  12: RewardItem Furniture
  13: RewardItem Artifact
  14: RewardItem Ticket
  15: DateTime StartAt
}

struct AvatarAttendanceComebackEvent {
  1: i16 CanAttendDayNo
  2: i16 LastAttendDayNo
  3: bool CompleteRewarded
}

struct AvatarSpecialItemEventSlot {
  1: i16 Slot
  2: i16 BuyCount
}

struct AvatarSpecialItemEvent {
  1: i32 SpecialItemEventRef
  2: list<AvatarSpecialItemEventSlot> SlotList
}

struct AvatarMoneyAchieveEvent {
  1: i32 MoneyAchieveEventRef
  2: i32 ActionValue
  3: i16 RewardStep
  4: DateTime ExpireAt
}

struct BannerEvent {
  1: i32 BannerEventRef
  2: DateTime EndAt
  3: string ImageUrl
  4: i16 EventCategory
  5: i16 EventSort
  6: string Title
  7: string LinkUrl
  8: DateTime StartAt
}

struct AvatarGoalItemEvent {
  1: i32 SaleItemRef
  2: i32 ActionValue
  3: i16 RewardStep
}

struct AvatarGoalAchieveEvent {
  1: i32 GoalAchieveEventRef
  2: i32 ActionValue
  3: i16 RewardStep
  4: DateTime ExpireAt
}

struct AvatarLevelChanceShop {
}

struct AvatarChanceShop {
  1: i32 SaleItemRef
  2: DateTime ExpireAt
}

struct AvatarGachaPeriodTicketShop {
  1: i32 SaleItemRef
  2: DateTime StartAt
  3: i16 LastRewardTurn
}

/// The player's own avatar, sent on town entry (AvatarTownLoginVisitAck). Jobs.ApplyMyData, which
/// reads it, is not in the first commit: fields 7 on are the arguments of MyAvatarData.SetMyData,
/// SetMyAssetData, SetMyEventData and SetSkillData, in their order.
struct AvatarBag {
  1: i64 AvatarId
  2: string Nickname
  3: QuavaRix.Blueprint.Gender Gender
  4: AvatarOutfit Outfit
  5: i16 LevelPoint
  /// The level up to which level rewards were collected (MyAvatarData.RewardLevel).
  6: i16 RewardLevel
  /// The level points in the avatar's level (MyAvatarData.Stat.Exp).
  83: i32 Exp
  // SetMyData
  7: Bingo Bingo
  8: QuavaRix.Tutorial Tutorial
  9: i16 GameFriendCount
  10: string Greeting
  11: LoginFreq LoginFreq
  12: AvatarMail AvatarMail
  13: list<Advert> AdvertList
  14: list<Achievement> AchievementList
  15: list<MarketOption> MarketOptionList
  16: list<AvatarPreference> AvatarPreferenceList
  17: i16 NicknameChangeCount
  18: i32 ChatChannelRef
  19: bool OutfitOriginReplaced
  20: AvatarSpecialBoardOrder AvatarSpecialBoardOrder
  21: AvatarSpecialtyMakerHandInfo HandInfo
  22: i64 FacebookFriendListChecksum
  23: i32 FacebookFriendRewardRef
  24: AvatarFishingGrade AvatarFishingGrade
  25: list<i32> OutfitBeautyBoughtList
  26: list<QuavaRix.ClothBag> ClothBagList
  27: ClothRecord ClothRecord
  28: QuavaRix.ClothCollection ClothCollection
  29: list<ClothCabinetItem> ClothCabinetItemList
  30: FurnitureRecord FurnitureRecord
  31: QuavaRix.FurnitureCollection FurnitureCollection
  32: ArtifactRecord ArtifactRecord
  33: AvatarFame AvatarFame
  34: list<FameChangeBase> FameChangeList
  35: list<Survey> SurveyList
  36: list<BoardOrderItem> BoardOrderItemList
  37: Gacha Gacha
  38: list<SeasonShopEvent> SeasonShopEventList
  39: SnsInvitation SnsInvitation
  40: BillingBox BillingBox
  41: list<SpecialtyBonusEvent> SpecialtyBonusEventList
  42: list<ThemeShopEvent> ThemeShopEventList
  // SetMyAssetData
  43: AvatarMoney Money
  44: SiloInfo SiloInfo
  45: BarnInfo BarnInfo
  46: FurnitureInfo FurnitureInfo
  47: ArtifactInfo ArtifactInfo
  48: list<SpecialtyItem> SpecialtyItemList
  49: list<TicketItem> TicketList
  50: QuavaRix.RandomBox RandomBox
  51: LetterPaperInfo LetterPaperInfo
  52: FarmWaterBucketInfo FarmWaterBucketInfo
  53: AquariumFishFeedInfo AquariumFishFeedInfo
  54: FishKeepnet FishKeepnet
  // SetMyEventData
  55: AttendanceBasic AttendanceBasic
  56: AvatarAttendanceBasic AvatarAttendanceBasic
  57: AttendanceEvent AttendanceEvent
  58: AvatarAttendanceEvent AvatarAttendanceEvent
  59: PaymentFirstEvent PaymentFirstEvent
  60: bool PaymentFirst
  61: list<SpecialItemEvent> SpecialItemEventList
  62: list<AvatarSpecialItemEvent> AvatarSpecialItemEventList
  63: list<MoneyAchieveEvent> MoneyAchieveEventList
  64: list<AvatarMoneyAchieveEvent> AvatarMoneyAchieveEventList
  65: list<BannerEvent> BannerEventList
  66: list<GoalItemEvent> GoalItemEventList
  67: list<AvatarGoalItemEvent> AvatarGoalItemEventList
  68: AvatarLevelChanceShop AvatarLevelChanceShop
  69: list<AvatarChanceShop> AvatarChanceShopList
  70: AttendanceComebackEvent AttendanceComebackEvent
  71: AvatarAttendanceComebackEvent AvatarAttendanceComebackEvent
  72: list<GoalAchieveEvent> GoalAchieveEventList
  73: list<AvatarGoalAchieveEvent> AvatarGoalAchieveEventList
  74: AvatarGachaPeriodTicketShop AvatarGachaPeriodTicketShop
  75: list<QuavaRix.Blueprint.SaleItem> PaymentEventList
  // SetSkillData
  76: list<AvatarSkill> AvatarSkillList
  77: AvatarPondFishing PondFishing
  // QuestManager.SetQuestData
  78: MainQuest MainQuest
  79: SideQuest SideQuest
  80: TimeOrder TimeOrder
  81: list<EventQuest> EventQuestList
  82: DateTime LastEventQuestSyncAt
}
