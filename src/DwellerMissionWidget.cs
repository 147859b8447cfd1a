/*
 * A popup that lists a resident's missions beside a 3D preview of the character. Start builds
 * dwellerMissions from the blueprint's three mission IDs and sets the preview appearance, so
 * dwellerRef must be assigned before Start runs. OnUpdateView sets the grade markers and
 * background, then calls ResetMissionView, which makes one DwellerMissionSlot row for each listed
 * mission that has saved state in the town. The preview appears when the popup finishes expanding
 * and is hidden when it starts shrinking.
 */
using UnityEngine;
using QuavaRix.Blueprint;
using System.Collections.Generic;
using QuavaRix;

public class DwellerMissionWidget : PopupBaseType1
{
    public QuavaRix.Blueprint.Dweller dwellerRef;
    /// <summary>
    /// The owned resident, possibly null. Each row gets its GroupID, or 0 when it is null, and 0
    /// blocks item supply and reward requests in that row.
    /// </summary>
    public DwellerData myDweller;
    public GameObject missionSlotPrefab;
    public Transform missionGrid;
    private List<QuavaRix.Blueprint.DwellerMission> dwellerMissions = new List<QuavaRix.Blueprint.DwellerMission>();
    private string headAccName;
    private string bodyAccName;
    private string bodyName;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
        UpdateDataSource();
        Npc npcInfo = BlueprintStorage.Instance.Tables.Npc[dwellerRef.ID];
        // Builds a new NpcData from the blueprint only to read its appearance for the preview.
        NpcData myNpc = new NpcData(new InstanceID(IdentifierType.Npc, npcInfo.ID), npcInfo);
        transform.Find("Child/3DLook").GetComponent<DwellerLookView>().npcAppearence = myNpc.appearence;
    }

    protected override void OnEndExpand()
    {
        transform.Find("Child/3DLook").GetComponent<DwellerLookView>().ShowAppearence();
        // The preview is rendered into the shared dwellerViewRT and shown through this mask
        // texture; OnBeginShrink clears it again.
        transform.Find("Child/3DLook/Mask").GetComponent<UITexture>().mainTexture = UIManager.Instance.dwellerViewRT;
    }

    protected override void OnBeginShrink()
    {
        transform.Find("Child/3DLook").GetComponent<DwellerLookView>().HideAppearence();
        transform.Find("Child/3DLook/Mask").GetComponent<UITexture>().mainTexture = null;
    }

    private void UpdateDataSource()
    {
        // Rebuilt from scratch in the order MissionID1, MissionID2, MissionID3, skipping any ID of
        // 0.
        dwellerMissions.Clear();
        if(dwellerRef.MissionID1 != 0)
        {
            dwellerMissions.Add(BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID1]);
        }
        if (dwellerRef.MissionID2 != 0)
        {
            dwellerMissions.Add(BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID2]);
        }
        if (dwellerRef.MissionID3 != 0)
        {
            dwellerMissions.Add(BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID3]);
        }
    }

    public void RefreshView()
    {
        WidgetManager.Instance.SetDirtyStackWidgets();
        // Redraws through ForceUpdateView and then shows the preview again, as OnEndExpand does.
        ForceUpdateView();
        transform.Find("Child/3DLook").GetComponent<DwellerLookView>().ShowAppearence();
        transform.Find("Child/3DLook/Mask").GetComponent<UITexture>().mainTexture = UIManager.Instance.dwellerViewRT;
    }

    protected override void OnUpdateView()
    {
        transform.Find("Child/Grade").gameObject.SetActive(true);
        transform.Find("Child/Locked").gameObject.SetActive(false);
        // The background texture name is "Bg" plus the grade name, so grade S gives "BgS"; only
        // the matching S, A or B marker is active.
        transform.Find("Child/3DLook/BG").GetComponent<UITexture>().mainTexture = ResourceHelper.Get3DCharacterBGTexture("Bg" + dwellerRef.Grade);
        Transform grade = transform.Find("Child/Grade");
        grade.Find("S").gameObject.SetActive(dwellerRef.Grade == DwellerGradeType.S);
        grade.Find("A").gameObject.SetActive(dwellerRef.Grade == DwellerGradeType.A);
        grade.Find("B").gameObject.SetActive(dwellerRef.Grade == DwellerGradeType.B);
        ResetMissionView();
    }

    private void ResetMissionView()
    {
        // Counts the missions with saved state, since only those get a row; three listed missions
        // with two saved give rowCount 2.
        int rowCount = 0;
        for (int j = 0; j < dwellerMissions.Count; j++)
        {
            if (DataManager.Instance.GetTown().DwellerMissions.Find(obj => obj.MissionRef == dwellerMissions[j].ID) != null)
            {
                rowCount++;
            }
        }
        bool reuseRows = missionGrid.childCount == rowCount;
        if (!reuseRows)
        {
            // Rows of an earlier pass are removed first (unparented at once, as Reposition below
            // counts the children).
            NGUITools.DestroyChildren(missionGrid);
        }
        int row = 0;
        for (int i = 0; i < dwellerMissions.Count; i++)
        {
            // Existing rows are reused when their count equals the number of missions with saved
            // state; otherwise they were removed above and a new set is added.
            if(reuseRows)
            {
                QuavaRix.DwellerMission myMisstion = DataManager.Instance.GetTown().DwellerMissions.Find(obj => obj.MissionRef == dwellerMissions[i].ID);
                if (myMisstion == null)
                {
                    continue;
                }
                // row advances only for missions with saved state, so the k-th child holds the
                // k-th saved mission in list order.
                GameObject slotObj = missionGrid.GetChild(row++).gameObject;
                DwellerMissionSlot slot = slotObj.GetComponent<DwellerMissionSlot>();
                slot.SetMissionSlot(myDweller == null ? 0 : myDweller.GroupID, dwellerMissions[i], myMisstion);
            }
            else
            {
                QuavaRix.DwellerMission myMisstion = DataManager.Instance.GetTown().DwellerMissions.Find(obj => obj.MissionRef == dwellerMissions[i].ID);
                if(myMisstion == null)
                {
                    continue;
                }
                GameObject slotObj = NGUITools.AddChild(missionGrid.gameObject, missionSlotPrefab);
                DwellerMissionSlot slot = slotObj.GetComponent<DwellerMissionSlot>();
                slot.SetMissionSlot(myDweller == null ? 0 : myDweller.GroupID, dwellerMissions[i], myMisstion);
            }
            
        }
        missionGrid.GetComponent<UIGrid>().Reposition();
    }

    public void OnClickClose()
    {
        // Hide runs either way. When the "Dweller Widget" is not active, the UI also returns to
        // its basic state.
        if(WidgetManager.Instance.IsWidgetActive("Dweller Widget"))
        {
            Hide();
        }
        else
        {
            Hide();
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
    }

    /// <summary>
    /// Back navigation takes the same path as the close button.
    /// </summary>
    private void OnNavigateBack()
    {
        OnClickClose();
    }
}
