/*
 * Keeps a marker above another avatar's character in town, moving it every LateUpdate from the
 * character's neck position to UI coordinates. Start caches the friend, fishing and working panels
 * and the icon's collider size, which LateUpdate uses as the marker's rect. Each frame picks one
 * panel from the character's visibility, the contest data read by CalculateFishingResult, and
 * isGuiState. UpdateVisibility tweens the marker in or out only when its shown state changes.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavaRix;
using LitJson;

 public class FriendLocatorWidget : WidgetBase
{
	public long visitorID;
	public Vector3 offset;
	public Transform attachTo = null;

	public bool isGuiState = false;

	private Transform cachedTransform = null;
	private Transform child = null;
	private CharacterBase character = null;
	private float width = 0f;
	private float height = 0f;
	private GameObject normal = null;
	private UILabel nickname = null;
	private UILabel abbr = null;
	private GameObject icon = null;

	private string username;

	private string fishingResult;
	private GameObject fishing = null;
	private UILabel fishingKg = null;
	private UILabel fishingName = null;
	private UISprite crown = null;
	private GameObject working = null;

	private int tweenID = 0;
	private bool isVisible = false;

	// 명성;
	public GameObject fameIcon;

	/// <summary>
	/// attachTo and visitorID must be set before Start runs: attachTo supplies the character, and
	/// visitorID selects the avatar whose nickname is shown.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();

		child 		= this.transform.Find ("Child");

		// 연결될 캐릭터
		character 	= attachTo.GetComponent<CharacterBase> ();

		var avatar = ManagerBase<AvatarManager>.Instance.GetAvatar (visitorID);
		username = avatar.Nickname;

		// 명성 아이콘 갱신
		UpdateFameIcon (avatar.FameRef);

		normal 		= child.Find ("Friend").gameObject;
		nickname	= child.Find ("Friend/Name").GetComponent<UILabel> ();
		nickname.text = username;
		abbr 		= child.Find ("Friend/Abbr").GetComponent<UILabel> ();

		// The abbreviation is the first character plus a period, so "Abc" gives "A."; an empty
		// name gives an empty abbreviation.
		if (!string.IsNullOrEmpty (username) && username.Length > 0) {
			abbr.text = username.Substring (0, 1) + ".";
		} else {
			abbr.text = string.Empty;
		}

		icon 		= child.Find ("Friend/BG").gameObject;
		fameIcon = child.Find("Friend/FameIcon").gameObject;

		fishing		= child.Find ("Fishing").gameObject;
		fishingName	= child.Find ("Fishing/Name").GetComponent<UILabel> ();
		fishingKg	= child.Find ("Fishing/Kg").GetComponent<UILabel> ();
		crown		= child.Find ("Fishing/Icon").GetComponent <UISprite>();

		fishingName.text = username;

		working		= child.Find ("Working").gameObject;

		// The icon's collider size becomes the marker's width and height when it is tested against
		// the safe rect.
		BoxCollider2D box = icon.transform.GetComponent<BoxCollider2D>();
		this.width = box.size.x;
		this.height = box.size.y;

		this.cachedTransform = this.transform;
		this.isVisible = false;

		// The marker starts at zero scale with isVisible false, so the first visible frame tweens
		// it in from nothing.
		child.localScale = Vector3.zero;
		this.child.gameObject.SetActive (false);
	}

	void LateUpdate()
	{
		// A missing or inactive character, or a UI state that disallows camera movement, hides the
		// marker.
		if (this.character == null || !this.character.gameObject.activeSelf || !ManagerBase<UIManager>.Instance.IsAllowCameraMove())
		{
			UpdateVisibility(false);
			return;
		}

		TraitVisibility visibility = this.character.GetVisibility();
		if (visibility == null) {

			UpdateVisibility(false);
			return;
		}

		bool IsPartypanta = false;
		bool foreground = false;
		Vector2 positionOnUI = Vector2.zero;

		if (visibility.isVisible)
		{
			foreground = true;

			IsPartypanta = CalculateFishingResult();

			// The lift above the neck depends on camera pitch: |pitch - 15| / 30 is clamped to
			// 0..1 and eased into blend, then lift is Lerp(1, 2, blend). Pitch 15 gives an input
			// of 0, and pitch 30 gives 0.5.
			float blend = MathFunctions.TweenCurve(LeanTweenType.easeInQuad, 0f, 1f, Mathf.Clamp01(Mathf.Abs(GameManager.Scene.TownCamera.transform.eulerAngles.x - 15f) / 30f));

			Vector3 pointToScreen = this.character.GetNeckTransform().position + Vector3.up * Mathf.Lerp(1f, 2f, blend);

			// In GUI state, characters that aren't contestants are drawn 60 UI units higher.
			if (IsPartypanta || !isGuiState) {
				positionOnUI = GUIUtil.TownWorldToUIScreenPoint (pointToScreen);//다른 유저 오버헤드 유아이우치
			} else {
				positionOnUI = GUIUtil.TownWorldToUIScreenPoint (pointToScreen)  + new Vector2(0,60);//다른 유저 오버헤드 유아이우치 낚시맛집드가기
			}
		}
		else {
			// A character that isn't visible uses a fixed lift of 0.5.
			Vector3 pointToScreen = this.character.GetNeckTransform().position + Vector3.up * 0.5f;

			positionOnUI = GUIUtil.TownWorldToUIScreenPoint(pointToScreen);
		}

		Rect rect = new Rect(positionOnUI.x - this.width / 2.0f, positionOnUI.y - this.height / 2.0f, this.width, this.height);

		Rect safeRect = ManagerBase<WidgetManager>.Instance.GetSafeRect(rect);

		// A point outside the safe rect is clamped to its edges and drawn in the compact form;
		// inside it, a character that isn't visible hides the marker.
		if (!safeRect.Contains(positionOnUI))
		{
			positionOnUI.x = Mathf.Clamp(positionOnUI.x, safeRect.xMin, safeRect.xMax);
			positionOnUI.y = Mathf.Clamp(positionOnUI.y, safeRect.yMin, safeRect.yMax);

			foreground = false;
		}
		else if (!visibility.isVisible)
		{
			UpdateVisibility(false);
			return;
		}

		// In the foreground, contestants get the fishing panel, GUI state gets the working panel,
		// and otherwise the full name shows with the fame icon. The compact form shows only the
		// icon and abbreviation.
		if (foreground)
		{
			if (IsPartypanta) {
				fishing.SetActive (true);
				normal.SetActive (false);
				working.SetActive (false);

				this.nickname.gameObject.SetActive(false);

			} else if(isGuiState){
				fishing.SetActive (false);
				normal.SetActive (false);
				working.SetActive (true);

				this.nickname.gameObject.SetActive(true);
			}else{
				fishing.SetActive (false);
				normal.SetActive (true);
				working.SetActive (false);
				this.icon.SetActive (false);

				this.fameIcon.SetActive(true);
				this.nickname.gameObject.SetActive(true);
			}

			this.abbr.gameObject.SetActive(false);
		}
		else
		{
			fishing.SetActive (false);
			normal.SetActive(true);
			working.SetActive (false);
			this.icon.SetActive(true);

			this.fameIcon.SetActive(false);
			this.nickname.gameObject.SetActive(false);
			this.abbr.gameObject.SetActive(true);
		}

		// The position is written only while the marker is visible or becoming visible, and only
		// when it has changed.
		if (this.UpdateVisibility(true))
		{
			Vector3 pos = new Vector3(positionOnUI.x, positionOnUI.y, 0);

			if (this.cachedTransform.localPosition != pos)
			{
				this.cachedTransform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Acts only when the state changes and returns the resulting state. Any running tween is
	/// cancelled first so show and hide can't overlap. Showing scales 0 to 1 over 0.5 s; hiding
	/// scales to 0 over 0.3 s and then deactivates the child.
	/// </summary>
	bool UpdateVisibility(bool visible)
	{
		if (this.isVisible == visible)
		{
			return this.isVisible;
		}

		this.isVisible = visible;

		if (this.tweenID != 0)
		{
			LeanTween.cancel(this.tweenID);
			this.tweenID = 0;
		}

		if (visible)
		{
			this.child.gameObject.SetActive(true);
			this.child.localScale = Vector3.zero;

			this.tweenID = LeanTween.scale(this.child.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(()=>
			    {
				this.tweenID = 0;
			}).id;
		}
		else
		{
			this.tweenID = LeanTween.scale(this.child.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInExpo).setOnComplete(()=>
			    {
				this.tweenID = 0;
				this.child.gameObject.SetActive(false);
			}).id;
		}

		return this.isVisible;
	}

	public void OnClick()
	{
		// Clicks are ignored in tutorial or cinematic mode; otherwise the camera looks at the
		// attached character.
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() || ManagerBase<UIManager>.Instance.IsCinematicMode())
			return;

		var cameraController = GameManager.Scene.CameraController;

		cameraController.SetLookAtTarget(this.attachTo.position);
	}

	/// <summary>
	/// Returns true only while pond fishing has started and visitorID is in the contest player
	/// list, whatever its weight.
	/// </summary>
	public bool CalculateFishingResult()
	{
		if(ManagerBase<DataManager>.Instance.GetTown().IsPondFishingStarted() == true)
		{
			List<PondFishingPlayerData> pondFillList = ManagerBase<DataManager>.Instance.GetTown().FishingContest.PlayerList;
			
			fishingKg.gameObject.SetActive(false);
			bool bCrowned = false;
			for(int i = 0; i < pondFillList.Count; ++i)
			{
				if(pondFillList[i].PlayerID == this.visitorID)
				{
					// The total weight is scaled by 0.001 before display, so 2500 becomes 2.5;
					// zero hides the kg label.
					float weight = pondFillList[i].GetTotalWeight() * 0.001f;
					fishingKg.gameObject.SetActive(weight > 0f);
					if (weight > 0f) {
						fishingKg.text = StringUtil.GetWeight (weight);
						// Only with a positive weight, one of the first three list entries gets
						// crown sprite CrownNo1S, CrownNo2S or CrownNo3S.
						if(i < 3)
						{
							bCrowned = true;
							this.crown.spriteName = "CrownNo" + (i + 1) + "S";
						}
						
						//사람이름, kg
						fishingName.transform.localPosition = new Vector3 (fishingName.transform.localPosition.x, crown.transform.localPosition.y, fishingName.transform.localPosition.z);
					} else {
						fishingName.transform.localPosition = new Vector3 (fishingName.transform.localPosition.x, fishingKg.transform.localPosition.y, fishingName.transform.localPosition.z);
					}
					
					crown.gameObject.SetActive (bCrowned);
					
					if(bCrowned == true)
					{
						// The crown sits left of the name at x = -(width/2) - height/2 + 13; a
						// printed width of 100 and crown height 30 give -52, and the name moves to
						// x 18.
						Vector2 printedSize = fishingName.printedSize;
						
						//왕관, 이름위치 보정
						crown.transform.localPosition = new Vector3 (-(printedSize.x / 2f) - (crown.height / 2) + 13  ,crown.transform.localPosition.y, crown.transform.localPosition.z);
						fishingName.transform.localPosition = new Vector3 (18  ,fishingName.transform.localPosition.y, fishingName.transform.localPosition.z);
					}
					else
					{
						fishingName.transform.localPosition = new Vector3 (0, fishingName.transform.localPosition.y, fishingName.transform.localPosition.z);
					}
					
					return true;
				}
			}
		}
		return false;
	}

	public void UpdateFameIcon(int fameRef) {
	}
}
