/*
 * Popup for a facility under construction that lists up to three required materials and compares
 * each with the amount in the avatar's stuff storage. From it the player can buy missing amounts
 * with crystals or send the completion request. OnUpdateView activates one slot per non-null
 * material, then UpdateAllItemCount and UpdateAvailability fill the counts and the complete
 * button's enable state. A crystal purchase reruns both. Closing also increments a locally stored
 * counter that can open a chance shop, and a completion response resets that counter to zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using QuavaRix;
using QuavaRix.Blueprint;

public class FacilityWidget : PopupBaseType1
{
	public UnityEngine.Transform target;
	private UnityEngine.Transform needsView;
	private StorageStuffData stuffStorage;
	public FacilityData facilityData;

	protected override void Start()
	{
		stuffStorage = DataManager.Instance.GetMyAvatar().StuffStorage;

		SetupViewTransform (transform.Find ("Child"));
	}

	override protected void OnUpdateView()
	{
        WidgetTitle title = viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();
        title.SetString(facilityData.FacilityRef.L10N().ExtName);

		viewTransform.Find ("Needs").gameObject.SetActive (true);
		viewTransform.Find ("Button").gameObject.SetActive (true);

        needsView = viewTransform.Find("Needs");

        UnityEngine.Transform slot1 = needsView.Find("0");
        UnityEngine.Transform slot2 = needsView.Find("1");
        UnityEngine.Transform slot3 = needsView.Find("2");

        // Slot names "0", "1" and "2" map to Material1..Material3; OnPressSlot and OnClickCrystal
        // rely on the same names.
        slot1.gameObject.SetActive(facilityData.FacilityRef.Material1 != null);
        if (slot1.gameObject.activeSelf)
        {
            slot1.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(facilityData.FacilityRef.Material1.ItemRef);
        }

        slot2.gameObject.SetActive(facilityData.FacilityRef.Material2 != null);
        if (slot2.gameObject.activeSelf)
        {
            slot2.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(facilityData.FacilityRef.Material2.ItemRef);
        }

        slot3.gameObject.SetActive(facilityData.FacilityRef.Material3 != null);
        if (slot3.gameObject.activeSelf)
        {
            slot3.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(facilityData.FacilityRef.Material3.ItemRef);
        }

        UpdateAllItemCount();
        UpdateAvailability();
	}

	/// <summary>
	/// OnUpdateView must set the slot's active state first. Inactive slots return before mat is
	/// read, which is what makes a null material harmless here.
	/// </summary>
	void UpdateItemCount(int slot, MaterialItem mat)
	{
		UnityEngine.Transform slotTransform = needsView.Find (slot.ToString());

		if (slotTransform.gameObject.activeSelf) {
			int fromStrg = stuffStorage.FindItemByRefID(mat.ItemRef);
			int count = mat.Count;

			// A required count of 0 shows the Free marker instead of a quantity.
			slotTransform.Find ("Qtys").gameObject.SetActive(count > 0);
			slotTransform.Find ("Free").gameObject.SetActive(count == 0);

			if(count > 0)
			{
				UILabel label = slotTransform.Find ("Qtys").GetComponent<UILabel>();
				// Builds "owned/required". When stock is short, the owned part is wrapped in an
				// NGUI color tag, so 2 owned of 5 shows a tinted 2 followed by /5.
				string str = fromStrg.ToString() + "/" + count.ToString();
				
				if(fromStrg < count)
				{
					str = "[FC321D]" + fromStrg.ToString() + "[-]/" + count.ToString();
				}
				
				label.effectColor = new Color(0.3019608f, 0.0f, 0.019607844f, 1.0f);
				label.text = str;
			}

			// A shortfall shows the crystal button priced for the missing amount only, 3 in that
			// example. OnClickCrystal later parses this label back as the price it sends.
			if (fromStrg < count) {
				slotTransform.Find ("Crystal/Check").gameObject.SetActive (false);

				slotTransform.Find ("Crystal/Crystal").gameObject.SetActive (true);
				slotTransform.Find ("Crystal/Crystal").GetComponent<TButtonEnabler> ().enableButton = true;
				slotTransform.Find ("Crystal/Crystal/Qtys").GetComponent<UILabel> ().text = DataHelper.CalcCrystalOnItemPrice(mat.ItemRef, count - fromStrg).ToString ();
			} else {
				slotTransform.Find ("Crystal/Check").gameObject.SetActive (true);

				slotTransform.Find ("Crystal/Crystal").gameObject.SetActive (false);
			}
		}
	}

	void UpdateAllItemCount()
	{
		UpdateItemCount(0, facilityData.FacilityRef.Material1);
		UpdateItemCount(1, facilityData.FacilityRef.Material2);
		UpdateItemCount(2, facilityData.FacilityRef.Material3);
	}

	/// <summary>
	/// Skips null materials, matching the slots the view hides.
	/// </summary>
	void UpdateAvailability()
	{
		bool availability = true;

		if (facilityData.FacilityRef.Material1 != null && stuffStorage.FindItemByRefID (facilityData.FacilityRef.Material1.ItemRef) < facilityData.FacilityRef.Material1.Count)
			availability = false;

		if (facilityData.FacilityRef.Material2 != null && stuffStorage.FindItemByRefID (facilityData.FacilityRef.Material2.ItemRef) < facilityData.FacilityRef.Material2.Count)
			availability = false;

		if (facilityData.FacilityRef.Material3 != null && stuffStorage.FindItemByRefID (facilityData.FacilityRef.Material3.ItemRef) < facilityData.FacilityRef.Material3.Count)
			availability = false;

		// With no materials at all, the button is enabled.
		viewTransform.Find ("Button").GetComponent<TButtonEnabler> ().enableButton = availability;
	}

	public void OnPressSlot(GameObject slot)
	{
		if(!IsExpanded())
			return;

		// An unmatched slot name leaves itemRef at 0 for the tooltip.
		int itemRef = 0;

		switch (slot.name)
		{
		case "0":
			itemRef = facilityData.FacilityRef.Material1.ItemRef;
			break;
		case "1":
			itemRef = facilityData.FacilityRef.Material2.ItemRef;
			break;
		case "2":
			itemRef = facilityData.FacilityRef.Material3.ItemRef;
			break;
		}

		// Hiding first means a tooltip already open for another slot is replaced and re-anchored
		// at this slot.
		if (ManagerBase<WidgetManager>.Instance.IsWidgetActive ("Tooltip Storage Item")) {
			ManagerBase<WidgetManager>.Instance.HideWidget ("Tooltip Storage Item");
		}

		(ManagerBase<WidgetManager>.Instance.ShowWidget ("Tooltip Storage Item") as TooltipStorageItem).UpdateViewHideCount(itemRef, slot.transform, StorageType.Stuff, true);
	}

    public void OnReleaseSlot(GameObject slot)
    {
    }

    public void OnDragOutSlot(GameObject slot)
    {
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
    }

	public void OnClickCrystal(GameObject slot)
	{
		if(!IsExpanded())
			return;

		MaterialItem mat = null;

		if (slot.name == "0")
			mat = facilityData.FacilityRef.Material1;
		else if (slot.name == "1")
			mat = facilityData.FacilityRef.Material2;
		else if (slot.name == "2")
			mat = facilityData.FacilityRef.Material3;

		StorageStuffData stuffStrg = DataManager.Instance.GetMyAvatar ().StuffStorage;

		// The shortfall is computed from current storage, e.g. Count 5 with 2 stored buys 3. Both
		// values are cast to short to fit MaterialItem.Count.
		short fromStrg = (short)stuffStrg.FindItemByRefID (mat.ItemRef);

		MaterialItem item = new MaterialItem { ItemRef = mat.ItemRef, Count = (short)(mat.Count - fromStrg) };

		// The price is taken from the label written by UpdateItemCount, so the two must stay
		// consistent.
		int price = int.Parse (slot.transform.Find ("Crystal/Crystal/Qtys").GetComponent<UILabel> ().text);

		// Disabled so the same shortfall is not bought twice while the request is pending;
		// UpdateItemCount re-enables it if the slot is still short.
		slot.transform.Find ("Crystal/Crystal").GetComponent<TButtonEnabler> ().enableButton = false;

		List<MaterialItem> items = new List<MaterialItem> ();
		items.Add (item);
		// The first callback is tied to this widget's game object and refreshes the bought slot
		// and the complete button; the second opens the diamond shop.
		NetworkHelper.SendBarnMaterialItemBuy (items, price,
			GOAction.New(this.gameObject).OnLive(() => {
				this.UpdateItemCount(Int32.Parse(slot.name), mat);
				this.UpdateAvailability();
			}),
			GOAction.New().OnAlways(() => {
				UIManager.Instance.ShowDiamondShopWidget();
			})
		);
	}

	public void OnClickExpand()
	{
		if(!IsExpanded())
			return;

		// The lock blocks a second completion request while one is pending, and the response
		// callback releases it.
		if (facilityData.IsLocked ())
			return;

		facilityData.Lock (true);
		facilityData.BuildState = FacilityBuildState.COMPLETECLICKED;
		// The popup returns to the basic state right after sending, without waiting for the
		// response.
		NetworkHelper.SendFacilityComplete ((int)facilityData.FacilityID, facilityData.FacilityRef.ID,
		                                    () => { facilityData.Lock (false); DataManager.Instance.GetLocal ().SetData (PlayerLocalData.Key.Chance_FacilityCount, 0); });
		// facilityComplete
		UIManager.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		if(!IsExpanded())
			return;
        
		UIManager.Instance.ChangeToBasicState();

		// A stored value of -1 turns the counting off; otherwise each close adds one, e.g. 2
		// becomes 3.
		int value = DataManager.Instance.GetLocal().GetData(PlayerLocalData.Key.Chance_FacilityCount, 0);
		if(value != -1)
		{
			value += 1;
			DataManager.Instance.GetLocal().SetData(PlayerLocalData.Key.Chance_FacilityCount, value);

			List<AvatarChanceShop> list = DataManager.Instance.GetMyAvatar().AvatarChanceShopList;
			
			// Only checked when the avatar has no unexpired chance shop.
			if(list == null || !list.Exists(a => a.ExpireAt > NetworkManager.Instance.Now))
			{
				Dictionary<int, ChanceShop> records = BlueprintStorage.Instance.Tables.ChanceShop.Records;
				// Only the first FacilityComplete record in table order is considered, and the
				// loop breaks after it whether or not it opened. It opens when its Value is at
				// most the counter, its LevLimit is at most the avatar level, and the avatar does
				// not already list that shop.
				foreach(KeyValuePair<int, ChanceShop> pair in records)
				{
					if(pair.Value.Action == ChanceShopAction.FacilityComplete)
					{
						if(pair.Value.Value <= value &&
						   pair.Value.LevLimit <= DataManager.Instance.GetMyAvatar().Level)
						{
							if(list == null || !list.Exists( a => a.SaleItemRef == pair.Value.ChanceShopID))
							{
								NetworkHelper.SendChanceShopOpen(pair.Value.ChanceShopID);
							}
						}
						break;
					}
				}
			}
		}
	}

	void OnNavigateBack ()
	{
		OnClickClose();
	}
}
