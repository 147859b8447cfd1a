/*
 * Holds the local player's avatar state as sent by the server and answers game queries about it.
 * SetMyData, SetMyAssetData, SetMyEventData and SetSkillData copy server objects into the
 * properties and swap some null lists for empty ones. The other methods read those properties
 * against NetworkManager's current time and the BlueprintStorage tables. The constructor creates
 * the money, storage, ticket and event containers so that loads and ResetFX can use them before
 * any data arrives. The recharge methods change LetterPaper, WaterBucket, AquariumFeed,
 * PondFishing and MyHandInfo in place, so those objects must be assigned before the methods are
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaRix;
using QuavaRix.Blueprint;
public class MyAvatarData : AvatarData {
	/// <summary>
	/// Board orders that SetMyData rebuilds and keeps sorted by SlotNo ascending;
	/// GetDeliverableOrder and GetDeliveredOrder scan the list in that order, so the lowest slot
	/// that qualifies wins.
	/// </summary>
	public List<BoardOrderItemData> Orders = new List<BoardOrderItemData>();

	/// <summary>
	/// Creates the containers that later loads fill or replace. Money is updated in place by
	/// SetMyAssetData, while each storage and Ticket is kept from here until a non-null info object
	/// or list replaces it.
	/// </summary>
	public MyAvatarData() {
		Money						= new AvatarMoneyData();
		SeedStorage					= new StorageStuffData();
		StuffStorage				= new StorageStuffData();
		EquipmentStorage			= new StorageEquipmentData();
		FurnitureStorage			= new StorageFurnitureData();
		Ticket						= new TicketData();
		// AvatarPreferences is created only here; its setter is private, so later loads clear and
		// refill this same dictionary.
		AvatarPreferences			= new Dictionary<QuavaRix.Blueprint.AvatarPreferenceType, bool>();
		GachaNoti					= new List<QuavaRix.GachaChangePick>();

		// EventData must exist before SetMyEventData runs, because that method writes
		// RibbonEventId on it and then calls ResetEventData.
		EventData					= new AvatarEventData();
	}

	public AvatarMoneyData		Money						{get;	private set;}
	public StorageStuffData		SeedStorage					{get;	private set;}
	public StorageStuffData		StuffStorage				{get;	private set;}
	public StorageEquipmentData	EquipmentStorage			{get;	private set;}
	public StorageFurnitureData	FurnitureStorage			{get;	private set;}
	public TicketData			Ticket						{get;	private set;}
	public QuavaRix.RandomBox			RandomBox					{get;	set;}
	public ArtifactInfo			ArtifactInfo				{get;	set;} 
	public LetterPaperInfo		LetterPaper					{get;	set;} 
	public Bingo				Bingo						{get;	set;}
	public bool					BingoChanged				{get;	set;}
	public AvatarMail			AvatarMail					{get;	set;}
	public List<FishKeepnet>	Keepnet						{get;	set;}
	public AvatarPondFishing	PondFishing					{get;	set;}
	public AvatarFishingGrade	FishingGrade				{get;	set;}
	public FishBook				FishGuidebook				{get;	set;}
	public bool					FishGuidebookNewFish		{get;	set;}
	public bool					FishGuidebookNewRecord		{get;	set;}
	public bool					FishGuidebookStateChanged	{get;	set;}
	public short				GameFriendCount				{get;	set;}
	public string				Greeting					{get;	set;}
	public long					FacebookFriendListChecksum	{get;	set;}
	public int					FacebookFriendRewardRef		{get;	set;}
	public bool					TalkTreeUpdated				{get;	set;}
	public QuavaRix.Gacha		Gacha						{get;	set;}
	public List<GachaChangePick>	GachaNoti					{get;	set;}
	public QuavaRix.Tutorial				Tutorial					{get;	set;}
	public short				NicknameChangeCount			{get;	set;}
	public bool					OutfitOriginReplaced		{get;	set;}
	public AvatarSpecialBoardOrder	AvatarSpecialBoardOrder	{get;	set;}
	public BoardOrderItemData	DeliveringOrder				{get;	set;}
	public bool					OrderBoardChanged			{get;	set;}
	public int					FXLevel						{get;	set;} // level the HUD shows; ResetFX sets it to Level
	public List<SpecialtyBonusEvent> SpecialtyBonusEvent	{get;	set;}
	public List<ThemeShopEvent> 	ThemeShopEventList		{get;	set;}

	public FarmWaterBucketInfo	WaterBucket					{get;	set;}
	public AquariumFishFeedInfo	AquariumFeed				{get;	set;}
	public LoginFreq			LoginFreq					{get;	set;} // 접속 체크용

	public List<QuavaRix.Advert>				LastAdverts					{get;	set;} // 광고 체크용

	// marketOption
	public List<MarketOption>	MarketOptions				{get;	set;} // 유료 체크용

	// achieve
	public List<QuavaRix.Achievement>	Achievements				{get;	set;} // 업적 체크용

	// event
	public List<SaleItem>				PaymentEventList			{get;	set;} // 유료 이벤트 상품
	public AvatarEventData				EventData					{get;	set;} // 아바타 이벤트 정보

	public PaymentFirstEvent			PaymentFirstEvent			{get;	set;} // 첫 결제 이벤트
	public bool							PaymentFirst				{get;	set;} // 첫 결제 여부

	public List<SpecialItemEvent>				SpecialItemEventList			{get;	set;} // 소량 패키지
	public List<AvatarSpecialItemEvent>			AvatarSpecialItemEventList		{get;	set;} // 아바타 소량 패키지	
	public List<MoneyAchieveEvent>				MoneyAchieveEventList			{get;	set;} // 머니달성 이벤트 아이템
	public List<AvatarMoneyAchieveEvent>		AvatarMoneyAchieveEventList		{get;	set;} // 아바타 머니달성 이벤트 아이템
	public List<BannerEvent>					BannerEventList					{get;	set;} // 배너이벤트 목록
	public List<GoalItemEvent>					GoalItemEventList				{get;	set;} // 목표달성 상점 이벤트
	public List<GoalAchieveEvent>				GoalAchieveEventList			{get;	set;} // 목표달성 업적 이벤트
	public List<AvatarGoalAchieveEvent>			AvatarGoalAchieveEventList		{get;	set;} // 아바타 목표달성 업적 이벤트 상태
	public List<AvatarGoalItemEvent>			AvatarGoalItemEventList			{get;	set;} // 아바타 목표달성 이벤트 아이템
	public AvatarLevelChanceShop				AvatarLevelChanceShop			{get;	set;} // 아바타 레벨찬스 상점 구입 정보
	public List<AvatarChanceShop>				AvatarChanceShopList			{get;	set;} // 찬스 상점
	public AttendanceComebackEvent				AttendanceComebackEvent			{get;	set;} // 출석체크 컴백이벤트
	public AvatarAttendanceComebackEvent		AvatarAttendanceComebackEvent	{get;	set;} // 아바타 출석체크 컴백이벤트
	public AvatarGachaPeriodTicketShop			AvatarGachaPeriodTicketShop		{get;	set;} // 아바타 가챠 기간제 티켓

	public AttendanceBasic						Attendance					{get;	set;} // 출석체크 기본
	public AvatarAttendanceBasic				AvatarAttendance			{get;	set;} // 아바타 출석체크 기본
	public AttendanceEvent						AttendanceEvent				{get;	set;} // 출석체크 이벤트
	public AvatarAttendanceEvent				AvatarAttendanceEvent		{get;	set;} // 아바타 출석체크 이벤트

	public Dictionary<AvatarPreferenceType, bool> AvatarPreferences	{get; private set;} // 선호도 형질
	public List<SpecialtyItem>					SpecialtyItemList			{get;	set;} // 특산품 재료
	public AvatarSpecialtyMakerHandInfo			MyHandInfo					{get;	set;} // 손횟수

	public AvatarFame 							AvatarFame					{get;	set;} // 나의 명성
	public List<FameChangeBase> 				FameChangeList				{get;	set;} // 명성 변경 리스트

	public List<AvatarSkill>					AvatarSkills				{get;	set;} // 나의 스킬 
	public List<int>							OutfitBeautyBoughtList		{get;	set;} // 뷰티잠금해제 리스트	
	public List<QuavaRix.ClothBag>					ClothBagList				{get;	set;} // 의상 가방
	public QuavaRix.ClothCollection				ClothCollection				{get;	set;} // 의상 컬랙션
	public List<ClothCabinetItem>				ClothCabinetItemList		{get;	set;} // 의상 진열장

	public ClothRecord							ClothRecord					{get;	set;} // 의상 전시대
	public FurnitureRecord						FurnitureRecord				{get;	set;} // 가구 전시대
	public QuavaRix.FurnitureCollection			FurnitureCollection			{get;	set;} // 가구 컬람션

	public ArtifactRecord						ArtifactRecord				{get;	set;} // 유물 전시대
	public short								ThemeShopPickPoint			{get;	set;} // 테마상점 뽑기 점수
	public List<Survey>							SurveyList					{get;	set;}

	public List<SeasonShopEvent> SeasonShopEvents { get; set; }
    
	public SnsInvitation						SnsInvitation				{get;	set;} // 초대이벤트
	public BillingBox 							BillingBox					{get;	set;} // 결제보상

	/// <summary>
	/// Copies the core profile. LastAdverts, Achievements, ClothCabinetItemList,
	/// OutfitBeautyBoughtList, FameChangeList, SeasonShopEvents, SpecialtyBonusEvent and
	/// ThemeShopEventList become empty lists when their input is null. Other references, such as
	/// MarketOptions, ClothBagList, SurveyList, Gacha and AvatarMail, are stored as given, and a
	/// null input leaves them null.
	/// </summary>
	public void SetMyData(Bingo bingo, QuavaRix.Tutorial tutorial, short gameFriendCount,
		string greeting, LoginFreq loginFreq, AvatarMail avatarMail, List<QuavaRix.Advert> adverts, List<QuavaRix.Achievement> achieves, List<MarketOption> marketOptionList
		, List<QuavaRix.AvatarPreference> avatarPreferenceList, short nicknameChangeCount, int chatChannelRef, bool outfitOriginReplaced
		, AvatarSpecialBoardOrder avatarSpecialBoardOrder
		, AvatarSpecialtyMakerHandInfo handInfo, long facebookFriendListChecksum, int facebookFriendRewardRef
		, AvatarFishingGrade avatarFishingGrade, List<int> outfitBeautyBoughtList, List<QuavaRix.ClothBag> clothBagList
		, ClothRecord clothRecord, QuavaRix.ClothCollection clothCollection, List<ClothCabinetItem> clothCabinetItemList
		, FurnitureRecord furnitureRecord, QuavaRix.FurnitureCollection furnitureCollection, ArtifactRecord artifactRecord, AvatarFame avatarFame
		, List<FameChangeBase> fameChangeList, List<Survey> surveyList, List<BoardOrderItem> boardOrderItemList, QuavaRix.Gacha gacha
		, List<SeasonShopEvent> seasonShopEventList, SnsInvitation snsInvitation, BillingBox billingBox
		, List<SpecialtyBonusEvent> specialtyBonusEvent, List<ThemeShopEvent> themeShopEventList) {
		LoginFreq					= loginFreq;
		FishingGrade				= avatarFishingGrade;
		Bingo							= bingo;

		LastAdverts					= adverts;
		if(LastAdverts == null) {
			LastAdverts = new List<QuavaRix.Advert>();
		}

		MarketOptions				= marketOptionList;

		// The achievement list is copied rather than reused so that entries with GroupRef 24 can
		// be dropped; a null input gives an empty list.
		if(achieves == null) {
			Achievements				= new List<QuavaRix.Achievement>();
		} else {
			Achievements = new List<QuavaRix.Achievement>();
			foreach(var item in achieves) {
				if(item.GroupRef == 24)
					continue;	// 오늘의 일기는 내용을 서버에서 보내지 않음..

				Achievements.Add(item);
			}
		}
            
		ClothBagList				= clothBagList;
		ClothCollection				= clothCollection;
		if(clothCabinetItemList == null) {
			ClothCabinetItemList = new List<ClothCabinetItem>();
		}
		else {
			ClothCabinetItemList = clothCabinetItemList;
		}
		ClothRecord					= clothRecord;
		FurnitureRecord				= furnitureRecord;
		FurnitureCollection			= furnitureCollection;
		ArtifactRecord				= artifactRecord;

		// Set on every call whatever the input, so each full profile load flags the talk tree as
		// updated.
		TalkTreeUpdated				= true;

		Tutorial					= tutorial;
		NicknameChangeCount			= nicknameChangeCount;
		OutfitOriginReplaced		= outfitOriginReplaced;
		AvatarSpecialBoardOrder		= avatarSpecialBoardOrder;

		GameFriendCount				= gameFriendCount;
		Greeting					= greeting;
		FacebookFriendListChecksum	= facebookFriendListChecksum;
		FacebookFriendRewardRef		= facebookFriendRewardRef;

		// Rebuilt from scratch on every call. avatarPreferenceList must be non-null because it is
		// iterated directly. Two entries with the same Type make Dictionary.Add throw, which
		// leaves the dictionary partly filled.
		AvatarPreferences.Clear();
		foreach(var item in avatarPreferenceList) {
			AvatarPreferences.Add(item.Type, item.Active);
		}

		// The chat channel is stored on the DataManager singleton, not on this object.
		DataManager.Instance.chatChannel = chatChannelRef;
		MyHandInfo = handInfo;
		OutfitBeautyBoughtList = outfitBeautyBoughtList ?? new List<int>();
		AvatarFame = avatarFame;
		FameChangeList = fameChangeList;
		if(FameChangeList == null) {
			FameChangeList = new List<FameChangeBase>();
		}
		SurveyList = surveyList;

		// A null list leaves the existing Orders untouched; a non-null list, even an empty one,
		// replaces every order.
		if(boardOrderItemList != null) {
			Orders.Clear();
			for(int i = 0; i < boardOrderItemList.Count; i++) {
				Orders.Add(new BoardOrderItemData(boardOrderItemList[i]));
			}
			// Sorts by SlotNo ascending, so slots 3, 1, 2 become 1, 2, 3; this sets the order in
			// which the order lookups scan.
			Orders.Sort(delegate(BoardOrderItemData obj1, BoardOrderItemData obj2) {
				return obj1.SlotNo - obj2.SlotNo;
			});
		}

		Gacha = gacha;

		if(seasonShopEventList != null) {
			SeasonShopEvents = seasonShopEventList;
		}
		else {
			SeasonShopEvents = new List<QuavaRix.SeasonShopEvent>();
		}

		// Unlike most fields here, a null invitation keeps the previous SnsInvitation instead of
		// clearing it.
		if(snsInvitation != null) {
			SnsInvitation = snsInvitation;
		}

		AvatarMail = avatarMail;
		BillingBox = billingBox;

		SpecialtyBonusEvent = specialtyBonusEvent;
		if(specialtyBonusEvent == null) {
			SpecialtyBonusEvent = new List<SpecialtyBonusEvent>();
		}

		ThemeShopEventList = themeShopEventList;
		if(themeShopEventList == null) {
			ThemeShopEventList = new List<ThemeShopEvent>();
		}
	}

	/// <summary>
	/// Returns true when any Feedback survey is running now. Both time differences are truncated to
	/// whole seconds and must be positive. So the first second after StartAt and the last second
	/// before EndAt do not count: 0.8 s after StartAt truncates to 0 and gives false.
	/// </summary>
	public bool IsSupportedSurvey() {
		if(SurveyList != null && SurveyList.Count > 0) {
			foreach(var item in SurveyList) {
				if(item.Type == QuavaRix.Blueprint.SurveyType.Feedback) {
					var diffStart	= ManagerBase<NetworkManager>.Instance.Now - item.StartAt;
					var diffEnd	= item.EndAt - ManagerBase<NetworkManager>.Instance.Now;
					if((int)diffStart.TotalSeconds > 0 && (int)diffEnd.TotalSeconds > 0) {
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first season shop event in list order with StartAt &lt; Now &lt; EndAt, both
	/// bounds exclusive. Returns null when none matches or the list is null.
	/// </summary>
	public SeasonShopEvent FindOpendSeasonEvent() {
		if(SeasonShopEvents == null)
			return null;

		for(int i = 0; i < SeasonShopEvents.Count; i++) {
			var item = SeasonShopEvents[i];
			if(item.StartAt < ManagerBase<NetworkManager>.Instance.Now && ManagerBase<NetworkManager>.Instance.Now < item.EndAt) {
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Stores the skill list and puts an empty list in place of null.
	/// </summary>
	public void SetSkillData(List<AvatarSkill> avatarSkillList) {
		AvatarSkills = avatarSkillList ?? new List<AvatarSkill>();
	}

	/// <summary>
	/// Loads currencies, storages, tickets and other assets. A null argument keeps the previous
	/// Money, SeedStorage, StuffStorage, FurnitureStorage and Ticket. ArtifactInfo,
	/// SpecialtyItemList and Keepnet get empty objects instead. LetterPaper, WaterBucket,
	/// AquariumFeed and RandomBox take the argument even when it is null.
	/// </summary>
	public void SetMyAssetData(AvatarMoney money, SiloInfo seedInfo, BarnInfo stuffInfo, FurnitureInfo furnitureInfo, ArtifactInfo artifactInfo, List<SpecialtyItem> specialtyItems
		, List<TicketItem> ticketList, QuavaRix.RandomBox randomBox, LetterPaperInfo letterPaperInfo, FarmWaterBucketInfo farmWaterBucketInfo, AquariumFishFeedInfo aquariumFishFeedInfo, FishKeepnet keepnet) {
		// Money is updated field by field on the existing object rather than replaced.
		if(money != null) {
			Money.Coin				= money.Coin;
			Money.Heart				= money.Heart;
			Money.Crystal			= money.Crystal;
		}

		if(seedInfo != null) {
			// A fresh storage is built so that items from an earlier load do not carry over; the
			// loop further down fills its items.
			SeedStorage = new StorageStuffData() {
				StorageType		= StorageType.Crop,
				TotalCount		= seedInfo.TypeCount,
				Capacity		= seedInfo.SiloCapacity,
				WareHouseRef	= seedInfo.SiloWareHouseRef
			};
		}

		if(stuffInfo != null) {
			StuffStorage = new StorageStuffData() {
				StorageType		= StorageType.Stuff,
				TotalCount		= stuffInfo.TypeCount,
				Capacity		= stuffInfo.BarnCapacity,
				WareHouseRef	= stuffInfo.BarnWareHouseRef
			};
		}

		if(furnitureInfo != null) {
			FurnitureStorage = new StorageFurnitureData() {
				StorageType = StorageType.Furniture
			};
		}

		// Each silo entry is resolved against the Stuff table; an entry with a null table row is
		// logged and skipped, and items are keyed by the table row's ID.
		if(seedInfo != null && seedInfo.SiloItemList != null) {
			foreach(var item in seedInfo.SiloItemList) {
				var tb = BlueprintStorage.Instance.Tables.Stuff[item.SiloItemRef];
				if(tb == null) {
					DCon.LogError("ItemRef is null: ItemRefID=" + item.SiloItemRef);
					continue;
				}
				var s = new StorageStuffItemData();
				s.StuffRef				= tb;
				s.Count					= item.SiloItemCount;
				SeedStorage.Items.Add(s.StuffRef.ID, s);
			}
		}

		// Barn items go into StuffStorage exactly as silo items go into SeedStorage, using the
		// same Stuff table.
		if(stuffInfo != null && stuffInfo.BarnItemList != null) {
			foreach(var item in stuffInfo.BarnItemList) {
				var tb = BlueprintStorage.Instance.Tables.Stuff[item.BarnItemRef];
				if(tb == null) {
					DCon.LogError("ItemRef is null: ItemRefID=" + item.BarnItemRef);
					continue;
				}
				var s = new StorageStuffItemData();
				s.StuffRef				= tb;
				s.Count					= item.BarnItemCount;
				StuffStorage.Items.Add(s.StuffRef.ID, s);
			}
		}

		// Furniture entries are resolved against the Furniture table but keyed by the raw
		// FurnitureRef rather than a table ID.
		if(furnitureInfo != null && furnitureInfo.FurnitureItemList != null) {
			foreach(var item in furnitureInfo.FurnitureItemList) {
				var tb = BlueprintStorage.Instance.Tables.Furniture[item.FurnitureRef];
				if(tb == null) {
					DCon.LogError("ItemRef is null: ItemRefID=" + item.FurnitureRef);
					continue;
				}
				var furnitureItem			= new StorageFurnitureItemData();
				furnitureItem.RefID			= item.FurnitureRef;
				furnitureItem.FurnitureRef	= tb;
				furnitureItem.ItemCount		= item.ItemCount;
				FurnitureStorage.Items.Add(furnitureItem.RefID, furnitureItem);
			}
		}

		// ArtifactInfo is never left null here; the artifact count methods rely on this because
		// they dereference it without a check.
		if(artifactInfo != null) {
			ArtifactInfo				= artifactInfo;
		} else {
			ArtifactInfo				= new ArtifactInfo();
		}

		RandomBox = randomBox;

		// A non-null list rebuilds Ticket from scratch. Unknown ticket refs are logged and
		// skipped, and entries are keyed by TicketRef.
		if(ticketList != null) {
			Ticket = new TicketData();
			foreach(var item in ticketList) {
                var tb = BlueprintStorage.Instance.Tables.Ticket[item.TicketRef];
				if(tb == null) {
					DCon.LogError("ticketRef is null: ticketRefID=" + item.TicketRef);
					continue;
				}
				var s = new TicketItemData();
				s.RefID						= item.TicketRef;
				s.Count						= item.Count;
                s.TicketRef					= tb;
				Ticket.Items.Add(s.RefID, s);
			}
		}

		if(specialtyItems != null) {
			SpecialtyItemList = specialtyItems;
		}
		else {
			SpecialtyItemList = new List<SpecialtyItem>();
		}

		LetterPaper					= letterPaperInfo;
		WaterBucket					= farmWaterBucketInfo;
		AquariumFeed				= aquariumFishFeedInfo;

		// Keepnet is always a new list holding at most one entry, the keepnet passed in.
		Keepnet = new List<FishKeepnet>();
		if(keepnet != null) {
			Keepnet.Add(keepnet);
		}

		// Runs last so the FX baselines capture the money and storages just loaded.
		ResetFX();
	}

	/// <summary>
	/// Stores event and attendance data as given, nulls included. It then marks the beginner
	/// starter set for a ribbon and finally resets EventData.
	/// </summary>
	public void SetMyEventData(AttendanceBasic attendance, AvatarAttendanceBasic attendanceDays, AttendanceEvent attendanceEvent, AvatarAttendanceEvent avatarAttendanceEvent
		, PaymentFirstEvent paymentFirstEvent, bool paymentFirst, List<SpecialItemEvent> limitedSaleEvent
		, List<AvatarSpecialItemEvent> avatarLimitedSaleEvent, List<MoneyAchieveEvent> MoneyAchieveEventList, List<AvatarMoneyAchieveEvent> avatarMoneyAchieveEventList
		, List<BannerEvent> bannerEventList, List<GoalItemEvent> goalItemEventList, List<AvatarGoalItemEvent> avatarGoalItemEventList
		, AvatarLevelChanceShop avatarLevelChanceShop, List<AvatarChanceShop> avatarChanceShopList, AttendanceComebackEvent attendanceComebackEvent
		, AvatarAttendanceComebackEvent avatarAttendanceComebackEvent, List<GoalAchieveEvent> goalAchieveEventList, List<AvatarGoalAchieveEvent> avatarGoalAchieveEventList
		, AvatarGachaPeriodTicketShop avatarGachaPeriodTicketShop, List<SaleItem> paymentEventList) {
		PaymentFirstEvent			= paymentFirstEvent;
		PaymentFirst				= paymentFirst;
		SpecialItemEventList			= limitedSaleEvent;
		AvatarSpecialItemEventList		= avatarLimitedSaleEvent;
		this.MoneyAchieveEventList			= MoneyAchieveEventList;
		AvatarMoneyAchieveEventList			= avatarMoneyAchieveEventList;
		BannerEventList						= bannerEventList;

		GoalItemEventList					= goalItemEventList;
		AvatarGoalItemEventList				= avatarGoalItemEventList;

		AvatarLevelChanceShop				= avatarLevelChanceShop;
		AvatarChanceShopList				= avatarChanceShopList;

		GoalAchieveEventList				= goalAchieveEventList;
		AvatarGoalAchieveEventList			= avatarGoalAchieveEventList;

		PaymentEventList					= paymentEventList;
		AvatarGachaPeriodTicketShop			= avatarGachaPeriodTicketShop;

		// Picks the starter set: the first special item event whose Title contains the localized
		// "Beginner" UI string. When that string is missing or empty, this step is skipped.
		if(SpecialItemEventList != null) {
			string beginner = StringUtil.GetUIString("Beginner");
			if(!string.IsNullOrEmpty(beginner)) {
				var starterSet = SpecialItemEventList.Find(delegate(SpecialItemEvent obj){
					return obj.Title != null && obj.Title.Contains(beginner);
				});
				if(starterSet != null) {
					// The ribbon is set only when no avatar purchase record points at the starter
					// set; if such a record exists, RibbonEventId is left as it was, not cleared.
					bool buyingHistoryExists = AvatarSpecialItemEventList != null && AvatarSpecialItemEventList.Exists(delegate(AvatarSpecialItemEvent obj) {
						return obj.SpecialItemEventRef == starterSet.SpecialItemEventRef;
					});
					if(!buyingHistoryExists) {
						EventData.RibbonEventId = starterSet.SpecialItemEventRef;
					}
				}
			}
		}

		Attendance					= attendance;
		AvatarAttendance			= attendanceDays;
		
		AttendanceEvent				= attendanceEvent;
		AvatarAttendanceEvent		= avatarAttendanceEvent;
		AttendanceComebackEvent		= attendanceComebackEvent;
		AvatarAttendanceComebackEvent	= avatarAttendanceComebackEvent;

		// Runs after every event and attendance field is assigned, so the reset sees the new data.
		EventData.ResetEventData();
	}

	// GuestNpc
	public BoardOrderItemData GetDeliverableOrder() {
		// Returns the first New order, in SlotNo order, whose MaterialList
		// DataHelper.IsEnoughOrder finds covered by SeedStorage and StuffStorage. Returns null
		// when no order qualifies.
		if(Orders == null)
			return null;
		
		for(int i = 0; i < Orders.Count; i++) {
			var item = Orders[i];
			if(item.State == BoardOrderItemState.New && DataHelper.IsEnoughOrder(SeedStorage, StuffStorage, item.MaterialList)) {
				return item;
			}
		}

		return null;
	}

	public BoardOrderItemData GetDeliveredOrder() {
		// Returns the first order waiting for its reward to be collected, or null.
		if(Orders == null)
			return null;

		for(int i = 0; i < Orders.Count; i++) {
			var item = Orders[i];
			if(item.State == BoardOrderItemState.WaitForCollectReward) {
				return item;
			}
		}
		return null;
	}

	// 레터지 업데이트
	public LetterPaperInfo UpdateLetterPaper() {
		// Grants one letter for each full cool time since the last update, up to MaxLetterCount.
		// LetterPaperLastUpdateAt moves in whole cool-time steps, not to Now, so partial progress
		// carries over. Example: a 30-minute cool time, last update 10:00, Now 11:10 and a count
		// of 3 with a maximum of 5. The 10:30 and 11:00 steps each add one, ending at 5 with last
		// update 11:00. LetterPaper must be non-null.
		var nextTime = LetterPaper.LetterPaperLastUpdateAt + BlueprintStorage.Const.LetterCoolTime;
		while(nextTime <= ManagerBase<NetworkManager>.Instance.Now && LetterPaper.LetterPaperCount < BlueprintStorage.Const.MaxLetterCount) {
			LetterPaper.LetterPaperCount++;
			LetterPaper.LetterPaperLastUpdateAt = nextTime;
			nextTime = nextTime + BlueprintStorage.Const.LetterCoolTime;
		}
		return LetterPaper;
	}
		
	public FarmWaterBucketInfo UpdateWaterBucket() {
		// This uses if rather than while, so each call adds at most one unit even when several
		// cool times have passed; later calls add the rest one at a time.
		var	nextTime = WaterBucket.FarmWaterBucketLastUpdateAt + BlueprintStorage.Const.WaterCoolTimeMin;
		if(nextTime <= ManagerBase<NetworkManager>.Instance.Now && WaterBucket.FarmWaterBucketCount < BlueprintStorage.Const.MaxWaterCount) {
			WaterBucket.FarmWaterBucketCount++;
			WaterBucket.FarmWaterBucketLastUpdateAt = nextTime;
		}
		return WaterBucket;
	}

	public AquariumFishFeedInfo UpdateAquariumFeed() {
		// Same single-step refill as UpdateWaterBucket, using the feed cool time and MaxFeedCount.
		var	nextTime = AquariumFeed.AquariumFishFeedLastUpdateAt + BlueprintStorage.Const.FeedCoolTime;
		if(nextTime <= ManagerBase<NetworkManager>.Instance.Now && AquariumFeed.AquariumFishFeedCount < BlueprintStorage.Const.MaxFeedCount) {
			AquariumFeed.AquariumFishFeedCount++;
			AquariumFeed.AquariumFishFeedLastUpdateAt = nextTime;
		}
		return AquariumFeed;
	}

	public AvatarPondFishing UpdatePondFishingToken() {
		// Catch-up refill like UpdateLetterPaper: one token per elapsed cool time until
		// MaxPondFishingTokenCount is reached. PondFishing must be assigned beforehand.
		var	nextTime = PondFishing.TokenLastUpdateAt + BlueprintStorage.Const.PondFishingTokenCoolTime;
		while(nextTime <= ManagerBase<NetworkManager>.Instance.Now && PondFishing.TokenCount < BlueprintStorage.Const.MaxPondFishingTokenCount) {
			PondFishing.TokenCount++;
			PondFishing.TokenLastUpdateAt = nextTime;
			nextTime = nextTime + BlueprintStorage.Const.PondFishingTokenCoolTime;
		}
		return PondFishing;
	}

	public AvatarSpecialtyMakerHandInfo UpdateSpecialtyCount() {
		// Same catch-up loop for MyHandInfo, which SetMyData assigns. HandCount stops at
		// MaxHandCount, and LastUpdateAt keeps the time of the last grant.
		var	nextTime = MyHandInfo.LastUpdateAt + BlueprintStorage.Const.HandCoolTime;
		while(nextTime <= ManagerBase<NetworkManager>.Instance.Now && MyHandInfo.HandCount < BlueprintStorage.Const.MaxHandCount) {
			MyHandInfo.HandCount++;
			MyHandInfo.LastUpdateAt = nextTime;
			nextTime = nextTime + BlueprintStorage.Const.HandCoolTime;
		}
		return MyHandInfo;
	}

	public bool HasPondFishingLevel() {
		// Compares Level with the blueprint permit level for pond fishing; reaching that level
		// exactly is enough.
		return Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.PondFishing);
	}

	public int GetFishingGrade() {
		// Falls back to grade 1 when no fishing grade has been loaded.
		if(FishingGrade != null) {
			return FishingGrade.Grade;
		}
		return 1;
	}

	public void AddMailBox(QuavaRix.Mail mailBox) {
		// Creates AvatarMail and its list on demand, so mail can be added before any mail has been
		// loaded.
		if(AvatarMail == null) {
			AvatarMail = new AvatarMail();
		}

		if(AvatarMail.MailList == null) {
			AvatarMail.MailList = new List<QuavaRix.Mail>();
		}

		AvatarMail.MailList.Add(mailBox);
	}

	public void DelMailBox(long mailBoxId) {
		if(AvatarMail == null || AvatarMail.MailList == null) {
			return;
		}

		// Removes only the first mail whose MailNo matches; an unknown id or a missing mailbox
		// changes nothing.
		var item = AvatarMail.MailList.Find(delegate(QuavaRix.Mail obj) {
			return obj.MailNo == mailBoxId;
		});

		if(item != null) {
			AvatarMail.MailList.Remove(item);
		}
	}


	public int GetUnusedArtifactItemCount(int refID) {
		int count = 0;
		// Returns the count of the first artifact entry with this ref, or 0. ArtifactInfo itself
		// must be non-null, which holds once SetMyAssetData has run.
		if(ArtifactInfo.ArtifactItemList != null) {
			var artItem = ArtifactInfo.ArtifactItemList.Find(delegate(ArtifactItem obj) {
				return obj.ArtifactRef == refID;
			});

			if(artItem != null) {
				count = artItem.ItemCount;
			}
		}

		return count;
	}

	public bool IsExistUnusedArtifactItem() {
		if(ArtifactInfo.ArtifactItemList != null) {
			// True when any complete-assembly artifact has a positive count; otherwise true when
			// any specialty item has a positive count. Each artifact ref's table row is read
			// without a null check.
			foreach(var item in ArtifactInfo.ArtifactItemList) {
				var artifact = BlueprintStorage.Instance.Tables.Artifact[item.ArtifactRef];
				if(artifact.AssemblyType == QuavaRix.Blueprint.ArtifactAssemblyType.Complete && item.ItemCount > 0) {
					return true;
				}
			}
		}

		if(SpecialtyItemList != null) {
			foreach(var item in SpecialtyItemList) {
				if(item.ItemCount > 0) {
					return true;
				}
			}
		}

		return false;
	}

	public int GetUnusedSpecialtyMakerCount(int refID) {
		int count = 0;
		// Same lookup as GetUnusedArtifactItemCount, run over SpecialtyItemList and matched on
		// SpecialtyRef.
		if(SpecialtyItemList != null) {
			var specialty = SpecialtyItemList.Find(delegate(SpecialtyItem obj) {
				return obj.SpecialtyRef == refID;
			});

			if(specialty != null) {
				count = specialty.ItemCount;
			}
		}
		
		return count;
	}

	public void ResetFX() {
		FXLevel = Level;

		// After FXLevel, resets the FX state of Stat, Money, StuffStorage and SeedStorage; all
		// four must be non-null.
		Stat.ResetFX();
		Money.ResetFX();
		StuffStorage.ResetFX();
		SeedStorage.ResetFX();
	}

	public bool IsExistSpecialItemAdPaper() {
		if(SpecialItemEventList == null || SpecialItemEventList.Count == 0)
			return false;

		// Only the first event with EventCategory 9 and type Luxury is examined. It gives true
		// when Now lies strictly between StartAt and EndAt and the event has at least one slot,
		// and false otherwise, without looking at later matches.
		foreach(var item in SpecialItemEventList) {
			if(item.EventCategory == 9 && item.EventType == SpecialItemEventType.Luxury) {
				if(item.EndAt > ManagerBase<NetworkManager>.Instance.Now && item.StartAt < ManagerBase<NetworkManager>.Instance.Now
					&& item.SlotList != null && item.SlotList.Count > 0) {
					return true;
				}
				else {
					return false;
				}
			}
		}

		return false;
	}
		
	public SpecialItemEvent GetSpecialAdItem() {
		// Returns the first event with the same category and type that IsExistSpecialItemAdPaper
		// checks, ignoring its time window and slots. SpecialItemEventList must be non-null here.
		foreach(var item in SpecialItemEventList) {

			if(item.EventCategory == 9 && item.EventType == SpecialItemEventType.Luxury) {
				return item;
			}
		}

		return null;
	}

	public int GetSkillExpBoost(SkillType skillType) {
		if(AvatarSkills == null)
			return 0;

		// Finds the avatar's skill of this type, then scans every Skill record for the one with
		// the same type and level and returns its ExpBoostPml. Returns 0 when the avatar lacks the
		// skill or no record matches.
		var userSkill = AvatarSkills.Find(delegate(AvatarSkill a) {
			return a.SkillType == skillType;
		});

		if(userSkill != null) {
			foreach(var item in BlueprintStorage.Instance.Tables.Skill.Records) {
				if(item.Value.SkillType == skillType && item.Value.SkillLevel == userSkill.SkillLevel) {
					return item.Value.ExpBoostPml;
				}
			}
		}
		return 0;
	}

	public bool CanSkillLevelUp(SkillType skillType) {
		if(AvatarSkills == null)
			return false;

		var userSkill = AvatarSkills.Find(delegate(AvatarSkill a) {
			return a.SkillType == skillType;
		});

		if(userSkill == null)
			return false;
			
		// Tests only the record matching the skill's current type and level. A level-up needs Exp
		// above 0, SkillExp at least Exp, Coin at least CostCoin and, when CostTicket is set, at
		// least CostTicket.Count of that ticket. Example: Exp 100, CostCoin 500, no ticket;
		// SkillExp 120 with 500 coins gives true, and with 499 coins gives false. The break ends
		// the scan after that record whether it passed or not.
		foreach(var item in BlueprintStorage.Instance.Tables.Skill.Records) {
			if(item.Value.SkillType == userSkill.SkillType && item.Value.SkillLevel == userSkill.SkillLevel) {
				if(item.Value.Exp > 0 && userSkill.SkillExp >= item.Value.Exp
					&& Money.Coin >= item.Value.CostCoin) {
					if(item.Value.CostTicket != null) {
						if(Ticket.FindItemByRefID(item.Value.CostTicket.ItemRef) >= item.Value.CostTicket.Count) {
							return true;
						}
					} else {
						return true;
					}
				}
				break;
			}
		}

		return false;
	}
		
	public bool CanSkillLevelUp() {
		if(AvatarSkills == null)
			return false;

		// Applies the same test to every owned skill and returns true as soon as any skill passes;
		// unlike the typed overload, it keeps scanning records after a failed match.
		foreach(var userSkill in AvatarSkills) {
			foreach(var item in BlueprintStorage.Instance.Tables.Skill.Records) {
				if(item.Value.SkillType == userSkill.SkillType && item.Value.SkillLevel == userSkill.SkillLevel && item.Value.Exp > 0 
					&& userSkill.SkillExp >= item.Value.Exp && Money.Coin >= item.Value.CostCoin) {
					if(item.Value.CostTicket != null) {
						if(Ticket.FindItemByRefID(item.Value.CostTicket.ItemRef) >= item.Value.CostTicket.Count) {
							return true;
						}
					} else {
						return true;
					}
				}
			}
		}

		return false;
	}

	// 의상 컬랙션 보상 받을 수 있는가?
	public bool EnableRewardClothCollection() {
		// Walks every cloth collection in the blueprint table and skips those listed in
		// ClothCollection.RewardedList. It returns true for the first unrewarded collection whose
		// items are all displayed. With ClothCollection null, no collection counts as rewarded.
		foreach(var item in BlueprintStorage.Instance.Tables.ClothCollection.Records) {
			var collection = item.Value;

			// 이미 보상을 받았으면 패스
			if(ClothCollection != null && ClothCollection.RewardedList.Contains(collection.ID))
				continue;

			// 보상을 받을 수 있는지 검사.
			bool isPossible = CheckExistClothCollectionItem(collection);

			if(isPossible)
				return true;
		}

		return false;
	}

	// 의상 컬랙션 정해진 아이템이 있는지 검증
	bool CheckExistClothCollectionItem(QuavaRix.Blueprint.ClothCollection collection) {
		// A zero slot means the slot is unused and is skipped; every non-zero item must be in
		// ClothRecord. A collection whose twelve slots are all zero therefore passes.
		if(collection.Item1 != 0 && !CheckExistClothItem(collection.Item1))
			return false;
		if(collection.Item2 != 0 && !CheckExistClothItem(collection.Item2))
			return false;
		if(collection.Item3 != 0 && !CheckExistClothItem(collection.Item3))
			return false;
		if(collection.Item4 != 0 && !CheckExistClothItem(collection.Item4))
			return false;
		if(collection.Item5 != 0 && !CheckExistClothItem(collection.Item5))
			return false;
		if(collection.Item6 != 0 && !CheckExistClothItem(collection.Item6))
			return false;
		if(collection.Item7 != 0 && !CheckExistClothItem(collection.Item7))
			return false;
		if(collection.Item8 != 0 && !CheckExistClothItem(collection.Item8))
			return false;
		if(collection.Item9 != 0 && !CheckExistClothItem(collection.Item9))
			return false;
		if(collection.Item10 != 0 && !CheckExistClothItem(collection.Item10))
			return false;
		if(collection.Item11 != 0 && !CheckExistClothItem(collection.Item11))
			return false;
		if(collection.Item12 != 0 && !CheckExistClothItem(collection.Item12))
			return false;

		return true;
	}

	// 의상전시대에 아이템이 있는지
	bool CheckExistClothItem(int clothID) {
		// With no ClothRecord loaded, nothing counts as displayed.
		if(ClothRecord == null)
			return false;
		
		var record = ClothRecord.ClothList.Contains(clothID);
		return record;
	}

	// 가구 컬랙션 보상 받을 수 있는가?
	public bool EnableRewardFurnitureCollection() {
		// Same rule as EnableRewardClothCollection, using the furniture collection table,
		// FurnitureCollection.RewardedList and FurnitureRecord.
		foreach(var item in BlueprintStorage.Instance.Tables.FurnitureCollection.Records) {
			var collection = item.Value;

			// 이미 보상을 받았으면 패스
			if(FurnitureCollection != null && FurnitureCollection.RewardedList.Contains(collection.ID))
				continue;

			// 보상을 받을 수 있는지 검사.
			bool isPossible = CheckExistFurnitureCollectionItem(collection);

			if(isPossible)
				return true;
		}

		return false;
	}

	// 가구 컬랙션 정해진 아이템이 있는지 검증
	bool CheckExistFurnitureCollectionItem(QuavaRix.Blueprint.FurnitureCollection collection) {
		// Zero slots are skipped, and every other item must be in FurnitureRecord.FurnitureList,
		// mirroring the cloth check.
		if(collection.Item1  != 0 && !CheckExistFurnitureItem(collection.Item1))
			return false;
		if(collection.Item2  != 0 && !CheckExistFurnitureItem(collection.Item2))
			return false;
		if(collection.Item3  != 0 && !CheckExistFurnitureItem(collection.Item3))
			return false;
		if(collection.Item4  != 0 && !CheckExistFurnitureItem(collection.Item4))
			return false;
		if(collection.Item5  != 0 && !CheckExistFurnitureItem(collection.Item5))
			return false;
		if(collection.Item6  != 0 && !CheckExistFurnitureItem(collection.Item6))
			return false;
		if(collection.Item7  != 0 && !CheckExistFurnitureItem(collection.Item7))
			return false;
		if(collection.Item8  != 0 && !CheckExistFurnitureItem(collection.Item8))
			return false;
		if(collection.Item9  != 0 && !CheckExistFurnitureItem(collection.Item9))
			return false;
		if(collection.Item10 != 0 && !CheckExistFurnitureItem(collection.Item10))
			return false;
		if(collection.Item11 != 0 && !CheckExistFurnitureItem(collection.Item11))
			return false;
		if(collection.Item12 != 0 && !CheckExistFurnitureItem(collection.Item12))
			return false;

		return true;
	}

	// 가구전시대에 아이템이 있는지
	bool CheckExistFurnitureItem(int furnitureID) {
		if(FurnitureRecord == null)
			return false;
		
		var record = FurnitureRecord.FurnitureList.Contains(furnitureID);
		return record;
	}

	public bool IsPaymentEnabled() {
		if(MarketOptions != null) {
			// Payment stays enabled unless a Payment option for that market type exists and is
			// inactive; with no options or no such entry, the result is true.
			var paymentOption = MarketOptions.Find(delegate(MarketOption a) {
				return a.OptionType == MarketOptionType.Payment && a.MarketType == MarketType.GooglePlayStore;
			});

			if(paymentOption != null) {
				return paymentOption.Active;
			}
		}

		return true;
	}

	public bool IsEnableAddClothBag(int itemRef, int itemCount) {
		// Maps the equipment's socket to a bag type; any socket other than HeadAcc or BodyAcc
		// falls back to Body.
		var equipment	= BlueprintStorage.Instance.Tables.Equipment[itemRef];
		QuavaRix.ClothBagType bagType = QuavaRix.ClothBagType.Body;
		switch(equipment.Socket) {
		case Socket.Body:
			bagType = QuavaRix.ClothBagType.Body;
			break;
		case Socket.HeadAcc:
			bagType = QuavaRix.ClothBagType.HeadAcc;
			break;
		case Socket.BodyAcc:
			bagType = QuavaRix.ClothBagType.BodyAcc;
			break;
		}

		int totalCapacity = 0;
		int haveItemCount = 0;
		foreach(var clothBag in ClothBagList) {
			if(bagType == clothBag.ClothBagType) {
				var ClotheBagItem	= BlueprintStorage.Instance.Tables.ClothBag[clothBag.ClothBagRef];
				// Capacities and item counts of all bags sharing this type are summed.
				totalCapacity += ClotheBagItem.Capacity;
				if(clothBag.ItemList != null) {
					for(int i = 0; i < clothBag.ItemList.Count; ++i) {
						var clothBagItem = clothBag.ItemList[i];
						haveItemCount += clothBagItem.ItemCount;
					}
				}
			}
		}

		// Rejects only when current holdings plus the new items exceed the summed capacity;
		// filling it exactly is allowed. Example: Body bags of capacity 20 and 10 holding 25 items
		// accept 5 more but not 6.
		if(totalCapacity < haveItemCount + itemCount) {
			return false;
		}
		return true;		
	}
		

	public int GetEquipmentCountInClothBag(int equipmentRefID) {
		// Returns the count from the first bag whose item list holds this equipment ref, without
		// adding counts from other bags; returns 0 when no bag holds it.
		foreach(var item in ClothBagList) {
			if(item.ItemList != null) {

				var equipmentItem = item.ItemList.Find(delegate(ClothBagItem a) {
					return a.EquipmentRef == equipmentRefID;
				});

				if(equipmentItem != null) {
					return equipmentItem.ItemCount;
				}
			}
		}

		return 0;
	}

	public int GetEquipmentCountInClothCabinet(int equipmentRefID) {
		// ClothCabinetItemList is non-null after SetMyData; 0 is returned when no entry matches
		// the ref.
		var equipmentItem	= ClothCabinetItemList.Find(delegate(ClothCabinetItem a) {
				return a.EquipmentRef == equipmentRefID;
			});

		if(equipmentItem != null) {
			return equipmentItem.ItemCount;
		}

		return 0;
	}
		
	// 기간제 가챠 주간 주어지는 티켓을 주간 받을 수 있는 기한이 들어오는지
	public bool CanBuyGachaPeriodTicket() {
		// 구매한 적이 없으면 구입, 또는 갱신이 가능합니다.
		if(AvatarGachaPeriodTicketShop == null) {
			return true;
		}

		// Past the null check, the blueprint row for the bought sale item supplies CoolTime in
		// minutes and TurnQty; a missing row also allows buying.
		var tb = BlueprintStorage.Instance.Tables.GachaPeriodTicketShop[AvatarGachaPeriodTicketShop.SaleItemRef];
		if(tb == null) {
			return true;
		}

		// 구입한 금액이 정해진 기간이 마지막까지 받지 않으면 갱신이 가능합니다.
		if(AvatarGachaPeriodTicketShop.LastRewardTurn == tb.TurnQty) {
			return true;
		}


		// 시작일 + (돌위기간 * 구입횟수) 시간이 지나갈 경우 구매가 가능합니다.
		if((AvatarGachaPeriodTicketShop.StartAt + TimeSpan.FromMinutes(tb.CoolTime * tb.TurnQty)) <= ManagerBase<NetworkManager>.Instance.Now) {
			return true;
		}

		return false;

	}

	public DateTime GetGachaPeriodExpireAt() {
		// Returns the end of the same period CanBuyGachaPeriodTicket checks, or DateTime.MinValue
		// when there is no purchase or no blueprint row.
		if(AvatarGachaPeriodTicketShop == null) {
			return DateTime.MinValue;
		}

		var tb = BlueprintStorage.Instance.Tables.GachaPeriodTicketShop[AvatarGachaPeriodTicketShop.SaleItemRef];
		if(tb == null) {
			return DateTime.MinValue;
		}
		return AvatarGachaPeriodTicketShop.StartAt + TimeSpan.FromMinutes(tb.CoolTime * tb.TurnQty);
	}

	public int GetGachaPeriodRemainDays() {
		if(AvatarGachaPeriodTicketShop == null) {
			return 0;
		}

		var tb = BlueprintStorage.Instance.Tables.GachaPeriodTicketShop[AvatarGachaPeriodTicketShop.SaleItemRef];
		if(tb == null) {
			return 0;
		}

		// Counts elapsed turns of CoolTime minutes, rounded up, and subtracts them from TurnQty.
		// Example: CoolTime 1440, TurnQty 7, 2.5 days after StartAt gives diff 2.5, ceiling 3 and
		// result 4. At StartAt the result is TurnQty, and after the period it turns negative.
		var diff = (ManagerBase<NetworkManager>.Instance.Now - AvatarGachaPeriodTicketShop.StartAt).TotalMinutes / tb.CoolTime;
		var reamin = tb.TurnQty - (int)Math.Ceiling(diff);

		return reamin;
	}
		
	/// <summary>
	/// Plain data holder for a blueprint Type, a ref ID and two counts, with no behaviour of its
	/// own.
	/// </summary>
	public class AssetAcquisition {
		public Type blueprintType;
		public int refID;
		public int count;
		public int storageCount;
	}
}
