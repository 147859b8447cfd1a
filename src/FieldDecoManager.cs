using System.Collections.Generic;

/// <summary>
/// Owns the field decoration controllers of the loaded town (every artifact but floor tiles,
/// fences and waterways, which FloorTileManager keeps), keyed by instance id.
/// </summary>
public class FieldDecoManager : ManagerBase<FieldDecoManager>
{
	Dictionary<InstanceID, FieldDecoController> ctrls = new Dictionary<InstanceID, FieldDecoController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public FieldDecoController CreateController(ArtifactData data)
	{
		FieldDecoController ctrl = new FieldDecoController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long fieldDecoNo)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.FieldDeco, fieldDecoNo);
		FieldDecoController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public FieldDecoController FindController(long fieldDecoNo)
	{
		return FindController(new InstanceID(IdentifierType.FieldDeco, fieldDecoNo));
	}

	public FieldDecoController FindController(InstanceID instanceID)
	{
		FieldDecoController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// Removes every decoration of that table record.
	/// </summary>
	public void ClearAllByRefID(int artifactRefID)
	{
		List<InstanceID> removed = new List<InstanceID>();
		foreach (KeyValuePair<InstanceID, FieldDecoController> pair in ctrls)
		{
			if (pair.Value.GetData().ArtifactRef.ID == artifactRefID)
			{
				pair.Value.Despawn();
				removed.Add(pair.Key);
			}
		}
		foreach (InstanceID instanceID in removed)
		{
			ctrls.Remove(instanceID);
		}
	}

	public void ClearAll()
	{
		foreach (FieldDecoController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}
}
