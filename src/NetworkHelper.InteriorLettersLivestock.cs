public static partial class NetworkHelper {
	/// <summary>
	/// Sends the friend count to the server as an SNS invitation request. On an Ok result it copies
	/// the server's invitation count onto the local avatar and refreshes the friend recommend
	/// widget. Any other result is pushed as a warning job built from the result's name and the
	/// ack.
	/// </summary>
	public static void SendSnsInvitationAdd(short friendCount) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.SnsInvitationAddReq() {
			Count = friendCount,
		});

		// The ack parameter is named with an underscore but is the response being read; the
		// context parameter is not used.
		c.Ack<QuavaRix.SnsInvitationAddAck>((QuavaRix.SnsInvitationAddAck _, NetJobContext context) => {
			if (_.Result == QuavaRix.SnsResult.Ok) {
				// The avatar and widget updates are pushed as a job rather than done inside the
				// ack callback, so they happen whenever JobHelper runs that job.
				JobHelper.Push(() => {
					// Only the first entry of the change list is read, and any later entries are
					// ignored. If the list is null or empty, neither the avatar nor the widget is
					// touched.
					if (_.SnsInvitationChangeList != null && _.SnsInvitationChangeList.Count > 0) {
						var changeValue = _.SnsInvitationChangeList[0];
						if (changeValue != null) {
							ManagerBase<DataManager>.Instance.GetMyAvatar().SnsInvitation.InvitationCount = changeValue.SnsInvitationChangeState.InvitationCount;

							// The widget is looked up by its registered name. If no such widget
							// exists, the avatar count set above still stands and only the refresh
							// is skipped.
							FriendRecommendWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<FriendRecommendWidget>("Friend Recommend Widget");
							if (widget != null) {
								widget.UpdateSNSLoginStatus();
							}
						}
					}
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Asks the server to place a decoration by its reference id at a 3D grid position and
	/// direction. On Ok it queues the furniture asset, main quest, deco item and house changes,
	/// then logs the placement. nextFun is pushed after either branch, so the caller regains
	/// control on success and on failure.
	/// </summary>
	public static void SendDecoItemAdd(
		int itemRefId,
		QuavaRix.GrPos3 pos,
		QuavaRix.Blueprint.Direction dir,
		GOAction nextFun
	) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.DecoItemAddReq() {
			FurnitureRef = itemRefId,
			Pos = pos,
			Direction = dir
		});
		c.Ack<QuavaRix.DecoItemAddAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				// The same assetArgs object is later handed to the event log, so the log records
				// exactly the furniture changes that were applied.
				AssetArgs assetArgs = AssetArgs.New()
					.Set(a.FurnitureChangeList);

				JobHelper.Push(Jobs.ApplyAssets(assetArgs));

				NonAssetArgs nassetArgs = NonAssetArgs.New()
					.Set(a.MainQuestChangeList);

				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				// Because C# evaluates arguments first, the ApplyDecoItemChange job is built
				// before PushIf decides, from the change list, whether to push it.
				JobHelper.PushIf(
					a.DecoItemChangeList,
					Jobs.ApplyDecoItemChange(a.DecoItemChangeList, false)
				);
				JobHelper.PushIf(a.HouseChangeList, Jobs.ApplyHouseChange(a.HouseChangeList));

				// The log job is pushed after all apply jobs, so it follows them in the queue.
				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnDecoItemAdd(EventLogArgs.New(assetArgs, nassetArgs));
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// Placed outside the if/else, so nextFun is queued after the success jobs or after the
			// warning.
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Asks the server to move an existing decoration to a new position and direction. decoId is
	/// cast to the request's int field, so it must fit in an int. This method takes no completion
	/// callback.
	/// </summary>
	public static void SendDecoItemMove(
		long decoId,
		QuavaRix.GrPos3 pos,
		QuavaRix.Blueprint.Direction dir,
		FurnitureController ctrl
	) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.DecoItemMoveReq() {
			DecoItemNo = (int)decoId,
			Pos = pos,
			Direction = dir
		});
		c.Ack<QuavaRix.DecoItemMoveAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				// On success only the deco item changes are applied; no widget refresh or log
				// follows.
				JobHelper.PushIf(
					a.DecoItemChangeList,
					Jobs.ApplyDecoItemChange(a.DecoItemChangeList, false)
				);
			} else {
				// On failure, and only when a controller was passed in, its indoor placement grid
				// is removed before the warning is shown.
				JobHelper.PushIf(ctrl, () => {
					ctrl.RemoveIndoorPlaceGrid();
				});
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Asks the server to remove a decoration by its number, which is narrowed to int as in the
	/// move request. On Ok it applies the returned furniture, deco item and house changes and logs
	/// the removal. nextFun is pushed in both outcomes.
	/// </summary>
	public static void SendDecoItemRemove(long decoId, Core.Action nextFun) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.DecoItemRemoveReq() {
			DecoItemNo = (int)decoId
		});
		c.Ack<QuavaRix.DecoItemRemoveAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				AssetArgs assetArgs = AssetArgs.New()
					.Set(a.FurnitureChangeList);

				JobHelper.Push(Jobs.ApplyAssets(assetArgs));

				JobHelper.PushIf(
					a.DecoItemChangeList,
					Jobs.ApplyDecoItemChange(a.DecoItemChangeList, false)
				);
				JobHelper.PushIf(a.HouseChangeList, Jobs.ApplyHouseChange(a.HouseChangeList));

				// Only the asset args go to the removal log; no non-asset args are built here.
				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnDecoItemRemove(assetArgs);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Sends the full list of floor coverings to replace, then applies the linoleum changes the
	/// server returns. ackHandler is pushed on both branches: before the widget refresh on success,
	/// and before the warning on failure.
	/// </summary>
	public static void SendLinoleumReplace(
		System.Collections.Generic.List<QuavaRix.Linoleum> linoleumList,
		GOAction ackHandler
	) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LinoleumReplaceReq() {
			LinoleumList = linoleumList
		});
		c.Ack<QuavaRix.LinoleumReplaceAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.LinoleumChangeList,
					Jobs.ApplyLinoleumChange(a.LinoleumChangeList)
				);
				JobHelper.Push(ackHandler);

				// The refresh is queued after ackHandler, so whatever the handler does runs first.
				JobHelper.Push(() => {
					// IsWidgetActive is checked before GetWidget, so an inactive placement widget
					// is never refreshed.
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Wallpaper counterpart of the linoleum replace above. It follows the same order: apply the
	/// change list, call ackHandler, then refresh the placement widget if it is active. On failure,
	/// ackHandler runs and then the warning.
	/// </summary>
	public static void SendWallpaperReplace(
		System.Collections.Generic.List<QuavaRix.WallPaper> wallPaperList,
		GOAction ackHandler
	) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.WallPaperReplaceReq() {
			WallPaperList = wallPaperList
		});
		c.Ack<QuavaRix.WallPaperReplaceAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.WallPaperChangeList,
					Jobs.ApplyWallpaperChange(a.WallPaperChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Partition counterpart of the linoleum and wallpaper replace requests. It has the same
	/// ackHandler ordering and the same conditional refresh of the placement widget.
	/// </summary>
	public static void SendPartitionReplace(
		System.Collections.Generic.List<QuavaRix.Partition> partitionList,
		GOAction ackHandler
	) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.PartitionReplaceReq() {
			PartitionList = partitionList
		});
		c.Ack<QuavaRix.PartitionReplaceAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.PartitionChangeList,
					Jobs.ApplyPartitionChange(a.PartitionChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Sends an empty request asking the server to clear the house interior. On Ok it applies the
	/// returned furniture and house changes, calls ackHandler, and refreshes the placement widget
	/// if it is active.
	/// </summary>
	public static void SendHouseInteriorRemoveAll(Core.Action ackHandler) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.HouseInteriorRemoveAllReq());
		c.Ack<QuavaRix.HouseInteriorRemoveAllAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				AssetArgs assetArgs = AssetArgs.New().Set(a.FurnitureChangeList);
				// The bool overload of PushIf skips the asset job when the furniture change list
				// produced no args; the job object is still constructed first.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(
					a.HouseChangeList,
					Jobs.ApplyHouseChange(a.HouseChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Asks the server to cover the floor with the given linoleum reference. It applies the
	/// linoleum changes, and ackHandler runs on both outcomes.
	/// </summary>
	public static void SendLinoleumAddAll(int linoleumRef, Core.Action ackHandler) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LinoleumAddAllReq() {
			FurnitureRef = linoleumRef
		});
		c.Ack<QuavaRix.LinoleumAddAllAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.LinoleumChangeList,
					Jobs.ApplyLinoleumChange(a.LinoleumChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Asks the server to remove linoleum of the given reference. The result handling matches the
	/// add-all request above.
	/// </summary>
	public static void SendLinoleumRemoveByRef(int linoleumRef, Core.Action ackHandler) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LinoleumRemoveByRefReq() {
			FurnitureRef = linoleumRef
		});
		c.Ack<QuavaRix.LinoleumRemoveByRefAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.LinoleumChangeList,
					Jobs.ApplyLinoleumChange(a.LinoleumChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Wallpaper add-all request. It has the same shape as the linoleum version: apply the changes,
	/// call the handler, and refresh the placement widget when it is active.
	/// </summary>
	public static void SendWallPaperAddAll(int wallpaperRef, Core.Action ackHandler) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.WallPaperAddAllReq() {
			FurnitureRef = wallpaperRef
		});
		c.Ack<QuavaRix.WallPaperAddAllAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.WallPaperChangeList,
					Jobs.ApplyWallpaperChange(a.WallPaperChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Wallpaper remove-by-reference request. It handles the result the same way as the other
	/// interior requests in this group.
	/// </summary>
	public static void SendWallPaperRemoveByRef(int wallpaperRef, Core.Action ackHandler) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.WallPaperRemoveByRefReq() {
			FurnitureRef = wallpaperRef
		});
		c.Ack<QuavaRix.WallPaperRemoveByRefAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.WallPaperChangeList,
					Jobs.ApplyWallpaperChange(a.WallPaperChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Partition remove-by-reference request. It handles the result the same way as the other
	/// interior requests in this group.
	/// </summary>
	public static void SendPartitionRemoveByRef(int partitionRef, Core.Action ackHandler) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.PartitionRemoveByRefReq() {
			FurnitureRef = partitionRef
		});
		c.Ack<QuavaRix.PartitionRemoveByRefAck>((a, context) => {
			if (a.Result == QuavaRix.FurnitureResult.Ok) {
				JobHelper.PushIf(
					a.PartitionChangeList,
					Jobs.ApplyPartitionChange(a.PartitionChangeList)
				);
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget").ApplyFurnitureChanged();
					}
				});
			} else {
				JobHelper.Push(ackHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Sends a letter's text and 2D grid position to the server. On Ok it stores new letter paper
	/// info, applies the letter, bingo and main quest changes, and refreshes the HUD's droppable
	/// buttons. It then logs the letter.
	/// </summary>
	public static void SendLetterAdd(
		string text,
		QuavaRix.GrPos pos
	) {
		// The resident id is read before sending and captured by the log job, so the log uses the
		// resident current at send time, not at ack time.
		long residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LetterAddReq() {
			Text = text,
			Pos = pos
		});
		c.Ack<QuavaRix.LetterAddAck>((_, context) => {
			if (_.Result == QuavaRix.LetterResult.Ok) {
				// When present, the returned paper info replaces the avatar's LetterPaper object
				// as a whole.
				JobHelper.PushIf(_.LetterPaperInfo, () => {
					ManagerBase<DataManager>.Instance.GetMyAvatar().LetterPaper = _.LetterPaperInfo;
				});
				JobHelper.PushIf(_.LetterChangeList, Jobs.ApplyLetterChange(_.LetterChangeList));
				JobHelper.PushIf(_.BingoChangeList, Jobs.ApplyBingoChange(_.BingoChangeList));

				NonAssetArgs nassetArgs = NonAssetArgs.New()
					.Set(_.MainQuestChangeList);

				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				// Droppable buttons are recomputed from the player's current grid cell. This step
				// is skipped when the main HUD widget is absent.
				JobHelper.Push(() => {
					MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
					if (widget != null) {
						widget.GetLSideMenu().UpdateDroppableButtons(ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().currentGrid);
					}
				});

				// The log gets the original text argument, not anything echoed back in the ack.
				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnLetterAdd(
						residentID,
						text,
						nassetArgs
						);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Asks the server to open a letter. On Ok it applies letter changes and, if the ack carries a
	/// detail, switches the UI to the letter widget in read mode.
	/// </summary>
	public static void SendLetterRead(int letterNo) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LetterReadReq() {
			LetterNo = letterNo
		});
		c.Ack<QuavaRix.LetterReadAck>((_, context) => {
			if (_.Result == QuavaRix.LetterResult.Ok) {
				JobHelper.PushIf(_.LetterChangeList, Jobs.ApplyLetterChange(_.LetterChangeList));
				JobHelper.PushIf(_.LetterDetail, () => {
					ManagerBase<UIManager>.Instance.ChangeToGUIView<LetterWidget>(
						"Letter Widget",
						GUIViewOption.Default,
						(__) => {
							__.SetReadMode(letterNo, _.LetterDetail);
						});
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Asks the server to delete a letter and applies the returned letter changes. nextFun is
	/// queued whether or not the server accepted.
	/// </summary>
	public static void SendLetterRemove(int letterNo, Core.Action nextFun) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LetterRemoveReq() {
			LetterNo = letterNo
		});
		c.Ack<QuavaRix.LetterRemoveAck>((a, context) => {
			if (a.Result == QuavaRix.LetterResult.Ok) {
				JobHelper.PushIf(
					a.LetterChangeList,
					Jobs.ApplyLetterChange(a.LetterChangeList)
				);
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Pays crystals to get letter paper at once. On Ok it applies the money achievement and money
	/// changes, stores the new paper info, and logs the spend. nextFun runs on both outcomes.
	/// </summary>
	public static void SendLetterPaperAddNow(int crystalCost, GOAction nextFun) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LetterPaperAddNowReq() {
			CostCrystal = crystalCost
		});
		c.Ack<QuavaRix.LetterPaperAddNowAck>((_, context) => {
			if (_.Result == QuavaRix.LetterResult.Ok) {
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.LetterPaperInfo, () => {
					ManagerBase<DataManager>.Instance.GetMyAvatar().LetterPaper = _.LetterPaperInfo;
					// The write button is refreshed only when the letter widget is active, so it
					// reflects the new paper info stored just above.
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Letter Widget")) {
						ManagerBase<WidgetManager>.Instance.GetWidget<LetterWidget>("Letter Widget").UpdateWriteButtonView();
					}
				});

				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.LetterPaperAddNow, _.MoneyChangeList);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}

			// nextFun is guarded by PushIf and then called through Do, instead of being pushed
			// directly as in the other methods.
			JobHelper.PushIf(nextFun, () => {
				nextFun.Do();
			});
		});
	}

	/// <summary>
	/// Buys a livestock reference into a ranch. Unlike most requests here, ackHandler is pushed
	/// only on Ok; a failure produces just the warning.
	/// </summary>
	public static void SendLivestockBuy(int livestockRef, int ranchNo, GOAction ackHandler) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LivestockBuyReq() {
			LivestockRef = livestockRef,
			RanchNo = ranchNo
		});
		c.Ack<QuavaRix.LivestockBuyAck>((a, context) => {
			if (a.Result == QuavaRix.LivestockResult.Ok) {
				AssetArgs assetArgs = AssetArgs.New()
					.Set(a.MoneyChangeList);

				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));

				// The chained Set calls gather main and side quest changes into one NonAssetArgs.
				// That object is both applied and logged.
				NonAssetArgs nassetArgs = NonAssetArgs.New()
					.Set(a.MainQuestChangeList)
					.Set(a.SideQuestChangeList);

				JobHelper.PushIf(!nassetArgs.IsEmpty(), Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.PushIf(
					a.LivestockChangeList,
					Jobs.ApplyLivestockChanges(a.LivestockChangeList)
				);

				// ackHandler is queued after the money, quest and livestock changes, so it sees
				// them once they have run.
				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnLivestockBuy(
						livestockRef,
						EventLogArgs.New(assetArgs, nassetArgs)
						);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Sends the list of ranch animals to feed. The feed taken from the barn is shown through
	/// AcquireAssets, which combines the caller's asset basket with the barn changes. ackHandler is
	/// pushed only on Ok.
	/// </summary>
	public static void SendLivestockFeedPut(
		AssetBasketData assetBasket,
		int ranchRefID,
		System.Collections.Generic.List<QuavaRix.RanchLiveStock> targetList,
		Core.Action ackHandler
	) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LivestockFeedPutReq() {
			RanchLiveStockList = targetList
		});
		c.Ack<QuavaRix.LivestockFeedPutAck>((a, context) => {
			if (a.Result == QuavaRix.LivestockResult.Ok) {
				JobHelper.PushIf(
					a.LivestockChangeList,
					Jobs.ApplyLivestockChanges(a.LivestockChangeList)
				);

				// The acquire job starts at Vector2.zero and passes false. It is pushed only
				// through PushIf on the barn change list, so without barn changes nothing is
				// shown.
				JobHelper.PushIf(
					a.BarnChangeList,
					Jobs.AcquireAssets(
						UnityEngine.Vector2.zero,
						AssetArgs.New()
							.Set(assetBasket)
							.Set(a.BarnChangeList),
						false
					)
				);

				// This separate args object holds only the barn changes, so the caller's basket
				// does not reach the feed log.
				AssetArgs assetArgs = AssetArgs.New()
					.Set(a.BarnChangeList);

				NonAssetArgs nassetArgs = NonAssetArgs.New()
					.Set(a.MainQuestChangeList);

				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(ackHandler);

				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnLivestockFeed(EventLogArgs.New(assetArgs, nassetArgs));
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Pays crystals to finish one animal's product at once. ctrl is locked before the request and
	/// unlocked by a job queued at the end of every ack branch. A null ctrl therefore fails at
	/// once.
	/// </summary>
	public static void SendLivestockProductFinishNow(
		short livestockNo,
		int ranchNo,
		int crystalCost,
		LivestockController ctrl,
		GOAction underflowCrystalHandler
	) {
		ctrl.Locked = true;
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LivestockProductFinishNowReq() {
			LivestockNo = livestockNo,
			RanchNo = ranchNo,
			CostCrystalSum = crystalCost,
		});
		c.Ack<QuavaRix.LivestockProductFinishNowAck>((_, context) => {
			if (_.Result == QuavaRix.LivestockResult.Ok) {
				JobHelper.PushIf(
					_.LivestockChangeList,
					Jobs.ApplyLivestockChanges(_.LivestockChangeList)
				);
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

				JobHelper.Push(() => {
					RanchController controler = ManagerBase<RanchManager>.Instance.FindController(ranchNo);
					// The ranch is selected only when its controller is found and the UI is not in
					// tutorial mode.
					if (controler != null && !ManagerBase<UIManager>.Instance.IsTutorialMode()) {
						ManagerBase<UIManager>.Instance.SelectTarget(controler.GetGameObject());
					}
				});

				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.LivestockProductFinishNow, _.MoneyChangeList);
				});
			} else if (_.Result == QuavaRix.LivestockResult.UnderflowCrystal) {
				JobHelper.PushIf(underflowCrystalHandler, () => {
					underflowCrystalHandler.Do();
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}

			// This unlock is pushed after the branch's own jobs, so the controller stays locked
			// until the reply has been handled.
			JobHelper.Push(() => {
				ctrl.Locked = false;
			});
		});
	}

	/// <summary>
	/// Collects products from the listed ranch animals. On Ok it applies the bingo, livestock,
	/// achievement and main quest changes, plays an acquire effect, and logs per-animal quantities
	/// from livestockQtys. ackHandler is given the result on every outcome.
	/// </summary>
	public static void SendLivestockProductCollect(
		AssetBasketData assetBasket,
		System.Collections.Generic.List<QuavaRix.RanchLiveStock> targetList,
		System.Collections.Generic.Dictionary<int, int> livestockQtys,
		Core.Action<QuavaRix.LivestockResult> ackHandler
	) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.LivestockProductCollectReq() {
			RanchLiveStockList = targetList
		});
		c.Ack<QuavaRix.LivestockProductCollectAck>((_, context) => {
			if (_.Result == QuavaRix.LivestockResult.Ok) {
				JobHelper.PushIf(
					_.BingoChangeList,
					Jobs.ApplyBingoChange(_.BingoChangeList)
				);
				JobHelper.PushIf(
					_.LivestockChangeList,
					Jobs.ApplyLivestockChanges(_.LivestockChangeList)
				);
				JobHelper.PushIf(
					_.AchievementChangeList,
					Jobs.ApplyAchievementChange(_.AchievementChangeList)
				);

				// The job reads targetList[0], so the list needs at least one entry. The effect
				// starts at that first animal's controller, or at Vector3.zero when it is not
				// found.
				JobHelper.Push(() => {
					var controller = ManagerBase<LivestockManager>.Instance.FindController(
						targetList[0].RanchNo,
						targetList[0].LivestockNo
					);

					// JobHelper.Run is called from inside a pushed job, so the acquire effect is
					// started only when that job runs. The level, silo, barn and skill changes are
					// passed along with the basket.
					JobHelper.Run(Jobs.AcquireAssetsInField(
						controller != null ? controller.GetGameObject().transform.position : UnityEngine.Vector3.zero,
						1f,
						AssetArgs.New()
							.Set(assetBasket)
							.Set(_.LevelChangeList)
							.Set(_.SiloChangeList)
							.Set(_.BarnChangeList)
							.Set(_.SkillChangeList),
						true
					));
				});

				// The log args cover only the barn and silo changes, not the level or skill
				// changes that are shown above.
				AssetArgs assetArgs = AssetArgs.New()
					.Set(_.BarnChangeList)
					.Set(_.SiloChangeList);

				NonAssetArgs nassetArgs = NonAssetArgs.New()
					.Set(_.MainQuestChangeList);

				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(() => {
					ManagerBase<EventLogManager>.Instance.OnLivestockProductCollect(
						livestockQtys,
						EventLogArgs.New(assetArgs, nassetArgs)
					);
				});
			} else if (_.Result == QuavaRix.LivestockResult.OverflowStorage) {
				// A storage overflow gets the same warning message as any other failure.
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}

			// The ackHandler check sits outside the branches, so the caller gets Ok,
			// OverflowStorage or any other result.
			JobHelper.PushIf(ackHandler, () => {
				ackHandler.Invoke(_.Result);
			});
		});
	}

	/// <summary>
	/// Sends the avatar's base look: gender and face, skin, hair and hair colour references. On Ok
	/// it applies the outfit changes, stores the replaced flag, retakes the avatar picture, and
	/// logs the change.
	/// </summary>
	public static void SendOutfitOriginReplace(QuavaRix.Blueprint.Gender gender, int faceRef, int skinColorRef, int hairRef, int hairColorRef) {
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.OutfitOriginReplaceReq() {
			Gender = gender,
			FaceRef = faceRef,
			HairColorRef = hairColorRef,
			HairRef = hairRef,
			SkinColorRef = skinColorRef
		});
		// This uses the untyped NetJobHandler. The payload is cast with as, so the code depends on
		// the payload being an OutfitOriginReplaceAck.
		c.Ack(new NetJobHandler((object payload, NetJobContext context) => {
			QuavaRix.OutfitOriginReplaceAck po = payload as QuavaRix.OutfitOriginReplaceAck;
			if (po.Result == QuavaRix.AvatarResult.Ok) {
				// A plain null check decides whether to push the outfit job, instead of PushIf.
				if (po.OutfitChangeList != null) {
					JobHelper.Push(Jobs.ApplyAvatarOutfit(po.OutfitChangeList));
				}
				// Storing the flag, retaking the picture and logging share one job, so the picture
				// is taken after the flag is stored. The log call is passed null.
				JobHelper.Push(() => {
					ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitOriginReplaced = po.OutfitOriginReplaced;
					ManagerBase<UIManager>.Instance.TakeMyAvatarPicture();

					ManagerBase<EventLogManager>.Instance.OnOutfitOriginReplace(null);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(po.Result.ToString(), po));
			}
		}));
	}
}
