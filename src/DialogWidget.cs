/*
 * Drives an NGUI dialog box that types an NPC's line character by character, splits it into pages
 * by the label's line limit, and then shows a button row that depends on the current view: choice
 * buttons, shop refresh, quest hand-in, timed order, or a plain Next/End pair. Callers set the
 * talker, the text and a view through SetChooseMode, SetEmptyView, SetRefreshItemView,
 * SetQuestData or SetTimeOrder. SetText parses inline markup into plain text plus style and
 * character markers, and ShowNewPage prepares the first page. Update types characters once the
 * per-character delay has passed, and TypeNextChar fires markers as their offsets are reached and
 * reveals buttons at the end of each page. Choices and page ends are sent as WorldEventManager
 * events or close the UI, and an action marker can open a nickname prompt that holds Next and End
 * until the server accepts the name.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

public class DialogWidget : WidgetBase
{
	/// <summary>
	/// Picks which button row appears once the last page is typed. None keeps Update and OnTouch
	/// idle, so typing starts only after a method here sets one of the other views.
	/// </summary>
	private enum DialogViewType
	{
		None = 0,
		Empty,
		Choose,
		ItemRefrsh,
		Custom,
		Quest,
	}
	
	/// <summary>
	/// Prefab cloned under Reward/Grid for every reward slot; it must have Grade, Value and Icon
	/// children, which SetQuestData and setReward look up by name.
	/// </summary>
	public GameObject questRewardSlot;
	private DialogViewType viewType = DialogViewType.None;
	/// <summary>
	/// Holds a single button, which SetChooseMode uses only when there is exactly one label.
	/// </summary>
	private GameObject[] optionButtons = new GameObject[1];
#region 스크립트 코드
	public string text;
	/// <summary>
	/// Seconds added to the wait after each typed character. periodDelayTime is added on top for
	/// any character in periodChars, space included, when enablePeriodDelay is set; for example '.'
	/// waits 0.025 + 0.09 = 0.115 s.
	/// </summary>
	float typeInterval = 0.025f;
	string periodChars = ".,!? ";
	float periodDelayTime = 0.09f;
	public bool enablePeriodDelay = true;

	public enum InlineTags {
		Emotion,
		FacialExpr,
		Action
	}

	/// <summary>
	/// A character-directed marker parsed from the text. pos is the offset in the stripped text at
	/// which TypeNextChar fires it, compared against currentCharIndexForAllPages.
	/// </summary>
	public class InlineTagBase {
		public InlineTags tag;
		public int pos;

		public InlineTagBase(InlineTags tag) {
			this.tag = tag;
		}
	}

	public class InlineTagEmotion : InlineTagBase {
		public EmotionState emotionState;
		/// <summary>
		/// True for the ';' form of the tag, which aims the marker at the player character instead
		/// of the talker.
		/// </summary>
		public bool listener;

		public InlineTagEmotion() : base(InlineTags.Emotion) {
		}
	}

	public class InlineTagFacialExpr : InlineTagBase {
		public FacialExpressions expr;
		/// <summary>
		/// Taken from the part after a comma in an [F..] tag, or 1 when there is no comma.
		/// </summary>
		public float duration;
		public bool listener;

		public InlineTagFacialExpr() : base(InlineTags.FacialExpr) {
		}
	}
	public class InlineTagAction : InlineTagBase {
		/// <summary>
		/// Raw body of an [A..] tag, stored without parsing.
		/// </summary>
		public string action;
		public bool listener;

		public InlineTagAction() : base(InlineTags.Action) {
		}
	}

	/// <summary>
	/// Event indexes for the choice buttons, kept in button order: [0] goes with yes or the single
	/// option, [1] with no. SetEmptyView clears it, and OnClickEnd acts only when it is empty.
	/// </summary>
	List<int> indexes = new List<int>();
	/// <summary>
	/// After UnescapeText, the text with every recognised tag removed; all recorded tag and style
	/// offsets index into this string.
	/// </summary>
	string unescapedText;
	/// <summary>
	/// Pages of at most guiSayText.maxLineCount lines each, with every line ending in '\n'.
	/// </summary>
	string[] pageTexts;
	/// <summary>
	/// Length of the page being typed. currentCharIndex == maxCharLength means the page is
	/// complete, which OnTouch and OnClickEnd require.
	/// </summary>
	int maxCharLength;
	/// <summary>
	/// Characters typed since the text was set, counted across pages and matched against tag
	/// offsets. Each page line gets back the '\n' that Split removed, so this count stays aligned
	/// with offsets in unescapedText.
	/// </summary>
	int currentCharIndexForAllPages;
	int currentCharIndex;
	int currentPageIndex = 0;
	/// <summary>
	/// Time.time of the last typed character; Update waits until this plus currentInterval has
	/// passed.
	/// </summary>
	float lastTypedTime;
	List<InlineTagBase> inlineTags = new List<InlineTagBase>();
	/// <summary>
	/// Parallel to styleFlags: each entry is the offset in unescapedText where that style switch
	/// applies. Both lists are in text order and are consumed by styleIndex.
	/// </summary>
	List<int> stylePositions = new List<int>();
	enum Style {
		Normal,
		Bold,
		Monolog,
		ClearMonolog
	};
	List<Style> styleFlags = new List<Style>();
	/// <summary>
	/// A non-zero value makes the NPC table row take priority over talker for the portrait, the
	/// name and the reported talker ID.
	/// </summary>
	public int speakerRefID = 0;

	/// <summary>
	/// Scene identity of the speaker; its CharacterBase and CharacterFace, when present, receive
	/// emotion, facial and murmur changes.
	/// </summary>
	public Identity talker = null;
	/// <summary>
	/// Delay accumulated by the last typed character; Update resets it before each character.
	/// </summary>
	float currentInterval;

	UITexture speakerFace;
	UILabel speakerName;
	UILabel guiSayText;
	UILabel guiQuestionText;
	GameObject yesButton;
	GameObject noButton;
	GameObject refreshButton;
	GameObject questButton;
	GameObject nextButton;
	GameObject endButton;
	GameObject questView;
	GameObject timeOrderView;
	
	/// <summary>
	/// Local Y the frame slides to in Start; OnHide slides it 270 lower, to -140, before hiding.
	/// </summary>
	const int moveValue = 130;
	Transform parent;
	
	/// <summary>
	/// Set by SetQuestData and cleared once an item hand-in is sent. While it holds an openable
	/// item-supply quest, ShowNewPage and UpdateButton count one extra page for the quest view.
	/// </summary>
	QuestData questData;
	/// <summary>
	/// Plays the same role for an open timed order, and is set to null after a box is supplied.
	/// </summary>
	QuavaRix.TimeOrder timeOrder = null;
	/// <summary>
	/// Box to supply. A value above zero makes OnClickQuest supply the timed order instead of
	/// handling questData.
	/// </summary>
	short timeOrderBoxNo = 0;
	/// <summary>
	/// Set after a completion text is shown, so that OnClickEnd closes the UI instead of sending
	/// NPC_DIALOG_NEXT.
	/// </summary>
	bool isFinish = false;
	
	/// <summary>
	/// True while the nickname prompt is open. Next and End then validate the name first and run
	/// again only after the server accepts it.
	/// </summary>
	bool isInputMode = false;
	
	/// <summary>
	/// Caches child objects by fixed hierarchy paths. A renamed child makes Find return null, and
	/// the following .gameObject or GetComponent then throws. The nickname prompt starts hidden
	/// until an InputName action tag opens it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		parent = transform.Find("Child");
		yesButton = parent.Find("Buttons/0_Yes").gameObject;
		noButton = parent.Find("Buttons/1_No").gameObject;
		refreshButton = parent.Find("Buttons/0_Refresh").gameObject;
		questButton = parent.Find("Buttons/0_Quest").gameObject;
		optionButtons[0] = parent.Find("Buttons/2_Option0").gameObject;
		
		nextButton = parent.Find("PageButtons/1_Next").gameObject;
		endButton = parent.Find("PageButtons/2_End").gameObject;
		speakerFace = parent.Find("Speaker/Face").GetComponent<UITexture>();
		speakerName = parent.Find("Speaker/Name").GetComponent<UILabel>();
		guiSayText = parent.Find("Views/Default/Say3").GetComponent<UILabel>();
		
		questView = parent.Find("Views/Quest").gameObject;
		timeOrderView = parent.Find("Views/TimeOrder").gameObject;
		
		guiSayText.text = String.Empty;
		
		parent.Find("Anchor/InputName").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs after Awake and before the first Update. It sizes the frame to WidgetManager's width,
	/// parses the current text, shows the speaker (with the phone overlay for phone quests) and
	/// slides the frame up over 0.3 s.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		transform.Find("Child/Frame").GetComponent<UIWidget>().width = WidgetManager.Instance.GetWidth();
		UnescapeText();
		SetTalker(speakerRefID, talker, questData != null && questData.IsPhone());
		
		LeanTween.moveLocalY(parent.gameObject, moveValue, 0.3f).setEase (LeanTweenType.easeInOutQuad);
	}
	
	protected override void OnShow() {
	}
	
	protected override bool OnHide() {
		// The frame slides down, and the widget is actually hidden by ForceHide when the 0.3 s
		// tween completes.
		LeanTween.moveLocalY(parent.gameObject, moveValue - 270 , 0.3f).setEase (LeanTweenType.easeInOutQuad).setOnComplete((object obj) =>{ForceHide();});

		return false;
	}

	/// <summary>
	/// Resolves the portrait and name in priority order: an NPC table row from speakerRefID, then
	/// an NPC talker, then a talking tree with no name. For an NPC talker the portrait key becomes
	/// the NPC name, '_' and the dweller grade when a dweller row exists.
	/// </summary>
	public void SetTalker(int speakerRefID, Identity talker, bool usePhone)
	{
		string spriteName = string.Empty;
		string npcName = string.Empty;
		
		if(speakerRefID != 0) {
			var npcTable = BlueprintStorage.Instance.Tables.Npc;
			
			var npc = npcTable[speakerRefID];
			if(npc != null) {
				spriteName = npc.Name;
				npcName = npc.L10N().ExtName;
			}
		}
		else if(talker != null && talker.instanceID.idType == IdentifierType.Npc)
		{
			spriteName = BlueprintStorage.Instance.Tables.Npc[talker.refID].Name;
			var dweller = BlueprintStorage.Instance.Tables.Dweller[talker.refID];
			if(dweller != null)
				spriteName = spriteName + "_" + dweller.Grade.ToString();

			npcName = talker.GetUIName();
		}
		else if(talker != null && talker.instanceID.idType == IdentifierType.Talktree)
		{
			spriteName = "TalkingTree";
			npcName = string.Empty;
		}		
		
		speakerFace.mainTexture = ResourceHelper.GetNpcIconTexture(spriteName);
		speakerFace.transform.Find("Phone").gameObject.SetActive(usePhone);
		speakerName.text = npcName;
		
		// GetTalker reads the speakerRefID and talker fields, not this method's parameters, so the
		// published ID follows the fields.
		DialogManager.Instance.DialogTalkerID = GetTalker();
	}
	
	/// <summary>
	/// Uses the same priority as SetTalker: a non-zero speakerRefID gives an Npc ID built from it,
	/// otherwise the talker's own ID, otherwise InvalidID.
	/// </summary>
	private InstanceID GetTalker()
	{
		if(speakerRefID != 0)
			return new InstanceID(IdentifierType.Npc, speakerRefID);
		return talker != null ? talker.instanceID : InstanceID.InvalidID;
	}

	/// <summary>
	/// Null or empty text becomes "..." so there is always something to type. UnescapeText zeroes
	/// lastTypedTime, so it is set afterwards to delay the first character by at least
	/// periodDelayTime.
	/// </summary>
	public void SetText(string text)
	{
		if(string.IsNullOrEmpty(text)) {
			text = "...";
		}

		this.text = text;
		UnescapeText();
		lastTypedTime = Time.time + periodDelayTime;
	}
	
	/// <summary>
	/// Hides every choice and action button, so UpdateButton shows only End on the last page.
	/// Clearing indexes is what lets OnClickEnd act.
	/// </summary>
	public void SetEmptyView()
	{
		viewType = DialogViewType.Empty;
		
		indexes.Clear();

		yesButton.SetActive(false);
		noButton.SetActive(false);
		refreshButton.SetActive(false);
		questButton.SetActive(false);
		
		for (int i = 0; i < optionButtons.Length; i++)
		{
			optionButtons[i].SetActive(false);
		}
		
		parent.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;

	}
	/// <summary>
	/// Cost shown on the refresh button and later sent by OnClickRefesh.
	/// </summary>
	private int shopUpdateCrystal;

	public void SetRefreshItemView(int spanHours)
	{
		viewType = DialogViewType.ItemRefrsh;
		yesButton.SetActive(false);
		noButton.SetActive(true);
		refreshButton.SetActive(true);
		questButton.SetActive(false);
		
		// Cost is the per-hour constant times spanHours, with a minimum of 1. For example, a
		// constant of 5 with 3 hours gives 15, while 0 hours still gives 1.
		shopUpdateCrystal = Mathf.Max(1, BlueprintStorage.Instance.GetConstantInt(ConstantType.ShopItemUpdateCostCrystal) * spanHours);
		refreshButton.transform.Find("Text").GetComponent<UILabel>().text = shopUpdateCrystal.ToNumberString();
		
		noButton.transform.Find("Text").GetComponent<UILabel>().text = StringUtil.GetUIString("Cancel");
	
		parent.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;
		
		// The double-click component follows the button's active state, which this method has just
		// switched on.
		GOHelper.GetComponent<TDoubleClickButton>(refreshButton.gameObject).enabled = refreshButton.activeSelf;
	}
	
	/// <summary>
	/// Hides the icon object when no texture exists for the name, so an unknown item shows no stale
	/// image.
	/// </summary>
	private void UpdateIcon(Transform icon, string iconName)
	{
		Texture texture = ResourceHelper.GetItemIconTextureByName(iconName);
		if (texture != null)
		{
			icon.gameObject.SetActive(true);
			icon.GetComponent<UITexture>().mainTexture = texture;
		}
		else
		{
			icon.gameObject.SetActive(false);
		}
	}	

	/// <summary>
	/// One label uses the option button; two or more use yes and no, and labels past the second are
	/// not shown. No labels leaves every button hidden. indexes must hold at least as many entries
	/// as there are buttons shown.
	/// </summary>
	public void SetChooseMode(List<string> labels, List<int> indexes, bool shuffle)
	{
		foreach (GameObject obj in optionButtons)
		{
			obj.SetActive(false);
		}
		
		yesButton.SetActive(false);
		noButton.SetActive(false);
		refreshButton.SetActive(false);
		questButton.SetActive(false);
		
		viewType = DialogViewType.Choose;
		
		this.indexes.Clear();
		this.indexes.AddRange(indexes);
		
		if(labels.Count == 1) {
			optionButtons[0].SetActive(true);
			optionButtons[0].GetComponentInChildren<UILabel>().text = labels[0];
		}
		else if(labels.Count >= 2) {
			List<GameObject> buttons = new List<GameObject>() { yesButton, noButton };
			if(shuffle)
				buttons.Shuffle();
			
			buttons[0].SetActive(true);
			buttons[0].GetComponentInChildren<UILabel>().text = labels[0];
			buttons[1].SetActive(true);
			buttons[1].GetComponentInChildren<UILabel>().text = labels[1];
			// When shuffling puts no first, that button carries labels[0], so the first two
			// indexes are swapped to keep each button's index with its label. With labels [A,B],
			// indexes [7,9] and order [no,yes], no shows A and OnClickNo sends 7.
			if(buttons[0] != yesButton) {
				int tmp = this.indexes[0];
				this.indexes[0] = this.indexes[1];
				this.indexes[1] = tmp;
			}
		}
		
		parent.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Prepares currentPageIndex for typing. The last index counts one extra page when an openable
	/// item-supply quest or an open timed order is pending. With 2 text pages pageMax becomes 2,
	/// and page 2 shows the quest or order view instead of text.
	/// </summary>
	void ShowNewPage() {
		timeOrderView.SetActive(false);
		questView.SetActive(false);
		
		int pageMax = pageTexts.Length - 1;
		if((questData != null && questData.IsOpenable() && questData.IsItemSupply(questData.currentActionId)) || (timeOrder != null && timeOrder.TimeOrderState == TimeOrderState.Open))
			++pageMax;
		
		// No text is loaded on the extra quest page, so maxCharLength stays at the 0 that
		// OnClickNext left and the page counts as fully typed. Buttons are shown at once.
		if(questData != null && questData.IsOpenable() && questData.IsItemSupply(questData.currentActionId) && pageMax == currentPageIndex)
		{
			questView.SetActive(true);
			UpdateButton();
		}
		else if(timeOrder != null && pageMax == currentPageIndex)
		{
			// A timed order that is not open arrives here on its last text page. Its text is
			// loaded, but the buttons are shown right away instead of after typing.
			if(timeOrder.TimeOrderState == TimeOrderState.Open)
			{
				timeOrderView.SetActive(true);
			}
			else
			{
				// 완료된 Quest의 Dialog 불러오는 부분
				if(pageTexts != null && pageTexts.Length > currentPageIndex && pageTexts[currentPageIndex] != null)
					maxCharLength = pageTexts[currentPageIndex].Length;
				else
					maxCharLength = 0;
				
				currentCharIndex = 0;
			}

			UpdateButton();
		}
		else
		{
			// Ordinary page: a null or out-of-range page gives length 0, and buttons stay hidden
			// until TypeNextChar finishes the page and calls UpdateButton.
			if(pageTexts != null && pageTexts.Length > currentPageIndex && pageTexts[currentPageIndex] != null)
				maxCharLength = pageTexts[currentPageIndex].Length;
			else
				maxCharLength = 0;
			
			currentCharIndex = 0;
			ClearButton();
		}

		// Each page starts from an empty label, and TypeNextChar appends to it.
		if(guiSayText != null) {
			guiSayText.text = string.Empty;
		}
	}
	
	void ClearButton()
	{
		parent.Find("Buttons").gameObject.SetActive(false);
		parent.Find("PageButtons").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Uses the same pageMax rule as ShowNewPage. On the last page the view type decides: Choose,
	/// ItemRefrsh and Quest show the action buttons, Custom shows none, and every other view shows
	/// only End. Earlier pages show Next.
	/// </summary>
	void UpdateButton()
	{
		int pageMax = pageTexts.Length - 1;
		if((questData != null && questData.IsOpenable() && questData.IsItemSupply(questData.currentActionId)) || (timeOrder != null && timeOrder.TimeOrderState == TimeOrderState.Open))
			++pageMax;
		
		if(currentPageIndex == pageMax)
		{
			if(viewType == DialogViewType.Choose || viewType == DialogViewType.ItemRefrsh || viewType == DialogViewType.Quest)
			{
				parent.Find("Buttons").gameObject.SetActive(true);
				parent.Find("PageButtons").gameObject.SetActive(false);	
			}
			else if(viewType == DialogViewType.Custom)
			{
				parent.Find("Buttons").gameObject.SetActive(false);
				parent.Find("PageButtons").gameObject.SetActive(false);	
			}
			else
			{
				parent.Find("Buttons").gameObject.SetActive(false);
				parent.Find("PageButtons").gameObject.SetActive(true);
				nextButton.SetActive(false);
				endButton.SetActive(true);
			}
		}
		else
		{
			if(currentPageIndex == 0)
			{
				parent.Find("Buttons").gameObject.SetActive(false);
				parent.Find("PageButtons").gameObject.SetActive(true);
			}
			else
			{
				parent.Find("Buttons").gameObject.SetActive(false);
				parent.Find("PageButtons").gameObject.SetActive(true);
			}
			nextButton.SetActive(true);
		}
	}

	// Finds the first opener such as "[E" from the given position. The third character picks the
	// target: ':' is the talker, ';' is the listener (the player character). Any other character
	// means this pass finds no tag of this kind.
	private int FindCharacterTag(string opener, int from, out bool listener)
	{
		listener = false;
		int found = unescapedText.IndexOf(opener, from);
		if(found == -1)
			return -1;
		// Reads the character right after the two-character opener, which is why these tags use a
		// tag length of 3.
		switch(unescapedText[found + 2]) {
		case ':':
			return found;
		case ';':
			listener = true;
			return found;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Rebuilds all parse and typing state from text, resetting every cursor and list so that a
	/// second call starts clean. Literal backslash-n sequences become line breaks, and tags are cut
	/// out while their offsets in the output are recorded. The result is then split into pages
	/// before ShowNewPage prepares page 0.
	/// </summary>
	void UnescapeText()
	{
		StringBuilder sb = new StringBuilder();

		inlineTags.Clear();
		stylePositions.Clear();
		styleFlags.Clear();
		styleIndex = 0;

		pageTexts = null;
		maxCharLength = 0;
		currentCharIndexForAllPages = 0;
		currentCharIndex = 0;
		currentPageIndex = 0;
		lastTypedTime = 0;

		// A literal \n followed by a real newline collapses into one break before the plain
		// literal \n is converted, so the pair does not produce two breaks.
		unescapedText = text.Replace("\\n\n", "\n");
		unescapedText = unescapedText.Replace("\\n", "\n");

		int searchStartPos = 0;
		int inlineTagCount = 0;

		// Each pass takes the earliest tag of any kind at or after searchStartPos, copies the
		// plain text before it and resumes after its ']'. When no opener or closing bracket
		// remains, the rest is copied unchanged and the loop ends.
		while(true) {
			int start = -1, end = -1;
			int type0Start = -1, type1Start = -1, type2Start = -1, type3Start = -1;
			int tagLength = 0;

			// Every kind of tag is looked for, and the one that opens earliest in the text is
			// taken in this pass.
			start = type0Start = unescapedText.IndexOf("[:", searchStartPos);
			tagLength = 2;

			#region 캐릭터 감정 표현 태그 "[E...]" 처리
			bool listener = false, tagListener;
			int tagStart = FindCharacterTag("[E", searchStartPos, out tagListener);
			// A later kind replaces the current pick only if it starts earlier, and it clears the
			// earlier kinds' starts so only one typeNStart stays set. For example, in "[A:x] [:B]"
			// the action tag wins this pass.
			if(tagStart != -1 && (start == -1 || tagStart < start)) {
				start = type1Start = tagStart;
				type0Start = -1;
				tagLength = 3;
				listener = tagListener;
			}
			#endregion
			#region 캐릭터 표정 표현 태그 "[F...]" 처리
			tagStart = FindCharacterTag("[F", searchStartPos, out tagListener);
			if(tagStart != -1 && (start == -1 || tagStart < start)) {
				start = type2Start = tagStart;
				type0Start = type1Start = -1;
				tagLength = 3;
				listener = tagListener;
			}
			#endregion
			#region 캐릭터 액션 태그 "[A...]" 처리
			tagStart = FindCharacterTag("[A", searchStartPos, out tagListener);
			if(tagStart != -1 && (start == -1 || tagStart < start)) {
				start = type3Start = tagStart;
				type0Start = type1Start = type2Start = -1;
				tagLength = 3;
				listener = tagListener;
			}
			#endregion

			if(start != -1) {
				end = unescapedText.IndexOf("]", start + tagLength);
			}

			if(end == -1) {
				sb.Append(unescapedText.Substring(searchStartPos));
				break;
			}

			#region 텍스트 표현 태그 "[:...]" 처리
			if(type0Start != -1) {
				// Offsets use sb.Length after the preceding text is copied, which is the offset of
				// the next visible character; "Hi [:B]there" records Bold at 3.
				sb.Append(unescapedText.Substring(searchStartPos, start - searchStartPos));
				string tag = unescapedText.Substring(start + tagLength, end - start - tagLength);
				switch(tag) {
				case "B":
					styleFlags.Add(Style.Bold);
					stylePositions.Add(sb.Length);
					break;
				case "b":
					styleFlags.Add(Style.Normal);
					stylePositions.Add(sb.Length);
					break;
				case "M":
					styleFlags.Add(Style.Monolog);
					stylePositions.Add(sb.Length);
					break;
				case "m":
					styleFlags.Add(Style.ClearMonolog);
					stylePositions.Add(sb.Length);
					break;
				default:
					// Unknown tags
					break;
				}
				searchStartPos = end + 1;
			}
			#endregion
			#region 캐릭터 감정 표현 태그 "[E...]" 처리
			else if(type1Start != -1) {
				sb.Append(unescapedText.Substring(searchStartPos, start - searchStartPos));
				string tag = unescapedText.Substring(start + tagLength, end - start - tagLength);
				// Enum.Parse throws ArgumentException when the tag body is not an EmotionState
				// name, which aborts the whole parse.
				EmotionState state = (EmotionState)Enum.Parse(typeof(EmotionState), tag);
				inlineTags.Add(new InlineTagEmotion { emotionState = state, pos = sb.Length, listener = listener });
				searchStartPos = end + 1;
			}
			#endregion
			#region 캐릭터 표정 표현 태그 "[F...]" 처리
			else if(type2Start != -1) {
				sb.Append(unescapedText.Substring(searchStartPos, start - searchStartPos));
				string tag = unescapedText.Substring(start + tagLength, end - start - tagLength);
				float duration = 1;
				// A body such as "Name,2.5" splits into the expression name and a duration of 2.5.
				// float.Parse throws on a malformed number, as Enum.Parse does on an unknown
				// expression.
				int pos = tag.IndexOf(',');
				if(pos != -1) {
					duration = float.Parse(tag.Substring(pos + 1));
					tag = tag.Substring(0, pos);
				}
				FacialExpressions state = (FacialExpressions)Enum.Parse(typeof(FacialExpressions), tag);
				inlineTags.Add(new InlineTagFacialExpr{ expr = state, pos = sb.Length, listener = listener, duration = duration });
				searchStartPos = end + 1;
			}
			#endregion
			#region 캐릭터 액션 태그 "[A...]" 처리
			else if(type3Start != -1) {
				sb.Append(unescapedText.Substring(searchStartPos, start - searchStartPos));
				string tag = unescapedText.Substring(start + tagLength, end - start - tagLength);
				inlineTags.Add(new InlineTagAction { action = tag, pos = sb.Length, listener = listener });
				searchStartPos = end + 1;
			}
			#endregion
		}

		unescapedText = sb.ToString();
		inlineTagIndex = 0;

		// Each page holds maxLineCount lines, so 5 lines with maxLineCount 3 give ceil(5/3) = 2
		// pages of 3 and 2 lines. Split returns at least one element, so there is always at least
		// one page.
		string[] lines = unescapedText.Split('\n');
		int PageCount = (int)Math.Ceiling((double)lines.Length / guiSayText.maxLineCount);
		pageTexts = new string[PageCount];

		int lineIndex = 0, lineInPage = 0, pageIndex = 0;
		while(lineIndex < lines.Length) {
			if(lineInPage == guiSayText.maxLineCount) {
				lineInPage = 0;
				++pageIndex;
				pageTexts[pageIndex] = String.Empty;
			}
			// pageTexts[0] starts null, and string += treats null as empty; later pages are set to
			// empty when the page rolls over.
			pageTexts[pageIndex] += lines[lineIndex];
			pageTexts[pageIndex] += "\n";
			++lineIndex;
			++lineInPage;
		}

		ShowNewPage();
	}

	int inlineTagIndex = 0;
	int styleIndex;

	/// <summary>
	/// Appends the next character of the current page and fires whatever is due at its offset.
	/// Style switches are checked before the counter advances, so a switch at offset 3 is written
	/// just before character 3. Inline tags are checked after it advances, so a tag at offset 3
	/// fires as character 2 is typed. At most one of each fires per character, so markers that
	/// share an offset spread over the following characters.
	/// </summary>
	char TypeNextChar()
	{
		UILabel label = guiSayText;
		char c = pageTexts[currentPageIndex][currentCharIndex];
		SoundManager.Instance.PlayTalk(c, 0.5f);

		// A new page begins with the murmur face and an NGUI colour tag, which the [-] at page end
		// closes.
		if(currentCharIndex == 0) {
			PlayMurmurFacialExpr();
			label.text += "[5F3214]";
		}

		if(stylePositions.Count > 0 && styleIndex < stylePositions.Count && currentCharIndexForAllPages >= stylePositions[styleIndex]) {
			// Bold and Monolog open the same colour tag, and Monolog also adds a quote.
			// ClearMonolog closes both the quote and the colour, while Normal closes only the
			// colour.
			switch(styleFlags[styleIndex]) {
			case Style.Bold:
				label.text += "[5F3214]";
				break;
			case Style.Monolog:
				label.text += "[5F3214]'";
				break;
			case Style.ClearMonolog:
				label.text += "'[-]";
				break;
			case Style.Normal:
				label.text += "[-]";
				break;
			}
			++styleIndex;
		}
		label.text += c;
		++currentCharIndex;
		++currentCharIndexForAllPages;
		currentInterval += typeInterval;
		if(enablePeriodDelay && periodChars.IndexOf(c) != -1) {
			currentInterval += periodDelayTime;
		}

		if(inlineTags.Count > 0 && inlineTagIndex < inlineTags.Count) {
			InlineTagBase itag = inlineTags[inlineTagIndex];
			if(currentCharIndexForAllPages >= itag.pos) {
				if(itag.tag == InlineTags.Emotion) {
					var iTagEmo = itag as InlineTagEmotion;
					// When the talker speaks, the tag has an effect only if talker has a
					// CharacterBase. A speaker shown only through speakerRefID has talker null.
					CharacterBase cb = iTagEmo.listener ? AvatarManager.Instance.GetPlayerCharacter() : (talker != null ? talker.GetComponent<CharacterBase>() : null);
					if(cb != null)
						CharacterHelper.ExpressEmotion(cb, iTagEmo.emotionState.ToString(), false);

					++inlineTagIndex;
				}
				else if(itag.tag == InlineTags.FacialExpr) {
					var iTagFacialExpr = itag as InlineTagFacialExpr;
					CharacterBase cb = iTagFacialExpr.listener ? AvatarManager.Instance.GetPlayerCharacter() : (talker != null ? talker.GetComponent<CharacterBase>() : null);
					if(cb != null)
						cb.ChangeFacialExpression(iTagFacialExpr.expr);

					++inlineTagIndex;
				}
				else if(itag.tag == InlineTags.Action) {
					InlineTagAction iTagFacialAction = itag as InlineTagAction;

					// Only the InputName action has an effect; any other action body is consumed
					// without one.
					if("InputName".Equals(iTagFacialAction.action) ) {
						InputName();
					}

					++inlineTagIndex;
				}
			}
		}
		
		// Page complete: the colour opened at index 0 is closed, the face returns to Idle and the
		// buttons for this page appear.
		if(currentCharIndex == maxCharLength) {
			label.text += "[-]";

			StopMurmurFacialExpr();
			UpdateButton();
		}
		return c;
	}

	/// <summary>
	/// Only a talker with a CharacterFace changes face, so a speaker given only by speakerRefID
	/// gets no murmur; StopMurmurFacialExpr follows the same rule.
	/// </summary>
	void PlayMurmurFacialExpr()
	{
		if(talker == null) 
			return;

		CharacterFace cf = talker.GetComponent<CharacterFace>();
		if(cf == null) 
			return;

		cf.ChangeFacialExpr("Murmur", false, true);
	}
                   	
	void StopMurmurFacialExpr()
	{
		if(talker == null) 
			return;

		CharacterFace cf = talker.GetComponent<CharacterFace>();
		if(cf == null) 
			return;

		cf.ChangeFacialExpr("Idle", false, true);
	}
	
	/// <summary>
	/// A tap advances only after the page is fully typed, through whichever of Next or End is
	/// active. Taps during typing are ignored.
	/// </summary>
	public void OnTouch()
	{
		if(viewType == DialogViewType.None)
			return;
		
		if(currentCharIndex == maxCharLength) {
			if(nextButton.activeInHierarchy)
				OnClickNext();
			else if(endButton.activeInHierarchy)
				OnClickEnd();
		}
	}
	
	public void OnClickYes()
	{
		// Outside the Choose view, yes and no simply close the dialog UI.
		if(viewType == DialogViewType.Choose)
			WorldEventManager.Instance.SendEvent(E_WIDGET_EVENT.NPC_DIALOG_CHOOSE_OPTION_CLICKED, indexes[0]);
		else
			UIManager.Instance.ChangeToBasicState();
	}
	
	public void OnClickNo()
	{
		if(viewType == DialogViewType.Choose)
			WorldEventManager.Instance.SendEvent(E_WIDGET_EVENT.NPC_DIALOG_CHOOSE_OPTION_CLICKED, indexes[1]);
		else
			UIManager.Instance.ChangeToBasicState();
	}
	
	public void OnClickRefesh()
	{
		// Sends the refresh with the cost from SetRefreshItemView and the current scene's building
		// ID, passing a callback that opens the diamond shop. The dialog returns to the basic UI
		// state at once without waiting for the reply.
		NetworkHelper.SendShopItemUpdateNow((int)ManagerBase<DataManager>.Instance.GetWorldScene().BuildingID.id, shopUpdateCrystal, 
		    delegate () 
			{
				UIManager.Instance.ShowDiamondShopWidget();
			}
		);
		
		UIManager.Instance.ChangeToBasicState();
	}
	
	public void OnClickNext()
	{
		// While the nickname prompt is open, the click becomes a validation. The passed action
		// runs OnClickNext again after the server accepts the name, when isInputMode is already
		// false.
		if(isInputMode)
		{
			OnInputEnd(GOAction.New(gameObject)
			           .OnLive(() => OnClickNext()) as GOAction
			           );
			return;
		}

		currentCharIndex = 0;
		// Zeroing maxCharLength before ShowNewPage lets an extra quest or order page, which loads
		// no text, count as fully typed.
		maxCharLength = 0;

		++currentPageIndex;
		ShowNewPage();
	}
	
	
	public void OnClickEnd()
	{
		if(isInputMode)
		{
			OnInputEnd(GOAction.New(gameObject)
			           .OnLive(() => OnClickEnd()) as GOAction
			           );
			
			return;
		}
		
		if(viewType == DialogViewType.None)
			return;
		
		// Acts only on a fully typed page with no pending choice. It asks for the next dialog
		// step, or closes the UI when a timed order is set or a completion text was shown.
		if(currentCharIndex == maxCharLength && indexes.Count == 0)
		{
			if(timeOrder == null && isFinish == false)
			{
				WorldEventManager.Instance.SendEvent(E_WIDGET_EVENT.NPC_DIALOG_NEXT);
			}
			else
			{
				UIManager.Instance.ChangeToBasicState();
			}
		}
	}

	public void OnOption0()
	{
		// With a single index it sends that index; with more it sends the third entry.
		if(indexes.Count == 1) {
			WorldEventManager.Instance.SendEvent(E_WIDGET_EVENT.NPC_DIALOG_CHOOSE_OPTION_CLICKED, indexes[0]);
		}
		else {
			WorldEventManager.Instance.SendEvent(E_WIDGET_EVENT.NPC_DIALOG_CHOOSE_OPTION_CLICKED, indexes[2]);
		}
	}	
	
	protected override void Update()
	{
		base.Update();
		
		if(viewType == DialogViewType.None)
			return;

		float valueCurrInterval = currentInterval;
		// Once lastTypedTime plus the last delay has passed, characters are typed in a loop until
		// the page is complete. currentInterval is reset before each one, so it ends up holding
		// only the last character's delay, which sets the wait before the next page types.
		if(lastTypedTime + valueCurrInterval < Time.time) {
			while(currentCharIndex < maxCharLength) {
				lastTypedTime = Time.time;

				currentInterval = 0f;
				TypeNextChar();
			}
		}
	}
	
	/// <summary>
	/// Shows the sub-frame and raises the panel depth. SetFrameStyleNormal hides the sub-frame but
	/// leaves the depth as this method set it.
	/// </summary>
	public void SetFrameStyleOnGui()
	{
		Transform sub = transform.Find("Child/Frame/SubFrame");
		sub.gameObject.SetActive(true);
		
		GOHelper.GetComponent<UIPanel>(gameObject).depth = 301;
	}
	
	public void SetFrameStyleNormal()
	{
		Transform sub = transform.Find("Child/Frame/SubFrame");
		sub.gameObject.SetActive(false);
	}

	/// <summary>
	/// Triggered by an InputName action tag during typing. It enables the anchor, opens the name
	/// field with a localized hint and points the touch arrow widget at it. The Count label stays
	/// hidden until OnInput, and OnInputEnd treats a hidden Count as no input.
	/// </summary>
	public void InputName()
	{
		EventLogManager.Instance.FirstTimeExperience("nickname_popup");
		isInputMode = true;
		parent.Find("Anchor").GetComponent<TAnchor>().enabled = true;
		parent.Find("Anchor/InputName").gameObject.SetActive(true);
		parent.Find("Anchor/InputName/Name/Count").gameObject.SetActive(false);
		
		string hint = StringUtil.GetUIString("Tutorial_ClickHere");
		UIInput input = parent.Find("Anchor/InputName/Name").GetComponent<UIInput>();
		input.defaultText = hint;
		input.selectAllTextOnFocus = false;
		
		ArrowWidget arrow = WidgetManager.Instance.ShowWidget("Touch Arrow Surface Widget") as ArrowWidget;
		arrow.GetComponent<TFollowTransform>().target = input.transform;
	}
	
	/// <summary>
	/// Shows the length counter, such as "4/12" for four characters against a limit of 12, and
	/// removes the arrow once the player types.
	/// </summary>
	public void OnInput()
	{
		UIInput input = parent.Find("Anchor/InputName/Name").GetComponent<UIInput>();
		parent.Find("Anchor/InputName/Name/Count").gameObject.SetActive(true);
		parent.Find("Anchor/InputName/Name/Count").GetComponent<UILabel>().text = input.value.Length + "/" + input.characterLimit.ToString();
		
		WidgetManager.Instance.HideWidget("Touch Arrow Surface Widget");
	}
	
	/// <summary>
	/// Validates the name and, if it passes, asks for confirmation. The return value is true once
	/// the question is shown, not when the name is saved. handler runs only after a Yes answer and
	/// a Success reply, which also clears isInputMode and hides the prompt.
	/// </summary>
	public bool OnInputEnd(GOAction handler)
	{
		var	name = parent.Find("Anchor/InputName/Name").GetComponent<UILabel>().text;
		string defaultText = parent.Find("Anchor/InputName/Name").GetComponent<UIInput>().defaultText;
		
		// The minimum-length check uses the label text before trimming, so surrounding spaces
		// count toward it.
		if(string.IsNullOrEmpty(name) || 
		   !parent.Find("Anchor/InputName/Name/Count").gameObject.activeSelf || 
		   name.Length < BlueprintStorage.Instance.GetConstantInt(ConstantType.NicknameLengthMin) ||
		   name == defaultText)
		{
			WidgetManager.Instance.Alert(AlertMessageType.Prohibition, "Alert_InputNickname");
			return false;
		}
		
		name = name.Trim();
		// After trimming, two adjacent spaces anywhere in the name are rejected.
		if(name.Contains("  ")) // 공백[ ] 2개 이상 들어간 이름.	
		{
			WidgetManager.Instance.Alert(AlertMessageType.Prohibition, "Alert_NickNamePattern");
			return false;
		}
		
		// The whole name must consist of digits, Latin letters, Hangul, CJK ideographs and spaces.
		if(!System.Text.RegularExpressions.Regex.IsMatch(name, @"^[0-9a-zA-Zㄱ-ㅎ가-힣一-龥 ]*$")) // 닉네임 필터링
		{
			WidgetManager.Instance.Alert(AlertMessageType.Prohibition, "Alert_NickNamePattern");
			return false;
		}
		
		// The name is also checked against the loaded filter word list before confirmation is
		// asked.
		List<string> filterWords = DataHelper.LoadNameFilter();				
		bool canUse = DataHelper.CanUseName( name, filterWords );
		if( !canUse )
		{
			WidgetManager.Instance.Alert(AlertMessageType.Prohibition, "Alert_Filter_Words");
			return false;
		}
		
		var input = parent.Find("Anchor/InputName/Name").GetComponent<UIInput>();
		input.isSelected = false;
		
		var question = WidgetManager.Instance.ShowWidget("Question Widget") as QuestionWidget;
		question.textAlignment = NGUIText.Alignment.Left;
		question.questionText = StringUtil.GetUIString("Question_NameSubmit", name);
		question.questionText2 = StringUtil.GetUIString("Question_NameSubmit2");
		question.resultCallback = GOAction<QuestionResult>.New(gameObject)
			.OnLive( result => {
				if( result == QuestionResult.Yes )
				{
					// Next is hidden while the change request is pending and shown again on any
					// non-success result, so the player can retry.
					nextButton.SetActive(false);
					NetworkHelper.SendAvatarNicknameChange( name,
					                                       GOAction<NicknameResult>.New(gameObject)
					                                       .OnLive(__ => {
						if(__ == NicknameResult.Success) {
							parent.Find("Anchor/InputName").gameObject.SetActive(false);
							isInputMode = false;
							WidgetManager.Instance.HideWidget("Touch Arrow Surface Widget");
							handler.Do();
						}
						else {
							nextButton.SetActive(true);
						}
					})
						.OnAlways( __ => {
							if(__ == NicknameResult.Success) {
								EventLogManager.Instance.FirstTimeExperience("nickname_created");
							}
						})
						);
				}
			})
			as GOAction<QuestionResult>;
		
		return true;
	}
	
	/// <summary>
	/// A null argument leaves the widget unchanged; otherwise the view becomes Quest. For an
	/// openable item-supply quest, the quest view shows the requested item and count as "Name X3"
	/// and the reward grid is rebuilt. The quest button is then set from the talk state for
	/// GetTalker's ID.
	/// </summary>
	public void SetQuestData(QuestData data)
	{
		int item = 0;
		int num = 0;
		int state = 0;
		
		if(data == null)
			return;
			
		questData = data;		
		viewType = DialogViewType.Quest;
		
		if (data.IsOpenable() && data.IsItemSupply(data.currentActionId))
		{
			string type;
			Transform root = questView.transform;
			
			data.GetActionData(data.currentActionId, out type, out item, out num, out state);
			
			Stuff itemTable = BlueprintStorage.Instance.Tables.Stuff[item];
			UpdateIcon(root.Find("Content/Icon"), itemTable.Name);
			root.Find("Content/Label").GetComponent<UILabel>().text = itemTable.L10N().ExtName + " X" + num;
			
			
			// RewardGrid
			Transform rewardGrid = root.Find("Reward/Grid");
			// Old slots are destroyed first, so repeated calls do not stack rewards.
			NGUITools.DestroyChildren(rewardGrid);
			
			// Currency rewards get a slot only when positive, in the fixed order Exp, Heart, Coin,
			// Crystal, Fame, with the grade sprite hidden.
			if(data.Exp > 0) {
				GameObject reward = NGUITools.AddChild(rewardGrid.gameObject, questRewardSlot);
				reward.name = "Exp";
				reward.transform.Find("Grade").gameObject.SetActive(false);
				reward.transform.Find("Value").GetComponent<UILabel>().text = data.Exp.ToNumberString();
				reward.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Exp");
			}
			
			if(data.Heart > 0) {
				GameObject reward = NGUITools.AddChild(rewardGrid.gameObject, questRewardSlot);
				reward.name = "Heart";
				reward.transform.Find("Grade").gameObject.SetActive(false);
				reward.transform.Find("Value").GetComponent<UILabel>().text = data.Heart.ToNumberString();
				reward.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Heart");
			}
			
			if(data.Coin > 0) {
				GameObject reward = NGUITools.AddChild(rewardGrid.gameObject, questRewardSlot);
				reward.name = "Coin";
				reward.transform.Find("Grade").gameObject.SetActive(false);
				reward.transform.Find("Value").GetComponent<UILabel>().text = data.Coin.ToNumberString();
				reward.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Coin");
			}
			
			if(data.Crystal > 0) {
				GameObject reward = NGUITools.AddChild(rewardGrid.gameObject, questRewardSlot);
				reward.name = "Crystal";
				reward.transform.Find("Grade").gameObject.SetActive(false);
				reward.transform.Find("Value").GetComponent<UILabel>().text = data.Crystal.ToNumberString();
				reward.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Crystal");
			}
			
			if(data.Fame > 0) {
				GameObject reward = NGUITools.AddChild(rewardGrid.gameObject, questRewardSlot);
				reward.name = "Fame";
				reward.transform.Find("Grade").gameObject.SetActive(false);
				reward.transform.Find("Value").GetComponent<UILabel>().text = data.Fame.ToNumberString();
				reward.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Fame");
			}
			
			// Item reward lists may be null. Each entry adds one slot, and only equipment passes a
			// grade.
			if(data.ArtifactReward != null)
			{
                foreach (var data2 in data.ArtifactReward)
				{
					setReward("FieldDeco", data2.Count, () => ResourceHelper.GetFieldDecoIconTextureById(data2.ItemRef));
				}
			}
			
			if(data.TicketReward != null)
			{
                foreach (var data2 in data.TicketReward)
				{
                    setReward("Stuff", data2.Count, () => ResourceHelper.GetTicketIconTextureById(data2.ItemRef));
				}
			}
			
			if(data.FurnitureReward != null)
			{
                foreach (var data2 in data.FurnitureReward)
				{
                    setReward("Furniture", data2.Count, () => ResourceHelper.GetFurnitureIconTextureById(data2.ItemRef));
				}
			}
			
			if(data.StuffReward != null)
			{
            	foreach (var data2 in data.StuffReward)
            	{
                    setReward("Stuff", data2.Count, () => ResourceHelper.GetStuffIconTextureById(data2.ItemRef));
            	}
			}

			if(data.EquipmentReward != null)
			{
				foreach (var data2 in data.EquipmentReward)
				{
                    setReward("Equip", data2.Count, () => ResourceHelper.GetEquipmentIconTextureById(data2.ItemRef), BlueprintStorage.Instance.Tables.Equipment[data2.ItemRef].Grade);
				}
			}

			// Lays out all the slots added above in one pass.
			root.Find("Reward/Grid").GetComponent<UIGrid>().Reposition();
		}
		
		QuestTalkState talkState = questData.GetTalkState(((int)GetTalker().id));
		UpdateQuestButton(talkState);
	}
	
	/// <summary>
	/// The quest button label is looked up by the talk state's name, so state Open uses key
	/// "Quest_DialogBtn_Open". The No button appears only in ItemSupplyClose.
	/// </summary>
	void UpdateQuestButton(QuestTalkState talkState)
	{
		yesButton.SetActive(false);
		noButton.SetActive(talkState == QuestTalkState.ItemSupplyClose);
		refreshButton.SetActive(false);
		questButton.SetActive(true);
		questButton.transform.Find("Text").GetComponent<UILabel>().text = StringUtil.GetUIString("Quest_DialogBtn_" + talkState.ToString());
	
		noButton.transform.Find("Text").GetComponent<UILabel>().text = StringUtil.GetUIString("Quest_DialogBtn_No");
	
		parent.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;
	}
	
	/// <summary>
	/// Adds one slot under the quest view's reward grid. The icon is replaced only when getTexture
	/// returns a texture, and the grade sprite is set through GUIUtil with Undefined as the
	/// default.
	/// </summary>
	void setReward(string name, short count, Core.Func<Texture> getTexture, QuavaRix.Blueprint.EquipmentGrade grade = QuavaRix.Blueprint.EquipmentGrade.Undefined)
	{
		Transform rewardGrid = questView.transform.Find("Reward/Grid");
		
		GameObject reward = NGUITools.AddChild(rewardGrid.gameObject, questRewardSlot);
		reward.name = name;
		reward.transform.Find("Value").GetComponent<UILabel>().text = count.ToNumberString();
		Texture max = getTexture();
		if(max != null)
			reward.transform.Find("Icon").GetComponent<UITexture>().mainTexture = max;
		GUIUtil.SetEquipmentGrade(reward.transform.Find("Grade").GetComponent<UISprite>(), grade);
	}
	
	/// <summary>
	/// A timed order with a box number takes priority. Otherwise the quest's talk state for the
	/// published DialogTalkerID picks accept, NPC talk or item hand-in, and any other state, or no
	/// quest at all, closes the UI.
	/// </summary>
	public void OnClickQuest()
	{
		if(timeOrder != null && timeOrderBoxNo > 0)
		{
			OnClickTimeOrderSupply();
		}
		else if(questData != null)
		{
			int npcId = (int)DialogManager.Instance.DialogTalkerID.id;
			
			switch(questData.GetTalkState(npcId))
			{
			case QuestTalkState.Open:
				QuestManager.Instance.AcceptQuest(questData);
				UIManager.Instance.ChangeToBasicState();
				break;				
			case QuestTalkState.NpcTalk:
				QuestManager.Instance.NpcTalk(npcId, questData);
				UIManager.Instance.ChangeToBasicState();
				break;										
			case QuestTalkState.ItemSupplyClose:
				QuestManager.Instance.NpcOrderSupply(npcId, questData);
			
				// The completion text is read before questData is cleared. Clearing it removes the
				// extra quest page from ShowNewPage, so the completion text ends on its own last
				// page.
				string text = questData.GetTalkString(QuestTalkState.Complete);
				
				questData = null;
			
				if(string.IsNullOrEmpty(text))
				{
					UIManager.Instance.ChangeToBasicState();
				}
				else
				{
					// SetEmptyView runs first so the completion pages end with End, and isFinish
					// makes that End close the UI.
					SetEmptyView();
					SetText(text);
				
					isFinish = true;
				}
				break;			
			default:
				UIManager.Instance.ChangeToBasicState();
				break;
			}
		}
		else
			UIManager.Instance.ChangeToBasicState();
	}
	
	/// <summary>
	/// Only the Open and Accepted states change the view. Open shows the offer text followed by the
	/// order view page. Accepted shows a progress line chosen by the number of closed boxes, from 0
	/// for Action1 up to 3 or more for Action4, along with the supply and No buttons.
	/// </summary>
	public void SetTimeOrder(QuavaRix.TimeOrder order, short boxNo = 0)
	{
		timeOrder = order;
		timeOrderBoxNo = boxNo;
		
		QuavaRix.Blueprint.TimeOrder timeOrderTable = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];
		QuavaRix.Blueprint.L10N.TimeOrderString stringTable = BlueprintStorage.Instance.Tables.L10N.TimeOrderString[timeOrderTable.StringID];
		
		if(timeOrder.TimeOrderState == TimeOrderState.Open)
		{
			SetText(stringTable.Open);
			SetTimeOrderView();
		}
		else if(timeOrder.TimeOrderState == TimeOrderState.Accepted)
		{
			// viewType is set before SetText because ShowNewPage may call UpdateButton at once for
			// a single-page text.
			viewType = DialogViewType.Quest;
			
			var list = timeOrder.BoxList.FindAll(a => a.BoxState == TimeOrderBoxState.Closed);
			switch(list.Count)
			{
			case 0:
				SetText(stringTable.Action1);
			break;
			case 1:
				SetText(stringTable.Action2);
				break;
			case 2:
				SetText(stringTable.Action3);
				break;
			default:
				SetText(stringTable.Action4);
				break;
			}
			
			UpdateTimeOrderButton();
		}
	}
	
	/// <summary>
	/// For an accepted order, shows the completion line counted from the closed boxes at call time:
	/// 1 uses Complete1, 2 Complete2, 3 Complete3 and any other count Complete4. timeOrder is then
	/// cleared and isFinish set, so End closes the UI. Any other state only resets to the empty
	/// view.
	/// </summary>
	public void OnTimeOrderBoxSupplyCompleted()
	{
		SetEmptyView();
		QuavaRix.Blueprint.TimeOrder timeOrderTable = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];
		QuavaRix.Blueprint.L10N.TimeOrderString stringTable = BlueprintStorage.Instance.Tables.L10N.TimeOrderString[timeOrderTable.StringID];
		
		if(timeOrder.TimeOrderState == TimeOrderState.Accepted)
		{
			var list = timeOrder.BoxList.FindAll(a => a.BoxState == TimeOrderBoxState.Closed);
			switch(list.Count)
			{
			case 1:
				SetText(stringTable.Complete1);
				break;
			case 2:
				SetText(stringTable.Complete2);
				break;
			case 3:
				SetText(stringTable.Complete3);
				break;
			default:
				SetText(stringTable.Complete4);
				break;
			}
			
			// Cleared only after SetText, because the table lookups and ShowNewPage's order checks
			// above still read it.
			timeOrder = null;
			isFinish = true;
		}
	}
	
	/// <summary>
	/// Fills the order view with the equipment and furniture rewards and the fame amount from the
	/// order's table row. The Custom view keeps both button rows hidden on that page.
	/// </summary>
	void SetTimeOrderView()
	{
		viewType = DialogViewType.Custom;
		
		QuavaRix.Blueprint.TimeOrder timeOrderTable = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef]; 
		Transform root = timeOrderView.transform;
		root.Find("Reward").GetComponent<TItemView>().SetItem(0, 0, 0, null, timeOrderTable.EquipmentReward, timeOrderTable.FurnitureReward, null, null, null);
		root.Find("Reward/Fame/Label").GetComponent<UILabel>().text = timeOrderTable.Fame.ToNumberString();
	}
	
	public void OnClickTimeOrderAccept()
	{
		// The request is skipped while the order data is locked, but the UI closes either way.
		if(!QuestManager.Instance.TimeOrderData.isLock)
		{
			NetworkHelper.SendTimeOrderAccept(QuestManager.Instance.TimeOrderData.TimeOrder.TimeOrderRef);
		}
		
		UIManager.Instance.ChangeToBasicState();
	}
	
	public void OnClickTimeOrderSupply()
	{
		// The supply request is sent from the reward popup's action, while the dialog switches to
		// the completion text immediately.
		if(!QuestManager.Instance.TimeOrderData.isLock)
		{
			UIManager.Instance.ShowQuestReward(null, 
				new Core.Action(()=>{
				NetworkHelper.SendTimeOrderSupply(QuestManager.Instance.TimeOrderData.TimeOrder.TimeOrderRef, timeOrderBoxNo);
				}), 
				true, 
				timeOrderBoxNo );
			
			OnTimeOrderBoxSupplyCompleted();
		}
	}
	
	/// <summary>
	/// Same button layout as UpdateQuestButton, labelled for supplying a timed order.
	/// </summary>
	void UpdateTimeOrderButton()
	{
		yesButton.SetActive(false);
		noButton.SetActive(true);
		refreshButton.SetActive(false);
		questButton.SetActive(true);
		questButton.transform.Find("Text").GetComponent<UILabel>().text = StringUtil.GetUIString("TimeOrder_DialogBtn_Supply");
	
		noButton.transform.Find("Text").GetComponent<UILabel>().text = StringUtil.GetUIString("TimeOrder_DialogBtn_No");
	
		parent.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;
	}
#endregion
}
