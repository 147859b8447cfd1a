using System.Collections.Generic;

/// <summary>
/// Owns the controllers of the letters lying in the town and of the advert letter box, keyed by
/// instance id.
/// </summary>
public class LetterManager : ManagerBase<LetterManager>
{
	Dictionary<InstanceID, LetterController> letters = new Dictionary<InstanceID, LetterController>();
	Dictionary<InstanceID, LetterAdvertController> adverts = new Dictionary<InstanceID, LetterAdvertController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public LetterController CreateController(LetterData data)
	{
		LetterController ctrl = new LetterController(data);
		letters[ctrl.ID] = ctrl;
		return ctrl;
	}

	public LetterAdvertController CreateAdvertController(GridPos gridPos)
	{
		LetterAdvertController ctrl = new LetterAdvertController(gridPos);
		adverts[ctrl.ID] = ctrl;
		return ctrl;
	}

	/// <summary>
	/// The id's kind picks the letter or the advert; an id of another kind is ignored.
	/// </summary>
	public void DestroyController(InstanceID instanceID)
	{
		if (instanceID.idType == IdentifierType.Letter)
		{
			LetterController ctrl = FindController(instanceID);
			if (ctrl != null)
			{
				ctrl.Despawn();
				letters.Remove(instanceID);
			}
		}
		else if (instanceID.idType == IdentifierType.LetterAdvert)
		{
			LetterAdvertController ctrl = FindAdvertController(instanceID);
			if (ctrl != null)
			{
				ctrl.Despawn();
				adverts.Remove(instanceID);
			}
		}
	}

	public LetterController FindController(InstanceID instanceID)
	{
		LetterController ctrl;
		return letters.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	public LetterAdvertController FindAdvertController(InstanceID instanceID)
	{
		LetterAdvertController ctrl;
		return adverts.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	void ClearAll()
	{
		foreach (LetterController ctrl in letters.Values)
		{
			ctrl.Despawn();
		}
		letters.Clear();
		foreach (LetterAdvertController ctrl in adverts.Values)
		{
			ctrl.Despawn();
		}
		adverts.Clear();
	}
}
