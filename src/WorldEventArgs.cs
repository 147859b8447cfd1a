/*
 * Plain argument holders for scene-change and avatar equipment events, with every value copied
 * into a public field. The town scene arguments record the previous town, building and interior.
 * The indoor and outdoor subclasses add nothing and differ only by type, which lets a listener
 * tell them apart.
 */
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class SceneChangedEventArgs
{
	#region operations

	/// <summary>
	/// Stores the scene type that listeners read.
	/// </summary>
	public SceneChangedEventArgs(SceneType sceneType)
	{
		this.sceneType = sceneType;
	}

	#endregion

	#region public field

	public SceneType	sceneType;

	#endregion
}

public class TownSceneChangedEventArgs : SceneChangedEventArgs
{
	#region operations

	/// <summary>
	/// Always reports SceneType.Town as the scene type. Only the previous-location values come from
	/// the caller.
	/// </summary>
	public TownSceneChangedEventArgs(long prevTownID, InstanceID prevBuildingID, int prevBuildingRefID, InstanceID prevInteriorID, int prevInteriorRefID)
		: base(SceneType.Town)
	{
		this.prevTownID = prevTownID;
		this.prevBuildingID = prevBuildingID;
		this.prevBuildingRefID = prevBuildingRefID;
		this.prevInteriorID = prevInteriorID;
		this.prevInteriorRefID = prevInteriorRefID;
	}

	#endregion

	#region public field

	public long prevTownID;
	public InstanceID prevBuildingID;
	public int prevBuildingRefID;
	public InstanceID prevInteriorID;
	public int prevInteriorRefID;

	#endregion
}

/// <summary>
/// Adds no fields, so receivers tell it from the indoor variant only by its runtime type.
/// </summary>
public class OutdoorSceneChangedEventArgs : TownSceneChangedEventArgs
{
	#region operations

	public OutdoorSceneChangedEventArgs(long prevTownID, InstanceID prevBuildingID, int prevBuildingRefID, InstanceID prevInteriorID, int prevInteriorRefID)
		: base(prevTownID, prevBuildingID, prevBuildingRefID, prevInteriorID, prevInteriorRefID)
	{
	}

	#endregion
}

public class IndoorSceneChangedEventArgs : TownSceneChangedEventArgs
{
	#region operations

	public IndoorSceneChangedEventArgs(long prevTownID, InstanceID prevBuildingID, int prevBuildingRefID, InstanceID prevInteriorID, int prevInteriorRefID)
		: base(prevTownID, prevBuildingID, prevBuildingRefID, prevInteriorID, prevInteriorRefID)
	{
	}

	#endregion
}

public class PlayerEquipItemEventArgs
{
	#region operations

	/// <summary>
	/// Private, so equip arguments can only be built with all fields given.
	/// </summary>
	private PlayerEquipItemEventArgs()
	{
	}

	/// <summary>
	/// Each argument is copied into the field of the same name.
	/// </summary>
	public PlayerEquipItemEventArgs(long avatarID, Socket socket, string type, string name, bool playAnim)
	{
		this.avatarID = avatarID;
		this.socket = socket;
		this.type = type;
		this.name = name;
		this.playAnim = playAnim;
	}

	#endregion

	#region public field

	public long avatarID;
	public Socket socket;
	public string type;
	public string name;
	public bool playAnim;

	#endregion
}

public class PlayerChangePartEventArgs
{
	#region operations

	/// <summary>
	/// Private, so every instance has its avatar, socket, name and animation flag set.
	/// </summary>
	private PlayerChangePartEventArgs()
	{
	}

	public PlayerChangePartEventArgs(long avatarID, Socket socket, string name, bool playAnim)
	{
		this.avatarID = avatarID;
		this.socket = socket;
		this.name = name;
		this.playAnim = playAnim;
	}

	#endregion

	#region public field

	public long avatarID;
	public Socket socket;
	public string name;
	public bool playAnim;

	#endregion
}
