/*
 * Shows collection progress for three categories (cloth equipment, furniture and field artifacts).
 * Progress appears as owned/total counts per category and per sub-category, a percentage bar, and
 * a scrolling grid of item cells. InitTab builds the three item lists from the blueprint tables,
 * optionally moving owned items ahead of unowned ones, and caches each category's completion ratio
 * and tab label. ActivateTab then highlights the current category and its remembered sub-tab,
 * fills the total record from those cached values, and calls UpdateCategory, which refills the
 * grid from the cached list filtered by sub-tab. InitTab must therefore run before ActivateTab.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

public class AllCategoryWidget : PopupBaseType1
{
    /// <summary>
    /// Category tab buttons. Each child's sibling position and its name are both its category
    /// index, because InitTab uses GetChild(index) while ActivateTab and DeactivateTab use
    /// Find(index.ToString()).
    /// </summary>
    public Transform categoryTabs;
    /// <summary>
    /// One sub-tab group per category, indexed by category; the child at position i of a group is
    /// the button for sub-tab index i, which is also what its name must parse to.
    /// </summary>
    public Transform[] subTabs;
    public UIReuseGrid uiGrid;
    public Transform totalRecord;
    public Transform subRecord;

    /// <summary>
    /// Selected category, cast to UIAllCategoryTab wherever it is read.
    /// </summary>
    private int curTabIndex;
    /// <summary>
    /// Each category keeps its own sub-tab selection, so leaving a category and coming back
    /// restores the sub-tab last chosen there.
    /// </summary>
    private int curEquipmentIndex;
    private int curFurnitureIndex;
    private int curArtifactIndex;

    /// <summary>
    /// Owned-to-listed ratios in the range 0 to 1, written by InitTab and read by
    /// UpdateTotalRecord.
    /// </summary>
    private float equipmentRecordValue;
    private float furnitureRecordValue;
    private float artifactRecordValue;

    /// <summary>
    /// When true, InitTab places owned items ahead of unowned ones in every list.
    /// </summary>
    private bool isSort;
    public UILabel labelSort;

    protected override void Awake ()
    {
        // Opens on the first category with the first sub-tab of each category selected, and the
        // sort button first offers the owned-first order.
        curTabIndex = 0;
        curEquipmentIndex = 0;
        curFurnitureIndex = 0;
        curArtifactIndex = 0;

        labelSort.text = StringUtil.GetUIString ("collection_Sort");
    }

    protected override void Start ()
    {
        base.Start ();
        SetupViewTransform (transform.Find ("Child"));

        // The lists and tab labels must exist before any view refresh reads them.
        InitTab ();
    }

    public void OnClickSort()
    {
        // The button text names the order a press would switch to: while owned-first order is on
        // it shows the default-order string.
        isSort = !isSort;
        labelSort.text = isSort? StringUtil.GetUIString ("collection_default") : StringUtil.GetUIString ("collection_Sort");

        // Lists are rebuilt in the new order before ActivateTab redraws the grid and records from
        // them.
        InitTab ();
        ActivateTab ();
    }

    /// <summary>
    /// Filled by InitTab and reused on every sub-tab change, so switching sub-tabs does not rescan
    /// the blueprint tables.
    /// </summary>
    private List<Equipment> equipmentList = new List<Equipment> ();
    private List<Furniture> furnitureList = new List<Furniture> ();
    private List<Artifact> artifactList = new List<Artifact> ();

    /// <summary>
    /// For each category tab, rebuilds that category's item list, counts owned items, stores the
    /// ratio and writes "have/total" into the tab's Label child. A child whose index matches none
    /// of the three cases is labelled "0/0".
    /// </summary>
    private void InitTab()
    {
        MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar ();
        for (int index = 0; index < categoryTabs.childCount; index++) {
            Transform target = categoryTabs.GetChild (index);

            int totalCount = 0;
            int haveCount = 0;

            // The cast relies on the child at position i being the tab for enum value i.
            switch ((UIAllCategoryTab)index) {
            case UIAllCategoryTab.Cloth:
				equipmentList.Clear ();
				List<Equipment> bottomList = new List<Equipment> ();

				foreach (var obj in BlueprintStorage.Instance.Tables.Equipment.Records) {
					// Only collectable items with a nonzero DecoOrder are listed, and Hair and
					// Face sockets are kept out of the cloth list.
					if (obj.Value.DecoOrder != 0 && obj.Value.Collect && obj.Value.Socket != Socket.Hair && obj.Value.Socket != Socket.Face) {
						// In owned-first mode owned items go straight into the list and unowned
						// ones into bottomList. With no ClothRecord every item lands in
						// bottomList, which yields the same order as default mode.
						if (isSort) {
							if (myAvatar.ClothRecord != null && myAvatar.ClothRecord.ClothList.Contains (obj.Key)) {
                                equipmentList.Add (obj.Value);
							}
							else {
                                bottomList.Add (obj.Value);
                            }
                        } else {
                            equipmentList.Add (obj.Value);
						}
					}
				}

                // Ascending DecoOrder. Example: DecoOrder 1 unowned, 2 owned, 3 unowned lists as
                // 1, 2, 3 by default, but as 2, 1, 3 in owned-first mode, because bottomList is
                // sorted on its own and appended after the owned items.
                equipmentList.Sort ((Equipment obj1, Equipment  obj2) => {
                    return obj1.DecoOrder - obj2.DecoOrder;
                });

                if (bottomList.Count > 0) {
                    bottomList.Sort ((Equipment obj1, Equipment obj2) => {
                        return obj1.DecoOrder - obj2.DecoOrder;
                    });
                    equipmentList.AddRange (bottomList);
                }

                // The total counts only items that passed the filter above.
                totalCount = equipmentList.Count;
                // haveCount is the number of listed items owned, so the ratio stays within 0 to 1.
                if (myAvatar.ClothRecord != null) {
                    foreach (var equip in equipmentList) {
                        if (myAvatar.ClothRecord.ClothList.Contains (equip.ID))
                            haveCount++;
                    }
                }

                // Example: 3 owned out of 12 listed gives 0.25; an empty list gives 0 instead of
                // dividing by zero.
                equipmentRecordValue = totalCount == 0? 0f : (haveCount / (float)totalCount);
                break;

            case UIAllCategoryTab.Furniture:
                furnitureList.Clear ();
				List<Furniture> bottomList1 = new List<Furniture> ();

				foreach (var obj in BlueprintStorage.Instance.Tables.Furniture.Records) {
					// Same rule as cloth, without any socket exclusion.
					if (obj.Value.DecoOrder != 0 && obj.Value.Collect) {
						if (isSort) {
							if (myAvatar.FurnitureRecord != null && myAvatar.FurnitureRecord.FurnitureList.Contains (obj.Key)) {
								furnitureList.Add (obj.Value);
							}
							else {
								bottomList1.Add (obj.Value);
							}
						} else {
							furnitureList.Add (obj.Value);
						}
					}
				}

				furnitureList.Sort ((Furniture obj1, Furniture  obj2) => {
					return obj1.DecoOrder - obj2.DecoOrder;
				});

				if (bottomList1.Count > 0) {
					bottomList1.Sort ((Furniture obj1, Furniture obj2) => {
						return obj1.DecoOrder - obj2.DecoOrder;
					});
					furnitureList.AddRange (bottomList1);
				}

				totalCount = furnitureList.Count;
				if (myAvatar.FurnitureRecord != null) {
					foreach (var furn in furnitureList) {
						if (myAvatar.FurnitureRecord.FurnitureList.Contains (furn.ID))
							haveCount++;
					}
				}

                furnitureRecordValue = totalCount == 0? 0f : (haveCount / (float)totalCount);
                break;

            case UIAllCategoryTab.Field:
                artifactList.Clear ();
				List<Artifact> bottomList2 = new List<Artifact> ();

				foreach (var obj in BlueprintStorage.Instance.Tables.Artifact.Records) {
					// NamePlate artifacts are left out of the field list.
					if (obj.Value.DecoOrder != 0 && obj.Value.Collect && obj.Value.Type != ArtifactType.NamePlate) {
						if (isSort) {
							if (myAvatar.ArtifactRecord != null && myAvatar.ArtifactRecord.ArtifactList.Contains (obj.Key)) {
								artifactList.Add (obj.Value);
							}
							else {
								bottomList2.Add (obj.Value);
							}
						} else {
							artifactList.Add (obj.Value);
						}
					}
				}

				artifactList.Sort ((Artifact obj1, Artifact  obj2) => {
					return obj1.DecoOrder - obj2.DecoOrder;
				});

				if (bottomList2.Count > 0) {
					bottomList2.Sort ((Artifact obj1, Artifact obj2) => {
						return obj1.DecoOrder - obj2.DecoOrder;
					});
					artifactList.AddRange (bottomList2);
				}

				totalCount = artifactList.Count;
				if (myAvatar.ArtifactRecord != null) {
					foreach (var arti in artifactList) {
						if (myAvatar.ArtifactRecord.ArtifactList.Contains (arti.ID))
							haveCount++;
					}
				}

                artifactRecordValue = totalCount == 0? 0f : (haveCount / (float)totalCount);
                break;
            }

            // UpdateTotalRecord later copies this text into the total record, so the record's
            // count is only as current as the last InitTab.
            UILabel label = target.Find ("Label").GetComponent<UILabel> ();
            label.text = string.Format ("{0}/{1}", haveCount, totalCount);
        }
    }

    /// <summary>
    /// Redraws from the cached lists; it does not rebuild them or re-read ownership for the tab
    /// labels.
    /// </summary>
    protected override void OnUpdateView()
    {
        ActivateTab ();
    }

    /// <summary>
    /// Empties the grid and refills it for the current category and sub-tab, then draws it. The
    /// grid's parent must carry a UIReuseScrollView.
    /// </summary>
    private void UpdateCategory()
    {
        uiGrid.ResetPosition ();
		uiGrid.ClearItem (false);

        switch ((UIAllCategoryTab)curTabIndex) {
        case UIAllCategoryTab.Cloth:
            UpdateEquipmentView ();
            break;
        case UIAllCategoryTab.Furniture:
            UpdateFurnitureView ();
            break;
        case UIAllCategoryTab.Field:
            UpdateFieldView ();
            break;
        }

        uiGrid.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring ();
        uiGrid.UpdateAll();
    }

    /// <summary>
    /// Sub-tab 0 lists Body, 1 HeadAcc and 2 BodyAcc; any other index adds no cells and shows 0/0.
    /// Items keep the order InitTab gave them, so owned-first order carries into every sub-tab.
    /// </summary>
    private void UpdateEquipmentView()
    {
        int haveCount = 0;
        int totalCount = 0;

        MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar ();

        foreach (var obj in equipmentList) {
			if (curEquipmentIndex == 0) {
				if (obj.Socket == Socket.Body) {
					if (myAvatar.ClothRecord != null && myAvatar.ClothRecord.ClothList.Contains (obj.ID)) {
						haveCount++;
                        // totalCount is read before it is incremented, so cells get consecutive
                        // 0-based positions within this sub-tab; the third matching item gets 2.
                        // Only cloth cells also carry the sub-tab index.
                        uiGrid.AddItem (new AllCategoryItemCellData (totalCount, obj.ID, true, UIAllCategoryTab.Cloth, curEquipmentIndex), false);
					} else {
                        uiGrid.AddItem (new AllCategoryItemCellData (totalCount, obj.ID, false, UIAllCategoryTab.Cloth, curEquipmentIndex), false);
					}
					totalCount++;
				}
			} else if (curEquipmentIndex == 1) {
				if (obj.Socket == Socket.HeadAcc) {
					if (myAvatar.ClothRecord != null && myAvatar.ClothRecord.ClothList.Contains (obj.ID)) {
						haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData (totalCount, obj.ID, true, UIAllCategoryTab.Cloth, curEquipmentIndex), false);
					} else {
                        uiGrid.AddItem (new AllCategoryItemCellData (totalCount, obj.ID, false, UIAllCategoryTab.Cloth, curEquipmentIndex), false);
					}
					totalCount++;
				}
			} else if (curEquipmentIndex == 2) {
				if (obj.Socket == Socket.BodyAcc) {
					if (myAvatar.ClothRecord != null && myAvatar.ClothRecord.ClothList.Contains (obj.ID)) {
						haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData (totalCount, obj.ID, true, UIAllCategoryTab.Cloth, curEquipmentIndex), false);
					} else {
                        uiGrid.AddItem (new AllCategoryItemCellData (totalCount, obj.ID, false, UIAllCategoryTab.Cloth, curEquipmentIndex), false);
					}
					totalCount++;
				}
			}
        }

        // The selected sub-tab button supplies the title key and icon for the sub record.
        Transform target = subTabs[curTabIndex].GetChild(curEquipmentIndex);
        UpdateSubRecord (target, totalCount, haveCount);
    }

    /// <summary>
    /// Any sub-tab index above 5 adds no cells and shows 0/0. Cells are numbered and marked owned
    /// exactly as in UpdateEquipmentView.
    /// </summary>
    private void UpdateFurnitureView ()
    {
        int haveCount = 0;
        int totalCount = 0;

        MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar ();

        // Sub-tab index 0 to 5 maps to Furniture, WallFurniture, Linoleum, Wallpaper, Window and
        // Partition. As in InitTab, these counts only include listed items, so they stay within
        // 0 to 1.
        foreach (var obj in furnitureList) {
            if (curFurnitureIndex == 0) {
                if (obj.Fillter == FurnitureFillterType.Furniture) {
                    if (myAvatar.FurnitureRecord != null && myAvatar.FurnitureRecord.FurnitureList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Furniture), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Furniture), false);
                    }
                    totalCount++;
                }
            }
            else if (curFurnitureIndex == 1) {
                if (obj.Fillter == FurnitureFillterType.WallFurniture) {
                    if (myAvatar.FurnitureRecord != null && myAvatar.FurnitureRecord.FurnitureList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Furniture), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Furniture), false);
                    }
                    totalCount++;
                }
            }
            else if (curFurnitureIndex == 2) {
                if (obj.Fillter == FurnitureFillterType.Linoleum) {
                    if (myAvatar.FurnitureRecord != null && myAvatar.FurnitureRecord.FurnitureList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Furniture), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Furniture), false);
                    }
                    totalCount++;
                }
            }
            else if (curFurnitureIndex == 3) {
                if (obj.Fillter == FurnitureFillterType.Wallpaper) {
                    if (myAvatar.FurnitureRecord != null && myAvatar.FurnitureRecord.FurnitureList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Furniture), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Furniture), false);
                    }
                    totalCount++;
                }
            }
            else if (curFurnitureIndex == 4) {
                if (obj.Fillter == FurnitureFillterType.Window) {
                    if (myAvatar.FurnitureRecord != null && myAvatar.FurnitureRecord.FurnitureList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Furniture), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Furniture), false);
                    }
                    totalCount++;
                }
            }
            else if (curFurnitureIndex == 5) {
                if (obj.Fillter == FurnitureFillterType.Partition) {
                    if (myAvatar.FurnitureRecord != null && myAvatar.FurnitureRecord.FurnitureList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Furniture), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Furniture), false);
                    }
                    totalCount++;
                }
            }
        }

        Transform target = subTabs[curTabIndex].GetChild(curFurnitureIndex);
        UpdateSubRecord(target, totalCount, haveCount);
    }

    /// <summary>
    /// Sub-tab 0 to 5 maps to Building, Deco, Prop, FloorTile, Fence and Plant. Any other index
    /// adds no cells, and cells are numbered as in the other two views.
    /// </summary>
    private void UpdateFieldView ()
    {
        int haveCount = 0;
        int totalCount = 0;

        MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar ();

        foreach (var obj in artifactList) {
            if (curArtifactIndex == 0) {
                if (obj.Type == ArtifactType.Building) {
                    if (myAvatar.ArtifactRecord != null && myAvatar.ArtifactRecord.ArtifactList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Field), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Field), false);
                    }
                    totalCount++;
                }
            }
            else if (curArtifactIndex == 1) {
                if (obj.Type == ArtifactType.Deco) {
                    if (myAvatar.ArtifactRecord != null && myAvatar.ArtifactRecord.ArtifactList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Field), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Field), false);
                    }
                    totalCount++;
                }
            }
            else if (curArtifactIndex == 2) {
                if (obj.Type == ArtifactType.Prop) {
                    if (myAvatar.ArtifactRecord != null && myAvatar.ArtifactRecord.ArtifactList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Field), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Field), false);
                    }
                    totalCount++;
                }
            }
            else if (curArtifactIndex == 3) {
                if (obj.Type == ArtifactType.FloorTile) {
                    if (myAvatar.ArtifactRecord != null && myAvatar.ArtifactRecord.ArtifactList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Field), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Field), false);
                    }
                    totalCount++;
                }
            }
            else if (curArtifactIndex == 4) {
                if (obj.Type == ArtifactType.Fence) {
                    if (myAvatar.ArtifactRecord != null && myAvatar.ArtifactRecord.ArtifactList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Field), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Field), false);
                    }
                    totalCount++;
                }
            }
            else if (curArtifactIndex == 5) {
                if (obj.Type == ArtifactType.Plant) {
                    if (myAvatar.ArtifactRecord != null && myAvatar.ArtifactRecord.ArtifactList.Contains(obj.ID)) {
                        haveCount++;
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, true, UIAllCategoryTab.Field), false);
                    }
                    else {
                        uiGrid.AddItem (new AllCategoryItemCellData(totalCount, obj.ID, false, UIAllCategoryTab.Field), false);
                    }
                    totalCount++;
                }
            }
        }

        Transform target = subTabs[curTabIndex].GetChild(curArtifactIndex);
        UpdateSubRecord(target, totalCount, haveCount);
    }

    /// <summary>
    /// Fills the sub record from the given sub-tab button. The title comes from a localised key
    /// built from a category prefix and the button's name, and the icon sprite is copied from its
    /// On/Icon child. The rate, count label and progress bar are set from the counts.
    /// </summary>
    private void UpdateSubRecord(Transform trans, int totalCount, int haveCount)
    {
        string subTitle = string.Empty;
        switch ((UIAllCategoryTab)curTabIndex) {
        case UIAllCategoryTab.Cloth:
            subTitle = StringUtil.GetUIString ("AllCategory_Cloth_" + trans.name);
            break;
        case UIAllCategoryTab.Furniture:
            subTitle = StringUtil.GetUIString ("AllCategory_Furniture_" + trans.name);
            break;
        case UIAllCategoryTab.Field:
            subTitle = StringUtil.GetUIString ("AllCategory_Artifact_" + trans.name);
            break;
        }

        string iconName = trans.Find ("On/Icon").GetComponent<UISprite> ().spriteName;
        // Example: 2 of 3 gives 0.6667, shown as "66.667%" since the format keeps up to three
        // decimals; 1 of 4 shows "25%".
        float value = totalCount == 0? 0f : haveCount / (float)totalCount;

        subRecord.Find ("Title").GetComponent<UILabel> ().text = subTitle;
        subRecord.Find ("Rate").GetComponent<UILabel> ().text = string.Format ("{0:0.###}%", value * 100f);
		subRecord.Find ("Icon").GetComponent<UISprite> ().spriteName = iconName;
		subRecord.Find("Label").GetComponent<UILabel> ().text = string.Format ("{0}/{1}", haveCount, totalCount);
        subRecord.GetComponent<UIProgressBar> ().value = value;
    }

    /// <summary>
    /// Fills the total record from the ratio cached by InitTab, copying the icon texture and count
    /// text from the current category tab.
    /// </summary>
    private void UpdateTotalRecord()
    {
        string totalTitle = string.Empty;

        UIAllCategoryTab tabType = (UIAllCategoryTab)curTabIndex;
        float value = 0f;

        switch (tabType) {
        case UIAllCategoryTab.Cloth:
            value = equipmentRecordValue;
            totalTitle = StringUtil.GetUIString ("AllCategory_Cloth_Title");
            break;
        case UIAllCategoryTab.Furniture:
            value = furnitureRecordValue;
            totalTitle = StringUtil.GetUIString ("AllCategory_Furniture_Title");
            break;
        case UIAllCategoryTab.Field:
            value = artifactRecordValue;
            totalTitle = StringUtil.GetUIString ("AllCategory_Artifact_Title");
            break;
        }

        // Looked up by position here but by name in ActivateTab, so both must resolve to the same
        // child.
        Transform target = categoryTabs.GetChild(curTabIndex);

        totalRecord.Find ("Title").GetComponent<UILabel> ().text = totalTitle;
        totalRecord.Find ("Rate").GetComponent<UILabel> ().text = string.Format ("{0:0.###}%", value * 100f);
		totalRecord.Find ("Icon").GetComponent<UITexture> ().mainTexture = target.Find ("On/Icon").GetComponent<UITexture> ().mainTexture;
		totalRecord.Find("Label").GetComponent<UILabel> ().text = target.Find ("Label").GetComponent<UILabel> ().text;
        totalRecord.GetComponent<UIProgressBar> ().value = value;
    }

    /// <summary>
    /// Turns the current category and its sub-tab group on but does not switch the other categories
    /// off; ChangeTabs does that before calling this.
    /// </summary>
    private void ActivateTab()
    {
        Transform target = categoryTabs.Find(curTabIndex.ToString());
        target.Find ("On").gameObject.SetActive (true);
        target.Find ("Off").gameObject.SetActive (false);

        subTabs [curTabIndex].gameObject.SetActive (true);
        // Highlights the sub-tab remembered for this category.
        ResetSubTab (GetSubTabIndex ());

        UpdateTotalRecord ();
        UpdateCategory ();
    }

    /// <summary>
    /// Exactly one child is set On when the index is in range; an out-of-range index leaves every
    /// child Off.
    /// </summary>
    private void ResetSubTab(int index)
    {
        for (int i = 0; i < subTabs[curTabIndex].childCount; ++i) {
            Transform target = subTabs[curTabIndex].GetChild(i);
            if (index == i) {
                target.Find ("On").gameObject.SetActive (true);
                target.Find ("Off").gameObject.SetActive (false);
            }
            else {
                target.Find ("On").gameObject.SetActive (false);
                target.Find ("Off").gameObject.SetActive (true);
            }
        }
    }

    private void DeactivateTab(UIAllCategoryTab tabType)
    {
        int index = (int)tabType;
        subTabs [index].gameObject.SetActive (false);

        Transform target = categoryTabs.Find (index.ToString ());
        target.Find ("On").gameObject.SetActive (false);
        target.Find ("Off").gameObject.SetActive (true);
    }

    /// <summary>
    /// The clicked button's name must be its category index; a non-integer name makes int.Parse
    /// throw a FormatException.
    /// </summary>
    public void OnClickCategoryTabs(GameObject obj)
    {
        int index = int.Parse (obj.name);
        ChangeTabs (index);
    }

    private void ChangeTabs(int index)
    {
        // Clicking the current category again changes nothing and triggers no refresh.
        if (index == curTabIndex)
            return;

        curTabIndex = index;

        // Only the two categories other than the new one are switched off; ActivateTab then
        // switches the new one on.
        switch ((UIAllCategoryTab)index) {
        case UIAllCategoryTab.Cloth:
            DeactivateTab (UIAllCategoryTab.Furniture);
            DeactivateTab (UIAllCategoryTab.Field);
            break;
        case UIAllCategoryTab.Furniture:
            DeactivateTab (UIAllCategoryTab.Cloth);
            DeactivateTab (UIAllCategoryTab.Field);
            break;
        case UIAllCategoryTab.Field:
            DeactivateTab (UIAllCategoryTab.Furniture);
            DeactivateTab (UIAllCategoryTab.Cloth);
            break;
        }

        ActivateTab ();
    }

    /// <summary>
    /// The clicked button's name is the sub-tab index within the current category.
    /// </summary>
    public void OnClickSubTabs(GameObject obj)
    {
        int index = int.Parse (obj.name);
        ChangeSubTabs (index);
    }

    /// <summary>
    /// Returns 0 when curTabIndex matches none of the three categories.
    /// </summary>
    private int GetSubTabIndex()
    {
        int index = 0;

        switch ((UIAllCategoryTab)curTabIndex) {
        case UIAllCategoryTab.Cloth:
            index = curEquipmentIndex;
            break;
        case UIAllCategoryTab.Furniture:
            index = curFurnitureIndex;
            break;
        case UIAllCategoryTab.Field:
            index = curArtifactIndex;
            break;
        }

        return index;
    }

    /// <summary>
    /// Writes only the current category's field, leaving the other categories' selections intact.
    /// </summary>
    private void SetSubTabIndex(int index)
    {
        switch ((UIAllCategoryTab)curTabIndex) {
        case UIAllCategoryTab.Cloth:
            curEquipmentIndex = index;
            break;
        case UIAllCategoryTab.Furniture:
            curFurnitureIndex = index;
            break;
        case UIAllCategoryTab.Field:
            curArtifactIndex = index;
            break;
        }
    }

    /// <summary>
    /// Only the sub-tab highlight, grid and sub record are redrawn. The total record is left alone
    /// because a category's ratio does not depend on its sub-tab.
    /// </summary>
    private void ChangeSubTabs(int index)
    {
        int nowIndex = GetSubTabIndex ();

        if (index == nowIndex)
            return;

        SetSubTabIndex (index);
        ResetSubTab (GetSubTabIndex ());

        UpdateCategory ();
    }

    public void OnClickClose()
    {
        ManagerBase<UIManager>.Instance.ChangeToBasicState ();
    }

    /// <summary>
    /// Back navigation behaves the same as the close button.
    /// </summary>
    private void OnNavigateBack()
    {
        OnClickClose ();
    }
}
