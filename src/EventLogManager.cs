/*
 * Keeps three pieces of in-memory state: the scene data attached to every line, the set of
 * first-time steps already logged, and the last sequence id handed out. None of it is saved, so
 * all three start over with a new instance. Every On... method and the few named ones forward to
 * the private Log. Log builds "[EventLog] Name", adds each detail after a space, then each scene
 * entry as key=value, and writes the line once. The logged name is the method's name without its
 * On prefix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The analytics log. What the game reports (first-time steps, scene data, and one On... call per
/// kind of player action with its details) is written as one line through Debug.Log, with the
/// scene data set so far; no analytics service is called. Each first-time step is logged once.
/// </summary>
public class EventLogManager : ManagerBase<EventLogManager>
{
	/// <summary>
	/// Holds one value per key, and a later SetSceneData call replaces it. Nothing removes entries,
	/// so a key once set rides on every later line.
	/// </summary>
	private readonly Dictionary<EventKeys, string> sceneData = new Dictionary<EventKeys, string>();
	/// <summary>
	/// Uses the default ordinal, case-sensitive string comparison, so "Entry_meta_start" and
	/// "entry_meta_start" count as two steps.
	/// </summary>
	private readonly HashSet<string> firstTimeSteps = new HashSet<string>();
	/// <summary>
	/// Starts at 0 and only grows.
	/// </summary>
	private long lastSeqID;

	/// <summary>
	/// A step of the first session, e.g. "entry_meta_start"; a step already logged is skipped.
	/// </summary>
	public void FirstTimeExperience(string step)
	{
		// HashSet.Add returns false for a step already present, and that is what skips the repeat.
		if (firstTimeSteps.Add(step))
		{
			Log("FirstTimeExperience", step);
		}
	}

	/// <summary>
	/// Context that goes with every later line, e.g. the town being played.
	/// </summary>
	public void SetSceneData(EventKeys key, string value)
	{
		// The indexer adds or overwrites, so setting the same key twice never throws. A null value
		// prints as "key=" with nothing after it.
		sceneData[key] = value;
	}

	/// <summary>
	/// Logs the scene data as it stands.
	/// </summary>
	public void SnapshotLog()
	{
		// No details are passed, so the line is "[EventLog] Snapshot" plus the scene entries, or
		// just that when none are set.
		Log("Snapshot");
	}

	/// <summary>
	/// A new id that ties together the lines of one sequence, e.g. an ad shown and its reward.
	/// </summary>
	public long NewSeqID()
	{
		// Pre-increment: the first call returns 1, the next 2, and 0 is never returned.
		return ++lastSeqID;
	}

	public void OnPacketWarning(string returnMSG, string debugHint)
	{
		// The hint follows the message: ("timeout", "login") gives "[EventLog] PacketWarning
		// timeout login".
		Log("PacketWarning", returnMSG, debugHint);
	}

	public void OnDotNetException(Exception e, string where)
	{
		// Only the exception's type name and message are kept; the stack trace and inner
		// exceptions do not reach the line.
		Log("DotNetException", where, e.GetType().Name, e.Message);
	}

	public void OnAchievementRewardCollect(params object[] details)
	{
		// Details print in call order through their own ToString: (12, "gold") gives "[EventLog]
		// AchievementRewardCollect 12 gold".
		Log("AchievementRewardCollect", details);
	}

	public void OnAdvertRewardCollect(params object[] details)
	{
		// Called with no arguments, details is an empty array and the line holds only the name and
		// the scene data.
		Log("AdvertRewardCollect", details);
	}

	public void OnAnimalCollect(params object[] details)
	{
		Log("AnimalCollect", details);
	}

	public void OnAquariumConstruct(params object[] details)
	{
		Log("AquariumConstruct", details);
	}

	public void OnAquariumFishAdd(params object[] details)
	{
		Log("AquariumFishAdd", details);
	}

	public void OnAquariumFishFeed(params object[] details)
	{
		Log("AquariumFishFeed", details);
	}

	public void OnAquariumFishRewardCollect(params object[] details)
	{
		Log("AquariumFishRewardCollect", details);
	}

	public void OnAquariumFishSell(params object[] details)
	{
		Log("AquariumFishSell", details);
	}

	public void OnArtifactItemBuy(params object[] details)
	{
		// An array passed alongside other arguments is a single detail and prints as its type
		// name, e.g. "System.Int32[]", not as its elements.
		Log("ArtifactItemBuy", details);
	}

	public void OnAttendanceBasicAttend(params object[] details)
	{
		Log("AttendanceBasicAttend", details);
	}

	public void OnAttendanceBasicExtraAttend(params object[] details)
	{
		Log("AttendanceBasicExtraAttend", details);
	}

	public void OnAttendanceComebackEventAttend(params object[] details)
	{
		Log("AttendanceComebackEventAttend", details);
	}

	public void OnAttendanceComebackEventReward(params object[] details)
	{
		Log("AttendanceComebackEventReward", details);
	}

	public void OnAttendanceEventAttend(params object[] details)
	{
		Log("AttendanceEventAttend", details);
	}

	public void OnAttendanceEventReward(params object[] details)
	{
		Log("AttendanceEventReward", details);
	}

	public void OnAvatarCreate(params object[] details)
	{
		// A lone object[] argument becomes the details array itself, so its elements are logged
		// one by one.
		Log("AvatarCreate", details);
	}

	public void OnAvatarNicknameChange(params object[] details)
	{
		// Spaces inside a detail are not escaped: a nickname "Big Ben" prints exactly like the two
		// details "Big" and "Ben".
		Log("AvatarNicknameChange", details);
	}

	public void OnBarnCapacityIncrease(params object[] details)
	{
		Log("BarnCapacityIncrease", details);
	}

	public void OnBarnItemBuyNow(params object[] details)
	{
		Log("BarnItemBuyNow", details);
	}

	public void OnBeautyShopConstruct(params object[] details)
	{
		Log("BeautyShopConstruct", details);
	}

	public void OnBillingCollect(params object[] details)
	{
		Log("BillingCollect", details);
	}

	public void OnBingoBoxCollect(params object[] details)
	{
		Log("BingoBoxCollect", details);
	}

	public void OnBingoLineCollect(params object[] details)
	{
		Log("BingoLineCollect", details);
	}

	public void OnBoardOrderItemCollect(params object[] details)
	{
		// With one scene entry whose value is "7", OnBoardOrderItemCollect(5) gives "[EventLog]
		// BoardOrderItemCollect 5 K=7", where K is the EventKeys member's name.
		Log("BoardOrderItemCollect", details);
	}

	public void OnBoardOrderItemSkipCoolTime(params object[] details)
	{
		Log("BoardOrderItemSkipCoolTime", details);
	}

	public void OnBoardOrderItemSupply(params object[] details)
	{
		Log("BoardOrderItemSupply", details);
	}

	public void OnBoatAdd(params object[] details)
	{
		Log("BoatAdd", details);
	}

	public void OnBoatBoxHelpClose(params object[] details)
	{
		Log("BoatBoxHelpClose", details);
	}

	public void OnBoatBoxNeedHelp(params object[] details)
	{
		Log("BoatBoxNeedHelp", details);
	}

	public void OnBoatBoxSupply(params object[] details)
	{
		Log("BoatBoxSupply", details);
	}

	public void OnBoatBoxSupplyHelp(params object[] details)
	{
		Log("BoatBoxSupplyHelp", details);
	}

	public void OnBoatRewardCollect(params object[] details)
	{
		// Nothing is checked or filtered: any number and kind of details is accepted and logged.
		Log("BoatRewardCollect", details);
	}

	public void OnBoatRewardCoolTimeSkip(params object[] details)
	{
		Log("BoatRewardCoolTimeSkip", details);
	}

	public void OnChanceShopBuy(params object[] details)
	{
		Log("ChanceShopBuy", details);
	}

	public void OnChanceShopOpen(params object[] details)
	{
		Log("ChanceShopOpen", details);
	}

	public void OnChatChannel(params object[] details)
	{
		Log("ChatChannel", details);
	}

	public void OnChatGroup(params object[] details)
	{
		// Each call formats and logs at once; nothing is batched or kept after Debug.Log returns.
		Log("ChatGroup", details);
	}

	public void OnChatMegaphone(params object[] details)
	{
		Log("ChatMegaphone", details);
	}

	public void OnChatOneToOne(params object[] details)
	{
		Log("ChatOneToOne", details);
	}

	public void OnChatSpecialMegaphone(params object[] details)
	{
		Log("ChatSpecialMegaphone", details);
	}

	public void OnClothCollectionRewardCollect(params object[] details)
	{
		Log("ClothCollectionRewardCollect", details);
	}

	public void OnCouponRewardCollect(params object[] details)
	{
		Log("CouponRewardCollect", details);
	}

	public void OnCraftShopCompleteNow(params object[] details)
	{
		Log("CraftShopCompleteNow", details);
	}

	public void OnCraftShopConstruct(params object[] details)
	{
		Log("CraftShopConstruct", details);
	}

	public void OnCraftShopItemBuy(params object[] details)
	{
		Log("CraftShopItemBuy", details);
	}

	public void OnDecoItemAdd(params object[] details)
	{
		Log("DecoItemAdd", details);
	}

	public void OnDecoItemRemove(params object[] details)
	{
		Log("DecoItemRemove", details);
	}

	public void OnDwellerAction(params object[] details)
	{
		Log("DwellerAction", details);
	}

	public void OnDwellerAdd(params object[] details)
	{
		Log("DwellerAdd", details);
	}

	public void OnDwellerMissionBoxSupply(params object[] details)
	{
		Log("DwellerMissionBoxSupply", details);
	}

	public void OnDwellerMissionClose(params object[] details)
	{
		Log("DwellerMissionClose", details);
	}

	public void OnDwellerOrderCollect(params object[] details)
	{
		Log("DwellerOrderCollect", details);
	}

	public void OnDwellerOrderSupply(params object[] details)
	{
		Log("DwellerOrderSupply", details);
	}

	public void OnDwellerOrderTimeSkip(params object[] details)
	{
		Log("DwellerOrderTimeSkip", details);
	}

	public void OnDwellerUpgrade(params object[] details)
	{
		Log("DwellerUpgrade", details);
	}

	public void OnEventQuestAccept(params object[] details)
	{
		Log("EventQuestAccept", details);
	}

	public void OnEventQuestClose(params object[] details)
	{
		Log("EventQuestClose", details);
	}

	public void OnEventQuestNpcOrderSupply(params object[] details)
	{
		Log("EventQuestNpcOrderSupply", details);
	}

	public void OnEventQuestRemoved(params object[] details)
	{
		Log("EventQuestRemoved", details);
	}

	public void OnEventQuestSync(params object[] details)
	{
		Log("EventQuestSync", details);
	}

	public void OnFacebookFriendRewardCollect(params object[] details)
	{
		Log("FacebookFriendRewardCollect", details);
	}

	public void OnFacilityAdd(params object[] details)
	{
		Log("FacilityAdd", details);
	}

	public void OnFacilityComplete(params object[] details)
	{
		Log("FacilityComplete", details);
	}

	public void OnFacilityMove(params object[] details)
	{
		Log("FacilityMove", details);
	}

	public void OnFactoryAdd(params object[] details)
	{
		Log("FactoryAdd", details);
	}

	public void OnFactoryCapacityUpgrade(params object[] details)
	{
		Log("FactoryCapacityUpgrade", details);
	}

	public void OnFactoryComplete(params object[] details)
	{
		Log("FactoryComplete", details);
	}

	public void OnFactoryCompleteNow(params object[] details)
	{
		Log("FactoryCompleteNow", details);
	}

	public void OnFactoryProductAdd(params object[] details)
	{
		Log("FactoryProductAdd", details);
	}

	public void OnFactoryProductCollect(params object[] details)
	{
		// Every repeated call is logged. Unlike FirstTimeExperience, these methods keep no record
		// of what was already sent.
		Log("FactoryProductCollect", details);
	}

	public void OnFactoryProductTimeSkip(params object[] details)
	{
		Log("FactoryProductTimeSkip", details);
	}

	public void OnFactoryRemove(params object[] details)
	{
		Log("FactoryRemove", details);
	}

	public void OnFameHallCommentAdd(params object[] details)
	{
		Log("FameHallCommentAdd", details);
	}

	public void OnFarmAdd(params object[] details)
	{
		Log("FarmAdd", details);
	}

	public void OnFarmCropAdd(params object[] details)
	{
		Log("FarmCropAdd", details);
	}

	public void OnFarmCropAddNow(params object[] details)
	{
		Log("FarmCropAddNow", details);
	}

	public void OnFarmCropCollect(params object[] details)
	{
		Log("FarmCropCollect", details);
	}

	public void OnFarmCropWater(params object[] details)
	{
		Log("FarmCropWater", details);
	}

	public void OnFarmRemove(params object[] details)
	{
		Log("FarmRemove", details);
	}

	public void OnFieldDecoAdd(params object[] details)
	{
		Log("FieldDecoAdd", details);
	}

	public void OnFieldDecoRemove(params object[] details)
	{
		Log("FieldDecoRemove", details);
	}

	public void OnFieldDecoRemoveAll(params object[] details)
	{
		Log("FieldDecoRemoveAll", details);
	}

	public void OnFieldDecoRemoveByRef(params object[] details)
	{
		Log("FieldDecoRemoveByRef", details);
	}

	public void OnFishBookItemRewardCollect(params object[] details)
	{
		Log("FishBookItemRewardCollect", details);
	}

	public void OnFishingFillet(params object[] details)
	{
		Log("FishingFillet", details);
	}

	public void OnFishingPlay(params object[] details)
	{
		Log("FishingPlay", details);
	}

	public void OnFriendAdd(params object[] details)
	{
		Log("FriendAdd", details);
	}

	public void OnFriendRemove(params object[] details)
	{
		Log("FriendRemove", details);
	}

	public void OnFurnitureCollectionReward(params object[] details)
	{
		Log("FurnitureCollectionReward", details);
	}

	public void OnGachaPick(params object[] details)
	{
		// A detail whose type does not override ToString prints as its full type name, so plain
		// values keep the line readable where data objects would not.
		Log("GachaPick", details);
	}

	public void OnGoalAchieveEventRewardCollect(params object[] details)
	{
		Log("GoalAchieveEventRewardCollect", details);
	}

	public void OnGoalItemEventBuy(params object[] details)
	{
		Log("GoalItemEventBuy", details);
	}

	public void OnGoalItemEventRewardCollect(params object[] details)
	{
		Log("GoalItemEventRewardCollect", details);
	}

	public void OnHouseConstruct(params object[] details)
	{
		Log("HouseConstruct", details);
	}

	public void OnLaboratoryConstruct(params object[] details)
	{
		Log("LaboratoryConstruct", details);
	}

	public void OnLetterAdd(params object[] details)
	{
		Log("LetterAdd", details);
	}

	public void OnLevelChanceShopBuy(params object[] details)
	{
		Log("LevelChanceShopBuy", details);
	}

	public void OnLevelChanged(params object[] details)
	{
		// (10, 11) logs "[EventLog] LevelChanged 10 11". A detail's position is its only label.
		Log("LevelChanged", details);
	}

	public void OnLivestockBuy(params object[] details)
	{
		Log("LivestockBuy", details);
	}

	public void OnLivestockFeed(params object[] details)
	{
		Log("LivestockFeed", details);
	}

	public void OnLivestockProductCollect(params object[] details)
	{
		Log("LivestockProductCollect", details);
	}

	public void OnMailRead(params object[] details)
	{
		Log("MailRead", details);
	}

	public void OnMainQuestAccept(params object[] details)
	{
		Log("MainQuestAccept", details);
	}

	public void OnMainQuestClose(params object[] details)
	{
		Log("MainQuestClose", details);
	}

	public void OnMainQuestFacilityAction(params object[] details)
	{
		Log("MainQuestFacilityAction", details);
	}

	public void OnMainQuestFixedNpcOrderSupply(params object[] details)
	{
		Log("MainQuestFixedNpcOrderSupply", details);
	}

	public void OnMainQuestNpcTalk(params object[] details)
	{
		Log("MainQuestNpcTalk", details);
	}

	public void OnMoneyAchieveEventRewardCollect(params object[] details)
	{
		Log("MoneyAchieveEventRewardCollect", details);
	}

	public void OnMoneyChanged(params object[] details)
	{
		// Numbers print through their own ToString under the current culture, so a float 1.5 may
		// read "1,5" on some devices.
		Log("MoneyChanged", details);
	}

	public void OnNpcTownRoadShopItemBuy(params object[] details)
	{
		Log("NpcTownRoadShopItemBuy", details);
	}

	public void OnOutfitBeautyReplace(params object[] details)
	{
		Log("OutfitBeautyReplace", details);
	}

	public void OnOutfitOriginReplace(params object[] details)
	{
		// OnOutfitOriginReplace(null) ends as "[EventLog] OutfitOriginReplace " with a trailing
		// space, because the single null detail appends nothing.
		Log("OutfitOriginReplace", details);
	}

	public void OnPackageAdd(params object[] details)
	{
		Log("PackageAdd", details);
	}

	public void OnPackageCollect(params object[] details)
	{
		Log("PackageCollect", details);
	}

	public void OnPackageRemove(params object[] details)
	{
		Log("PackageRemove", details);
	}

	public void OnPondFishingContestJoin(params object[] details)
	{
		Log("PondFishingContestJoin", details);
	}

	public void OnPondFishingContestOpen(params object[] details)
	{
		Log("PondFishingContestOpen", details);
	}

	public void OnPondFishingContestRewardCollect(params object[] details)
	{
		Log("PondFishingContestRewardCollect", details);
	}

	public void OnPondFishingPlay(params object[] details)
	{
		Log("PondFishingPlay", details);
	}

	public void OnPosyAdd(params object[] details)
	{
		Log("PosyAdd", details);
	}

	public void OnRaftBoxSupply(params object[] details)
	{
		Log("RaftBoxSupply", details);
	}

	public void OnRaftBoxSupplyHelp(params object[] details)
	{
		Log("RaftBoxSupplyHelp", details);
	}

	public void OnRaftClose(params object[] details)
	{
		Log("RaftClose", details);
	}

	public void OnRanchAdd(params object[] details)
	{
		Log("RanchAdd", details);
	}

	public void OnRanchComplete(params object[] details)
	{
		Log("RanchComplete", details);
	}

	public void OnRanchCompleteNow(params object[] details)
	{
		Log("RanchCompleteNow", details);
	}

	public void OnRanchRemove(params object[] details)
	{
		Log("RanchRemove", details);
	}

	public void OnRandomBoxOpen(params object[] details)
	{
		Log("RandomBoxOpen", details);
	}

	public void OnRandomBoxRewardCollect(params object[] details)
	{
		// An empty string detail adds only the separating space, the same as a null one.
		Log("RandomBoxRewardCollect", details);
	}

	public void OnRankingRewardCollect(params object[] details)
	{
		Log("RankingRewardCollect", details);
	}

	public void OnRoadShopCapacityIncrease(params object[] details)
	{
		Log("RoadShopCapacityIncrease", details);
	}

	public void OnRoadShopItemBuy(params object[] details)
	{
		Log("RoadShopItemBuy", details);
	}

	public void OnRoadShopItemIncomeCollect(params object[] details)
	{
		Log("RoadShopItemIncomeCollect", details);
	}

	public void OnRoadShopItemRemove(params object[] details)
	{
		Log("RoadShopItemRemove", details);
	}

	public void OnRoadShopItemSell(params object[] details)
	{
		Log("RoadShopItemSell", details);
	}

	public void OnRoadShopItemTradeBuy(params object[] details)
	{
		Log("RoadShopItemTradeBuy", details);
	}

	public void OnRoadShopItemTradeCollect(params object[] details)
	{
		Log("RoadShopItemTradeCollect", details);
	}

	public void OnRoadShopItemTradeRemove(params object[] details)
	{
		Log("RoadShopItemTradeRemove", details);
	}

	public void OnRoadShopItemTradeSell(params object[] details)
	{
		Log("RoadShopItemTradeSell", details);
	}

	public void OnRoadShopNoticeModify(params object[] details)
	{
		Log("RoadShopNoticeModify", details);
	}

	public void OnRoseTicketBuy(params object[] details)
	{
		Log("RoseTicketBuy", details);
	}

	public void OnRoseTicketSell(params object[] details)
	{
		Log("RoseTicketSell", details);
	}

	public void OnSaleItemPaymentCollect(params object[] details)
	{
		// An enum detail prints its member name, and a bool prints "True" or "False".
		Log("SaleItemPaymentCollect", details);
	}

	public void OnSeasonShopEventBuy(params object[] details)
	{
		Log("SeasonShopEventBuy", details);
	}

	public void OnShellfishCollect(params object[] details)
	{
		Log("ShellfishCollect", details);
	}

	public void OnShopConstruct(params object[] details)
	{
		Log("ShopConstruct", details);
	}

	public void OnShopItemBuy(params object[] details)
	{
		Log("ShopItemBuy", details);
	}

	public void OnShopItemRewardCollect(params object[] details)
	{
		Log("ShopItemRewardCollect", details);
	}

	public void OnShopItemUpdateNow(params object[] details)
	{
		Log("ShopItemUpdateNow", details);
	}

	public void OnSideQuestAccept(params object[] details)
	{
		Log("SideQuestAccept", details);
	}

	public void OnSideQuestClose(params object[] details)
	{
		Log("SideQuestClose", details);
	}

	public void OnSiloCapacityIncrease(params object[] details)
	{
		Log("SiloCapacityIncrease", details);
	}

	public void OnSiloItemBuyNow(params object[] details)
	{
		Log("SiloItemBuyNow", details);
	}

	public void OnSiteOpen(params object[] details)
	{
		Log("SiteOpen", details);
	}

	public void OnSkillLevelUpgrade(params object[] details)
	{
		Log("SkillLevelUpgrade", details);
	}

	public void OnSkillTicketBuy(params object[] details)
	{
		Log("SkillTicketBuy", details);
	}

	public void OnSlotBuildingConstruct(params object[] details)
	{
		Log("SlotBuildingConstruct", details);
	}

	public void OnSpecialItemEventBuy(params object[] details)
	{
		Log("SpecialItemEventBuy", details);
	}

	public void OnThemeShopBuy(params object[] details)
	{
		Log("ThemeShopBuy", details);
	}

	public void OnThemeShopExchange(params object[] details)
	{
		Log("ThemeShopExchange", details);
	}

	public void OnTicketChanged(params object[] details)
	{
		Log("TicketChanged", details);
	}

	public void OnTicketShopItemBuy(params object[] details)
	{
		Log("TicketShopItemBuy", details);
	}

	public void OnTimeOrderAdd(params object[] details)
	{
		Log("TimeOrderAdd", details);
	}

	public void OnTimeOrderClose(params object[] details)
	{
		// OnTimeOrderClose(new object[] { 1 }, 2) passes two details, and the first prints as
		// "System.Object[]".
		Log("TimeOrderClose", details);
	}

	public void OnTimeOrderRemoved(params object[] details)
	{
		Log("TimeOrderRemoved", details);
	}

	public void OnTimeOrderSupply(params object[] details)
	{
		Log("TimeOrderSupply", details);
	}

	public void OnTownVisit(params object[] details)
	{
		Log("TownVisit", details);
	}

	public void OnTutorialSave(params object[] details)
	{
		// A collection other than an array, such as a List, also prints only its type name.
		Log("TutorialSave", details);
	}

	public void OnSpecialtyMakerAdd(params object[] details)
	{
		Log("SpecialtyMakerAdd", details);
	}

	public void OnSpecialtyMakerCollect(params object[] details)
	{
		Log("SpecialtyMakerCollect", details);
	}

	public void OnSpecialtyMakerHand(params object[] details)
	{
		Log("SpecialtyMakerHand", details);
	}

	public void OnSpecialtyMakerHandCoolTimeSkip(params object[] details)
	{
		Log("SpecialtyMakerHandCoolTimeSkip", details);
	}

	public void OnSpecialtyMakerHanderConfirm(params object[] details)
	{
		// The event is logged as "SpecialtyMakerHanderConfirm", spelled exactly as here, and that
		// is the text to match when reading the logs.
		Log("SpecialtyMakerHanderConfirm", details);
	}

	public void OnSpecialtyMakerRemove(params object[] details)
	{
		Log("SpecialtyMakerRemove", details);
	}

	public void OnTreeAdd(params object[] details)
	{
		Log("TreeAdd", details);
	}

	/// <summary>
	/// Every On... method is only this forwarding call; a new event kind needs just such a method
	/// with its own name string.
	/// </summary>
	public void OnTreeFruitCollect(params object[] details)
	{
		Log("TreeFruitCollect", details);
	}

	private void Log(string eventName, params object[] details)
	{
		// One builder per event. The fixed prefix marks these lines among the rest of the Unity
		// log.
		StringBuilder line = new StringBuilder("[EventLog] ").Append(eventName);
		// A single null argument (OnOutfitOriginReplace(null)) comes as a null array.
		foreach (object detail in details ?? new object[] { null })
		{
			// Append(object) adds nothing for null, so a null detail leaves two adjacent spaces:
			// (1, null, 2) gives "X 1  2".
			line.Append(' ').Append(detail);
		}
		// Scene entries follow the dictionary's enumeration order, which Dictionary does not
		// promise to keep stable.
		foreach (KeyValuePair<EventKeys, string> data in sceneData)
		{
			line.Append(' ').Append(data.Key).Append('=').Append(data.Value);
		}
		// One ordinary Debug.Log entry per event, with the scene data included on the same line.
		Debug.Log(line.ToString());
	}
}
