using System.Collections;
using UnityEngine;
using QuavaRix;

/// <summary>
/// The jobs of the login and town-visit flows that the auth contexts push.
/// </summary>
public static partial class Jobs
{
	/// <summary>
	/// Enters a town once the town server took the player. At login the town scene is loaded
	/// first; on a visit from another town the place being left is unloaded. The main queue is
	/// held until the visit reply comes back and unlocks it.
	/// </summary>
	public static IEnumerator VisitTown(long avatarID, long townID, bool visitTown, IAuthContext authCtx)
	{
		JobHelper.Lock();

		if (visitTown)
		{
			// The town left goes whole: its outdoor objects (kept while the player is indoors) and
			// any room.
			GameManager.UnloadPlaces();
			GameManager.SetCurrentSceneType(SceneType.TownIdle);
		}
		else
		{
			// The town fades in from the transition once it is configured (ConfigureTownJob).
			SceneHelper.GetSceneTransition().FadeOut(SceneTransitionMode.Normal, false);
			while (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition)
			{
				yield return null;
			}

			GameManager.LoadLevel(SceneHelper.TownScene);
			while (GameManager.IsTownScene() == false)
			{
				yield return null;
			}
		}

		NetworkHelper.SendAvatarTownLoginVisit(avatarID, townID, authCtx);
	}

	/// <summary>
	/// Puts the avatar's own data from the visit reply into the player's avatar; townID is the
	/// player's home town.
	/// </summary>
	public static IEnumerator ApplyMyData(AvatarBag bag, long townID)
	{
		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

		myAvatar.ID				= bag.AvatarId;
		myAvatar.Nickname		= bag.Nickname;
		myAvatar.Level			= bag.LevelPoint;
		myAvatar.RewardLevel	= bag.RewardLevel;
		// The level's points, and the next level's (the UserLevel table's Exp), for the exp gauge.
		QuavaRix.Blueprint.UserLevel nextLevel = BlueprintStorage.Instance.Tables.UserLevel[bag.LevelPoint + 1];
		myAvatar.Stat.Exp		= bag.Exp;
		myAvatar.Stat.MaxExp	= nextLevel != null ? nextLevel.Exp : 0;
		myAvatar.HomeTownID		= townID;
		myAvatar.PondFishing	= bag.PondFishing;

		GameManager.Account.Nickname = bag.Nickname;
		GameManager.Account.Level = bag.LevelPoint;

		myAvatar.SetMyData(bag.Bingo, bag.Tutorial, bag.GameFriendCount,
			bag.Greeting, bag.LoginFreq, bag.AvatarMail, bag.AdvertList, bag.AchievementList, bag.MarketOptionList
			, bag.AvatarPreferenceList, bag.NicknameChangeCount, bag.ChatChannelRef, bag.OutfitOriginReplaced
			, bag.AvatarSpecialBoardOrder
			, bag.HandInfo, bag.FacebookFriendListChecksum, bag.FacebookFriendRewardRef
			, bag.AvatarFishingGrade, bag.OutfitBeautyBoughtList, bag.ClothBagList
			, bag.ClothRecord, bag.ClothCollection, bag.ClothCabinetItemList
			, bag.FurnitureRecord, bag.FurnitureCollection, bag.ArtifactRecord, bag.AvatarFame
			, bag.FameChangeList, bag.SurveyList, bag.BoardOrderItemList, bag.Gacha
			, bag.SeasonShopEventList, bag.SnsInvitation, bag.BillingBox
			, bag.SpecialtyBonusEventList, bag.ThemeShopEventList);

		myAvatar.SetMyAssetData(bag.Money, bag.SiloInfo, bag.BarnInfo, bag.FurnitureInfo, bag.ArtifactInfo, bag.SpecialtyItemList
			, bag.TicketList, bag.RandomBox, bag.LetterPaperInfo, bag.FarmWaterBucketInfo, bag.AquariumFishFeedInfo, bag.FishKeepnet);

		myAvatar.SetMyEventData(bag.AttendanceBasic, bag.AvatarAttendanceBasic, bag.AttendanceEvent, bag.AvatarAttendanceEvent
			, bag.PaymentFirstEvent, bag.PaymentFirst, bag.SpecialItemEventList
			, bag.AvatarSpecialItemEventList, bag.MoneyAchieveEventList, bag.AvatarMoneyAchieveEventList
			, bag.BannerEventList, bag.GoalItemEventList, bag.AvatarGoalItemEventList
			, bag.AvatarLevelChanceShop, bag.AvatarChanceShopList, bag.AttendanceComebackEvent
			, bag.AvatarAttendanceComebackEvent, bag.GoalAchieveEventList, bag.AvatarGoalAchieveEventList
			, bag.AvatarGachaPeriodTicketShop, bag.PaymentEventList);

		myAvatar.SetSkillData(bag.AvatarSkillList);

		// The avatar's look, on the player's character.
		myAvatar.Appearence.CopyFrom(bag.Gender, bag.Outfit);
		ManagerBase<AvatarManager>.Instance.RemapAvatarID(myAvatar);
		ManagerBase<QuestManager>.Instance.SetQuestData(bag.MainQuest, bag.SideQuest, bag.TimeOrder, bag.EventQuestList, bag.LastEventQuestSyncAt);
		yield break;
	}

	/// <summary>
	/// After the town server turned the login away as a duplicated session: waits longer on each
	/// retry, then signs in to the same town server again.
	/// </summary>
	public static IEnumerator WaitAndReconnect(int retry, IAuthContext authCtx)
	{
		yield return new WaitForSecondsRealtime((float)(GameConfig.ReAuthDelayInSec * retry));

		ManagerBase<NetworkManager>.Instance.BeginTSAuthSession(GameManager.Connection.TownUrl, GameManager.Connection.TownPort, authCtx);
	}
}
