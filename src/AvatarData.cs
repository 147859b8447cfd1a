using UnityEngine;
using Reactive;

/// <summary>
/// An avatar in the town, mine or a visitor's: who it is, how it looks, where it stands and the
/// character that shows it.
/// </summary>
public class AvatarData
{
	public AvatarData()
	{
		Stat = new AvatarStatData();
		Appearence = new AvatarAppearenceData();
	}

	public long ID { get; set; }
	public long HomeTownID { get; set; }
	public string Nickname { get; set; }
	public short Level { get; set; }
	public int RewardLevel { get; set; }
	public int FameRef { get; set; }
	public int HouseInteriorRef { get; set; }
	public AvatarStatData Stat { get; private set; }
	public AvatarAppearenceData Appearence { get; private set; }
	public AvatarCharacter Character { get; set; }
	/// <summary>
	/// Not yet seen in the visitor list.
	/// </summary>
	public bool IsNew { get; set; }

	/// <summary>
	/// Where the avatar is to stand when its place is next set up; PositionChanged tells that it
	/// was set since.
	/// </summary>
	public AgentLocation Position { get; set; }
	public bool PositionChanged { get; set; }
	/// <summary>
	/// Where the avatar was saved to stand at the last sign-in.
	/// </summary>
	public AgentLocation SpawnLoc { get; set; }
	public WarpContext WarpCtx { get; set; }

	/// <summary>
	/// Places the avatar anew in the outdoor town (an invalid interior ID) or in an interior: on
	/// the saved sign-in place when useSpawnLoc and one was saved for that place, otherwise on the
	/// given physic position.
	/// </summary>
	public void Reposition(bool useSpawnLoc, bool immediatePartsLoading, InstanceID interiorID, Vector3 physicPos)
	{
		bool indoor = interiorID != InstanceID.InvalidID;
		if (useSpawnLoc && SpawnLoc != null && SpawnLoc.indoor == indoor)
		{
			Position = SpawnLoc;
			SpawnLoc = null;
		}
		else
		{
			Vector2 logicPos = MathFunctions.GetLogicPosByPhysicPos(!indoor, physicPos);
			Position = new AgentLocation
			{
				indoor = indoor,
				interiorID = interiorID,
				targetPos = new TargetPos(logicPos.x, logicPos.y),
			};
		}
		Position.immediatePartsLoading = immediatePartsLoading;
		PositionChanged = true;
	}
}
