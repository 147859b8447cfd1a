/*
 * Shows the rewards from collecting a random box in a popup and hands the collected changes to the
 * job system when the popup is closed. ResetLayout sets the title and stores the reward and the
 * server reply. The view update then calls UpdateRayout, which fills at most three grid slots from
 * those stored rewards. OnClickClose, or back navigation, applies the stored reply's asset, mail,
 * achievement and box changes. It also queues a refresh of the random box widget if that widget is
 * open, and hides the popup.
 */
using UnityEngine;
using Core;
using QuavaRix;

public class RandomBoxRewardWidget : PopupBaseType1
{
    /// <summary>
    /// Grid whose first three children are the reward slots; each child needs "Grade", "Icon" and
    /// "Qtys" children.
    /// </summary>
    public UIGrid		uiGrid;
	
    /// <summary>
    /// Rewards shown by UpdateRayout; null leaves every slot hidden.
    /// </summary>
    private RandomBoxReward		boxReward;
    /// <summary>
    /// Server reply applied on close; null skips every change and the event log, but the box widget
    /// refresh and Hide still happen.
    /// </summary>
    private RandomBoxRewardCollectAck	payloadObj;

    //-- Widget interface
    protected override void Start()
    {
        base.Start();
        // The expand and shrink animation acts on the "Child" transform, not on the root.
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnBeginExpand()
    {
        // The backscreen is shown for this popup's panel while expanding and removed again in
        // OnBeginShrink, so the two calls stay paired.
        ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>());
    }

    protected override void OnBeginShrink()
    {
        ManagerBase<WidgetManager>.Instance.HideBackscreen();
    }

    protected override void OnUpdateView()
    {
        UpdateRayout();
    }

    /// <summary>
    /// Only stores its arguments and sets the title; UpdateRayout reads the stored fields, so the
    /// slots show whatever was last passed here.
    /// </summary>
    public void ResetLayout(RandomBoxReward boxReward, RandomBoxRewardCollectAck payloadObj)
    {
        // UI Title
        RandomBox randomBox = ManagerBase<DataManager>.Instance.GetMyAvatar().RandomBox;
        WidgetTitle title = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
        // Title is the localized name of the ticket that the avatar's current box refers to. It
        // assumes the avatar still has a RandomBox at this point.
        title.SetString(BlueprintStorage.Instance.Tables.Ticket[randomBox.RandomBoxRef].L10N().ExtName);

        // Init
        this.boxReward = boxReward;
        this.payloadObj = payloadObj;
    }

    /// <summary>
    /// 랜덤박스 리워드 UI의 레이아웃을 업데이트 합니다
    /// </summary>
    private void UpdateRayout()
    {
        // All slot deactivate
        for (int i = 0; i < uiGrid.transform.childCount; i++)
        {
            // Every slot is hidden first, so slots left over from an earlier reward stay hidden
            // when this reward has fewer entries.
            uiGrid.transform.GetChild(i).gameObject.SetActive(false);
        }

		if (boxReward == null) 
			return;
			    
		// Shared slot counter for all categories below. Categories are filled in a fixed order:
		// Exp, Coin, Heart, Crystal, stuff, equipment, furniture, artifact, then ticket. Filling
		// stops at three slots. Example: one Exp, one Coin and two StuffReward entries fill slot 0
		// with Exp, slot 1 with Coin and slot 2 with the first stuff item; the second stuff item
		// is not shown.
		int index = 0;
		// Plain value categories (Exp, Coin, Heart, Crystal) use a fixed named icon and the raw
		// value as the quantity text.
		if (boxReward.Exp != null) {
			for (int i = 0; i < boxReward.Exp.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Exp");
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.Exp[i].ToString();

				index++;
			}
		}

		if (boxReward.Coin != null) {
			for (int i = 0; i < boxReward.Coin.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Coin");
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.Coin[i].ToString();
				index++;
			}
		}

		if (boxReward.Heart != null) {
			for (int i = 0; i < boxReward.Heart.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Heart");
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.Heart[i].ToString();
				index++;
			}
		}

		if (boxReward.Crystal != null) {
			for (int i = 0; i < boxReward.Crystal.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Crystal");
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.Crystal[i].ToString();
				index++;
			}
		}

		// Item categories look up the icon by the item's ItemRef and use the entry's Count as the
		// quantity.
		if (boxReward.StuffReward != null) {
			for (int i = 0; i < boxReward.StuffReward.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(boxReward.StuffReward[i].ItemRef);
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.StuffReward[i].Count.ToString();
				index++;
			}
		}

		if (boxReward.EquipmentReward != null) {
			for (int i = 0; i < boxReward.EquipmentReward.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				// The Grade sprite gets the grade read from the Equipment table for this ItemRef,
				// after the line above has deactivated it.
				GUIUtil.SetEquipmentGrade(e.Find("Grade").GetComponent<UISprite>(), BlueprintStorage.Instance.Tables.Equipment[boxReward.EquipmentReward[i].ItemRef].Grade);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureById(boxReward.EquipmentReward[i].ItemRef);
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.EquipmentReward[i].Count.ToString();
				index++;
			}
		}

		if (boxReward.FurnitureReward != null) {
			for (int i = 0; i < boxReward.FurnitureReward.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFurnitureIconTextureById(boxReward.FurnitureReward[i].ItemRef);
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.FurnitureReward[i].Count.ToString();
				index++;
			}
		}

		if (boxReward.ArtifactReward != null) {
			for (int i = 0; i < boxReward.ArtifactReward.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFieldDecoIconTextureById(boxReward.ArtifactReward[i].ItemRef);
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.ArtifactReward[i].Count.ToString();
				index++;
			}
		}

		if (boxReward.TicketReward != null) {
			for (int i = 0; i < boxReward.TicketReward.Count; ++i) {
				if (3 <= index)
					break;

				Transform e = uiGrid.transform.GetChild(index);
				e.gameObject.SetActive(true);
				e.Find("Grade").gameObject.SetActive(false);
				
				e.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(boxReward.TicketReward[i].ItemRef);
				e.Find("Qtys").GetComponent<UILabel>().text = boxReward.TicketReward[i].Count.ToString();
				index++;
			}
		}

        // Repositions the grid so the active slots are laid out after the activation changes.
        uiGrid.Reposition();
    }

    /// <summary>
    /// 닫기 버튼
    /// </summary>
    public void OnClickClose()
    {
        // Closing is ignored unless the popup is expanded, so the changes below are applied at
        // most once per expand.
        if (IsExpanded())
        { 
            if(payloadObj != null)
            {
                // Screen point of the popup's icon; the acquire and non-asset jobs take it as
                // their starting position.
                Vector2 fromPosition = GUIUtil.UIWorldToUIScreenPoint(transform.Find("Child/Icon").position);

                // 애셋 획득 처리
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(payloadObj.MoneyChangeList)
                    .Set(payloadObj.SiloChangeList)
                    .Set(payloadObj.BarnChangeList)
                    .Set(payloadObj.ClothBagChangeList)
                    .Set(payloadObj.FurnitureChangeList)
                    .Set(payloadObj.LevelChangeList)
                    .Set(payloadObj.TicketChangeList)
                    .Set(payloadObj.ArtifactChangeList);
                // Acquire job runs only when at least one of the eight change lists put into
                // assetArgs carries data.
                if (!assetArgs.IsEmpty())
                    JobHelper.Run(Jobs.AcquireAssets(fromPosition, assetArgs, false));

                // 논-애셋 처리
                NonAssetArgs nassetArgs = NonAssetArgs.New().Set(fromPosition, payloadObj.MailChangeList);
                // Mail changes go through the non-asset job every time, even when MailChangeList
                // is null.
                JobHelper.Run(Jobs.ApplyNonAssets(nassetArgs));

                // 업적 처리
                if (payloadObj.AchievementChangeList != null)
                {
                    JobHelper.Push(Jobs.ApplyAchievementChange(payloadObj.AchievementChangeList));
                }

                // 랜덤박스 처리
                if (payloadObj.RandomBoxChangeList != null)
                {
                    JobHelper.Push(Jobs.ApplyRandomBoxChanges(payloadObj.RandomBoxChangeList));
                }

                // EventLog
                JobHelper.Push(() =>
                {
                    // The event log receives the same assetArgs and nassetArgs that were applied
                    // above.
                    ManagerBase<EventLogManager>.Instance.OnRandomBoxRewardCollect(EventLogArgs.New(assetArgs, nassetArgs));
                });
            }			

            // Update randombox widget
            JobHelper.Push(()=>
            {
                // Refreshes the box widget only if it is open, so its working view and slot counts
                // show the state after collection.
                if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("RandomBox Widget"))
                {
                    RandomBoxWidget randomBoxWidget = ManagerBase<WidgetManager>.Instance.GetWidget<RandomBoxWidget>("RandomBox Widget");
                    randomBoxWidget.ResetLayout();
                }
            });

            Hide();
        }
    }
	
	private void OnNavigateBack()
	{
		OnClickClose();
	}
}
