/*
 * Fills one mission row: the On or Off panel by mission state, the reward equipment icon, and up
 * to six supply box children that use DwellerMissionItemSlot. Through SetItem, SetMissionSlot
 * checks whether every defined box is closed. Only then, and only for an Open mission, does it
 * show the reward button. onClickItem sends the close request and blocks repeated taps until the
 * network callback runs.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class DwellerMissionSlot : MonoBehaviour 
{
    public GameObject missionItemPrefab;
    private int dwellerGroupId;
    private QuavaRix.DwellerMission myMission;
    private bool canReceiveItem;
    private UIScrollView scrollView;
    /// <summary>
    /// Set while a close request is in flight; cleared by the request callback or by the next
    /// SetMissionSlot.
    /// </summary>
    private bool isRequestLock = false;

    public void SetMissionSlot(int dwellerGroupId, QuavaRix.Blueprint.DwellerMission mission, QuavaRix.DwellerMission myMission)
    {
        isRequestLock = false;
        this.dwellerGroupId = dwellerGroupId;
        this.myMission = myMission;
        Transform on = transform.Find("On");
        Transform off = transform.Find("Off");
        // A mission without saved state is treated as closed and shown on the Off panel.
        bool isClosed = myMission == null || myMission.State == MissionState.Closed;
        if (isClosed)
        {
            on.gameObject.SetActive(false);
            off.gameObject.SetActive(true);
        }
        else
        {
            off.gameObject.SetActive(false);
            on.gameObject.SetActive(true);
        }
        Transform grid = transform.Find("Slots/Grid");
        Transform resetLabel = transform.Find("Off/ResetBtn");
        grid.gameObject.SetActive(true);
        resetLabel.gameObject.SetActive(false);

        // An EquipmentReward of 0 means no reward, and the reward object of the visible panel is
        // hidden instead.
        if (mission.EquipmentReward != 0)
        {
            Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[mission.EquipmentReward];
            if (isClosed)
            {
                off.Find("Reward").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureByName(equipment.BundleNumber, equipment.Name);
                GUIUtil.SetEquipmentGrade(off.Find("Reward/Grade").GetComponent<UISprite>(), equipment.Grade);
            }
            else
            {
                on.Find("Reward").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureByName(equipment.BundleNumber, equipment.Name);
                GUIUtil.SetEquipmentGrade(on.Find("Reward/Grade").GetComponent<UISprite>(), equipment.Grade);
            }
        }
        else
        {
            if(isClosed)
            {
                off.Find("Reward").gameObject.SetActive(false);
            }
            else
            {
                on.Find("Reward").gameObject.SetActive(false);
            }
        }

        bool isAchieved = true;
        scrollView = transform.Find("Slots").GetComponent<UIScrollView>();
        // Each call returns true for an undefined or closed box, so isAchieved stays true only
        // when every defined box from Box1 to Box6 is closed.
        isAchieved &= SetItem(1, grid, mission.Box1);
        isAchieved &= SetItem(2, grid, mission.Box2);
        isAchieved &= SetItem(3, grid, mission.Box3);
        isAchieved &= SetItem(4, grid, mission.Box4);
        isAchieved &= SetItem(5, grid, mission.Box5);
        isAchieved &= SetItem(6, grid, mission.Box6);

        grid.GetComponent<UIGrid>().Reposition();

        // The reward button shows only for a saved mission that is still Open and whose boxes are
        // all closed.
        canReceiveItem = myMission != null && myMission.State == MissionState.Open && isAchieved;
        on.Find("Reward/Button").gameObject.SetActive(canReceiveItem);
    }

    /// <summary>
    /// Box number index maps to grid child index - 1, so Box3 maps to child 2. A null box destroys
    /// that child, but Destroy is deferred to the end of the frame, so later calls in the same pass
    /// still find the children at their old positions.
    /// </summary>
    private bool SetItem(int index, Transform grid, MaterialItem box)
    {
        if(box == null)
        {
            if (grid.childCount > index - 1)
            {
                Destroy(grid.GetChild(index - 1).gameObject);
            }
            return true;
        }

        DwellerMissionBox myBox = null;

        if (myMission != null)
        {
            // Saved box state is matched by BoxNo, so it is null when the saved mission has no
            // entry for this box.
            myBox = myMission.MissionBoxList.Find(obj => obj.BoxNo == index);
        }
        GameObject obj2;
        if (grid.childCount > index - 1)
        {
            obj2 = grid.GetChild(index - 1).gameObject;
        }
        else
        {
            obj2 = NGUITools.AddChild(grid.gameObject, missionItemPrefab);
        }
        // The child is renamed to its box number. A mission without saved state passes mission
        // number 0, which disables taps on the item.
        obj2.name = index.ToString() ;
        DwellerMissionItemSlot slot = obj2.GetComponent<DwellerMissionItemSlot>();
        slot.SetItemSlot(scrollView, box, myBox, index, dwellerGroupId, myMission == null ? 0 : myMission.MissionNo);

        return myBox != null && myBox.BoxState == MissionBoxState.Closed;
    }

    public void onClickItem()
    {
        if(isRequestLock)
        {
            return;
        }
        if(canReceiveItem && dwellerGroupId != 0)
        {
            isRequestLock = true;
            DwellerData dwellerData = DataManager.Instance.GetTown().Dwellers.Find(obj => obj.GroupID == dwellerGroupId);
            // Finds the owned resident by group, then sends its blueprint ID with the mission
            // number; the callback allows taps again.
            NetworkHelper.SendDwellerMissionClose(dwellerData.DwellerRef.ID, myMission.MissionNo, () =>
            {
                isRequestLock = false;
            });
        }
        
    }

    public void onShowToolTip()
    {
        TooltipMessage widget = WidgetManager.Instance.ShowWidget("Tooltip Message") as TooltipMessage;
        widget.UpdateViewByText(StringUtil.GetUIString("Dweller_Tooltip_Mission_Desc"), transform, 2);
    }
}
