/*
 * Lays out one bubble of a one-to-one chat. The "Me" or "You" half is shown depending on the
 * sender, the text is set, and the slot's widget height and touch collider are sized from the BG
 * sprite. The sender's profile picture is then fetched. The profile icon shows only on the first
 * of a run of messages from the same side, judged from the flags the caller passes about the
 * previous slot. isMine is public so the next slot can read it.
 */
using UnityEngine;

using Core;
using QuavaRix;
using QuavaRix.Blueprint;

public class OneToOneChatSlot : MonoBehaviour
{
    /// <summary>
    /// This is the fixed width of the drag collider; its height follows the BG sprite.
    /// </summary>
    private const int boxColliderW = 720;
    private const int spriteMaxWidth = 600;
    private const int bgDefaultH = 56;

    public bool isMine = false;

    public void UpdateView(UIScrollView scrollView, string message, bool isMine, bool isBeforeNull, bool isBeforeMine, long senderId)
    {
        // view off
        transform.Find("Me").gameObject.SetActive(isMine);
        transform.Find("You").gameObject.SetActive(!isMine);

        this.isMine = isMine;

        if (!isMine)
        {
            transform.Find("You/Icon").gameObject.SetActive(false);

            // The other player's icon shows when there is no previous slot or the previous message
            // was mine, which is the start of their run.
            if (isBeforeNull || isBeforeMine)
            {
                transform.Find("You/Icon").gameObject.SetActive(true);
            }

            // set text
            UILabel uilabel = transform.Find("You/Text").GetComponent<UILabel>();
            uilabel.text = message;

            Transform stilBg = transform.Find("You/BG");
            transform.Find("You").GetComponent<UIWidget>().height = stilBg.GetComponent<UISprite>().height;

            // 백그라운드 터치입력
            transform.Find("You").GetComponent<UIDragScrollView>().scrollView = scrollView;
            transform.Find("You").GetComponent<BoxCollider2D>().size = new Vector2(boxColliderW, stilBg.GetComponent<UISprite>().height);
            // The collider is moved down by half the height so its top edge sits on the slot's
            // origin. A 120 high BG gives a 720 by 120 box centred at y -60; the integer division
            // turns a height of 121 into an offset of -60.
            transform.Find("You").GetComponent<BoxCollider2D>().offset = new Vector2(0, -(stilBg.GetComponent<UISprite>().height / 2));

            // 프로필
            transform.Find("You/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
            // The blank profile texture shows until the download delivers, and a null result
            // leaves that placeholder. The callback is bound to this slot's GameObject through
            // GOAction.
            GameManager.Tools.DownloadProfileThumbnail(senderId, GOAction<Texture2D>.New(gameObject).OnLive(delegate (Texture2D a)
            {
                if (a != null)
                    transform.Find("You/Icon").GetComponent<UITexture>().mainTexture = a;
            }));
        }
        else
        {
            transform.Find("Me/Icon").gameObject.SetActive(false);

            // My icon shows when there is no previous slot or the previous message was not mine.
            if (isBeforeNull || !isBeforeMine)
            {
                transform.Find("Me/Icon").gameObject.SetActive(true);
            }

            // set text
            UILabel uilabel = transform.Find("Me/Text").GetComponent<UILabel>();
            uilabel.alignment = NGUIText.Alignment.Right;
            uilabel.text = message;

            Transform stilBg = transform.Find("Me/BG");
            transform.Find("Me").GetComponent<UIWidget>().height = stilBg.GetComponent<UISprite>().height;

            // 백그라운드 터치입력
            transform.Find("Me").GetComponent<UIDragScrollView>().scrollView = scrollView;
            transform.Find("Me").GetComponent<BoxCollider2D>().size = new Vector2(boxColliderW, stilBg.GetComponent<UISprite>().height);
            transform.Find("Me").GetComponent<BoxCollider2D>().offset = new Vector2(0, -(stilBg.GetComponent<UISprite>().height / 2));

            uilabel.alignment = NGUIText.Alignment.Left;

            // 프로필
            transform.Find("Me/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
            // My own picture is fetched with my avatar ID, not the senderId argument.
            GameManager.Tools.DownloadProfileThumbnail(ManagerBase<DataManager>.Instance.GetMyAvatarID(), GOAction<Texture2D>.New(gameObject).OnLive(delegate (Texture2D a)
            {
                if (a != null)
                    transform.Find("Me/Icon").GetComponent<UITexture>().mainTexture = a;
            }));
        }
    }
}
