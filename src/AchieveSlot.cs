/*
 * Renders one achievement row in a scrolling list: icon, progress gauge, stars, title and
 * description. While the achievement is not complete, the row also shows its reward item, currency
 * rewards and a collect button. UpdateSlot pairs the player's achievement with its blueprint
 * record looked up by AchivementRef, and links the row frame to the parent scroll view so dragging
 * the row scrolls the list. OnClickGetItem sends the collect request, then isSlotLock blocks more
 * clicks until the next redraw clears it.
 */
using System;
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class AchieveSlot : MonoBehaviour {
    public UILabel timeText;

    /// <summary>
    /// Player progress for this row; Value and State drive the gauge, stars, reward view and
    /// collect button.
    /// </summary>
    QuavaRix.Achievement achievement;
    /// <summary>
    /// Blueprint record supplying target count, step, rewards and localized texts.
    /// </summary>
    QuavaRix.Blueprint.Achievement achieveRef;

    bool isSlotLock = false;

    public void UpdateSlot(QuavaRix.Achievement achieve, UIScrollView scrollView)
    {
        achievement = achieve;
        achieveRef = BlueprintStorage.Instance.Tables.Achievement[achieve.AchivementRef];

        transform.Find("Child/Frame").GetComponent<UIDragScrollView>().scrollView = scrollView;

        SetupView();
    }

    private void SetupView()
    {
        // Each redraw clears the click lock, so a row refreshed after a collect can be clicked
        // again.
        isSlotLock = false;

        transform.Find("Child/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetAchievementTexture(achieveRef.Name);
        // The bar is Value over TargetCount as floats, e.g. 3 of 4 gives 0.75 and the text "3 /
        // 4".
        transform.Find("Child/Gage").GetComponent<UIProgressBar>().value = (float)achievement.Value / (float)achieveRef.TargetCount;
        transform.Find("Child/Gage/Text").GetComponent<UILabel>().text = String.Format("{0} / {1}", achievement.Value, achieveRef.TargetCount);

        var rewards = transform.Find("Child/RewardView");

        // The reward view shows in every state except Complete, and the rest of this block runs
        // only then.
        rewards.gameObject.SetActive(!(achievement.State == AchievementState.Complete));

        if (rewards.gameObject.activeSelf)
        {
            // Grade is hidden first; only the equipment branch passes it on to
            // GUIUtil.SetEquipmentGrade, so other item kinds leave it hidden.
            rewards.Find("Item/Grade").gameObject.SetActive(false);

            // Only the first non-null reward kind is shown, checked in the order equipment,
            // furniture, artifact, stuff, ticket; when none is set, the item is hidden.
            if (achieveRef.Equipment != null)
            {
                rewards.Find("Item").gameObject.SetActive(true);
                rewards.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureById(achieveRef.Equipment.ItemRef);
                rewards.Find("Item/Count").GetComponent<UILabel>().text = achieveRef.Equipment.Count.ToString();
                GUIUtil.SetEquipmentGrade(rewards.Find("Item/Grade").GetComponent<UISprite>(), BlueprintStorage.Instance.Tables.Equipment[achieveRef.Equipment.ItemRef].Grade);
            }
            else if (achieveRef.Furniture != null)
            {
                rewards.Find("Item").gameObject.SetActive(true);
                rewards.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFurnitureIconTextureById(achieveRef.Furniture.ItemRef);
                rewards.Find("Item/Count").GetComponent<UILabel>().text = achieveRef.Furniture.Count.ToString();
            }
            else if (achieveRef.Artifact != null)
            {
                rewards.Find("Item").gameObject.SetActive(true);
                rewards.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFieldDecoIconTextureById(achieveRef.Artifact.ItemRef);
                rewards.Find("Item/Count").GetComponent<UILabel>().text = achieveRef.Artifact.Count.ToString();
            }
            else if (achieveRef.Stuff != null)
            {
                rewards.Find("Item").gameObject.SetActive(true);
                rewards.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(achieveRef.Stuff.ItemRef);
                rewards.Find("Item/Count").GetComponent<UILabel>().text = achieveRef.Stuff.Count.ToString();
            }
            else if (achieveRef.Ticket != null)
            {
                rewards.Find("Item").gameObject.SetActive(true);
                rewards.Find("Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(achieveRef.Ticket.ItemRef);
                rewards.Find("Item/Count").GetComponent<UILabel>().text = achieveRef.Ticket.Count.ToString();
            }
            else
            {
                rewards.Find("Item").gameObject.SetActive(false);
            }

            var exps = rewards.Find("Reward");
            // Each currency row is shown, and its text written, only for a positive amount.
            exps.Find("Coin").gameObject.SetActive(achieveRef.Coin > 0);
            exps.Find("Crystal").gameObject.SetActive(achieveRef.Crystal > 0);
            exps.Find("Exp").gameObject.SetActive(achieveRef.Exp > 0);
            exps.Find("Heart").gameObject.SetActive(achieveRef.Heart > 0);

            if (achieveRef.Coin > 0)
            {
                exps.Find("Coin/Text").GetComponent<UILabel>().text = achieveRef.Coin.ToNumberString();
            }
            if (achieveRef.Crystal > 0)
            {
                exps.Find("Crystal/Text").GetComponent<UILabel>().text = achieveRef.Crystal.ToNumberString();
            }
            if (achieveRef.Exp > 0)
            {
                exps.Find("Exp/Text").GetComponent<UILabel>().text = achieveRef.Exp.ToNumberString();
            }
            if (achieveRef.Heart > 0)
            {
                exps.Find("Heart/Text").GetComponent<UILabel>().text = achieveRef.Heart.ToNumberString();
            }
            
            // Repositions the table after the toggles so hidden rows leave no gaps.
            exps.GetComponent<UITable>().Reposition();

            // The collect button is enabled only while the achievement is in the Closed state.
            rewards.Find("Collect/BG").GetComponent<TButtonEnabler>().enableButton = achievement.State == AchievementState.Closed;
        }
        
        foreach (Transform t in transform.Find("Child/Stars"))
        {
            // Star children must be named by integers; a star is on when its index is below Step - 1,
            // so Step 3 lights stars 0 and 1, and all are on once complete.
            bool toggle = int.Parse(t.gameObject.name) < achieveRef.Step - 1 || achievement.State == AchievementState.Complete;
            t.GetComponent<UISprite>().spriteName = toggle ? "Achie_Star01" : "Achie_Star01Off";
        }

        // The Complete marker follows the same state check that hid the reward view.
        transform.Find("Child/Complete").gameObject.SetActive(achievement.State == AchievementState.Complete);
        
        transform.Find("Child/Title").GetComponent<UILabel>().text = achieveRef.L10N().Title;
        transform.Find("Child/Text").GetComponent<UILabel>().text = achieveRef.L10N().Desc;


    }

    /// <summary>
    /// Clicks are ignored while locked. Otherwise the button is disabled, its world position is
    /// converted to a screen point for the request, and the stuff type is chosen.
    /// </summary>
    public void OnClickGetItem()
    {
        if (isSlotLock)
            return;

        var buttonTransform = transform.Find("Child/RewardView/Collect/BG");
        buttonTransform.GetComponent<TButtonEnabler>().enableButton = false;
        var buttonPosition = GUIUtil.UIWorldToUIScreenPoint(buttonTransform.position);

        // Stays Barn unless the reward is stuff with a record in the Stuff table, in which case
        // that record's Type is used.
        StuffType stuffType = StuffType.Barn;
        
        if (achieveRef.Stuff != null)
        {
            var stuff = BlueprintStorage.Instance.Tables.Stuff[achieveRef.Stuff.ItemRef];
            if (stuff != null)
            {
                stuffType = stuff.Type;
            }
        }
        NetworkHelper.SendAchievementRewardCollect(achievement.AchivementRef, achievement.GroupRef, stuffType, buttonPosition);
        // The lock is set after sending and cleared only when SetupView runs again.
        isSlotLock = true;
    }
}
