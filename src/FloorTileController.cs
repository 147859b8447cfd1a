using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// One cell of floor tile, fence or waterway. A piece joins the pieces of its type beside it: its
/// model's children "Joint_N", "Joint_E", "Joint_S" and "Joint_W" show on the sides where one
/// stands (FloorTileManager.ChangeFloorGrid).
/// </summary>
public class FloorTileController : OutdoorGridObjectController
{
	static readonly string[] JointNames = { "Joint_N", "Joint_E", "Joint_S", "Joint_W" };

	ArtifactData data;
	int neighbours;

	public FloorTileController(ArtifactData data)
	{
		instanceID = new InstanceID(IdentifierType.FieldDeco, data.FieldDecoID);
		this.data = data;
		pData = new PosLogicData(data.IsOutdoor, data.GridPos, data.Direction);
		pData.SetSizeOffset(new GrSize { Width = 1, Height = 1 }, new Vector2f());
		Spawn();
	}

	protected override GridOccupants Occupant
	{
		get { return data.ArtifactRef.Type == ArtifactType.Fence ? GridOccupants.Fence : GridOccupants.FloorTile; }
	}

	public ArtifactData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.ArtifactRef.BundleNumber, data.ArtifactRef.Exterior, data.ArtifactRef.ID);
		SetNeighbours(neighbours);
	}

	/// <summary>
	/// The sides with a piece of the same type: North 1, East 2, South 4, West 8.
	/// </summary>
	public void SetNeighbours(int mask)
	{
		neighbours = mask;
		if (physicalObject == null)
		{
			return;
		}
		for (int k = 0; k < JointNames.Length; k++)
		{
			Transform joint = physicalObject.transform.Find(JointNames[k]);
			if (joint != null)
			{
				joint.gameObject.SetActive((mask & (1 << k)) != 0);
			}
		}
	}
}
