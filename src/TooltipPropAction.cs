/*
 * UpdateView stores the ref, the id type, the anchor and the options, then marks the view dirty
 * and expands. OnUpdateView reads those fields to fill the name and description from the blueprint
 * table for the id type, optionally shows a crop's growth time, and moves the tooltip onto the
 * anchor. OnUpdateState hides the tooltip once the anchor is gone or inactive.
 */
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Tooltip for a prop that can be placed in the town (a farm, a decoration, a factory...) beside
/// the slot that was pressed: its name and description and, when asked for, the time a farm's crop
/// or a tree takes to grow. offsetY lifts it above the slot.
/// </summary>
public class TooltipPropAction : PopupBaseTooltip
{
	private Transform target;
	private int refID;
	private IdentifierType idType;
	private bool onShowCooldown;
	private float offsetY;

	public void UpdateView(int refID, Transform target, IdentifierType idType, bool onShowCooldown, float offsetY = 0f)
	{
		this.refID = refID;
		this.target = target;
		this.idType = idType;
		this.onShowCooldown = onShowCooldown;
		this.offsetY = offsetY;

		// The fields above must be set before this call, because OnUpdateView reads them.
		SetupViewTransform(transform.Find("Child"));
		SetDirtyView();
		Expand();
	}

	protected override void OnUpdateView()
	{
		string name = string.Empty;
		string desc = string.Empty;
		// Only FieldDeco and SpecialtyMaker have a description; every other type shows the name
		// alone, and a type not listed here or a missing row leaves both empty.
		switch (this.idType)
		{
		case IdentifierType.FieldDeco:
			Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[this.refID];
			if (artifact != null)
			{
				name = artifact.L10N().ExtName;
				desc = artifact.L10N().Desc;
			}
			break;
		case IdentifierType.SpecialtyMaker:
			// For SpecialtyMaker, the ref is looked up in the Specialty table.
			Specialty specialty = BlueprintStorage.Instance.Tables.Specialty[this.refID];
			if (specialty != null)
			{
				name = specialty.L10N().ExtName;
				desc = specialty.L10N().Desc;
			}
			break;
		case IdentifierType.Farm:
			Farm farm = BlueprintStorage.Instance.Tables.Farm[this.refID];
			name = farm != null ? farm.L10N().ExtName : name;
			break;
		case IdentifierType.Tree:
			Tree tree = BlueprintStorage.Instance.Tables.Tree[this.refID];
			name = tree != null ? tree.L10N().ExtName : name;
			break;
		case IdentifierType.Ranch:
			Ranch ranch = BlueprintStorage.Instance.Tables.Ranch[this.refID];
			name = ranch != null ? ranch.L10N().ExtName : name;
			break;
		case IdentifierType.Livestock:
			Livestock livestock = BlueprintStorage.Instance.Tables.Livestock[this.refID];
			name = livestock != null ? livestock.L10N().ExtName : name;
			break;
		case IdentifierType.Factory:
			Factory factory = BlueprintStorage.Instance.Tables.Factory[this.refID];
			name = factory != null ? factory.L10N().ExtName : name;
			break;
		case IdentifierType.Aquarium:
			Aquarium aquarium = BlueprintStorage.Instance.Tables.Aquarium[this.refID];
			name = aquarium != null ? aquarium.L10N().ExtName : name;
			break;
		case IdentifierType.Laboratory:
			Laboratory laboratory = BlueprintStorage.Instance.Tables.Laboratory[this.refID];
			name = laboratory != null ? laboratory.L10N().ExtName : name;
			break;
		case IdentifierType.Facility:
			Facility facility = BlueprintStorage.Instance.Tables.Facility[this.refID];
			name = facility != null ? facility.L10N().ExtName : name;
			break;
		}
		viewTransform.Find("Name").GetComponent<UILabel>().text = name;
		viewTransform.Find("Desc").GetComponent<UILabel>().text = desc;

		// A crop's growth time, for a farm whose crop shares its ref.
		Crop crop = this.onShowCooldown && this.idType == IdentifierType.Farm ? BlueprintStorage.Instance.Tables.Crop[this.refID] : null;
		// The Time row is hidden whenever no crop is found, which includes non-farm types and the
		// case where onShowCooldown is false.
		viewTransform.Find("Time").gameObject.SetActive(crop != null);
		if (crop != null)
		{
			// CoolTime is taken as minutes: 90 becomes a span of 1 hour 30 minutes before
			// formatting.
			viewTransform.Find("Time").GetComponent<UILabel>().text = StringUtil.GetFullTimeSpanString(System.TimeSpan.FromMinutes(crop.CoolTime));
		}

		if (this.target != null)
		{
			// The tooltip first moves onto the anchor's world position, then is lifted by offsetY
			// in the parent's local units.
			transform.position = this.target.position;
			transform.localPosition += new Vector3(0f, this.offsetY, 0f);
		}
	}

	protected override void OnUpdateState()
	{
		// A destroyed anchor compares equal to null in Unity, so this check covers both a removed
		// slot and a hidden one.
		if (this.target == null || !this.target.gameObject.activeInHierarchy)
		{
			Hide();
		}
	}
}
