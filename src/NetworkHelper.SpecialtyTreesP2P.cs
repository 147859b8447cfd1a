/*
 * Sends player actions in the industry, town and tree areas to the TS server and folds each reply
 * back into client state. Each request method calls SendToTS, then registers a typed Ack callback.
 * On Success_0 the callback pushes JobHelper jobs that apply the change lists the server returned,
 * then pushes an event-log job. Other results push a warning, or route to a caller-supplied
 * handler for a few specific results. The nested P2P class builds route messages stamped with the
 * local avatar ID and sends them to a P2P group through SendRouteTo, with no reply handling.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using Thrift;
using ValueType = QuavaRix.ValueType; // for disambiguate in KH

public static partial class NetworkHelper {

	#region 산업

	/// <summary>
	/// 연구소 배치
	/// </summary>
	public static void SendLaboratoryMove(GrPos pos, Blueprint.Direction dir) {
		// Only the position and direction go into the request. The returned NetJobContext is where
		// the reply handler is attached.
		NetJobContext c = NetworkManager.Instance.SendToTS(new LaboratoryMoveReq {
			Pos = pos, Direction = dir
		});
		// The callback runs when the matching LaboratoryMoveAck arrives. Every change it makes
		// goes through JobHelper jobs, not direct state writes.
		c.Ack<LaboratoryMoveAck>((a, context) => {
			// Jobs.ApplyLaboratoryChange is called as an argument, so the job is built before
			// PushIf looks at the list, even when nothing will be pushed.
			if (a.Result == LaboratoryResult.Success_0) {
				// 연구소
				JobHelper.PushIf(a.LaboratoryChangeList, Jobs.ApplyLaboratoryChange(a.LaboratoryChangeList));
			} else {
				// Every non-success result is shown the same way: a warning built from the enum
				// name, with the whole ack passed along.
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
	
	
	/// <summary>
	/// 연구소 생성 완료
	/// </summary>
	public static void SendLaboratoryComplete(long LaboratoryID, Action ackHandler) {
		// The request is sent with no fields set, and LaboratoryID is not read anywhere in this
		// method.
		NetJobContext c = NetworkManager.Instance.SendToTS(new LaboratoryCompleteReq());
		// ackHandler is pushed after both branches, so the caller's continuation is queued behind
		// any change or warning job whatever the result.
		c.Ack<LaboratoryCompleteAck>((a, context) => {
			if (a.Result == LaboratoryResult.Success_0) {
				// 연구소
				JobHelper.PushIf(a.LaboratoryChangeList, Jobs.ApplyLaboratoryChange(a.LaboratoryChangeList));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			
			// 패킷 받은 후 핸들러 호출
			JobHelper.Push(ackHandler);
		});
	}
	
	/// <summary>
	/// 연구소 완료 
	/// </summary>
	/// <param name="costCrystalSum">완료에 사용하는 크리스탈</param>
	public static void SendLaboratoryCompleteNow(int laboratoryRefID, int costCrystalSum, Action ackHandler, Action underflowCrystalHandler) {
		// CostCrystalSum is the crystal amount the client expects to spend. laboratoryRefID is not
		// sent; it is captured only for the event log.
		NetJobContext c = NetworkManager.Instance.SendToTS(new LaboratoryCompleteNowReq() {
			CostCrystalSum = costCrystalSum
		});
		// The ack parameter is named _ here but is read throughout the callback.
		c.Ack<LaboratoryCompleteNowAck>((_, context) => {
			// There are three outcomes. Success applies laboratory, money and
			// money-achievement-event changes. UnderflowCrystal hands control to the caller's
			// handler instead of a warning. Any other result warns.
			if (_.Result == LaboratoryResult.Success_0) {
				// 연구소
				JobHelper.PushIf(_.LaboratoryChangeList, Jobs.ApplyLaboratoryChange(_.LaboratoryChangeList));
				
				// 재화
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				
				// 작업대 레이블 업데이트에 영향주기 위한 이벤트
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				
				// The log job reads MoneyChangeList from the captured ack and is pushed after the
				// money change job. laboratoryRefID is attached as LaboratoryRef event data.
				JobHelper.Push(() => {
					EventLogManager.Instance.OnMoneyChanged(EventSources.LaboratoryCompleteNow, EventLog.WithData(EventKeys.LaboratoryRef, laboratoryRefID), _.MoneyChangeList);
				});
				
			} else if (_.Result == LaboratoryResult.UnderflowCrystal) {
				// UnderflowCrystal does not show the generic warning; the caller decides how to
				// react. ackHandler is still pushed after this.
				JobHelper.Push(underflowCrystalHandler);
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			
			// 패킷 받은 후 핸들러 호출
			JobHelper.Push(ackHandler);
		});
	}
	
	/// <summary>
	/// 특산물 작업대 건설
	/// </summary>
	/// <param name="nextFun"> 완료 핸들러 </param>
	public static void SendSpecialtyMakerAdd(int specialtyMakerRefID, GrPos pos, Blueprint.Direction direction, GOAction nextFun) {
		// specialtyMakerRefID is sent as SpecialtyRef, together with the placement position and
		// direction.
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerAddReq {
			SpecialtyRef = specialtyMakerRefID, Pos = pos, Direction = direction
		});
		c.Ack<SpecialtyMakerAddAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 재료
				AssetArgs assetArgs = AssetArgs.New().Set(a.SpecialtyChangeList);
				// assetArgs is built once from SpecialtyChangeList and used both to apply the
				// material change and, later, for the event log, so both see the same set. Field
				// point changes here pass specialtyMakerRefID to ApplyTownFieldPointChanges, while
				// Remove and Upgrade pass 0.
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				
				// 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));
				
				// 배경 필드포인트
				JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList, specialtyMakerRefID));
				
				// The log job is pushed after the asset, maker and field point jobs.
				JobHelper.Push(() => {
					EventLogManager.Instance.OnSpecialtyMakerAdd(specialtyMakerRefID, assetArgs);
				});
			} else {
				// On failure nextFun is still pushed afterwards, so the completion handler runs
				// for every result.
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			
			// 패킷 받은 후 핸들러 호출
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// 특산물 작업대 철거
	/// </summary>
	/// <param name="specialtyNo"></param>
	public static void SendSpecialtyMakerRemove(int specialtyNo) {
		// Maker data is read before the request is sent. The log job later takes
		// SpecialtyMakerRef.ID from this captured object rather than from state after the change
		// lists are applied.
		SpecialtyMakerData data = DataManager.Instance.GetSpecialtyMaker(specialtyNo);
		
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerRemoveReq {
			SpecialtyMakerNo = specialtyNo
		});
		// The method takes no caller handler, so nothing outside is notified when this ack
		// arrives.
		c.Ack<SpecialtyMakerRemoveAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 재료
				AssetArgs assetArgs = AssetArgs.New().Set(a.SpecialtyChangeList);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				
				// 특산물 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));
				
				// 배경 필드포인트
				JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList, 0));
				
				JobHelper.Push(() => {
					// data is the object captured at send time; the remove log takes the ref ID
					// from it along with the materials returned.
					EventLogManager.Instance.OnSpecialtyMakerRemove(data.SpecialtyMakerRef.ID, assetArgs);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// 특산물 작업대 이동
	/// </summary>
	/// <param name="specialtyNo"></param>
	public static void SendSpecialtyMakerMove(int specialtyNo, GrPos pos, Blueprint.Direction direction) {
		// Only the maker's number, position and direction are sent. On success only the maker
		// change list is applied.
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerMoveReq {
			SpecialtyMakerNo = specialtyNo, Pos = pos, Direction = direction
		});
		c.Ack<SpecialtyMakerMoveAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 특산물 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));

				// 필드포인트는 변경 없었음.
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// 특산물 작업대 핸들러 타겟 지정
	/// </summary>
	/// <param name="specialtyNo"></param>
	/// <param name="handerTarget"></param>
	public static void SendSpecialtyMakerHanderTarget(int specialtyNo, SpecialtyMakerHanderTargetType handerTarget) {
		// Only the maker number and the chosen HanderTarget are sent; success applies only the
		// maker change list.
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerHanderTargetReq {
			SpecialtyMakerNo = specialtyNo,
			HanderTarget = handerTarget
		});
		c.Ack<SpecialtyMakerHanderTargetAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 특산물 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// 특산물 주문서 처리
	/// </summary>
	/// <param name="specialtyNo"></param>
	/// <param name="specialtyRefID"></param>
	/// <param name="nextFun"></param>
	public static void SendSpecialtyMakerHand(int specialtyNo, int specialtyRefID, GOAction nextFun) {
		// The resident ID is read when the request is sent, not when the ack arrives, so the log
		// names the resident current at send time.
		long residentID = DataManager.Instance.GetResident().ID;
		
		// Only the maker number goes into the request. specialtyRefID is kept for the event log.
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerHandReq {
			SpecialtyMakerNo = specialtyNo
		});
		// On success the reply carries money, main-quest, maker and hand-info changes, applied in
		// that order of pushes.
		c.Ack<SpecialtyMakerHandAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 재화
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				// The acquisition job is pushed only when the money changes produced assets. It
				// uses Vector3.zero as its position.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector3.zero, assetArgs, false));
				
				// 가이드 퀘스트 보상
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				// The non-asset job is pushed whether or not MainQuestChangeList added anything.
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				
				// 특산물 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));

				// 특산물 작업대 핸들러
				JobHelper.Push(Jobs.ApplySpecialtyHandInfo(a.HandInfo));
				
				// Assets and non-assets are combined into one EventLogArgs, so the log covers both
				// the money and the quest rewards.
				JobHelper.Push(() => {
					EventLogManager.Instance.OnSpecialtyMakerHand(specialtyRefID, residentID, EventLogArgs.New(assetArgs, nassetArgs));
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			
			// 패킷 받은 후 핸들러 호출
			JobHelper.PushIf(nextFun, () => {
				// The GOAction is run through Do inside a pushed lambda. This is unlike the Action
				// handlers elsewhere in this file, which are pushed directly.
				nextFun.Do();
			});
		});
	}
	
	/// <summary>
	/// 특산물 작업대 핸들러 결정
	/// </summary>
	/// <param name="specialtyNo"></param>
	/// <param name="specialtyMakerRefID"></param>
	/// <param name="handerAccept"></param>
	public static void SendSpecialtyMakerHanderConfirm(int specialtyNo, int specialtyMakerRefID, long handerID, bool handerAccept, GOAction nextFun) {
		// Only the maker number and the accept flag are sent. specialtyMakerRefID and handerID are
		// used only in the log.
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerHanderConfirmReq {
			SpecialtyMakerNo = specialtyNo,
			HanderAccept = handerAccept
		});
		c.Ack<SpecialtyMakerHanderConfirmAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 특산물 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));
				
				JobHelper.Push(() => {
					// The confirm log passes null as its last argument and records whether the
					// hander was accepted.
					EventLogManager.Instance.OnSpecialtyMakerHanderConfirm(specialtyMakerRefID, handerID, handerAccept, null);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			
			// 패킷 받은 후 핸들러 호출
			JobHelper.PushIf(nextFun, () => { nextFun.Do(); });
		});
	}

	/// <summary>
	/// 특산물 작업대 생산 완료물 수령
	/// </summary>
	/// <param name="specialtyNo"></param>
	/// <param name="specialtyMakerRefID"></param>
	public static void SendSpecialtyMakerCollect(int specialtyNo, int specialtyMakerRefID, Vector3 position, Action nextFun) {
		// Only the maker number is sent. position is where the collected assets are shown once the
		// ack arrives.
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerCollectReq {
			SpecialtyMakerNo = specialtyNo
		});
		// On success the reply's level, silo, barn and ticket changes are merged into one
		// AssetArgs and acquired at the given position.
		c.Ack<SpecialtyMakerCollectAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 재화
				AssetArgs assetArgs = AssetArgs.New()
					.Set(a.LevelChangeList)
					.Set(a.SiloChangeList)
					.Set(a.BarnChangeList)
					.Set(a.TicketChangeList);
				// The acquisition job is pushed without an emptiness check, unlike the fruit pick
				// and hand replies.
				JobHelper.Push(Jobs.AcquireAssetsInField(position, 0, assetArgs, false));
				
				// 특산물 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));

				// 퀘스트 뷰 갱신 검토
				JobHelper.Push(() => {
					// The quest widget is looked up by its name each time the job runs.
					var widget = WidgetManager.Instance.GetWidget<QuestWidget>("Quest Widget");
					// When the widget lookup returns null, the dweller icon refresh is skipped.
					if (widget != null) {
						// The dweller icon refresh runs after the maker change job that was pushed
						// before it.
						widget.RefreshDwellerIcon();
					}
				});
				
				JobHelper.Push(() => {
					// The collect log is given the same merged AssetArgs that was acquired.
					EventLogManager.Instance.OnSpecialtyMakerCollect(specialtyMakerRefID, assetArgs);
				});
				
			} else if (a.Result == SpecialtyResult.OverflowStorage) {
				// OverflowStorage opens the barn storage-full UI instead of a generic warning.
				JobHelper.Push(() => {
					// The barn type is passed to StorageFull for every OverflowStorage result.
					UIManager.Instance.StorageFull(Blueprint.StuffType.Barn);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		
			// 패킷 받은 후 핸들러 호출
			JobHelper.Push(nextFun);
		
		});
	}

	/// <summary>
	/// 특산물 최고 핸들러 바로하기
	/// </summary>
	public static void SendAvatarSpecialtyMakerHandCoolTimeSkip(int costCrystal, GOAction nextFun) {
		// A single CostCrystal value is sent, and the reply is checked against
		// SpecialtyHandResult, not SpecialtyResult.
		NetJobContext c = NetworkManager.Instance.SendToTS(new AvatarSpecialtyMakerHandCoolTimeSkipReq {
			CostCrystal = costCrystal
		});
		// On success the hand info is updated first, then money and money-achievement-event
		// changes, then the log.
		c.Ack<AvatarSpecialtyMakerHandCoolTimeSkipAck>((_, context) => {
			// Any result other than Success_0 warns. This method has no underflow branch, and
			// nextFun is pushed either way.
			if (_.Result == SpecialtyHandResult.Success_0) {
				// 특산물 핸들
				JobHelper.Push(Jobs.ApplySpecialtyHandInfo(_.HandInfo));
				
				// 재화
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				
				// 작업대 레이블 업데이트에 영향주기 위한 이벤트
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

				// The log job reads MoneyChangeList from the captured ack.
				JobHelper.Push(() => {
					EventLogManager.Instance.OnSpecialtyMakerHandCoolTimeSkip(_.MoneyChangeList);
				});
				
			} else {
				// After the warning, nextFun is still pushed.
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			
			// 패킷 받은 후 핸들러 호출
			JobHelper.PushIf(nextFun, () => { nextFun.Do(); });
		});
	}
	
	/// <summary>
	/// 특산물 작업대 업그레이드
	/// </summary>
	/// <param name="specialtyNo"></param>
	/// <param name="ackHandler"></param>
	/// <param name="successHandler"></param>
	public static void SendSpecialtyMakerUpgrade(int specialtyNo, GOAction ackHandler, GOAction successHandler) {
		// The maker data is read before sending; its SpecialtyMakerRef.ID is what the success log
		// records.
		SpecialtyMakerData data = DataManager.Instance.GetSpecialtyMaker(specialtyNo);
		
		// Only the maker number is sent; the cost comes back as BarnChangeList.
		NetJobContext c = NetworkManager.Instance.SendToTS(new SpecialtyMakerUpgradeReq {
			SpecialtyMakerNo = specialtyNo
		});

		// There are two handlers. successHandler is pushed only on Success_0, after the log job.
		// ackHandler is pushed last on every result.
		c.Ack<SpecialtyMakerUpgradeAck>((a, context) => {
			if (a.Result == SpecialtyResult.Success_0) {
				// 화폐
				AssetArgs assetArgs = AssetArgs.New().Set(a.BarnChangeList);
				// The barn change from the upgrade is applied as assets, and the same AssetArgs is
				// passed to the log.
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));

				// 작업대
				JobHelper.PushIf(a.SpecialtyMakerChangeList, Jobs.ApplySpecialtyMakerChange(a.SpecialtyMakerChangeList));
				
				// 배경 필드포인트 (스코어)
				JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList, 0));
				
				// The upgrade is logged through OnSpecialtyMakerAdd with the ref ID captured at
				// send time.
				JobHelper.Push(() => {
					EventLogManager.Instance.OnSpecialtyMakerAdd(data.SpecialtyMakerRef.ID, assetArgs);
				});
				
				// successHandler is pushed only on Success_0, after the log job.
				JobHelper.PushIf(successHandler, () => { successHandler.Do(); });
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			
			// ackHandler runs on every result and is the last job this callback pushes.
			JobHelper.PushIf(ackHandler, () => { ackHandler.Do(); });
		});
	}
	
	#endregion
	
	/// <summary>
	/// 마을 낮/밤 상태 변환
	/// </summary>
	/// <param name="townDayNightState"></param>
	public static void SendTownDayNightStateChangeReq(TownDayNightState townDayNightState) {
		// Only the requested state is sent; the reply's TownChangeList drives the visual change.
		NetJobContext c = NetworkManager.Instance.SendToTS(new TownDayNightStateChangeReq {
			State = townDayNightState
		});

		// The callback has no caller handler, so nothing outside is notified when this ack
		// arrives.
		c.Ack<TownDayNightStateChangeAck>((_, context) => {
			if (_.Result == TownResult.Success_0) {
				// This job, unlike the PushIf pattern, checks TownChangeList for null when the
				// queued job runs. It then runs the apply job through JobHelper.Run inside that
				// same queue entry instead of pushing a new one.
				JobHelper.Push(() => {
					if (_.TownChangeList != null) {
						JobHelper.Run(Jobs.ApplyTownDayNightChange(_.TownChangeList));
					}
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}
	
	#region 나무

	/// <summary>
	/// 나무심기
	/// </summary>
	/// <param name="treeRef"></param>
	/// <param name="pos"></param>
	/// <param name="nextFun"></param>
	public static void SendTreeAdd(int treeRef, GrPos pos, GOAction nextFun) {
		// The tree ref and grid position are sent. nextFun is pushed after whichever branch runs.
		NetJobContext c = NetworkManager.Instance.SendToTS(new TreeAddReq {
			TreeRef = treeRef, Pos = pos
		});
		c.Ack<TreeAddAck>((_, context) => {
			if (_.Result == TreeResult.Success_0) {
				// Tree changes are pushed before money changes.
				JobHelper.PushIf(_.TreeChangeList, Jobs.ApplyTreeChange(_.TreeChangeList));

				// The money change job follows the tree change job.
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				
				// The log pairs treeRef with the money spent, read from the captured ack.
				JobHelper.Push(() => {
					EventLogManager.Instance.OnTreeAdd(treeRef, _.MoneyChangeList);
				});
			} else {
				// On failure nextFun is still pushed afterwards.
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			
			// nextFun is pushed directly as a job, after either branch.
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// 열매찔때
	/// </summary>
	/// <param name="targetList"></param>
	/// <param name="ackHandler"></param>
	public static void SendTreePickFruit(List<int> targetList, Action<TreeFruitCollectAck> ackHandler) {
		// Several trees can be harvested in one request; their numbers are sent as TreeNoList.
		NetJobContext c = NetworkManager.Instance.SendToTS(new TreeFruitCollectReq {
			TreeNoList = targetList
		});
		// On success, bingo and achievement changes are applied first. Then level, silo, barn and
		// skill changes are acquired, then main-quest rewards, then the log.
		c.Ack<TreeFruitCollectAck>((_, context) => {
			if (_.Result == TreeResult.Success_0) {
				// Bingo
				JobHelper.PushIf(_.BingoChangeList, Jobs.ApplyBingoChange(_.BingoChangeList));

				// Achievement
				JobHelper.PushIf(_.AchievementChangeList, Jobs.ApplyAchievementChange(_.AchievementChangeList));
				
				// 재료
				AssetArgs assetArgs = AssetArgs.New().Set(_.LevelChangeList).Set(_.SiloChangeList).Set(_.BarnChangeList).Set(_.SkillChangeList);
				// The player's position is read when the ack is handled, not when the acquisition
				// job later runs. The job is built even when assetArgs is empty.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssetsInField(PlayerHelper.GetPlayer().transform.position, 1f, assetArgs, true));
				
				// 가이드 퀘스트 보상
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(_.MainQuestChangeList);
				// The non-asset job is pushed whether or not MainQuestChangeList added anything.
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				
				JobHelper.Push(() => {
					// The fruit log is given both the acquired assets and the quest rewards.
					EventLogManager.Instance.OnTreeFruitCollect(EventLogArgs.New(assetArgs, nassetArgs));
				});
				
			} else if (_.Result == TreeResult.OverflowStorage) {
				// OverflowStorage shows the barn storage-full UI instead of a warning.
				JobHelper.Push(() => {
					// The barn type is passed to StorageFull for every OverflowStorage result.
					UIManager.Instance.StorageFull(Blueprint.StuffType.Barn);
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}

			// 패킷 받은 후 핸들러 호출
			JobHelper.PushIf(ackHandler, () => ackHandler(_));
		});
	}
	
	/// <summary>
	/// 나무 이새
	/// </summary>
	/// <param name="treeNo"></param>
	/// <param name="pos"></param>
	public static void SendTreeMove(int treeNo, GrPos pos) {
		// Only the tree number and its new position are sent; no caller handler is notified.
		NetJobContext c = NetworkManager.Instance.SendToTS(new TreeMoveReq {
			TreeNo = treeNo, Pos = pos
		});
		c.Ack<TreeMoveAck>((a, context) => {
			if (a.Result == TreeResult.Success_0) {
				// On success only the tree change list is applied.
				JobHelper.PushIf(a.TreeChangeList, Jobs.ApplyTreeChange(a.TreeChangeList));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
	
	/// <summary>
	/// 열매완료
	/// </summary>
	/// <param name="treeNo"></param>
	/// <param name="crystalSum"></param>
	/// <param name="data"></param>
	/// <param name="underflowCrystalHandler"></param>
	public static void SendTreeFruitBearNow(int treeNo, int crystalSum, TreeController data, GOAction underflowCrystalHandler) {
		// Locked is set before sending and is cleared only by the job pushed at the end of the ack
		// callback. It stays true until the ack arrives and that job runs.
		data.Locked = true;

		// The tree number and the expected crystal cost are sent together.
		NetJobContext c = NetworkManager.Instance.SendToTS(new TreeFruitBearNowReq {
			TreeNo = treeNo, CostCrystalSum = crystalSum
		});
		// Every result branch falls through to the unlock job, so the tree is unlocked whatever
		// the server answers.
		c.Ack<TreeFruitBearNowAck>((_, context) => {
			if (_.Result == TreeResult.Success_0) {
				// 나무
				JobHelper.PushIf(_.TreeChangeList, Jobs.ApplyTreeChange(_.TreeChangeList));
				
				// 재화
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				
				// 작업대 레이블 업데이트에 영향주기 위한 이벤트
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				
				JobHelper.Push(() => {
					// The log job reads MoneyChangeList from the captured ack.
					EventLogManager.Instance.OnMoneyChanged(EventSources.TreeFruitBearNow, _.MoneyChangeList);
				});
			
			} else if (_.Result == TreeResult.UnderflowCrystal) {
				// 예외처리, 서버와 클라이언트 재화 상태가 다름.
				JobHelper.PushIf(underflowCrystalHandler, () => underflowCrystalHandler.Do());
			} else {
				// A failure still reaches the unlock job below.
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			
			// 완료됨!
			JobHelper.Push(() => {
				// Locked is cleared last, after every job this callback pushes.
				data.Locked = false;
			});

		});
	}

	/// <summary>
	/// 나무캐기
	/// </summary>
	/// <param name="treeNoList"></param>
	/// <param name="treeRefList"></param>
	/// <param name="ackHandler"></param>
	public static void SendTreeRemove(List<int> treeNoList, List<int> treeRefList, Action<TreeRemoveAck> ackHandler) {
		// Only treeNoList is sent; treeRefList is not placed in the request.
		NetJobContext c = NetworkManager.Instance.SendToTS(new TreeRemoveReq {
			TreeNoList = treeNoList
		});
		c.Ack<TreeRemoveAck>((_, context) => {
			// The success branch applies nothing here. Any state change is left to ackHandler,
			// which receives the raw ack.
			if (_.Result == TreeResult.Success_0) {
			} else {
				// On failure the warning is pushed, and ackHandler is still called with the same
				// ack, so it is given the ack whatever its Result.
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			
			// 패킷 받은 후 핸들러 호출
			JobHelper.PushIf(ackHandler, () => ackHandler(_));
		});
	}
	
	#endregion

	public static partial class P2P {
		#region Position
		/// <summary>
		/// The P2P routes carry the local avatar as ActorId and go through SendRouteTo on the TS
		/// socket. Spawn targets the given group, and Broadcast is true only when that group equals
		/// the local one. interiorType is cast to int and buildingId is sent as HouseId.
		/// </summary>
		public static void SendPositionSpawn(int p2pGroupID, IdentifierType interiorType, long buildingId, Vector2 targetPosition, float targetHeight, float targetAngle, PeerInfo peerInfo, SpawnAction action) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, p2pGroupID, new PositionSpawnRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				Broadcast = p2pGroupID == DataManager.Instance.GetP2PGroupID(),
				InteriorType = (int)interiorType,
				HouseId = buildingId,
				CurPos = new Vector2f { X = targetPosition.x, Y = targetPosition.y },
				CurHeight = targetHeight,
				CurAngle = targetAngle,
				PeerInfo = peerInfo,
				Action = action
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// Move always targets the local group and is the only route here sent with UnreliableSend.
		/// Every other route in this class is reliable.
		/// </summary>
		public static void SendPositionMove(long syncID, Vector2 targetPosition, float targetAngle) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new PositionMoveRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				TarPos = new Vector2f { X = targetPosition.x, Y = targetPosition.y },
				TarAngle = targetAngle
			}, P2POption.UnreliableSend);
		}
		#endregion

		#region Emotion
		/// <summary>
		/// emotionRefID is cast to short; outside the short range it wraps, for example 40000
		/// becomes -25536. The angle is read from the player character at send time.
		/// </summary>
		public static void SendEmotion(int emotionRefID, long acteeID, Vector2 acteePos) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new EmotionRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				EmotionRef = (short)emotionRefID,
				Angle = AvatarManager.Instance.GetPlayerCharacter().currentAngle,
				ActeeID = acteeID,
				ActeePos = new Vector2f { X = acteePos.x, Y = acteePos.y }
			}, P2POption.ReliableSend);
		}
		#endregion

		#region Sit
		/// <summary>
		/// The sit routes differ only in the id field for the target kind: furniture, field deco or
		/// facility. Each carries the caller's syncID.
		/// </summary>
		public static void SendFurnitureSit(long syncID, long furnitureID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FurnitureSitRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FurnitureId = furnitureID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// This sends the field deco sit with FieldDecoId in place of FurnitureId.
		/// </summary>
		public static void SendFieldDecoSit(long syncID, long fieldDecoID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FieldDecoSitRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FieldDecoId = fieldDecoID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// This sends the facility sit with FacilityId.
		/// </summary>
		public static void SendFacilitySit(long syncID, long facilityID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FacilitySitRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FacilityId = facilityID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// Unsit sends a direction instead of a target id.
		/// </summary>
		public static void SendUnsit(long syncID, PropActionPointDirection direction) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new UnsitRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				Direction = direction
			}, P2POption.ReliableSend);
		}
		#endregion

		#region Lie
		/// <summary>
		/// The lie routes repeat the sit pattern, with one route per target kind.
		/// </summary>
		public static void SendFurnitureLie(long syncID, long furnitureID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FurnitureLieRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FurnitureId = furnitureID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// This sends the field deco lie with FieldDecoId.
		/// </summary>
		public static void SendFieldDecoLie(long syncID, long fieldDecoID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FieldDecoLieRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FieldDecoId = fieldDecoID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// This sends the facility lie with FacilityId.
		/// </summary>
		public static void SendFacilityLie(long syncID, long facilityID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FacilityLieRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FacilityId = facilityID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// Unlie, like Unsit, sends a direction instead of a target id.
		/// </summary>
		public static void SendUnlie(long syncID, PropActionPointDirection direction) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new UnlieRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				Direction = direction
			}, P2POption.ReliableSend);
		}
		#endregion

		#region Play
		/// <summary>
		/// The play routes repeat the same pattern for furniture, field deco and facility.
		/// </summary>
		public static void SendFurniturePlay(long syncID, long furnitureID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FurniturePlayRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FurnitureId = furnitureID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// This sends the field deco play with FieldDecoId.
		/// </summary>
		public static void SendFieldDecoPlay(long syncID, long fieldDecoID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FieldDecoPlayRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FieldDecoId = fieldDecoID
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// This sends the facility play with FacilityId.
		/// </summary>
		public static void SendFacilityPlay(long syncID, long facilityID) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FacilityPlayRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FacilityId = facilityID
			}, P2POption.ReliableSend);
		}
		#endregion

		#region Dice
		/// <summary>
		/// The dice routes add Number to the play fields, so peers receive the value rolled by this
		/// client.
		/// </summary>
		public static void SendFurnitureDice(long syncID, long furnitureID, int number) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FurnitureDiceRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FurnitureId = furnitureID,
				Number = number
			}, P2POption.ReliableSend);
		}

		/// <summary>
		/// This sends the field deco dice with FieldDecoId and the rolled Number.
		/// </summary>
		public static void SendFieldDecoDice(long syncID, long fieldDecoID, int number) {
			NetworkManager.Instance.SendRouteTo(TSocketType.TS, DataManager.Instance.GetP2PGroupID(), new FieldDecoDiceRoute {
				ActorId = DataManager.Instance.GetMyAvatarID(),
				SyncId = syncID,
				FieldDecoId = fieldDecoID,
				Number = number
			}, P2POption.ReliableSend);
		}
		#endregion
	}
}
