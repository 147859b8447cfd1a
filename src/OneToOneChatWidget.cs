/*
 * Runs the one-to-one chat popup: it sends the player's filtered text, adds incoming messages as
 * slots in a UITable, and disables input when the chat ends. Slots are named by index with three
 * digits ("000", "001" and so on). AddNewMessage and RefreshChatData both find the previous slot
 * by that name to decide whether a profile icon shows. Once MaxSlotCount slots exist, no more are
 * created; the message list is trimmed to the slot count and every slot is filled again.
 */
using Core;

using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

using UnityEngine;

public class OneToOneChatWidget : PopupBaseType1
{
    public UITable slotTable;
    public UIInput inputBox;

    // slot
    public GameObject chatSlot;

    public long targetUserID = 0L;

    private const int MaxSlotCount = 100;

    List<OneToOneChatMessage> chatDatas = new List<OneToOneChatMessage>();

    /// <summary>
    /// The override is empty, so the base Awake does not run for this widget.
    /// </summary>
    protected override void Awake()
    {

    }

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        ResetLayout();
    }

    /// <summary>
    /// Puts back the open state: input enabled, active background, start text and a character limit
    /// from the blueprint constant. This undoes what CloseOneToOneChat changes.
    /// </summary>
    private void ResetLayout()
    {
        viewTransform.Find("Inner/InputBG").GetComponent<UISprite>().spriteName = "Raft_Boxbg02_In";
        inputBox.enabled = true;
        inputBox.defaultText = StringUtil.GetUIString("Tutorial_Chat");
        viewTransform.Find("Inner/Desc").GetComponent<UILabel>().text = StringUtil.GetUIString("Chat_OneToOne_Start");
        inputBox.characterLimit = BlueprintStorage.Instance.GetConstantInt(ConstantType.ChatTextLengthMax);
    }

    public void OnSubmit()
    {
        if (string.IsNullOrEmpty(UIInput.current.value))
            return;

        // The raw input goes through the chat filter first. Text that comes back null or only
        // whitespace is not sent, but the field is cleared either way.
        string safeIdleTalkText = DataHelper.ApplyFilter(UIInput.current.value, ManagerBase<DataManager>.Instance.GetChatFilter());

        if (safeIdleTalkText != null && 0 < safeIdleTalkText.Trim().Length)
        {
            NetworkHelper.SendOneToOneChatSend(targetUserID, safeIdleTalkText);
        }

        UIInput.current.value = string.Empty;
        // Keeping the field selected lets the player type the next message right away.
        UIInput.current.isSelected = true;
    }

    public void AddNewMessage(OneToOneChatMessage chatMsg)
    {
        var childCount = slotTable.transform.childCount;

        // The message is added before the limit check so the trimmed list still includes it.
        chatDatas.Add(chatMsg);

        // 슬롯 하나 만들기
        if (childCount >= MaxSlotCount)
        {
            // Drops the oldest messages so the slots 000 to 099 show the newest ones.
            while (chatDatas.Count > childCount)
                chatDatas.RemoveAt(0);
            RefreshChatData();
        }
        else
        {
            Transform beforeSlot = null;
            // The previous slot is the one named one less than the child count. With 5 children it
            // is "004", and the new slot becomes "005".
            if (childCount != 0)
                beforeSlot = slotTable.transform.Find((childCount - 1).ToString("D3"));

            GameObject slot_ = NGUITools.AddChild(slotTable.gameObject, chatSlot);
            slot_.name = childCount.ToString("D3");

            var slot = slot_.GetComponent<OneToOneChatSlot>();
            var scrollView = slotTable.transform.parent.GetComponent<UIScrollView>();

            // With no previous slot this is false, but the isBeforeNull flag then makes the icon
            // show anyway.
            var isBeforeMessage = (beforeSlot == null) ? false : beforeSlot.GetComponent<OneToOneChatSlot>().isMine;

            slot.UpdateView(
                scrollView,
                chatMsg.SendMessage,
                (chatMsg.SenderId == ManagerBase<DataManager>.Instance.GetMyAvatarID()),
                (beforeSlot == null),
                isBeforeMessage,
                chatMsg.SenderId
                );
        }

        // Reposition lays the table out again after either branch so new or refilled slots line
        // up.
        slotTable.Reposition();
    }

    private void RefreshChatData()
    {
        var scrollView = slotTable.transform.parent.GetComponent<UIScrollView>();
        var myid = ManagerBase<DataManager>.Instance.GetMyAvatarID();

        for (int i = 0; i < chatDatas.Count; i++)
        {
            Transform beforeSlot = null;
            if (i != 0)
                beforeSlot = slotTable.transform.Find((i - 1).ToString("D3"));

            // An index with no slot of that name is skipped, so list entries past the existing
            // slots are not shown.
            var slot = slotTable.transform.Find(i.ToString("D3"));

            if (slot != null)
            {
                var isBeforeMessage = (beforeSlot == null) ? false : beforeSlot.GetComponent<OneToOneChatSlot>().isMine;


                slot.GetComponent<OneToOneChatSlot>().UpdateView(
                    scrollView,
                    chatDatas[i].SendMessage,
                    (myid == chatDatas[i].SenderId),
                    (beforeSlot == null),
                    isBeforeMessage,
                    chatDatas[i].SenderId
                    );
            }
        }
    }

    /// <summary>
    /// avatarId is not used. The popup stays open with input disabled and the end text shown until
    /// the player closes it.
    /// </summary>
    public void CloseOneToOneChat(long avatarId)
    {
        viewTransform.Find("Inner/Desc").GetComponent<UILabel>().text = StringUtil.GetUIString("Chat_OneToOne_End");
        viewTransform.Find("Inner/InputBG").GetComponent<UISprite>().spriteName = "Raft_Boxbg02_InOff";
        inputBox.enabled = false;
    }

    public void OnClickClose()
    {
        // Closing always tells the server and returns the UI to its basic state; back navigation
        // takes the same path.
        NetworkHelper.SendOneToOneChatClose();
        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    private void OnNavigateBack()
    {
        OnClickClose();
    }
}
