/*
 * Takes the town bag and server change lists and writes them into the DataManager's town, avatar
 * and social data, then keeps the scene's building, factory, facility and agent objects and any
 * open widgets in step with that data. Each public job is an iterator that does all its work on
 * the first MoveNext and then ends, so nothing happens until it is enumerated. Placement follows a
 * fixed order: data is registered first, a controller is created from it and spawned, and moves
 * update the data before the controller is relocated and unlocked. Add changes reuse the full-info
 * jobs through JobHelper.Run. The quest and skill helpers are plain methods, not jobs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// Jobs that put what the town bag and the server's answers hold into the DataManager's data and
/// set up the objects that show it.
/// </summary>
public static partial class Jobs
{
    // ----- the town bag's buildings and field objects

    /// <summary>
    /// 집 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyHouseInfo(House house)
    {
        // The house data carries its ref, grid position and direction; its interior is built next
        // and attached before the house is registered, so AddInterior can use the house's
        // InteriorId.
        HouseData houseData = new HouseData().Set(house.HouseRef, house.Pos, house.Direction);
        // The room inside, as the shops and the aquarium have theirs: the house's furniture and coverings.
        HouseInteriorData interiorData = new HouseInteriorData();
        // The deco list is passed as it comes; only the three covering lists get an empty list
        // when null, so the interior always holds a list for each of them.
        interiorData.SetDecoItems(house.DecoList);
        interiorData.AddWallpapers(house.WallPaperList ?? new List<WallPaper>());
        interiorData.AddLinoleums(house.LinoleumList ?? new List<Linoleum>());
        interiorData.AddParitions(house.PartitionList ?? new List<Partition>());
        houseData.SetInteriorData(interiorData);
        // Registration comes before CreateController, so the controller is made from data the
        // DataManager already holds.
        DataManager.Instance.AddBuilding(houseData);
        DataManager.Instance.AddInterior(houseData.InteriorId, interiorData);
        BuildingManager.Instance.CreateController(houseData).Spawn();
        // The work above runs on the first MoveNext; the job then ends without yielding a value.
        yield break;
    }

    /// <summary>
    /// 상점 정보를 반영합니다. A shop stands on the outdoor map's field slot of its number (looked up
    /// in the scene: the town's shops are set up before its field slots are listed).
    /// </summary>
    public static IEnumerator ApplyShopInfo(List<Shop> shopList)
    {
        // Passing true to GetComponentsInChildren also collects inactive slots, so a shop can find
        // its slot even when that slot's object is switched off.
        FieldSlot[] slots = GameManager.Scene.FieldSlot.GetComponentsInChildren<FieldSlot>(true);
        foreach (Shop shop in shopList)
        {
            // Array.Find returns the first slot whose slotIndex equals the shop number, or null
            // when there is none. For example, shop 3 takes the slot with slotIndex 3.
            FieldSlot slot = Array.Find(slots, a => a.slotIndex == shop.ShopNo);
            if (slot == null)
            {
                DCon.LogError("No field slot for shop " + shop.ShopNo);
                // A shop with no slot is logged and skipped; the rest of the list is still placed.
                continue;
            }
            GridPos gridPos = slot.GetGridPos();
            // The slot's grid cell is narrowed to short coordinates to fit the GrPos the building
            // data takes, and the slot, not the shop record, gives both position and direction.
            GrPos pos = new GrPos { X = (short)gridPos.gridX, Y = (short)gridPos.gridY };
            ShopData shopData = new ShopData().Set(shop.ShopNo, shop.ShopRef, pos, slot.direction);
            // The client's current network time is used as the build time, not a time from the
            // shop record.
            shopData.SetBuildAt(NetworkManager.Instance.Now, true);
            DataManager.Instance.AddBuilding(shopData);
            BuildingManager.Instance.CreateController(shopData).Spawn();
        }
        yield break;
    }

    /// <summary>
    /// 공장 목록을 반영합니다.
    /// </summary>
    public static IEnumerator ApplyFactoryList(List<Factory> factoryList)
    {
        foreach (Factory factory in factoryList)
        {
            // AddFactory returns the factory's data object under its number, and the lines that
            // follow fill it in place.
            FactoryData factoryData = DataManager.Instance.AddFactory(factory.FactoryNo);
            factoryData.Set(factory.FactoryNo, factory.FactoryRef);
            factoryData.SetPos(factory.Pos, factory.Direction);
            factoryData.SetState(factory.State, factory.BuildAt);
            factoryData.SetCapacity(factory.Capacity);
            // A null product list is left unset rather than replaced with an empty one.
            if (factory.ProductList != null)
                factoryData.SetProductList(factory.ProductList);

            FactoryController controller = FactoryManager.Instance.CreateController(factoryData);
            controller.Spawn();
            // The origin is recorded after Spawn, on the position data of the controller that was
            // just created, from the factory's stored position and direction.
            controller.GetPosData().SetOriginData(factory.Pos.ToGridPos(), factory.Direction);
        }
        yield break;
    }

    /// <summary>
    /// 공장에 새 생산품을 더합니다; the factory's marks follow its products.
    /// </summary>
    public static IEnumerator ApplyFactoryProductAdd(FactoryProductAddAck ack, long factoryId, int itemRefId)
    {
        // The product data is looked up, or added, by factory id. The new product gets its number,
        // finish time and state from the ack, and its item ref from the caller, because the ack
        // does not carry it.
        FactoryProductData productData = DataManager.Instance.TryAddFactoryProduct(factoryId);
        productData.Products.Add(new FactoryProduct
        {
            ProductNo = (int)ack.ProductNo,
            ItemRef = itemRefId,
            FinishAt = ack.FinishAt,
            State = ack.State,
        });
        FactoryController controller = FactoryManager.Instance.FindController(factoryId);
        // A factory with no controller in the scene still gets its data and widget updated; only
        // the controller's product marks are skipped.
        if (controller != null)
            controller.ResetProductState();
        RefreshFactoryWidget(factoryId);
        yield break;
    }

    /// <summary>
    /// The open factory widget shows the factory's new products and slots.
    /// </summary>
    static void RefreshFactoryWidget(long factoryId)
    {
        // The widget is only touched while it is active; otherwise the change stays in the data
        // alone.
        if (WidgetManager.Instance.IsWidgetActive("Factory Widget"))
            WidgetManager.Instance.GetWidget<FactoryWidget>("Factory Widget").ChangeFactoryStatus(factoryId);
    }

    /// <summary>
    /// 시설 목록을 반영합니다.
    /// </summary>
    public static IEnumerator ApplyfacilityList(List<Facility> facilityList)
    {
        foreach (Facility facility in facilityList)
        {
            FacilityData facilityData = DataManager.Instance.AddFacility(facility.FacilityNo);
            facilityData.Set(facility.FacilityNo, facility.FacilityRef);
            facilityData.SetPos(facility.Pos, facility.Direction);
            facilityData.SetState(facility.State, facility.BuildAt);

            FacilityController controller = FacilityManager.Instance.CreateController(facilityData);
            controller.Spawn();
            controller.GetPosData().SetOriginData(facility.Pos.ToGridPos(), facility.Direction);
        }
        yield break;
    }

    /// <summary>
    /// 수족관 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyAquariumInfo(Aquarium aquarium)
    {
        // The aquarium's blueprint row is looked up by its ref to get its GroupID and to build its
        // interior; the table's indexer decides what happens with an unknown ref.
        Blueprint.Aquarium aquariumRef = BlueprintStorage.Instance.Tables.Aquarium[aquarium.AquariumRef];
        AquariumData aquariumData = new AquariumData().Set(aquariumRef.GroupID, aquarium.AquariumRef, aquarium.Pos, aquarium.Direction);
        aquariumData.SetBuildingState(aquarium.BuildAt, aquarium.State);

        AquariumInteriorData interiorData = new AquariumInteriorData(aquariumData.InteriorId, aquariumRef);
        // A null fish list becomes an empty list, so the fish add and remove changes in
        // ApplyAquariumChange always find a list to work on.
        interiorData.FishList = aquarium.FishList ?? new List<Fish>();
        aquariumData.SetInteriorData(interiorData);

        // As with houses, the building data and its interior are both registered before the
        // controller is spawned.
        DataManager.Instance.AddBuilding(aquariumData);
        DataManager.Instance.AddInterior(aquariumData.InteriorId, interiorData);
        BuildingManager.Instance.CreateController(aquariumData).Spawn();
        yield break;
    }

    /// <summary>
    /// 수족관 변경 정보를 반영합니다: a new or upgraded aquarium, its place and the fish kept in
    /// it. (Tank help states are shown from the change itself and not kept.)
    /// </summary>
    public static IEnumerator ApplyAquariumChange(List<AquariumChangeBase> changes)
    {
        foreach (AquariumChangeBase change in changes)
        {
            // Each change is handled as one kind only: an add returns at once to the full-info
            // job, and the other kinds are tried in the order written.
            if (change.AquariumChangeAdd != null)
            {
                JobHelper.Run(ApplyAquariumInfo(change.AquariumChangeAdd.NewAquarium));
                continue;
            }
            // The aquarium is looked up by type alone, with no id, so every non-add change goes to
            // the one aquarium the DataManager returns; with none, those changes are skipped.
            AquariumData aquariumData = DataManager.Instance.GetBuilding<AquariumData>();
            if (aquariumData == null)
                continue;
            if (change.AquariumChangeState != null)
            {
                // A state change can also carry a new ref, as in an upgrade, so the ref is set
                // together with the build time and state.
                aquariumData.SetAquariumRefID(change.AquariumChangeState.AquariumRef);
                aquariumData.SetBuildingState(change.AquariumChangeState.BuildAt, change.AquariumChangeState.State);
            }
            else if (change.AquariumChangeMove != null)
            {
                // The new place goes into the data first; the controller is then moved to the
                // data's grid position and direction as its new origin, and unlocked so it can be
                // used again.
                aquariumData.SetPos(change.AquariumChangeMove.Pos, change.AquariumChangeMove.Direction);
                BuildingController controller = BuildingManager.Instance.FindController(aquariumData.ID);
                controller.RelocateAsOrigin(aquariumData.GridPos, aquariumData.Direction);
                controller.Locked = false;
            }
            else if (change.AquariumChangeFishAdd != null)
            {
                // A fish is appended as sent, with no check for a fish of the same number already
                // held.
                aquariumData.InteriorData.FishList.Add(change.AquariumChangeFishAdd.NewFish);
            }
            else if (change.AquariumChangeFishRemove != null)
            {
                // Removal matches on FishNo, so every fish with that number is taken out, and an
                // unknown number removes nothing.
                aquariumData.InteriorData.FishList.RemoveAll(a => a.FishNo == change.AquariumChangeFishRemove.FishNo);
            }
        }
        yield break;
    }

    /// <summary>
    /// 미용실 정보를 반영합니다. A beauty shop of another grade (an upgrade) takes the place of the
    /// one standing.
    /// </summary>
    public static IEnumerator ApplyBeautyShopInfo(BeautyShop beautyShop)
    {
        // A new data object is always built from the beauty shop record, with its build state and
        // an interior made for its ref.
        BeautyShopData shopData = new BeautyShopData().Set(beautyShop.BeautyShopRef, beautyShop.Pos, beautyShop.Direction);
        shopData.SetBuildingState(beautyShop.BuildAt, beautyShop.State);

        BeautyShopInteriorData interiorData = new BeautyShopInteriorData(shopData.InteriorId, shopData.BeautyShopRef);
        shopData.SetInteriorData(interiorData);

        // The controller under the new data's ID is destroyed before the new one is spawned, so
        // the shop of the old grade is not left standing beside the new one.
        BuildingManager.Instance.DestroyController(shopData.ID);
        DataManager.Instance.AddBuilding(shopData);
        DataManager.Instance.AddInterior(shopData.InteriorId, interiorData);
        BuildingManager.Instance.CreateController(shopData).Spawn();
        yield break;
    }

    /// <summary>
    /// 마을 필드 포인트를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyTownFieldPoint(int fieldPoint)
    {
        // The field point is set on the town that GetTown returns, the one shown.
        DataManager.Instance.GetTown().FieldPoint = fieldPoint;
        yield break;
    }

    /// <summary>
    /// 마을의 낮밤 상태를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyTownDayNightChange(TownDayNightState state)
    {
        // This overload sets a single state directly; the list overload further down applies day
        // and night changes from a change list.
        DataManager.Instance.GetTown().TownDayNightState = state;
        yield break;
    }

    /// <summary>
    /// 공장 변경 정보를 반영합니다. Changes for unknown factory numbers are ignored.
    /// </summary>
    public static IEnumerator ApplyFactoryChange(List<FactoryChangeBase> changes)
    {
        foreach (FactoryChangeBase change in changes)
        {
            if (change.FactoryChangeAdd != null)
            {
                // A new factory goes through ApplyFactoryList with a one-item list, so it is
                // registered, spawned and given its origin exactly as at load.
                JobHelper.Run(ApplyFactoryList(new List<Factory> { change.FactoryChangeAdd.NewFactory }));
            }
            else if (change.FactoryChangeMove != null)
            {
                // Moves for factory numbers with no data are skipped, leaving any controller where
                // it stands.
                FactoryData factoryData = DataManager.Instance.GetFactory(change.FactoryChangeMove.FactoryNo);
                if (factoryData == null)
                    continue;
                factoryData.SetPos(change.FactoryChangeMove.Pos, change.FactoryChangeMove.Direction);
                FactoryController controller = FactoryManager.Instance.FindController(change.FactoryChangeMove.FactoryNo);
                // The controller is found by the factory number and placed at the data's new grid
                // position, then unlocked.
                controller.RelocateAsOrigin(factoryData.GridPos, factoryData.Direction);
                controller.Locked = false;
            }
            else if (change.FactoryChangeRemove != null)
            {
                // Removal checks that the data exists first; the data is deleted before the
                // controller is destroyed.
                if (DataManager.Instance.GetFactory(change.FactoryChangeRemove.FactoryNo) == null)
                    continue;
                DataManager.Instance.DelFactory(change.FactoryChangeRemove.FactoryNo);
                FactoryManager.Instance.DestroyController(change.FactoryChangeRemove.FactoryNo);
            }
            else if (change.FactoryChangeState != null)
            {
                FactoryData factoryData = DataManager.Instance.GetFactory(change.FactoryChangeState.FactoryNo);
                // A state change updates only the data; the controller is not touched here.
                if (factoryData != null)
                    factoryData.SetState(change.FactoryChangeState.State, change.FactoryChangeState.BuildAt);
            }
        }
        yield break;
    }

    /// <summary>
    /// 시설 변경 정보를 반영합니다. Changes for unknown facility numbers are ignored.
    /// </summary>
    public static IEnumerator ApplyFacilityChange(List<FacilityChangeBase> changes)
    {
        foreach (FacilityChangeBase change in changes)
        {
            if (change.FacilityChangeAdd != null)
            {
                // Facilities follow the same path as factories: an add reuses ApplyfacilityList
                // with one item, and moves, removals and state changes mirror the factory
                // branches.
                JobHelper.Run(ApplyfacilityList(new List<Facility> { change.FacilityChangeAdd.NewFacility }));
            }
            else if (change.FacilityChangeMove != null)
            {
                FacilityData facilityData = DataManager.Instance.GetFacility(change.FacilityChangeMove.FacilityNo);
                if (facilityData == null)
                    continue;
                facilityData.SetPos(change.FacilityChangeMove.Pos, change.FacilityChangeMove.Direction);
                FacilityController controller = FacilityManager.Instance.FindController(change.FacilityChangeMove.FacilityNo);
                controller.RelocateAsOrigin(facilityData.GridPos, facilityData.Direction);
                controller.Locked = false;
            }
            else if (change.FacilityChangeRemove != null)
            {
                // An unknown facility number is skipped before anything is deleted or destroyed.
                if (DataManager.Instance.GetFacility(change.FacilityChangeRemove.FacilityNo) == null)
                    continue;
                DataManager.Instance.DelFacility(change.FacilityChangeRemove.FacilityNo);
                FacilityManager.Instance.DestroyController(change.FacilityChangeRemove.FacilityNo);
            }
            else if (change.FacilityChangeState != null)
            {
                FacilityData facilityData = DataManager.Instance.GetFacility(change.FacilityChangeState.FacilityNo);
                if (facilityData != null)
                    facilityData.SetState(change.FacilityChangeState.State, change.FacilityChangeState.BuildAt);
            }
        }
        yield break;
    }

    /// <summary>
    /// 뽑기 결과를 알림 목록에 더합니다.
    /// </summary>
    public static IEnumerator ApplyGachaChange(List<GachaChangeBase> changes)
    {
        // Only pick changes are kept; they are appended to the avatar's GachaNoti in the order
        // they came, and any other kind is ignored.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        foreach (GachaChangeBase change in changes)
        {
            if (change.GachaChangePick != null)
                myAvatar.GachaNoti.Add(change.GachaChangePick);
        }
        yield break;
    }

    /// <summary>
    /// 마을의 낮밤 변경을 반영합니다; the last change wins.
    /// </summary>
    public static IEnumerator ApplyTownDayNightChange(List<TownChangeBase> changes)
    {
        foreach (TownChangeBase change in changes)
        {
            // Every day-night change is written in turn, so when a list holds several, the last
            // one is the state that remains.
            if (change.TownChangeDayNight != null)
                DataManager.Instance.GetTown().TownDayNightState = change.TownChangeDayNight.NewState;
        }
        yield break;
    }

    public static IEnumerator ApplyTownNameChange(string townName)
    {
        // The name goes to the player's own town through GetMyTown, even while another town is
        // shown.
        DataManager.Instance.GetMyTown().Name = townName;
        yield break;
    }

    /// <summary>
    /// 뗏목 정보를 반영합니다.
    /// </summary>
    public static IEnumerator SetRaft(Raft raft)
    {
        DataManager.Instance.SetRaft(new RaftData(raft));
        yield break;
    }

    /// <summary>
    /// 배 목록을 반영합니다; the boats are kept by their ref.
    /// </summary>
    public static IEnumerator SetBoatList(List<Boat> boatList)
    {
        // The boats are gathered into a fresh dictionary keyed by BoatRef, and SetBoatList then
        // replaces the whole set; an empty list leaves no boats.
        Dictionary<int, BoatData> boats = new Dictionary<int, BoatData>();
        foreach (Boat boat in boatList)
        {
            // Assigning by key means a later boat with the same ref replaces an earlier one; for
            // example, two boats with ref 4 leave only the second.
            boats[boat.BoatRef] = new BoatData(boat);
        }
        DataManager.Instance.SetBoatList(boats);
        yield break;
    }

    public static IEnumerator ApplyFactoryCapaUpgrade(long factoryId, short capacity)
    {
        FactoryData factoryData = DataManager.Instance.GetFactory(factoryId);
        // The capacity is only set when the factory is known, but the open factory widget is
        // refreshed either way.
        if (factoryData != null)
            factoryData.SetCapacity(capacity);
        RefreshFactoryWidget(factoryId);
        yield break;
    }

    // ----- quests and skills, applied at once within ApplyNonAssets and ApplyAssets

    /// <summary>
    /// 메인 퀘스트 변경 정보를 반영합니다. A quest that moved on without a talk is marked new.
    /// </summary>
    static void ApplyQuestChanges(List<MainQuestChangeBase> changes, bool callByDialog)
    {
        foreach (MainQuestChangeBase change in changes)
        {
            // Only set changes are applied; other change kinds in the list are passed over.
            if (change.MainQuestChangeSet == null)
                continue;
            // Only the main quest slot is filled. The other slots get null, and the stored
            // lastEventQuestTime is passed back so it stays the same.
            QuestManager.Instance.SetQuestData(change.MainQuestChangeSet.NewMainQuest, null, null, null, QuestManager.Instance.lastEventQuestTime);
            // The new flag is set on the quest data after SetQuestData has stored it. A change
            // from dialog gives isNew false, and any other source gives true.
            if (QuestManager.Instance.MainQuestData != null)
                QuestManager.Instance.MainQuestData.isNew = !callByDialog;
        }
        // The quest notification is updated once per call, after the whole list, even when no
        // change applied.
        QuestManager.Instance.UpdateQuestNotification();
    }

    /// <summary>
    /// 서브 퀘스트 변경 정보를 반영합니다. A quest that moved on without a talk is marked new.
    /// </summary>
    static void ApplyQuestChanges(List<SideQuestChangeBase> changes, bool callByDialog)
    {
        foreach (SideQuestChangeBase change in changes)
        {
            if (change.SideQuestChangeSet == null)
                continue;
            // Only the side quest slot is filled, with the same null slots and event quest time as
            // in the main quest method.
            QuestManager.Instance.SetQuestData(null, change.SideQuestChangeSet.NewSideQuest, null, null, QuestManager.Instance.lastEventQuestTime);
            if (QuestManager.Instance.SideQuestData != null)
                QuestManager.Instance.SideQuestData.isNew = !callByDialog;
        }
        QuestManager.Instance.UpdateQuestNotification();
    }

    /// <summary>
    /// 이벤트 퀘스트 변경 정보를 반영합니다: new or advanced quests (an advanced one takes the
    /// place of the one held), and removed ones. The goods held are counted again for them.
    /// </summary>
    static void ApplyQuestChanges(List<EventQuestChangeBase> changes)
    {
        foreach (EventQuestChangeBase change in changes)
        {
            if (change.EventQuestChangeSet != null)
            {
                // Any held event quest with the same ref is removed before the new one is set, so
                // an advanced quest replaces the old entry instead of being added beside it.
                QuestManager.Instance.EventQuestDataList.RemoveAll(q => q.refId == change.EventQuestChangeSet.NewEventQuest.EventQuestRef);
                List<EventQuest> quests = new List<EventQuest> { change.EventQuestChangeSet.NewEventQuest };
                QuestManager.Instance.SetQuestData(null, null, null, quests, QuestManager.Instance.lastEventQuestTime);
            }
            else if (change.EventQuestChangeRemove != null)
            {
                // A removal passes only the quest's ref to the QuestManager.
                QuestManager.Instance.EventQuestRemove(change.EventQuestChangeRemove.EventQuestRef);
            }
        }
        // lastStuffChanged goes back to the default DateTime, DateTime.MinValue, once per batch,
        // after every change has been applied.
        QuestManager.Instance.lastStuffChanged = new DateTime();
        QuestManager.Instance.UpdateQuestNotification();
    }

    /// <summary>
    /// 타임 오더 변경 정보를 반영합니다.
    /// </summary>
    static void ApplyTimeOrderChanges(List<TimeOrderChangeBase> changes)
    {
        foreach (TimeOrderChangeBase change in changes)
        {
            // Only set changes fill time order data; other kinds are skipped, but the notification
            // below is still updated.
            if (change.TimeOrderChangeSet != null)
                QuestManager.Instance.FillTimeOrderData(change.TimeOrderChangeSet.NewTimeOrder);
        }
        QuestManager.Instance.UpdateQuestNotification();
    }

    /// <summary>
    /// 스킬 변경 정보를 반영합니다: the skill's new level and exp; a skill not held yet is added.
    /// </summary>
    static void ApplySkillChange(List<SkillChangeBase> changes)
    {
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        foreach (SkillChangeBase change in changes)
        {
            // Only exp changes are applied; a change without one is skipped.
            SkillChangeExp changeSet = change.SkillChangeExp;
            if (changeSet == null)
                continue;
            // The avatar's skill is found by its type. When none is held, a new skill of that type
            // is added, and then it takes the sent level and exp; for example, a first change with
            // level 2 and exp 30 adds a skill with level 2 and exp 30.
            AvatarSkill skill = myAvatar.AvatarSkills.Find(a => a.SkillType == changeSet.SkillType);
            if (skill == null)
            {
                skill = new AvatarSkill { SkillType = changeSet.SkillType };
                myAvatar.AvatarSkills.Add(skill);
            }
            skill.SkillLevel = changeSet.NewSkillLevel;
            skill.SkillExp = changeSet.NewSkillExp;
        }
    }

    // ----- achievements and bingo

    /// <summary>
    /// 업적 변경 정보를 반영합니다: an achievement replaces the one of its group.
    /// </summary>
    public static IEnumerator ApplyAchievementChange(List<AchievementChangeBase> changes)
    {
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        foreach (AchievementChangeBase change in changes)
        {
            if (change.AchievementChangeSet == null)
                continue;
            Achievement achievement = change.AchievementChangeSet.NewAchievement;
            // Every achievement of the same group is removed before the new one is added, so each
            // change leaves exactly one entry for its group; an achievement in group 7 replaces
            // whatever group 7 held.
            myAvatar.Achievements.RemoveAll(a => a.GroupRef == achievement.GroupRef);
            myAvatar.Achievements.Add(achievement);
            // An open achievement list redraws the achievement's slot and the total.
            if (WidgetManager.Instance.IsWidgetActive("Achieve Widget"))
                WidgetManager.Instance.GetWidget<AchieveWidget>("Achieve Widget").SetupView(achievement);
        }
        yield break;
    }

    /// <summary>
    /// 빙고 변경 정보를 반영합니다: a new board, or boxes and lines by their number.
    /// </summary>
    public static IEnumerator ApplyBingoChange(List<BingoChangeBase> changes)
    {
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        foreach (BingoChangeBase change in changes)
        {
            // A new board replaces the whole bingo. Box and line changes are applied only once a
            // board exists, and each one replaces the entry with the same number.
            if (change.BingoChangeBoard != null)
            {
                myAvatar.Bingo = change.BingoChangeBoard.NewBingo;
            }
            else if (change.BingoChangeBox != null && myAvatar.Bingo != null)
            {
                BingoBox box = change.BingoChangeBox.NewBox;
                int index = myAvatar.Bingo.BoxList.FindIndex(a => a.BoxNo == box.BoxNo);
                // FindIndex returns -1 when no box has that number, so a box that is not on the
                // board is dropped.
                if (index >= 0)
                    myAvatar.Bingo.BoxList[index] = box;
            }
            else if (change.BingoChangeLine != null && myAvatar.Bingo != null)
            {
                BingoLine line = change.BingoChangeLine.NewLine;
                int index = myAvatar.Bingo.LineList.FindIndex(a => a.LineNo == line.LineNo);
                if (index >= 0)
                    myAvatar.Bingo.LineList[index] = line;
            }
        }
        // BingoChanged is set after every call, even when the list is empty or no change matched.
        myAvatar.BingoChanged = true;
        yield break;
    }

    // ----- my road shop and the dwellers

    static RoadShop GetMyRoadShop()
    {
        TownData myTown = DataManager.Instance.GetMyTown();
        // When the player has no own town data, there is no road shop, and the callers then leave
        // their data alone.
        return myTown != null ? myTown.RoadShop : null;
    }

    /// <summary>
    /// Applies road shop changes to the shop of the town shown: my own, or the visited town's
    /// whose goods I bought.
    /// </summary>
    public static IEnumerator ApplyRoadShopChange(List<RoadShopChangeBase> changes)
    {
        // GetTown is read when this method is called, but the returned iterator only applies the
        // changes once it is enumerated.
        return ApplyRoadShopChange(changes, DataManager.Instance.GetTown());
    }

    /// <summary>
    /// Applies road shop changes that the server sends unasked: they are my own shop's, wherever I am.
    /// </summary>
    public static IEnumerator ApplyMyRoadShopChange(List<RoadShopChangeBase> changes)
    {
        return ApplyRoadShopChange(changes, DataManager.Instance.GetMyTown());
    }

    static IEnumerator ApplyRoadShopChange(List<RoadShopChangeBase> changes, TownData town)
    {
        // With no town or no road shop, the iterator ends without applying anything.
        RoadShop roadShop = town != null ? town.RoadShop : null;
        if (roadShop == null)
            yield break;
        // A missing item list becomes an empty one, so the add branch below always has a list to
        // use.
        if (roadShop.RoadShopItemList == null)
            roadShop.RoadShopItemList = new List<RoadShopItem>();
        foreach (RoadShopChangeBase change in changes)
        {
            if (change.RoadShopChangeItemAdd != null)
            {
                RoadShopItem item = change.RoadShopChangeItemAdd.NewItem;
                // An added item replaces any item in the same slot, so a slot never holds two
                // items after an add.
                roadShop.RoadShopItemList.RemoveAll(a => a.SlotNo == item.SlotNo);
                roadShop.RoadShopItemList.Add(item);
            }
            else if (change.RoadShopChangeItemRemove != null)
            {
                roadShop.RoadShopItemList.RemoveAll(a => a.SlotNo == change.RoadShopChangeItemRemove.SlotNo);
            }
            else if (change.RoadShopChangeItemSellingState != null)
            {
                RoadShopChangeItemSellingState state = change.RoadShopChangeItemSellingState;
                // Selling state, buyer id and nickname are only updated for an item already in
                // that slot; a change for an empty slot is dropped.
                RoadShopItem item = roadShop.RoadShopItemList.Find(a => a.SlotNo == state.SlotNo);
                if (item != null)
                {
                    item.SellingState = state.SellingState;
                    item.BuyerId = state.BuyerId;
                    item.Nickname = state.Nickname;
                }
            }
            else if (change.RoadShopChangeCapacity != null)
            {
                // Capacity and notice are plain replacements of the shop's values.
                roadShop.Capacity = change.RoadShopChangeCapacity.Capacity;
            }
            else if (change.RoadShopChangeNotice != null)
            {
                roadShop.Notice = change.RoadShopChangeNotice.Notice;
            }
        }
    }

    public static IEnumerator ApplyMyRoadShopCanAdAt(DateTime canAdvertAt)
    {
        RoadShop roadShop = GetMyRoadShop();
        // Without an own road shop, the new advert time is dropped.
        if (roadShop != null)
            roadShop.CanAdvertAt = canAdvertAt;
        yield break;
    }

    public static IEnumerator ApplyMyRoadShopAdState(short slotNo, RoadShopItemAdvertState advertState)
    {
        RoadShop roadShop = GetMyRoadShop();
        // The item is found by slot number only when both the shop and its item list exist; any
        // missing step leaves item null, and the state is not set.
        RoadShopItem item = roadShop != null && roadShop.RoadShopItemList != null ? roadShop.RoadShopItemList.Find(a => a.SlotNo == slotNo) : null;
        if (item != null)
            item.AdvertState = advertState;
        yield break;
    }

    /// <summary>
    /// 주민 행동 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyDwellerActionChanges(List<DwellerActionChangeBase> changes)
    {
        // Dweller changes go to the town shown, whose Dwellers list is searched by group ref.
        TownData town = DataManager.Instance.GetTown();
        foreach (DwellerActionChangeBase change in changes)
        {
            if (change.DwellerActionChangeCapacity != null)
            {
                town.DwellerActionCapacity = change.DwellerActionChangeCapacity.DwellerActionCapacity;
            }
            else if (change.DwellerActionChangeState != null)
            {
                DwellerData dweller = town.Dwellers.Find(a => a.GroupID == change.DwellerActionChangeState.DwellerGroupRef);
                if (dweller != null)
                {
                    dweller.ActionState = change.DwellerActionChangeState.ActionState;
                    // The dweller's request lock is cleared once its new action state has arrived.
                    dweller.isRequestLock = false;
                    // At work the resident walks the town; stopped, it goes home.
                    AgentData agent = AgentManager.Instance.GetAgent(new InstanceID(IdentifierType.Npc, dweller.NpcRef.ID));
                    // A Running dweller's agent is moved into the outdoor Walk state; any other
                    // state despawns the agent.
                    if (dweller.ActionState == DwellerActionState.Running)
                        AgentManager.Instance.ChangeState(agent.agentID, NTAgentStateOutdoorFixed.Walk);
                    else
                        AgentManager.Instance.Despawn(agent);
                }
            }
        }
        yield break;
    }

    // ----- my avatar's timed resources

    public static IEnumerator ApplyAquariumFishFeedChange(AquariumFishFeedInfo info)
    {
        // The avatar's feed, water bucket and hand info below are each replaced whole by the info
        // the server sends.
        DataManager.Instance.GetMyAvatar().AquariumFeed = info;
        yield break;
    }

    public static IEnumerator ApplyFarmWaterChange(FarmWaterBucketInfo info)
    {
        DataManager.Instance.GetMyAvatar().WaterBucket = info;
        yield break;
    }

    public static IEnumerator ApplySpecialtyHandInfo(AvatarSpecialtyMakerHandInfo info)
    {
        DataManager.Instance.GetMyAvatar().MyHandInfo = info;
        yield break;
    }

    /// <summary>
    /// 미용실에서 새로 산 의상 목록을 더합니다.
    /// </summary>
    public static IEnumerator ApplyBeautyBougthChange(List<int> newBoughtList)
    {
        // New refs are appended to the avatar's bought list in place, and ones already held are
        // skipped; for example, [3, 5] with [5, 7] becomes [3, 5, 7].
        List<int> bought = DataManager.Instance.GetMyAvatar().OutfitBeautyBoughtList;
        foreach (int equipmentRef in newBoughtList)
        {
            if (!bought.Contains(equipmentRef))
                bought.Add(equipmentRef);
        }
        yield break;
    }

    // ----- social

    public static IEnumerator ApplyFriendList(FriendPaper paper)
    {
        // Each friend-type list takes the received page through AddPage on its own store in the
        // DataManager; the six methods differ only in which store they use.
        DataManager.Instance.GetFriend().AddPage(paper);
        yield break;
    }

    public static IEnumerator ApplyFBFriendList(FriendPaper paper)
    {
        DataManager.Instance.GetFBFriend().AddPage(paper);
        yield break;
    }

    public static IEnumerator ApplyFollowerList(FriendPaper paper)
    {
        DataManager.Instance.GetFollower().AddPage(paper);
        yield break;
    }

    public static IEnumerator ApplyHelperList(FriendPaper paper)
    {
        DataManager.Instance.GetHelper().AddPage(paper);
        yield break;
    }

    public static IEnumerator ApplyHandHelpNeederList(FriendPaper paper)
    {
        DataManager.Instance.GetHandHelpNeeder().AddPage(paper);
        yield break;
    }

    public static IEnumerator ApplySupplyHelpNeederList(FriendPaper paper)
    {
        DataManager.Instance.GetSupplyHelpNeeder().AddPage(paper);
        yield break;
    }

    /// <summary>
    /// 아바타 프로필을 캐시합니다. A profile widget waiting for it shows it; a visitor in the town takes
    /// its name and looks.
    /// </summary>
    public static IEnumerator ApplyAvatarSocialInfo(long avatarId, AvatarPreview preview)
    {
        // Cached social data for the avatar is reused when present, otherwise a new one is made.
        // The preview is set with zero for the three other values, and the result is stored back
        // under the avatar id.
        SocialData social = DataManager.Instance.GetAvatarSocialInfo(avatarId) ?? new SocialData();
        social.SetAvatarPreview(avatarId, preview, 0, 0, 0);
        DataManager.Instance.SetAvatarSocialInfo(avatarId, social);
        // After caching, the preview is handed to the AvatarManager for the same avatar id, and an
        // active profile widget fetches the data for that id.
        AvatarManager.Instance.ApplyPreview(avatarId, preview);
        if (WidgetManager.Instance.IsWidgetActive("SocialInfo Widget"))
            WidgetManager.Instance.GetWidget<MySocialInfoWidget>("SocialInfo Widget").FetchData(avatarId);
        yield break;
    }

    /// <summary>
    /// 도로상점 광고지를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyRoadShopAdItems(RoadShopAdvertPaperAck ack)
    {
        // The advert paper is stored first. The widget is fetched without checking whether it is
        // active, and it is started with the same paper whenever GetWidget returns one.
        DataManager.Instance.GetAdRoadShop().SetAdvertPaper(ack.AdvertPaper);
        AdPaperWidget widget = WidgetManager.Instance.GetWidget<AdPaperWidget>("AdPaper Widget");
        if (widget != null)
            widget.StartAdPaperWidget(ack.AdvertPaper);
        yield break;
    }
}
