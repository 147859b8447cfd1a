namespace csharp QuavaRix

// ---- Grid positions and sizes ----

struct GrPos {
  1: i16 X
  2: i16 Y
}

struct GrPos3 {
  1: i16 X
  2: i16 Y
  3: i16 Z
}

struct GrSize {
  1: i16 Width
  2: i16 Height
}

// ---- Results ----

enum FacebookAccountResult { Success = 0 }
enum FacilityResult { Success = 0, UnderflowCrystal = 1 }
enum FactoryResult { Success = 0, UnderflowCrystal = 1, AlreadyFinishProduct = 2 }
enum FarmResult { Success = 0, UnderflowCrystal = 1, OverflowStorage = 2 }
enum FishBookResult { Ok = 0 }
enum FishResult { Success = 0, OverflowStorage = 1 }
enum FishingResult { Ok = 0 }
enum FriendResult { Success = 0, BadPageNo = 1, BadExipreAt = 2 }
enum FurnitureCollectionResult { Ok = 0 }
enum FurnitureResult { Ok = 0 }
enum GachaResult { Success = 0 }
enum GachaPickResult { Success = 0 }
enum GachaPeriodTicketResult { Success = 0 }
enum GenericResult { Success = 0 }
enum GoalAchieveEventResult { Success = 0 }
enum GoalItemEventResult { Success = 0 }
enum HouseResult { Ok = 0 }

// ---- Other enums ----

enum FacilityState { Normal = 0, WaitForBuild = 1, Wait = 2, New = 3 }
enum FactoryState { Normal = 0, WaitForBuild = 1 }
enum FactoryProductState { }
enum GachaBoxState { Closed = 0, Opened = 1, NotClosed = 2 }

/// Help flags of an avatar, combined bitwise.
enum FriendState { None = 0, BoatHelp = 1, RaftHelp = 2, SpecialtyMakerHand = 4 } (cs.attribute = "Flags")

// ---- Facebook ----

struct FacebookAccountRegisterReq (cs.base = "ReqBase") {
  1: i64 FacebookId
}

struct FacebookAccountRegisterAck (cs.base = "AckBase") {
  1: FacebookAccountResult Result
}

struct FacebookAccountUnregisterReq (cs.base = "ReqBase") {
}

struct FacebookAccountUnregisterAck (cs.base = "AckBase") {
  1: FacebookAccountResult Result
}

struct FacebookFriendListUpdateReq (cs.base = "ReqBase") {
  1: i64 Checksum
  2: list<i64> IdList
}

struct FacebookFriendListUpdateAck (cs.base = "AckBase") {
  1: FriendResult Result
}

struct FacebookFriendPaperReq (cs.base = "ReqBase") {
  1: i16 PageNo
}

struct FacebookFriendPaperAck (cs.base = "AckBase") {
  1: FriendResult Result
  2: FriendPaper FriendPaper
  3: i16 LastPageNo
}

struct FacebookFriendRewardCollectReq (cs.base = "ReqBase") {
  1: i32 RewardRef
}

struct FacebookFriendRewardCollectAck (cs.base = "AckBase") {
  1: FriendResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<TicketChangeBase> TicketChangeList
}

// ---- Facilities ----

struct Facility {
  1: i32 FacilityNo
  2: i32 FacilityRef
  3: GrPos Pos
  4: Blueprint.Direction Direction
  5: FacilityState State
  6: DateTime BuildAt
}

struct FacilityChangeAdd {
  1: Facility NewFacility
}

struct FacilityChangeMove {
  1: i32 FacilityNo
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FacilityChangeRemove {
  1: i32 FacilityNo
}

struct FacilityChangeState {
  1: i32 FacilityNo
  2: FacilityState State
  3: DateTime BuildAt
}

struct FacilityChangeBase {
  1: FacilityChangeAdd FacilityChangeAdd
  2: FacilityChangeMove FacilityChangeMove
  3: FacilityChangeRemove FacilityChangeRemove
  4: FacilityChangeState FacilityChangeState
}

struct FacilityAddReq (cs.base = "ReqBase") {
  1: i32 FacilityRef
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FacilityAddAck (cs.base = "AckBase") {
  1: FacilityResult Result
  2: list<FacilityChangeBase> FacilityChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct FacilityMoveReq (cs.base = "ReqBase") {
  1: i32 FacilityNo
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FacilityMoveAck (cs.base = "AckBase") {
  1: FacilityResult Result
  2: list<FacilityChangeBase> FacilityChangeList
  3: list<MainQuestChangeBase> MainQuestChangeList
}

struct FacilityCompleteReq (cs.base = "ReqBase") {
  1: i32 FacilityNo
}

struct FacilityCompleteAck (cs.base = "AckBase") {
  1: FacilityResult Result
  2: list<BarnChangeBase> BarnChangeList
  3: list<MainQuestChangeBase> MainQuestChangeList
  4: list<SideQuestChangeBase> SideQuestChangeList
  5: list<FieldPointChangeBase> FieldPointChangeList
  6: list<FacilityChangeBase> FacilityChangeList
}

struct FacilityTimeSkipReq (cs.base = "ReqBase") {
  1: i32 FacilityNo
  2: i32 CostCrystalSum
}

struct FacilityTimeSkipAck (cs.base = "AckBase") {
  1: FacilityResult Result
  2: list<FacilityChangeBase> FacilityChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct FacilitySitRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FacilityId
}

struct FacilityLieRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FacilityId
}

struct FacilityPlayRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FacilityId
}

struct FacilityDiceRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FacilityId
  4: i32 Number
}

// ---- Factories ----

struct FactoryProduct {
  1: i32 ProductNo
  2: i32 ItemRef
  3: DateTime FinishAt
  4: FactoryProductState State
}

struct Factory {
  1: i32 FactoryNo
  2: i32 FactoryRef
  3: GrPos Pos
  4: Blueprint.Direction Direction
  5: FactoryState State
  6: DateTime BuildAt
  7: i16 Capacity
  8: list<FactoryProduct> ProductList
}

struct FactoryChangeAdd {
  1: Factory NewFactory
}

struct FactoryChangeMove {
  1: i32 FactoryNo
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FactoryChangeBase {
  1: FactoryChangeAdd FactoryChangeAdd
  2: FactoryChangeMove FactoryChangeMove
  3: FactoryChangeRemove FactoryChangeRemove
  4: FactoryChangeState FactoryChangeState
}

struct FactoryAddReq (cs.base = "ReqBase") {
  1: i32 FactoryRef
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FactoryAddAck (cs.base = "AckBase") {
  1: FactoryResult Result
  2: list<FactoryChangeBase> FactoryChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct FactoryMoveReq (cs.base = "ReqBase") {
  1: i32 FactoryNo
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FactoryMoveAck (cs.base = "AckBase") {
  1: FactoryResult Result
  2: list<FactoryChangeBase> FactoryChangeList
}

struct FactoryRemoveReq (cs.base = "ReqBase") {
  1: i32 FactoryNo
}

struct FactoryRemoveAck (cs.base = "AckBase") {
  1: FactoryResult Result
  2: list<FactoryChangeBase> FactoryChangeList
}

struct FactoryCapacityUpgradeReq (cs.base = "ReqBase") {
  1: i32 FactoryNo
  2: i16 Capacity
}

struct FactoryCapacityUpgradeAck (cs.base = "AckBase") {
  1: FactoryResult Result
  2: i16 Capacity
  3: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
  4: list<AvatarMoneyChangeBase> MoneyChangeList
}

struct FactoryProductAddReq (cs.base = "ReqBase") {
  1: i32 FactoryNo
  2: i32 ItemRef
}

struct FactoryProductAddAck (cs.base = "AckBase") {
  1: FactoryResult Result
  2: list<SiloChangeBase> SiloChangeList
  3: list<BarnChangeBase> BarnChangeList
  4: list<MainQuestChangeBase> MainQuestChangeList
  5: i64 ProductNo
  6: DateTime FinishAt
  7: FactoryProductState State
}

struct FactoryProductCollectReq (cs.base = "ReqBase") {
  1: i32 FactoryNo
  2: list<i64> ProductNoList
}

struct FactoryProductCollectAck (cs.base = "AckBase") {
  1: FactoryResult Result
  2: list<BingoChangeBase> BingoChangeList
  3: list<AvatarLevelChangeBase> LevelChangeList
  4: list<SiloChangeBase> SiloChangeList
  5: list<BarnChangeBase> BarnChangeList
  6: list<SkillChangeBase> SkillChangeList
  7: list<MainQuestChangeBase> MainQuestChangeList
  8: list<FactoryChangeBase> FactoryChangeList
  9: list<AchievementChangeBase> AchievementChangeList
  10: list<GoalItemEventChangeBase> GoalItemEventChangeList
  11: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
}

struct FactoryProductTimeSkipReq (cs.base = "ReqBase") {
  1: i32 FactoryNo
  2: i64 ProductNo
  3: i32 TicketRef
}

struct FactoryProductTimeSkipAck (cs.base = "AckBase") {
  1: FactoryResult Result
  2: list<TicketChangeBase> TicketChangeList
  /// Ticks of the time skipped.
  3: TimeSpan DeltaTime
}

struct FactoryProductFinishNowReq (cs.base = "ReqBase") {
  1: i32 FactoryNo
  2: i64 ProductNo
  3: i32 CostCrystalSum
}

struct FactoryProductFinishNowAck (cs.base = "AckBase") {
  1: FactoryResult Result
  /// Ticks of the time skipped.
  2: TimeSpan DeltaTime
  3: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
  4: list<AvatarMoneyChangeBase> MoneyChangeList
}

// ---- Fame ----

struct FameChangeFame {
  1: i32 OldFameRef
  2: i32 NewFameRef
  3: i32 NewFamePoint
}

struct FameChangePoint {
  1: i32 NewFamePoint
}

struct FameChangeBase {
  1: FameChangeFame FameChangeFame
  2: FameChangePoint FameChangePoint
}

struct FameRanking {
}

struct FameRankingRanker {
}

struct FameHallRecord {
}

struct FameHallComment {
    1: string Text
}

struct FameRankingRecordReq (cs.base = "ReqBase") {
}

struct FameRankingRecordAck (cs.base = "AckBase") {
  1: CommonResult Result
  2: list<FameChangeBase> FameChangeList
  3: FameRanking FameRanking
}

struct FameRankingRankerReq (cs.base = "ReqBase") {
  1: i64 AvatarId
}

struct FameRankingRankerAck (cs.base = "AckBase") {
  1: CommonResult Result
  2: FameRankingRanker Ranker
}

struct FameHallRecordReq (cs.base = "ReqBase") {
  1: i16 HallNo
}

struct FameHallRecordAck (cs.base = "AckBase") {
  1: CommonResult Result
  2: FameHallRecord Hall
}

struct FameHallCommentAddReq (cs.base = "ReqBase") {
  1: i64 TurnId
  2: i16 HallNo
  3: string Text
}

struct FameHallCommentAddAck (cs.base = "AckBase") {
  1: CommonResult Result
}

struct FameHallCommentReq (cs.base = "ReqBase") {
  1: i64 TurnId
  2: i16 HallNo
}

struct FameHallCommentAck (cs.base = "AckBase") {
  1: CommonResult Result
  2: list<FameHallComment> Comment
}

// ---- Farms ----

struct Farm {
  1: i32 FarmNo
  2: i32 FarmRef
  3: GrPos Pos
  4: i32 CropRef
  5: DateTime GrowAt
  6: i64 HelperId
}

struct FarmChangeAdd {
  1: i32 FarmNo
  2: i32 FarmRef
  3: GrPos Pos
}

struct FarmChangeMove {
  1: i32 FarmNo
  2: GrPos Pos
}

struct FarmChangeRemove {
  1: i32 FarmNo
}

struct FarmChangeCropState {
  1: i32 FarmNo
  2: i32 CropRef
  3: DateTime GrowAt
  4: i64 HelperId
}

struct FarmChangeBase {
  1: FarmChangeAdd FarmChangeAdd
  2: FarmChangeMove FarmChangeMove
  3: FarmChangeRemove FarmChangeRemove
  4: FarmChangeCropState FarmChangeCropState
}

struct FarmWaterBucketInfo {
  1: i16 FarmWaterBucketCount
  2: DateTime FarmWaterBucketLastUpdateAt
}

struct FarmAddReq (cs.base = "ReqBase") {
  1: i32 FarmRef
  2: GrPos Pos
}

struct FarmAddAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<MainQuestChangeBase> MainQuestChangeList
  4: list<FarmChangeBase> FarmChangeList
  5: list<AchievementChangeBase> AchievementChangeList
}

struct FarmMoveReq (cs.base = "ReqBase") {
  1: i32 FarmNo
  2: GrPos Pos
}

struct FarmMoveAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<FarmChangeBase> FarmChangeList
}

struct FarmRemoveReq (cs.base = "ReqBase") {
  1: i32 FarmNo
}

struct FarmRemoveAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<FarmChangeBase> FarmChangeList
}

struct FarmCropAddReq (cs.base = "ReqBase") {
  1: i32 CropRef
  2: list<i32> FarmNoList
}

struct FarmCropAddAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<FarmChangeBase> FarmChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<MainQuestChangeBase> MainQuestChangeList
}

struct FarmCropAddNowReq (cs.base = "ReqBase") {
  1: i32 CropRef
  2: i32 FarmNo
}

struct FarmCropAddNowAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<FarmChangeBase> FarmChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<MainQuestChangeBase> MainQuestChangeList
  5: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct FarmCropFinishNowReq (cs.base = "ReqBase") {
  1: i32 FarmNo
  2: i32 CropRef
  3: i32 CostCrystalSum
}

struct FarmCropFinishNowAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<FarmChangeBase> FarmChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct FarmCropCollectReq (cs.base = "ReqBase") {
  1: list<i32> FarmNoList
}

struct FarmCropCollectAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<BingoChangeBase> BingoChangeList
  3: list<FarmChangeBase> FarmChangeList
  4: list<AchievementChangeBase> AchievementChangeList
  5: list<GoalItemEventChangeBase> GoalItemEventChangeList
  6: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
  7: list<AvatarLevelChangeBase> LevelChangeList
  8: list<SiloChangeBase> SiloChangeList
  9: list<BarnChangeBase> BarnChangeList
  10: list<SkillChangeBase> SkillChangeList
  11: list<MainQuestChangeBase> MainQuestChangeList
}

struct FarmCropWaterReq (cs.base = "ReqBase") {
  1: i32 FarmNo
}

struct FarmCropWaterAck (cs.base = "AckBase") {
  1: FarmResult Result
  2: list<BingoChangeBase> BingoChangeList
  3: list<FarmChangeBase> FarmChangeList
  4: FarmWaterBucketInfo FarmWaterBucketInfo
  5: list<AvatarMoneyChangeBase> MoneyChangeList
  6: list<BarnChangeBase> BarnChangeList
  7: list<TicketChangeBase> TicketChangeList
  8: list<MainQuestChangeBase> MainQuestChangeList
}

// ---- Field decorations and field points ----

struct FieldDeco {
  1: i32 FieldDecoNo
  2: i32 ArtifactRef
  3: GrPos Pos
  4: Blueprint.Direction Direction
}

struct FieldDecoChangeAdd {
  1: FieldDeco NewFieldDeco
}

struct FieldDecoChangeMove {
  1: i32 FieldDecoNo
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FieldDecoChangeRemove {
  1: i32 FieldDecoNo
}

struct FieldDecoChangeRemoveByRef {
  1: i32 ArtifactRef
}

struct FieldDecoChangeRemoveAll {
}

struct FieldDecoChangeBase {
  1: FieldDecoChangeAdd FieldDecoChangeAdd
  2: FieldDecoChangeMove FieldDecoChangeMove
  3: FieldDecoChangeRemove FieldDecoChangeRemove
  4: FieldDecoChangeRemoveByRef FieldDecoChangeRemoveByRef
  5: FieldDecoChangeRemoveAll FieldDecoChangeRemoveAll
}

struct FieldPointChangeBase {
  1: FieldPointChangeSet FieldPointChangeSet
}

/// The town's field point after the change.
struct FieldPointChangeSet {
  1: i32 FieldPoint
}

struct FieldDecoAddReq (cs.base = "ReqBase") {
  1: i32 ArtifactRef
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FieldDecoAddAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<ArtifactChangeBase> ArtifactChangeList
  3: list<MainQuestChangeBase> MainQuestChangeList
  4: list<FieldPointChangeBase> FieldPointChangeList
  5: list<FieldDecoChangeBase> FieldDecoChangeList
}

struct FieldDecoMoveReq (cs.base = "ReqBase") {
  1: i32 FieldDecoNo
  2: GrPos Pos
  3: Blueprint.Direction Direction
}

struct FieldDecoMoveAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<FieldDecoChangeBase> FieldDecoChangeList
}

struct FieldDecoRemoveReq (cs.base = "ReqBase") {
  1: i32 FieldDecoNo
}

struct FieldDecoRemoveAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<ArtifactChangeBase> ArtifactChangeList
  3: list<FieldPointChangeBase> FieldPointChangeList
  4: list<FieldDecoChangeBase> FieldDecoChangeList
}

struct FieldDecoRemoveByRefReq (cs.base = "ReqBase") {
  1: i32 ArtifactRef
}

struct FieldDecoRemoveByRefAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<ArtifactChangeBase> ArtifactChangeList
  3: list<FieldPointChangeBase> FieldPointChangeList
  4: list<FieldDecoChangeBase> FieldDecoChangeList
}

struct FieldDecoRemoveAllReq (cs.base = "ReqBase") {
}

struct FieldDecoRemoveAllAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<ArtifactChangeBase> ArtifactChangeList
  3: list<FieldPointChangeBase> FieldPointChangeList
  4: list<FieldDecoChangeBase> FieldDecoChangeList
}

struct FieldDecoSitRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FieldDecoId
}

struct FieldDecoLieRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FieldDecoId
}

struct FieldDecoPlayRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FieldDecoId
}

struct FieldDecoDiceRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FieldDecoId
  4: i32 Number
}

// ---- Fish ----

/// A fish kept in the aquarium.
struct Fish {
  1: i32 FishNo
  2: i32 FishRef
  3: i16 Grade
  /// Shown divided by 1000.
  4: i32 FishSize
  5: Blueprint.FishHabitat Habitat
}

/// The last catch, waiting in the keepnet.
struct FishKeepnet {
  1: i32 FishRef
  2: i16 FishGrade
  /// Shown divided by 1000.
  3: i32 FishSize
}

struct FishKeepnetChangeBase {
  1: FishKeepnetChangeAdd FishKeepnetChangeAdd
  2: FishKeepnetChangeRemove FishKeepnetChangeRemove
}

struct FishKeepnetChangeAdd {
  1: FishKeepnet NewFish
}

/// The fish taken out of the keepnet, by its place in it.
struct FishKeepnetChangeRemove {
  1: i16 Index
}

/// The best size caught per grade, and whether each grade's reward was collected.
struct FishBookItem {
  1: i32 FishRef
  2: i32 SizeGrade1
  3: i32 SizeGrade2
  4: i32 SizeGrade3
  5: bool RewardGrade1
  6: bool RewardGrade2
  7: bool RewardGrade3
}

struct FishBook {
  1: list<FishBookItem> FishBookItemList
}

struct FishBookChangeBase {
  1: FishBookChangeItem FishBookChangeItem
}

/// A fish guide book entry after the change (a new fish or a new record).
struct FishBookChangeItem {
  1: FishBookItem NewItem
}

struct FishingReq (cs.base = "ReqBase") {
  1: i32 FishingFloatRef
  2: Blueprint.FishHabitat Habitat
}

struct FishingAck (cs.base = "AckBase") {
  1: FishResult Result
  2: list<BarnChangeBase> BarnChangeList
  3: list<MainQuestChangeBase> MainQuestChangeList
  4: list<FishKeepnetChangeBase> FishKeepnetChangeList
  5: list<FishBookChangeBase> FishBookChangeList
  6: list<BingoChangeBase> BingoChangeList
  7: list<AchievementChangeBase> AchievementChangeList
  8: list<AvatarFishingChangeBase> AvatarFishingChangeList
}

struct FishFilletReq (cs.base = "ReqBase") {
  1: i32 FishRef
  2: i32 FishSize
  3: i16 Grade
}

struct FishFilletAck (cs.base = "AckBase") {
  1: FishResult Result
  2: list<SiloChangeBase> SiloChangeList
  3: list<BarnChangeBase> BarnChangeList
  4: list<FishKeepnetChangeBase> FishKeepnetChangeList
  5: list<AchievementChangeBase> AchievementChangeList
}

struct FishBookItemRewardCollectReq (cs.base = "ReqBase") {
  1: i32 ItemRef
  2: i16 Grade
}

struct FishBookItemRewardCollectAck (cs.base = "AckBase") {
  1: FishBookResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<FishBookChangeBase> FishBookChangeList
}

struct FishingGradeRewardCollectReq (cs.base = "ReqBase") {
}

struct FishingGradeRewardCollectAck (cs.base = "AckBase") {
  1: FishingResult Result
  2: list<AvatarFishingChangeBase> AvatarFishingChangeList
  3: list<TicketChangeBase> TicketChangeList
}

// ---- Friends ----

struct FriendPaperItem {
  1: i64 AvatarId
  2: string Nickname
  3: i16 LevelPoint
  4: FriendState State
  5: DateTime LoginAt
  6: i32 FameRef
  7: AvatarRelation Relation
}

/// One page of an avatar list (friends, followers, helpers, help needers).
struct FriendPaper {
  1: list<FriendPaperItem> ItemList
  2: DateTime ExpireAt
}

struct FriendRecommendation {
  1: i64 AvatarId
  2: string Nickname
  3: i16 LevelPoint
  4: DateTime LastLoginAt
}

struct FriendChangeBase {
  1: FriendChangeAdd FriendChangeAdd
  2: FriendChangeRemove FriendChangeRemove
  3: FriendChangeState FriendChangeState
}

struct FriendChangeAdd {
  1: FriendPaperItem NewFriend
}

struct FriendChangeRemove {
  1: i64 AvatarId
}

struct FriendChangeState {
  1: i64 AvatarId
  2: FriendState State
}

struct FriendPaperReq (cs.base = "ReqBase") {
  1: i16 PageNo
}

struct FriendPaperAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: FriendPaper FriendPaper
}

struct FriendFollowerPaperReq (cs.base = "ReqBase") {
  1: i16 PageNo
}

struct FriendFollowerPaperAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: FriendPaper FollowerPaper
  3: i16 FollowerLastPageNo
}

struct FriendHelperPaperReq (cs.base = "ReqBase") {
  1: i16 PageNo
}

struct FriendHelperPaperAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: FriendPaper HelperPaper
}

struct FriendSupplyHelpNeederPaperReq (cs.base = "ReqBase") {
  1: i16 PageNo
}

struct FriendSupplyHelpNeederPaperAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: FriendPaper SupplyHelpNeederPaper
}

struct FriendHandHelpNeederPaperReq (cs.base = "ReqBase") {
  1: i16 PageNo
}

struct FriendHandHelpNeederPaperAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: FriendPaper HandHelpNeederPaper
}

struct FriendRecommendationListReq (cs.base = "ReqBase") {
}

struct FriendRecommendationListAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<FriendRecommendation> RecommendationList
}

struct FriendSearchReq (cs.base = "ReqBase") {
  1: i64 AvatarId
}

struct FriendSearchAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: FriendRecommendation FindFriend
}

struct FriendAddReq (cs.base = "ReqBase") {
  1: i64 AvatarId
}

struct FriendAddAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<FriendChangeBase> FriendChangeList
  3: list<MainQuestChangeBase> MainQuestChangeList
}

struct FriendRemoveReq (cs.base = "ReqBase") {
  1: i64 AvatarId
}

struct FriendRemoveAck (cs.base = "AckBase") {
  1: GenericResult Result
  2: list<FriendChangeBase> FriendChangeList
}

// ---- Furniture ----

struct FurnitureItemChangeCount {
  1: i32 FurnitureRef
  2: i32 DeltaItemCount
}

struct FurnitureChangeBase {
  1: FurnitureItemChangeCount FurnitureItemChangeCount
}

struct FurnitureItem {
  1: i32 FurnitureRef
  2: i32 ItemCount
}

struct FurnitureInfo {
  1: list<FurnitureItem> FurnitureItemList
}

/// Refs of the furniture shown on the display stand.
struct FurnitureRecord {
  1: list<i32> FurnitureList
}

struct FurnitureCollection {
  1: list<i32> RewardedList
}

struct FurnitureCollectionChangeRewarded {
  1: i32 CollectionRef
}

struct FurnitureCollectionChangeBase {
  1: FurnitureCollectionChangeRewarded FurnitureCollectionChangeRewarded
}

struct FurnitureCollectionRewardCollectReq (cs.base = "ReqBase") {
  1: i32 CollectionRef
}

struct FurnitureCollectionRewardCollectAck (cs.base = "AckBase") {
  1: FurnitureCollectionResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<FurnitureCollectionChangeBase> FurnitureCollectionChangeList
}

struct FurnitureSitRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FurnitureId
}

struct FurnitureLieRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FurnitureId
}

struct FurniturePlayRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FurnitureId
}

struct FurnitureDiceRoute (cs.base = "RouteBase") {
  1: i64 ActorId
  2: i64 SyncId
  3: i64 FurnitureId
  4: i32 Number
}

// ---- Gacha ----

struct GachaBox {
  1: i32 BoxNo
  2: GachaBoxState BoxState
  3: Blueprint.GachaItemType ItemType
  4: i32 ItemRef
  5: i32 ItemCount
  6: i16 DisplayGrade
}

struct Gacha {
  1: i16 PickCount
  2: DateTime ExpireAt
  3: list<GachaBox> BoxList
}

/// Another avatar's pick, shown in the gacha history.
struct GachaChangePick {
  1: i64 AvatarId
  2: string Nickname
  3: Blueprint.GachaItemType ItemType
  4: i32 ItemRef
  5: i32 ItemCount
  6: i16 DisplayGrade
}

struct GachaChangeBase {
  1: GachaChangePick GachaChangePick
}

struct GachaPeriodTicketShopChangeBase {
  1: GachaPeriodTicketShopChangeSet GachaPeriodTicketShopChangeSet
}

/// The avatar's period ticket after the change.
struct GachaPeriodTicketShopChangeSet {
  1: AvatarGachaPeriodTicketShop NewTicketShop
}

struct GachaRenewReq (cs.base = "ReqBase") {
}

struct GachaRenewAck (cs.base = "AckBase") {
  1: GachaResult Result
  2: list<GachaChangeBase> GachaChangeList
}

struct GachaPickReq (cs.base = "ReqBase") {
}

struct GachaPickAck (cs.base = "AckBase") {
  1: GachaPickResult Result
  2: i16 PickCount
  3: i32 BoxNo
  4: GachaBoxState BoxState
  5: list<AchievementChangeBase> AchievementChangeList
  6: list<GoalItemEventChangeBase> GoalItemEventChangeList
  7: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
  8: list<AvatarMoneyChangeBase> MoneyChangeList
  9: list<BarnChangeBase> BarnChangeList
  10: list<SiloChangeBase> SiloChangeList
  11: list<ClothBagChangeBase> ClothBagChangeList
  12: list<FurnitureChangeBase> FurnitureChangeList
  13: list<ArtifactChangeBase> ArtifactChangeList
  14: list<TicketChangeBase> TicketChangeList
  15: list<MailChangeBase> MailChangeList
}

struct GachaPeriodTicketShopCollectReq (cs.base = "ReqBase") {
  1: i32 SaleItemRef
}

struct GachaPeriodTicketShopCollectAck (cs.base = "AckBase") {
  1: GachaPeriodTicketResult Result
  2: list<TicketChangeBase> TicketChangeList
  3: list<GachaPeriodTicketShopChangeBase> GachaPeriodTicketShopChangeList
}

// ---- Goal events ----

struct GoalItemEventStep {
  1: i16 Step
  2: i32 GoalValue
}

struct GoalItemEvent {
  1: i32 SaleItemRef
  2: DateTime StartAt
  3: DateTime EndAt
  4: DateTime RewardExpireAt
  5: bool Repeat
  6: list<GoalItemEventStep> StepList
  7: string ImageUrl
  8: i16 EventCategory
  9: i16 EventSort
  10: string Title
  11: i16 LevLimit
}

struct GoalAchieveEventStep {
  1: i16 Step
  2: i32 GoalValue
}

struct GoalAchieveEvent {
  1: i32 GoalAchieveEventRef
  2: DateTime StartAt
  3: DateTime EndAt
  4: bool Repeat
  5: list<GoalAchieveEventStep> StepList
  6: string ImageUrl
  7: i16 Category
  8: i16 Sort
  9: string Title
  10: i16 LevLimit
}

struct GoalItemEventChangeBase {
  1: GoalItemEventChangeSet GoalItemEventChangeSet
}

/// The avatar's state of one goal-item event after the change.
struct GoalItemEventChangeSet {
  1: AvatarGoalItemEvent NewEvent
}

struct GoalAchieveEventChangeBase {
  1: GoalAchieveEventChangeSet GoalAchieveEventChangeSet
}

/// The avatar's state of one goal-achieve event after the change.
struct GoalAchieveEventChangeSet {
  1: AvatarGoalAchieveEvent NewEvent
}

struct GoalItemEventBuyReq (cs.base = "ReqBase") {
  1: i32 SaleItemRef
}

struct GoalItemEventBuyAck (cs.base = "AckBase") {
  1: GoalItemEventResult Result
  2: list<AvatarMoneyChangeBase> MoneyChangeList
  3: list<SiloChangeBase> SiloChangeList
  4: list<BarnChangeBase> BarnChangeList
  5: list<ClothBagChangeBase> ClothBagChangeList
  6: list<FurnitureChangeBase> FurnitureChangeList
  7: list<TicketChangeBase> TicketChangeList
  8: list<ArtifactChangeBase> ArtifactChangeList
  9: list<MailChangeBase> MailChangeList
  10: list<GoalItemEventChangeBase> GoalItemEventChangeList
  11: list<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
}

struct GoalItemEventRewardCollectReq (cs.base = "ReqBase") {
  1: i32 SaleItemRef
  2: i16 Step
}

struct GoalItemEventRewardCollectAck (cs.base = "AckBase") {
  1: GoalItemEventResult Result
  2: list<GoalItemEventChangeBase> GoalItemEventChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<SiloChangeBase> SiloChangeList
  5: list<BarnChangeBase> BarnChangeList
  6: list<ClothBagChangeBase> ClothBagChangeList
  7: list<FurnitureChangeBase> FurnitureChangeList
  8: list<TicketChangeBase> TicketChangeList
  9: list<ArtifactChangeBase> ArtifactChangeList
  10: list<MailChangeBase> MailChangeList
}

struct GoalAchieveEventRewardCollectReq (cs.base = "ReqBase") {
  1: i32 GoalAchieveEventRef
  2: i16 Step
}

struct GoalAchieveEventRewardCollectAck (cs.base = "AckBase") {
  1: GoalAchieveEventResult Result
  2: list<GoalAchieveEventChangeBase> GoalAchieveEventChangeList
  3: list<AvatarMoneyChangeBase> MoneyChangeList
  4: list<SiloChangeBase> SiloChangeList
  5: list<BarnChangeBase> BarnChangeList
  6: list<ClothBagChangeBase> ClothBagChangeList
  7: list<FurnitureChangeBase> FurnitureChangeList
  8: list<TicketChangeBase> TicketChangeList
  9: list<ArtifactChangeBase> ArtifactChangeList
  10: list<SpecialtyChangeBase> SpecialtyChangeList
  11: list<MailChangeBase> MailChangeList
}

// ---- House ----

/// The town's house and its room: the furniture laid in it and the coverings of its slots.
struct House {
  1: i32 HouseRef
  2: GrPos Pos
  3: Blueprint.Direction Direction
  4: list<DecoItem> DecoList
  5: list<WallPaper> WallPaperList
  6: list<Linoleum> LinoleumList
  7: list<Partition> PartitionList
}

struct HouseChangeBase {
  1: HouseChangeMove HouseChangeMove
  2: HouseChangeUpgrade HouseChangeUpgrade
}

struct HouseChangeMove {
  1: GrPos Pos
  2: Blueprint.Direction Direction
}

struct HouseChangeUpgrade {
  1: i32 HouseRef
}

struct HouseMoveReq (cs.base = "ReqBase") {
  1: GrPos Pos
  2: Blueprint.Direction Direction
}

struct HouseMoveAck (cs.base = "AckBase") {
  1: HouseResult Result
  2: list<HouseChangeBase> HouseChangeList
}

struct HouseUpgradeReq (cs.base = "ReqBase") {
  1: i32 HouseRef
}

struct HouseUpgradeAck (cs.base = "AckBase") {
  1: HouseResult Result
  2: list<BarnChangeBase> BarnChangeList
  3: list<FurnitureChangeBase> FurnitureChangeList
  4: list<HouseChangeBase> HouseChangeList
}

struct HouseInteriorRemoveAllReq (cs.base = "ReqBase") {
}

struct HouseInteriorRemoveAllAck (cs.base = "AckBase") {
  1: FurnitureResult Result
  2: list<FurnitureChangeBase> FurnitureChangeList
  3: list<HouseChangeBase> HouseChangeList
}
