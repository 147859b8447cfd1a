/*
 * Shows one mail in the mail box list and handles collecting it. UpdateData gets a MailBoxData
 * from the reusable grid. UpdateMailView then resets the cell's child widgets, adds up the rewards
 * into MultiItemCount, and picks the icon, count and button to show. Update counts down to
 * ExpireAt every frame; once the mail has run out, it removes the mail from the avatar and
 * rebuilds the MailBox Widget. A click goes through ReadMail, which either opens a detail widget
 * or checks storage and cloth bag room, plays reward effects, sends the read request and locks the
 * MailBox Widget until its next SetupView.
 */
using UnityEngine;
using System;
using QuavaRix;
using QuavaRix.Blueprint;

public class MailBoxSlot : UIReuseScrollViewCell
{
    /// <summary>
    /// Shows the time left on the mail, rewritten every frame by Update while the mail is still
    /// live.
    /// </summary>
    public UILabel timeText;
    /// <summary>
    /// This is the same object the grid holds. UpdateMailView writes MultiItemCount back into it,
    /// and MailBoxTimeOut sets its MailData to null, which stops Update and OnClickGetItem for this
    /// cell.
    /// </summary>
    public MailBoxData itemData;
    /// <summary>
    /// Names of textures under Resources Textures/Tab/ used as the background of list rewards:
    /// Silo-type stuff uses the seed texture and all other stuff uses the second one.
    /// </summary>
    private const string SeedTextureName = "Storage_Ic01Goods";
    private const string StuffTextureName = "Storage_Ic02SecGoods";
    private const string EquipName = "InShop_Ic01All";
    private const string FurnitureName = "Userinfo_IcFurniture";
    private const string ArtifactName = "Main_UserButtonMenu_04";
    /// <summary>
    /// Sprite names for Child/Icon: Ticket rewards use DwellerSpriteName, while currencies and
    /// mails with two or more rewards use EventSpriteName.
    /// </summary>
    private const string DwellerSpriteName = "BtBg_12_Npc";
    private const string EventSpriteName = "Event_Ic";
    private const string EventSpriteName2 = "Event_Ic2";

    /// <summary>
    /// The reuse grid calls this whenever it binds this cell to a data item. Cells are recycled, so
    /// UpdateMailView must clear whatever the previous mail left on them.
    /// </summary>
    public override void UpdateData(IReuseCellData cellData)
    {
        this.itemData = cellData as MailBoxData;
        UpdateMailView();
    }

    void Update()
    {
        if (itemData != null && itemData.MailData != null)
        {
            // time
            TimeSpan diff = itemData.MailData.ExpireAt - ManagerBase<NetworkManager>.Instance.Now;
            // The cast truncates, so anything under one whole second counts as expired. For
            // example, 0.7 s left gives 0 and calls MailBoxTimeOut.
            if ((int)diff.TotalSeconds > 0)
            {
                timeText.text = StringUtil.GetShortTimeSpanString(diff, false);
            }
            else // expire
            {
                MailBoxTimeOut();
            }
        }
    }

    void MailBoxTimeOut()
    {
        // The mail is deleted by its MailNo. MailData is then set to null so Update's guard stops
        // this from running again on the next frame.
        ManagerBase<DataManager>.Instance.GetMyAvatar().DelMailBox(itemData.MailData.MailNo);
        itemData.MailData = null;
        MailBoxWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MailBoxWidget>("MailBox Widget");
        // The rebuild only happens while the list is on screen. isRemain true restores the scroll
        // offset last stored by SaveYPosition, and UpdateSlots drops the expired mail because its
        // ExpireAt is no longer after Now.
        if (widget != null && ManagerBase<WidgetManager>.Instance.IsWidgetActive("MailBox Widget"))
        {
            widget.SetupView(isRemain: true);
        }        
    }

    void UpdateMailView()
    {
        // Recounted from zero on every bind. Each reward kind below adds to this count, and
        // ReadMail and OnClickGetAll read the result.
        itemData.MultiItemCount = 0;

        // Clears the icon, background, grade and count left over from the cell's previous mail.
        // Child/Text is not cleared here.
        transform.Find("Child/Texture").GetComponent<UITexture>().mainTexture = null;
        transform.Find("Child/Icon").GetComponent<UISprite>().spriteName = string.Empty;
        transform.Find("Child/Item/Grade").gameObject.SetActive(false);
        transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = null;
        transform.Find("Child/Item/Count").GetComponent<UILabel>().text = string.Empty;

        // Every block below overwrites the same widgets, so with a single reward the last present
        // kind in this order is what shows. Each currency adds exactly one to the count.
        if (itemData.MailData.Coin > 0)
        {
            itemData.MultiItemCount++;
            transform.Find("Child/Icon").GetComponent<UISprite>().spriteName = EventSpriteName;
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Coin");
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Coin.ToNumberString();
        }
        if (itemData.MailData.Crystal > 0)
        {
            itemData.MultiItemCount++;
            transform.Find("Child/Icon").GetComponent<UISprite>().spriteName = EventSpriteName;
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Crystal");
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Crystal.ToNumberString();
        }
        if (itemData.MailData.Heart > 0)
        {
            itemData.MultiItemCount++;
            transform.Find("Child/Icon").GetComponent<UISprite>().spriteName = EventSpriteName;
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Heart");
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Heart.ToNumberString();
        }
        if (itemData.MailData.Stuff != null)
        {
            // List kinds add their number of entries, not the amounts inside them. A Stuff list
            // holding one entry of Count 5 adds 1, and the label shows 5.
            itemData.MultiItemCount += itemData.MailData.Stuff.Count;
            // Only the first entry is looked up and displayed. Its StuffType picks the seed or the
            // stuff background.
            var stuffData = BlueprintStorage.Instance.Tables.Stuff[itemData.MailData.Stuff[0].ItemRef];
            string textureName = stuffData.Type == StuffType.Silo ? SeedTextureName : StuffTextureName;
            transform.Find("Child/Texture").GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/Tab/" + textureName);
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuffData.Name);
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Stuff[0].Count.ToString();
        }
        if (itemData.MailData.Equipment != null)
        {
            itemData.MultiItemCount += itemData.MailData.Equipment.Count;
            transform.Find("Child/Texture").GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/Tab/" + EquipName);
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureById(itemData.MailData.Equipment[0].ItemRef);
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Equipment[0].Count.ToString();
            var equipment = BlueprintStorage.Instance.Tables.Equipment[itemData.MailData.Equipment[0].ItemRef];
            // The grade sprite is set from the equipment table's Grade of the first entry.
            GUIUtil.SetEquipmentGrade(transform.Find("Child/Item/Grade").GetComponent<UISprite>(), equipment.Grade);
        }
        if (itemData.MailData.Furniture != null)
        {
            itemData.MultiItemCount += itemData.MailData.Furniture.Count;
            transform.Find("Child/Texture").GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/Tab/" + FurnitureName);
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFurnitureIconTextureById(itemData.MailData.Furniture[0].ItemRef);
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Furniture[0].Count.ToString();
        }
        if (itemData.MailData.Artifact != null)
        {
            itemData.MultiItemCount += itemData.MailData.Artifact.Count;
            transform.Find("Child/Texture").GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/Tab/" + ArtifactName);
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFieldDecoIconTextureById(itemData.MailData.Artifact[0].ItemRef);
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Artifact[0].Count.ToString();
        }
        if (itemData.MailData.Specialty != null)
        {
            itemData.MultiItemCount += itemData.MailData.Specialty.Count;
            // Specialty rewards reuse the artifact background texture.
            transform.Find("Child/Texture").GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/Tab/" + ArtifactName);
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetSpecialtyTextureById(itemData.MailData.Specialty[0].ItemRef);
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Specialty[0].Count.ToString();
        }
        if (itemData.MailData.Ticket != null)
        {
            itemData.MultiItemCount += itemData.MailData.Ticket.Count;
            // Ticket rewards set the Icon sprite rather than a background texture.
            transform.Find("Child/Icon").GetComponent<UISprite>().spriteName = DwellerSpriteName;
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(itemData.MailData.Ticket[0].ItemRef);
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = itemData.MailData.Ticket[0].Count.ToString();
        }

        // For example, Coin 100 plus Crystal 5 gives a count of 2. The single-reward visuals are
        // then replaced by the generic multi icon, and the count text is emptied.
        if (itemData.MultiItemCount >= 2)
        {
            transform.Find("Child/Icon").GetComponent<UISprite>().spriteName = EventSpriteName;
            transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("MultiMailBox");
            transform.Find("Child/Item/Count").GetComponent<UILabel>().text = string.Empty;
        }

        // View opens a detail widget and Collect claims the mail directly. This mirrors the first
        // two branches of ReadMail: two or more rewards, or a MailRef 0 mail with a message.
        if (itemData.MultiItemCount >= 2 || (itemData.MailData.MailRef == 0 && !string.IsNullOrEmpty(itemData.MailData.Message)))
        {
            transform.Find("Child/View").gameObject.SetActive(true);
            transform.Find("Child/Collect").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Child/View").gameObject.SetActive(false);
            transform.Find("Child/Collect").gameObject.SetActive(true);
        }

        // MailRef 0 marks a mail carrying its own Title and Message. It gets IconE instead of
        // Icon.
        transform.Find("Child/Icon").gameObject.SetActive(itemData.MailData.MailRef != 0);
        transform.Find("Child/IconE").gameObject.SetActive(itemData.MailData.MailRef == 0);

        if (itemData.MailData.MailRef == 0)
        {
            transform.Find("Child/Text").GetComponent<UILabel>().text = itemData.MailData.Title;
        }
        else
        {
            // Other mails take a localized title from the Mail blueprint table.
            var mail = BlueprintStorage.Instance.Tables.Mail[itemData.MailData.MailRef];
            // When the lookup gives null, the label keeps the title of whichever mail this cell
            // showed before.
            if (mail != null)
            {
                transform.Find("Child/Text").GetComponent<UILabel>().text = mail.L10N().Title;
            }
        }
    }

    public void OnClickGetItem()
    {
        // MailData is null once MailBoxTimeOut has run, so clicks on an expired cell do nothing.
        if (itemData != null && itemData.MailData != null)
        {
            ReadMail();
        }
    }

    public void ReadMail()
    {
        // A MailRef 0 mail with a message opens the message widget and returns before the request
        // lock is checked.
        if (itemData.MailData.MailRef == 0 && !string.IsNullOrEmpty(itemData.MailData.Message))
        {
            MailBoxMessageWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("MailBox Message Widget") as MailBoxMessageWidget;
            widget.SetMailData(itemData.MailData);
            return;
        }

        // Two or more rewards open the multi widget instead of collecting here. This also skips
        // the lock check.
        if (itemData.MultiItemCount >= 2)
        {            
            MailBoxMultiWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("MailBox Multi Widget") as MailBoxMultiWidget;
            widget.SetMailData(itemData.MailData);
            return;
        }

        MailBoxWidget mailWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MailBoxWidget>("MailBox Widget");
        // The lock is set at the end of this method or by OnClickGetAll, and is cleared in
        // SetupView. It stops a second request being sent before the view is rebuilt.
        if (mailWidget != null && mailWidget.isRequestLock)
        {
            return;
        }

        // Only the first stuff entry's Count is checked. Silo stuff is checked against SeedStorage
        // and other stuff against StuffStorage, and a failure alerts and sends nothing.
        if (itemData.MailData.Stuff != null)
        {
            var stuffData = BlueprintStorage.Instance.Tables.Stuff[itemData.MailData.Stuff[0].ItemRef];
            if (stuffData.Type == StuffType.Silo)
            {
                if (!ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.CanInsertToStorage(itemData.MailData.Stuff[0].Count))
                {
                    ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_StorageFull");
                    return;
                }
            }
            else
            {
                if (!ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.CanInsertToStorage(itemData.MailData.Stuff[0].Count))
                {
                    ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_StorageFull");
                    return;
                }
            }
        }
        if (itemData.MailData.Equipment != null)
        {
            // Running totals per socket, so each check includes earlier entries of the same
            // socket. For example, Body entries of 2 and 3 are checked with 2 and then 5. Other
            // sockets are not checked.
            int nBodyAddCount = 0;
            int nHeadAddCount = 0;
            int nBodyAccAddCount = 0;
            for (int i = 0; i < itemData.MailData.Equipment.Count; i++)
            {
                var equipData = BlueprintStorage.Instance.Tables.Equipment[itemData.MailData.Equipment[i].ItemRef];
                switch (equipData.Socket)
                {
                    case Socket.Body:
                        nBodyAddCount += itemData.MailData.Equipment[i].Count;
                        if (ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag((int)itemData.MailData.Equipment[i].ItemRef, nBodyAddCount) == false)
                        {
                            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
                            return;
                        }
                        break;
                    case Socket.HeadAcc:
                        nHeadAddCount += itemData.MailData.Equipment[i].Count;
                        if (ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag((int)itemData.MailData.Equipment[i].ItemRef, nHeadAddCount) == false)
                        {
                            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
                            return;
                        }
                        break;
                    case Socket.BodyAcc:
                        nBodyAccAddCount += itemData.MailData.Equipment[i].Count;
                        if (ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag((int)itemData.MailData.Equipment[i].ItemRef, nBodyAccAddCount) == false)
                        {
                            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
                            return;
                        }
                        break;
                }
            }
        }

        // Reward effects start from the Collect button. For list kinds, only the first entry's
        // effect is played.
        if (itemData.MailData.Coin > 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectCoin(transform.Find("Child/Collect"), itemData.MailData.Coin);
        }
        if (itemData.MailData.Crystal > 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectCrystal(transform.Find("Child/Collect"), itemData.MailData.Crystal);
        }
        if (itemData.MailData.Heart > 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectHeart(transform.Find("Child/Collect"), itemData.MailData.Heart);
        }
        if (itemData.MailData.Stuff != null)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectStuff(transform.Find("Child/Collect"), itemData.MailData.Stuff[0], (long)0);
        }
        if (itemData.MailData.Equipment != null)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectEquip(transform.Find("Child/Collect"), itemData.MailData.Equipment[0], (long)0);
        }
        if (itemData.MailData.Furniture != null)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectFurniture(transform.Find("Child/Collect"), itemData.MailData.Furniture[0], (long)0);
        }
        if (itemData.MailData.Artifact != null)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectArtifact(transform.Find("Child/Collect"), itemData.MailData.Artifact[0], (long)0);
        }
        if (itemData.MailData.Specialty != null)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectSpecialty(transform.Find("Child/Collect"), itemData.MailData.Specialty[0], (long)0);
        }
        if (itemData.MailData.Ticket != null)
        {
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectTicket(transform.Find("Child/Collect"), itemData.MailData.Ticket[0], (long)0);
        }

        // Sent only after every room check above has passed.
        NetworkHelper.SendMailRead(itemData.MailData.MailNo);

        if (mailWidget != null)
        {
            // The scroll offset is saved so a later SetupView(isRemain: true) can restore it. The
            // lock then blocks further collection until SetupView clears it.
            mailWidget.SaveYPosition();
            mailWidget.isRequestLock = true;
        }
    }
}

/// <summary>
/// Grid data item for one mail, shared between MailBoxWidget, which creates it, and MailBoxSlot,
/// which displays it.
/// </summary>
public class MailBoxData : IReuseCellData
{
    //--------------------------------------------------------------------------------
    // Constructor
    //--------------------------------------------------------------------------------
    public MailBoxData(int index, long mailId, QuavaRix.Mail mailData)
    {
        // Index is the position among the unexpired mails added by UpdateSlots. MailId receives
        // the mail's MailNo.
        this.Index = index;
        this.MailId = mailId;
        this.MailData = mailData;
        this.MultiItemCount = 0;
    }

    //--------------------------------------------------------------------------------
    // Property
    //--------------------------------------------------------------------------------
    public int Index { get; set; }

    public long MailId { get; set; }

    public QuavaRix.Mail MailData { get; set; }

    /// <summary>
    /// Stays 0 until a slot's UpdateMailView has run for this item. OnClickGetAll only collects
    /// items where it is exactly 1.
    /// </summary>
    public int MultiItemCount { get; set; }
}
