/*
 * Applies server-sent updates to the local town state: real-time notices, mail, quests, time
 * orders, farms, field decorations, trees, letters, packages, name plates and posies. Every method
 * here is an iterator that never yields a value, so its whole body runs on the first MoveNext,
 * which is why callers hand them to JobHelper.Run instead of calling them bare. The "List" methods
 * load a full set: each item gets a record added in DataManager, and then a controller is created
 * from that record by the matching manager. The "Change" methods walk a list of change entries and
 * act on the first non-null variant (Add, Move, Remove, State and so on) in a fixed else-if order.
 * Records are always updated before the controller that reads them. Several paths defer work
 * through TimerManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Blueprint = QuavaRix.Blueprint;
using QuavaRix;

    public static partial class Jobs
    {
		/// <summary>
		/// 실시간 공지 주어진 정보를 변경합니다.
		/// </summary>
		public static IEnumerator ApplyRealTimeNoticeChanges(List<RealTimeNoticeChangeBase> changes)
		{
            // Each entry is tested for Add before Remove, so an entry carrying both is handled as
            // an Add only. An entry carrying neither is skipped.
            for (int i = 0; i < changes.Count; ++i)
            {
                var change = changes[i];
                if (change.RealTimeNoticeChangeAdd != null)
                {
                    var changeAdd = change.RealTimeNoticeChangeAdd;
                    if (changeAdd.NewRealTimeNotice != null)
                    {
                        // ApplyRealTimeNotice is an iterator, so its checks and side effects
                        // happen only when JobHelper.Run drives it. Calling it directly would do
                        // nothing.
                        JobHelper.Run(ApplyRealTimeNotice(changeAdd.NewRealTimeNotice));
                    }
                }

                else if (change.RealTimeNoticeChangeRemove != null)
                {
                    // The remove entry's own fields are never read. Whatever notice is stored is
                    // deleted, and the notice widget is hidden by name.
                    DataManager.Instance.DeleteRealtimeNotice();
                    WidgetManager.Instance.HideWidget("Notice Widget");
                }
            }
			yield break;
		}

        /// <summary>
		/// 실시간 공지 정보를 Apply 합니다.
		/// </summary>
		public static IEnumerator ApplyRealTimeNotice(RealTimeNotice realTimeNotice)
		{
            // A revision that fails to parse, or that parses as zero, makes the method return
            // before anything is stored. The notice is then ignored completely.
            int revision = 0;
            if(int.TryParse(GameConfig.Version.Revision, out revision) == false)
            {
                yield break;
            }

            // Both bounds are inclusive. For example, with ClientRevisionMin 100 and
            // ClientRevisionMax 120, revisions 100 and 120 pass, while 99 and 121 return early
            // without storing the notice.
            if (revision == 0 || realTimeNotice.ClientRevisionMin > revision || revision > realTimeNotice.ClientRevisionMax)
            {
                yield break;
            }

            // The notice is stored before any time checks run. An already-expired notice therefore
            // still replaces the stored one before its widget is hidden below.
            DataManager.Instance.SetRealtimeNotice(realTimeNotice);
            // Both comparisons are strict. The widget shows immediately only when Now lies
            // strictly between StartAt and EndAt.
            if (realTimeNotice.StartAt < NetworkManager.Instance.Now && realTimeNotice.EndAt > NetworkManager.Instance.Now)
            {
                UIManager.Instance.ShowNoticeWidget();
                yield break;
            }
            else if (realTimeNotice.StartAt > NetworkManager.Instance.Now && realTimeNotice.EndAt > NetworkManager.Instance.Now)
            {
                // A notice that has not started yet is shown by a timer at StartAt. The callback
                // only shows the widget and does not check the stored notice again.
                TimerManager.Instance.RunAt(realTimeNotice.StartAt, (ITimer _) =>
                {
                    UIManager.Instance.ShowNoticeWidget();
                });
                yield break;
            }

            // This is reached when the notice has already ended. It is also reached when StartAt
            // or EndAt equals Now exactly: with StartAt == Now, neither branch above matches, so
            // the widget is hidden.
            WidgetManager.Instance.HideWidget("Notice Widget");
            yield break;
        }

		/// <summary>
		/// 계정의 중복을 알린다.
		/// </summary>
		public static IEnumerator AccountDuplicateMessage()
		{
            // Raises a single prohibition alert keyed by "Alert_AccountDuplicate". No other state
            // is changed.
            WidgetManager.Instance.Alert(AlertMessageType.Prohibition, "Alert_AccountDuplicate");
			yield break;
		}
		
        /// <summary>
        /// NonAsset 정보를 반영합니다.
        /// </summary>
        public static IEnumerator ApplyNonAssets(NonAssetArgs nassetArgs)
        {
            // Each section is applied independently, and any mix of them may be present. Mail with
            // a MailFxStartAt plays the pickup effect first; otherwise the mail changes are
            // applied directly.
            if (nassetArgs.Mail != null)
            {
                if (nassetArgs.MailFxStartAt.HasValue)
                {
                    // AcquireMail applies the mail changes itself after spawning effects.
                    // ApplyMailChange is therefore not called a second time on this path.
                    AcquireMail(nassetArgs.MailFxStartAt.Value, nassetArgs.Mail);
                }
                else
                {
                    ApplyMailChange(nassetArgs.Mail);
                }
            }
            if(nassetArgs.MainQuest != null)
            {
                // Main and side quests pass CallByDialog through. Event quests below use the
                // overload without it.
                ApplyQuestChanges(nassetArgs.MainQuest, nassetArgs.CallByDialog);
            }
            if (nassetArgs.SideQuest != null)
            {
                ApplyQuestChanges(nassetArgs.SideQuest, nassetArgs.CallByDialog);
            }
            if(nassetArgs.EventQuest != null)
            {
                ApplyQuestChanges(nassetArgs.EventQuest);
            }
            if(nassetArgs.TimeOrder != null)
            {
                ApplyTimeOrderChanges(nassetArgs.TimeOrder);
            }
            yield break;
        }

        /// <summary>
        /// 메일 획득 이펙트를 재생 후에 메일 변경 정보를 반영합니다.
        /// </summary>
        private static void AcquireMail(Vector2 fxStartAt, List<MailChangeBase> mailChangeList)
        {
            // Spawns one "Magnet MailBox" effect per entry that adds a non-null mail. Remove
            // entries spawn nothing. For example, two adds and one remove produce two effects.
            foreach (var item in mailChangeList)
            {
                if (item.MailChangeAdd == null || item.MailChangeAdd.NewMail == null)
                {
                    continue;
                }

                // The delay stays 0.0f for every spawned effect, so all effects start together at
                // the same local position.
                var delay = 0.0f;
                var go = WidgetManager.Instance.SpawnWidget("Magnet MailBox");
                // Assigning the Vector2 to localPosition sets x and y from fxStartAt and z to 0.
                go.transform.localPosition = fxStartAt;

                MagnetMailBox magnetMail = go.GetComponent<MagnetMailBox>();
                magnetMail.startDelayInSec = delay;
            }
            // Mail data is applied right after the effects are spawned. It does not wait for them
            // to finish.
            ApplyMailChange(mailChangeList);
        }

        /// <summary>
        /// 메일 변경 정보를 반영합니다.
        /// </summary>
        private static void ApplyMailChange(List<MailChangeBase> changes)
        {
            foreach (var item in changes)
            {
                // Add entries go straight to the avatar's mailbox. They do not refresh the open
                // mailbox view; only removals below do that.
                if (item.MailChangeAdd != null)
                {
                    var mailChangeAdd = item.MailChangeAdd;
                    DataManager.Instance.GetMyAvatar().AddMailBox(mailChangeAdd.NewMail);
                }
                else if (item.MailChangeRemove != null)
                {
                    var mailChangeRemove = item.MailChangeRemove;
                    if (mailChangeRemove.RemovedMailNoList != null)
                    {
                        // Every listed mail number is deleted one at a time from the avatar's
                        // mailbox.
                        for (var i = 0; i < mailChangeRemove.RemovedMailNoList.Count; ++i)
                        {
                            DataManager.Instance.GetMyAvatar().DelMailBox(mailChangeRemove.RemovedMailNoList[i]);
                        }

                        // The open mailbox view is rebuilt only when the widget exists and is
                        // currently active. It is rebuilt once per remove entry, after all of that
                        // entry's deletions.
                        var w = WidgetManager.Instance.GetWidget<MailBoxWidget>("MailBox Widget");
                        if (w != null && WidgetManager.Instance.IsWidgetActive("MailBox Widget"))
                        {
                            w.SetupView(true);
                        }
                    }
                }
            }

            // The new-icon flag is marked dirty once after all entries. This also happens when the
            // list is empty.
            MainHUDWidget.SetDirtyNewIcon();
        }
        /// <summary>
        /// AvatarMailChange 정보를 반영합니다.
        /// </summary>
        public static IEnumerator ApplyAvatarMailChange(AvatarMail change)
        {
            // Avatar mail updates are ignored entirely outside the player's own town.
            if (!DataManager.Instance.IsInMyTown())
            {
                yield break;
            }

            // A null change with existing avatar mail schedules a mail request 5 seconds after the
            // stored WillUpdateAt. For example, 12:00:00 gives a request at 12:00:05.
            if (change == null && DataManager.Instance.GetMyAvatar().AvatarMail != null)
            {
                TimerManager.Instance.RunAt(DataManager.Instance.GetMyAvatar().AvatarMail.WillUpdateAt + new TimeSpan(0, 0, 5), (ITimer _) =>
                {
                    // The town check is repeated inside the callback because the player may have
                    // left the town before the timer fires.
                    if (DataManager.Instance.IsInMyTown())
                    { 
                        NetworkHelper.SendMail();
                    }
                });
                yield break;
            }

            // A null change with no stored avatar mail does nothing.
            if (change == null)
            {
                yield break;
            }

            // The stored avatar mail is replaced, then a new request is scheduled for 5 seconds
            // after its WillUpdateAt. Each call adds its own timer; none are cancelled here.
            DataManager.Instance.GetMyAvatar().AvatarMail = change;
            TimerManager.Instance.RunAt(change.WillUpdateAt + new TimeSpan(0, 0, 5), (ITimer _) =>
            {
                if(DataManager.Instance.IsInMyTown())
                { 
                    NetworkHelper.SendMail();
                }
            });
            // Only this path marks the new icon dirty. Both null-change paths return before
            // reaching it.
            MainHUDWidget.SetDirtyNewIcon();
        }
        /// <summary>
        /// 농지(밭) 정보를 추가합니다.
        /// </summary>
        public static IEnumerator ApplyFarmList(List<Farm> farmList)
        {
            // Full farm load. Every farm is placed facing South, and crop and helper state come
            // from the server.
            for (int i = 0; i < farmList.Count; i++)
            {
                var farm = farmList[i];
                var farmData = DataManager.Instance.AddFarm(farm.FarmNo);
                farmData.Set(farm.FarmNo, farm.FarmRef);
                farmData.SetPos(farm.Pos, Blueprint.Direction.South);
                farmData.SetCrop(farm.CropRef, farm.GrowAt);
                farmData.SetHelper(farm.HelperId);

                // The controller is created from the already-filled record, so all setters above
                // must run first.
                var controller = FarmManager.Instance.CreateController(farmData);
                controller.Spawn();
                // The origin grid position and direction are recorded after spawning.
                controller.GetPosData().SetOriginData(farm.Pos.ToGridPos(), Blueprint.Direction.South);
            }
            yield break;
        }

        /// <summary>
        /// 농지 변경 정보를 반영합니다.
        /// </summary>
		public static IEnumerator ApplyFarmChange(List<FarmChangeCropState> farmChanges)
		{
            // Wraps each crop-state entry into a FarmChangeBase whose only set field is
            // FarmChangeCropState. The general overload then handles it in its crop branch. The
            // list type differs, so overload resolution picks that overload and does not recurse.
            JobHelper.Run(ApplyFarmChange(farmChanges.Select(a => new FarmChangeBase{FarmChangeCropState = a}).ToList()));

            yield break;
		}

        /// <summary>
        /// 농지 변경 정보를 반영합니다.
        /// </summary>
		public static IEnumerator ApplyFarmChange(List<FarmChangeBase> farmChanges)
		{
            for (int i = 0; i < farmChanges.Count; i++)
			{
                var farmChange = farmChanges[i];
                if (farmChange.FarmChangeAdd != null)
				{
                    var farmChangeAdd = farmChange.FarmChangeAdd;
                    // A newly added farm starts empty: crop ref 0, grow time DateTime.MinValue,
                    // and no helper set. This differs from the full load, which copies crop and
                    // helper from the server.
                    var farmData = DataManager.Instance.AddFarm(farmChangeAdd.FarmNo);
                    farmData.Set(farmChangeAdd.FarmNo, farmChangeAdd.FarmRef);
                    farmData.SetPos(farmChangeAdd.Pos, Blueprint.Direction.South);
                    farmData.SetCrop(0, DateTime.MinValue);

                    var controller = FarmManager.Instance.CreateController(farmData);
                    controller.Spawn();
                    controller.GetPosData().SetOriginData(farmChangeAdd.Pos.ToGridPos(), Blueprint.Direction.South);
				}
                else if (farmChange.FarmChangeMove != null)
				{
                    var farmChangeMove = farmChange.FarmChangeMove;
                    var farmData = DataManager.Instance.GetFarm(farmChangeMove.FarmNo);
                    if (farmData != null)
					{
                        // SetPos must run first because the controller is relocated to
                        // farmData.GridPos, which comes from that call.
                        farmData.SetPos(farmChangeMove.Pos, Blueprint.Direction.South);

                        var controller = FarmManager.Instance.FindController(farmChangeMove.FarmNo);
                        controller.Relocate(farmData.GridPos, Blueprint.Direction.South);
                        controller.GetPosData().SetOriginData(farmData.GridPos, Blueprint.Direction.South);

                        // The controller is unlocked once the move has been applied.
                        controller.Locked = false;
					}
				}
                else if (farmChange.FarmChangeRemove != null)
				{
                    var farmChangeRemove = farmChange.FarmChangeRemove;
                    // The record is fetched before DelFarm so that its FarmRef ID is still
                    // readable for the prop-management removal after deletion.
                    var farmData = DataManager.Instance.GetFarm(farmChangeRemove.FarmNo);
                    if (farmData != null)
					{
                        DataManager.Instance.DelFarm(farmChangeRemove.FarmNo);
                        FarmManager.Instance.DestroyController(farmChangeRemove.FarmNo);
                        DataManager.Instance.GetPropManage().RemoveFarm(farmData.FarmRef.ID);
					}
				}
                else if (farmChange.FarmChangeCropState != null)
				{
                    var farmChangeCropState = farmChange.FarmChangeCropState;
                    var farmData = DataManager.Instance.GetFarm(farmChangeCropState.FarmNo);
                    if (farmData != null)
					{
                        farmData.SetCrop(farmChangeCropState.CropRef, farmChangeCropState.GrowAt);
                        farmData.SetHelper(farmChangeCropState.HelperId);
                        var controller = FarmManager.Instance.FindController(farmChangeCropState.FarmNo);
                        // A missing controller skips only the visual update for this entry. The
                        // record has already taken the new crop and helper state.
                        if (controller == null)
                            continue;

                        // HasCrop on the updated record decides the visual: seed the crop when one
                        // is present, otherwise play the harvest.
                        if (farmData.HasCrop())
                            controller.SeedCrop();
                        else
                            controller.HarvestCrop();

                        // The helper markers are refreshed and the controller unlocked after the
                        // crop visual changes.
                        controller.SetHelpedUser();
                        controller.SetNeedHelp();
                        controller.Locked = false;
					}
				}
			}
            
            yield break;
        }
        /// <summary>
        /// FieldDeco 리스트를 적용합니다.
        /// </summary>
        public static IEnumerator ApplyFieldDecoList(List<FieldDeco> fieldDecoList)
        {
            // Measures wall-clock time for the whole load and logs the item count and elapsed
            // milliseconds.
            var beginTime = DateTime.Now;
            for (int i = 0; i < fieldDecoList.Count; i++)
			{
                var fieldDeco = fieldDecoList[i];
                var artifactData = DataManager.Instance.AddFieldDeco(fieldDeco.FieldDecoNo);
                artifactData.Set(fieldDeco.FieldDecoNo, fieldDeco.ArtifactRef);
                artifactData.SetPos(fieldDeco.Pos, fieldDeco.Direction);

				// Floor tiles, fences and waterways go to FloorTileManager. Every other artifact
				// type goes to FieldDecoManager. Both kinds share the DataManager field-deco
				// store.
				if (artifactData.ArtifactRef.Type == Blueprint.ArtifactType.FloorTile
                    || artifactData.ArtifactRef.Type == Blueprint.ArtifactType.Fence
                    || artifactData.ArtifactRef.Type == Blueprint.ArtifactType.Waterway)
				{
					var controller = FloorTileManager.Instance.CreateController(artifactData);
					controller.GetPosData().SetOriginData(fieldDeco.Pos.ToGridPos(), fieldDeco.Direction);
				}
                else
				{
        			var controller = FieldDecoManager.Instance.CreateController(artifactData);
				    controller.GetPosData().SetOriginData(fieldDeco.Pos.ToGridPos(), fieldDeco.Direction);
                }
			}
			
			{
                var runningTime = (DateTime.Now - beginTime);
				UnityEngine.Debug.Log("Create FloorTile #" + fieldDecoList.Count + " " + runningTime.TotalMilliseconds + "ms");
			}
			
            // The floor grid is rebuilt once after the whole list, not once per tile.
            ManagerBase<FloorTileManager>.Instance.ChangeAllFloorGrid();
            yield break;
		}
		
        /// <summary>
        /// FieldDeco 리스트를 변경합니다.
        /// </summary>
        public static IEnumerator ApplyFieldDecoChange(List<FieldDecoChangeBase> fieldDecoChanges)
        {
            // If any entry moves or removes decorations, all props are released once before any
            // change is applied. The InstanceID passed is Undefined with id 0. A list containing
            // only adds skips this step.
            if(fieldDecoChanges.Find(a => 
                    a.FieldDecoChangeMove != null || a.FieldDecoChangeRemove != null  
                            || a.FieldDecoChangeRemoveByRef != null || a.FieldDecoChangeRemoveAll != null) != null)
            {
                AvatarManager.Instance.ReleaseAllProps(new InstanceID(IdentifierType.Undefined, 0L));
            }

			for (int i = 0; i < fieldDecoChanges.Count; i++)
			{
                var fieldDecoChange = fieldDecoChanges[i];
                if (fieldDecoChange.FieldDecoChangeAdd != null)
				{
                    var fieldDecoChangeAdd = fieldDecoChange.FieldDecoChangeAdd;
                    if (fieldDecoChangeAdd.NewFieldDeco != null)
					{
                        var artifactData = DataManager.Instance.AddFieldDeco(fieldDecoChangeAdd.NewFieldDeco.FieldDecoNo);
                        artifactData.Set(fieldDecoChangeAdd.NewFieldDeco.FieldDecoNo, fieldDecoChangeAdd.NewFieldDeco.ArtifactRef);
                        artifactData.SetPos(fieldDecoChangeAdd.NewFieldDeco.Pos, fieldDecoChangeAdd.NewFieldDeco.Direction);

				        if (artifactData.ArtifactRef.Type == Blueprint.ArtifactType.FloorTile
                            || artifactData.ArtifactRef.Type == Blueprint.ArtifactType.Fence
                            || artifactData.ArtifactRef.Type == Blueprint.ArtifactType.Waterway)
				        {
					        var controller = FloorTileManager.Instance.CreateController(artifactData);
					        controller.GetPosData().SetOriginData(fieldDecoChangeAdd.NewFieldDeco.Pos.ToGridPos(), 
                                fieldDecoChangeAdd.NewFieldDeco.Direction);

                            // After each added floor-type item, only the grid for that artifact
                            // type is refreshed.
                            FloorTileManager.Instance.ChangeFloorGrid(artifactData.ArtifactRef.Type);
				        }
                        else
				        {
        			        var controller = FieldDecoManager.Instance.CreateController(artifactData);
				            controller.GetPosData().SetOriginData(fieldDecoChangeAdd.NewFieldDeco.Pos.ToGridPos(), 
                                fieldDecoChangeAdd.NewFieldDeco.Direction);
                        }
					}
				}
                else if (fieldDecoChange.FieldDecoChangeMove != null)
				{
                    var fieldDecoChangeMove = fieldDecoChange.FieldDecoChangeMove;
                    var artifactData = DataManager.Instance.GetFieldDeco(fieldDecoChangeMove.FieldDecoNo);
                    if (artifactData != null)
					{
                        artifactData.SetPos(fieldDecoChangeMove.Pos, fieldDecoChangeMove.Direction);
				        if (artifactData.ArtifactRef.Type == Blueprint.ArtifactType.FloorTile
                            || artifactData.ArtifactRef.Type == Blueprint.ArtifactType.Fence
                            || artifactData.ArtifactRef.Type == Blueprint.ArtifactType.Waterway)
				        {
					        var controller = FloorTileManager.Instance.FindController(fieldDecoChangeMove.FieldDecoNo);
                            if (controller != null)
                            { 
					            // Floor-type relocation takes only the grid position; the
					            // direction is recorded through SetOriginData instead.
					            controller.Relocate(artifactData.GridPos);
					            controller.GetPosData().SetOriginData(fieldDecoChangeMove.Pos.ToGridPos(), 
                                    fieldDecoChangeMove.Direction);

                                // 위치 변경에 대한 Cell 정보를 갱신합니다.
                                controller.SetGridOccupant();

                                // The grid for the moved item's artifact type is refreshed after
                                // the occupant cells are updated.
                                FloorTileManager.Instance.ChangeFloorGrid(artifactData.ArtifactRef.Type);
                            }
				        }
                        else
				        {
        			        var controller = FieldDecoManager.Instance.FindController(fieldDecoChangeMove.FieldDecoNo);
                            if (controller != null)
                            {
				                // Non-floor decorations relocate with both position and direction.
				                controller.Relocate(artifactData.GridPos, fieldDecoChangeMove.Direction);
				                controller.GetPosData().SetOriginData(fieldDecoChangeMove.Pos.ToGridPos(), 
                                    fieldDecoChangeMove.Direction);
                            }
                        }
					}
				}
                else if (fieldDecoChange.FieldDecoChangeRemove != null)
				{
                    var fieldDecoChangeRemove = fieldDecoChange.FieldDecoChangeRemove;
                    // The record is read before deletion so its artifact type is still known for
                    // the grid refresh. If no record is found, no refresh happens.
                    var artifactData = DataManager.Instance.GetFieldDeco(fieldDecoChangeRemove.FieldDecoNo);
                    DataManager.Instance.DelFieldDeco(fieldDecoChangeRemove.FieldDecoNo);
 					// The entry does not say which manager owns the controller, so both are asked
 					// to destroy it.
 					FieldDecoManager.Instance.DestroyController(fieldDecoChangeRemove.FieldDecoNo);
					FloorTileManager.Instance.DestroyController(fieldDecoChangeRemove.FieldDecoNo);

                    if(artifactData != null)
                    {
                        FloorTileManager.Instance.ChangeFloorGrid(artifactData.ArtifactRef.Type);
                    }
				}
                else if (fieldDecoChange.FieldDecoChangeRemoveByRef != null)
				{
                    var fieldDecoChangeREmoveByRef = fieldDecoChange.FieldDecoChangeRemoveByRef;
 					// Clears every controller and record with this artifact ref from both managers
 					// and from the data store.
 					FieldDecoManager.Instance.ClearAllByRefID(fieldDecoChangeREmoveByRef.ArtifactRef);
					FloorTileManager.Instance.ClearAllByRefID(fieldDecoChangeREmoveByRef.ArtifactRef);
                    DataManager.Instance.ClearFieldDecoListByRefID(fieldDecoChangeREmoveByRef.ArtifactRef);

                    // The artifact type comes from the blueprint table because no record remains
                    // at this point to read it from.
                    var artifact = BlueprintStorage.Instance.Tables.Artifact[fieldDecoChangeREmoveByRef.ArtifactRef];
                    FloorTileManager.Instance.ChangeFloorGrid(artifact.Type);
				}
                else if (fieldDecoChange.FieldDecoChangeRemoveAll != null)
				{
					// Clears every decoration in both managers and the data store. No floor-grid
					// refresh runs on this path.
					FieldDecoManager.Instance.ClearAll();
					FloorTileManager.Instance.ClearAll();
                    DataManager.Instance.ClearFieldDecoList();
				}
			}
            yield break;
		}
		
		/// <summary>
		/// Tree 리스트를 적용합니다.
		/// </summary>
		public static IEnumerator ApplyTreeList(List<QuavaRix.Tree> treeList)
		{
			foreach (var tree in treeList)
			{
                // Full tree load. The record is filled first, the controller is spawned, and then
                // the South-facing origin is recorded.
                var treeData = DataManager.Instance.AddTree(tree.TreeNo);
                treeData.Set(tree.TreeNo, tree.TreeRef);
                treeData.SetGridPos(tree.Pos);
                treeData.SetTreeState(tree.State, tree.FruitAt, tree.RemainCount);

                // Controller 생성.
                var controller = TreeManager.Instance.CreateController(treeData);
                controller.Spawn();
                controller.GetPosData().SetOriginData(tree.Pos.ToGridPos(), Blueprint.Direction.South);
			}
			yield break;
		}
		
		/// <summary>
		/// Tree 리스트를 변경합니다.
		/// </summary>
		public static IEnumerator ApplyTreeChange(List<TreeChangeBase> treeChanges)
		{
			foreach (var change in treeChanges)
			{
                // Each change is run as its own job through the single-change overload.
                JobHelper.Run(ApplyTreeChange(change));
			}
            yield break;
		}

		/// <summary>
		/// 트리 갱신 정보를 적용합니다.
		/// </summary>
		public static IEnumerator ApplyTreeChange(TreeChangeBase change)
		{
            if (change.TreeChangeAdd != null)
			{
                var treeChangeAdd = change.TreeChangeAdd;
                // NewTree is read without a null check, unlike the field-deco add path.
                var ret = DataManager.Instance.AddTree(treeChangeAdd.NewTree.TreeNo);
                ret.Set(treeChangeAdd.NewTree.TreeNo, treeChangeAdd.NewTree.TreeRef);
                ret.SetGridPos(treeChangeAdd.NewTree.Pos);
                ret.SetTreeState(treeChangeAdd.NewTree.State, treeChangeAdd.NewTree.FruitAt, treeChangeAdd.NewTree.RemainCount);

                // Controller 생성.
                var controller = TreeManager.Instance.CreateController(ret);
                // For an added tree, the origin is recorded before SpawnSprout. The full load uses
                // the opposite order, calling Spawn first.
                controller.GetPosData().SetOriginData(treeChangeAdd.NewTree.Pos.ToGridPos(), Blueprint.Direction.South);
				controller.SpawnSprout();
			}
            else if (change.TreeChangeMove != null)
			{
                var treeChangeMove = change.TreeChangeMove;
                var tree = DataManager.Instance.GetTree(treeChangeMove.TreeNo);
                if (tree != null)
				{
                    // SetGridPos runs first because Relocate reads the updated tree.GridPos. Trees
                    // always face South.
                    tree.SetGridPos(treeChangeMove.Pos);
                    var controller = TreeManager.Instance.FindController(treeChangeMove.TreeNo);
                    controller.Relocate(tree.GridPos);
                    controller.GetPosData().SetOriginData(treeChangeMove.Pos.ToGridPos(), Blueprint.Direction.South);
				}
			}
            else if (change.TreeChangeState != null)
			{
                var treeChangeState = change.TreeChangeState;
                var tree = DataManager.Instance.GetTree(treeChangeState.TreeNo);
                if (tree != null)
				{
                    tree.SetTreeState(treeChangeState.State, treeChangeState.FruitAt, treeChangeState.RemainCount);
                    // When RemainCount reaches 0, the tree is removed from prop management by its
                    // TreeRef. Its state is still stored and its controller still updated.
                    if (treeChangeState.RemainCount == 0)
                    {
                        DataManager.Instance.GetPropManage().RemoveTree(tree.TreeRef);
                    }

                    var controller = TreeManager.Instance.FindController(treeChangeState.TreeNo);
                    controller.ChangeTreeState();
				}
			}
            else if (change.TreeChangeRemove != null)
			{
                var treeChangeRemove = change.TreeChangeRemove;
				// The controller is destroyed only when DelTree reports that a record was removed.
				if(DataManager.Instance.DelTree(treeChangeRemove.TreeNo))
				{
                    TreeManager.Instance.DestroyController(treeChangeRemove.TreeNo);
				}
			}
            yield break;
		}
		
        /// <summary>
        /// 편지 리스트를 적용합니다.
        /// </summary>
        public static IEnumerator ApplyLetterList(List<Letter> letters)
        {
            for (int i = 0; i < letters.Count; i++)
			{
                var letter = letters[i];
                // Letters get no Spawn call. Creating the controller from the filled record is the
                // only view step.
                var letterData = DataManager.Instance.AddLetter(letter.LetterNo);
                letterData.Set(letter.LetterNo, letter.State, letter.WillRemoveAt);
                letterData.SetPos(letter.Pos);
                LetterManager.Instance.CreateController(letterData);
            }
            yield break;
        }
		
        /// <summary>
        /// 편지 리스트를 변겅합니다.
        /// </summary>
        public static IEnumerator ApplyLetterChange(List<LetterChangeBase> changes)
        {
            for (var i = 0; i < changes.Count; ++i)
            {
                var change = changes[i];
                if (change.LetterChangeAdd != null)
                {
                    var changeAdd = change.LetterChangeAdd;
                    var letter = changeAdd.NewLetter;
                    var letterData = DataManager.Instance.AddLetter(letter.LetterNo);
                    letterData.Set(letter.LetterNo, letter.State, letter.WillRemoveAt);
                    letterData.SetPos(letter.Pos);
                    LetterManager.Instance.CreateController(letterData);
                }
                else if (change.LetterChangeRemove != null)
                {
                    var changeRemove = change.LetterChangeRemove;
                    DataManager.Instance.DelLetter(changeRemove.LetterNo);
                    // Letter controllers are keyed by an InstanceID of type Letter with the letter
                    // number.
                    LetterManager.Instance.DestroyController(new InstanceID(IdentifierType.Letter, changeRemove.LetterNo));
                }
                else if (change.LetterChangeState != null)
                {
                    var changeState = change.LetterChangeState;
                    var letter = DataManager.Instance.GetLetter(changeState.LetterNo);
                    if (letter != null)
                    {
                        // The record's state and removal time are updated before the controller is
                        // asked to refresh its display from it.
                        letter.State = changeState.State;
                        letter.RemoveAt = changeState.WillRemoveAt;

                        var controller = LetterManager.Instance.FindController(new InstanceID(IdentifierType.Letter, letter.LetterNo));
                        controller.UpdateLetterStatus();
                    }
                }
            }
            yield break;
        }
        /// <summary>
        /// 광고 LetterBox를 새로 생성한다.
        /// </summary>
        public static IEnumerator ApplyLetterAd()
        {
            // The advert letter box is placed only if a droppable grid is found. Otherwise the
            // method ends with no advert created.
            var grid = GridSystem.Instance.SearchLetterDroppableGrid(true, -27, -1);
            if (grid == null)
            {
                yield break;
            }

            LetterManager.Instance.CreateAdvertController(new GridPos(grid.GridX, grid.GridY));
        }
        
        /// <summary>
        /// 꾸러미 리스트를 적용합니다. Bag
        /// </summary>
        public static IEnumerator ApplyPackageList(List<Package> packages)
        {
            for (int i = 0; i < packages.Count; i++)
			{
                var package = packages[i];
                // Packages follow the same pattern as letters: fill the record, set its position,
                // then create the controller.
                var packageData = DataManager.Instance.AddPackage(package.PackageNo);
                packageData.Set(package.PackageNo, package.State, package.ItemState, package.WillRemoveAt);
                packageData.SetPos(package.Pos);

                PackageManager.Instance.CreateController(packageData);
            }
            yield break;
        }
        
        /// <summary>
        /// 꾸러미 리스트를 변경합니다. Bag
        /// </summary>
        public static IEnumerator ApplyPackageChange(List<PackageChangeBase> changes)
        {
            for (int i = 0; i < changes.Count; ++i)
            {
                var change = changes[i];
                if (change.PackageChangeAdd != null)
                {
                    var changeAdd = change.PackageChangeAdd;
                    var package = changeAdd.NewPackage;
                    var packageData = DataManager.Instance.AddPackage(package.PackageNo);
                    packageData.Set(package.PackageNo, package.State, package.ItemState, package.WillRemoveAt);
                    packageData.SetPos(package.Pos);
                    PackageManager.Instance.CreateController(packageData);
                }
                else if (change.PackageChangeRemove != null)
                {
                    var changeRemove = change.PackageChangeRemove;
                    DataManager.Instance.DelPackage(changeRemove.PackageNo);
                    // Package controllers are keyed by an InstanceID of type Package with the
                    // package number.
                    PackageManager.Instance.DestroyController(new InstanceID(IdentifierType.Package, changeRemove.PackageNo));
                }
                else if (change.PackageChangeState != null)
                {
                    var changeState = change.PackageChangeState;
                    var package = DataManager.Instance.GetPackage(changeState.PackageNo);
                    if (package != null)
                    {
                        package.State = changeState.State;
                        package.RemoveAt = changeState.WillRemoveAt;

                        // The controller is looked up using the stored record's PackageID, after
                        // its state and removal time are updated.
                        var controller = PackageManager.Instance.FindController(new InstanceID(IdentifierType.Package, package.PackageID));
                        controller.UpdatePackageStatus();
                    }
                }
                else if (change.PackageChangeItemState != null)
                {
                    var changeItemState = change.PackageChangeItemState;
                    var package = DataManager.Instance.GetPackage(changeItemState.PackageNo);
                    if (package != null)
                    {
                        package.ItemState = changeItemState.ItemState;
                        // An item-state change updates only ItemState before the controller is
                        // refreshed.
                        var controller = PackageManager.Instance.FindController(new InstanceID(IdentifierType.Package, package.PackageID));
                        controller.UpdatePackageStatus();
                    }
                }
            }

            yield break;
        }
        /// <summary>
        /// 광고 PackageBox를 새로 생성한다.
        /// </summary>
        public static IEnumerator ApplyPackageAd()
        {
            // Uses the same grid search as the letter advert. If no grid is found, no package
            // advert is created.
            var grid = GridSystem.Instance.SearchLetterDroppableGrid(true, -27, -1);
            if (grid == null)
            {
                yield break;
            }

            PackageManager.Instance.CreateAdvertController(new GridPos(grid.GridX, grid.GridY));
        }

        /// <summary>
        /// 장식 리스트를 적용합니다.
        /// </summary>
        public static IEnumerator ApplyNamePlateList(List<NamePlate> namePlateList)
        {
            for (int i = 0; i < namePlateList.Count; i++)
			{
                var namePlate = namePlateList[i];
                // Name plates also store their display text and direction before the controller is
                // spawned and its origin recorded.
                var namePlateData = DataManager.Instance.AddNamePlate(namePlate.NamePlateNo);
                namePlateData.Set(namePlate.NamePlateNo, namePlate.ArtifactRef);
                namePlateData.SetPos(namePlate.Pos, namePlate.Direction);
                namePlateData.SetNamePlateDesc(namePlate.Text);

                var controller = NamePlateManager.Instance.CreateController(namePlateData);
                controller.Spawn();
                controller.GetPosData().SetOriginData(namePlate.Pos.ToGridPos(), namePlate.Direction);
            }
            yield break;
        }
		/// <summary>
		/// 요정관 우표를 변경합니다.
		/// </summary>
		public static IEnumerator ApplyPosyList(List<Posy> posies)
		{
			for (var i = 0; i < posies.Count; ++i)
			{
				var posy = posies[i];
				// Posies are placed without a direction, and creating the controller is the only
				// view step.
				var posyData = DataManager.Instance.AddPosy(posy.PosyNo);
				posyData.Set(posy.PosyNo, posy.PosyRef);
				posyData.SetPos(posy.Pos);
				PosyManager.Instance.CreateController(posyData);
			}
			yield break;
		}

        /// <summary>
		/// 요정관의 우표를 변경합니다.
		/// </summary>
		public static IEnumerator ApplyPosyChange(TownScenePhase scenePhase, List<PosyChangeBase> changes)
		{
			for (var i = 0; i < changes.Count; ++i)
			{
				var change = changes[i];
				// Add and remove are applied in every scene phase. The notice and inform parts
				// below are checked separately, so one entry can add a posy and also show a
				// notice.
				if (change.PosyChangeAdd != null)
				{
					var changeAdd = change.PosyChangeAdd;
					var posyData = DataManager.Instance.AddPosy(changeAdd.PosyNo);
					posyData.Set(changeAdd.PosyNo, changeAdd.PosyRef);
					posyData.SetPos(changeAdd.Pos);
					PosyManager.Instance.CreateController(posyData);
				}
				else if (change.PosyChangeRemove != null)
				{
					var changeRemove = change.PosyChangeRemove;
					DataManager.Instance.DelPosy(changeRemove.PosyNo);
					PosyManager.Instance.DestroyController(new InstanceID(IdentifierType.Posy, changeRemove.PosyNo));
				}
                
                // Notices and effects play only once the town scene is loaded. During other phases
                // they are dropped, not queued.
                if (scenePhase == TownScenePhase.Loaded)
                {
                    if (change.PosyChangeNotice != null)
                    {
                        // changeInfo is declared inside the loop, so each delayed callback
                        // captures its own entry's data.
                        var changeInfo = change.PosyChangeNotice;
                        // The line notification appears 1 second after the change is applied.
                        TimerManager.Instance.RunAfter(1.0f, _ =>
                        {
                            UIManager.Instance.LineNotiPosy(changeInfo.SenderNickname, changeInfo.ReceiverNickname, changeInfo.TicketRef, changeInfo.TicketCount);
                        });
                    }

                    if (change.PosyChangeInform != null)
                    {
                        // Rose rain starts immediately, driven by the informed ticket count.
                        SkyManager.Instance.ShowRoseRain(change.PosyChangeInform.TicketCount);
                    }
                }
            }
			yield break;
		}

        /// <summary>
        /// 요정관 광고를 타운에 표시합니다.
        /// </summary>
        public static IEnumerator ApplyPosyAd()
        {
            // Uses the same grid search as the letter and package adverts. Nothing is placed when
            // no grid is found.
            var grid = GridSystem.Instance.SearchLetterDroppableGrid(true, -27, -1);
            if (grid != null)
            {
                PosyManager.Instance.CreateAdvertController(new GridPos(grid.GridX, grid.GridY));
            }
            yield break;
        }
    }
