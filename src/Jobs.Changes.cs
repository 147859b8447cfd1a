/*
 * Applies the server's change lists to the data held by DataManager and to the town's scene
 * objects: building, field, ranch and NPC controllers, open widgets and timers. Each Apply*Change
 * coroutine walks its list and acts on the first non-null sub-record of each entry, checked in a
 * fixed order (add, remove, move, state or set), so an entry carrying several takes only one
 * branch. Add branches wrap the new record in a one-item list, or pass it on alone, and run the
 * matching *Info or *List job through JobHelper.Run. Every job does its work before its single
 * yield break. Three groups of timers (contest, pond tokens, event expiry) live in static fields,
 * and each is cancelled and re-armed when its job runs again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// Jobs that put the server's change lists (the XChangeBase structs of the acks) into the
/// DataManager's data and the objects of the town that show them.
/// </summary>
public static partial class Jobs
{
    // ----- buildings

    /// <summary>
    /// 집 변경 정보를 반영합니다: the house moved or upgraded.
    /// </summary>
    public static IEnumerator ApplyHouseChange(List<HouseChangeBase> changes)
    {
        // A null house ends the job before any entry is read, so a whole list that arrives without
        // a house loaded is dropped.
        HouseData houseData = DataManager.Instance.GetMyHouse();
        if (houseData == null)
            yield break;
        foreach (HouseChangeBase change in changes)
        {
            // Move is tested before upgrade, so an entry that carries both only moves the house.
            if (change.HouseChangeMove != null)
            {
                // The data is written first because RelocateBuilding reads GridPos and Direction
                // back from it, not from the change.
                houseData.SetPos(change.HouseChangeMove.Pos, change.HouseChangeMove.Direction);
                RelocateBuilding(houseData);
            }
            else if (change.HouseChangeUpgrade != null)
            {
                // The ref changes before the interior is registered, so InteriorId and
                // InteriorData are read for the new grade.
                houseData.SetHouseRefID(change.HouseChangeUpgrade.HouseRef);
                // The room is found under the next grade's interior; its model stands in the old one's place.
                DataManager.Instance.AddInterior(houseData.InteriorId, houseData.InteriorData);
                // The old controller is destroyed and a new one is created from the same
                // houseData, so the model is rebuilt for the new ref while the ID stays the same.
                BuildingManager.Instance.DestroyController(houseData.ID);
                BuildingManager.Instance.CreateController(houseData).Spawn();
            }
        }
    }

    /// <summary>
    /// Moves a building's live controller to the position already stored in its data and unlocks
    /// it. Callers must call SetPos on the data first. A building with no controller keeps only its
    /// data change.
    /// </summary>
    static void RelocateBuilding(BuildingData data)
    {
        BuildingController controller = BuildingManager.Instance.FindController(data.ID);
        if (controller == null)
            return;
        // The controller takes the data's grid position and direction as its new origin.
        controller.RelocateAsOrigin(data.GridPos, data.Direction);
        // The controller is unlocked after every relocation, whatever its Locked value was before.
        controller.Locked = false;
    }

    /// <summary>
    /// 상점 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyShopChange(List<ShopChangeBase> changes)
    {
        // An entry with neither an add nor a remove record is passed over.
        foreach (ShopChangeBase change in changes)
        {
            if (change.ShopChangeAdd != null)
            {
                // The new shop goes through ApplyShopInfo as a one-item list, the same path the
                // full shop list takes.
                JobHelper.Run(ApplyShopInfo(new List<Shop> { change.ShopChangeAdd.NewShop }));
            }
            else if (change.ShopChangeRemove != null)
            {
                // Remove builds the key from IdentifierType.Shop and the shop number. The
                // controller and the data are both looked up with this one InstanceID.
                InstanceID shopID = new InstanceID(IdentifierType.Shop, change.ShopChangeRemove.ShopNo);
                // The controller goes first, while its data is still registered, and the record is
                // deleted after it.
                BuildingManager.Instance.DestroyController(shopID);
                DataManager.Instance.DelBuilding(shopID);
            }
        }
        yield break;
    }

    /// <summary>
    /// 창고 정보를 반영합니다. A warehouse is a plain building on the field; its grade sets the
    /// capacity of the storage of its kind (the silo holds seeds, the barn stuff).
    /// </summary>
    public static IEnumerator ApplyWareHouseInfo(List<WareHouseBuilding> wareHouseList)
    {
        // Each warehouse gets a plain BuildingData, and its ref only sets storage capacity. No
        // controller is created here.
        foreach (WareHouseBuilding wareHouse in wareHouseList)
        {
            BuildingData data = new BuildingData();
            // The warehouse is keyed by IdentifierType.WareHouse and its number, and
            // InstanceID.InvalidID is passed as Set's second argument.
            data.Set(new InstanceID(IdentifierType.WareHouse, wareHouse.WareHouseNo), InstanceID.InvalidID, wareHouse.Pos, wareHouse.Direction);
            DataManager.Instance.AddBuilding(data);
            // Storage is set once per warehouse. When two warehouses of the same storage type are
            // in the list, the later one's ref and capacity stay.
            SetWareHouseRef(wareHouse.WareHouseRef);
        }
        yield break;
    }

    /// <summary>
    /// Finds the warehouse blueprint and writes its id and capacity into one of the avatar's
    /// storages. A Silo type picks SeedStorage and every other type picks StuffStorage.
    /// </summary>
    static void SetWareHouseRef(int wareHouseRefID)
    {
        Blueprint.WareHouse wareHouseRef = BlueprintStorage.Instance.Tables.WareHouse[wareHouseRefID];
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        // For example, a ref whose Type is Silo and whose Capacity is 50 leaves SeedStorage with
        // WareHouseRef set to that id and Capacity set to 50, and StuffStorage untouched.
        StorageStuffData storage = wareHouseRef.Type == Blueprint.StuffType.Silo ? myAvatar.SeedStorage : myAvatar.StuffStorage;
        storage.WareHouseRef = wareHouseRefID;
        storage.Capacity = wareHouseRef.Capacity;
    }

    /// <summary>
    /// 창고 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyWareHouseChange(List<WareHouseChangeBase> changes)
    {
        // The entries are tested in the order add, move, state.
        foreach (WareHouseChangeBase change in changes)
        {
            if (change.WareHouseChangeAdd != null)
            {
                // An added warehouse goes through ApplyWareHouseInfo, so its storage capacity is
                // set as well as its building data.
                JobHelper.Run(ApplyWareHouseInfo(new List<WareHouseBuilding> { change.WareHouseChangeAdd.NewWareHouse }));
            }
            else if (change.WareHouseChangeMove != null)
            {
                // Move changes only the stored position and direction, and no controller is looked
                // up. A warehouse number that is not registered is passed over.
                BuildingData data = DataManager.Instance.GetBuilding(new InstanceID(IdentifierType.WareHouse, change.WareHouseChangeMove.WareHouseNo));
                if (data != null)
                    data.SetPos(change.WareHouseChangeMove.Pos, change.WareHouseChangeMove.Direction);
            }
            else if (change.WareHouseChangeState != null)
            {
                // A state change carries only the new ref. It updates the matching storage's ref
                // and capacity and leaves the building record as it is.
                SetWareHouseRef(change.WareHouseChangeState.WareHouseRef);
            }
        }
        yield break;
    }

    /// <summary>
    /// 슬롯 건물 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplySlotBuildingInfo(List<SlotBuilding> slotBuildingList)
    {
        // Each slot building becomes a SlotBuildingData keyed by its slot number, and no
        // controller is created here.
        foreach (SlotBuilding slotBuilding in slotBuildingList)
        {
            // Set returns the data it filled, so the build time can be chained on before
            // registration.
            SlotBuildingData data = new SlotBuildingData().Set(slotBuilding.SlotNo, slotBuilding.SlotBuildingRef, slotBuilding.Pos, slotBuilding.Direction);
            data.SetBuildAt(slotBuilding.BuildAt);
            DataManager.Instance.AddBuilding(data);
        }
        yield break;
    }

    /// <summary>
    /// 슬롯 건물 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplySlotBuildingChange(List<SlotBuildingChangeBase> changes)
    {
        // The entries are tested in the order add, remove, state.
        foreach (SlotBuildingChangeBase change in changes)
        {
            if (change.SlotBuildingChangeAdd != null)
            {
                // The new slot building takes the same path as the full list, as a one-item list.
                JobHelper.Run(ApplySlotBuildingInfo(new List<SlotBuilding> { change.SlotBuildingChangeAdd.NewSlotBuilding }));
            }
            else if (change.SlotBuildingChangeRemove != null)
            {
                // The key is IdentifierType.SlotBuilding with the slot number. The controller is
                // destroyed before the data is deleted.
                InstanceID slotID = new InstanceID(IdentifierType.SlotBuilding, change.SlotBuildingChangeRemove.SlotNo);
                BuildingManager.Instance.DestroyController(slotID);
                DataManager.Instance.DelBuilding(slotID);
            }
            else if (change.SlotBuildingChangeState != null)
            {
                SlotBuildingChangeState state = change.SlotBuildingChangeState;
                // The as cast makes a record under that key that is not a SlotBuildingData count
                // as missing, so the entry is passed over.
                SlotBuildingData old = DataManager.Instance.GetBuilding(new InstanceID(IdentifierType.SlotBuilding, state.SlotNo)) as SlotBuildingData;
                if (old == null)
                    continue;
                // The stored grid position is turned back into a GrPos by casting each axis to
                // short, so coordinates must fit a short to survive the round trip.
                GrPos pos = new GrPos { X = (short)old.GridPos.gridX, Y = (short)old.GridPos.gridY };
                // The new record takes its ref from the change and keeps the old slot's position
                // and direction.
                SlotBuildingData data = new SlotBuildingData().Set(state.SlotNo, state.SlotBuildingRef, pos, old.Direction);
                data.SetBuildAt(state.BuildAt);
                // The rebuilt record is registered under the same slot key, and no controller call
                // is made here.
                DataManager.Instance.AddBuilding(data);
            }
        }
        yield break;
    }

    /// <summary>
    /// 연구소 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyLaboratoryInfo(Laboratory laboratory)
    {
        // The laboratory's data is built and its build time and state are set before it is
        // registered.
        LaboratoryData data = new LaboratoryData().Set(laboratory.LaboratoryNo, laboratory.LaboratoryRef, laboratory.Pos, laboratory.Direction);
        data.SetBuildingState(laboratory.BuildAt, laboratory.State);
        DataManager.Instance.AddBuilding(data);
        // The controller is created and spawned from the registered data, so a laboratory shows up
        // as soon as this job runs.
        BuildingManager.Instance.CreateController(data).Spawn();
        yield break;
    }

    /// <summary>
    /// 연구소 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyLaboratoryChange(List<LaboratoryChangeBase> changes)
    {
        // The entries are tested in the order add, state, move.
        foreach (LaboratoryChangeBase change in changes)
        {
            if (change.LaboratoryChangeAdd != null)
            {
                // The new laboratory is passed on alone, because ApplyLaboratoryInfo takes a
                // single record.
                JobHelper.Run(ApplyLaboratoryInfo(change.LaboratoryChangeAdd.NewLaboratory));
            }
            else if (change.LaboratoryChangeState != null)
            {
                LaboratoryChangeState state = change.LaboratoryChangeState;
                InstanceID labID = new InstanceID(IdentifierType.Laboratory, state.LaboratoryNo);
                // A record under the laboratory key that is not a LaboratoryData is treated as
                // missing.
                LaboratoryData data = DataManager.Instance.GetBuilding(labID) as LaboratoryData;
                if (data == null)
                    continue;
                // The same ref means a state-only change: the build time and state are updated on
                // the existing data and the model is kept.
                if (data.LaboratoryRef.ID == state.LaboratoryRef)
                {
                    data.SetBuildingState(state.BuildAt, state.State);
                    continue;
                }
                // An upgraded laboratory is a new record: its data and its model are made anew.
                GrPos pos = new GrPos { X = (short)data.GridPos.gridX, Y = (short)data.GridPos.gridY };
                // The old model is removed before ApplyLaboratoryInfo registers the rebuilt record
                // and spawns a new one. The old record's position and direction are carried over
                // in the new Laboratory.
                BuildingManager.Instance.DestroyController(labID);
                // The rebuilt laboratory takes its ref, state and build time from the change and
                // its position and direction from the old data.
                JobHelper.Run(ApplyLaboratoryInfo(new Laboratory
                {
                    LaboratoryNo = state.LaboratoryNo,
                    LaboratoryRef = state.LaboratoryRef,
                    Pos = pos,
                    Direction = data.Direction,
                    State = state.State,
                    BuildAt = state.BuildAt,
                }));
            }
            else if (change.LaboratoryChangeMove != null)
            {
                // A move on an unknown laboratory number is passed over.
                BuildingData data = DataManager.Instance.GetBuilding(new InstanceID(IdentifierType.Laboratory, change.LaboratoryChangeMove.LaboratoryNo));
                if (data == null)
                    continue;
                // The data is moved first, because RelocateBuilding reads the new position from
                // it.
                data.SetPos(change.LaboratoryChangeMove.Pos, change.LaboratoryChangeMove.Direction);
                RelocateBuilding(data);
            }
        }
        yield break;
    }

    /// <summary>
    /// 공방 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyCraftShopInfo(CraftShop craftShop)
    {
        // A town has one craft shop: its ref is its instance number (as the town's spawn spot names
        // it, AuthCtxStart) and gives the interior; 0 is the build menu's placement copy.
        Blueprint.CraftShop craftShopRef = BlueprintStorage.Instance.Tables.CraftShop[craftShop.CraftShopRef];
        // Set receives CraftShopRef as both its first and its second argument.
        CraftShopData shopData = new CraftShopData().Set(craftShop.CraftShopRef, craftShop.CraftShopRef, craftShop.Pos, craftShop.Direction);
        // The build time and state go on the data before the interior is made from it.
        shopData.SetBuildingState(craftShop.BuildAt, craftShop.State);

        // The interior is built from the InteriorId that Set produced and from the blueprint row,
        // so it must come after Set.
        CraftShopInteriorData interiorData = new CraftShopInteriorData(shopData.InteriorId, craftShopRef);
        // The interior is attached to the shop data here and registered with DataManager below
        // under the same id, so both sides share one object.
        shopData.SetInteriorData(interiorData);

        DataManager.Instance.AddBuilding(shopData);
        DataManager.Instance.AddInterior(shopData.InteriorId, interiorData);
        // The controller is created only after the building and its interior are registered.
        BuildingManager.Instance.CreateController(shopData).Spawn();
        yield break;
    }

    /// <summary>
    /// 공방 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyCraftShopChange(List<CraftShopChangeBase> changes)
    {
        // Add entries are handled before the shop lookup, because the shop may not exist yet.
        foreach (CraftShopChangeBase change in changes)
        {
            if (change.CraftShopChangeAdd != null)
            {
                JobHelper.Run(ApplyCraftShopInfo(change.CraftShopChangeAdd.NewCraftShop));
                // After an add, the rest of the entry is not read.
                continue;
            }
            // The craft shop is looked up by type alone, with no instance number. Any non-add
            // entry is passed over while no craft shop data is registered.
            CraftShopData shopData = DataManager.Instance.GetBuilding<CraftShopData>();
            if (shopData == null)
                continue;
            // State is tested before move, so an entry carrying both only has its ref and state
            // updated.
            if (change.CraftShopChangeState != null)
            {
                // The ref is changed in place on the existing data, and the controller is neither
                // rebuilt nor relocated.
                shopData.SetCraftShopRefID(change.CraftShopChangeState.CraftShopRef);
                shopData.SetBuildingState(change.CraftShopChangeState.BuildAt, change.CraftShopChangeState.State);
            }
            else if (change.CraftShopChangeMove != null)
            {
                shopData.SetPos(change.CraftShopChangeMove.Pos, change.CraftShopChangeMove.Direction);
                // The data is moved first, and then the live controller follows it.
                RelocateBuilding(shopData);
            }
        }
        yield break;
    }

    // ----- field objects

    /// <summary>
    /// 이름판 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyNamePlateChange(List<NamePlateChangeBase> changes)
    {
        // The entries are tested in the order add, remove, move, text.
        foreach (NamePlateChangeBase change in changes)
        {
            if (change.NamePlateChangeAdd != null)
            {
                // The new name plate goes through ApplyNamePlateList as a one-item list.
                JobHelper.Run(ApplyNamePlateList(new List<NamePlate> { change.NamePlateChangeAdd.NewNamePlate }));
            }
            else if (change.NamePlateChangeRemove != null)
            {
                // Name plates are keyed by their plate number in both NamePlateManager and
                // DataManager. The controller is removed before the data.
                NamePlateManager.Instance.DestroyController(change.NamePlateChangeRemove.NamePlateNo);
                DataManager.Instance.DelNamePlate(change.NamePlateChangeRemove.NamePlateNo);
            }
            else if (change.NamePlateChangeMove != null)
            {
                NamePlateChangeMove move = change.NamePlateChangeMove;
                // A move for an unknown plate number is passed over without touching any
                // controller.
                NamePlateData data = DataManager.Instance.GetNamePlate(move.NamePlateNo);
                if (data == null)
                    continue;
                data.SetPos(move.Pos, move.Direction);
                // The data is moved even when no controller exists. A controller is relocated only
                // when one is found, using the change's position converted by ToGridPos.
                NamePlateController controller = NamePlateManager.Instance.FindController(move.NamePlateNo);
                if (controller != null)
                {
                    controller.RelocateAsOrigin(move.Pos.ToGridPos(), move.Direction);
                }
            }
            else if (change.NamePlateChangeText != null)
            {
                // A text change updates only the stored description, and no controller call is
                // made.
                NamePlateData data = DataManager.Instance.GetNamePlate(change.NamePlateChangeText.NamePlateNo);
                if (data != null)
                    data.SetNamePlateDesc(change.NamePlateChangeText.Text);
            }
        }
        yield break;
    }

    /// <summary>
    /// 특산품 제작소 목록을 반영합니다.
    /// </summary>
    public static IEnumerator ApplySpecialtyMakerList(List<SpecialtyMaker> specialtyMakerList)
    {
        // Each maker is registered by number, and its data is filled in before the controller is
        // made from it.
        foreach (SpecialtyMaker maker in specialtyMakerList)
        {
            // AddSpecialtyMaker returns the data that the following Set calls fill in.
            SpecialtyMakerData data = DataManager.Instance.AddSpecialtyMaker(maker.SpecialtyMakerNo);
            data.Set(maker.SpecialtyMakerNo, maker.SpecialtyRef);
            data.SetPos(maker.Pos, maker.Direction);
            data.SetProduct(maker.ProductRef, maker.FinishAt);
            // The Hander fields (id, accept flag and target type) are stored exactly as the server
            // sent them.
            data.SetHander(maker.HanderId, maker.HanderAccept, maker.HanderTargetType);

            SpecialtyMakerController controller = SpecialtyMakerManager.Instance.CreateController(data);
            // The controller is spawned before its origin is set, and the origin then takes the
            // maker's grid position and direction.
            controller.Spawn();
            controller.GetPosData().SetOriginData(maker.Pos.ToGridPos(), maker.Direction);
        }
        yield break;
    }

    /// <summary>
    /// 특산품 제작소 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplySpecialtyMakerChange(List<SpecialtyMakerChangeBase> changes)
    {
        // The entries are tested in the order add, remove, move, product, Hander.
        foreach (SpecialtyMakerChangeBase change in changes)
        {
            if (change.SpecialtyMakerChangeAdd != null)
            {
                // The new maker takes the full list's path, so it is registered and spawned in the
                // same way.
                JobHelper.Run(ApplySpecialtyMakerList(new List<SpecialtyMaker> { change.SpecialtyMakerChangeAdd.NewSpecialtyMaker }));
            }
            else if (change.SpecialtyMakerChangeRemove != null)
            {
                // The maker's number keys both the controller and the data. The controller goes
                // first.
                SpecialtyMakerManager.Instance.DestroyController(change.SpecialtyMakerChangeRemove.SpecialtyMakerNo);
                DataManager.Instance.DelSpecialtyMaker(change.SpecialtyMakerChangeRemove.SpecialtyMakerNo);
            }
            else if (change.SpecialtyMakerChangeMove != null)
            {
                SpecialtyMakerChangeMove move = change.SpecialtyMakerChangeMove;
                // A move on an unknown maker number is passed over.
                SpecialtyMakerData data = DataManager.Instance.GetSpecialtyMaker(move.SpecialtyMakerNo);
                if (data == null)
                    continue;
                data.SetPos(move.Pos, move.Direction);
                SpecialtyMakerController controller = SpecialtyMakerManager.Instance.FindController(move.SpecialtyMakerNo);
                // The controller is relocated with the data's values, which SetPos has just
                // written.
                controller.RelocateAsOrigin(data.GridPos, data.Direction);
            }
            else if (change.SpecialtyMakerChangeProduct != null)
            {
                // A product change updates only the stored product ref and finish time.
                SpecialtyMakerData data = DataManager.Instance.GetSpecialtyMaker(change.SpecialtyMakerChangeProduct.SpecialtyMakerNo);
                if (data != null)
                    data.SetProduct(change.SpecialtyMakerChangeProduct.ProductRef, change.SpecialtyMakerChangeProduct.FinishAt);
            }
            else if (change.SpecialtyMakerChangeHander != null)
            {
                SpecialtyMakerChangeHander hander = change.SpecialtyMakerChangeHander;
                // A Hander change replaces all three Hander fields together. An unknown maker
                // number is passed over.
                SpecialtyMakerData data = DataManager.Instance.GetSpecialtyMaker(hander.SpecialtyMakerNo);
                if (data != null)
                    data.SetHander(hander.HanderId, hander.HanderAccept, hander.HanderTargetType);
            }
        }
        yield break;
    }

    /// <summary>
    /// 조개 목록을 반영합니다: each shellfish comes up on its field slot.
    /// </summary>
    public static IEnumerator ApplyShellfishList(List<Shellfish> shellfishList)
    {
        // Each shellfish is placed on the field slot with the same number.
        foreach (Shellfish shellfish in shellfishList)
        {
            FieldSlot slot;
            // A shellfish whose slot number is not in FieldSlots is passed over.
            if (!DataManager.Instance.FieldSlots.TryGetValue(shellfish.SlotNo, out slot))
                continue;
            // The shellfish's grid position comes from the slot, not from the server record.
            ShellfishData data = new ShellfishData(shellfish.SlotNo, slot.GetGridPos());
            data.SetShellfish(shellfish.ShellfishRef);
            // The indexer replaces any shellfish already stored for the slot, so a resent list
            // keeps one per slot.
            DataManager.Instance.Shellfishes[shellfish.SlotNo] = data;
            // The controller is created here and not spawned, unlike the ranch and maker lists.
            ShellfishManager.Instance.CreateController(data);
        }
        yield break;
    }

    /// <summary>
    /// 부지 변경 정보를 반영합니다: an opened site is open on the field.
    /// </summary>
    public static IEnumerator ApplySiteChange(List<SiteChangeBase> changes)
    {
        // Only open entries do anything; every other site change is passed over.
        foreach (SiteChangeBase change in changes)
        {
            if (change.SiteChangeOpen != null)
            {
                // The opened site leaves DataManager's Sites by its slot number, and SiteManager
                // is then told to show that slot as open.
                DataManager.Instance.Sites.Remove(change.SiteChangeOpen.SlotNo);
                SiteManager.Instance.SetSiteOpened(change.SiteChangeOpen.SlotNo);
            }
        }
        yield break;
    }

    // ----- ranches and livestock

    /// <summary>
    /// 목장 목록을 반영합니다.
    /// </summary>
    public static IEnumerator ApplyRanchList(List<Ranch> ranchList)
    {
        // Each ranch is registered by number, filled in, and then spawned. The animals are added
        // separately by ApplyLivestockList.
        foreach (Ranch ranch in ranchList)
        {
            RanchData data = DataManager.Instance.AddRanch(ranch.RanchNo);
            data.Set(ranch.RanchNo, ranch.RanchRef);
            data.SetPos(ranch.Pos, ranch.Direction);
            // The state and the build time are set together from the server record.
            data.SetState(ranch.State, ranch.BuildAt);

            RanchController controller = RanchManager.Instance.CreateController(data);
            controller.Spawn();
            // The origin is set after Spawn, from the ranch's grid position and direction.
            controller.GetPosData().SetOriginData(ranch.Pos.ToGridPos(), ranch.Direction);
        }
        yield break;
    }

    /// <summary>
    /// 가축 목록을 반영합니다: the animals of each ranch (the ranches are applied first).
    /// </summary>
    public static IEnumerator ApplyLivestockList(List<Ranch> ranchList)
    {
        // This job must run after ApplyRanchList for the same ranches, because AddLivestock drops
        // animals whose ranch is not registered.
        foreach (Ranch ranch in ranchList)
        {
            // A ranch sent without a livestock list adds no animals and keeps the ones it has.
            if (ranch.LivestockList == null)
                continue;
            foreach (RanchAnimal livestock in ranch.LivestockList)
            {
                AddLivestock(ranch.RanchNo, livestock);
            }
        }
        yield break;
    }

    /// <summary>
    /// Adds an animal to its ranch, or updates the one with the same AnimalNo. A controller is
    /// spawned only when the animal is new.
    /// </summary>
    static void AddLivestock(int ranchNo, RanchAnimal livestock)
    {
        // An animal whose ranch is not registered is dropped.
        RanchData ranchData = DataManager.Instance.GetRanch(ranchNo);
        if (ranchData == null)
            return;
        // An animal the ranch holds already (a ranch sent again) is updated, not doubled.
        LivestockData data = ranchData.FindLivestock(a => a.AnimalNo == livestock.AnimalNo);
        // Whether the animal is new is recorded before data is reassigned, so the controller
        // decision below still knows.
        bool isNew = data == null;
        if (isNew)
        {
            data = new LivestockData();
            // The empty record goes into the ranch's list before it is filled. Set then writes
            // through the same reference.
            ranchData.Livestocks.Add(data);
        }
        // New and existing animals both have every field overwritten from the server record.
        data.Set(livestock.AnimalNo, livestock.LivestockRef, ranchNo, livestock.ProduceAt);
        data.SetPos(livestock.Pos);
        // An existing animal keeps its controller, which now sees the updated data. Only a new
        // animal gets a controller spawned.
        if (isNew)
            LivestockManager.Instance.CreateController(IdentifierType.Livestock, data).Spawn();
    }

    /// <summary>
    /// 목장 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyRanchChange(List<RanchChangeBase> changes)
    {
        foreach (RanchChangeBase change in changes)
        {
            if (change.RanchChangeAdd != null)
            {
                // A single list is built and reused, so the ranch and its animals come from the
                // same record.
                List<Ranch> added = new List<Ranch> { change.RanchChangeAdd.NewRanch };
                JobHelper.Run(ApplyRanchList(added));
                // The animals are applied after the ranch, because AddLivestock needs the ranch
                // registered.
                JobHelper.Run(ApplyLivestockList(added));
            }
            else if (change.RanchChangeMove != null)
            {
                // The entries are tested in the order add, move, remove, state.
                RanchChangeMove move = change.RanchChangeMove;
                RanchData data = DataManager.Instance.GetRanch(move.RanchNo);
                // A move on an unknown ranch number is passed over.
                if (data == null)
                    continue;
                data.SetPos(move.Pos, move.Direction);
                RanchController controller = RanchManager.Instance.FindController(move.RanchNo);
                // The controller takes the position that SetPos has just stored.
                controller.RelocateAsOrigin(data.GridPos, data.Direction);
            }
            else if (change.RanchChangeRemove != null)
            {
                int ranchNo = change.RanchChangeRemove.RanchNo;
                // The ranch data is read before anything is deleted, so its animal numbers are
                // still there to despawn.
                RanchData data = DataManager.Instance.GetRanch(ranchNo);
                if (data != null)
                {
                    // Each animal's controller is despawned by ranch and animal number, and the
                    // animal data goes away with the ranch record.
                    foreach (LivestockData livestock in data.Livestocks)
                        DespawnLivestock(ranchNo, livestock.AnimalNo);
                }
                // The ranch's controller and data are removed even when no ranch data was found.
                RanchManager.Instance.DestroyController(ranchNo);
                DataManager.Instance.DelRanch(ranchNo);
            }
            else if (change.RanchChangeState != null)
            {
                RanchData data = DataManager.Instance.GetRanch(change.RanchChangeState.RanchNo);
                // A state change sets the state and the build time together.
                if (data != null)
                    data.SetState(change.RanchChangeState.State, change.RanchChangeState.BuildAt);
            }
        }
        yield break;
    }

    /// <summary>
    /// Despawns the controller of one animal, keyed by ranch number and animal number. Nothing
    /// happens when there is none.
    /// </summary>
    static void DespawnLivestock(int ranchNo, short animalNo)
    {
        LivestockController controller = LivestockManager.Instance.FindController(ranchNo, animalNo);
        if (controller != null)
            controller.Despawn();
    }

    /// <summary>
    /// 가축 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyLivestockChanges(List<LivestockChangeBase> changes)
    {
        // The entries are tested in the order add, remove, produce.
        foreach (LivestockChangeBase change in changes)
        {
            if (change.LivestockChangeAdd != null)
            {
                // Adding goes through AddLivestock, so an animal number that is already present is
                // updated rather than added twice.
                AddLivestock(change.LivestockChangeAdd.RanchNo, change.LivestockChangeAdd.NewLivestock);
            }
            else if (change.LivestockChangeRemove != null)
            {
                LivestockChangeRemove remove = change.LivestockChangeRemove;
                // The data is removed by animal number when the ranch is known. The controller is
                // despawned in either case.
                RanchData ranchData = DataManager.Instance.GetRanch(remove.RanchNo);
                if (ranchData != null)
                    ranchData.Livestocks.RemoveAll(a => a.AnimalNo == remove.AnimalNo);
                DespawnLivestock(remove.RanchNo, remove.AnimalNo);
            }
            else if (change.LivestockChangeProduce != null)
            {
                LivestockChangeProduce produce = change.LivestockChangeProduce;
                RanchData ranchData = DataManager.Instance.GetRanch(produce.RanchNo);
                // An unknown ranch or animal leaves data null, so the entry is passed over.
                LivestockData data = ranchData != null ? ranchData.FindLivestock(a => a.AnimalNo == produce.AnimalNo) : null;
                if (data != null)
                    data.Set(data.AnimalNo, data.LivestockRef.ID, data.RanchNo, produce.ProduceAt);
            }
        }
        yield break;
    }

    // ----- boats and raft

    /// <summary>
    /// 배 변경 정보를 반영합니다; the boats are kept by their ref.
    /// </summary>
    public static IEnumerator ApplyTownBoatChange(List<BoatChangeBase> changes)
    {
        // The boat dictionary is keyed by boat ref and is changed in place.
        Dictionary<int, BoatData> boats = DataManager.Instance.GetBoatList();
        foreach (BoatChangeBase change in changes)
        {
            // Only set entries count.
            if (change.BoatChangeSet == null)
                continue;
            Boat boat = change.BoatChangeSet.NewBoat;
            BoatData boatData;
            // A known ref updates the existing BoatData, so anything holding it sees the change.
            // An unknown ref gets a new BoatData.
            if (boats.TryGetValue(boat.BoatRef, out boatData))
                boatData.Set(boat);
            else
                boats[boat.BoatRef] = new BoatData(boat);
        }
        yield break;
    }

    /// <summary>
    /// 뗏목 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyRaftChange(List<RaftChangeBase> changes)
    {
        // Each set entry replaces the raft with a fresh RaftData, so the last set entry in the
        // list stands.
        foreach (RaftChangeBase change in changes)
        {
            if (change.RaftChangeSet != null)
                DataManager.Instance.SetRaft(new RaftData(change.RaftChangeSet.NewRaft));
        }
        yield break;
    }

    // ----- social

    /// <summary>
    /// 친구 변경 정보를 반영합니다. The friend asked about (friendId) may come without a nickname
    /// in the change; the one the caller knows is kept then. The avatar's friend count and the
    /// relation to the loaded town's resident follow.
    /// </summary>
    public static IEnumerator ApplyFriendChanges(List<FriendChangeBase> changes, long friendId, string nickname)
    {
        // The friend list, the avatar, the town and the resident are read once before the loop. A
        // null resident means no relation is touched.
        List<FriendPaperItem> friends = DataManager.Instance.GetFriend().FriendList;
        MyAvatarData me = DataManager.Instance.GetMyAvatar();
        TownData town = DataManager.Instance.GetTown();
        ResidentData resident = DataManager.Instance.GetResident();
        foreach (FriendChangeBase change in changes)
        {
            if (change.FriendChangeAdd != null)
            {
                FriendPaperItem friend = change.FriendChangeAdd.NewFriend;
                // The caller's nickname fills in only for friendId, and only when the server's
                // nickname is null or empty.
                if (friend.AvatarId == friendId && string.IsNullOrEmpty(friend.Nickname))
                    friend.Nickname = nickname;
                // Any earlier entry with the same AvatarId is removed before the new one is
                // appended, so the list keeps one entry per friend, placed last.
                friends.RemoveAll(a => a.AvatarId == friend.AvatarId);
                friends.Add(friend);
                // GameFriendCount goes up by one for each add entry, whether or not RemoveAll took
                // out an earlier entry.
                me.GameFriendCount++;
                // The town's relation gains the Friend flag only when the new friend is the loaded
                // town's resident. The OR keeps the other flags.
                if (resident != null && resident.ID == friend.AvatarId)
                    town.AvatarRelation |= AvatarRelation.Friend;
            }
            else if (change.FriendChangeRemove != null)
            {
                // Every entry with the removed AvatarId leaves the list, and the count goes down
                // by one per remove entry.
                friends.RemoveAll(a => a.AvatarId == change.FriendChangeRemove.AvatarId);
                me.GameFriendCount--;
                // AND with the complement clears only the Friend bit. For example, Friend combined
                // with one other flag leaves just the other flag.
                if (resident != null && resident.ID == change.FriendChangeRemove.AvatarId)
                    town.AvatarRelation &= ~AvatarRelation.Friend;
            }
            else if (change.FriendChangeState != null)
            {
                // A state change edits the entry that FindFriend returns, so its place in the list
                // stays.
                FriendPaperItem friend = DataManager.Instance.GetFriend().FindFriend(change.FriendChangeState.AvatarId);
                if (friend != null)
                    friend.State = change.FriendChangeState.State;
            }
        }
        yield break;
    }

    /// <summary>
    /// 랭킹 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyRankingChanges(List<RankingChangeBase> changes)
    {
        // Each set entry replaces the ranking stored under its category and period.
        RankingListData rankings = DataManager.Instance.GetRankingListData();
        foreach (RankingChangeBase change in changes)
        {
            if (change.RankingChangeSet != null)
                rankings.SetRankingData(change.RankingChangeSet.Category, change.RankingChangeSet.Period, change.RankingChangeSet.NewRanking);
        }
        yield break;
    }

    // ----- events and attendance: the avatar's side of each event, kept in MyAvatarData

    static void Put<T>(List<T> list, T item, Predicate<T> same)
    {
        // Removes every element that matches same and appends item, so the list keeps one entry
        // per key, with the newest last. For example, [A(ref 1), B(ref 2)] with C(ref 1) put in
        // becomes [B, C].
        list.RemoveAll(same);
        list.Add(item);
    }

    /// <summary>
    /// 머니달성 이벤트 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyMoneyAchieveEventChanges(List<MoneyAchieveEventChangeBase> changes)
    {
        // The list is created when null, so Put always has a list to work on.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.AvatarMoneyAchieveEventList == null)
            myAvatar.AvatarMoneyAchieveEventList = new List<AvatarMoneyAchieveEvent>();
        foreach (MoneyAchieveEventChangeBase change in changes)
        {
            if (change.MoneyAchieveEventChangeSet == null)
                continue;
            AvatarMoneyAchieveEvent ev = change.MoneyAchieveEventChangeSet.NewEvent;
            // Money achieve events are keyed by MoneyAchieveEventRef.
            Put(myAvatar.AvatarMoneyAchieveEventList, ev, a => a.MoneyAchieveEventRef == ev.MoneyAchieveEventRef);
        }
        // The event board is refreshed once after the loop, even when no entry carried a set.
        RefreshLoginEvent();
        yield break;
    }

    /// <summary>
    /// 목표달성 상점 이벤트 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyGoalItemEventChange(List<GoalItemEventChangeBase> changes)
    {
        // This follows the same pattern as the money achieve events, keyed by SaleItemRef.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.AvatarGoalItemEventList == null)
            myAvatar.AvatarGoalItemEventList = new List<AvatarGoalItemEvent>();
        foreach (GoalItemEventChangeBase change in changes)
        {
            if (change.GoalItemEventChangeSet == null)
                continue;
            AvatarGoalItemEvent ev = change.GoalItemEventChangeSet.NewEvent;
            Put(myAvatar.AvatarGoalItemEventList, ev, a => a.SaleItemRef == ev.SaleItemRef);
        }
        RefreshLoginEvent();
        yield break;
    }

    /// <summary>
    /// 목표달성 업적 이벤트 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyGoalAchieveEventChange(List<GoalAchieveEventChangeBase> changes)
    {
        // Goal achieve events are kept one per GoalAchieveEventRef.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.AvatarGoalAchieveEventList == null)
            myAvatar.AvatarGoalAchieveEventList = new List<AvatarGoalAchieveEvent>();
        foreach (GoalAchieveEventChangeBase change in changes)
        {
            if (change.GoalAchieveEventChangeSet == null)
                continue;
            AvatarGoalAchieveEvent ev = change.GoalAchieveEventChangeSet.NewEvent;
            Put(myAvatar.AvatarGoalAchieveEventList, ev, a => a.GoalAchieveEventRef == ev.GoalAchieveEventRef);
        }
        RefreshLoginEvent();
        yield break;
    }

    /// <summary>
    /// 소량 패키지 이벤트 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplySpecialItemEventChange(List<SpecialItemEventChangeBase> changes)
    {
        // Special item events are kept one per SpecialItemEventRef.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.AvatarSpecialItemEventList == null)
            myAvatar.AvatarSpecialItemEventList = new List<AvatarSpecialItemEvent>();
        foreach (SpecialItemEventChangeBase change in changes)
        {
            if (change.SpecialItemEventChangeSet == null)
                continue;
            AvatarSpecialItemEvent ev = change.SpecialItemEventChangeSet.NewEvent;
            Put(myAvatar.AvatarSpecialItemEventList, ev, a => a.SpecialItemEventRef == ev.SpecialItemEventRef);
        }
        RefreshLoginEvent();
        yield break;
    }

    /// <summary>
    /// 첫 결제 이벤트 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyPaymentFirstEventChanges(List<PaymentFirstEventChangeBase> changes)
    {
        // The avatar's PaymentFirst takes the value from the last set entry, and the event board
        // is not refreshed here.
        foreach (PaymentFirstEventChangeBase change in changes)
        {
            if (change.PaymentFirstEventChangeSet != null)
                DataManager.Instance.GetMyAvatar().PaymentFirst = change.PaymentFirstEventChangeSet.PaymentFirst;
        }
        yield break;
    }

    /// <summary>
    /// 가챠 기간제 티켓 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyGachaPeriodTicketEventChanges(List<GachaPeriodTicketShopChangeBase> changes)
    {
        // Each set entry replaces the whole ticket shop record, so the last one stands.
        foreach (GachaPeriodTicketShopChangeBase change in changes)
        {
            if (change.GachaPeriodTicketShopChangeSet != null)
                DataManager.Instance.GetMyAvatar().AvatarGachaPeriodTicketShop = change.GachaPeriodTicketShopChangeSet.NewTicketShop;
        }
        yield break;
    }

    /// <summary>
    /// 레벨 찬스 상점 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyLevelChanceShopChange(List<LevelChanceShopChangeBase> changes)
    {
        // Each set entry replaces the whole level chance shop record.
        foreach (LevelChanceShopChangeBase change in changes)
        {
            if (change.LevelChanceShopChangeSet != null)
                DataManager.Instance.GetMyAvatar().AvatarLevelChanceShop = change.LevelChanceShopChangeSet.NewLevelChanceShop;
        }
        yield break;
    }

    /// <summary>
    /// 찬스 상점 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyChanceShopChange(List<ChanceShopChangeBase> changes)
    {
        // Chance shop offers are kept one per SaleItemRef.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.AvatarChanceShopList == null)
            myAvatar.AvatarChanceShopList = new List<AvatarChanceShop>();
        foreach (ChanceShopChangeBase change in changes)
        {
            if (change.ChanceShopChangeAdd != null)
            {
                AvatarChanceShop shop = change.ChanceShopChangeAdd.NewChanceShop;
                Put(myAvatar.AvatarChanceShopList, shop, a => a.SaleItemRef == shop.SaleItemRef);
            }
            else if (change.ChanceShopChangeRemove != null)
            {
                // Remove drops every offer with that SaleItemRef, and an offer that is not present
                // is ignored.
                myAvatar.AvatarChanceShopList.RemoveAll(a => a.SaleItemRef == change.ChanceShopChangeRemove.SaleItemRef);
            }
        }
        // An open offer's popup follows the change (a bought offer's popup closes).
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("ChanceShop Widget"))
            ManagerBase<WidgetManager>.Instance.GetWidget<ChanceShopWidget>("ChanceShop Widget").ChangeState();
        // The job ends only after the open chance shop widget has been told to change state.
        yield break;
    }

    /// <summary>
    /// An open event board follows an event's change: the events are made again from the avatar's
    /// data, and the board's tabs and view with them.
    /// </summary>
    private static void RefreshLoginEvent()
    {
        // Nothing happens while the event board is closed, and the stored data is then used as it
        // is.
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Login Event Widget"))
        {
            // The event data is rebuilt before ChangeState, so the board reads events made from
            // the avatar's updated lists.
            DataManager.Instance.GetMyAvatar().EventData.ResetEventData();
            ManagerBase<WidgetManager>.Instance.GetWidget<LoginEventWidget>("Login Event Widget").ChangeState();
        }
    }

    /// <summary>
    /// 출석체크 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyAttendanceChanges(List<AttendanceBasicChangeBase> changes)
    {
        // The basic attendance record is replaced whole, and the last set entry stands.
        foreach (AttendanceBasicChangeBase change in changes)
        {
            if (change.AttendanceBasicChangeSet != null)
                DataManager.Instance.GetMyAvatar().AvatarAttendance = change.AttendanceBasicChangeSet.NewAttendance;
        }
        RefreshLoginEvent();
        yield break;
    }

    /// <summary>
    /// 출석체크 이벤트 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyAttendanceEventChanges(List<AttendanceEventChangeBase> changes)
    {
        // The event attendance record is replaced whole.
        foreach (AttendanceEventChangeBase change in changes)
        {
            if (change.AttendanceEventChangeSet != null)
                DataManager.Instance.GetMyAvatar().AvatarAttendanceEvent = change.AttendanceEventChangeSet.NewAttendance;
        }
        RefreshLoginEvent();
        yield break;
    }

    /// <summary>
    /// 출석체크 컴백 이벤트 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyAttendanceComebackEventChanges(List<AttendanceComebackEventChangeBase> changes)
    {
        // The comeback attendance record is replaced whole.
        foreach (AttendanceComebackEventChangeBase change in changes)
        {
            if (change.AttendanceComebackEventChangeSet != null)
                DataManager.Instance.GetMyAvatar().AvatarAttendanceComebackEvent = change.AttendanceComebackEventChangeSet.NewAttendance;
        }
        RefreshLoginEvent();
        yield break;
    }

    // ----- the town and the avatar

    /// <summary>
    /// 마을 필드 포인트 변경 정보를 반영합니다. specialtyMakerRefID names the specialty whose
    /// work gave the points (0: none); the point belongs to the town alone, so it is not kept.
    /// </summary>
    public static IEnumerator ApplyTownFieldPointChanges(List<FieldPointChangeBase> changes, int specialtyMakerRefID = 0)
    {
        // Only set entries count, and the town's FieldPoint ends at the last one's value.
        TownData town = DataManager.Instance.GetTown();
        foreach (FieldPointChangeBase change in changes)
        {
            if (change.FieldPointChangeSet == null)
                continue;
            town.FieldPoint = change.FieldPointChangeSet.FieldPoint;
        }
        yield break;
    }

    /// <summary>
    /// 아바타 닉네임 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyAvatarNicknameChange(List<AvatarNicknameChangeBase> changes)
    {
        // The nickname and its change count are written together from each set entry.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        foreach (AvatarNicknameChangeBase change in changes)
        {
            if (change.AvatarNicknameChangeSet == null)
                continue;
            myAvatar.Nickname = change.AvatarNicknameChangeSet.Nickname;
            myAvatar.NicknameChangeCount = change.AvatarNicknameChangeSet.NicknameChangeCount;
        }
        yield break;
    }

    /// <summary>
    /// 광고 변경 정보를 반영합니다; one advert entry is kept per advert ref.
    /// </summary>
    public static IEnumerator ApplyAdvertChange(List<AdvertChangeBase> changes)
    {
        // The list is created when null, and then each advert is put in by AdvertRef.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.LastAdverts == null)
            myAvatar.LastAdverts = new List<Advert>();
        foreach (AdvertChangeBase change in changes)
        {
            if (change.AdvertChangeSet == null)
                continue;
            Advert advert = change.AdvertChangeSet.NewAdvert;
            Put(myAvatar.LastAdverts, advert, a => a.AdvertRef == advert.AdvertRef);
        }
        yield break;
    }

    /// <summary>
    /// 랜덤 박스 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyRandomBoxChanges(List<RandomBoxChangeBase> changes)
    {
        // The last set entry's random box replaces the avatar's.
        foreach (RandomBoxChangeBase change in changes)
        {
            if (change.RandomBoxChangeSet != null)
                DataManager.Instance.GetMyAvatar().RandomBox = change.RandomBoxChangeSet.NewRandomBox;
        }
        yield break;
    }

    /// <summary>
    /// 게시판 주문 변경 정보를 반영합니다; the orders stay in slot order.
    /// </summary>
    public static IEnumerator ApplyBoardOrderChanges(List<BoardOrderChangeBase> changes)
    {
        // Each order item is wrapped in a BoardOrderItemData and put in by SlotNo.
        List<BoardOrderItemData> orders = DataManager.Instance.GetMyAvatar().Orders;
        foreach (BoardOrderChangeBase change in changes)
        {
            if (change.BoardOrderChangeItem == null)
                continue;
            BoardOrderItem item = change.BoardOrderChangeItem.NewItem;
            Put(orders, new BoardOrderItemData(item), a => a.SlotNo == item.SlotNo);
        }
        // The list is sorted by SlotNo ascending after all puts. For example, slots 3, 1, 2 become
        // 1, 2, 3.
        orders.Sort((a, b) => a.SlotNo - b.SlotNo);
        yield break;
    }

    /// <summary>
    /// 미용실 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyBeautyShopChange(List<BeautyShopChangeBase> changes)
    {
        // This has the same shape as the craft shop: add first, then a lookup by type for state or
        // move.
        foreach (BeautyShopChangeBase change in changes)
        {
            if (change.BeautyShopChangeAdd != null)
            {
                JobHelper.Run(ApplyBeautyShopInfo(change.BeautyShopChangeAdd.NewBeautyShop));
                continue;
            }
            // The beauty shop is found by type alone, and non-add entries are passed over while
            // none is registered.
            BeautyShopData shopData = DataManager.Instance.GetBuilding<BeautyShopData>();
            if (shopData == null)
                continue;
            if (change.BeautyShopChangeState != null)
            {
                // A state change sets only the build time and state, not a ref.
                shopData.SetBuildingState(change.BeautyShopChangeState.BuildAt, change.BeautyShopChangeState.State);
            }
            else if (change.BeautyShopChangeMove != null)
            {
                shopData.SetPos(change.BeautyShopChangeMove.Pos, change.BeautyShopChangeMove.Direction);
                // The controller follows the data's new position through RelocateBuilding.
                RelocateBuilding(shopData);
            }
        }
        yield break;
    }

    /// <summary>
    /// NPC 마을 도로상점 변경 정보를 반영합니다; one item is kept per slot.
    /// </summary>
    public static IEnumerator ApplyNpcRoadShopChange(List<NpcTownRoadShopChangeBase> changes)
    {
        // The list is created when null, and items are put in by SlotNo.
        TownData town = DataManager.Instance.GetTown();
        if (town.NpcRoadShopItems == null)
            town.NpcRoadShopItems = new List<NpcTownRoadShopItem>();
        foreach (NpcTownRoadShopChangeBase change in changes)
        {
            if (change.NpcTownRoadShopChangeItem == null)
                continue;
            NpcTownRoadShopItem item = change.NpcTownRoadShopChangeItem.NewItem;
            Put(town.NpcRoadShopItems, item, a => a.SlotNo == item.SlotNo);
        }
        yield break;
    }

    // ----- fishing

    /// <summary>
    /// 낚시 등급 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyFishingChanges(List<AvatarFishingChangeBase> changes)
    {
        // The last set entry's grade replaces the avatar's FishingGrade.
        foreach (AvatarFishingChangeBase change in changes)
        {
            if (change.AvatarFishingChangeSet != null)
                DataManager.Instance.GetMyAvatar().FishingGrade = change.AvatarFishingChangeSet.NewFishingGrade;
        }
        yield break;
    }

    /// <summary>
    /// 살림망 변경 정보를 반영합니다; a new fish goes first, as the readers take Keepnet[0] as the
    /// newest catch.
    /// </summary>
    public static IEnumerator ApplyKeepnetChange(List<FishKeepnetChangeBase> changes)
    {
        // The keep net is created when null, so the entries can always be applied.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.Keepnet == null)
            myAvatar.Keepnet = new List<FishKeepnet>();
        foreach (FishKeepnetChangeBase change in changes)
        {
            // An add goes in at index 0. Adding A, then B, then C gives [C, B, A].
            if (change.FishKeepnetChangeAdd != null)
                myAvatar.Keepnet.Insert(0, change.FishKeepnetChangeAdd.NewFish);
            else if (change.FishKeepnetChangeRemove != null && change.FishKeepnetChangeRemove.Index < myAvatar.Keepnet.Count)
                myAvatar.Keepnet.RemoveAt(change.FishKeepnetChangeRemove.Index);
        }
        // The HUD's keep net button shows while the net holds a fish.
        MainHUDWidget.SetDirtySubMenu();
        // The HUD's sub menu is marked dirty once for the whole list.
        yield break;
    }

    /// <summary>
    /// 물고기 도감 변경 정보를 반영합니다; a new fish or a bigger size grade raises the book's
    /// "new" marks.
    /// </summary>
    public static IEnumerator ApplyFishGuideBookChange(List<FishBookChangeBase> changes)
    {
        // The book and its item list are each created when null before any entry is read.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.FishGuidebook == null)
            myAvatar.FishGuidebook = new FishBook();
        if (myAvatar.FishGuidebook.FishBookItemList == null)
            myAvatar.FishGuidebook.FishBookItemList = new List<FishBookItem>();
        List<FishBookItem> items = myAvatar.FishGuidebook.FishBookItemList;
        foreach (FishBookChangeBase change in changes)
        {
            if (change.FishBookChangeItem == null)
                continue;
            FishBookItem item = change.FishBookChangeItem.NewItem;
            // Entries are matched by FishRef.
            FishBookItem old = items.Find(a => a.FishRef == item.FishRef);
            if (old == null)
            {
                // An unseen fish sets the new-fish mark and is appended.
                myAvatar.FishGuidebookNewFish = true;
                items.Add(item);
            }
            else
            {
                // Any one size grade above the stored one sets the record mark. For example, old
                // grades 1, 0, 0 and new grades 1, 1, 0 raise it through SizeGrade2.
                if (item.SizeGrade1 > old.SizeGrade1 || item.SizeGrade2 > old.SizeGrade2 || item.SizeGrade3 > old.SizeGrade3)
                    myAvatar.FishGuidebookNewRecord = true;
                // Changed in place: the open book and the tutorial hold the entry.
                old.SizeGrade1 = item.SizeGrade1;
                old.SizeGrade2 = item.SizeGrade2;
                old.SizeGrade3 = item.SizeGrade3;
                // The reward grades are copied without any comparison, so they may go up or down.
                old.RewardGrade1 = item.RewardGrade1;
                old.RewardGrade2 = item.RewardGrade2;
                old.RewardGrade3 = item.RewardGrade3;
            }
            // The state-changed mark is set for every item entry, new or existing.
            myAvatar.FishGuidebookStateChanged = true;
            // An open guidebook refreshes the page of each fish as that fish is applied.
            if (WidgetManager.Instance.IsWidgetActive("Fish Guidebook Widget"))
                WidgetManager.Instance.GetWidget<FishGuidebookWidget>("Fish Guidebook Widget").RefreshPage(item.FishRef);
        }
        yield break;
    }

    /// <summary>
    /// 연못 낚시 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyPondFishingChanges(List<PondFishingChangeBase> changes)
    {
        foreach (PondFishingChangeBase change in changes)
        {
            if (change.PondFishingChangeSet != null)
                DataManager.Instance.GetMyAvatar().PondFishing = change.PondFishingChangeSet.NewPondFishing;
        }
        yield break;
    }

    /// <summary>
    /// 연못 낚시 대회 변경 정보를 반영합니다. With playVFX the top three's rank moves are kept
    /// for the ranking's effects; the contest's end is tracked anew.
    /// </summary>
    public static IEnumerator ApplyPondFishingContestChange(List<PondFishingContestChangeBase> changes, bool playVFX = true)
    {
        // Only set entries count, and each one may be null to clear the contest.
        TownData town = DataManager.Instance.GetTown();
        foreach (PondFishingContestChangeBase change in changes)
        {
            if (change.PondFishingContestChangeSet == null)
                continue;
            PondFishingContest contest = change.PondFishingContestChangeSet.NewContest;
            // When a contest is already held and the new one is not null, the held object is
            // updated in place and sorted with the caller's playVFX.
            if (contest != null && town.FishingContest != null)
            {
                town.FishingContest.SetData(contest);
                town.FishingContest.SortRecord(playVFX);
            }
            else
            {
                // Otherwise the contest is replaced, or cleared when contest is null, and sorted
                // without effects.
                town.SetPondFishingContest(contest);
                if (town.FishingContest != null)
                    town.FishingContest.SortRecord(false);
            }
            // UpdatedAt takes the network clock's Now whenever a contest is held after the entry.
            if (town.FishingContest != null)
                town.FishingContest.UpdatedAt = NetworkManager.Instance.Now;
        }
        // An open pond fishing widget is updated once, after every entry.
        if (WidgetManager.Instance.IsWidgetActive("Pond Fishing Widget"))
            WidgetManager.Instance.GetWidget<PondFishingWidget>("Pond Fishing Widget").UpdateContest();
        // The close timer is re-armed after each contest change, so it follows the newest
        // WillCloseAt.
        JobHelper.Run(TrackPondFishingContest());
        yield break;
    }

    /// <summary>
    /// Holds at most one armed contest-close timer at a time.
    /// </summary>
    static ITimer pondFishingContestTimer;

    /// <summary>
    /// Watches the town's fishing contest: when it closes and the player took part, the server is
    /// asked for the player's reward.
    /// </summary>
    public static IEnumerator TrackPondFishingContest()
    {
        // The previous timer is cancelled first, so repeated calls never leave two rewards
        // pending.
        if (pondFishingContestTimer != null)
            pondFishingContestTimer.Cancel();
        pondFishingContestTimer = null;

        TownData town = DataManager.Instance.GetTown();
        // A contest that has not started gets no timer.
        if (!town.IsPondFishingStarted())
            yield break;
        // The contest object is captured when the timer is armed. The callback checks the players
        // of that object.
        PondFishingContestData contest = town.FishingContest;
        pondFishingContestTimer = TimerManager.Instance.RunAt(contest.WillCloseAt, timer =>
        {
            // The field is cleared inside the callback, so a later call finds nothing to cancel.
            pondFishingContestTimer = null;
            long myAvatarID = DataManager.Instance.GetMyAvatarID();
            // The reward request goes out only when the player's avatar id is in the contest's
            // player list.
            if (contest.PlayerList != null && contest.PlayerList.Exists(a => a.PlayerID == myAvatarID))
                NetworkHelper.SendPondFishingContestRewardInfo();
        });
    }

    /// <summary>
    /// Holds at most one armed token-refill timer.
    /// </summary>
    static ITimer pondFishingTokenTimer;

    /// <summary>
    /// Reserves the next pond fishing token: when it comes, the pond's cue is shown and the one
    /// after is reserved, until the tokens are full.
    /// </summary>
    public static IEnumerator ReserveNextPondFishing()
    {
        // Any earlier reservation is cancelled, so only the newest one stays armed.
        if (pondFishingTokenTimer != null)
            pondFishingTokenTimer.Cancel();
        pondFishingTokenTimer = null;

        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.PondFishing == null)
            yield break;
        // UpdatePondFishingToken returns the token record that the count and the last update time
        // are read from.
        AvatarPondFishing pondFishing = myAvatar.UpdatePondFishingToken();
        // When the tokens are at the maximum, nothing is reserved until another call.
        if (pondFishing.TokenCount >= BlueprintStorage.Const.MaxPondFishingTokenCount)
            yield break;
        // The next token is due one cooldown after the last update. For a last update at time t
        // and a cooldown of 30 minutes, the timer fires at t plus 30 minutes.
        DateTime nextAt = pondFishing.TokenLastUpdateAt + BlueprintStorage.Const.PondFishingTokenCoolTime;
        pondFishingTokenTimer = TimerManager.Instance.RunAt(nextAt, timer =>
        {
            pondFishingTokenTimer = null;
            // When the timer fires, the cue job and a new reservation are pushed in that order, so
            // refills keep chaining until the tokens are full.
            JobHelper.Push(ApplyPondFishingActionCue());
            JobHelper.Push(ReserveNextPondFishing());
        });
    }

    /// <summary>
    /// Shows the pond's action cue while the player, in the own town, has a fishing token.
    /// </summary>
    public static IEnumerator ApplyPondFishingActionCue()
    {
        // Without a scene, a ground or a pond, there is no cue to show or hide.
        Ground ground = GameManager.Scene != null ? GameManager.Scene.GetGround() : null;
        if (ground == null || ground.pond == null)
            yield break;
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        // The cue shows only in the player's own town, with pond fishing data and at least one
        // token after the update.
        bool show = DataManager.Instance.IsInMyTown() && myAvatar.PondFishing != null && myAvatar.UpdatePondFishingToken().TokenCount > 0;
        // The WidgetHolder on the pond's object spawns the cue, or despawns its ActionCue.
        WidgetHolder holder = GOHelper.GetComponent<WidgetHolder>(ground.pond.gameObject);
        if (show)
            holder.SpawnActionCue();
        else
            holder.Despawn(UI3D.ActionCue);
    }

    // ----- dwellers

    /// <summary>
    /// 주민 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyDwellerChanges(List<DwellerChangeBase> changes)
    {
        // Dwellers are kept one per GroupID, with the group ref from the change as the key.
        List<DwellerData> dwellers = DataManager.Instance.GetTown().Dwellers;
        foreach (DwellerChangeBase change in changes)
        {
            if (change.DwellerChangeAdd != null)
            {
                Dweller dweller = change.DwellerChangeAdd.NewDweller;
                Put(dwellers, new DwellerData(dweller), a => a.GroupID == dweller.DwellerGroupRef);
            }
            else if (change.DwellerChangeRef != null)
            {
                // A ref change edits the group's existing DwellerData in place, and an unknown
                // group is passed over.
                DwellerData data = dwellers.Find(a => a.GroupID == change.DwellerChangeRef.DwellerGroupRef);
                if (data != null)
                    data.SetDweller(change.DwellerChangeRef.DwellerRef);
            }
        }
        yield break;
    }

    /// <summary>
    /// 주민 미션 변경 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyDwellerMissionChanges(List<DwellerMissionChangeBase> changes)
    {
        // Missions are kept one per MissionNo.
        List<DwellerMission> missions = DataManager.Instance.GetTown().DwellerMissions;
        foreach (DwellerMissionChangeBase change in changes)
        {
            if (change.DwellerMissionChangeAdd != null)
            {
                DwellerMission mission = change.DwellerMissionChangeAdd.NewMission;
                Put(missions, mission, a => a.MissionNo == mission.MissionNo);
            }
            else if (change.DwellerMissionChangeRemove != null)
            {
                // A remove drops every mission with that number.
                missions.RemoveAll(a => a.MissionNo == change.DwellerMissionChangeRemove.MissionNo);
            }
            else if (change.DwellerMissionChangeState != null)
            {
                DwellerMissionChangeState state = change.DwellerMissionChangeState;
                DwellerMission mission = missions.Find(a => a.MissionNo == state.MissionNo);
                if (mission == null)
                    continue;
                // The state is always written. The box list is replaced only when the change
                // carries one, and otherwise the old list stays.
                mission.State = state.State;
                if (state.MissionBoxList != null)
                    mission.MissionBoxList = state.MissionBoxList;
            }
        }
        yield break;
    }

    /// <summary>
    /// 주민 주문 변경 정보를 반영합니다; a dweller group has one order at a time.
    /// </summary>
    public static IEnumerator ApplyDwellerOrderChanges(List<DwellerOrderChangeBase> changes)
    {
        // Orders are kept one per DwellerGroupRef, and a remove drops that group's order.
        List<DwellerOrder> orders = DataManager.Instance.GetTown().DwellerOrders;
        foreach (DwellerOrderChangeBase change in changes)
        {
            if (change.DwellerOrderChangeSet != null)
            {
                DwellerOrder order = change.DwellerOrderChangeSet.NewOrder;
                Put(orders, order, a => a.DwellerGroupRef == order.DwellerGroupRef);
            }
            else if (change.DwellerOrderChangeRemove != null)
            {
                orders.RemoveAll(a => a.DwellerGroupRef == change.DwellerOrderChangeRemove.DwellerGroupRef);
            }
        }
        yield break;
    }

    /// <summary>
    /// Puts the dwellers whose action is running out in the town, walking (the others wait at home).
    /// </summary>
    public static IEnumerator SpawnActiveDwellers()
    {
        // Only dwellers whose ActionState is Running are sent out. The others are left alone.
        foreach (DwellerData dweller in DataManager.Instance.GetTown().Dwellers)
        {
            if (dweller.ActionState != DwellerActionState.Running)
                continue;
            // The agent is keyed by IdentifierType.Npc and the dweller's NPC ref id, and is
            // switched to the outdoor walk state.
            AgentManager.Instance.ChangeState(new InstanceID(IdentifierType.Npc, dweller.NpcRef.ID), NTAgentStateOutdoorFixed.Walk);
        }
        yield break;
    }

    // ----- the player's character

    /// <summary>
    /// 아바타 외형 변경 정보를 반영합니다: the look is kept and put on the player's character.
    /// </summary>
    public static IEnumerator ApplyAvatarOutfit(List<OutfitChangeBase> changes)
    {
        // Each set entry copies the gender and outfit into the stored appearance.
        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        foreach (OutfitChangeBase change in changes)
        {
            if (change.OutfitChangeSet == null)
                continue;
            myAvatar.Appearence.CopyFrom(change.OutfitChangeSet.Gender, change.OutfitChangeSet.NewOutfit);
            PlayerCharacter player = AvatarManager.Instance.GetPlayerCharacter();
            // The look is put on the player's character only when one exists, and the stored
            // appearance is updated either way.
            if (player != null)
                CharacterHelper.ApplyOutfit(myAvatar.Appearence, player);
        }
        yield break;
    }

    /// <summary>
    /// An avatar shows an emotion: it faces the way it was facing when it chose it, the target
    /// (a friend or an NPC) turns to it, and the job ends when the emotion's animation does.
    /// isMine tells the player's own emotion, which the camera follows.
    /// </summary>
    public static IEnumerator SyncEmotion(long avatarID, Blueprint.Emotion emotion, float angle, CharacterBase target, Vector2 pos, bool isMine)
    {
        CharacterBase actor;
        // The player's character is used when isMine is set or when the id is the player's own.
        // Other avatars are found through AvatarManager.
        if (isMine || avatarID == DataManager.Instance.GetMyAvatarID())
        {
            actor = AvatarManager.Instance.GetPlayerCharacter();
        }
        else
        {
            AvatarData avatar = AvatarManager.Instance.GetAvatar(avatarID);
            actor = avatar != null ? avatar.Character : null;
        }
        // An avatar with no character ends the job before anything turns or plays.
        if (actor == null)
            yield break;

        // The emotion id is found by scanning the table for the row whose value equals emotion. It
        // stays 0 when no row matches.
        int emotionID = 0;
        foreach (var record in BlueprintStorage.Instance.Tables.Emotion.Records)
        {
            if (record.Value == emotion)
            {
                emotionID = record.Key;
                break;
            }
        }

        // The actor takes the given angle, the way it faced when the emotion was chosen.
        actor.targetAngle = angle;
        // The target turns toward the actor's current position.
        if (target != null)
            target.TurnTo(actor.transform.position, null, null);

        // The id is cast to E_EMOTION_STATE and its name is passed as the animation. An id with no
        // enum member gives its number as text.
        CharacterHelper.ExpressEmotion(actor, ((E_EMOTION_STATE)emotionID).ToString(), false);
        // The job waits one frame at a time while the actor is in PLAY_ANIM, and ends once the
        // actor is gone.
        while (actor != null && actor.GetCurrentCharacterState() == E_CHARACTER_STATE.PLAY_ANIM)
            yield return null;
    }

    /// <summary>
    /// The player, out of the building by the station, takes the train to the town.
    /// </summary>
    public static IEnumerator TakeTrain(long townID)
    {
        // The town id is passed straight to SceneHelper.LeaveTown.
        SceneHelper.LeaveTown(townID);
        yield break;
    }

    /// <summary>
    /// Frees what the town's set-up left unused, once the jobs queued before it have run.
    /// </summary>
    public static IEnumerator UnloadUnusedAssets()
    {
        // One frame is yielded before the unload call.
        yield return null;
        GameManager.UnloadUnusedAssets(true, true);
    }

    /// <summary>
    /// Holds every armed event-expiry timer, so the next install can cancel them all.
    /// </summary>
    static readonly List<ITimer> eventTimers = new List<ITimer>();

    /// <summary>
    /// Sets a timer on each timed event that the avatar holds: when it expires, the avatar's
    /// entry of it is dropped.
    /// </summary>
    public static IEnumerator InstallEventNotifications()
    {
        // All earlier timers are cancelled and the list is cleared before new ones are armed, so
        // re-running never doubles a removal.
        foreach (ITimer timer in eventTimers)
            timer.Cancel();
        eventTimers.Clear();

        MyAvatarData myAvatar = DataManager.Instance.GetMyAvatar();
        if (myAvatar.AvatarMoneyAchieveEventList != null)
        {
            // Each timer captures its own event and removes that exact entry from the money
            // achieve list when ExpireAt comes.
            foreach (AvatarMoneyAchieveEvent ev in myAvatar.AvatarMoneyAchieveEventList)
                eventTimers.Add(TimerManager.Instance.RunAt(ev.ExpireAt, t => myAvatar.AvatarMoneyAchieveEventList.Remove(ev)));
        }
        if (myAvatar.AvatarGoalAchieveEventList != null)
        {
            // Goal achieve events are handled the same way, by their own ExpireAt.
            foreach (AvatarGoalAchieveEvent ev in myAvatar.AvatarGoalAchieveEventList)
                eventTimers.Add(TimerManager.Instance.RunAt(ev.ExpireAt, t => myAvatar.AvatarGoalAchieveEventList.Remove(ev)));
        }
        if (myAvatar.AvatarChanceShopList != null)
        {
            // Chance shop offers are removed at their ExpireAt in the same way.
            foreach (AvatarChanceShop shop in myAvatar.AvatarChanceShopList)
                eventTimers.Add(TimerManager.Instance.RunAt(shop.ExpireAt, t => myAvatar.AvatarChanceShopList.Remove(shop)));
        }
        yield break;
    }

    /// <summary>
    /// 수족관 물고기 보상 정보를 반영합니다.
    /// </summary>
    public static IEnumerator ApplyAquariumChangeFishReward(AquariumChangeFishReward fishReward)
    {
        // The reward is stored on the aquarium's interior only when an aquarium is registered.
        AquariumData aquariumData = DataManager.Instance.GetBuilding<AquariumData>();
        if (aquariumData != null)
            aquariumData.InteriorData.FishReward = fishReward;
        yield break;
    }
}
