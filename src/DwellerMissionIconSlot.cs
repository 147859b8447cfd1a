/*
 * Draws one resident's portrait card in a scrolling list and handles taps on it. UpdateView finds
 * the player's owned resident of the same group in the town data and compares grades to pick the
 * on or off background and face material. It shows the Complete object while any of that
 * resident's missions is still Open, and fills the reward grid from the resident's three mission
 * IDs. UpdateView stores dwellerRef and myDweller for OnClickIcon and OnPressItem, so it must run
 * before either of them.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;
using System.Collections.Generic;

public class DwellerMissionIconSlot : MonoBehaviour
{
    private const string bgS = "ActionIcon_NBg2OnS";
    private const string bgA = "ActionIcon_NBg2OnA";
    private const string bgB = "ActionIcon_NBg2OnB";
    /// <summary>
    /// Grade sprite names are built by appending the grade enum name, so grade S gives
    /// "Npc_GradeS"; the portrait and every reward slot use the same name.
    /// </summary>
    private const string gradePreFix = "Npc_Grade";
    private const string bgNone = "ActionIcon_NBg2Off";

    /// <summary>
    /// Owned resident whose blueprint shares the group of dwellerRef, or null when the town has
    /// none.
    /// </summary>
    private DwellerData myDweller;
    private QuavaRix.Blueprint.Dweller dwellerRef;

    public void UpdateView(UIScrollView scrollView, QuavaRix.Blueprint.Dweller dwellerRef)
    {
        this.dwellerRef = dwellerRef;
        TownData town = DataManager.Instance.GetTown();
        // Matches on GroupID, not ID, so an owned resident of any grade in the same group is
        // found; Find returns null when nothing matches.
        myDweller = town.Dwellers.Find(obj => obj.DwellerRef.GroupID == dwellerRef.GroupID);
        // With no owned resident in the group, every grade shows the off background; OnClickIcon
        // then opens the detail widget.
        transform.Find("Frame").GetComponent<UIDragScrollView>().scrollView = scrollView;
        transform.Find("Face").GetComponent<UITexture>().mainTexture = ResourceHelper.GetNpcIconTexture(BlueprintStorage.Instance.Tables.Npc[dwellerRef.ID].Name + "_" + dwellerRef.Grade);
        // The int casts compare enum order, so the card is on when the owned grade value is at
        // least the card's, for example when both are equal. Apart from the S/A/B restriction,
        // OnClickIcon uses the inverse test, so an on card opens the mission widget and an off
        // card opens the detail widget.
        if (dwellerRef.Grade == DwellerGradeType.S && myDweller != null && (int)dwellerRef.Grade <= (int)myDweller.DwellerRef.Grade)
        {
            transform.Find("Face/BG").GetComponent<UISprite>().spriteName = bgS;
            transform.Find("Face").GetComponent<UITexture>().material = Resources.Load<Material>("Materials/DwellerFaceOn");
        }
        else if (dwellerRef.Grade == DwellerGradeType.A && myDweller != null && (int)dwellerRef.Grade <= (int)myDweller.DwellerRef.Grade)
        {
            transform.Find("Face/BG").GetComponent<UISprite>().spriteName = bgA;
            transform.Find("Face").GetComponent<UITexture>().material = Resources.Load<Material>("Materials/DwellerFaceOn");
        }
        else if (dwellerRef.Grade == DwellerGradeType.B && myDweller != null && (int)dwellerRef.Grade <= (int)myDweller.DwellerRef.Grade)
        {
            transform.Find("Face/BG").GetComponent<UISprite>().spriteName = bgB;
            transform.Find("Face").GetComponent<UITexture>().material = Resources.Load<Material>("Materials/DwellerFaceOn");
        }
        else
        {
            transform.Find("Face/BG").GetComponent<UISprite>().spriteName = bgNone;
            transform.Find("Face").GetComponent<UITexture>().material = Resources.Load<Material>("Materials/DwellerFaceOff");
        }
        // Keeps the town's missions whose DwellerRef equals this blueprint's ID, not its group; a
        // null mission list leaves the list empty.
        List<QuavaRix.DwellerMission> myMissions = new List<QuavaRix.DwellerMission>();
        if (town.DwellerMissions != null)
        {
            foreach (var item in town.DwellerMissions)
            {
                if (item.DwellerRef == dwellerRef.ID)
                {
                    myMissions.Add(item);
                }
            }
        }
        // Starts true, so a resident with no saved missions counts as completed and the Complete
        // object stays hidden.
        bool isCompleted = true;
        for (int i = 0; i < myMissions.Count; i++)
        {
            // Any mission still Open shows the badge; the badge is hidden when none of them is
            // Open.
            if (myMissions[i].State == MissionState.Open)
            {
                isCompleted = false;
                break;
            }
        }
        transform.Find("Complete").gameObject.SetActive(!isCompleted);
        transform.Find("Face/Grade").GetComponent<UISprite>().spriteName = gradePreFix + dwellerRef.Grade;
        Transform grid = transform.Find("Grid");
        // Grid children map by position: child 0 to MissionID1, child 1 to MissionID2, and every
        // later child to MissionID3.
        for (int i = 0; i < grid.childCount; i++)
        {
            Transform slot = grid.GetChild(i);
            QuavaRix.Blueprint.DwellerMission mission = null;
            if (i == 0)
            {
                mission = BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID1];
            }
            else if (i == 1)
            {
                mission = BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID2];
            }
            else
            {
                mission = BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID3];
            }
            // A missing table entry hides that reward slot and skips its icon and grade.
            if (mission == null)
            {
                slot.gameObject.SetActive(false);
                continue;
            }
            slot.Find("Icon").GetComponent<UITexture>().mainTexture = mission == null ? null : ResourceHelper.GetEquipmentIconTextureById(mission.EquipmentReward);
            slot.Find("Grade").GetComponent<UISprite>().spriteName = gradePreFix + dwellerRef.Grade;
        }
    }

    public void OnClickIcon()
    {
        // Off cards open the detail widget. This covers no owned resident, or a card grade value
        // above the owned one, and myDwellerData may be null.
        if (myDweller == null || dwellerRef.Grade > myDweller.DwellerRef.Grade)
        {
            DwellerDetailWidget widget = WidgetManager.Instance.ShowWidget("Dweller Detail Widget") as DwellerDetailWidget;
            widget.myDwellerData = myDweller;
            widget.dwellerRef = dwellerRef;
            return;
        }
        // The tap is ignored while the mission widget is already open, so it is not shown twice.
        if (WidgetManager.Instance.IsWidgetActive("Dweller Mission Widget"))
        {
            return;
        }
        DwellerMissionWidget mWidget = WidgetManager.Instance.ShowWidget("Dweller Mission Widget") as DwellerMissionWidget;
        // DwellerMissionWidget reads dwellerRef in its Start and hands myDweller's GroupID to each
        // mission row.
        mWidget.dwellerRef = dwellerRef;
        mWidget.myDweller = myDweller;
    }

    public void OnPressItem(GameObject slot)
    {
        // The pressed object's name must be a number string, or int.Parse throws. Names 1 to 3
        // pick MissionID1 to MissionID3; any other number leaves ItemRef at 0 but still opens the
        // tooltip.
        int missionNo = int.Parse(slot.name);
        int ItemRef = 0;
        if (missionNo == 1)
        {
            ItemRef = BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID1].EquipmentReward;
        }
        else if (missionNo == 2)
        {
            ItemRef = BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID2].EquipmentReward;
        }
        else if (missionNo == 3)
        {
            ItemRef = BlueprintStorage.Instance.Tables.DwellerMission[dwellerRef.MissionID3].EquipmentReward;
        }
        TooltipStorageItem widget = WidgetManager.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem;
        widget.UpdateView(ItemRef, slot.transform, StorageType.Equipment, true);
    }

    public void OnRelease()
    {
        WidgetManager.Instance.HideWidget("Tooltip Storage Item");
    }
}
