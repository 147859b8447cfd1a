/*
 * Enumerations in the blueprint namespace that name grades, categories, action kinds and types
 * across game data. Every member carries an explicit number, so reordering or inserting members
 * does not shift the others, but changing a number changes what any stored integer means. Several
 * enums reuse the same member names with different numbers, so values must be converted between
 * them by name and never by casting. Socket is the only bit-flag enum here.
 */
using System;

namespace QuavaRix.Blueprint
{
	/// <summary>
	/// Shares its member names from Yes onward with FacialExpressions, but each value is seven
	/// lower here: Yes is 1 here and 8 there, and Follow is 31 here and 38 there.
	/// </summary>
	public enum EmotionState
	{
		Undefined = 0,
		Yes = 1,
		No = 2,
		Smile = 3,
		Joy = 4,
		Angry = 5,
		Sad = 6,
		Confuse = 7,
		Question = 8,
		Boring = 9,
		Pain = 10,
		Lonely = 11,
		Laugh = 12,
		Roll = 13,
		Kiss = 14,
		HandKiss = 15,
		Pretty = 16,
		Greet = 17,
		Bow = 18,
		Frustrate = 19,
		Shy = 20,
		Think = 21,
		Tease = 22,
		Scare = 23,
		Surprise = 24,
		Cough = 25,
		Applaud = 26,
		Apology = 27,
		Love = 28,
		Twinkle = 29,
		Serious = 30,
		Follow = 31
	}

	/// <summary>
	/// Values rise from C at 1 to S at 4, so numeric comparison orders grades C &lt; B &lt; A &lt;
	/// S; zero means Undefined.
	/// </summary>
	public enum EquipmentGrade
	{
		Undefined = 0,
		C = 1,
		B = 2,
		A = 3,
		S = 4
	}

	public enum EventQuestActionType
	{
		Undefined = 0,
		NpcOrderSupply = 1
	}

	public enum EventType
	{
		Undefined = 0,
		Attendance = 1,
		PaymentEvent = 2,
		WebLink = 3
	}

	/// <summary>
	/// Seven extra expressions take values 1 to 7, which pushes every member shared with
	/// EmotionState up by seven.
	/// </summary>
	public enum FacialExpressions
	{
		Undefined = 0,
		Doubt = 1,
		Exhausted = 2,
		RollingEyes = 3,
		Scorn = 4,
		Sleepy = 5,
		Upset = 6,
		Murmur = 7,
		Yes = 8,
		No = 9,
		Smile = 10,
		Joy = 11,
		Angry = 12,
		Sad = 13,
		Confuse = 14,
		Question = 15,
		Boring = 16,
		Pain = 17,
		Lonely = 18,
		Laugh = 19,
		Roll = 20,
		Kiss = 21,
		HandKiss = 22,
		Pretty = 23,
		Greet = 24,
		Bow = 25,
		Frustrate = 26,
		Shy = 27,
		Think = 28,
		Tease = 29,
		Scare = 30,
		Surprise = 31,
		Cough = 32,
		Applaud = 33,
		Apology = 34,
		Love = 35,
		Twinkle = 36,
		Serious = 37,
		Follow = 38
	}

	/// <summary>
	/// Has no Undefined member, so a default-initialised value reads as CanningMachine.
	/// </summary>
	public enum FactoryType
	{
		CanningMachine = 0,
		Dairy = 1,
		EspressoMachine = 2,
		FloatMaker = 3,
		FoodDryer = 4,
		ForageMixer = 5,
		Forge = 6,
		Frier = 7,
		GasStove = 8,
		Grill = 9,
		Grinder = 10,
		IcecreamMaker = 11,
		JamMaker = 12,
		Juicer = 13,
		PastaMaker = 14,
		Oven = 15,
		PierreWorkshop = 16,
		PizzaOven = 17,
		RoasterMachine = 18,
		Slicer = 19,
		Steamer = 20,
		SugarMill = 21,
		PastaKitchen = 22,
		PuzzleBlockMaker = 23
	}

	public enum FieldSlotType
	{
		Undefined = 0,
		WildTree = 1,
		WildRock = 2,
		WildFlower = 3,
		WildShellfish = 4,
		Site = 5,
		Building = 6,
		WildAnimal = 7,
		Lemur_unused = 8,
		BrandShop = 9
	}
	
	/// <summary>
	/// The zero default is River.
	/// </summary>
	public enum FishHabitat
	{
		River = 0,
		Sea = 1
	}

	/// <summary>
	/// A default-initialised value is AllDay.
	/// </summary>
	public enum FishTimeType
	{
		AllDay = 0,
		DayTime = 1,
		NightTime = 2,
		Event = 3
	}	

	public enum FurnitureType
	{
		None = 0,
		Furniture = 1,
		Linoleum = 2,
		Wallpaper = 3,
		Partition = 4
	}

	/// <summary>
	/// Repeats FurnitureType's values 0 to 4 under the same names and adds WallFurniture and
	/// Window. A FurnitureType cast to this enum keeps its meaning, but the reverse holds only for
	/// 0 to 4.
	/// </summary>
	public enum FurnitureFillterType
	{
		None = 0,
		Furniture = 1,
		Linoleum = 2,
		Wallpaper = 3,
		Partition = 4,
		WallFurniture = 5,
		Window = 6
	}

	/// <summary>
	/// Values 1 to 6 match RandomBoxSetType, except that Coin is called BoxCoin there. Ticket and
	/// Artifact swap numbers between the two enums (7 and 8), so a cast between them mislabels
	/// those two.
	/// </summary>
	public enum GachaItemType
	{
		None = 0,
		Coin = 1,
		Crystal = 2,
		Heart = 3,
		Stuff = 4,
		Equipment = 5,
		Furniture = 6,
		Ticket = 7,
		Artifact = 8
	}

	/// <summary>
	/// Both is 3, which equals Male | Female as bits, although the enum has no Flags attribute.
	/// </summary>
	public enum Gender
	{
		Undefined = 0,
		Male = 1,
		Female = 2,
		Both = 3
	}

	/// <summary>
	/// Shares action names with GoalItemEventAction but numbers them differently: this enum has the
	/// two rose actions and no LevelUp, so BoatClose is 5 here and 4 there.
	/// </summary>
	public enum GoalAchieveEventAction
	{
		BoardOrderItemSupply = 0,
		RaftCloseAllBoxClose = 1,
		GachaPick = 2,
		PinkRoseAdd = 3,
		RedRoseAdd = 4,
		BoatClose = 5,
		ThemeShopBuyTicket = 6,
		BingoLineCollect = 7,
		FarmCropCollect = 8,
		AnimalCollect = 9,
		FactoryProductCollect = 10
	}

	public enum GoalItemEventAction
	{
		LevelUp = 0,
		BoardOrderItemSupply = 1,
		RaftCloseAllBoxClose = 2,
		GachaPick = 3,
		BoatClose = 4,
		ThemeShopBuyTicket = 5,
		BingoLineCollect = 6,
		FarmCropCollect = 7,
		AnimalCollect = 8,
		FactoryProductCollect = 9
	}

	public enum GuideIconType
	{
		Unknown = 0,
		Npc = 1,
		Stuff = 2,
		Farm = 3,
		Factory = 4,
		Facility = 5,
		Livestock = 6,
		Ranch = 7
	}

	/// <summary>
	/// StorageFull is zero and therefore the default.
	/// </summary>
	public enum MailType
	{
		StorageFull = 0,
		Coupon = 1,
		PaymentFirstEvent = 2,
		PeriodItemEvent_unused = 3,
		SpecialtyMakerHanderReward = 4,
		FameReward_unused = 5
	}

	public enum MainQuestActionType
	{
		Undefined = 0,
		AquariumFishAdd = 1,
		WildAnimalKick = 2,
		FixedNpcOrderSupply = 3,
		NpcTalk = 4,
		BoardOrderComplete = 5,
		FactoryCompletePossess = 6,
		FactoryProductCollect = 7,
		FarmPossess = 8,
		FarmCropCollect = 9,
		FieldPointPossess = 10,
		RoadShopItemSell = 11,
		ShopPossess = 12,
		RanchCompletePossess = 13,
		LivestockPossess = 14,
		FriendPossess = 15,
		LivestockFeedPut = 16,
		FriendTownVisit = 17,
		TreeFruitCollect = 18,
		LivestockProductCollect = 19,
		RoadShopItemBuy = 20,
		RaftClose = 21,
		FriendRaftBoxSupply = 22,
		Fishing = 23,
		PondFishingJoin = 24,
		FarmCropWater = 25,
		LetterAdd = 26,
		WildShellfishCollect = 27,
		EquipmentBuy = 28,
		FurnitureBuy = 29,
		InteriorPointPossess = 30,
		WildTreeCollect = 31,
		WildFlowerCollect = 32,
		SpecialtyMakerHand = 33,
		BoatOrderSupplyDone = 34,
		FacilityAction = 35,
		FacilityCompletePossess = 36,
		FacilityMove = 37,
		FactoryProductAdd = 38,
		FarmCropAdd = 39,
		TreeFruitWater_unused = 40
	}

	/// <summary>
	/// Equals is zero and therefore the default operation.
	/// </summary>
	public enum MatchOperation
	{
		Equals = 0,
		Contains = 1,
		StartsWith = 2,
		Greater = 3,
		GreaterOrEquals = 4,
		Less = 5,
		LessOrEquals = 6
	}

	public enum MatchTarget
	{
		None = 0,
		OperatingSystem = 1,
		DeviceModel = 2,
		GraphicDeviceName = 3,
		GraphicShaderLevel = 4
	}

	/// <summary>
	/// The only member is CrystalConsume at zero, so a default value already means that action.
	/// </summary>
	public enum MoneyAchieveEventAction
	{
		CrystalConsume = 0
	}

	public enum PermitActionType
	{
		Undefined = 0,
		TownTrip = 1,
		RoadShop = 2,
		BoardOrder = 3,
		Fishing = 4,
		Roulette = 5,
		Bingo = 6,
		PondFishing = 7,
		Bridge = 8,
		RailroadCrossing = 9,
		DwellerInvitation = 10,
		Gacha = 11,
		HouseEnter = 12,
		AdLetter = 13,
		AdRoadShop = 14,
		AdBoardOrder = 15,
		Chat = 16,
		BoatOrder = 17,
		TimeOrder = 18,
		RoadShopAdvertPaper = 19,
		LuckyShop = 20,
		FacilityTab = 21,
		SpecialBuildingTab = 22,
		FieldPropTab = 23,
		ClothCollection = 24,
		FurnitureCollection = 25,
		ContentsCollection = 26,
		Rose = 27,
		Mail = 28,
		Ranking = 29,
		Lemur_unused = 30,
		WillowOrder_unused = 31
	}

	public enum PresetCategory
	{
		Unknown = 0,
		Preset = 1,
		Tutorial = 2
	}

	public enum PresetType
	{
		Unknown = 0,
		House = 1,
		WareHouse = 2,
		Farm = 3,
		Factory = 4,
		Ranch = 5,
		FieldDeco = 6,
		Shop = 7,
		SlotBuilding = 8,
		BeautyShop = 9
	}

	/// <summary>
	/// Has no Undefined member; Egg is the zero default.
	/// </summary>
	public enum RanchType
	{
		Egg = 0,
		Milk = 1,
		Pork = 2
	}

	public enum PushStringType
	{
		Undefined = 0,
		LetterAdd = 1,
		RoadShopBuy = 2,
		FriendAdd = 3,
		RaftHelp = 4,
		EquipmentShopItemBuy = 5,
		FurnitureShopItemBuy = 6,
		PackageAdd = 7,
		PosyAdd = 8,
		SpecialtyMakerHand = 9,
		BoatHelp = 10
	}

	public enum QuestShortCutType
	{
		Undefined = 0,
		NPC = 1,
		Factory = 2,
		UI_Factory = 3,
		UI_Social = 4,
		Site = 5,
		Tree = 6,
		UI_Tree = 7,
		Pond = 8,
		WildObject = 9,
		UI_Popup_Find = 10,
		Farm = 11,
		Crop = 12,
		Animal = 13,
		Ranch = 14,
		UI_Ranch = 15,
		Livestock = 16,
		UI_Livestock = 17,
		FurnitureShop = 18,
		BoardOrder = 19,
		RoadShop = 20,
		Fishing = 21,
		Raft = 22,
		House = 23,
		UI_SocialHelp = 24,
		BoatOrder = 25,
		UI_Artifact = 26,
		BuildFacility = 27,
		UseFacility = 28,
		Facility = 29,
		UI_Facility = 30,
		MoveFacility = 31,
		RoadShop_PostBox = 32,
		EquipmentShop = 33,
		BeautyShop = 34,
		Stuff = 35,
		UI_Farm = 36
	}

	public enum RandomBoxGrade
	{
		Unknown = 0,
		B = 1
	}

	public enum RandomBoxSetType
	{
		Unknown = 0,
		BoxCoin = 1,
		Crystal = 2,
		Heart = 3,
		Stuff = 4,
		Equipment = 5,
		Furniture = 6,
		Artifact = 7,
		Ticket = 8,
		BoxExp = 9
	}

	public enum RankingCategory
	{
		Undefined = 0,
		TownVisitor = 1,
		RaftPoint = 2,
		PondFishing = 3,
		BoardOrderSupply = 4
	}

	/// <summary>
	/// All is zero and therefore the default period.
	/// </summary>
	public enum RankingPeriod
	{
		All = 0,
		Daily = 1
	}

	public enum RoseShopExchangeType
	{
		Unknown = 0,
		CrystalToTicket = 1,
		TicketToCrystal = 2
	}

	/// <summary>
	/// PinkRoseGift is the zero default.
	/// </summary>
	public enum RoseType
	{
		PinkRoseGift = 0,
		RedRoseGift = 1
	}

	public enum SaleItemCategory
	{
		None = 0,
		ChanceShop = 1,
		GoalItemEvent = 2,
		LevelChanceShop = 3,
		Money_unused = 4,
		SpecialItemEventSlot = 5,
		Crystal = 6,
		Coin = 7,
		GachaPeriodTicketShop = 8,
		Brand = 9
	}

	/// <summary>
	/// EquipmentShop is the zero default.
	/// </summary>
	public enum ShopType
	{
		EquipmentShop = 0,
		FurnitureShop = 1
	}

	/// <summary>
	/// Reuses MainQuestActionType names with its own numbers; for example, FactoryCompletePossess
	/// is 6 there and 1 here.
	/// </summary>
	public enum SideQuestActionType
	{
		Undefined = 0,
		FactoryCompletePossess = 1,
		RanchCompletePossess = 2,
		BoatOrderSupplyDone = 3,
		FacilityCompletePossess = 4,
		LivestockPossess = 5
	}

	/// <summary>
	/// Has no Undefined member; Farm is the zero default.
	/// </summary>
	public enum SkillType
	{
		Farm = 0,
		Factory = 1,
		Ranch = 2,
		Tree = 3
	}

	public enum SlotBuildingType
	{
		Undefined = 0,
		Dock = 1
	}

	/// <summary>
	/// Each slot is a distinct power of two from 1 to 64, so slots combine with bitwise OR and are
	/// tested with AND. For example, Hair | Face is 3, and 3 &amp; Body is 0. Undefined at zero is
	/// the empty set.
	/// </summary>
	[Flags]
	public enum Socket
	{
		Undefined = 0,
		Hair = 1,
		Face = 2,
		Body = 4,
		HeadAcc = 8,
		BodyAcc = 16,
		RightHand = 32,
		LeftHand = 64
	}

	public enum SpecialItemEventType
	{
		Basic = 0,
		Luxury = 1
	}

	public enum SpecialtyAssemblyType
	{
		None = 0,
		Complete = 1,
		Piece = 2
	}

	public enum StuffRare
	{
		Undefined = 0,
		ExpandRare = 1,
		ToolRare = 2,
		AnimalRare = 3
	}

	public enum StuffType
	{
		Undefined = 0,
		Barn = 1,
		Silo = 2
	}

	public enum SurveyType
	{
		None = 0,
		Survey = 1,
		Feedback = 2
	}

	public enum ThemeShopItemType
	{
		Undefined = 0,
		Artifact = 1,
		Specialty = 2,
		Ticket = 3
	}

	/// <summary>
	/// Runs from B at 1 to SS at 4 with no C grade, so the same letter has different numbers here
	/// than in EquipmentGrade: A is 3 there and 2 here.
	/// </summary>
	public enum TicketGrade
	{
		Undefined = 0,
		B = 1,
		A = 2,
		S = 3,
		SS = 4
	}

	/// <summary>
	/// Overlaps TicketType in names but not in numbers; for example, Dweller is 2 here and 1 there.
	/// </summary>
	public enum TicketShopType
	{
		Undefined = 0,
		Season_unused = 1,
		Dweller = 2,
		Megaphone = 3,
		Gacha = 4,
		Lightning = 5,
		PondFishingAuto = 6,
		ThemeShop = 7,
		PackageStamp = 8,
		WillowOrder_unused = 9
	}

	public enum TicketType
	{
		Undefined = 0,
		Dweller = 1,
		Megaphone = 2,
		Gacha = 3,
		RandomBox = 4,
		Event = 5,
		PackageStamp = 6,
		PuzzleCoupon = 7,
		ThemeShop = 8,
		Lightning = 9,
		PondFishingAuto = 10,
		Rose = 11,
		Gem = 12,
		Skill = 13,
		DwellerCard = 14,
		Social = 15,
		CraftDesign_A = 16,
		CraftDesign_F = 17,
		CraftDesign_E = 18,
		WillowOrder_unused = 19,
		Brand =20
	}

	/// <summary>
	/// Four base weathers take 0 to 3, followed by Day and Night pairs. For base value w, the Day
	/// variant is 4 + 2w and the Night variant is 5 + 2w; for example, Rainy at 1 gives RainyDay 6
	/// and RainyNight 7.
	/// </summary>
	public enum TownWeatherType
	{
		Clear = 0,
		Rainy = 1,
		Snowy = 2,
		Sakura = 3,
		ClearDay = 4,
		ClearNight = 5,
		RainyDay = 6,
		RainyNight = 7,
		SnowyDay = 8,
		SnowyNight = 9,
		SakuraDay = 10,
		SakuraNight = 11
	}
}
