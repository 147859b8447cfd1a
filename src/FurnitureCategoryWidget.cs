/*
 * Fills a reusable grid with one cell per furniture-collection record, and flags each cell with
 * whether the avatar has already claimed that collection's reward. By default the records appear
 * in table order. After OnClickSort sets isSort, each record is wrapped in a
 * FurnitureCategorySortItem, which counts how many of its twelve item slots the avatar owns, and
 * the list is ordered by that count, highest first. Start, OnClickSort and OnUpdateView all lead
 * to UpdateList, which clears and rebuilds the grid on every call.
 */
using QuavaRix.Blueprint;
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// Holds the data for one grid cell: a position index, a furniture row and an owned flag.
/// </summary>
public class FurnitureCategoryItemCellData : IReuseCellData
{
  public FurnitureCategoryItemCellData(int index, Furniture furnitureRef, bool has)
  {
    this.Index = index;
    this.FurnitureRef = furnitureRef;
    this.Has = has;
  }

  public int Index { get; set; }

  public Furniture FurnitureRef { get; set; }

  public bool Has { get; set; }

  public int GetBoostPml()
  {
    int result = 0;
    return result;
  }
}
public class FurnitureCategorySortItem
{
  /// <summary>
  /// Builds a sorting wrapper for one collection record.
  /// </summary>
  public FurnitureCategorySortItem(QuavaRix.Blueprint.FurnitureCollection data)
  {
    Data = data;
    // The owned count is taken once, here, so it reflects ownership when the wrapper is built;
    // sorted refreshes build new wrappers each time.
    SetExistItemCount();
  }
  public int ExistItemCount { get; set; }
  public QuavaRix.Blueprint.FurnitureCollection Data { get; set; }

  /// <summary>
  /// Counts the non-zero slots among Item1 to Item12 whose ids are in the avatar's owned furniture
  /// list; zero marks an empty slot, so ids {5, 0, 7} with only 7 owned give a count of 1.
  /// </summary>
  private void SetExistItemCount()
  {
    MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
    int exist = 0;

    if (Data.Item1 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item1)) exist++;
    if (Data.Item2 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item2)) exist++;
    if (Data.Item3 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item3)) exist++;
    if (Data.Item4 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item4)) exist++;
    if (Data.Item5 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item5)) exist++;
    if (Data.Item6 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item6)) exist++;
    if (Data.Item7 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item7)) exist++;
    if (Data.Item8 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item8)) exist++;
    if (Data.Item9 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item9)) exist++;
    if (Data.Item10 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item10)) exist++;
    if (Data.Item11 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item11)) exist++;
    if (Data.Item12 != 0 && myAvatar.FurnitureRecord.FurnitureList.Contains(Data.Item12)) exist++;

    ExistItemCount = exist;
  }
}
public class FurnitureCategoryWidget : PopupBaseType1
{
  /// <summary>
  /// False shows records in table order; true orders them by owned-item count.
  /// </summary>
  private bool isSort = false;
  private List<FurnitureCategorySortItem> sortList = new List<FurnitureCategorySortItem>();
  public UILabel labelSort;

  protected override void Start()
  {
    base.Start();
    labelSort.text = StringUtil.GetUIString("collection_Sort");
    this.SetupViewTransform(this.transform.Find("DRT"));
  }

  public void OnClickSort()
  {
    isSort = !isSort;
    // The label names the action the next click will take: "collection_default" while sorted,
    // "collection_Sort" otherwise.
    labelSort.text = isSort ? StringUtil.GetUIString("collection_default") : StringUtil.GetUIString("collection_Sort");
    UpdateList();
  }

  protected override void OnUpdateView()
  {
    UpdateList();
  }

  private void UpdateList()
  {
    UIReuseGrid uiGrid = this.viewTransform.Find("Slots/Grid").GetComponent<UIReuseGrid>();
    // Resets the scroll and removes the existing cells first, so repeated refreshes do not stack
    // duplicate cells.
    uiGrid.ResetPosition();
    uiGrid.ClearItem(false);
    int index = 0;
    int idx = -1;

    if (isSort)
    {
      // Emptied so the wrappers are rebuilt from current ownership on every sorted refresh.
      sortList.Clear();

      foreach (var tRawData in BlueprintStorage.Instance.Tables.FurnitureCollection.Records)
      {
        sortList.Add(new FurnitureCategorySortItem(tRawData.Value));
      }

      // This loop only checks whether any record has a non-zero count. If none does, the list
      // keeps table order; otherwise a single Sort orders the whole list and break leaves the loop
      // at once.
      foreach (var item in sortList)
      {
        if (item.ExistItemCount > 0)
        {
          sortList.Sort(
            (FurnitureCategorySortItem obj1, FurnitureCategorySortItem obj2) =>
            {
              // Returns a positive value when obj2 owns more, so higher counts come first; counts
              // 1, 3, 0 become 3, 1, 0. List.Sort is unstable, so equal counts need not keep table
              // order.
              return obj2.ExistItemCount - obj1.ExistItemCount;
            }
          );
          break;
        }
      }

      foreach (var data in sortList)
      {
        bool rewarded = false;
        // With no FurnitureCollection on the avatar, no reward is recorded and every cell gets
        // rewarded = false.
        if (ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureCollection != null)
        {
          rewarded = ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureCollection.RewardedList.Contains(data.Data.ID);
        }
        // In sorted mode the index follows the sorted position, not the table position.
        var cellData = new FurnitureCategoryCellData(index++, data.Data, rewarded);
        uiGrid.AddItem(cellData, false);
      }
    }
    else
    {
      foreach (var tRawData in BlueprintStorage.Instance.Tables.FurnitureCollection.Records)
      {
        bool rewarded = false;
        if (ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureCollection != null)
        {
          rewarded = ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureCollection.RewardedList.Contains(tRawData.Value.ID);
        }
        var cellData = new FurnitureCategoryCellData(index++, tRawData.Value, rewarded);
        uiGrid.AddItem(cellData, false);
      }
    }

    // Refreshes the grid once, after all cells are added.
    uiGrid.UpdateAll();

    if (idx >= 0)
    {
      uiGrid.MoveToPosition(idx);
    }
  }

  protected override void OnEndShrink()
  {
    // Flags the main HUD's new-item icon for refresh once the popup has finished shrinking.
    MainHUDWidget.SetDirtyNewIcon();
  }

  public void OnClickClose()
  {
    // A close request is ignored while the popup is not expanded.
    if (!IsExpanded()) return;
    ManagerBase<UIManager>.Instance.ChangeToBasicState();
  }

  void OnNavigateBack()
  {
    // Back navigation goes through the same guarded close.
    OnClickClose();
  }
}
