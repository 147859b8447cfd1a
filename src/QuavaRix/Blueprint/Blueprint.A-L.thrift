// Blueprint (design table) types A..L: the tables XTable keyed by ref, their records X, the enums they
// use, and the localized records and tables of the same range in Blueprint.L10N.
namespace csharp QuavaRix.Blueprint

enum AdvertType { BoardOrder = 0, RoadShop = 1, Letter = 2 }

/// Only Complete is named by callers; its value follows SpecialtyAssemblyType (None 0, Complete 1, Piece 2).
enum ArtifactAssemblyType { Complete = 1 }

enum ArtifactType { None = 0, Building = 1, Deco = 2, Prop = 3, FloorTile = 4, Fence = 5, Plant = 6, Waterway = 7, NamePlate = 8 }

enum AvatarPreferenceType { None = 0, OneToOneChatPropose = 1 }

/// The bingo mission actions; callers name no member (BingoBox.Action is of this type).
enum BingoAction { }

enum BingoLineRewardType { None = 0, Coin = 1, Crystal = 2, Stuff = 3, Ticket = 4 }

enum BoatRewardItemType { }

/// Shares its numbers with ChanceShopType: callers compare the two through (int) casts.
enum ChanceShopAction { FacilityComplete = 1, Silo = 2, Barn = 3 }

/// Compared with ChanceShop.Action through (int) casts, so each member has its ChanceShopAction number.
enum ChanceShopType { Silo = 2, Barn = 3 }

enum ConstantType {
  AttendanceBasicExtraAttendCost1 = 0
  AttendanceBasicExtraAttendCost2 = 1
  AttendanceBasicExtraAttendCost3 = 2
  ChatSpecialMegaphoneCostTicketCount = 3
  ChatTextLengthMax = 4
  DefaultSkinColor = 5
  DwellerTicketExchangeRatio = 6
  EventQuestOccurCheckCycle = 7
  FreePlayFactoryCompleteNowLevel = 8
  FreePlayLivestockProductFinishNowLevel = 9
  GameFriendCountMax = 10
  GreetingLengthMax = 11
  LetterCountMax = 12
  MarketReviewRewardCrystal = 13
  NamePlateTextLengthMax = 14
  NicknameChangeCrystal = 15
  NicknameLengthMin = 16
  OutfitOriginReplaceCostCrystal = 17
  PackageCountMax = 18
  PackageItemCountMax = 19
  PosyCountMax = 20
  RoadShopAdvertCoolTimeSkipCostCrystal = 21
  RoadShopAdvertPaperItemCount = 22
  RoadShopCapacityDefault = 23
  RoadShopCapacityIncrementCostCrystal = 24
  RoadShopCapacityIncrementFirstCostCrystal = 25
  RoadShopItemDeleteCostCrystal = 26
  ShopItemUpdateCostCrystal = 27
  SnsInvitationCountMax = 28
  ThemeShopTutorialTicketCount = 29
}

enum CraftDesignType { Equipment = 0, Furniture = 1, Artifact = 2 }

/// Only GROUND is named by callers: a piece laid on the floor (a carpet).
enum DecoPlaceType { GROUND = 0 }

/// A placed object turns South, West, North, East, then South again; Undefined counts as South.
enum Direction { Undefined = 0, South = 1, West = 2, North = 3, East = 4 }

/// Numbers rise with the grade (B, A, S): callers compare grades as ints.
enum DwellerGradeType { B = 1, A = 2, S = 3 }

enum DwellerOrderRewardType { Ticket = 0, Stuff = 1, Artifact = 2, Equipment = 3, Furniture = 4 }

/// Used as the index of the Props build-menu tab: Tree 1, Ranch 2 and Facility 5 are fixed by the tutorials; Factory 3 and Decoration 4 are a guess.
enum FieldBuildingType { Tree = 1, Ranch = 2, Factory = 3, Decoration = 4, Facility = 5 }

struct AchievementTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Achievement> Records (cs.indexer)
}

/// One step of an achievement; at most one of the RewardItem rewards is set.
struct Achievement {
  1: string Name
  2: i32 TargetCount
  3: RewardItem Equipment
  4: RewardItem Furniture
  5: RewardItem Artifact
  6: RewardItem Stuff
  7: RewardItem Ticket
  8: i32 Coin
  9: i32 Crystal
  10: i32 Exp
  11: i32 Heart
  12: i32 Step
}

struct AdvertTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Advert> Records (cs.indexer)
}

struct Advert {
  1: i32 ID
  2: AdvertType Type
  3: i32 Crystal
}

struct AnimalTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Animal> Records (cs.indexer)
}

struct Animal {
  1: i32 ID
  2: i32 BundleNumber
  3: string Name
  4: string BoneName
  5: double WalkSpeed
  6: double RunSpeed
  7: i16 LevLimit
}

struct AquariumTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Aquarium> Records (cs.indexer)
}

struct Aquarium {
  1: i32 ID
  2: string BGM
  3: i32 GroupID
  4: i32 FieldPointLimit
  5: i16 LevLimit
  6: i32 Price
  7: i32 BundleNumber
  8: string Exterior
  9: i32 Grade
  10: MaterialItem Material1
  11: MaterialItem Material2
  12: MaterialItem Material3
  13: i32 RiverFishTank
  14: i32 SeaFishTank
  15: GrSize Area
  16: Vector2f PivotOffset
  17: i32 CoinLimit
}

struct ArtifactTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Artifact> Records (cs.indexer)
}

struct Artifact {
  1: i32 ID
  2: i32 BundleNumber
  3: string Exterior
  4: ArtifactType Type
  5: i16 LevLimit
  6: i32 PriceCoin
  7: i32 PriceCrystal
  8: i32 PriceHeart
  9: i32 DecoOrder
  10: bool Collect
  11: ArtifactAssemblyType AssemblyType
  12: GrSize Area
  13: Vector2f PivotOffset
}

struct AvatarMakeItemTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, AvatarMakeItem> Records (cs.indexer)
}

struct AvatarMakeItem {
  1: Gender Gender
  2: i16 SortKey
}

struct AvatarPreferenceTable (cs.base = "TBase, TAbstractBase") {
  1: map<AvatarPreferenceType, AvatarPreference> Records (cs.indexer)
}

struct AvatarPreference {
  1: AvatarPreferenceType Type
  2: bool Push
}

struct BeautyShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, BeautyShop> Records (cs.indexer)
}

struct BeautyShop {
  1: i32 ID
  2: i32 GroupID
  3: i32 Grade
  4: i32 BundleNumber
  5: string Exterior
  6: bool Dummy
  7: GrSize Area
  8: Vector2f PivotOffset
}

/// A record of BingoMissionRewardTable: the shortcuts and alert of one bingo action.
struct BingoMission {
  1: BingoAction Action
  2: QuestShortCutType ShortCut1
  3: QuestShortCutType ShortCut2
  4: QuestShortCutType ShortCut3
  5: string AlertMessage
}

/// Its records are BingoMission rows, keyed by ref.
struct BingoMissionRewardTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, BingoMission> Records (cs.indexer)
}

struct BoatTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Boat> Records (cs.indexer)
}

/// Its records are BoatOrder rows, keyed by their Lv (a boat's Lv).
struct BoatOrderTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, BoatOrder> Records (cs.indexer)
}

struct BoatOrderRewardTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, BoatOrderReward> Records (cs.indexer)
}

struct ChanceShop {
  1: i32 ChanceShopID
  2: ChanceShopAction Action
  3: i32 Value
  4: i16 LevLimit
}

struct ChatChannel {
  1: i32 ID
}

struct ClothBagTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ClothBag> Records (cs.indexer)
}

struct ClothBag {
  1: i32 Capacity
}

struct ClothCollectionTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ClothCollection> Records (cs.indexer)
}

struct ClothCollection {
  1: i32 ID
  2: i32 Item1
  3: i32 Item2
  4: i32 Item3
  5: i32 Item4
  6: i32 Item5
  7: i32 Item6
  8: i32 Item7
  9: i32 Item8
  10: i32 Item9
  11: i32 Item10
  12: i32 Item11
  13: i32 Item12
}

struct Coin {
  1: i32 CoinPack
  2: string Name
}

struct CoinPack {
  1: i32 CoinPack1
  2: i32 CoinPack2
  3: i32 CoinPack3
  4: i32 CoinPack4
  5: i32 CoinPack5
  6: i32 CoinPack6
  7: i32 CoinPack7
  8: i32 CoinPack8
  9: i32 CoinPack9
  10: i32 CoinPack10
  11: i32 CoinPack11
  12: i32 CoinPack12
  13: i32 CoinPerCrystal
}

struct Constant {
  /// Numbers are kept as text.
  1: string Value
}

struct CraftDesignTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, CraftDesign> Records (cs.indexer)
}

struct CraftDesign {
  1: i32 ID
  2: CraftDesignType Type
  3: i32 Product
  4: MaterialItem Material1
  5: MaterialItem Material2
  6: i32 CostCoin
}

struct CraftShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, CraftShop> Records (cs.indexer)
}

struct CraftShop {
  1: i32 ID
  2: string BGM
  3: i32 FieldPointLimit
  4: i16 LevLimit
  5: i32 Price
  6: i32 BundleNumber
  7: string Exterior
  8: GrSize Area
  9: Vector2f PivotOffset
}

struct Crop {
  1: i32 ID
  /// Growing time in minutes.
  2: i32 CoolTime
  3: i32 Crystal
  4: i16 FruitQty
}

struct Crystal {
  1: i32 CrystalQty
  2: string Name
}

/// A resident at one grade; residents of one group share GroupID.
struct Dweller {
  1: i32 ID
  2: i32 GroupID
  3: DwellerGradeType Grade
  4: i32 MissionID1
  5: i32 MissionID2
  6: i32 MissionID3
  7: i32 TicketID
  /// Stuff refs this resident takes as orders.
  8: list<i32> DwellerOrderStuff
  9: i32 DwellerOrderSlotCount
}

struct DwellerActionSlot {
  1: i32 ID
}

struct DwellerMission {
  1: i32 ID
  2: i32 EquipmentReward
  3: MaterialItem Box1
  4: MaterialItem Box2
  5: MaterialItem Box3
  6: MaterialItem Box4
  7: MaterialItem Box5
  8: MaterialItem Box6
}

struct DwellerOrder {
  1: i32 ID
}

struct DwellerOrderRewardTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, DwellerOrderReward> Records (cs.indexer)
}

struct DwellerOrderReward {
  1: i32 ID
  2: DwellerOrderRewardType RewardItemType
  3: i32 RewardItemId
  4: i16 Qty
  /// 1000, 1001, 1002 for the rewards of grade B, A, S residents.
  5: i32 RewardGroup
  6: i32 SortingOrder
}

struct EmotionTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Emotion> Records (cs.indexer)
}

struct Emotion {
  1: i32 Index
}

struct EquipmentTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Equipment> Records (cs.indexer)
}

struct Equipment {
  1: i32 ID
  2: Socket Socket
  3: EquipmentGrade Grade
  4: i32 BundleNumber
  5: string Name
  6: i16 LevLimit
  /// Socket bits hidden while this is worn.
  7: i32 ClearParts
  8: i32 DecoOrder
  9: bool Collect
  10: i32 BeautyShop
  11: i32 MagicShop
  12: Gender Gender
  13: i32 DisplayShopHeart
  14: i32 DisplayShopCrystal
}

struct EventQuestTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, EventQuest> Records (cs.indexer)
}

struct EventQuest {
  1: EventQuestActionType Action1
  2: i32 Action1Param1
  3: i32 Action1Param2
  4: EventQuestActionType Action2
  5: i32 Action2Param1
  6: i32 Action2Param2
  7: i16 Coin
  8: i16 Crystal
  9: i16 Exp
  10: i32 Fame
  11: i16 Heart
  12: i32 OpenNpcID
  13: list<RewardItem> FurnitureReward
  14: list<RewardItem> EquipmentReward
  15: list<RewardItem> StuffReward
  16: list<RewardItem> ArtifactReward
  17: list<RewardItem> TicketReward
}

struct FacilityTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Facility> Records (cs.indexer)
}

struct Facility {
  1: i32 ID
  2: GrSize Area
  3: Vector2f PivotOffset
  4: i32 BundleNumber
  5: string Exterior
  6: i16 LevLimit
  7: i32 PriceCoin
  8: i32 PriceCrystal
  9: i32 PriceHeart
  10: MaterialItem Material1
  11: MaterialItem Material2
  12: MaterialItem Material3
  /// The town's field points that its completion adds (the stand-in server's data).
  13: i32 FieldPoint
}

struct FactoryTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Factory> Records (cs.indexer)
}

struct Factory {
  1: i32 ID
  2: FactoryType Type
  3: i32 BundleNumber
  4: string Name
  5: i32 FieldPointLimit1
  6: i32 FieldPointLimit2
  7: GrSize Area
  8: Vector2f PivotOffset
}

struct FactoryRecipeTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FactoryRecipe> Records (cs.indexer)
}

struct FactoryRecipe {
  1: i32 ID
  2: FactoryType Type
  3: i16 LevLimit
  4: MaterialItem Material1
  5: MaterialItem Material2
  6: MaterialItem Material3
  /// In seconds.
  7: i32 ProcessTime
  8: i32 Quantity
}

struct FameTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Fame> Records (cs.indexer)
}

struct Fame {
  1: i32 ID
  2: i32 Bundle
  3: string Statue
  4: string FameIcon
  /// A number kept as text.
  5: string IconCount
  6: list<RewardItem> RewardTicket
}

struct FamePaymentBonusTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FamePaymentBonus> Records (cs.indexer)
}

struct FamePaymentBonus {
  1: i32 Fame
  2: i32 Percent
}

struct FAQTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FAQ> Records (cs.indexer)
}

struct FAQ {
  1: i32 GroupID
  2: i32 Level
  3: string Image
  4: i32 Width
  5: i32 Height
}

struct FarmTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Farm> Records (cs.indexer)
}

struct Farm {
  1: i32 ID
  2: i32 BundleNumber
  3: string Exterior
  4: i32 Price
  5: GrSize Area
  6: Vector2f PivotOffset
}

struct FieldSlotTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FieldSlot> Records (cs.indexer)
}

struct FieldSlot {
  1: FieldSlotType Type
}

struct FishTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Fish> Records (cs.indexer)
}

struct Fish {
  1: i32 ID
  2: string Name
  3: FishHabitat Habitat
  4: i32 FishRarity
  5: i32 FishingFloatIcon1
  6: i32 FishingFloatIcon2
  7: i32 FishingFloatIcon3
}

struct FishGradeTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FishGrade> Records (cs.indexer)
}

struct FishGrade {
  1: i32 FishID
  2: i16 Grade
  /// Coins per minute.
  3: double CoinPerTime
  4: i32 CrystalReward
}

struct FishingFloatTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FishingFloat> Records (cs.indexer)
}

struct FishingFloat {
  1: i32 Grade
}

struct FurnitureTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Furniture> Records (cs.indexer)
}

/// Area.Z is the height of the piece.
struct Furniture {
  1: i32 ID
  2: FurnitureType Type
  3: FurnitureFillterType Fillter
  4: DecoPlaceType Placement
  5: GrPos3 Area
  6: Vector2f PivotOffset
  7: i32 BundleNumber
  8: string Name
  9: i16 LevLimit
  10: i32 DecoOrder
  11: bool Collect
}

struct FurnitureCollectionTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FurnitureCollection> Records (cs.indexer)
}

struct FurnitureCollection {
  1: i32 ID
  2: i32 Item1
  3: i32 Item2
  4: i32 Item3
  5: i32 Item4
  6: i32 Item5
  7: i32 Item6
  8: i32 Item7
  9: i32 Item8
  10: i32 Item9
  11: i32 Item10
  12: i32 Item11
  13: i32 Item12
}

struct GachaCostTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, GachaCost> Records (cs.indexer)
}

struct GachaCost {
  1: i32 TicketCount
}

struct GachaPeriodTicketShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, GachaPeriodTicketShop> Records (cs.indexer)
}

struct GachaPeriodTicketShop {
  1: i32 GachaPeriodTicketShopID
  2: RewardItem Ticket
  /// Minutes between two turns.
  3: i32 CoolTime
  4: i32 TurnQty
  5: i16 EventCategory
  6: i16 EventSort
}

struct HairColorTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, HairColor> Records (cs.indexer)
}

struct HairColor {
  1: i32 ID
  2: bool AvatarMaker
  3: bool PureHue
  4: i32 HueGroup
  5: i32 HueSortKey
  6: i32 SortKey
  7: i32 GUIColor
  8: i32 ColorR
  9: i32 ColorG
  10: i32 ColorB
  11: i32 RimColor
  12: double RimPower
  13: i32 PriceHeart
  14: i32 PriceCrystal
}

struct HouseTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, House> Records (cs.indexer)
}

struct House {
  1: i32 ID
  2: i32 Grade
  3: i16 LevLimit
  4: i32 BundleNumber
  5: string Name
  6: string InteriorName
  7: i32 BundleNumberInterior
  8: MaterialItem Material1
  9: MaterialItem Material2
  10: MaterialItem Material3
  11: GrSize Area
  12: Vector2f PivotOffset
}

struct LaboratoryTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Laboratory> Records (cs.indexer)
}

struct Laboratory {
  1: i32 ID
  2: i32 FieldPointLimit
  3: i16 LevLimit
  4: i32 Price
  5: i32 BundleNumber
  6: string Exterior
  7: GrSize Area
  8: Vector2f PivotOffset
}

struct LivestockTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Livestock> Records (cs.indexer)
}

struct Livestock {
  1: i32 ID
  2: RanchType Type
  3: string Name
  4: i16 LevLimit
  5: RewardItem Product
  /// Minutes from feeding to the product (the stand-in server's data).
  6: i32 CoolTime
  /// The barn stuff that a feeding takes (the stand-in server's data).
  7: RewardItem Feed
}

struct LocalPushTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, LocalPush> Records (cs.indexer)
}

struct LocalPush {
  1: i32 ID
  2: string Name
}

namespace csharp QuavaRix.Blueprint.L10N

struct AchievementTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Achievement> Records (cs.indexer)
}

struct Achievement {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string Title
  3: string Desc
}

struct AquariumTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Aquarium> Records (cs.indexer)
}

struct Aquarium {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Desc
}

struct ArtifactTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Artifact> Records (cs.indexer)
}

struct Artifact {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Desc
}

struct BeautyShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, BeautyShop> Records (cs.indexer)
}

struct BeautyShop {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Desc
}

struct BingoMissionTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, BingoMission> Records (cs.indexer)
}

struct BingoMission {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct ChanceShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ChanceShop> Records (cs.indexer)
}

struct ChanceShop {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string Title
  3: string Desc
  4: string ImageUrl
}

struct ChatChannelTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ChatChannel> Records (cs.indexer)
}

struct ChatChannel {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ChannelName
}

struct CraftShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, CraftShop> Records (cs.indexer)
}

struct CraftShop {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct CropTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Crop> Records (cs.indexer)
}

struct Crop {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct EquipmentTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Equipment> Records (cs.indexer)
}

struct Equipment {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

/// Keyed by the EventQuest ref.
struct EventQuestStringTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, EventQuestString> Records (cs.indexer)
}

/// The talk texts of an event quest: on opening, and for each of its two actions while running and on closing.
struct EventQuestString {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string Open
  3: string Action1
  4: string Action1Close
  5: string Action2
  6: string Action2Close
}

struct FacilityTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Facility> Records (cs.indexer)
}

struct FactoryTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Factory> Records (cs.indexer)
}

struct FameTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Fame> Records (cs.indexer)
}

struct FAQTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FAQ> Records (cs.indexer)
}

struct FarmTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Farm> Records (cs.indexer)
}

struct FishTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Fish> Records (cs.indexer)
}

struct FurnitureTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Furniture> Records (cs.indexer)
}

struct FurnitureCollectionTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, FurnitureCollection> Records (cs.indexer)
}

/// Keyed by GachaPeriodTicketShopID.
struct GachaPeriodTicketShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, GachaPeriodTicketShop> Records (cs.indexer)
}

struct HouseTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, House> Records (cs.indexer)
}

struct House {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Description
}

struct LaboratoryTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Laboratory> Records (cs.indexer)
}

struct Laboratory {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct LivestockTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Livestock> Records (cs.indexer)
}

struct Livestock {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}
