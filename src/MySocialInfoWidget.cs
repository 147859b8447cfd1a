using UnityEngine;
using System.Text;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// Popup showing the social profile of the avatar named by avatarID. Greeting, nickname and photo
/// editing are only reachable in the player's own town.
/// </summary>
public class MySocialInfoWidget : PopupBaseType1
{
	const int defauleFameRef = 1;

	/// <summary>
	/// 프로필 fame 정보
	/// </summary>
	public Transform	socialInfoView;

	/// <summary>
	/// 사진파일 선택할 수 있는 툴팁
	/// </summary>
	public Transform	pictureTooltip;

	/// <summary>
	/// 이름변경 툴팁
	/// </summary>
	public Transform	editNameTooltip;

	/// <summary>
	/// 사진을 보여주는 툴팁
	/// </summary>
	public Transform	pictureViewer;

	/// <summary>
	/// 레벨. 유저이미지 우측 상단
	/// </summary>
	public UILabel		level;

	/// <summary>
	/// 유저의 인사말
	/// </summary>
	public UIInput		userGreeting;

	/// <summary>
	/// 유저가 바꾸는 닉네임
	/// </summary>
	public UIInput		nickname;

	/// <summary>
	/// 삭제 버튼 enabler
	/// 이미지가 없을 경우 삭제비활성화를 표시하기위함
	/// </summary>
	public TButtonEnabler removePictureEnabler;

	/// <summary>
	/// 사진보기 버튼 enabler
	/// 이미지가 없을 경우 사진보기를 비활성화 하기위함
	/// </summary>
	public TButtonEnabler viewPictureEnabler;

	/// <summary>
	/// 정보를 보여줄 대상 아바타 아이디
	/// </summary>
	public long avatarID;

	/// <summary>
	/// 친구창에서 들어왔는지 여부
	/// </summary>
	public bool isConnectFromFriend;

	/// <summary>
	/// 새로운 WidgetBackScreen을 사용하는지를 알려줌.
	/// </summary>
	public bool		isExistBackWidget;

	/// <summary>
	/// 보여줄 대상 아바타의 정보
	/// </summary>
	SocialData			socialData;


	/// <summary>
	/// 아바타 이미지를 보여줄 미니컨트롤러
	/// </summary>
	AvatarLookView		avatarLookView;

	const int	tooltipBGSmall	= 180;

	const int	tooltipBGBig	= 250;

	/// <summary>
	/// 친구인지 아닌지 여부를 알려주는 게임오브젝트 이름
	/// </summary>
	const string noFriend	= "Frd_01No";
	const string myFollow	= "Frd_02You";
	const string myFriend	= "Frd_03I";
	const string weFriend	= "Frd_04We";

	/// <summary>
	/// 마지막으로 입력한 인사말
	/// </summary>
	string lastGreeting;


	protected override void Start()
	{
		base.Start();

		// 뷰
		SetupViewTransform( transform.Find("Child") );
	}
	
	protected override void OnUpdateView()
	{
		ResetLayOut();
	}

	public Transform GetProfileImageTarget()
	{
		return transform.Find("Child/BaseInfo/User/Icon/Frame");
	}

	/// <summary>
	/// 위젯 활성화시 각종 레이아웃을 재설정한다.
	/// </summary>
	void ResetLayOut()
	{
		avatarLookView = transform.Find("Child/BaseInfo/Character/BG").GetComponent<AvatarLookView>();
		avatarLookView.avatarAppearence = null;

		socialInfoView.Find("ShardName").GetComponent<UILabel>().text = string.Empty;

		ResidentData resident = ManagerBase<DataManager>.Instance.GetResident();

		// For the local resident, the preview is built from local data and cached at once, so no
		// network request or wait panel is needed.
		if ( resident.ID == avatarID )
		{
			this.socialData = new SocialData();
			this.socialData.SetAvatarPreview( resident, ManagerBase<DataManager>.Instance.GetHouse(), 0, 0 );
			ManagerBase<DataManager>.Instance.SetAvatarSocialInfo( avatarID, this.socialData );

			transform.Find("Child/WaitPanel").GetComponent<TWaitPanel>().Stop();

			ShowBaseInfo();
		}
		else
		{
			socialData	= ManagerBase<DataManager>.Instance.GetAvatarSocialInfo( avatarID );
			// A cached entry past CacheExpireAt is treated like a missing one. socialData stays
			// null until FetchData receives the reply.
			if ( socialData == null || socialData.CacheExpireAt < ManagerBase<NetworkManager>.Instance.Now )
			{
				socialData = null;	// 갱신이 필요하기때문에 다시 null을 세팅
				NetworkHelper.SendAvatarPreview( avatarID );
				transform.Find("Child/WaitPanel").GetComponent<TWaitPanel>().Play();
			}
			else if ( socialData.AvatarInfo == null )
			{
				ManagerBase<WidgetManager>.Instance.Alert( AlertMessageType.Prohibition, "Alert_UnknownUser" );
			}
			else
			{
				transform.Find("Child/WaitPanel").GetComponent<TWaitPanel>().Stop();
				ShowBaseInfo();
			}
		}

		// 백스크린 유무
		transform.Find("Child/Backscreen").gameObject.SetActive( isExistBackWidget );
	}

	/// <summary>
	/// Called when an avatar preview arrives. Replies for another avatar, or replies after data is
	/// already shown, are ignored, so a late or duplicate reply never redraws the view.
	/// </summary>
	public void FetchData( long fetchedAvatarID )
	{
		if ( fetchedAvatarID != avatarID )
		{
			return;
		}
		if ( socialData != null )
		{
			return;
		}

		viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Stop();

		socialData	= ManagerBase<DataManager>.Instance.GetAvatarSocialInfo( avatarID );
		// A reply with no AvatarInfo means the avatar could not be found, so the unknown-user
		// alert is shown instead of the profile.
		if ( socialData == null || socialData.AvatarInfo == null )
		{
			ManagerBase<WidgetManager>.Instance.Alert( AlertMessageType.Prohibition, "Alert_UnknownUser" );
		}
		else
		{
			ShowBaseInfo();
		}
	}

	void ShowBaseInfo()
	{
		transform.Find("Child/WaitPanel").gameObject.SetActive(false);

		MyAvatarData myAvatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

		// Character Appearance 설정
		SetCharacterAppearence();

		// fame 정보
		SetFameIcon(socialInfoView, myAvatarData.AvatarFame);

		// BaseInfo
		userGreeting.characterLimit = BlueprintStorage.Instance.GetConstantInt(ConstantType.GreetingLengthMax);
		userGreeting.selectAllTextOnFocus = false;
		
		// A greeting typed earlier in this widget wins over the stored one, so reopening the popup
		// before the server echoes the change still shows the edit; it is the player's own, so not
		// over another player's.
		if (lastGreeting != null && socialData.AvatarId == ManagerBase<DataManager>.Instance.GetMyAvatarID())
		{
			userGreeting.value = lastGreeting;
		}
		else
		{
			userGreeting.value = socialData.AvatarInfo.Greeting ?? string.Empty;
		}
		// The counter is read from the label text rather than from value. With an empty greeting
		// it may count the label's placeholder text instead.
		userGreeting.transform.Find("Edit/Label").GetComponent<UILabel>().text = userGreeting.label.text.Length.ToString() + "/" + userGreeting.characterLimit.ToString();

		socialInfoView.Find("ShardName").GetComponent<UILabel>().text	= socialData.AvatarInfo.ShardName;
		socialInfoView.Find("Name").GetComponent<UILabel>().text		= socialData.AvatarInfo.Nickname;
		level.text														= socialData.AvatarInfo.LevelPoint.ToNumberString();

		// The ratio is clamped to 1, so an Exp above MaxExp still shows a full bar. A zero Exp
		// shows an empty bar without dividing. For example, 150/100 gives 1 and 30/120 gives 0.25.
		float	expRatio = myAvatarData.Stat.Exp == 0 ? 0 : Mathf.Min( myAvatarData.Stat.Exp / (float)myAvatarData.Stat.MaxExp, 1f );
		socialInfoView.Find("EXP").GetComponent<UISlider>().value		= expRatio;
		socialInfoView.Find("EXP/Rate").GetComponent<UILabel>().text	= string.Format("{0}/{1}", myAvatarData.Stat.Exp.ToNumberString(), myAvatarData.Stat.MaxExp.ToNumberString());

		// RESOURCE
		Transform resource = socialInfoView.Find("SocialInfo");
		// Each Update* call runs twice, once for the null test and once for the value. An empty
		// label means that resource returned null.
		resource.Find("Water/Label").GetComponent<UILabel>().text	 = myAvatarData.UpdateWaterBucket()	    != null ? string.Format("{0}/{1}", myAvatarData.UpdateWaterBucket().FarmWaterBucketCount, BlueprintStorage.Const.MaxWaterCount)		: string.Empty;
		resource.Find("Letter/Label").GetComponent<UILabel>().text	 = myAvatarData.UpdateLetterPaper()	    != null ? string.Format("{0}/{1}", myAvatarData.UpdateLetterPaper().LetterPaperCount, BlueprintStorage.Const.MaxLetterCount)		: string.Empty;
		resource.Find("Feed/Label").GetComponent<UILabel>().text	 = myAvatarData.UpdateAquariumFeed()    != null ? string.Format("{0}/{1}", myAvatarData.UpdateAquariumFeed().AquariumFishFeedCount, BlueprintStorage.Const.MaxFeedCount)	: string.Empty;
		resource.Find("Hand/Label").GetComponent<UILabel>().text	 = myAvatarData.UpdateSpecialtyCount()	!= null ? string.Format("{0}/{1}", myAvatarData.UpdateSpecialtyCount().HandCount, BlueprintStorage.Const.MaxHandCount)			: string.Empty;
		resource.Find("Package/Label").GetComponent<UILabel>().text	 = myAvatarData.Ticket.FindItemByRefType(TicketType.PackageStamp, null).ToNumberString();

		transform.Find("Child/BaseInfo/Edit").gameObject.SetActive( ManagerBase<DataManager>.Instance.IsInMyTown() );

		transform.Find("Child/BaseInfo/GreetingInput").GetComponent<BoxCollider2D>().enabled = ManagerBase<DataManager>.Instance.IsInMyTown();
		transform.Find("Child/BaseInfo/GreetingInput/Edit").gameObject.SetActive( ManagerBase<DataManager>.Instance.IsInMyTown() );
		transform.Find("Child/BaseInfo/Camera").gameObject.SetActive( ManagerBase<DataManager>.Instance.IsInMyTown() );

		// User
		removePictureEnabler.enableButton = false;
		viewPictureEnabler.enableButton = false;
		socialInfoView.Find("User/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture(@"BlankProfile");
		// The callback is bound to this GameObject through OnLive, so a download that finishes
		// after the widget is gone does not touch its UI.
		GameManager.Tools.DownloadProfileThumbnail(socialData.AvatarId, GOAction<Texture2D>.New(gameObject).OnLive((texture) =>
		{
			 if (texture != null)
			 {
			 	// 다운로드 된 사진이 있는 경우 삭제와 사진보기를 활성화 한다.
				removePictureEnabler.enableButton = true;
				viewPictureEnabler.enableButton = true;
				socialInfoView.Find("User/Icon").GetComponent<UITexture>().mainTexture = texture;
			}
		}));

		socialInfoView.gameObject.SetActive(true);
	}

	private void SetCharacterAppearence()
	{
		CharacterAppearenceData appearenceData = new CharacterAppearenceData();
		appearenceData.Initialize();

		appearenceData.Gender			= socialData.AvatarInfo.Gender;
		appearenceData.HairColorRefID	= socialData.AvatarInfo.Outfit.HairColorRef;
		appearenceData.SkinColorRefID	= socialData.AvatarInfo.Outfit.SkinColorRef;

		appearenceData.SetEquipment( socialData.AvatarInfo.Outfit.HairRef );
		appearenceData.SetEquipment( socialData.AvatarInfo.Outfit.FaceRef );
		appearenceData.SetEquipment( socialData.AvatarInfo.Outfit.BodyRef );
		appearenceData.SetEquipment( socialData.AvatarInfo.Outfit.HeadAccRef );
		appearenceData.SetEquipment( socialData.AvatarInfo.Outfit.BodyAccRef );

		this.avatarLookView.avatarAppearence = appearenceData;

		// Drawing to the render texture only happens while expanded. Otherwise OnEndExpand draws
		// once the appearance is set.
		if (currentState == WidgetBaseEx.WidgetState.Expanded)
		{
			this.avatarLookView.ShowAppearence(false, 1f);
			this.viewTransform.Find("BaseInfo/Character/Mask").GetComponent<UITexture>().mainTexture = ManagerBase<UIManager>.Instance.characterViewRT;
		}
	}

	protected override void OnEndExpand()
	{
		// The appearance may not be set yet if the preview is still loading. In that case
		// SetCharacterAppearence draws it later.
		if (this.avatarLookView != null && this.avatarLookView.avatarAppearence != null)
		{
			this.avatarLookView.ShowAppearence(false, 1f);
			this.viewTransform.Find("BaseInfo/Character/Mask").GetComponent<UITexture>().mainTexture = ManagerBase<UIManager>.Instance.characterViewRT;
		}
	}

	protected override void OnBeginShrink()
	{
		if (this.avatarLookView != null && this.avatarLookView.avatarAppearence != null)
		{
			this.avatarLookView.HideAppearence();
			this.viewTransform.Find("BaseInfo/Character/Mask").GetComponent<UITexture>().mainTexture = null;
		}
	}

	protected override void OnEndShrink()
	{
		// The greeting is sent once, when the popup finishes closing, not on every keystroke.
		SubmitGreeting();
	}

	/// <summary>
	/// fame 정보
	/// </summary>
	/// <param name="targetView"></param>
	/// <param name="avatarFame"></param>
	void SetFameIcon(Transform targetView, AvatarFame avatarFame)
	{
		int myFameRef = avatarFame.FameRef;
		// The indexer is used directly, so a FameRef missing from the Fame table is not handled
		// here.
		Fame fameData = BlueprintStorage.Instance.Tables.Fame[myFameRef];

		StringBuilder	fameIcon = new StringBuilder( fameData.FameIcon );
		fameIcon.Append("_30");
		targetView.Find("Fame").GetComponent<UISprite>().spriteName = fameIcon.ToString();
		targetView.Find("Fame/Label").GetComponent<UILabel>().text = fameData.L10N().ExtName;
		targetView.Find("Fame/Label-Point").GetComponent<UILabel>().text = avatarFame.FamePoint.ToNumberString();
	}

	/// <summary>
	/// 닫기 버튼 클릭
	/// </summary>
	public void OnClickClose()
	{
		// 확대상태가 아니면 버튼 클릭에 대한 반응을 하지 않음
		if (! IsExpanded())
		{
			return;
		}

		// With its own back screen the widget only hides itself. Otherwise the whole UI returns to
		// the basic state, and reopens the friend list if that is where the popup was opened from.
		if (isExistBackWidget == true)
		{
			Hide();
		}
		else
		{
			// 원래의 상태로 돌린다.
			ManagerBase<UIManager>.Instance.ChangeToBasicState();			
			if (isConnectFromFriend)
			{
				ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Friend Widget", GUIViewOption.Default | GUIViewOption.NoDim | GUIViewOption.CloseOnTouchBG));
			}
		}
	}

	//점프로 인한 버튼 동작
	public void OnNavigateBack()
	{
		OnClickClose();
	}

	///<summary>
	/// 프로필 버튼을 클릭하면 툴팁이 활성화
	/// </summary>
	public void OnClickProfile()
	{
		// 내 아바타가 아닐경우 사진 따위를 보여줄필요가 없다.
		if ( !ManagerBase<DataManager>.Instance.IsInMyTown() )
		{
			return;
		}

		//등록, 보기 툴팁 활성화
		pictureTooltip.gameObject.SetActive(true);
	}

	/// <summary>
	/// 나의 장미정보 버튼을 눌렀을 경우
	/// 장미정보 위젯을 활성화한다.
	/// </summary>
	public void OnClickRoseManager()
	{
		// 장미정보 위젯 활성화
		ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Rose Info Widget", GUIViewOption.Default));
	}

	public void OnClickEditName()
	{
		if ( socialData.AvatarId != ManagerBase<DataManager>.Instance.GetMyAvatarID() )
		{
			return;
		}

		// 닉네임 수정툴팁 활성화
		editNameTooltip.gameObject.SetActive(true);
		editNameTooltip.transform.Find("NameInput/Label").GetComponent<UILabel>().text = socialData.AvatarInfo.Nickname;
		editNameTooltip.transform.Find("NameInput/Edit/Label").GetComponent<UILabel>().text = nickname.label.text.Length.ToString() + "/" + nickname.characterLimit.ToString();

		UILabel label = editNameTooltip.transform.Find("Button/Crystal/Label").GetComponent<UILabel>();
		label.color = Color.white;
		// The first two nickname changes are free. From the third change on, the crystal cost is
		// shown, in red when the player cannot afford it.
		if (ManagerBase<DataManager>.Instance.GetMyAvatar().NicknameChangeCount < 2)
		{
			label.text = StringUtil.GetUIString("Free");
		}
		else
		{
			int nicknameChangeCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.NicknameChangeCrystal); 
			label.text = nicknameChangeCrystal.ToNumberString();
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < nicknameChangeCrystal)
			{
				label.color = Color.red;
			}
		}
	}

	void SubmitGreeting()
	{
		// 모드가 봐도 되는 상황에서만
		if ( socialData == null || !ManagerBase<DataManager>.Instance.IsInMyTown() || socialData.AvatarId != ManagerBase<DataManager>.Instance.GetMyAvatar().ID)
		{
			return;
		}

		var oldGreeting = socialData.AvatarInfo.Greeting ?? string.Empty;
		// The chat filter runs before the comparison, so input that filters back to the stored
		// greeting sends nothing.
		var newGreeting = DataHelper.ApplyFilter(userGreeting.value, ManagerBase<DataManager>.Instance.GetChatFilter());

		if ( oldGreeting != newGreeting )
		{
			// A filtered result longer than GreetingLengthMax is silently dropped and never sent.
			if (newGreeting.Length <= BlueprintStorage.Instance.GetConstantInt(ConstantType.GreetingLengthMax))
			{
				socialData.AvatarInfo.Greeting = newGreeting;
				NetworkHelper.SendAvatarGreetingChange( newGreeting );
			}
		}
	}

	public void OnChangeGreeting()
	{
		// 확대상태가 아니면 아무런 키이벤트도 처리하지 않는다.
		if (!IsExpanded())
		{
			return;
		}

		// The 1 passed here is kept as is. The field's counter and lastGreeting are taken after
		// this replacement.
		userGreeting.value = GUIUtil.ReplaceEnterKeyString(userGreeting.value, 1);
		userGreeting.transform.Find("Edit/Label").GetComponent<UILabel>().text = userGreeting.value.Length.ToString() + "/" + userGreeting.characterLimit.ToString();
		
		// 인사말을 대입해 둔다. 보여줄때 그 값이 우선한다.
		lastGreeting = userGreeting.value;
	}

	public void OnSubmitNickName()
	{
		// 확대상태가 아니면 아무런 키이벤트도 처리하지 않는다.
		if (!IsExpanded())
		{
			return;
		}

		nickname.value = GUIUtil.ReplaceEnterKeyString(nickname.value, 1);
		nickname.transform.Find("Edit/Label").GetComponent<UILabel>().text = nickname.value.Length.ToString() + "/" + nickname.characterLimit.ToString();
	}

	///<summary>
	/// 사진보기, 등록 툴팁을 모두 감춤
	/// </summary>
	public void OnClickEmpty()
	{
		pictureTooltip.gameObject.SetActive(false);
		editNameTooltip.gameObject.SetActive(false);
	}

	/// <summary>
	/// 이름바꾸기 OK 버튼을 클릭하였을때의 행동
	/// </summary>
	public void OnClickNameChange()
	{
		string name = nickname.value;

		// 닉네임 체크.
		// 1. 최소자가 체크를 했고, 2. 기존에 있던 닉네임과 달라야 함.
		if ( string.IsNullOrEmpty(name) || name.Length < BlueprintStorage.Instance.GetConstantInt(ConstantType.NicknameLengthMin) || name == socialData.AvatarInfo.Nickname)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_InputNickname");
			return;
		}

		// After trimming, the remaining checks and the request all use the trimmed name.
		name = name.Trim();

		// 2 or more are blank cannot use
		if ( name.Contains("  ") )
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NickNamePattern");
			return;
		}

		// 정규식 체크
		// 알파벳 및 한글 대소문자, 숫자만 입력됨.
		if ( !System.Text.RegularExpressions.Regex.IsMatch(name, @"^[0-9a-zA-Zㄱ-ㅎ가-힣一-龥 ]*$") )
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NickNamePattern");
			return;
		}

		var regex = DataHelper.LoadNameFilter();
		bool canUse = DataHelper.CanUseName(name, regex);

		if (!canUse)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_Filter_Words");
			return;
		}

		// 크리스탈이 부족한경우에는 다이아몬드 구입 화면을 보여준다.
		if (ManagerBase<DataManager>.Instance.GetMyAvatar().NicknameChangeCount >= 2 && ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < BlueprintStorage.Instance.GetConstantInt(ConstantType.NicknameChangeCrystal))
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
			return;
		}	

		// 버튼 비활성화
		editNameTooltip.Find("Button").GetComponent<TButtonEnabler>().enableButton = false;

		// 닉네임 변경 해도 될지 물어보기.
		QuestionWidget question = ManagerBase<WidgetManager>.Instance.ShowWidget("Question Widget") as QuestionWidget;
		question.questionText = StringUtil.GetUIString("Question_NameSubmit", name);

		GameObject actionHost = gameObject;
		question.resultCallback = GOAction<QuestionResult>.New(actionHost)
		.OnLive((result) =>
			{
				// 예 입력시 서버에 닉네임 변경 요청.
				if (result == QuestionResult.Yes)
				{
					NetworkHelper.SendAvatarNicknameChange(name,
					GOAction<NicknameResult>.New(actionHost).OnLive((protoResult) =>
					{
						// 버튼 활성화
						editNameTooltip.Find("Button").GetComponent<TButtonEnabler>().enableButton = true;

						// 성공
						if ( protoResult == NicknameResult.Success )
						{
							editNameTooltip.gameObject.SetActive(false);
							socialData.AvatarInfo.Nickname = name;
							NickNameChangeCompleted();
						}
					})

					.OnDead((protoResult) =>
					{
						if (protoResult == NicknameResult.Success)
						{
							socialData.AvatarInfo.Nickname = name;
						}
					}));
				}
				// 아니오 입력시에는 취소.
				else
				{
					// 버튼 활성화
					editNameTooltip.Find("Button").GetComponent<TButtonEnabler>().enableButton = true;
				}
			});
	}

	/// <summary>
	/// 나의 정보를 표시하는 윈도우에서 이름 변경을 완료하였을때의 행동
	/// </summary>
	void NickNameChangeCompleted()
	{
		// 닉네임을 바꿔준다.
		viewTransform.Find("BaseInfo/Name").GetComponent<UILabel>().text = socialData.AvatarInfo.Nickname;

		// 닉네임 변경  Alert
		ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_NickNameChanged");
	}

	/// <summary>
	/// "Take a picture" 버튼을 클릭하였을 경우
	/// </summary>
	public void OnClickTakePicture()
	{
		// 앨범보기, 등록 툴팁 숨기기.
		pictureTooltip.gameObject.SetActive(false);

		PhotoSelector cameraSelector = GameManager.Tools.photoSelector;
		cameraSelector.StartCamera(OnLoadPicture);
	}

	/// <summary>
	/// "Choose picture" 버튼을 클릭하였을 경우
	/// </summary>
	public void OnClickCameraAlbum()
	{
		// 앨범보기, 등록 툴팁 숨기기.
		pictureTooltip.gameObject.SetActive(false);

		PhotoSelector albumSelector = GameManager.Tools.photoSelector;
		albumSelector.StartAlbum(OnLoadPicture);
	}

	private void OnLoadPicture( Texture2D tex )
	{
		// Two sizes are made from one pick: a 128x128 thumbnail and a 512x512 image for the
		// viewer.
		Texture2D thumbnail = GUIUtil.ResizeAndCrop( tex, 128, 128 );
		Texture2D hq		= GUIUtil.ResizeAndCrop( tex, 512, 512 );
		long avatarID		= ManagerBase<DataManager>.Instance.GetMyAvatarID();

		GameObject actionHost = this.gameObject;

		GameManager.Tools.profileUploader.Upload(avatarID, thumbnail,

		GOAction<bool>.New(actionHost).OnLive((thumbnaleOkay) =>
		{
			if (thumbnaleOkay)
			{
				UpdateMyProfileThumbnail(thumbnail);
			}
		})

		.OnAlways((thumbnaleOkay) =>
		{
			if (thumbnaleOkay)
			{
				GameManager.Tools.profileDownloader.UpdateCache(avatarID, thumbnail);
				// The high-quality upload starts only after the thumbnail upload succeeds. It is
				// stored with the "postfix=h" variant that OnClickRemovePicture also deletes.
				GameManager.Tools.profileHQUploader.Upload(avatarID, hq, 
				
					GOAction<bool>.New(actionHost).OnLive((hqOkay) =>
					{
						this.viewPictureEnabler.enableButton = hqOkay;
						this.removePictureEnabler.enableButton = hqOkay;
					})

					.OnAlways((hqOkay) =>
					{
						if (hqOkay)
						{
							GameManager.Tools.profileHQDownloader.UpdateCache(avatarID, hq);
						}
					}), "postfix=h" );
				
				ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.UI_MY_PROFILE_PICTURE_UPLOADED);
			}
		}), null);
	}

	/// <summary>
	/// "Remove picture" 버튼을 클릭하였을 경우
	/// </summary>
	public void OnClickRemovePicture()
	{
		//사진보기, 등록 툴팁을 숨김.
		pictureTooltip.gameObject.SetActive(false);

		// 캐시에서 사진 삭제
		long avatarID = ManagerBase<DataManager>.Instance.GetMyAvatarID();

		// The local caches are cleared first, and the blank image is shown without waiting for the
		// server deletes to finish.
		GameManager.Tools.profileDownloader.DeleteCache( avatarID );
		GameManager.Tools.profileHQDownloader.DeleteCache( avatarID );
		GameManager.Tools.profileUploader.Delete( avatarID, null, null );
		GameManager.Tools.profileHQUploader.Delete( avatarID, null, "postfix=h" );

		UpdateMyProfileThumbnail( ResourceHelper.GetMiscTexture(@"BlankProfile") );

		// 삭제버튼 비활성화, 사진보기 버튼 비활성화.
		removePictureEnabler.enableButton = false;
		viewPictureEnabler.enableButton = false;
	}

	/// <summary>
	/// 나의 정보를 표시하는 윈도우의 나의 이미지 변경 요청
	/// </summary>
	/// <param name="tex"></param>
	public void UpdateMyProfileThumbnail(Texture tex)
	{
		viewTransform.Find("BaseInfo/User/Icon").GetComponent<UITexture>().mainTexture = tex;
	}

	/// <summary>
	/// 등록된 사진을 볼 수 있는 창
	/// </summary>
	public void OnClickViewPicture()
	{
		// 사진보는	버튼이 활성화된 상태일때만 아래 동작을 한다.
		if (viewPictureEnabler.enableButton)
		{
			pictureTooltip.gameObject.SetActive(false);

			//사진을 보여주는 윈도우 활성화
			pictureViewer.gameObject.SetActive(true);
			pictureViewer.Find("Image").GetComponent<UITexture>().mainTexture = null;

			// If there is no high-quality image, the viewer falls back to whatever texture the
			// profile icon currently shows.
			GameManager.Tools.DownloadProfileHQ( avatarID, GOAction<Texture2D>.New(gameObject).OnLive((tex) =>
			{
			 	if (tex == null)
				{
					pictureViewer.Find("Image").GetComponent<UITexture>().mainTexture = viewTransform.Find("BaseInfo/User/Icon").GetComponent<UITexture>().mainTexture;
				}
				else
				{
					pictureViewer.Find("Image").GetComponent<UITexture>().mainTexture = tex;
				}
			}) );
		}
	}

	/// <summary>
	/// 사진보기에서 창을 닫을때
	/// </summary>
	public void OnClickClosePicture()
	{
		pictureViewer.gameObject.SetActive(false);
	}

	public void OnClickShortcutToEquipmentBoost()
	{
		OnClickClose();
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Equipment Category Widget", GUIViewOption.Default);		
	}
}
