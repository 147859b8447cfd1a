/*
 * Runs the megaphone chat popup, which sends one filtered text message to chat at a normal ticket
 * cost or a higher special cost. Start reads the special cost once, and OnUpdateView reads the
 * player's megaphone ticket count, colours each button's cost label red when the player cannot
 * afford it, and sets up the text input and its counter. Both send handlers check, in order, that
 * the popup is expanded, that no send is already pending, that there are enough tickets, and that
 * the text is not empty. When tickets are short, the popup closes and the ticket shop opens on its
 * megaphone tab. Otherwise the text is filtered and sent, and the popup hides from the request's
 * callback.
 */
using UnityEngine;
using QuavaRix.Blueprint;

// Note) 메가폰 위젯
public sealed class MegaphoneWidget : PopupBaseType1
{
    // UI
    public UIInput uiInput;

    /// <summary>
    /// Cached by OnUpdateView. Both send handlers compare against this cached value, so it is only
    /// as fresh as the last view refresh.
    /// </summary>
    private int ticketCount;

    // 특별 메가폰에 필요한 티켓 갯수
    private int specialTicketReqCount;

    private const int megaphoneTicketRef = 3000;

    /// <summary>
    /// Set just before a request goes out and never cleared in this class, so any later tap on
    /// either send button returns early.
    /// </summary>
    private bool isLockedSendMessage = false;

    protected override void Start()
    {
        base.Start();

        // Read once here. OnUpdateView and OnClickSpeicalSend both use this cached cost.
        specialTicketReqCount = BlueprintStorage.Instance.GetConstantInt(QuavaRix.Blueprint.ConstantType.ChatSpecialMegaphoneCostTicketCount);

        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        // Counts the megaphone-type tickets the player's avatar holds.
        ticketCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(QuavaRix.Blueprint.TicketType.Megaphone);

        viewTransform.Find("Item/Count").GetComponent<UILabel>().text = ticketCount.ToString();

        // For example, a cost of 3 and a count of 2 turns the special cost label red; a count of 3
        // or more keeps it white.
        if (ticketCount < specialTicketReqCount)
        {
            viewTransform.Find("Button_special/Icon/Label").GetComponent<UILabel>().color = Color.red;
        }
        else
        {
            viewTransform.Find("Button_special/Icon/Label").GetComponent<UILabel>().color = Color.white;
        }
        // The special button always shows the required count, whether or not the player can afford
        // it.
        viewTransform.Find("Button_special/Icon/Label").GetComponent<UILabel>().text = specialTicketReqCount.ToString();

        // A normal send is gated on any ticket at all, so only a count of zero turns its label
        // red.
        if (ticketCount < 1)
        {
            viewTransform.Find("Button_normal/Icon/Label").GetComponent<UILabel>().color = Color.red;
        }
        else
        {
            viewTransform.Find("Button_normal/Icon/Label").GetComponent<UILabel>().color = Color.white;
        }

        uiInput.defaultText = StringUtil.GetUIString("Tutorial_Chat");
        // The counter shows the current length over this limit, for example "12/100" for twelve
        // characters against a limit of 100.
        uiInput.characterLimit = BlueprintStorage.Instance.GetConstantInt(QuavaRix.Blueprint.ConstantType.ChatTextLengthMax);
        uiInput.selectAllTextOnFocus = false;
        uiInput.transform.Find("Count").GetComponent<UILabel>().text = uiInput.value.Length.ToString() + "/" + uiInput.characterLimit.ToString();
    }

    public void OnInputChange()
    {
        // Input events that arrive while the popup is not fully open are ignored, so the counter
        // is only updated when it is expanded.
        if (!IsExpanded())
        {
            return;
        }

        uiInput.value = GUIUtil.ReplaceEnterKeyString(uiInput.value, 1);

        // Refreshed after the replacement above, so the counter counts the text as it is stored,
        // not as it was typed.
        uiInput.transform.Find("Count").GetComponent<UILabel>().text = uiInput.value.Length.ToString() + "/" + uiInput.characterLimit.ToString();
    }

    public void OnClickClose()
    {
        // The input's collider is turned off before Hide, so the field takes no taps while the
        // popup closes.
        uiInput.GetComponent<BoxCollider2D>().enabled = false;
        Hide();
    }

    void OnNavigateBack()
    {
        // Back navigation closes the popup only when it is fully expanded, the same guard the
        // buttons use.
        if( IsExpanded() == false )
        {
            return;
        }
        OnClickClose();
    }

    public void OnClickSend()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        if( isLockedSendMessage == true)
        {
            return;
        }

        // 메가폰 티켓 갯수가 없다면
        if( ticketCount == 0 )
        {
            // Hides the view at once, then closes the popup, before switching to the ticket shop
            // view.
            viewTransform.gameObject.SetActive(false);
            OnClickClose();

            // The setup callback casts the opened widget to TicketShopWidget and points it at the
            // megaphone shop type.
            ManagerBase<UIManager>.Instance.ChangeToGUIView("Ticket Shop Widget",
                GUIViewOption.Default,
                (WidgetBase widget) =>
                {
                    (widget as TicketShopWidget).ShopType = QuavaRix.Blueprint.TicketShopType.Megaphone;
                });
            return;
        }

        // Empty text returns before the lock is set, so the player can type something and tap
        // again.
        if (uiInput.value == null ||
            uiInput.value.Length == 0)
        {
            return;
        }

        // Locks before the request goes out, so a second tap while the request is in flight cannot
        // send twice.
        isLockedSendMessage = true;

        SendChatMessage();
    }

    void SendChatMessage()
    {
        // Filters the current input text against the chat filter at send time.
        string safeText = DataHelper.ApplyFilter(uiInput.value, ManagerBase<DataManager>.Instance.GetChatFilter());

        // Hide is deferred to the action built on this widget's game object, which the request
        // receives.
        NetworkHelper.SendChatMegaphoneSend(safeText,
            GOAction.New(gameObject).
                OnLive(() => 
                {
                    Hide();
                }));

    }

    // 특별 메가폰 전송
    public void OnClickSpeicalSend()
    {
        // Runs the same guard sequence as OnClickSend, but the ticket check uses the special cost
        // instead of zero.
        if (IsExpanded() == false)
        {
            return;
        }

        if (isLockedSendMessage == true)
        {
            return;
        }

        // 특별 메가폰 요구 티켓 갯수가 부족하다면
        if (ticketCount < specialTicketReqCount)
        {
            // With fewer tickets than specialTicketReqCount (for example 2 against 3), the popup
            // closes and the ticket shop opens, just as a normal send does with no tickets.
            viewTransform.gameObject.SetActive(false);
            OnClickClose();

            ManagerBase<UIManager>.Instance.ChangeToGUIView("Ticket Shop Widget",
                GUIViewOption.Default,
                (WidgetBase widget) =>
                {
                    (widget as TicketShopWidget).ShopType = QuavaRix.Blueprint.TicketShopType.Megaphone;
                });
            return;
        }

        // Empty text leaves the lock unset, so the player can retry.
        if (uiInput.value == null ||
            uiInput.value.Length == 0)
        {
            return;
        }

        isLockedSendMessage = true;

        SendChatSpecialMessage();
    }

    void SendChatSpecialMessage()
    {
        // Uses the same filter as a normal send. Only the network call differs.
        string safeText = DataHelper.ApplyFilter(uiInput.value, ManagerBase<DataManager>.Instance.GetChatFilter());

        NetworkHelper.SendChatSpecialMegaphoneSend(safeText,
            GOAction.New(gameObject).
                OnLive(() =>
                {
                    Hide();
                }));
    }
}
