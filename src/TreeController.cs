using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A fruit tree on one cell of the field. Its fruit shows while the tree bears it; a tree added
/// while the town is shown grows out of a sprout.
/// </summary>
public class TreeController : OutdoorGridObjectController
{
	const float SproutSeconds = 1f;

	TreeData data;
	GameObject fruitObject;

	public TreeController(TreeData data)
	{
		instanceID = new InstanceID(IdentifierType.Tree, data.TreeID);
		this.data = data;
		// A tree takes one cell and always faces south.
		pData = new PosLogicData(data.IsOutdoor, data.GridPos, Direction.South);
		pData.SetSizeOffset(new GrSize { Width = 1, Height = 1 }, new Vector2f());
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Tree; }
	}

	public TreeData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.TreeBlueprint.BundleNumber, data.TreeBlueprint.Name, data.TreeRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<TreeActionHarvest>(physicalObject.gameObject);
		GOHelper.GetComponent<TreeActionCut>(physicalObject.gameObject);
		ChangeTreeState();
	}

	/// <summary>
	/// Spawns the tree small and grows it to full size.
	/// </summary>
	public void SpawnSprout()
	{
		Spawn();
		Transform t = physicalObject.transform;
		t.localScale = Vector3.one * 0.1f;
		LeanTween.scale(t.gameObject, Vector3.one, SproutSeconds).setEase(LeanTweenType.easeOutBack);
	}

	/// <summary>
	/// Shows the fruit while the tree bears it; a growing tree checks again when its fruit is due.
	/// </summary>
	public void ChangeTreeState()
	{
		if (physicalObject != null)
		{
			TraitTimeTrigger trigger = GOHelper.GetComponent<TraitTimeTrigger>(physicalObject.gameObject);
			trigger.StopAll();
			if (data.State == TreeData.TreeState.Growing && data.FruitAt != System.DateTime.MaxValue)
			{
				trigger.Run(data.FruitAt, GOAction.New(physicalObject.gameObject).OnLive(ChangeTreeState));
			}
		}
		bool hasFruit = data.State == TreeData.TreeState.HasFruit && data.RemainCount > 0;
		if (hasFruit && fruitObject == null && physicalObject != null)
		{
			fruitObject = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FieldDeco, data.TreeBlueprint.BundleNumber, data.TreeBlueprint.Name + "_Fruit", physicalObject.transform);
		}
		else if (!hasFruit && fruitObject != null)
		{
			Object.Destroy(fruitObject);
			fruitObject = null;
		}
	}
}
