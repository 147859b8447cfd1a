/*
 * Shows a tooltip for the FactoryRecipeSlot in selectedSlot and keeps it placed above that slot.
 * ResetLayout, run on each view update, fills in the name. For a locked slot it shows only the
 * required level. For an unlocked slot it shows the process time and up to three material rows
 * with held/needed counts, sizes the frame by whether the recipe has any material at all, and
 * places the tooltip. Each update then re-places it over the slot until UpdateTooltipPos takes
 * over during a drag. GetAboveSlotLocalPosition does all placement and relies on the Frame sprite
 * that ResetLayout stores.
 */
using UnityEngine;
using System;
using QuavaRix;
using QuavaRix.Blueprint;

public class FactoryTooltipWidget : PopupBaseTooltip
{
    public FactoryRecipeSlot selectedSlot;

    private UISprite toolTipSprite;
    private Transform childView;

    /// <summary>
    /// Padding is the gap between the slot and the tooltip. The other values are frame heights and
    /// the y positions of Name and Time, for recipes without and with materials.
    /// </summary>
    const float padding = 70f;
    const int smallFrameY = 150;
    const float smallNameY = 30f;
    const float smallTimeY = -10f;
    const int bigFrameY = 318;
    const float bigNameY = 120f;
    const float bigTimeY = 90f;

    protected override void Start()
    {
        base.Start();
        childView = transform.Find("Child");

        SetupViewTransform(childView);
    }

    /// <summary>
    /// Set only by UpdateTooltipPos and never cleared in this class. Once it is set,
    /// UpdateWidgetState stops following the slot.
    /// </summary>
    bool isDragging = false;

    protected override void OnUpdateView()
    {
        ResetLayout();
    }

    /// <summary>
    /// selectedSlot itself must already be set, since only its recipe is checked for null. The
    /// locked branch returns before placement, so UpdateWidgetState positions that view.
    /// </summary>
    void ResetLayout()
    {
        if (selectedSlot.recipe == null)
            return;

        toolTipSprite = childView.Find("Frame").GetComponent<UISprite>();

        var stuffStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;
        var seedStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage;

        var stuffInfo = BlueprintStorage.Instance.Tables.Stuff[selectedSlot.recipe.ID];
        if (stuffInfo == null)
            return;

        var factoryRecipeInfo = BlueprintStorage.Instance.Tables.FactoryRecipe[selectedSlot.recipe.ID];

        childView.Find("Name").GetComponent<UILabel>().text = stuffInfo.L10N().ExtName;

        var needs = childView.Find("Needs");
        var time = childView.Find("Time");
        var level = childView.Find("Lock");

        if (selectedSlot.lockView.activeSelf)
        {
            time.gameObject.SetActive(false);
            needs.gameObject.SetActive(false);

            level.gameObject.SetActive(true);
            level.Find("Label").GetComponent<UILabel>().text = StringUtil.GetLevel(factoryRecipeInfo.LevLimit);
            return;
        }
        else
        {
            time.gameObject.SetActive(true);
            needs.gameObject.SetActive(true);

            level.gameObject.SetActive(false);

            // ProcessTime is read as a number of seconds.
            var processTime = TimeSpan.FromSeconds(selectedSlot.recipe.ProcessTime);
            time.GetComponent<UILabel>().text = StringUtil.GetShortTimeSpanString(processTime, false);

            var child_01 = needs.Find("01");
            var child_02 = needs.Find("02");
            var child_03 = needs.Find("03");
            var child_04 = needs.Find("04");

            child_01.gameObject.SetActive(selectedSlot.recipe.Material1 != null);
            if (child_01.gameObject.activeSelf)
            {
                var material1 = BlueprintStorage.Instance.Tables.Stuff[selectedSlot.recipe.Material1.ItemRef];
                child_01.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(material1.ID);
                var stuffCount = stuffStorage.FindItemByRefID(selectedSlot.recipe.Material1.ItemRef);
                if (stuffCount == 0)
                    stuffCount = seedStorage.FindItemByRefID(selectedSlot.recipe.Material1.ItemRef);

                var needCount = selectedSlot.recipe.Material1.Count;
                child_01.Find("Name").GetComponent<UILabel>().text = material1.L10N().ExtName;
                // A short count gets an NGUI colour tag on the held part. For example, 2 held and
                // 5 needed gives "[FC321D]2[-]/5".
                var countText = stuffCount.ToString() + "/" + needCount.ToString();
                if (stuffCount < needCount)
                    countText = "[FC321D]" + stuffCount.ToString() + "[-]/" + needCount.ToString();
                child_01.Find("Count").GetComponent<UILabel>().effectColor = new Color(77f / 255f, 0, 5f / 255f, 1f);
                child_01.Find("Count").GetComponent<UILabel>().text = countText;
            }

            child_02.gameObject.SetActive(selectedSlot.recipe.Material2 != null);
            if (child_02.gameObject.activeSelf)
            {
                var material1 = BlueprintStorage.Instance.Tables.Stuff[selectedSlot.recipe.Material2.ItemRef];
                child_02.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(material1.ID);
                var stuffCount = stuffStorage.FindItemByRefID(selectedSlot.recipe.Material2.ItemRef);
                if (stuffCount == 0)
                    stuffCount = seedStorage.FindItemByRefID(selectedSlot.recipe.Material2.ItemRef);

                var needCount = selectedSlot.recipe.Material2.Count;
                child_02.Find("Name").GetComponent<UILabel>().text = material1.L10N().ExtName;

                var countText = stuffCount.ToString() + "/" + needCount.ToString();
                if (stuffCount < needCount)
                    countText = "[FC321D]" + stuffCount.ToString() + "[-]/" + needCount.ToString();
                child_02.Find("Count").GetComponent<UILabel>().effectColor = new Color(77f / 255f, 0, 5f / 255f, 1f);
                child_02.Find("Count").GetComponent<UILabel>().text = countText;
            }

            child_03.gameObject.SetActive(selectedSlot.recipe.Material3 != null);
            if (child_03.gameObject.activeSelf)
            {
                var material1 = BlueprintStorage.Instance.Tables.Stuff[selectedSlot.recipe.Material3.ItemRef];
                child_03.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(material1.ID);
                var stuffCount = stuffStorage.FindItemByRefID(selectedSlot.recipe.Material3.ItemRef);
                if (stuffCount == 0)
                    stuffCount = seedStorage.FindItemByRefID(selectedSlot.recipe.Material3.ItemRef);

                var needCount = selectedSlot.recipe.Material3.Count;
                child_03.Find("Name").GetComponent<UILabel>().text = material1.L10N().ExtName;
                var countText = stuffCount.ToString() + "/" + needCount.ToString();
                if (stuffCount < needCount)
                    countText = "[FC321D]" + stuffCount.ToString() + "[-]/" + needCount.ToString();
                child_03.Find("Count").GetComponent<UILabel>().effectColor = new Color(77f / 255f, 0, 5f / 255f, 1f);
                child_03.Find("Count").GetComponent<UILabel>().text = countText;
            }

            // Row 04 is always hidden.
            child_04.gameObject.SetActive(false);
            // With no materials, only the name and time remain, so the frame uses the short
            // height. Otherwise it uses the tall height.
            if (selectedSlot.recipe.Material1 == null &&
                selectedSlot.recipe.Material2 == null &&
                selectedSlot.recipe.Material3 == null)
            {
                toolTipSprite.height = smallFrameY;
                childView.Find("Name").localPosition = new Vector3(0f, smallNameY, 0f);
                time.localPosition = new Vector3(0f, smallTimeY, 0f);
            }
            else
            {
                toolTipSprite.height = bigFrameY;
                childView.Find("Name").localPosition = new Vector3(0f, bigNameY, 0f);
                time.localPosition = new Vector3(0f, bigTimeY, 0f);
            }
        }

        var slotScreenPos = GUIUtil.UIWorldToUIScreenPoint(selectedSlot.transform.position);
        childView.localPosition = GetAboveSlotLocalPosition(slotScreenPos);
    }

    /// <summary>
    /// Moves the tooltip above the slot on every state update while no drag has begun. The move is
    /// skipped when the tooltip is hidden.
    /// </summary>
    protected override void UpdateWidgetState()
    {
        base.UpdateWidgetState();

        if (!isDragging && selectedSlot != null)
        {
            if (!childView.gameObject.activeInHierarchy)
                return;

            var targetScreen = GUIUtil.UIWorldToUIScreenPoint(selectedSlot.transform.position);
            childView.localPosition = GetAboveSlotLocalPosition(targetScreen);
        }
    }

    /// <summary>
    /// The target's localPosition is passed as is, without the screen conversion that the slot path
    /// uses.
    /// </summary>
    public void UpdateTooltipPos(Transform target)
    {
        if (!childView.gameObject.activeInHierarchy)
            return;

        childView.localPosition = GetAboveSlotLocalPosition(target.localPosition);
        isDragging = true;
    }

    /// <summary>
    /// The tooltip is raised by half the frame height plus padding. With the tall frame that is
    /// 318/2 + 70 = 229, so a target at y 100 gives y 329. tooltipRect.y equals tooltipPos.y, so
    /// the first test means the point is above the safe area. The tooltip then moves sideways by
    /// half the width plus padding: to the right when its left edge is past xMin, otherwise to the
    /// left. Only y is clamped in that case. A point outside the area in any other way has both
    /// axes clamped.
    /// </summary>
    Vector3 GetAboveSlotLocalPosition(Vector3 target)
    {
        var tooltipPos = target + new Vector3(0, toolTipSprite.height / 2f + padding, 0);
        Rect tooltipRect = new Rect(tooltipPos.x - toolTipSprite.width / 2f, tooltipPos.y,
              toolTipSprite.width, toolTipSprite.height);

        var safeRect = ManagerBase<WidgetManager>.Instance.GetSafeRect(tooltipRect);

        if (!safeRect.Contains(tooltipPos))
        {
            if (tooltipRect.y > safeRect.yMax)
            {
                if (tooltipRect.x < safeRect.xMin)
                {
                    tooltipPos.x = tooltipPos.x + toolTipSprite.width / 2f + padding;
                    tooltipPos.y = Mathf.Clamp(tooltipPos.y, safeRect.yMin, safeRect.yMax);
                }
                else
                {
                    tooltipPos.x = tooltipPos.x - toolTipSprite.width / 2f - padding;
                    tooltipPos.y = Mathf.Clamp(tooltipPos.y, safeRect.yMin, safeRect.yMax);
                }
            }
            else
            {
                tooltipPos.x = Mathf.Clamp(tooltipPos.x, safeRect.xMin, safeRect.xMax);
                tooltipPos.y = Mathf.Clamp(tooltipPos.y, safeRect.yMin, safeRect.yMax);
            }
        }

        return tooltipPos;
    }
}
