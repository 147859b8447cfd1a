/*
 * A popup that lists the avatar's unexpired mails in a reusable grid and collects single-reward
 * mails in bulk. SetupView clears the request lock, toggles the empty marker and calls
 * UpdateSlots, which rebuilds the grid from AvatarMail and can restore a scroll offset saved by
 * SaveYPosition. isRequestLock is set after a read or read-all request is sent, either by
 * OnClickGetAll or by MailBoxSlot.ReadMail. It blocks further collection until SetupView runs
 * again. Start caches the avatar's stuff and seed storages, which OnClickGetAll uses to work out
 * how much stuff still fits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

public class MailBoxWidget : PopupBaseType1
{
    /// <summary>
    /// The grid's parent carries the UIPanel and UIReuseScrollView used for saving and restoring
    /// the scroll.
    /// </summary>
    public UIReuseGrid slotGrid;
    private StorageStuffData stuffStorage;
    private StorageStuffData seedStorage;
    public bool isRequestLock;
    /// <summary>
    /// The UIPanel clipOffset.y stored by SaveYPosition, read only when UpdateSlots gets isRemain
    /// true.
    /// </summary>
    private float remainScrollY;

    protected override void Start()
    {
        base.Start();

        SetupViewTransform(transform.Find("Child"));

        // Cached once, but Capacity and TotalCount are read at click time in OnClickGetAll.
        this.stuffStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;
        this.seedStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage;
    }

    protected override void OnUpdateView()
    {
        SetupView(false);
    }

    protected override void OnBeginShrink()
    {
        // Marks the HUD new-mail icon for refresh and closes the gift widget when this popup
        // shrinks.
        MainHUDWidget.SetDirtyNewIcon();

        ManagerBase<WidgetManager>.Instance.HideWidget("MailBox Gift Widget");
    }

    public void SetupView(bool isRemain = false)
    {
        // Clearing the lock here lets the next collect go through once the view has been rebuilt.
        this.isRequestLock = false;

        var avatarMail = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarMail;
        // Based on the raw list count, so a list that holds only expired mails hides the marker
        // while the grid shows no slots.
        transform.Find("Child/Panel/Empty").gameObject.SetActive(avatarMail == null || avatarMail.MailList == null || avatarMail.MailList.Count == 0);

        UpdateSlots(isRemain);
    }

    public void SaveYPosition()
    {
        this.remainScrollY = slotGrid.transform.parent.GetComponent<UIPanel>().clipOffset.y;
    }

    private void UpdateSlots(bool isRemain = false)
    {
        bool isEnableAddBody = true;
        int nMinSiloCount = int.MaxValue;
        int nMinStuffCount = int.MaxValue;

        // The grid is emptied before the mails are added again, so repeated calls never duplicate
        // slots.
        slotGrid.ResetPosition();
        slotGrid.ClearItem(false);

        QuavaRix.AvatarMail avatarMailData = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarMail;
        int index = 0;
        if (avatarMailData != null && avatarMailData.MailList != null && avatarMailData.MailList.Count > 0)
        {
            foreach (QuavaRix.Mail mailData in avatarMailData.MailList)
            {
                // Uses <=, so a mail expiring exactly now is left out. This matches the slot's
                // rule that only positive time remaining is live.
                if (mailData.ExpireAt <= ManagerBase<NetworkManager>.Instance.Now)
                {
                    continue;
                }

                // index only advances for mails that are kept, so Index values run from 0 without
                // gaps.
                slotGrid.AddItem(new MailBoxData(index, mailData.MailNo, mailData), false);

                if (mailData.Stuff != null)
                {
                    for (int i = 0; i < mailData.Stuff.Count; i++)
                    {
                        var stuffData = BlueprintStorage.Instance.Tables.Stuff[mailData.Stuff[i].ItemRef];
                        if (stuffData.Type == StuffType.Silo)
                        {
                            if (nMinSiloCount > mailData.Stuff[i].Count)
                            {
                                nMinSiloCount = mailData.Stuff[i].Count;
                            }
                        }
                        else
                        {
                            if (nMinStuffCount > mailData.Stuff[i].Count)
                            {
                                nMinStuffCount = mailData.Stuff[i].Count;
                            }
                        }
                    }
                }

                if (mailData.Equipment != null)
                {
                    for (int i = 0; i < mailData.Equipment.Count; i++)
                    {
                        isEnableAddBody = ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag((int)mailData.Equipment[i].ItemRef, mailData.Equipment[i].Count);
                        if (!isEnableAddBody)
                        {
                            break;
                        }
                    }
                }

                index++;
            }
        }

        // NGUI scroll panels move localPosition and clipOffset in opposite directions. Setting
        // both to the saved y puts the content back where it was before the rebuild.
        if (isRemain)
        {
            slotGrid.transform.parent.GetComponent<UIPanel>().transform.localPosition = new Vector2(0.0f, -this.remainScrollY);
            slotGrid.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, this.remainScrollY);
        }

        // Spring is disabled before UpdateAll so the restored position is not pulled back.
        slotGrid.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
        slotGrid.UpdateAll();
    }

    public void OnClickClose()
    {
        // Clicks during the expand or shrink animation are ignored.
        if (IsExpanded() == false)
        {
            return;
        }

        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    void OnNavigateBack()
    {
        OnClickClose();
    }

    public void OnClickGetAll()
    {
        // While a read request is pending, nothing is collected or sent.
        if (this.isRequestLock)
        {
            return;
        }

        // Free room in each storage, reduced as stuff is accepted so later mails see what earlier
        // ones used.
        int remainStuffCount = this.stuffStorage.Capacity - this.stuffStorage.TotalCount;
        int remainSiloCount = this.seedStorage.Capacity - this.seedStorage.TotalCount;
        bool isStorageFull = false;
        List<int> list = new List<int>();
        foreach (var item in slotGrid.Items)
        {
            MailBoxData itemData = item as MailBoxData;
            
            // Any mail with a non-empty message is left to be opened one by one.
            if (!String.IsNullOrEmpty(itemData.MailData.Message))
            {
                continue;
            }
            bool isShow = false;

            // A count of exactly 1 means the mail holds a single currency or a single list entry,
            // so each loop below runs once. Mails with two or more rewards, or never displayed
            // (count 0), are skipped.
            if (itemData.MailData.Coin > 0 && itemData.MultiItemCount == 1)
            {
                isShow = true;
                ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectCoin(transform.Find("Child/Button"), itemData.MailData.Coin);
            }
            if (itemData.MailData.Crystal > 0 && itemData.MultiItemCount == 1)
            {
                isShow = true;
                ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectCrystal(transform.Find("Child/Button"), itemData.MailData.Crystal);
            }
            if (itemData.MailData.Heart > 0 && itemData.MultiItemCount == 1)
            {
                isShow = true;
                ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectHeart(transform.Find("Child/Button"), itemData.MailData.Heart);
            }
            if (itemData.MailData.Equipment != null && itemData.MultiItemCount == 1)
            {
                isShow = true;
                for (int i = 0; i < itemData.MailData.Equipment.Count; i++)
                {
                    ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectEquip(transform.Find("Child/Button"), itemData.MailData.Equipment[i], (long)0);
                }
            }
            if (itemData.MailData.Furniture != null && itemData.MultiItemCount == 1)
            {
                isShow = true;
                for (int i = 0; i < itemData.MailData.Furniture.Count; i++)
                {
                    ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectFurniture(transform.Find("Child/Button"), itemData.MailData.Furniture[i], (long)0);
                }
            }
            if (itemData.MailData.Artifact != null && itemData.MultiItemCount == 1)
            {
                isShow = true;
                for (int i = 0; i < itemData.MailData.Artifact.Count; i++)
                {
                    ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectArtifact(transform.Find("Child/Button"), itemData.MailData.Artifact[i], (long)0);
                }
            }
            if (itemData.MailData.Specialty != null && itemData.MultiItemCount == 1)
            {
                isShow = true;
                for (int i = 0; i < itemData.MailData.Specialty.Count; i++)
                {
                    ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectSpecialty(transform.Find("Child/Button"), itemData.MailData.Specialty[i], (long)0);
                }
            }
            if (itemData.MailData.Ticket != null && itemData.MultiItemCount == 1)
            {
                isShow = true;
                for (int i = 0; i < itemData.MailData.Ticket.Count; i++)
                {
                    ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectTicket(transform.Find("Child/Button"), itemData.MailData.Ticket[i], (long)0);
                }
            }
            if (itemData.MailData.Stuff != null && itemData.MultiItemCount == 1)
            {
                for (int i = 0; i < itemData.MailData.Stuff.Count; i++)
                {
                    var stuffData = BlueprintStorage.Instance.Tables.Stuff[itemData.MailData.Stuff[i].ItemRef];
                    if (stuffData.Type == StuffType.Silo)
                    {
                        // Example: with 10 free, a mail of 6 is accepted and 4 remain. A later
                        // mail of 5 is refused, sets isStorageFull and is not added to the list.
                        if (remainSiloCount >= itemData.MailData.Stuff[i].Count)
                        {
                            isShow = true;
                            remainSiloCount -= itemData.MailData.Stuff[i].Count;
                            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectStuff(transform.Find("Child/Button"), itemData.MailData.Stuff[i], (long)0);
                        }
                        else
                        {
                            isStorageFull = true;
                        }
                    }
                    else
                    {
                        if (remainStuffCount >= itemData.MailData.Stuff[i].Count)
                        {
                            isShow = true;
                            remainStuffCount -= itemData.MailData.Stuff[i].Count;
                            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectStuff(transform.Find("Child/Button"), itemData.MailData.Stuff[i], (long)0);
                        }
                        else
                        {
                            isStorageFull = true;
                        }
                    }
                }
            }
            // Only mails whose reward effect was played are marked as read on the server.
            if (isShow)
            {
                list.Add(itemData.MailData.MailNo);
            }
        }

        if (list.Count > 0)
        {
            // One request covers every accepted mail, and the lock then holds until SetupView
            // runs.
            NetworkHelper.SendMailReadAll(list);
            this.isRequestLock = true;
        }
        if (isStorageFull)
        {
            // Shown after the sends when any stuff did not fit. The mails that did fit are still
            // collected.
            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_StorageFull");
        }
    }
}
