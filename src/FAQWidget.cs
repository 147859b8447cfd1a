/*
 * FAQ popup that groups FAQ records into tabs and lists the selected group's entries. Start fills
 * faqGroups with records at or below the avatar level and sets the view root; OnUpdateView then
 * builds the tab grid and activates a tab. ActivateTab marks the chosen cell, scrolls or redraws
 * the grid, and starts a coroutine that rebuilds the entry table and lays it out at end of frame.
 * Tab indexes are grid positions, while faqGroups is keyed by group ID.
 */
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class FAQWidget : PopupBaseType1
{
    public class FAQGroup
    {
        public FAQGroup()
        {
            this.Contents = new List<FAQ>();
        }

        public int GroupID { get; set; }
        public string Name { get; set; }
        public List<FAQ> Contents { get; set; }
    }

    /// <summary>
    /// Keyed by GroupID. UpdateDataSource fills it, and UpdateContentView reads it through the
    /// tab's ID.
    /// </summary>
    private Dictionary<int, FAQGroup> faqGroups = new Dictionary<int, FAQGroup>();
    /// <summary>
    /// Grid index of the active tab, or -1 before any tab has been activated.
    /// </summary>
    private int currentTab = -1;

    /// <summary>
    /// Group to open on. Only its value modulo 1000 is compared, and 0 or below opens the first
    /// tab.
    /// </summary>
    public int faqGroupID = 0;

    protected override void Start()
    {
        base.Start();

        this.UpdateDataSource();
        this.SetupViewTransform(this.transform.Find("DRT"));
    }

    private void UpdateDataSource()
    {
        faqGroups.Clear();
        int avatarLevel = ManagerBase<DataManager>.Instance.GetMyAvatar().Level;
        foreach(var pair in BlueprintStorage.Instance.Tables.FAQ.Records)
        {
            // Records whose Level is above the avatar's level are skipped; records at an equal
            // level are kept.
            if (avatarLevel < pair.Value.Level)
                continue;

            FAQGroup group;
            if (faqGroups.TryGetValue(pair.Value.GroupID, out group) == false)
            {
                // The group's Name comes from the first record seen with that group ID. The
                // collection initializer adds that record to the list the constructor created.
                group = new FAQGroup() { GroupID = pair.Value.GroupID, Name = pair.Value.L10N().Title, Contents = { pair.Value } };
                faqGroups.Add(pair.Value.GroupID, group);
            }
            else
            {
                group.Contents.Add(pair.Value);
            }
        }
    }
    
    protected override void OnUpdateView()
    {
        UIReuseGrid grid = this.viewTransform.Find("Tabs/Grid").GetComponent<UIReuseGrid>();
        grid.ClearItem();

        int index = 0;

        List<FAQGroup> groups = new List<FAQGroup>();
        foreach (var pair in faqGroups)
        {
            groups.Add(pair.Value);
        }

        groups.Sort(delegate (FAQGroup g1, FAQGroup g2) {
            // Sorts by descending GroupID, so groups 3, 1, 2 become 3, 2, 1.
            return g2.GroupID - g1.GroupID;
        });

        FAQGroup extType = null;
        foreach (var group in groups)
        {
            // Group 9000 is held back and appended after every other tab, so it is last whatever
            // its sort position.
            if (group.GroupID == 9000)
            {
                extType = group;
                continue;
            }
            grid.AddItem(new FAQTabCellData()
            {
                Index = index,
                ID = group.GroupID,
                Name = group.Name,
            });
            index++;
        }
        if (extType != null)
        {
            grid.AddItem(new FAQTabCellData()
            {
                Index = index,
                ID = extType.GroupID,
                Name = extType.Name,
            });
        }
        
        this.viewTransform.Find("Tabs/Grid").parent.GetComponent<UIReuseScrollView>().DisableSpring();
        grid.UpdateAll();
        grid.ResetPosition();

        if (faqGroupID > 0)
        {
            // Both IDs are compared modulo 1000, so faqGroupID 2 matches a group 2 or 1002,
            // whichever comes first in grid order. If nothing matches, index 0 is used.
            var data = grid.Items.Find((IReuseCellData a) => { return ((a as FAQTabCellData).ID % 1000) == (faqGroupID % 1000); });
            var group = data != null ? data.Index : 0;
            this.ActivateTab(group);
        }
        else
        {   
            this.ActivateTab(0);
        }        
    }

    private void ActivateTab(int index)
    {
        UIReuseGrid grid = this.viewTransform.Find("Tabs/Grid").GetComponent<UIReuseGrid>();

        // Clears the flag on the previously active cell; this is skipped only on the first
        // activation.
        if (this.currentTab >= 0)
        {
            (grid.GetItem(currentTab) as FAQTabCellData).Activated = false;
        }

        this.currentTab = index;
        var data = (grid.GetItem(this.currentTab) as FAQTabCellData);
        data.Activated = true;

        // If no visible cell shows this index, the grid scrolls to it. Otherwise the visible cells
        // are just redrawn so they pick up the new Activated flags.
        bool vaild = false;
        foreach (var cell in grid.ViewCells)
        {
            if (cell.CellDataIndex == index)
            {
                vaild = true;
            }
        }

        if (vaild == false)
        {
            grid.SetPosition(index);
        }
        else
        {
            grid.UpdateAll();
        }

        StartCoroutine(this.UpdateContentView(data));
    }

    private IEnumerator UpdateContentView(FAQTabCellData data)
    {
        // Old entry slots are collected first and destroyed afterwards, so the child list does not
        // change while it is being iterated.
        UITable table = this.viewTransform.Find("Contents/Table").GetComponent<UITable>();
        List<GameObject> dels = new List<GameObject>();
        foreach (Transform child in table.transform)
        {
            dels.Add(child.gameObject);
        }
        dels.ForEach(a => DestroyImmediate(a));

        var faqData = faqGroups[data.ID];
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Widgets/FAQ Content Slot");
        for (int i = 0; i < faqData.Contents.Count; ++i)
        {
            GameObject content = NGUITools.AddChild(table.gameObject, prefab);
            content.GetComponent<FAQContentSlot>().UpdateView(faqData.Contents[i], data.ID);
        }

        // Waits until the end of the frame, so the new slots exist before the table lays them out
        // and the scroll view is reset.
        yield return new WaitForEndOfFrame();

        table.Reposition();
        table.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    public void OnClickTab(int index)
    {
        this.ActivateTab(index);
    }

    public void OnClickClose()
    {
        if (!IsExpanded())
        {
            return;
        }

        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    void OnNavigateBack()
    {
        OnClickClose();
    }
}
