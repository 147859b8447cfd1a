public static partial class Jobs
{
    /// <summary>
    /// Applies a successful product collection. A null list ends the job at once. Otherwise the
    /// factory data changes first, then the scene controller and then the widget, so each later
    /// step reads state already changed by CollectProduct. The body never yields a value, so the
    /// enumerator finishes on its first step.
    /// </summary>
    public static System.Collections.IEnumerator ApplyFactoryProductCollect(long factoryId, System.Collections.Generic.List<long> collectedProductIdList)
    {
        // A null list ends the job before any data is touched. An empty list is not caught here
        // and still goes through CollectProduct and both refreshes.
        if (collectedProductIdList == null)
            yield break;

        // The result of GetFactory is used without a null check, so a FactoryData for this id must
        // already be held by DataManager.
        FactoryData factoryData = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
        factoryData.CollectProduct(collectedProductIdList);

        // The controller is looked up by factoryData.FactoryID, not by the factoryId argument. A
        // null result means no controller for this factory is present, and only the product state
        // reset is skipped.
        FactoryController controller = ManagerBase<FactoryManager>.Instance.FindController(factoryData.FactoryID);
        if (null != controller)
            controller.ResetProductState();

        // The widget is refreshed only when GetWidget returns an instance and WidgetManager also
        // reports it active. A widget that exists but is inactive is left untouched.
        FactoryWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<FactoryWidget>("Factory Widget");
        if (null != widget && ManagerBase<WidgetManager>.Instance.IsWidgetActive("Factory Widget"))
            widget.ChangeFactoryStatus(factoryId);
    }

    /// <summary>
    /// Failure path: no factory data or controller changes. It only asks an active factory widget
    /// to redraw this factory's status, so the UI goes back to whatever FactoryData still holds.
    /// </summary>
    public static System.Collections.IEnumerator ApplyFactoryProductCollectFail(long factoryId)
    {
        FactoryWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<FactoryWidget>("Factory Widget");
        if (null != widget && ManagerBase<WidgetManager>.Instance.IsWidgetActive("Factory Widget"))
            widget.ChangeFactoryStatus(factoryId);

        yield break;
    }

    /// <summary>
    /// Applies an instant-finish acknowledgement. The ack's DeltaTime goes with the product id into
    /// FactoryData, the controller then adds a completed product, and an active widget gets the
    /// product id for its effect before the status redraw.
    /// </summary>
    public static System.Collections.IEnumerator ApplyFactoryProductFinishNow(
        QuavaRix.FactoryProductFinishNowAck factoryAck,
        long factoryId, long productId)
    {
        // A null ack ends the job before anything is changed, so data, controller and widget all
        // stay as they were.
        if (factoryAck == null)
            yield break;

        FactoryData factoryData = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
        // The data is updated before the controller and widget are touched, so both read the
        // finished state when they refresh.
        factoryData.ProductFinishNow(productId, factoryAck.DeltaTime);

        FactoryController controller = ManagerBase<FactoryManager>.Instance.FindController(factoryId);
        if (null != controller)
            controller.AddCompleteProduct();

        FactoryWidget factoryWidget = ManagerBase<WidgetManager>.Instance.GetWidget<FactoryWidget>("Factory Widget");
        if (null != factoryWidget && ManagerBase<WidgetManager>.Instance.IsWidgetActive("Factory Widget"))
        {
            // SetEffectProductId runs before ChangeFactoryStatus, so the effect id is already set
            // when the status redraw runs.
            factoryWidget.SetEffectProductId(productId);
            factoryWidget.ChangeFactoryStatus(factoryId);
        }
    }

    /// <summary>
    /// Same flow as ApplyFactoryProductFinishNow, but the data step is ProductTimeSkip with the
    /// ack's DeltaTime. The controller step is still AddCompleteProduct, and the widget again gets
    /// the effect id before the redraw.
    /// </summary>
    public static System.Collections.IEnumerator ApplyFactoryProductTimeSkip(
        QuavaRix.FactoryProductTimeSkipAck factoryAck,
        long factoryId, long productId)
    {
        // A null ack ends the job before the time skip is applied anywhere.
        if (factoryAck == null)
            yield break;

        FactoryData factoryData = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
        factoryData.ProductTimeSkip(productId, factoryAck.DeltaTime);

        FactoryController controller = ManagerBase<FactoryManager>.Instance.FindController(factoryId);
        if (null != controller)
            controller.AddCompleteProduct();

        // The widget gets the product id for its effect and then redraws, but only when it exists
        // and is active.
        FactoryWidget factoryWidget = ManagerBase<WidgetManager>.Instance.GetWidget<FactoryWidget>("Factory Widget");
        if (null != factoryWidget && ManagerBase<WidgetManager>.Instance.IsWidgetActive("Factory Widget"))
        {
            factoryWidget.SetEffectProductId(productId);
            factoryWidget.ChangeFactoryStatus(factoryId);
        }
    }

    /// <summary>
    /// Applies a list of wallpaper changes to the player's house interior. For each entry, Replace,
    /// AddAll and RemoveByRef are tested in that order, and only the first non-null sub-message is
    /// applied; an entry with none of them is skipped. The data is changed whenever the interior is
    /// found. The scene controller is changed only when the world scene currently shows this
    /// house's interior.
    /// </summary>
    public static System.Collections.IEnumerator ApplyWallpaperChange(System.Collections.Generic.List<QuavaRix.WallPaperChangeBase> changes)
    {
        if (changes == null) yield break;

        HouseData myHouse = ManagerBase<DataManager>.Instance.GetHouse();
        // Computed once before the loop by comparing the house's InteriorId with the world scene's
        // InteriorID. For example, 12 and 12 give true and the controller is redrawn; 12 and 30
        // give false and only the data changes.
        bool bInThisScene = myHouse.InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;

        foreach (QuavaRix.WallPaperChangeBase subTypeValue in changes)
        {
            if (subTypeValue.WallPaperChangeReplace != null)
            {
                QuavaRix.WallPaperChangeReplace targetMessage = subTypeValue.WallPaperChangeReplace;
                // The interior data is fetched again for each entry by the house's interior id.
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                if (interiorData != null)
                {
                    // Replace: the message's wallpapers go to AddWallpapers, and the controller
                    // gets the same message list rather than the data's list. The controller call
                    // is nested inside the interiorData null check.
                    interiorData.AddWallpapers(targetMessage.WallPaperList);
                    if (bInThisScene == true)
                    {
                        HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                        controller.SetWallpaper(targetMessage.WallPaperList);
                    }
                }
            }
            else if (subTypeValue.WallPaperChangeAddAll != null)
            {
                QuavaRix.WallPaperChangeAddAll targetMessage = subTypeValue.WallPaperChangeAddAll;
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                // AddAll: data and controller both receive the same FurnitureRef. Here the
                // controller call sits outside the interiorData null check and depends only on
                // bInThisScene.
                if (interiorData != null)
                    interiorData.SetAllWallpaperByRef(targetMessage.FurnitureRef);

                if (bInThisScene == true)
                {
                    HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                    controller.SetWallpaperAll(targetMessage.FurnitureRef);
                }
            }
            else if (subTypeValue.WallPaperChangeRemoveByRef != null)
            {
                QuavaRix.WallPaperChangeRemoveByRef targetMessage = subTypeValue.WallPaperChangeRemoveByRef;
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                // RemoveByRef drops wallpaper by furniture ref in the data first, so the redraw
                // below sees the list after removal.
                if (interiorData != null)
                    interiorData.RemoveWallpaperByRef(targetMessage.FurnitureRef);

                if (bInThisScene == true)
                {
                    HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                    // The controller is redrawn from interiorData.WallpaperList, so the scene
                    // shows exactly what remains in the data after the removal.
                    controller.SetWallpaper(interiorData.WallpaperList);
                }
            }
        }
    }

    /// <summary>
    /// Applies a list of linoleum changes with the same structure as ApplyWallpaperChange. Replace
    /// adds the message's list to the data and hands the same list to the controller. AddAll sets
    /// everything by one FurnitureRef. RemoveByRef removes by ref and redraws from the data's
    /// remaining LinoleumList.
    /// </summary>
    public static System.Collections.IEnumerator ApplyLinoleumChange(System.Collections.Generic.List<QuavaRix.LinoleumChangeBase> changes)
    {
        if (changes == null) yield break;

        HouseData myHouse = ManagerBase<DataManager>.Instance.GetHouse();
        // Scene membership is decided once for the whole list, by matching the house interior id
        // against the world scene's interior id.
        bool bInThisScene = myHouse.InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;

        foreach (QuavaRix.LinoleumChangeBase subTypeValue in changes)
        {
            if (subTypeValue.LinoleumChangeReplace != null)
            {
                QuavaRix.LinoleumChangeReplace targetMessage = subTypeValue.LinoleumChangeReplace;
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                if (interiorData != null)
                {
                    // The controller update is nested inside the data null check, so a missing
                    // interior changes neither data nor scene.
                    interiorData.AddLinoleums(targetMessage.LinoleumList);
                    if (bInThisScene == true)
                    {
                        HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                        controller.SetLinoleum(targetMessage.LinoleumList);
                    }
                }
            }
            else if (subTypeValue.LinoleumChangeAddAll != null)
            {
                QuavaRix.LinoleumChangeAddAll targetMessage = subTypeValue.LinoleumChangeAddAll;
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                // The AddAll data and controller steps are separate checks, so the controller
                // still gets the ref when it is in the scene.
                if (interiorData != null)
                    interiorData.SetAllLinoleumByRef(targetMessage.FurnitureRef);

                if (bInThisScene == true)
                {
                    HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                    controller.SetLinoleumAll(targetMessage.FurnitureRef);
                }
            }
            else if (subTypeValue.LinoleumChangeRemoveByRef != null)
            {
                QuavaRix.LinoleumChangeRemoveByRef targetMessage = subTypeValue.LinoleumChangeRemoveByRef;
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                if (interiorData != null)
                    interiorData.RemoveLinoleumByRef(targetMessage.FurnitureRef);

                if (bInThisScene == true)
                {
                    HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                    // The redraw uses the data's LinoleumList after RemoveLinoleumByRef, not the
                    // message.
                    controller.SetLinoleum(interiorData.LinoleumList);
                }
            }
        }
    }

    /// <summary>
    /// Applies partition changes to the house interior. Only Replace and RemoveByRef are handled;
    /// any other entry is skipped. Both branches redraw the controller from the data's
    /// PartitionList, and only when the house interior is the current world scene.
    /// </summary>
    public static System.Collections.IEnumerator ApplyPartitionChange(System.Collections.Generic.List<QuavaRix.PartitionChangeBase> changes)
    {
        if (changes == null) yield break;

        HouseData myHouse = ManagerBase<DataManager>.Instance.GetHouse();
        bool bInThisScene = myHouse.InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;

        foreach (QuavaRix.PartitionChangeBase subTypeValue in changes)
        {
            if (subTypeValue.PartitionChangeReplace != null)
            {
                QuavaRix.PartitionChangeReplace targetMessage = subTypeValue.PartitionChangeReplace;
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                if (interiorData != null)
                {
                    // Unlike the wallpaper and linoleum Replace branches, the controller below
                    // gets interiorData.PartitionList after AddParitions rather than the message's
                    // list.
                    interiorData.AddParitions(targetMessage.PartitionList);
                    if (bInThisScene == true)
                    {
                        HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                        controller.SetPartition(interiorData.PartitionList);
                    }
                }
            }
            else if (subTypeValue.PartitionChangeRemoveByRef != null)
            {
                QuavaRix.PartitionChangeRemoveByRef targetMessage = subTypeValue.PartitionChangeRemoveByRef;
                HouseInteriorData interiorData = ManagerBase<DataManager>.Instance.GetInterior<HouseInteriorData>(myHouse.InteriorId);

                // Partitions are removed by furniture ref in the data before the scene redraw
                // reads PartitionList.
                if (interiorData != null)
                    interiorData.RemoveParitionByRef(targetMessage.FurnitureRef);

                if (bInThisScene == true)
                {
                    HouseInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController<HouseInteriorController>();
                    controller.SetPartition(interiorData.PartitionList);
                }
            }
        }
    }

    /// <summary>
    /// Stores new display items and their expiry time on a shop. When that shop's interior
    /// controller is loaded, it also reloads the displayed furniture, plays the display effect and
    /// backs out of the try-on and display-furniture widgets. The job completes without yielding.
    /// </summary>
    public static System.Collections.IEnumerator ApplyMarketDisplayItems(int shopNo,
        System.Collections.Generic.List<QuavaRix.ShopItem> shopItems, System.DateTime itemExpireAt)
    {
        // The shop is looked up by an InstanceID of type Shop and number shopNo. The as cast gives
        // null both when no building is found and when the building is another type, and either
        // case skips all the work.
        ShopData shopData = ManagerBase<DataManager>.Instance.GetBuilding(
            new InstanceID(IdentifierType.Shop, shopNo)) as ShopData;
        if (shopData != null)
        {
            // - data 적용
            shopData.SetShopDpItems(shopItems, itemExpireAt);

            // - inshop 퍼니처 적용
            ShopInteriorController controller = ManagerBase<InteriorManager>.Instance.FindController(shopData.InteriorId) as ShopInteriorController;
            // A null controller means the shop interior for shopData.InteriorId is not loaded.
            // Only the data change then applies, and no widgets are closed.
            if (controller != null)
            {
                // Display items are reloaded from the shop data set just above, so this call must
                // stay after SetShopDpItems.
                controller.LoadDisplayItems();
                controller.PlayFxDP();

                // TryOniWidget은 진열아이템 변경이 시도되는 상황에서만 UI에 보이게 해준다.
                // 따라서 DisplayFurniture 윗단에 여러 network 처리가 될 수 있으므로
                // 해당 위젯의 back 처리가 이루어지면 TryOn UI가 사라지도록 강제 코드 삽입 필요
                TryOnWidget ToWidget = ManagerBase<WidgetManager>.Instance.GetWidget<TryOnWidget>("TryOn Widget");
                if (ToWidget != null)
                    ToWidget.OnClickBack();

                // As with the try-on widget, OnClickBack runs whenever GetWidget returns an
                // instance, with no active check.
                DisplayFurnitureWidget DFWidget = ManagerBase<WidgetManager>.Instance.GetWidget<DisplayFurnitureWidget>("DisplayFurniture Widget");
                if (DFWidget != null)
                    DFWidget.OnClickBack();
            }
        }

        yield break;
    }

    /// <summary>
    /// Applies cloth bag changes to the player's own avatar. For each entry, capacity, item count
    /// and record additions are tested in that order, and the first non-null one is applied. A null
    /// list skips the loop and the job simply completes.
    /// </summary>
    public static System.Collections.IEnumerator ApplyClothBagItems(System.Collections.Generic.List<QuavaRix.ClothBagChangeBase> changes)
    {
        MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

        if (changes != null)
        {
            // Entries are applied in list order, so a later change to the same bag or record
            // builds on an earlier one.
            for (int i = 0; i < changes.Count; ++i)
            {
                QuavaRix.ClothBagChangeBase change = changes[i];
                if (change.ClothBagChangeCapacity != null)
                {
                    // Finds the first bag whose ClothBagType matches the change. A null bag list
                    // or no match leaves everything unchanged; on a match only that bag's
                    // ClothBagRef is replaced.
                    QuavaRix.ClothBag bag = (myAvatar.ClothBagList == null) ? null :
                        myAvatar.ClothBagList.Find((QuavaRix.ClothBag clothBag) => clothBag.ClothBagType == change.ClothBagChangeCapacity.ClothBagType);
                    if (bag != null)
                        bag.ClothBagRef = change.ClothBagChangeCapacity.NewClothBagRef;
                }
                else if (change.ClothBagChangeItemCount != null)
                {
                    // Item count changes are delegated to DataHelper with the avatar and the
                    // change message.
                    DataHelper.ChangeClothBagItemCount(myAvatar, change.ClothBagChangeItemCount);
                }
                else if (change.ClothBagChangeRecordAdd != null)
                {
                    // The record and its cloth list are created lazily, so the first addition
                    // works on an avatar with no record yet.
                    if (myAvatar.ClothRecord == null)
                        myAvatar.ClothRecord = new QuavaRix.ClothRecord();

                    if (myAvatar.ClothRecord.ClothList == null)
                        myAvatar.ClothRecord.ClothList = new System.Collections.Generic.List<int>();

                    // AddRange appends without checking for duplicates, so an id sent twice
                    // appears twice in ClothList.
                    myAvatar.ClothRecord.ClothList.AddRange(change.ClothBagChangeRecordAdd.AddClothList);
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Applies cloth cabinet changes to the player's avatar. An item count of zero removes the
    /// matching entry, any other count overwrites it, and an unknown EquipmentRef with a non-zero
    /// count becomes a new entry. Record additions extend ClothRecord as in the cloth bag job.
    /// </summary>
    public static System.Collections.IEnumerator ApplyClothCabinetItems(System.Collections.Generic.List<QuavaRix.ClothCabinetChangeBase> changes)
    {
        MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

        if (changes != null)
        {
            for (int i = 0; i < changes.Count; ++i)
            {
                QuavaRix.ClothCabinetChangeBase change = changes[i];
                if (change.ClothCabinetChangeItemCount != null)
                {
                    // Matches on EquipmentRef; a null cabinet list yields a null item and falls
                    // through to the creation branch.
                    QuavaRix.ClothCabinetItem item = (myAvatar.ClothCabinetItemList == null) ? null :
                        myAvatar.ClothCabinetItemList.Find((QuavaRix.ClothCabinetItem cabinetItem)
                            => cabinetItem.EquipmentRef == change.ClothCabinetChangeItemCount.EquipmentRef);
                    if (item != null)
                    {
                        // Example: an existing entry for ref 501 with count 2 and a change to 3
                        // leaves count 3; a later change to 0 removes the entry altogether.
                        if (change.ClothCabinetChangeItemCount.NewItemCount == 0)
                        {
                            myAvatar.ClothCabinetItemList.Remove(item);
                        }
                        else
                        {
                            item.ItemCount = change.ClothCabinetChangeItemCount.NewItemCount;
                        }
                    }
                    else if (change.ClothCabinetChangeItemCount.NewItemCount != 0)
                    {
                        // New entries are appended at the end of the list with the ref and count
                        // from the change.
                        item = new QuavaRix.ClothCabinetItem();
                        item.EquipmentRef = change.ClothCabinetChangeItemCount.EquipmentRef;
                        item.ItemCount = change.ClothCabinetChangeItemCount.NewItemCount;
                        myAvatar.ClothCabinetItemList.Add(item);
                    }
                }
                else if (change.ClothCabinetChangeRecordAdd != null)
                {
                    if (myAvatar.ClothRecord == null)
                        myAvatar.ClothRecord = new QuavaRix.ClothRecord();

                    if (myAvatar.ClothRecord.ClothList == null)
                        myAvatar.ClothRecord.ClothList = new System.Collections.Generic.List<int>();

                    // Like the cloth bag record, this appends without removing duplicates.
                    myAvatar.ClothRecord.ClothList.AddRange(change.ClothCabinetChangeRecordAdd.AddClothList);
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Records rewarded cloth collections on the player's avatar. Each rewarded CollectionRef is
    /// added to RewardedList once, and the collection and list are created when missing. After a
    /// non-null list, TalkTreeUpdated is set even if no entry carried a reward.
    /// </summary>
    public static System.Collections.IEnumerator ApplyClothCollectionChange(System.Collections.Generic.List<QuavaRix.ClothCollectionChangeBase> changes)
    {
        if (changes != null)
        {
            MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

            for (int i = 0; i < changes.Count; ++i)
            {
                QuavaRix.ClothCollectionChangeBase change = changes[i];
                if (change.ClothCollectionChangeRewarded != null)
                {
                    // The collection is read again through GetMyAvatar for each entry, not through
                    // the myAvatar local.
                    QuavaRix.ClothCollection clothCollection = ManagerBase<DataManager>.Instance.GetMyAvatar().ClothCollection;
                    if (clothCollection != null)
                    {
                        if (clothCollection.RewardedList != null)
                        {
                            // Contains keeps each ref once. If ref 7 is already listed, nothing is
                            // added; ref 9 is appended.
                            if (!clothCollection.RewardedList.Contains(change.ClothCollectionChangeRewarded.CollectionRef))
                            {
                                clothCollection.RewardedList.Add(change.ClothCollectionChangeRewarded.CollectionRef);
                            }
                        }
                        else
                        {
                            clothCollection.RewardedList = new System.Collections.Generic.List<int>();
                            clothCollection.RewardedList.Add(change.ClothCollectionChangeRewarded.CollectionRef);
                        }
                    }
                    else
                    {
                        // When there is no collection at all, a new one is built holding just this
                        // ref.
                        myAvatar.ClothCollection = new QuavaRix.ClothCollection();
                        myAvatar.ClothCollection.RewardedList = new System.Collections.Generic.List<int>();
                        myAvatar.ClothCollection.RewardedList.Add(change.ClothCollectionChangeRewarded.CollectionRef);
                    }
                }
            }

            // The flag is set once, after the whole list is applied, and only when the list was
            // not null.
            myAvatar.TalkTreeUpdated = true;
        }

        yield break;
    }

    /// <summary>
    /// Same logic as ApplyClothCollectionChange, applied to the avatar's FurnitureCollection: each
    /// rewarded ref is added once, missing containers are created, and TalkTreeUpdated is set after
    /// a non-null list.
    /// </summary>
    public static System.Collections.IEnumerator ApplyFurnitureCollectionChange(System.Collections.Generic.List<QuavaRix.FurnitureCollectionChangeBase> changes)
    {
        if (changes != null)
        {
            MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

            for (int i = 0; i < changes.Count; ++i)
            {
                QuavaRix.FurnitureCollectionChangeBase change = changes[i];
                if (change.FurnitureCollectionChangeRewarded != null)
                {
                    QuavaRix.FurnitureCollection furnitureCollection = ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureCollection;
                    if (furnitureCollection != null)
                    {
                        if (furnitureCollection.RewardedList != null)
                        {
                            // The duplicate check means a repeated reward message leaves the list
                            // unchanged.
                            if (!furnitureCollection.RewardedList.Contains(change.FurnitureCollectionChangeRewarded.CollectionRef))
                            {
                                furnitureCollection.RewardedList.Add(change.FurnitureCollectionChangeRewarded.CollectionRef);
                            }
                        }
                        else
                        {
                            furnitureCollection.RewardedList = new System.Collections.Generic.List<int>();
                            furnitureCollection.RewardedList.Add(change.FurnitureCollectionChangeRewarded.CollectionRef);
                        }
                    }
                    else
                    {
                        myAvatar.FurnitureCollection = new QuavaRix.FurnitureCollection();
                        myAvatar.FurnitureCollection.RewardedList = new System.Collections.Generic.List<int>();
                        myAvatar.FurnitureCollection.RewardedList.Add(change.FurnitureCollectionChangeRewarded.CollectionRef);
                    }
                }
            }

            // Set after the loop whenever the list was not null, including an empty list.
            myAvatar.TalkTreeUpdated = true;
        }

        yield break;
    }

    /// <summary>
    /// Applies add, move and remove changes to the decoration items of the player's house. The
    /// interior data is always changed. Scene objects are created, moved or destroyed only when the
    /// house interior is the current world scene, and moves reach the scene only when notiEvent is
    /// also true.
    /// </summary>
    public static System.Collections.IEnumerator ApplyDecoItemChange(
        System.Collections.Generic.List<QuavaRix.DecoItemChangeBase> decoItemChanges,
        bool notiEvent = false)
    {
        HouseData myHouse = ManagerBase<DataManager>.Instance.GetHouse();
        bool bInThisScene = myHouse.InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
        // The interior data is taken straight from the house here, not fetched from DataManager by
        // interior id as in the other interior jobs.
        HouseInteriorData interiorData = myHouse.InteriorData;

        foreach (QuavaRix.DecoItemChangeBase subTypeValue in decoItemChanges)
        {
            if (subTypeValue.DecoItemChangeAdd != null)
            {
                QuavaRix.DecoItemChangeAdd targetMessage = subTypeValue.DecoItemChangeAdd;

                // Add: the new item is appended to an existing DecoList. When DecoList is null, a
                // one-element list is built and handed to SetDecoItems instead.
                if (interiorData.DecoList != null)
                {
                    interiorData.DecoList.Add(targetMessage.NewDecoItem);
                }
                else
                {
                    System.Collections.Generic.List<QuavaRix.DecoItem> decoItem = new System.Collections.Generic.List<QuavaRix.DecoItem>();
                    decoItem.Add(targetMessage.NewDecoItem);
                    interiorData.SetDecoItems(decoItem);
                }

                if (bInThisScene)
                {
                    // In the scene, the item becomes furniture data keyed by a Furniture
                    // InstanceID of its ItemNo, with its ItemRef, position and direction. A
                    // controller is created from that data.
                    FurnitureData furnitureData = new FurnitureData();
                    furnitureData.Set(new InstanceID(IdentifierType.Furniture, targetMessage.NewDecoItem.ItemNo),
                        targetMessage.NewDecoItem.ItemRef);
                    furnitureData.SetPos(targetMessage.NewDecoItem.Pos, targetMessage.NewDecoItem.Direction);

                    FurnitureController newController = ManagerBase<FurnitureManager>.Instance.CreateController(furnitureData);
                    // The new controller's origin grid position, direction and height are
                    // recorded; the height comes from Pos.Z through ToHeightFloat.
                    newController.GetPosData().SetOriginData(furnitureData.GridPos, furnitureData.Direction);
                    newController.GetPosData().SetOriginHeight(VectorExtensions.ToHeightFloat(targetMessage.NewDecoItem.Pos.Z));
                }
            }
            else if (subTypeValue.DecoItemChangeMove != null)
            {
                QuavaRix.DecoItemChangeMove changeSet = subTypeValue.DecoItemChangeMove;

                // Move: the item is found by ItemNo. A missing item skips this entry with
                // continue, so neither data nor scene changes.
                QuavaRix.DecoItem decoItem = interiorData.DecoList.Find(
                    (QuavaRix.DecoItem obj) => { return (obj.ItemNo == changeSet.DecoItemNo); });
                if (null == decoItem)
                    continue;

                // The stored position and direction always change. With notiEvent false (the
                // default), the scene furniture keeps its old place even when the house interior
                // is shown.
                decoItem.Pos = changeSet.Pos;
                decoItem.Direction = changeSet.Direction;
                if (bInThisScene && notiEvent)
                {
                    FurnitureController controller = ManagerBase<FurnitureManager>.Instance.FindController(
                            new InstanceID(IdentifierType.Furniture, changeSet.DecoItemNo));
                    // The controller's own FurnitureData is updated, the controller is relocated
                    // to the new grid position, and its origin position and height are reset to
                    // match.
                    FurnitureData data = controller.GetData();
                    if (data != null)
                    {
                        data.SetPos(changeSet.Pos, changeSet.Direction);
                        controller.Relocate(data.GridPos);
                        controller.GetPosData().SetOriginData(data.GridPos, changeSet.Direction);
                        controller.GetPosData().SetOriginHeight(VectorExtensions.ToHeightFloat(changeSet.Pos.Z));
                    }
                }
            }
            else if (subTypeValue.DecoItemChangeRemove != null)
            {
                QuavaRix.DecoItemChangeRemove changeSet = subTypeValue.DecoItemChangeRemove;
                // Remove: RemoveAll drops every deco item with this ItemNo; an unknown number
                // removes nothing.
                interiorData.DecoList.RemoveAll((QuavaRix.DecoItem obj) => { return (obj.ItemNo == changeSet.DecoItemNo); });

                if (bInThisScene)
                {
                    // In the scene, the controller with the matching Furniture InstanceID is
                    // destroyed.
                    ManagerBase<FurnitureManager>.Instance.DestroyController(
                            new InstanceID(IdentifierType.Furniture, changeSet.DecoItemNo));
                }
            }
        }

        yield break;
    }

    //---------------------------------------------------------------------
    // - Job - ChangeStateCraftShop
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator ChangeStateCraftShop(int craftDesignRefID, QuavaRix.CraftShopItemBuyAck payload)
    {
        // Switches the UI to a craft shop state built from the design ref and the purchase
        // acknowledgement; the job then completes.
        ManagerBase<UIManager>.Instance.ChangeState(new UIStateCraftShop(craftDesignRefID, payload));

        yield break;
    }

    //---------------------------------------------------------------------
    // - Job - InfoMessage
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator InfoMessage(string message, Core.Action<UnityEngine.GameObject> closeHandler)
    {
        // Before the info popup, the GUIView and FullScreenView states always drop back to the
        // basic state. Transition drops back only once the town load has finished, and other
        // states are left as they are.
        switch (ManagerBase<UIManager>.Instance.GetCurrentState())
        {
            case UIState.GUIView:
            case UIState.FullScreenView:
                ManagerBase<UIManager>.Instance.ChangeToBasicState();
                break;
            case UIState.Transition:
                if (ManagerBase<DataManager>.Instance.townLoadFinished == true)
                {
                    ManagerBase<UIManager>.Instance.ChangeToBasicState();
                }
                break;
        }

        // This check is separate from the switch, so multi-target selection mode is left in any UI
        // state.
        if (true == ManagerBase<UIManager>.Instance.IsMultiTargetSelectionMode())
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }

        // An Info popup shows the message, with the caller's closeHandler passed through and obj
        // set to null.
        ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Info, message, 0.0f, 0.0f, closeHandler: closeHandler, obj: null);

        yield break;
    }

    //---------------------------------------------------------------------
    // - Job - ErrorMessage
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator ErrorMessage(string message, Core.Action<UnityEngine.GameObject> closeHandler = null)
    {
        // The message is logged as a warning with an "(@OnError)" suffix before the UI changes.
        // The state reset then matches InfoMessage, and an Error popup is shown with the optional
        // closeHandler.
        DCon.LogWarning(message + " (@OnError)");

        switch (ManagerBase<UIManager>.Instance.GetCurrentState())
        {
            case UIState.GUIView:
            case UIState.FullScreenView:
                ManagerBase<UIManager>.Instance.ChangeToBasicState();
                break;
            case UIState.Transition:
                if (ManagerBase<DataManager>.Instance.townLoadFinished == true)
                {
                    ManagerBase<UIManager>.Instance.ChangeToBasicState();
                }
                break;
        }

        if (true == ManagerBase<UIManager>.Instance.IsMultiTargetSelectionMode())
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }

        ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Error, message, 0.0f, 0.0f, closeHandler: closeHandler, obj: null);

        yield break;
    }

    //---------------------------------------------------------------------
    // - Job - WarningMessage
    // - ref. AlertMessageType.Prohibition
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator WarningMessage(string message, System.Object debugHint)
    {
        // The combined string is used only in the error log for codes with no mapped key.
        string strMSG = message + " " + debugHint + " (@WarningMessage)";

        switch (ManagerBase<UIManager>.Instance.GetCurrentState())
        {
            case UIState.GUIView:
            case UIState.FullScreenView:
                ManagerBase<UIManager>.Instance.ChangeToBasicState();
                break;
            case UIState.Transition:
                if (ManagerBase<DataManager>.Instance.townLoadFinished == true)
                {
                    ManagerBase<UIManager>.Instance.ChangeToBasicState();
                }
                break;
        }

        if (true == ManagerBase<UIManager>.Instance.IsMultiTargetSelectionMode())
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }

        string strKEY = string.Empty;

        // Maps server result codes to UI alert keys with exact, case-sensitive matching; a null or
        // unknown code falls to default with no key. The goto case chains let several codes share
        // one key. For example, AlreadySoldOut jumps through AlreadyWatering, AlreadyFeed and
        // BadTreeState to NotProposeState and gets Alert_AlreadySoldOut.
        switch (message)
        {
            case "UnderflowMoney": strKEY = "Alert_NotEnoughCoin"; break;       // 코인 부족
            case "UnderflowCoin": strKEY = "Alert_NotEnoughCoin"; break;       // 코인 부족
            case "UnderflowCrystal": strKEY = "Alert_NotEnoughCrystal"; break;    // 크리스털 부족
            case "UnderflowHeart": strKEY = "Alert_NotEnoughHeart"; break;      // 하트 부족
            case "UnderflowTicket": strKEY = "Alert_NotEnoughTicket"; break;     // 티켓 부족
            // OverflowBarnStorage jumps to OverflowStorage and shares Alert_StorageFull.
            case "OverflowBarnStorage": goto case "OverflowStorage";
            case "OverflowStorage": strKEY = "Alert_StorageFull"; break;
            case "AlreadySoldOut": goto case "AlreadyWatering";
            case "AlreadyWatering": goto case "AlreadyFeed";
            case "AlreadyFeed": goto case "BadTreeState";
            case "BadTreeState": goto case "NotProposeState";
            case "NotProposeState": strKEY = "Alert_AlreadySoldOut"; break;  // 이미 판매완료 됐습니다.
            case "UnderflowFishFeed": strKEY = "Alert_FishFeedCountMax"; break;
            case "BadCellState": strKEY = "Shipping_Alert_Loaded"; break;
            case "NotConnectedAvatar": strKEY = "Alert_NotConnectedAvatar"; break;
            case "AlreadyChat": strKEY = "Alert_AlreadyChat"; break;
            case "BadMinute": strKEY = "Alert_DwellerBadMinute"; break;
            case "CropNotExist": strKEY = "Alert_CropNotExist"; break;
            // A second chain: BadFieldSlotRef through NotReadyToCollect all end at
            // UnderflowBlockBoardHandCount and get the same Alert_AlreadySoldOut key as the first
            // chain.
            case "BadFieldSlotRef": goto case "BadWildObjectSlotRef";
            case "BadWildObjectSlotRef": goto case "BadFieldSlotRefList";
            case "BadFieldSlotRefList": goto case "NotReadyToCollect";
            case "NotReadyToCollect": goto case "UnderflowBlockBoardHandCount";
            case "UnderflowBlockBoardHandCount": strKEY = "Alert_AlreadySoldOut"; break;  // 이미 판매완료 됐습니다.
            case "OverflowTownLetter": strKEY = "Alert_OverflowLetter"; break;		// 편지함 넘침
            case "OverflowTownPackage": strKEY = "Alert_OverflowPackage"; break;	// 소포함 넘침
            case "BadChatGroupState": strKEY = "Alert_BadChatGroupState"; break;	// 초대 못함
            case "BadHanderTarget": strKEY = "Specialty_Cannot_Hand"; break;		// 손길 불가 대상
            case "AlreadyWater": strKEY = "Alert_AlreadyWater"; break;		// 오늘 이미 물을 줬음
            // Source-side chat or proposal codes share Alert_OneToOne_Wait, and the target-side
            // pair below shares Alert_OneToOne_State.
            case "SourceAlreadyOnChat": goto case "SourceAlreadyProposeOrProposed";
            case "SourceAlreadyProposeOrProposed": strKEY = "Alert_OneToOne_Wait"; break;	// 1대1일 때
            case "TargetAlreadyOnChat": goto case "TargetAlreadyProposeOrProposed";
            case "TargetAlreadyProposeOrProposed": strKEY = "Alert_OneToOne_State"; break;	//  [상대]가 1대1 대화나 [상대]에게 1대1제안 중
            // TargetNotConnected reuses the NotConnectedAvatar key.
            case "TargetNotConnected": strKEY = "Alert_NotConnectedAvatar"; break;	// 상대가 오프라인
            case "AlreadyRoundClosed": strKEY = "Alert_Fashion_AlreadyRoundClosed"; break; // 이미 라운드가 마감됨
            case "OverflowTownWateringCount": strKEY = "Alert_WateringTownCountMax"; break; // 마을 물 준 숫자 최대에 도달함
            case "AlreadyExpired": strKEY = "Alert_AlreadyExpired"; break; // 이미 만료됨
            case "TSAccountDuplicate": strKEY = "Alert_TSAccountDuplicate"; break; // 이전 계정정보와 다름
            default:
                break;
        }

        // Mapped and unmapped codes differ in alert type. An unmapped code is reported with its
        // hint, logged as an error and shown as a Prohibition alert with Alert_TryAgain; a mapped
        // code is shown as an Info alert with its own key.
        if (string.IsNullOrEmpty(strKEY))
        {
            // 메시지 설정이 되지 않은 에러는 서버 전달받은 에러를 1회 출력하고 
            // 스크립트 에러로 공통 처리하도록 수정
            ManagerBase<EventLogManager>.Instance.OnPacketWarning(returnMSG: message, debugHint: debugHint.ToString());
            DCon.LogError(strMSG);
            strKEY = "Alert_TryAgain";
            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, strKEY);
        }
        else
        {
            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, strKEY);
        }

        yield break;
    }

    //---------------------------------------------------------------------
    // - Job - SpeakMessage
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator SpeakMessage(string messageID)
    {
        // Forwards the message id to DialogManager and completes.
        ManagerBase<DialogManager>.Instance.SpeakMessage(messageID);
        yield break;
    }


    //---------------------------------------------------------------------
    // Job - MaintenanceChange
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator ApplyMaintenanceChange(
        System.Collections.Generic.List<QuavaRix.MaintenanceChangeBase> changes)
    {
        // Applies maintenance changes in list order, so the last Add or Remove decides the stored
        // value. Add stores NewMaintenance and, when it is not null, starts the notification job.
        // Remove clears the stored value, and the timer callbacks then find null and show nothing.
        for (int i = 0; i < changes.Count; ++i)
        {
            QuavaRix.MaintenanceChangeBase change = changes[i];
            if (change.MaintenanceChangeAdd != null)
            {
                QuavaRix.MaintenanceChangeAdd changeAdd = change.MaintenanceChangeAdd;

                // SetMaintenance runs before the null check, so an Add carrying null clears the
                // stored value like Remove but schedules no timers.
                ManagerBase<DataManager>.Instance.SetMaintenance(changeAdd.NewMaintenance);

                if (changeAdd.NewMaintenance != null)
                {
                    // The notification job is handed to JobHelper.Run rather than being yielded
                    // from this coroutine.
                    JobHelper.Run(ApplyMaintenanceNoti(changeAdd.NewMaintenance));
                }
            }

            else if (change.MaintenanceChangeRemove != null)
            {
                ManagerBase<DataManager>.Instance.SetMaintenance(null);
            }
        }

        yield break;
    }

    //---------------------------------------------------------------------
    // Job - Apply MaintenanceNoti
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator ApplyMaintenanceNoti(QuavaRix.Maintenance maintenance)
    {
        {
            // The warning time is five minutes before CloseAt and is scheduled only if it is not
            // already past by NetworkManager.Now. With CloseAt 14:00 and now 13:50, it fires at
            // 13:55; with now 13:57, no warning is scheduled.
            System.DateTime appNotiTime = maintenance.CloseAt - new System.TimeSpan(days: 0, hours: 0, minutes: 5, seconds: 0);
            if (appNotiTime >= ManagerBase<NetworkManager>.Instance.Now)
            {
                ManagerBase<TimerManager>.Instance.RunAt(appNotiTime, _ =>
                {
                    // If maintenance has been cleared by the time the timer fires, the popup is
                    // skipped; the timer itself is not cancelled.
                    if (null == ManagerBase<DataManager>.Instance.GetMaintenance())
                    {
                        return;
                    }

                    // The "5" passed with the string key matches the five-minute lead used for
                    // appNotiTime.
                    string strMSG = StringUtil.GetUIString("Alert_Maintenance_Noti", "5");
                    ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Maintenence,
                                                                        strMSG,
                                                                        0.0f, 0.0f, null, null);
                });
            }
        }

        {
            // The closing time is ten seconds before CloseAt, clamped to now if already past, so
            // this timer is always scheduled. With CloseAt 14:00:00 and now 13:59:55, it runs at
            // now.
            System.DateTime appClosingTime = maintenance.CloseAt - new System.TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 10);
            if (appClosingTime <= ManagerBase<NetworkManager>.Instance.Now)
            {
                appClosingTime = ManagerBase<NetworkManager>.Instance.Now;
            }

            ManagerBase<TimerManager>.Instance.RunAt(appClosingTime, _ =>
            {
                if (null == ManagerBase<DataManager>.Instance.GetMaintenance())
                {
                    return;
                }

                string strMSG = StringUtil.GetUIString("Alert_Maintenance");

                // Closing this popup quits the game through GameManager.Quit.
                Core.Action<UnityEngine.GameObject> onClose = (UnityEngine.GameObject obj) =>
                {
                    GameManager.Quit();
                };

                ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Maintenence,
                                                                    strMSG,
                                                                    0.0f, 5.0f, onClose, null);
            });
        }


        yield break;
    }

    //---------------------------------------------------------------------
    // Job - ApplyMaintenanceEntryServer
    //---------------------------------------------------------------------
    public static System.Collections.IEnumerator ApplyMaintenanceEntryServer(QuavaRix.Maintenance maintenance)
    {
        {
            // Same two timers as ApplyMaintenanceNoti, but the callbacks do not check the stored
            // maintenance, so a later removal does not stop them. Both popups use the
            // EntryPoint_UnderMaintenance system string evaluated through the Blackboard with "0".
            System.DateTime appNotiTime = maintenance.CloseAt - new System.TimeSpan(days: 0, hours: 0, minutes: 5, seconds: 0);
            if (appNotiTime >= ManagerBase<NetworkManager>.Instance.Now)
            {
                ManagerBase<TimerManager>.Instance.RunAt(appNotiTime, _ =>
                {
                    string strMSG = ManagerBase<DataManager>.Instance.Blackboard.GetStringFromExpr(
                        AppBlueprintStorage.Instance.GetSystemString("EntryPoint_UnderMaintenance"),
                        "0", null, null, null, null);

                    ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Maintenence,
                                                                        strMSG,
                                                                        0.0f, 0.0f, null, null);
                });
            }
        }

        {
            // As in ApplyMaintenanceNoti, a closing time already past is clamped to now, so the
            // quitting popup is always scheduled.
            System.DateTime appClosingTime = maintenance.CloseAt - new System.TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 10);
            if (appClosingTime <= ManagerBase<NetworkManager>.Instance.Now)
            {
                appClosingTime = ManagerBase<NetworkManager>.Instance.Now;
            }

            ManagerBase<TimerManager>.Instance.RunAt(appClosingTime, _ =>
            {
                string strMSG = ManagerBase<DataManager>.Instance.Blackboard.GetStringFromExpr(
                    AppBlueprintStorage.Instance.GetSystemString("EntryPoint_UnderMaintenance"),
                    "0", null, null, null, null);

                // Closing the entry-server popup also quits the game.
                Core.Action<UnityEngine.GameObject> onClose = (UnityEngine.GameObject obj) =>
                {
                    GameManager.Quit();
                };

                ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Maintenence,
                                                                    strMSG,
                                                                    0.0f, 5.0f, onClose, null);
            });
        }

        yield break;
    }
}
