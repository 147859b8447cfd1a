/*
 * Checks the three needs for opening the site in siteData against the player's avatar and town,
 * ticks each need that is met, and enables the Expand button only when all are met. GetMaterials
 * turns the site's three optional material fields into a packed list, so view slots 0 to 2 show
 * them in order. OnClickExpand sends the open request for the site's slot and returns to the basic
 * UI state.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A closed site of the town and what opening it takes: level, field points and up to three
/// materials. "Child/Expand" opens the site when every need is met.
/// </summary>
public class SiteWidget : PopupBaseType1
{
	public SiteData siteData;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		Site site = siteData.SiteRef;
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		bool levelOk = avatar.Level >= site.LevLimit;
		// The level need is met at an equal level, but the field point need is met only when the
		// town has strictly more than the limit: a limit of 100 with 100 points leaves it
		// unticked.
		bool pointOk = ManagerBase<DataManager>.Instance.GetMyTown().FieldPoint > site.FieldPointLimit;

		viewTransform.Find("Level/Label").GetComponent<UILabel>().text = StringUtil.GetLevel(site.LevLimit);
		viewTransform.Find("Level/Check").gameObject.SetActive(levelOk);
		viewTransform.Find("FieldPoint/Label").GetComponent<UILabel>().text = site.FieldPointLimit.ToNumberString();
		viewTransform.Find("FieldPoint/Check").gameObject.SetActive(pointOk);

		List<MaterialItem> materials = GetMaterials(site);
		// Starts true, so a site that needs no materials passes this check.
		bool materialOk = true;
		for (int i = 0; i < 3; i++)
		{
			Transform item = viewTransform.Find("Materials/" + i);
			// Slots beyond the number of materials are hidden and skipped.
			item.gameObject.SetActive(i < materials.Count);
			if (i >= materials.Count)
			{
				continue;
			}
			int owned = avatar.StuffStorage.FindItemByRefID(materials[i].ItemRef);
			// Each material is checked against the stuff storage only.
			materialOk &= owned >= materials[i].Count;
			item.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(materials[i].ItemRef);
			item.Find("Count").GetComponent<UILabel>().text = owned + "/" + materials[i].Count;
		}
		viewTransform.Find("Expand").GetComponent<TButtonEnabler>().enableButton = levelOk && pointOk && materialOk;
	}

	private static List<MaterialItem> GetMaterials(Site site)
	{
		List<MaterialItem> materials = new List<MaterialItem>();
		foreach (MaterialItem material in new[] { site.Material1, site.Material2, site.Material3 })
		{
			// A missing material, or one with ItemRef 0, is left out, so later materials move up
			// into earlier slots.
			if (material != null && material.ItemRef != 0)
			{
				materials.Add(material);
			}
		}
		return materials;
	}

	public void OnClickExpand()
	{
		if (!IsExpanded())
		{
			return;
		}
		NetworkHelper.SendSiteOpen(siteData.SlotId, GOAction.New());
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
