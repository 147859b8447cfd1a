using System;
using QuavaRix;

/// <summary>
/// An avatar's profile as the social screen shows it: who it is, its house grade and its favor
/// in the town, cached for a while after it was read.
/// </summary>
public class SocialData
{
	/// <summary>
	/// How long a profile is shown from the cache before it is asked again.
	/// </summary>
	static readonly TimeSpan CacheTime = TimeSpan.FromMinutes(5);

	public long AvatarId { get; private set; }
	/// <summary>
	/// Null when the server knew no such avatar.
	/// </summary>
	public AvatarPreview AvatarInfo { get; private set; }
	public int HouseRef { get; private set; }
	public int FavorRef { get; private set; }
	public int FavorPoint { get; private set; }
	public DateTime CacheExpireAt { get; private set; }

	public void SetAvatarPreview(long avatarId, AvatarPreview avatarInfo, int houseRef, int favorRef, int favorPoint)
	{
		AvatarId = avatarId;
		AvatarInfo = avatarInfo;
		HouseRef = houseRef;
		FavorRef = favorRef;
		FavorPoint = favorPoint;
		CacheExpireAt = ManagerBase<NetworkManager>.Instance.Now + CacheTime;
	}

	/// <summary>
	/// The profile of the town's own resident, from what the town bag gave.
	/// </summary>
	public void SetAvatarPreview(ResidentData resident, HouseData house, int favorRef, int favorPoint)
	{
		AvatarPreview avatarInfo = new AvatarPreview
		{
			Nickname = resident.Nickname,
			LevelPoint = resident.Level,
			FameRef = resident.FameRef,
			ShardName = resident.ShardName,
			Gender = resident.Gender,
			Outfit = resident.Outfit,
			Greeting = resident.Greeting,
			GameFriendCount = resident.GameFriendCount,
			FollowerCount = resident.FollowerCount,
		};
		SetAvatarPreview(resident.ID, avatarInfo, house != null ? house.HouseRef.ID : 0, favorRef, favorPoint);
	}
}
