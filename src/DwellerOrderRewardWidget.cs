/*
 * Shows a popup that lists dweller order rewards from the blueprint table in three scrolling
 * grids, one per reward group. Each refresh clears every grid, sorts the table records into
 * buckets by RewardGroup, orders each bucket by SortingOrder and adds one cell per record. It then
 * redraws the grids. A cell carries only the record ID, which DwellerOrderRewardSlot uses to look
 * the record up again.
 */
using QuavaRix;
using UnityEngine;
using System.Collections.Generic;
using QuavaRix.Blueprint;

public class DwellerOrderRewardWidget : PopupBaseType1
{
    /// <summary>
    /// Grids 0, 1 and 2 receive the B, A and S groups, so UpdateView needs at least three entries.
    /// Each grid's parent must carry a UIReuseScrollView for UpdateAllItemGrid.
    /// </summary>
    public UIReuseGrid[] itemGrid;

    /// <summary>
    /// These are matched against RewardGroup, and records with any other value appear in no grid.
    /// </summary>
    const int GradeB = 1000;
    const int GradeA = 1001;
    const int GradeS = 1002;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
    }
    protected override void OnUpdateView()
    {
        UpdateView();
    }

    void UpdateView()
    {
        // Emptying the grids first keeps a repeated refresh from adding the same records a second
        // time.
        ClearAllItemGrid();
        WidgetTitle title = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();  
        title.SetLocalizedString("Dweller_Order_Reward_Title");   
        List<DwellerOrderReward> rewards_B = new List<DwellerOrderReward>();
        List<DwellerOrderReward> rewards_A = new List<DwellerOrderReward>();
        List<DwellerOrderReward> rewards_S = new List<DwellerOrderReward>();
        
        foreach (var item in BlueprintStorage.Instance.Tables.DwellerOrderReward.Records)
        {
            if(item.Value.RewardGroup == GradeB)
            {
                rewards_B.Add(item.Value);
            }
            else if(item.Value.RewardGroup == GradeA)
            {
                rewards_A.Add(item.Value);
            }
            else if(item.Value.RewardGroup == GradeS)
            {
                rewards_S.Add(item.Value);
            }
        }

        // Subtracting gives ascending order: for SortingOrder 3 and 1 the result is 2, so the
        // record with 1 comes first.
        rewards_B.Sort((DwellerOrderReward obj1, DwellerOrderReward obj2) => { return obj1.SortingOrder - obj2.SortingOrder; });
        rewards_A.Sort((DwellerOrderReward obj1, DwellerOrderReward obj2) => { return obj1.SortingOrder - obj2.SortingOrder; });
        rewards_S.Sort((DwellerOrderReward obj1, DwellerOrderReward obj2) => { return obj1.SortingOrder - obj2.SortingOrder; });
     
        for (int i = 0; i < rewards_B.Count; i++)
        {
            // Index restarts at 0 in each grid and is the record's position in its sorted group.
            // Only the reward ID is passed on.
            itemGrid[0].AddItem(new DwellerOrderRewardData(i,null,rewards_B[i].ID));
        }

        for (int i = 0; i < rewards_A.Count; i++)
        {
            itemGrid[1].AddItem(new DwellerOrderRewardData(i,null,rewards_A[i].ID));
        }

        for (int i = 0; i < rewards_S.Count; i++)
        {
            itemGrid[2].AddItem(new DwellerOrderRewardData(i,null,rewards_S[i].ID));
        }

        UpdateAllItemGrid();
    }
    void ClearAllItemGrid()
    {
        for (int i = 0; i < itemGrid.Length; i++)
        {
            itemGrid[i].ResetPosition();
            itemGrid[i].ClearItem();
        }
    }
    void UpdateAllItemGrid()
    {
        for (int i = 0; i < itemGrid.Length; i++)
        {
            // The spring is turned off on each grid's scroll view before its cells are rebuilt.
            itemGrid[i].transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
            itemGrid[i].UpdateAll();
        }
    }
    public void OnClickClose()
    {
        Hide();
    }

    /// <summary>
    /// Back navigation closes the popup the same way the close button does.
    /// </summary>
    void OnNavigateBack () { OnClickClose(); }
}
