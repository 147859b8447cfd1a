/*
 * Builds an outdoor town scene from a server town payload as a step-by-step job. Do takes a copy
 * of the current world scene and raises the before-changing event. It then runs
 * SwitchToNewSceneContext, which points the game at the new town and copies town, dweller,
 * road-shop and resident data into a TownData record. Next, ApplyPayloadToScene loads the outdoor
 * grid and applies each non-null building, farm, animal and other list as jobs, and
 * ApplyLivestocks runs after a later step. A yield separates each stage, so the work is spread
 * over several resumptions. Unless visitIndoor is set, Do then raises the outdoor preparing and
 * changed events, marks the town configured and fades the screen in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConfigureTownJob : IJob
{
	/// <summary>
	/// Copy of the world scene taken at the start of Do, before the switch; its town, building and
	/// interior IDs fill the event arguments later, so listeners learn which scene was left.
	/// </summary>
	private WorldSceneData      prevWorldScene     = null;
	/// <summary>
	/// Town being entered; the value -1 makes the constructor fill the bag through
	/// DataHelper.GetNpcTown before any later stage reads it.
	/// </summary>
	private Int64               townID             = 0;
	private QuavaRix.AvatarBag     avatarBag          = null;
	private QuavaRix.TownBag       townBag            = null;
	/// <summary>
	/// When true, Do skips the outdoor preparing and changed events, the town-configured notice and
	/// the fade-in; the rest of the setup still runs.
	/// </summary>
	private bool                visitIndoor        = false;
	/// <summary>
	/// Optional warp origin; ApplyPayloadToScene restores the avatar to its stored position only
	/// when that origin matches the scene being built.
	/// </summary>
	private WarpContext         warpCtx            = null;

	public ConfigureTownJob(Int64 townID, QuavaRix.TownBag townBag, bool visitIndoor, WarpContext warpCtx = null)
	{
		this.townID     = townID;
		this.townBag    = townBag;
		this.warpCtx    = warpCtx;
		this.visitIndoor = visitIndoor;

		// For -1 the bag is completed with NPC town data in place, so later stages read the NPC
		// road shop and its item list from this same object.
		if (townID == -1)
		{
            DataHelper.GetNpcTown(townBag);
            this.townBag.RoadShop = townBag.RoadShop;
            this.townBag.NpcTownRoadShopItemList = townBag.NpcTownRoadShopItemList;
        }
	}

	private static DataManager GetInstance() {
		return ManagerBase<DataManager>.Instance;
	}

	long SwitchToNewSceneContext()
	{
		// Read before SetCurrentScene below replaces the world scene, so the returned ID is the
		// town being left.
		long prevTownId = GetInstance().GetWorldScene().TownID;

		// The new scene holds only the town ID; building and interior are InvalidID with zero
		// references.
		GameManager.SetCurrentScene(this.townID, InstanceID.InvalidID, 0, InstanceID.InvalidID, 0, 0);
		GameManager.Connection.P2pGroupID = this.townBag.GroupId;

		// The record returned by AddTown is filled field by field from the bag.
		TownData townData = GetInstance().AddTown(this.townID);
		townData.TownCreatedAt = this.townBag.TownCreatedAt;
		townData.AvatarRelation = this.townBag.AvatarRelation;
		townData.Name = this.townBag.TownName;
		// A fresh list is made each time, so the dwellers added below are the only ones kept on
		// the record.
		townData.Dwellers = new List<DwellerData>();
        townData.TownDayNightState = this.townBag.DayNightState;

		// With no dweller info, capacity is 0 and Dwellers stays empty; with info but a null list,
		// capacity is copied and Dwellers still stays empty.
		if (this.townBag.DwellerInfo != null){
			townData.DwellerActionCapacity = this.townBag.DwellerInfo.DwellerActionCapacity;
			if (this.townBag.DwellerInfo.DwellerList != null) {
				for(int i = 0 ;i < this.townBag.DwellerInfo.DwellerList.Count; i++) 
				{
					townData.Dwellers.Add(new DwellerData(this.townBag.DwellerInfo.DwellerList[i]));
				}
			}
		} else
			townData.DwellerActionCapacity = 0;

		// Null mission, order and NPC road-shop lists become empty lists, so the record never
		// holds null for them.
		townData.DwellerMissions = this.townBag.DwellerMissionList ?? new List<QuavaRix.DwellerMission>();
		townData.DwellerOrders = this.townBag.DwellerOrderList ?? new List<QuavaRix.DwellerOrder>();
		townData.SetPondFishingContest(this.townBag.PondFishingContest);
		townData.ChatGroupState = this.townBag.ChatGroupState;

		townData.RoadShop = this.townBag.RoadShop;
		// A missing road shop stays null, but a road shop that is present always gets a non-null
		// item list.
		if (townData.RoadShop != null && townData.RoadShop.RoadShopItemList == null){
			townData.RoadShop.RoadShopItemList = new List<QuavaRix.RoadShopItem>();
		}
		townData.NpcRoadShopItems = this.townBag.NpcTownRoadShopItemList ?? new List<QuavaRix.NpcTownRoadShopItem>();

		// resident data for social
		if (this.townBag.Resident != null) {
			// The resident is stored first because the social preview below reads it back through
			// GetResident.
			GetInstance().SetResident(this.townBag.Resident);

			// also update friend dwelling town data
			QuavaRix.FriendPaperItem friend = GetInstance().GetFriend().FindFriend(this.townBag.Resident.AvatarId);
			// Only an existing friend entry gets the new relation, level and nickname; no entry is
			// created when the lookup returns null.
			if (friend != null) {
				friend.Relation = this.townBag.AvatarRelation;
				friend.LevelPoint = this.townBag.Resident.LevelPoint;
				friend.Nickname = this.townBag.Resident.Nickname;
			}

			// also chache it in my avatar social data
			SocialData avatarSocial = GetInstance().GetAvatarSocialInfo(this.townBag.Resident.AvatarId);
			// The preview combines the resident and house now held in DataManager with the favor
			// values of the new TownData.
			if (avatarSocial != null)
				avatarSocial.SetAvatarPreview(GetInstance().GetResident(), GetInstance().GetHouse(), townData.FavorRef, townData.FavorPoint);
		}

		// for event logging
		ManagerBase<EventLogManager>.Instance.SetSceneData(EventKeys.TownRelation, this.townBag.Relation.ToString());
    ManagerBase<EventLogManager>.Instance.SetSceneData(EventKeys.TownID, this.townID.ToString());

		// transition to 'prepare loading' state
		GameManager.SetCurrentTownScenePhase(TownScenePhase.Prepare);

		return prevTownId;
	}

	void ApplyPayloadToScene()
	{
		GameManager.ResetGameMode(false);

		// my avatar data & position
		MyAvatarData myAvatar = GetInstance().GetMyAvatar();

		// The comparison uses the world scene just set by SwitchToNewSceneContext. The stored
		// position is reused only when the warp started in this town with the same interior ID as
		// the new scene.
		if (this.warpCtx != null               &&                               // if warped, and
			GetInstance().GetWorldScene().TownID     == this.warpCtx.preScene.TownID     &&   //   same town, and..
			GetInstance().GetWorldScene().InteriorID == this.warpCtx.preScene.InteriorID)     //   same indoor
		{
			// then restore position to be near to the warp origin
			myAvatar.Position = this.warpCtx.prePos;
			myAvatar.PositionChanged = true;
		}
		else
		{
			// otherwise, reposition it to be safe in the town; not the building, though
			myAvatar.Reposition(false, false, InstanceID.InvalidID, Vector3.zero);
		}

		// The outdoor grid for the current map type is loaded before any building, farm, tree or
		// other list is applied; the animal step below depends on these being placed.
		GridSystem.Instance.LoadOutdoor(GameManager.GetMapType());

		if (this.townBag.House != null) {
			// Each record or list from here on is applied only when the bag carries it; a null one
			// is skipped with no substitute.
			JobHelper.Run(Jobs.ApplyHouseInfo(this.townBag.House));
		}

		if (this.townBag.ShopList != null){
			JobHelper.Run(Jobs.ApplyShopInfo(this.townBag.ShopList));
		}

		if (this.townBag.WareHouseList != null){
			JobHelper.Run(Jobs.ApplyWareHouseInfo(this.townBag.WareHouseList));
		}
		if (this.townBag.SlotBuildingList != null){
			JobHelper.Run(Jobs.ApplySlotBuildingInfo(this.townBag.SlotBuildingList));
		}

		if (this.townBag.FarmList != null) {
			JobHelper.Run(Jobs.ApplyFarmList(this.townBag.FarmList));
		}
		if (this.townBag.RanchList != null) {
			JobHelper.Run(Jobs.ApplyRanchList(this.townBag.RanchList));
		}

		if (this.townBag.FieldDecoList != null) {
			JobHelper.Run(Jobs.ApplyFieldDecoList(this.townBag.FieldDecoList));
		}

		if (this.townBag.FactoryList != null) {
			JobHelper.Run(Jobs.ApplyFactoryList(this.townBag.FactoryList));
		}

		if (this.townBag.Aquarium != null) {
			JobHelper.Run(Jobs.ApplyAquariumInfo(this.townBag.Aquarium));
		}

		if (this.townBag.BeautyShop != null) {
			JobHelper.Run(Jobs.ApplyBeautyShopInfo(this.townBag.BeautyShop));
		}

		if (this.townBag.TreeList != null) {
			JobHelper.Run(Jobs.ApplyTreeList(this.townBag.TreeList));
		}

		if (this.townBag.SpecialtyMakerList != null) {
			JobHelper.Run(Jobs.ApplySpecialtyMakerList(this.townBag.SpecialtyMakerList));
		}

		if (this.townBag.NamePlateList != null) {
			JobHelper.Run(Jobs.ApplyNamePlateList(this.townBag.NamePlateList));
		}

		if (this.townBag.Laboratory != null) {
			JobHelper.Run(Jobs.ApplyLaboratoryInfo(this.townBag.Laboratory));
		}

		if (this.townBag.FacilityList != null) {
			JobHelper.Run(Jobs.ApplyfacilityList(this.townBag.FacilityList));
		}

        if (this.townBag.CraftShop != null) {
            JobHelper.Run(Jobs.ApplyCraftShopInfo(this.townBag.CraftShop));
        }

		// Day and night state is applied on every entry, with no null check, unlike the lists
		// above.
		JobHelper.Run(Jobs.ApplyTownDayNightChange(this.townBag.DayNightState));

		// initially register FieldSlot Components into 
		FieldSlot[] fieldSlotArray = GameManager.Scene.FieldSlot.GetComponentsInChildren<FieldSlot>(true);
		// Each FieldSlot is stored in the table under its own slotIndex; when two slots share an
		// index, the later one stays in the table.
		fieldSlotArray.All(a => DataManager.Instance.FieldSlots[a.slotIndex] = a);

		// Animal slots are gathered from the same FieldSlot root and indexed the same way.
		AnimalSlot[] animalSlotArray = GameManager.Scene.FieldSlot.GetComponentsInChildren<AnimalSlot>(true);
		animalSlotArray.All(a => DataManager.Instance.AnimalSlots[a.slotIndex] = a);

		// The group controller is created before the animal list can be applied further down.
		AnimalManager.Instance.CreateAnimalGroupController();

		List<int> configurationLog = null;
		// Sites load from the bag's site list before the shellfish slots, and the shellfish slots
		// load before the shellfish list is applied.
		SiteManager.Instance.LoadSlots(this.townBag.SiteList, ref configurationLog);
		ShellfishManager.Instance.LoadSlots();

		// configure Shellfish slots
		if (this.townBag.ShellfishList != null){
			JobHelper.Run(Jobs.ApplyShellfishList(this.townBag.ShellfishList));
		}

		// animals depends on FieldSlot & Shellfish & Buildings & Trees (grids)
		// animals can control only if your level is higher than level 5
		if (myAvatar.Level > 5 && ResourceHelper.IsFullAssetsLoaded() && this.townBag.AnimalList != null) {
			JobHelper.Run(Jobs.ApplyAnimalList(this.townBag.AnimalList));
		}

		if (this.townBag.LetterList != null) {
			JobHelper.Run(Jobs.ApplyLetterList(this.townBag.LetterList));
		}

        if (this.townBag.PackageList != null)
		{
			JobHelper.Run(Jobs.ApplyPackageList(this.townBag.PackageList));
		}

        if (this.townBag.PosyList != null)
        {
            JobHelper.Run(Jobs.ApplyPosyList(this.townBag.PosyList));
        }

        // The letter ad job runs only when IsInMyTown holds and the ad tool reports a letter ad
        // ready.
        if (GetInstance().IsInMyTown() && GameManager.Tools.ads.IsReadyLetterAd())
		{
			JobHelper.Run(Jobs.ApplyLetterAd());
		}


		DialogManager.Instance.SpawnSystemTalk();

		// remap own avatar & dweller IDs in MyAvatarData
		AvatarData me = AvatarManager.Instance.RemapAvatarID(myAvatar);

		// load NPC data
		NPCManager.Instance.Load();

		// register agents
		NPCManager.Instance.RegisterAgents();

		if (this.townBag.Raft != null)
		{
			JobHelper.Run(Jobs.SetRaft(this.townBag.Raft));
		}

		if (this.townBag.BoatList != null)
		{
			JobHelper.Run(Jobs.SetBoatList(this.townBag.BoatList));
		}

		// Field points are applied on every entry, with no null check.
		JobHelper.Run(Jobs.ApplyTownFieldPoint(this.townBag.FieldPoint));

		// The prop data refresh and the next pond fishing reservation happen only in the player's
		// own town; the action cue below is pushed for any town.
		if (GetInstance().IsInMyTown())
        {
            GetInstance().GetPropManage().RefreshDataList();
			JobHelper.Push(Jobs.ReserveNextPondFishing());
        }

		JobHelper.Push(Jobs.ApplyPondFishingActionCue());

		/// for guide tutorial
		/// fish guide book be static building 
		myAvatar.FishGuidebook = this.townBag.FishBook ?? new QuavaRix.FishBook();
		// Both the guidebook and its item list end up non-null, so readers can iterate the items
		// without checks.
		myAvatar.FishGuidebook.FishBookItemList = myAvatar.FishGuidebook.FishBookItemList ?? new List<QuavaRix.FishBookItem>();
		 
		JobHelper.Run(Jobs.TrackPondFishingContest());

        // The quest NPC update, dweller spawn and mail change are handed to JobHelper.Push rather
        // than run in place.
        JobHelper.Push(ManagerBase<QuestManager>.Instance.UpdateQuestNpcs());

        JobHelper.Push(Jobs.SpawnActiveDwellers());
		JobHelper.Push(Jobs.ApplyAvatarMailChange(null));
	}

	/// <summary>
	/// Livestock also comes from the ranch list. The ranch model is ensured loaded before livestock
	/// is applied, and Do calls this only after the payload and resident picture steps.
	/// </summary>
	private void ApplyLivestocks()
	{
		if (this.townBag.RanchList != null) {
			ManagerBase<RanchManager>.Instance.EnsureModelLoaded();
			JobHelper.Run(Jobs.ApplyLivestockList(this.townBag.RanchList));
		}
	}

	/// <summary>
	/// let's do it!
	/// </summary>
	public IEnumerator Do() {

		// save prev scene context
		this.prevWorldScene = new WorldSceneData(GetInstance().GetWorldScene());

		// prevents to referencing GridSystem & Etc
		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_BEFORE_CHANGING,
			"SCENE_BEFORE_CHANGING (@ConfigureTownJob)", 
			this.prevWorldScene);
		// Each yield return null suspends the job, so the before-changing event is raised one step
		// ahead of the scene switch.
		yield return null;

		DateTime startTime = DateTime.Now;

		// setup new scene context & controller
		this.SwitchToNewSceneContext();
		yield return null;

		// build world-scene state
		GameManager.RebuildWorldScene(13);
		yield return null;

		// data -> scene
		this.ApplyPayloadToScene();
		yield return null;

		// update spacialized ui controllers
		ManagerBase<UIManager>.Instance.PrepareResidentAvatarPicture();
		yield return null;

		// livestock gets to be treated after multiple stuff has done.
		this.ApplyLivestocks();
		yield return null;

		// A second consecutive yield adds one more step before the own-town payment request and
		// the scene events.
		yield return null;

		// check if my town
		if(GetInstance().IsInMyTown())
		{
			// Blueprint payment data is requested only in the player's own town, as a pushed
			// action.
			JobHelper.Push(new Core.Action(() => 
			{
				BlueprintStorage.Instance.RequestPaymentData ();
			}));
		}

		// Both events in this block carry the IDs from prevWorldScene, the scene that was left.
		if (this.visitIndoor == false)
		{
			// set town entered to inform listeners in advance
			GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_PREPARING,
				"SCENE_PREPARING (@ConfigureTownJob)", 
				new OutdoorSceneChangedEventArgs(
					this.prevWorldScene.TownID,
					this.prevWorldScene.BuildingID,
					this.prevWorldScene.BuildingRefID,
					this.prevWorldScene.InteriorID,
					this.prevWorldScene.InteriorRefID));
			yield return null;

			// for event logging - NOTE: simply set this log as 'last-scene'
			ManagerBase<EventLogManager>.Instance.SetSceneData(EventKeys.SceneEvent, "TOWN_CONFIGURED (@ConfigureTownJob)");

			// notify that the town is almost ready 
			GameManager.SetTownConfigured();

			GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_CHANGED,
				"SCENE_CHANGED (@ConfigureTownJob)", 
				new OutdoorSceneChangedEventArgs(
					this.prevWorldScene.TownID,
					this.prevWorldScene.BuildingID,
					this.prevWorldScene.BuildingRefID,
					this.prevWorldScene.InteriorID,
					this.prevWorldScene.InteriorRefID));
			yield return null;

			// transition to basic playing mode
			if(ManagerBase<UIManager>.Instance.GetCurrentState() 
				== UIState.Transition)
			{
				// The fade-in is pushed as an action. Its completion callback opens the road shop
				// if that was requested, resumes the tutorial, switches the UI to basic state and
				// refreshes the main quest NPCs.
				JobHelper.Push(new Core.Action(() => 
				{
					SceneHelper.GetSceneTransition().FadeIn(new Core.Action(() => 
					{
						// The warp context is cleared before the 0.5 second timer opens the
						// RoadShop widget, so a later fade-in for the same avatar does not open it
						// again.
						if (DataManager.Instance.GetMyAvatar().WarpCtx is WarpToOpenRoadShop)
						{
							DataManager.Instance.GetMyAvatar().WarpCtx = null;
							TimerManager.Instance.RunAfter(0.5f, _ => {
								ManagerBase<UIManager>.Instance.ChangeState( new UIStateGUIView("RoadShop Widget") );
							});
						}

						// continue tutorial-event after complete all process
						ManagerBase<CutsceneManager>.Instance.StartNextTutorial();
						ManagerBase<UIManager>.Instance.ChangeToBasicState();

						// refresh speech bubble for main quest
						ManagerBase<QuestManager>.Instance.MainQuestNpcSetting();
					}));
				}));

				// Load finished is sent only while the UI is in Transition state and the player is
				// not riding.
				if (AvatarManager.Instance.GetPlayerCharacter().onRiding == false)
					NetworkHelper.SendTownLoadFinished();
			}
		}

		if (this.townBag.RealTimeNotice != null) {
			JobHelper.Push(Jobs.ApplyRealTimeNotice(this.townBag.RealTimeNotice));
		}

		BeginnerGuide.SpawnBeginnerGuide();

		// Unused assets are unloaded both directly and through a pushed job; the event log
		// snapshot and the notification install come after that.
		GameManager.UnloadUnusedAssets(true, false);
		JobHelper.Push(Jobs.UnloadUnusedAssets());

		ManagerBase<EventLogManager>.Instance.SnapshotLog();

		JobHelper.Push(Jobs.InstallEventNotifications());
	}
}
