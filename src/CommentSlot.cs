/*
 * A comment label whose background is sized to the printed text plus margins. Unless staticPos is
 * set, the slot also moves to a random spot within a fixed range. Tapping it opens the author's
 * profile when that author is another avatar.
 */
using UnityEngine;
using Core;

public class CommentSlot : WidgetBase
{
	/// <summary>
	/// Outer X bounds for random placement. Half the background width is kept inside each bound so
	/// the whole background fits.
	/// </summary>
	private const int LeftMin = -270, RightMin = 430;
	private const float MarginX = 20f, MarginY = 40f;		// 컴포넌트와 Text 사이의 간격
	
	public string strComment;
	public int depth;
	public long avatarId;

	public bool staticPos = false;

	private UISprite commentBG;
	private UILabel labelComment;
	
	protected override void Start()
	{
		base.Start();

		commentBG = transform.Find("BG").GetComponent<UISprite>();
		labelComment = transform.Find("BG/Comment").GetComponent<UILabel>();

		commentBG.depth = depth;
		// The label sits one depth above the background so the text draws on top.
		labelComment.depth = depth + 1;
		labelComment.text = strComment;

		UpdateLayout();
	}

	void UpdateLayout()
	{
		Vector2 printedSize = labelComment.printedSize;
		Vector2 backgroundSize = new Vector2(printedSize.x + MarginX, printedSize.y + MarginY);

		commentBG.width = (int) backgroundSize.x;
		commentBG.height = (int) backgroundSize.y;

		// Example: a background 200 wide gives an X from -170 up to 329, since the integer
		// Random.Range excludes its maximum. Y is likewise from -30 up to 169.
		if (!staticPos)
		{
			// 랜덤 위치 적용 시킴 (Hard code)
			int randPosX = Random.Range(commentBG.width / 2 + LeftMin, RightMin - commentBG.width / 2);
			int randPosY = Random.Range(-30, 170);
			this.transform.localPosition = new Vector3(randPosX, randPosY, 0);
		}

		// 클릭 시 프로필 팝업 여부 판단을 위해 (2D Collider)
		BoxCollider2D bc = transform.Find("BG").GetComponent<BoxCollider2D>();
		// The collider matches the background size, so the whole background responds to taps.
		bc.size = backgroundSize;
	}

	public void OnClickInfo()
	{
		// Zero means no author, and the player's own comments open nothing.
		if (avatarId != 0 && ManagerBase<DataManager>.Instance.GetMyAvatarID() != avatarId)
		{
			ManagerBase<UIManager>.Instance.ShowAvatarInfo(avatarId);
		}
	}
}
