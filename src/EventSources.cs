/// <summary>
/// What caused a change that the event log reports (EventLogManager.OnMoneyChanged and its kin),
/// e.g. crystals spent to finish a crop at once.
/// </summary>
public enum EventSources
{
	None,
	AquariumCompleteNow,
	CoinBuyNow,
	DwellerTicketExchange,
	EventQuestClose,
	EventQuestRemove,
	FacilityTimeSkip,
	FactoryProductFinishNow,
	FarmCropFinishNow,
	FishingGradeRewardCollect,
	LaboratoryCompleteNow,
	LetterPaperAddNow,
	LivestockProductFinishNow,
	MarketReviewRewardCollect,
	PondFishingTokenAddNow,
	RaftOpenNow,
	RandomBoxCoolTimeSkip,
	RoadShopAdvertCoolTimeSkip,
	SlotBuildingCompleteNow,
	TimeOrderAdd,
	TreeFruitBearNow,
}
