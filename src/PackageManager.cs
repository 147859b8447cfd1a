using System.Collections.Generic;

/// <summary>
/// Owns the controllers of the packages (bags) lying in the town and of the advert package, keyed by
/// instance id.
/// </summary>
public class PackageManager : ManagerBase<PackageManager>
{
	Dictionary<InstanceID, PackageController> packages = new Dictionary<InstanceID, PackageController>();
	Dictionary<InstanceID, PackageAdvertController> adverts = new Dictionary<InstanceID, PackageAdvertController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public PackageController CreateController(PackageData data)
	{
		PackageController ctrl = new PackageController(data);
		packages[ctrl.ID] = ctrl;
		return ctrl;
	}

	public PackageAdvertController CreateAdvertController(GridPos gridPos)
	{
		PackageAdvertController ctrl = new PackageAdvertController(gridPos);
		adverts[ctrl.ID] = ctrl;
		return ctrl;
	}

	/// <summary>
	/// The id's kind picks the package or the advert; an id of another kind is ignored.
	/// </summary>
	public void DestroyController(InstanceID instanceID)
	{
		if (instanceID.idType == IdentifierType.Package)
		{
			PackageController ctrl = FindController(instanceID);
			if (ctrl != null)
			{
				ctrl.Despawn();
				packages.Remove(instanceID);
			}
		}
		else if (instanceID.idType == IdentifierType.PackageAdvert)
		{
			PackageAdvertController ctrl = FindAdvertController(instanceID);
			if (ctrl != null)
			{
				ctrl.Despawn();
				adverts.Remove(instanceID);
			}
		}
	}

	public PackageController FindController(InstanceID instanceID)
	{
		PackageController ctrl;
		return packages.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	public PackageAdvertController FindAdvertController(InstanceID instanceID)
	{
		PackageAdvertController ctrl;
		return adverts.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	void ClearAll()
	{
		foreach (PackageController ctrl in packages.Values)
		{
			ctrl.Despawn();
		}
		packages.Clear();
		foreach (PackageAdvertController ctrl in adverts.Values)
		{
			ctrl.Despawn();
		}
		adverts.Clear();
	}
}
