/*
 * Shows the fish guidebook as a book of turnable sheets. UpdateDataSource pairs every blueprint
 * fish with the player's book entry, which is null when the fish is not yet unlocked. PrepagePages
 * then builds one page slot per sheet from that list and opens the book at the sheet chosen by
 * GetOpenPageIndex. RefreshView rebuilds both, while RefreshPage redraws only one fish's front
 * side.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图鉴.
/// </summary>
public class FishGuidebookWidget : PopupBaseType1
{
  public class GuidebookRecord
  {
    public QuavaRix.Blueprint.Fish fishRef;
    public QuavaRix.FishBookItem data;
  }

  public GameObject pageSlotPrefab;

  public TPageOrganizer pageOrganizer;

  public List<FishGuidebookPageSlot> pages = new List<FishGuidebookPageSlot>();

  private List<GuidebookRecord> dataSource = new List<GuidebookRecord>();

  public const int SlotsPerDualPage = 1;

  private int totalPaperCount;

  /// <summary>
  /// 起始鱼信息，方便界面跳转直接显示目标鱼界面.
  /// </summary>
  public int startFishRefID;

  protected override void Start()
  {
    base.Start();

    UpdateDataSource();
    SetupViewTransform(transform.Find("Child"));
  }

  private void UpdateDataSource()
  {
    // The list follows the enumeration order of the blueprint Fish table, and one empty sheet is
    // added before it and one after it, so 10 fish give 12 sheets.
    dataSource.Clear();

    MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
    foreach (var element in BlueprintStorage.Instance.Tables.Fish.Records)
    {
      // Load fishbook if already unlocked.
      dataSource.Add(new GuidebookRecord()
      {
        fishRef = element.Value,
        data = myAvatar.FishGuidebook.FishBookItemList.Find(obj => obj.FishRef == element.Key),
      });
    }
    // first page and last page is empty!

    totalPaperCount = dataSource.Count + 1 + 1;
  }

  protected override void OnUpdateView()
  {
    PrepagePages();
  }

  /// <summary>
  /// 刷新界面.
  /// </summary>
  public void RefreshView()
  {
    UpdateDataSource();
    PrepagePages();
  }

  public void UpdateView(int startFishRef)
  {
    // Only stores the fish; it takes effect the next time the open sheet is chosen.
    startFishRefID = startFishRef;
  }

  public void RefreshPage(int fishRef)
  {
    if (!IsExpanded())
    {
      return;
    }

    // Only unlocked fish are found. Fish k's front side is on sheet k+1 with page number 2(k+1),
    // matching PrepagePages; for record 3 that is sheet 4, page 8.
    int recordIndex = dataSource.FindIndex(obj => obj.data != null && obj.data.FishRef == fishRef);
    if (recordIndex == -1)
    {
      return;
    }

    int pageNumber = (recordIndex + 1) * 2;
    GuidebookRecord record = dataSource[recordIndex];
    FishGuidebookPageSlot slot = pages[recordIndex + 1].GetComponent<FishGuidebookPageSlot>();
    slot.UpdatePage(TPageView.PageSides.Front, pageNumber, record.fishRef, record.data);
  }

  public FishGuidebookPageSlot GetCurrentFrontPage()
  {
    return GetFrontPage(GetOpenPageIndex());
  }

  public FishGuidebookPageSlot GetFrontPage(int index)
  {
    if (pages.Count > index)
    {
      return pages[index].GetComponent<FishGuidebookPageSlot>();
    }
    return null;
  }

  private void PrepagePages()
  {
    // Page objects created earlier are destroyed before the list is cleared; unparented at once,
    // since Destroy only takes effect at the end of the frame and the organizer counts the sheets
    // under the anchor.
    foreach (FishGuidebookPageSlot oldPage in pages)
    {
      if (oldPage != null)
      {
        oldPage.transform.parent = null;
        Destroy(oldPage.gameObject);
      }
    }
    pages.Clear();

    Transform anchor = viewTransform.Find("Pages");
    for (int i = 0; i < totalPaperCount; i++)
    {
      GameObject pageObject = NGUITools.AddChild(anchor.gameObject, pageSlotPrefab);
      pageObject.gameObject.SetActive(false);
      pageObject.name = (i + 1).ToString();

      FishGuidebookPageSlot slot = pageObject.GetComponent<FishGuidebookPageSlot>();
      // Sheet i shows fish i on its back (page 2i+1) and fish i-1 on its front (page 2i), so an
      // open spread pairs one fish's back with its own front. Sheet 0's front and both sides of
      // the last sheet are empty.
      int backPageNumber = i * 2;
      if (i < dataSource.Count)
      {
        GuidebookRecord rightSide = dataSource[i];
        slot.UpdatePage(TPageView.PageSides.Back, backPageNumber + 1, rightSide.fishRef, rightSide.data);
      }
      else
      {
        slot.UpdatePage(TPageView.PageSides.Back, backPageNumber + 1, null, null);
      }

      if (i > 0 && i - 1 < dataSource.Count)
      {
        GuidebookRecord leftSide = dataSource[i - 1];
        slot.UpdatePage(TPageView.PageSides.Front, backPageNumber, leftSide.fishRef, leftSide.data);
      }
      else
      {
        slot.UpdatePage(TPageView.PageSides.Front, backPageNumber, null, null);
      }

      // Disable first 和 last
      if (i == 0 || i >= dataSource.Count)
      {
        // Page turning is disabled on the first sheet and on every sheet from index
        // dataSource.Count on, so the book can't turn past its ends.
        slot.GetComponent<TPageView>().DisablePageTurn();
      }

      pages.Add(slot);
    }
    // Organize the pages

    int openIndex = GetOpenPageIndex();
    pageOrganizer.OpenPage(openIndex);
  }

  /// <summary>
  /// Picks the sheet to open in this order: the startFishRefID fish if it is set and unlocked, then
  /// the first fish with a caught grade whose reward is uncollected, then the first unlocked fish.
  /// Sheet 1 is used when nothing matches, and also when startFishRefID is set but that fish isn't
  /// unlocked.
  /// </summary>
  private int GetOpenPageIndex()
  {
    int openIndex = 1; // Default to front page.
    if (startFishRefID != 0)
    {
      int recordIndex = dataSource.FindIndex(obj => obj.data != null && obj.data.FishRef == startFishRefID);
      if (recordIndex != -1)
      {
        openIndex = DataSourceIndexToPageIndex(recordIndex);
      }
    }
    else
    {
      int recordIndex = dataSource.FindIndex(obj => obj.data != null && ((obj.data.SizeGrade1 > 0 && !obj.data.RewardGrade1) || (obj.data.SizeGrade2 > 0 && !obj.data.RewardGrade2) || (obj.data.SizeGrade3 > 0 && !obj.data.RewardGrade3)));
      if (recordIndex != -1)
      {
        openIndex = DataSourceIndexToPageIndex(recordIndex);
      }
      else
      {
        recordIndex = dataSource.FindIndex(obj => obj.data != null);
        if (recordIndex != -1)
        {
          openIndex = DataSourceIndexToPageIndex(recordIndex);
        }
      }
    }
    return openIndex;
  }

  /// <summary>
  /// Adds one for the empty opening sheet, giving the sheet whose front shows that fish.
  /// </summary>
  private int DataSourceIndexToPageIndex(int index)
  {
    int pageNumber = index;
    return pageNumber + 1;
  }

  public void OnClickClose()
  {
    if (!IsExpanded())
    {
      return;
    }

    ManagerBase<UIManager>.Instance.ChangeToBasicState();
  }
}
