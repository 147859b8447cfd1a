/*
 * Popup that shows a fame change by comparing the avatar's current FameRef with oldFameRef, which
 * is a public field. OnBeginExpand picks the up, stay or down title, draws the current fame's name
 * and icons, and fills reward slots from its tickets plus an optional payment bonus slot. The
 * table reposition at the end then starts the up or down sound and animation. Closing is ignored
 * while isPlayEffect is set, until FinishEffect or HideFameEffect clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class FameEffectWidget : PopupBaseType1 {

    public GameObject titleObj;
    public Transform oldFameIconObj;
    public Transform newNameLabel;
    public List <Transform> titleResults;
    public List <Transform> oldFameIcons;
    public GameObject downParticle;
    public GameObject upParticle;
    public Animation anim;
    public Transform RewardBG;

    private MyAvatarData avatarData;
    private Transform childView;

    /// <summary>
    /// Fame ref from before the change. It is compared with the avatar's current FameRef to choose
    /// the up, stay or down presentation.
    /// </summary>
    public int oldFameRef;

    /// <summary>
    /// Set on expansion and cleared by FinishEffect or HideFameEffect. OnClickClose ignores clicks
    /// while it is set.
    /// </summary>
    private bool isPlayEffect;

    public UITable rewardTable;
    private List<RewardItem> rewardList;
    /// <summary>
    /// Number of reward slots filled by UpdateRewardInfo. ShowReward uses it to size the
    /// background.
    /// </summary>
    private int curRewardCount = 0;
    protected override void Start() {
        base.Start();
        childView = this.transform.Find("Child");
        
        avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

        // Registered before any reposition, so the Reposition call at the end of UpdateRewardInfo
        // starts the animation.
        rewardTable.onReposition = OnReposition;

        SetupViewTransform(childView);
    }

    protected override void OnBeginExpand() {
        isPlayEffect = true;
        UpdateTitle();
        UpdateFameInfo();
        UpdateRewardInfo();
    }

    void OnReposition()
    {
        // Only a strictly higher FameRef counts as up. An unchanged fame plays the down sound and
        // animation.
        if(avatarData.AvatarFame.FameRef > oldFameRef)
        {
            ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Avatar-LevelUp");
            anim.Play("UIFameUp");
        }
        else 
        {
            ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Avatar-MakeOver");
            anim.Play("UIFameDown");
        }
    }

    void HideFameEffect()
    {
        isPlayEffect = false;
        Hide();

        // Skips the close-click guards, the FameChangeList clearing and the alert. It returns to
        // the basic state only when the Ranking Widget is not active.
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Ranking Widget") == false)
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
    }

    public void ShowParticle()
    {
         // Unlike OnReposition, an unchanged fame shows no particle at all.
         if(avatarData.AvatarFame.FameRef > oldFameRef)
        {
            upParticle.SetActive(true);
        }
         else if(avatarData.AvatarFame.FameRef < oldFameRef)
        {
            downParticle.SetActive(true);
        }
    }

    void UpdateTitle() {
        // titleResults[0] is the up title. Index 1 serves both stay and down, and its label text
        // is chosen below.
        if(avatarData.AvatarFame.FameRef > oldFameRef){
            titleResults[0].gameObject.SetActive(true);
        }
        else
        {
            titleResults[1].gameObject.SetActive(true);

            string tempStr = string.Empty;

            if(avatarData.AvatarFame.FameRef == oldFameRef)
            {
                tempStr = StringUtil.GetUIString("FameRanking_Effect_Stay");

            }
            else
            {
                tempStr = StringUtil.GetUIString("FameRanking_Effect_Down");
            }

            titleResults[1].Find("Label").GetComponent<UILabel>().text = tempStr;
        }
    }

    void UpdateFameInfo() {
        var fame = BlueprintStorage.Instance.Tables.Fame[avatarData.AvatarFame.FameRef];

        newNameLabel.GetComponent<UILabel>().text = fame.L10N().ExtName;

        // IconCount is stored as a string and parsed, so a non-integer value throws here. The icon
        // row's x offset is 100 for 1 icon, 50 for 2, and 0 for any other count.
        int iconCount = int.Parse(fame.IconCount);

        switch(iconCount)
        {
            case 1:
                oldFameIconObj.localPosition = new Vector3(100.0f,78.0f,0); 
                break;
            case 2:
                oldFameIconObj.localPosition = new Vector3(50.0f,78.0f,0); 
                break;
            default:
                oldFameIconObj.localPosition = new Vector3(0.0f,78.0f,0); 
                break;
        }


        
        // Shows the first iconCount icons, all with the same fame icon, and hides the rest. A
        // count above oldFameIcons.Count shows all of them.
        for(int i=0; i <  oldFameIcons.Count; i++)
        {
            if(i < iconCount)
            {
                oldFameIcons[i].GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(fame.FameIcon);
                oldFameIcons[i].gameObject.SetActive(true);
            }
            else
            {
                oldFameIcons[i].gameObject.SetActive(false);
            }
        }
    }

    void UpdateRewardInfo()
    {
        List<Transform> rewardSlots = rewardTable.GetChildList();

        var fame = BlueprintStorage.Instance.Tables.Fame[avatarData.AvatarFame.FameRef];

        rewardList = fame.RewardTicket;
        
        FamePaymentBonus paymentBonusData = null;

        // Takes the first payment bonus record whose Fame equals this fame's ID. If none matches,
        // it stays null.
        foreach(KeyValuePair<int, FamePaymentBonus> _data in BlueprintStorage.Instance.Tables.FamePaymentBonus.Records)
        {
            if(_data.Value.Fame == fame.ID)
            {
                paymentBonusData = _data.Value;
                break;
            }
        }

        // Slots fill in order: one per reward ticket, then one payment bonus slot if its Percent
        // is nonzero, and any remaining slots are hidden. For example, 2 tickets, a 10 percent
        // bonus and 4 slots give tickets in slots 0 and 1, "10%" in slot 2, slot 3 hidden, and a
        // count of 3.
        if(rewardList != null)
        {
            for(int i=0; i< rewardSlots.Count; i++)
            {
                if(rewardList.Count > i)
                {
                    RewardItem slotData = rewardList[i];
                    Ticket ticketData = BlueprintStorage.Instance.Tables.Ticket[slotData.ItemRef];

                    rewardSlots[i].name = slotData.ItemRef.ToString();

                    rewardSlots[i].GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(ticketData);
                    rewardSlots[i].Find("Label").GetComponent<UILabel>().text = slotData.Count.ToString();
                    curRewardCount++;
                }
                else if(paymentBonusData != null && paymentBonusData.Percent != 0)
                {
                    rewardSlots[i].name = "Payment";
                    rewardSlots[i].GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("BuffIcon_CrystalBuy_N");
                    rewardSlots[i].Find("Label").GetComponent<UILabel>().text = string.Format("{0}%",paymentBonusData.Percent);
                    paymentBonusData = null;
                    curRewardCount++;
                }
                else{
                    rewardSlots[i].gameObject.SetActive(false);
                }
            }
        }
        else{
            // With no reward list, the bonus slot is not shown either, and the whole reward area
            // is hidden.
            RewardBG.gameObject.SetActive(false);
            rewardTable.gameObject.SetActive(false);
        }

        rewardTable.Reposition();
    }

    #region call animation
    
    public void ShowReward()
    {
        var rewardSlots = rewardTable.GetChildList();

        if(curRewardCount == 0)
        {
            RewardBG.gameObject.SetActive(false);
        }
        else{
            // The background starts 640 wide and loses 100 for each unfilled slot. For example, 5
            // slots with 3 filled give 640 - 200 = 440 by 120.
            RewardBG.GetComponent<UISprite>().SetDimensions(640 - (100 * (rewardSlots.Count - curRewardCount)),120);
            RewardBG.gameObject.SetActive(true);
        }

        for(int i=0; i<rewardSlots.Count; i++)
        {
            // Only slots left active by UpdateRewardInfo fade in.
            if(rewardSlots[i].gameObject.activeSelf)
            {
                rewardSlots[i].GetComponent<TweenAlpha>().PlayForward();
            }
        }
    }

    public void FinishEffect() {
        isPlayEffect = false;

        // Refreshes the HUD fame icon once the effect ends, then reveals the close button.
        ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget").UpdateFameIcon();

        anim.Stop();

        childView.Find("Button").gameObject.SetActive(true);
    }
    #endregion
    #region button
    public void OnClickClose() {
        if(isPlayEffect) {
            return;
        }

        if(!IsExpanded()) {
            return;
        }

        if(ManagerBase<DataManager>.Instance.GetMyAvatar().FameChangeList != null)
        {
            ManagerBase<DataManager>.Instance.GetMyAvatar().FameChangeList.Clear();
            ManagerBase<DataManager>.Instance.GetMyAvatar().FameChangeList = null;
        }

        Hide();

        ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "FameRanking_Info_Rwd");

        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Ranking Widget") == false)
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
    }
    #endregion
    void OnNavigateBack() {
        OnClickClose();
    }
}
