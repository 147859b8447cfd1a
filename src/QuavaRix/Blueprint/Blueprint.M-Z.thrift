// Blueprint (design table) types M..Z: tables XTable keyed by ref, their records X, the Tables
// struct that holds every table, and the localized (L10N) records and tables of the M..Z records.
namespace csharp QuavaRix.Blueprint

struct MailTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Mail> Records (cs.indexer)
}

struct Mail {
  1: i32 ID
}

struct MainQuestTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, MainQuest> Records (cs.indexer)
}

struct MainQuest {
  1: i32 ID
  2: i32 OpenNpcID
  3: MainQuestActionType Action1
  4: i32 Action1Param1
  5: i32 Action1Param2
  6: MainQuestActionType Action2
  7: i32 Action2Param1
  8: i32 Action2Param2
  9: MainQuestActionType Action3
  10: i32 Action3Param1
  11: i32 Action3Param2
  12: i16 Coin
  13: i16 Crystal
  14: i16 Exp
  15: i16 Heart
  16: i32 Fame
  17: list<RewardItem> FurnitureReward
  18: list<RewardItem> EquipmentReward
  19: list<RewardItem> StuffReward
  20: list<RewardItem> ArtifactReward
  21: list<RewardItem> TicketReward
  /// Movie played when the quest's reward is closed; empty for none.
  22: string MovieName
  /// Movie that places the quest's NPCs, played whenever the main quest is filled.
  23: string NpcSetting
}

struct NpcTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Npc> Records (cs.indexer)
}

struct Npc {
  1: i32 ID
  /// Icon and resource name.
  2: string Name
  3: Gender Gender
  4: i32 HairColorID
  5: i32 SkinColorID
  6: i32 Hair
  7: i32 Face
  8: i32 Body
  9: i32 HeadAcc
  10: i32 BodyAcc
  11: i32 RightHand
  12: i32 LeftHand
  /// Shop the NPC works in; 0 for none.
  13: i32 BuildingID
  /// ID of the agent state the NPC starts in.
  14: string DefaultAgentState
}

struct PaymentTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Payment> Records (cs.indexer)
}

struct Payment {
  1: i32 ID
  2: string GoogleProductCode
  3: string AppleProductCode
  4: double AdbrixPrice
}

/// Keyed by the quest action's name (the ToString of MainQuestActionType and kin).
struct QuestShortCutTable (cs.base = "TBase, TAbstractBase") {
  1: map<string, QuestShortCut> Records (cs.indexer)
}

struct QuestShortCut {
  1: string ID
  2: GuideIconType IconType
  3: string IconName
  4: QuestShortCutType ShortCut1
  5: QuestShortCutType ShortCut2
  6: QuestShortCutType ShortCut3
  /// Shown when none of the shortcuts applies; empty for none.
  7: string AlertMessage
}

struct RaftOrderLevelTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, RaftOrderLevel> Records (cs.indexer)
}

struct RaftOrderLevel {
  1: i32 ID
  2: i16 Lv
}

struct RanchTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Ranch> Records (cs.indexer)
}

struct Ranch {
  1: i32 ID
  2: RanchType Type
  3: i32 BundleNumber
  4: string Exterior
  5: GrSize Area
  6: Vector2f PivotOffset
  7: i32 MaxLivestockQty
}

struct RandomBoxTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, RandomBox> Records (cs.indexer)
}

struct RandomBox {
  1: i32 ID
  /// The ticket that is this box.
  2: i32 TicketID
  3: i32 CoolTime
}

struct RoseTicketShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, RoseTicketShop> Records (cs.indexer)
}

/// A row of the rose ticket market (RoseTicketBuyReq's RoseTicketShopRef): Ticket bought for
/// Crystal (CrystalToTicket), or sold for it (TicketToCrystal).
struct RoseTicketShop {
  1: i32 ID
  2: RoseShopExchangeType ExchangeType
  3: RewardItem Ticket
  4: i32 Crystal
}

struct SaleItemTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, SaleItem> Records (cs.indexer)
}

struct SaleItem {
  1: i32 ID
  2: SaleItemCategory Category
  /// Payment ref for a paid item; 0 when the item costs coin, heart, crystal or a ticket.
  3: i32 Payment
  4: i32 CostCoin
  5: i32 CostHeart
  6: i32 CostCrystal
  7: RewardItem CostTicket
}

struct ShellfishTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Shellfish> Records (cs.indexer)
}

struct Shellfish {
  1: i32 ID
  2: string Name
  3: i32 BundleNumber
  /// The Stuff given when it is collected.
  4: i32 Reward
}

struct ShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Shop> Records (cs.indexer)
}

struct Shop {
  1: i32 ID
  2: ShopType ShopType
  3: i32 Grade
  4: i16 LevLimit
  /// Main quest ref that must be passed before the upgrade to this grade.
  5: i32 QuestLimit
  6: i32 Price
  7: MaterialItem Material1
  8: MaterialItem Material2
  9: MaterialItem Material3
  10: i32 StandCount
  11: i32 BundleNumber
  12: string Exterior
  13: bool Dummy
  14: GrSize Area
  15: Vector2f PivotOffset
}

struct SideQuestTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, SideQuest> Records (cs.indexer)
}

struct SideQuest {
  1: i32 ID
  2: i32 OpenNpcID
  3: SideQuestActionType Action1
  4: i32 Action1Param1
  5: i32 Action1Param2
  6: i16 Coin
  7: i16 Crystal
  8: i16 Exp
  9: i16 Heart
  10: i32 Fame
  11: list<RewardItem> FurnitureReward
  12: list<RewardItem> EquipmentReward
  13: list<RewardItem> StuffReward
  14: list<RewardItem> ArtifactReward
  15: list<RewardItem> TicketReward
}

struct SiteTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Site> Records (cs.indexer)
}

struct Site {
  1: i32 ID
  2: string Name
  3: i16 LevLimit
  /// The town's field points must be above this.
  4: i32 FieldPointLimit
  5: MaterialItem Material1
  6: MaterialItem Material2
  7: MaterialItem Material3
  8: GrSize Area
  9: Vector2f PivotOffset
}

struct SkillTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Skill> Records (cs.indexer)
}

struct Skill {
  1: i32 ID
  2: SkillType SkillType
  3: i32 SkillLevel
  /// Skill exp needed for the next level; 0 at the top level.
  4: i32 Exp
  5: i32 ExpBoostPml
  6: i32 CostCoin
  7: RewardItem CostTicket
}

struct SkinColorTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, SkinColor> Records (cs.indexer)
}

struct SkinColor {
  1: i32 ID
  /// Sold in the beauty shop and offered by the avatar maker.
  2: bool Shop
  3: i32 GUIColor
  4: i32 BaseColor
  5: i32 RimColor
  6: double RimPower
  7: i32 PriceHeart
  8: i32 PriceCrystal
}

struct SlotBuildingTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, SlotBuilding> Records (cs.indexer)
}

struct SlotBuilding {
  1: i32 ID
  2: SlotBuildingType Type
  3: i16 LevLimit
}

struct SpecialtyTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Specialty> Records (cs.indexer)
}

struct Specialty {
  1: i32 ID
  /// Grades of one specialty share a GroupID.
  2: i32 GroupID
  3: i32 Grade
  4: i16 LevLimit
  5: i32 PriceCoin
  6: i32 PriceCrystal
  7: i32 PriceHeart
  8: i32 BundleNumber
  9: string Exterior
  10: i32 FieldPoint
  11: MaterialItem Material1
  12: MaterialItem Material2
  13: MaterialItem Material3
  /// Minutes.
  14: i32 ProcessTime
  15: RewardItem Stuff
  16: RewardItem OwnerReward
  17: GrSize Area
  18: Vector2f PivotOffset
}

struct StuffTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Stuff> Records (cs.indexer)
}

struct Stuff {
  1: i32 ID
  /// Icon name.
  2: string Name
  3: StuffType Type
  4: StuffRare Rare
  5: i16 LevLimit
  6: i32 Price
  7: i32 NpcOrderCoin
  8: i32 NpcOrderExp
  9: i32 TimeOrderCoin
  10: i32 TimeOrderExp
  11: i32 RaftCoin
  12: i32 RaftExp
  13: i32 DwellerMissionExp
}

/// Keyed by the ToString of the action button's ID.
struct TargetActionTable (cs.base = "TBase, TAbstractBase") {
  1: map<string, TargetAction> Records (cs.indexer)
}

struct TargetAction {
  1: string ID
  /// Icon name.
  2: string Name
  /// Buttons are listed by descending priority.
  3: i32 Priority
}

struct ThemeShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ThemeShop> Records (cs.indexer)
}

struct ThemeShop {
  1: i32 ID
  2: string Name
  3: i16 LevLimit
  /// ThemeShopPick refs.
  4: i32 Pick1
  5: i32 Pick2
  /// Set on the client while the theme shop tutorial runs.
  6: bool Tutorial
}

struct ThemeShopExchangeTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ThemeShopExchange> Records (cs.indexer)
}

struct ThemeShopExchange {
  1: i32 ID
  /// ThemeShop ref.
  2: i32 ThemeShop
  3: ThemeShopItemType Type
  4: i32 ItemID
  5: i32 ItemQty
  6: i32 RewardItemID
}

struct ThemeShopPickTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ThemeShopPick> Records (cs.indexer)
}

struct ThemeShopPick {
  1: i32 ID
  2: i32 Group
  3: i32 CostTicketID
  4: i32 RewardQty
}

struct ThemeShopPickSetTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ThemeShopPickSet> Records (cs.indexer)
}

struct ThemeShopPickSet {
  1: i32 ID
  2: i32 Group
  3: ThemeShopItemType RewardType
  4: i32 RewardID
}

struct TicketTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Ticket> Records (cs.indexer)
}

struct Ticket {
  1: i32 ID
  /// Icon name.
  2: string Name
  3: TicketType Type
  4: i16 LevLimit
  /// Whether a dweller ticket can be exchanged.
  5: bool Exchange
}

struct TicketShopItemTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, TicketShopItem> Records (cs.indexer)
}

struct TicketShopItem {
  1: i32 ID
  2: TicketShopType ShopType
  3: RewardItem Ticket
  /// Ticket ref paid; 0 when the item is paid in crystal.
  4: i32 CostTicket
  5: i32 CostTicketQty
  6: i32 CostCrystal
}

struct TimeOrderTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, TimeOrder> Records (cs.indexer)
}

struct TimeOrder {
  1: i32 ID
  2: i32 NpcID
  /// Key of the order's L10N.TimeOrderString.
  3: i32 StringID
  4: i32 Fame
  5: list<RewardItem> EquipmentReward
  6: list<RewardItem> FurnitureReward
}

struct TreeTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Tree> Records (cs.indexer)
}

struct Tree {
  1: i32 ID
  2: string Name
  3: i32 BundleNumber
  4: i16 LevLimit
  5: i32 Price
  /// The Stuff the tree bears.
  6: i32 FruitID
  /// How many times the fruit can be collected.
  7: i32 Life
  /// Minutes from a pick to the next fruit (the stand-in server's data).
  8: i32 CoolTime
  /// Fruit a pick gives (the stand-in server's data).
  9: i32 FruitQty
}

struct TutorialTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Tutorial> Records (cs.indexer)
}

struct Tutorial {
  1: i32 ID
  2: list<RewardItem> Stuff
  3: list<RewardItem> Equipment
  4: list<RewardItem> Ticket
}

struct UserLevelTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, UserLevel> Records (cs.indexer)
}

/// Keyed by the level.
struct UserLevel {
  1: i32 ID
  /// Level points from the level before to this one.
  2: i32 Exp
}

struct WareHouseTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, WareHouse> Records (cs.indexer)
}

struct WareHouse {
  1: i32 ID
  /// Barn or Silo.
  2: StuffType Type
  3: i32 Grade
  4: i16 Capacity
  5: MaterialItem Material1
  6: MaterialItem Material2
  7: MaterialItem Material3
}

/// Every design table, one field per table; L10N holds the localized ones.
struct Tables {
  1: AchievementTable Achievement
  2: AdvertTable Advert
  3: AnimalTable Animal
  4: AquariumTable Aquarium
  5: ArtifactTable Artifact
  6: AvatarMakeItemTable AvatarMakeItem
  7: AvatarPreferenceTable AvatarPreference
  8: BeautyShopTable BeautyShop
  9: BingoMissionRewardTable BingoMissionReward
  10: BoatTable Boat
  11: ChanceShopTable ChanceShop
  12: ChatChannelTable ChatChannel
  13: ClothBagTable ClothBag
  14: ClothCollectionTable ClothCollection
  15: CoinTable Coin
  16: CoinPackTable CoinPack
  17: ConstantTable Constant
  18: CraftDesignTable CraftDesign
  19: CraftShopTable CraftShop
  20: CropTable Crop
  21: CrystalTable Crystal
  22: DwellerTable Dweller
  23: DwellerActionSlotTable DwellerActionSlot
  24: DwellerMissionTable DwellerMission
  25: DwellerOrderTable DwellerOrder
  26: DwellerOrderRewardTable DwellerOrderReward
  27: EmotionTable Emotion
  28: EquipmentTable Equipment
  29: EventQuestTable EventQuest
  30: FAQTable FAQ
  31: FacilityTable Facility
  32: FactoryTable Factory
  33: FactoryRecipeTable FactoryRecipe
  34: FameTable Fame
  35: FamePaymentBonusTable FamePaymentBonus
  36: FarmTable Farm
  37: FieldSlotTable FieldSlot
  38: FishTable Fish
  39: FishGradeTable FishGrade
  40: FishingFloatTable FishingFloat
  41: FurnitureTable Furniture
  42: FurnitureCollectionTable FurnitureCollection
  43: GachaCostTable GachaCost
  44: GachaPeriodTicketShopTable GachaPeriodTicketShop
  45: HairColorTable HairColor
  46: HouseTable House
  47: L10N.Tables L10N
  48: LaboratoryTable Laboratory
  49: LivestockTable Livestock
  50: LocalPushTable LocalPush
  51: MailTable Mail
  52: MainQuestTable MainQuest
  53: NpcTable Npc
  54: PaymentTable Payment
  55: QuestShortCutTable QuestShortCut
  56: RaftOrderLevelTable RaftOrderLevel
  57: RanchTable Ranch
  58: RandomBoxTable RandomBox
  59: SaleItemTable SaleItem
  60: ShellfishTable Shellfish
  61: ShopTable Shop
  62: SideQuestTable SideQuest
  63: SiteTable Site
  64: SkillTable Skill
  65: SkinColorTable SkinColor
  66: SlotBuildingTable SlotBuilding
  67: SpecialtyTable Specialty
  68: StuffTable Stuff
  69: TargetActionTable TargetAction
  70: ThemeShopTable ThemeShop
  71: ThemeShopExchangeTable ThemeShopExchange
  72: ThemeShopPickTable ThemeShopPick
  73: ThemeShopPickSetTable ThemeShopPickSet
  74: TicketTable Ticket
  75: TicketShopItemTable TicketShopItem
  76: TimeOrderTable TimeOrder
  77: TreeTable Tree
  78: TutorialTable Tutorial
  79: UserLevelTable UserLevel
  80: WareHouseTable WareHouse
  81: RoseTicketShopTable RoseTicketShop
  82: BoatOrderTable BoatOrder
  83: BoatOrderRewardTable BoatOrderReward
}

namespace csharp QuavaRix.Blueprint.L10N

/// The localized tables, keyed like the design tables they belong to.
struct Tables {
  1: AchievementTable Achievement
  2: AquariumTable Aquarium
  3: ArtifactTable Artifact
  4: BeautyShopTable BeautyShop
  5: BingoMissionTable BingoMission
  6: ChanceShopTable ChanceShop
  7: ChatChannelTable ChatChannel
  8: CropTable Crop
  9: EquipmentTable Equipment
  10: EventQuestStringTable EventQuestString
  11: FAQTable FAQ
  12: FacilityTable Facility
  13: FactoryTable Factory
  14: FameTable Fame
  15: FarmTable Farm
  16: FishTable Fish
  17: FurnitureTable Furniture
  18: FurnitureCollectionTable FurnitureCollection
  19: GachaPeriodTicketShopTable GachaPeriodTicketShop
  20: HouseTable House
  21: LaboratoryTable Laboratory
  22: LivestockTable Livestock
  23: MailTable Mail
  24: NpcTable Npc
  25: QuestGuideTable QuestGuide
  26: RanchTable Ranch
  27: ShellfishTable Shellfish
  28: ShopTable Shop
  29: SlotBuildingTable SlotBuilding
  30: SpecialtyTable Specialty
  31: StuffTable Stuff
  32: ThemeShopTable ThemeShop
  33: TicketTable Ticket
  34: TimeOrderTable TimeOrder
  35: TimeOrderStringTable TimeOrderString
  36: TreeTable Tree
  37: WareHouseTable WareHouse
  38: CraftShopTable CraftShop
}

struct MailTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Mail> Records (cs.indexer)
}

struct Mail {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string Title
}

struct NpcTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Npc> Records (cs.indexer)
}

struct Npc {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

/// Keyed by the quest ref.
struct QuestGuideTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, QuestGuide> Records (cs.indexer)
}

/// The quest's title and the guide text of its steps 1 to 3.
struct QuestGuide {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string Name
  3: string Desc
  4: string Desc2
  5: string Desc3
}

struct RanchTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Ranch> Records (cs.indexer)
}

struct Ranch {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct ShellfishTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Shellfish> Records (cs.indexer)
}

struct Shellfish {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct ShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Shop> Records (cs.indexer)
}

struct Shop {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Desc
}

struct SlotBuildingTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, SlotBuilding> Records (cs.indexer)
}

struct SlotBuilding {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct SpecialtyTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Specialty> Records (cs.indexer)
}

struct Specialty {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Desc
}

struct StuffTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Stuff> Records (cs.indexer)
}

struct Stuff {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct ThemeShopTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, ThemeShop> Records (cs.indexer)
}

struct ThemeShop {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Desc
}

struct TicketTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Ticket> Records (cs.indexer)
}

struct Ticket {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
  3: string Desc
}

struct TimeOrderTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, TimeOrder> Records (cs.indexer)
}

struct TimeOrder {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string Title
}

/// Keyed by TimeOrder.StringID.
struct TimeOrderStringTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, TimeOrderString> Records (cs.indexer)
}

/// What the order's NPC says: on opening, at each of the four actions, and on completing each.
struct TimeOrderString {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string Open
  3: string Action1
  4: string Action2
  5: string Action3
  6: string Action4
  7: string Complete1
  8: string Complete2
  9: string Complete3
  10: string Complete4
}

struct TreeTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, Tree> Records (cs.indexer)
}

struct Tree {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}

struct WareHouseTable (cs.base = "TBase, TAbstractBase") {
  1: map<i32, WareHouse> Records (cs.indexer)
}

struct WareHouse {
  1: i32 ID (cs.attribute = "ProtoPrimaryKey")
  2: string ExtName
}
