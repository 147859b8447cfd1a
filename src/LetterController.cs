using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A letter lying on a cell of the field until its RemoveAt, when it goes away by itself.
/// </summary>
public class LetterController : OutdoorGridObjectController
{
	LetterData data;

	public LetterController(LetterData data)
	{
		instanceID = new InstanceID(IdentifierType.Letter, data.LetterNo);
		this.data = data;
		pData = new PosLogicData(data.IsOutdoor, data.GridPos, Direction.South);
		pData.SetSizeOffset(new GrSize { Width = 1, Height = 1 }, new Vector2f());
		Spawn();
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Relic; }
	}

	public LetterData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.Prop, -1, "Letter", 0);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<LetterActionSelect>(physicalObject.gameObject);
		UpdateLetterStatus();
	}

	/// <summary>
	/// Shows the model's child named after the letter's state and sets the letter to go away at
	/// its RemoveAt.
	/// </summary>
	public void UpdateLetterStatus()
	{
		GameObject go = physicalObject.gameObject;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Transform child = go.transform.GetChild(i);
			if (System.Enum.IsDefined(typeof(LetterState), child.name))
			{
				child.gameObject.SetActive(child.name == data.State.ToString());
			}
		}

		TraitTimeTrigger trigger = GOHelper.GetComponent<TraitTimeTrigger>(go);
		trigger.StopAll();
		trigger.Run(data.RemoveAt, GOAction.New(go).OnLive(() =>
		{
			ManagerBase<DataManager>.Instance.DelLetter(data.LetterNo);
			ManagerBase<LetterManager>.Instance.DestroyController(instanceID);
		}));
	}
}
