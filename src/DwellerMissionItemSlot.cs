/*
 * Shows one supply box of a mission row, either closed or open with an icon and a delivered/total
 * count, and opens the supply widget when tapped. SetItemSlot stores the box, counts and IDs that
 * onClickItem and the tooltip coroutine read later. Holding a press for half a second shows an
 * item tooltip; releasing or dragging out before then cancels it.
 */
using UnityEngine;
using System.Collections;
using QuavaRix;
using System.Collections.Generic;

public class DwellerMissionItemSlot : MonoBehaviour 
{
    private MaterialItem box;
    private short remainedCount;
    private int boxNo;
    private int dwellerGroupId;
    private int missionNo;
    private Texture texture;
    private bool isClosed;
    private bool waitForTooltip = false;

    public void SetItemSlot(UIScrollView scrollView, MaterialItem box, DwellerMissionBox myBox, int boxNo, int dwellerGroupId, int missionNo)
    {
        this.box = box;
        // Without saved box state nothing has been delivered yet, so the full box count remains.
        this.remainedCount = myBox == null ? box.Count : myBox.RemainCount;
        this.boxNo = boxNo;
        this.missionNo = missionNo;
        this.dwellerGroupId = dwellerGroupId;
        transform.Find("Frame").GetComponent<UIDragScrollView>().scrollView = scrollView;
        // A box counts as closed only when saved state exists and says Closed; a box with no saved
        // state is shown open.
        isClosed = myBox != null && myBox.BoxState == MissionBoxState.Closed ? true : false;
        if(isClosed)
        {
            transform.Find("Open").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Close").gameObject.SetActive(false);
        }
        Transform parent = isClosed ? transform.Find("Close") : transform.Find("Open");
        parent.gameObject.SetActive(true);
        if(!isClosed)
        {
            texture = ResourceHelper.GetStuffIconTextureById(box.ItemRef);
            bool isAchieved = remainedCount == 0;
            parent.Find("Icon").GetComponent<UITexture>().mainTexture = texture;
            UILabel label = parent.Find("Count").GetComponent<UILabel>();
            // The delivered count is total minus remaining: Count 5 with RemainCount 2 gives
            // "3/5". While any remain, an NGUI colour tag wraps the delivered number.
            string text = (box.Count - remainedCount) + "/" + box.Count;
            if(!isAchieved)
            {
                text = "[FC321D]" + (box.Count - remainedCount) + "[-]/" + box.Count;
            }
            label.effectColor = new Color(77f / 255f, 0f, 5f / 255f, 1);
            label.text = text;
        }
    }

    public void onClickItem()
    {
        // Closed boxes never open the supply widget. A group ID or mission number of 0 also blocks
        // it; the mission rows pass 0 when no resident is owned or the mission has no saved state.
        if(!isClosed && dwellerGroupId != 0 && missionNo != 0)
        {
            DwellerSupplyWidget widget = WidgetManager.Instance.ShowWidget("Dweller Supply Widget").GetComponent<DwellerSupplyWidget>();
            widget.box = box;
            widget.boxNo = boxNo;
            widget.itemTexture = texture;
            widget.missionNo = missionNo;
        }
    }

    public void OnPressSlot(GameObject slot)
    {
        StartCoroutine(WaitForTooltipOpen(slot.transform));
    }

    IEnumerator WaitForTooltipOpen(Transform target)
    {
        waitForTooltip = true;

        float current = Time.realtimeSinceStartup;
        // Waits 0.5 s of real time, unaffected by Time.timeScale, and checks each frame whether
        // release or drag-out has cleared the flag.
        while ((current + 0.5f) > Time.realtimeSinceStartup)
        {
            if(!waitForTooltip)
            {
                yield break;
            }
            yield return null;
        }

        // A storage tooltip that is already open is hidden before it is shown again for this box.
        if (WidgetManager.Instance.IsWidgetActive("Tooltip Storage Item"))
        {
            WidgetManager.Instance.HideWidget("Tooltip Storage Item");
        }

        TooltipStorageItem widget = WidgetManager.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem;
        widget.UpdateView(box.ItemRef, transform, StorageType.Stuff, true);
        waitForTooltip = false;
    }

    public void OnReleaseSlot(GameObject slot)
    {
        // Only cancels a pending tooltip; it does not hide one that is already shown.
        waitForTooltip = false;
    }

    public void OnDragOutSlot(GameObject slot)
    {
        WidgetManager.Instance.HideWidget("Tooltip Storage Item");
        waitForTooltip = false;
    }
}
