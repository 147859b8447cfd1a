/*
 * Shows another player's request for a one-to-one chat with accept and deny buttons, and hides
 * itself once the request expires by the server clock. SetSenderInfo must be called before the
 * view updates, since ResetLayout reads the nickname for the info text.
 */
using System.Collections;

using UnityEngine;
using QuavaRix;
using Core;

public class OneToOneNotiWidget : PopupBaseTooltip
{
    private string nickName;
    private System.DateTime expireAt;
    private long senderId;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        ResetLayout();
    }

    private void ResetLayout()
    {
        // Stopping earlier coroutines keeps only one expiry check running when the view is
        // refreshed.
        StopAllCoroutines();

        viewTransform.Find("Info").GetComponent<UILabel>().text = StringUtil.GetUIString("Chat_OneToOne_Info", nickName);

        //만료시간 체킹
        StartCoroutine(CalcExpireTime());
    }

    private IEnumerator CalcExpireTime()
    {
        while (true)
        {
            // The check polls every 0.2 seconds against the network manager's clock, so the popup
            // hides within about that long after expiry.
            if (expireAt <= ManagerBase<NetworkManager>.Instance.Now)
            {
                Hide();
                yield break;
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    public void SetSenderInfo(string nickName, System.DateTime expireAt, long senderId)
    {
        this.nickName = nickName;
        this.expireAt = expireAt;
        this.senderId = senderId;
    }

    public void OnClickAccept()
    {
        // Both buttons stop the expiry check first, so it cannot call Hide once the reply is sent.
        StopAllCoroutines();
        // On accept, the chat widget is opened with the sender's ID as its target, so its OnSubmit
        // sends to that player.
        NetworkHelper.SendOneToOneChatProposeReply(senderId, OneToOneChatReplyType.Accept);
        Hide();

        // 위젯열기
        ManagerBase<UIManager>.Instance.ChangeToGUIView("OneToOneChat Widget", GUIViewOption.Default, delegate (WidgetBase a)
        {
            (a as OneToOneChatWidget).targetUserID = senderId;
        });
    }

    public void OnClickDeny()
    {
        StopAllCoroutines();
        NetworkHelper.SendOneToOneChatProposeReply(senderId, OneToOneChatReplyType.Deny);
        Hide();
    }
}
