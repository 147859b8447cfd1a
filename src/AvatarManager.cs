using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// The avatars in the town: the player's own character and the visitors', by avatar ID. The
/// player's character is the one the scene holds, or one made on first use.
/// </summary>
public class AvatarManager : ManagerBase<AvatarManager>
{
	private readonly Dictionary<long, AvatarData> avatars = new Dictionary<long, AvatarData>();
	private PlayerCharacter player;

	/// <summary>
	/// The town is left: the visitors' characters go (their markers with them); the player's stays.
	/// </summary>
	public override void UnloadTown()
	{
		foreach (var avatar in avatars.Values)
		{
			if (avatar.Character != null && avatar != GetMyAvatar())
				Object.Destroy(avatar.Character.gameObject);
		}
		avatars.Clear();
		player = null;
	}

	public override void UnloadGame()
	{
		avatars.Clear();
		player = null;
	}

	public PlayerCharacter GetPlayerCharacter()
	{
		if (player == null)
		{
			player = Object.FindObjectOfType(typeof(PlayerCharacter)) as PlayerCharacter;
			if (player == null)
			{
				player = MakeCharacter<PlayerCharacter>("Player");
			}
			else
			{
				GOHelper.GetComponent<CharacterShadow>(player.gameObject).InitShadow();
				GOHelper.GetComponent<CharacterFootDust>(player.gameObject);
			}
			GOHelper.GetComponent<CharacterNetSync>(player.gameObject);
			player.avatarData = GetMyAvatar();
		}
		ApplyPendingPosition(player, player.avatarData);
		return player;
	}

	public MyAvatarData GetMyAvatar()
	{
		return ManagerBase<DataManager>.Instance.GetMyAvatar();
	}

	/// <summary>
	/// The avatar in the town with that ID (my own included), or null.
	/// </summary>
	public AvatarData GetAvatar(long avatarID)
	{
		AvatarData avatar;
		if (avatars.TryGetValue(avatarID, out avatar))
			return avatar;
		var me = GetMyAvatar();
		return me != null && me.ID == avatarID ? me : null;
	}

	public Dictionary<long, AvatarData> GetAvatarList()
	{
		return avatars;
	}

	/// <summary>
	/// The avatars in the town that are on my friend list.
	/// </summary>
	public List<AvatarData> GetOnlineFriends()
	{
		var friends = ManagerBase<DataManager>.Instance.GetFriend();
		var online = new List<AvatarData>();
		foreach (var avatar in avatars.Values)
		{
			if (avatar.ID != ManagerBase<DataManager>.Instance.GetMyAvatarID() && friends.FindFriend(avatar.ID) != null)
				online.Add(avatar);
		}
		return online;
	}

	/// <summary>
	/// The friend in the town whose character stands nearest to the player's, or null.
	/// </summary>
	public AvatarData FindNearestFriend()
	{
		Vector2 from = GetPlayerCharacter().currentPosition;
		AvatarData nearest = null;
		float best = float.MaxValue;
		foreach (var friend in GetOnlineFriends())
		{
			if (friend.Character == null || !friend.Character.gameObject.activeInHierarchy)
				continue;
			float d = Vector2.Distance(from, friend.Character.currentPosition);
			if (d < best)
			{
				best = d;
				nearest = friend;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Files my avatar under its ID (the server may have given it a new one since the town was
	/// entered) and binds it to the player's character, which it dresses.
	/// </summary>
	public AvatarData RemapAvatarID(MyAvatarData myAvatar)
	{
		var stale = new List<long>();
		foreach (var pair in avatars)
		{
			if (pair.Value == myAvatar && pair.Key != myAvatar.ID)
				stale.Add(pair.Key);
		}
		foreach (long id in stale)
			avatars.Remove(id);
		avatars[myAvatar.ID] = myAvatar;

		var character = GetPlayerCharacter();
		character.avatarData = myAvatar;
		character.identity.instanceID = new InstanceID(IdentifierType.Avatar, myAvatar.ID);
		myAvatar.Character = character;
		Dress(character, myAvatar);
		return myAvatar;
	}

	/// <summary>
	/// Another player's avatar came into the place (its PositionSpawnRoute): it is filed under its
	/// ID, new in the visitor list, with a character of its own where the route says (a chat may be
	/// proposed to it: AvatarActionChat); its profile is asked for (AvatarPreviewReq), which names
	/// and dresses it (ApplyPreview). An avatar already here only moves there.
	/// </summary>
	public void SpawnAvatar(PositionSpawnRoute route)
	{
		AvatarData avatar;
		if (!avatars.TryGetValue(route.ActorId, out avatar))
		{
			avatar = new AvatarData { ID = route.ActorId, IsNew = true };
			AvatarCharacter character = MakeCharacter<AvatarCharacter>("Avatar " + avatar.ID);
			character.avatarData = avatar;
			character.identity.instanceID = new InstanceID(IdentifierType.Avatar, avatar.ID);
			GOHelper.GetComponent<AvatarActionChat>(character.gameObject);
			avatar.Character = character;
			avatars[avatar.ID] = avatar;
			NetworkHelper.SendAvatarPreview(avatar.ID);
		}
		avatar.Character.ResetMove();
		avatar.Character.SetPosition(new Vector2(route.CurPos.X, route.CurPos.Y));
		avatar.Character.SetAngle(route.CurAngle);
		avatar.Character.targetAngle = route.CurAngle;
		avatar.Character.ForceUpdatePhysics();
	}

	/// <summary>
	/// A visitor's profile came: its name, level and fame, and its looks on its character, with
	/// its marker over it (a friend's shows its name, another's points to it from the edge).
	/// </summary>
	public void ApplyPreview(long avatarID, AvatarPreview preview)
	{
		AvatarData avatar;
		if (preview == null || !avatars.TryGetValue(avatarID, out avatar) || avatar == GetMyAvatar())
			return;
		avatar.Nickname = preview.Nickname;
		avatar.Level = preview.LevelPoint;
		avatar.FameRef = preview.FameRef;
		avatar.HomeTownID = preview.TownId;
		avatar.Appearence.CopyFrom(preview.Gender, preview.Outfit);
		Dress(avatar.Character, avatar);
		CharacterWidgetHolder holder = GOHelper.GetComponent<CharacterWidgetHolder>(avatar.Character.gameObject);
		if ((preview.Relation & AvatarRelation.Friend) != 0)
			holder.Show("Friend Locator Widget", false, avatarID);
		else
			holder.Show("Avatar Locator Widget");
	}

	/// <summary>
	/// A character in the outdoor town, with its shadow and foot dust. An emote dropped on it hits
	/// it (DragDropEmotionSlot reads its Identity), and a tap on it: its trunk only, so what lies at
	/// its feet or stands behind it is still touched.
	/// </summary>
	private static T MakeCharacter<T>(string name) where T : AvatarCharacter
	{
		T character = new GameObject(name).AddComponent<T>();
		character.isOutdoor = true;
		character.gameObject.layer = LayerDef.character;
		BoxCollider box = character.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 1.2f, 0f);
		box.size = new Vector3(0.3f, 0.5f, 0.3f);
		GOHelper.GetComponent<CharacterShadow>(character.gameObject).InitShadow();
		GOHelper.GetComponent<CharacterFootDust>(character.gameObject);
		return character;
	}

	private static void Dress(AvatarCharacter character, AvatarData avatar)
	{
		character.InitBones("human", avatar.Appearence.Gender);
		character.InitAnimation("human");
		CharacterHelper.ApplyOutfit(avatar.Appearence, character);
	}

	/// <summary>
	/// Every avatar drops the prop it holds; with a valid ID only a prop that is that object.
	/// </summary>
	public void ReleaseAllProps(InstanceID propID)
	{
		var characters = new List<AvatarCharacter>();
		characters.Add(GetPlayerCharacter());
		foreach (var avatar in avatars.Values)
		{
			if (avatar.Character != null && !characters.Contains(avatar.Character))
				characters.Add(avatar.Character);
		}
		foreach (var character in characters)
		{
			var holder = character as PlayerCharacter;
			if (holder == null || holder.HeldProp == null)
				continue;
			var identity = holder.HeldProp.GetComponent<Identity>();
			if (propID == InstanceID.InvalidID || (identity != null && identity.instanceID == propID))
				holder.ReleasePropAndDoAction(Vector3.zero, null, ReleasePropOptions.MandatoryRelease);
		}
	}

	/// <summary>
	/// Casts the characters' shadows and raises their foot dust as the quality setting says.
	/// </summary>
	public void ApplyQualitySetting()
	{
		QualityController quality = Object.FindObjectOfType(typeof(QualityController)) as QualityController;
		var characters = new List<AvatarCharacter>();
		if (player != null)
			characters.Add(player);
		foreach (var avatar in avatars.Values)
		{
			if (avatar.Character != null && !characters.Contains(avatar.Character))
				characters.Add(avatar.Character);
		}
		foreach (var character in characters)
			CharacterHelper.ApplyQualitySetting(character, quality);
	}

	/// <summary>
	/// Puts the character where its avatar was repositioned to (AvatarData.Position), once the
	/// place on screen is that place.
	/// </summary>
	private void ApplyPendingPosition(AvatarCharacter character, AvatarData avatar)
	{
		if (avatar == null || !avatar.PositionChanged || avatar.Position == null)
			return;
		if (avatar.Position.indoor == ManagerBase<DataManager>.Instance.IsOutdoor())
			return;
		avatar.PositionChanged = false;
		character.isOutdoor = !avatar.Position.indoor;
		character.ImmediatePartsLoading = avatar.Position.immediatePartsLoading;
		Vector3 physicPos;
		if (!NTAgentHelper.TryGetPhysicPos(avatar.Position.targetPos, character.isOutdoor, out physicPos))
			return;
		character.ResetMove();
		character.SetPosition(MathFunctions.GetLogicPosByPhysicPos(character.isOutdoor, physicPos));
		character.SetHeight(physicPos.y);
		character.SetAngle(avatar.Position.targetAngle);
		character.targetAngle = avatar.Position.targetAngle;
		character.ForceUpdatePhysics();
	}
}
