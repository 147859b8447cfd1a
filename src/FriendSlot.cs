/*
 * Fills a recycled friend-list cell from its FriendCellData. An avatar ID of -1 draws the NPC town
 * card; any other ID draws the friend card with name, level, fame stars, help icons, dormant mark
 * and downloaded profile picture. Both paths bind the cell data's info and visit handlers to this
 * slot's GameObject and set whether visiting is allowed.
 */
using System;
using QuavaRix;
using QuavaRix.Blueprint;
using System.Text;
using UnityEngine;

public class FriendSlot : UIReuseScrollViewCell
{
	public GameObject friendView;
	public GameObject npcTown;
	public UITexture userTexture;
	public UILabel userNameLabel;
	public UILabel userLevelLabel;
	public Transform fameIcons;

	public FriendCellData cellData;

	/// <summary>
	/// The data must be a FriendCellData, since the cast yields null otherwise and the next lines
	/// fail. Views are redrawn on every call because the cell is reused for other rows.
	/// </summary>
	public override void UpdateData(IReuseCellData data)
	{
		this.cellData = data as FriendCellData;

		// Cancels any thumbnail download tied to friendView, so a picture requested for the row
		// this cell showed before is not applied to the new row.
		GameManager.Tools.profileDownloader.Cancel(this.friendView);

		// An avatar ID of -1 marks the NPC town entry rather than a real friend.
		if(this.cellData.Data.AvatarId == -1)
		{
			this.UpdateNpcTownView();
		}
		else
		{
			this.UpdateFriendView();
		}
	}

	private void UpdateFriendView()
	{
		friendView.SetActive(true);
		npcTown.SetActive(false);

		FriendPaperItem data = this.cellData.Data;

		userNameLabel.text = data.Nickname;

		userLevelLabel.text = NumberExternsions.ToNumberString(data.LevelPoint);
		UpdateFameIcon();

		this.friendView.transform.Find("Help").gameObject.SetActive(true);

		// Each help kind is a bit in data.State, and a set bit turns on its icon; Help/4 is always
		// off. Repositioning the grid closes the gaps left by hidden icons.
		bool nippHelp = ((data.State & FriendState.RaftHelp) != 0);
		bool makerHelp = ((data.State & FriendState.SpecialtyMakerHand) != 0);
		bool boatHelp = ((data.State & FriendState.BoatHelp) != 0);

		friendView.transform.Find("Help/1").gameObject.SetActive(boatHelp);
		friendView.transform.Find("Help/2").gameObject.SetActive(nippHelp);
		friendView.transform.Find("Help/3").gameObject.SetActive(makerHelp);
		friendView.transform.Find("Help/4").gameObject.SetActive(false);
		friendView.transform.Find("Help").GetComponent<UIGrid>().repositionNow = true;

		// The sleeping mark needs both the cell's DormantSign and a last login more than 30 days
		// before the network manager's clock: a login 31 days ago shows it, 29 days ago does not.
		this.friendView.transform.Find("Zzz").gameObject.SetActive
			(cellData.DormantSign && data.LoginAt < ManagerBase<NetworkManager>.Instance.Now - TimeSpan.FromDays(30));

		UIEventTrigger eventTrigger = this.transform.Find("Frame").GetComponent<UIEventTrigger>();
		// Binds each handler's first parameter to this slot's gameObject, so the handler learns
		// which cell was clicked. EventDelegate.Set replaces bindings left from the cell's
		// previous row. Both handlers need at least one parameter.
		this.cellData.OnClickInfo.parameters[0] = new EventDelegate.Parameter(){
			obj = this,
			field = "gameObject"
		};
		EventDelegate.Set(eventTrigger.onClick, this.cellData.OnClickInfo);

		UIButton buttonEnabler = this.friendView.transform.Find("Button").GetComponent<UIButton>();
		this.cellData.OnClickVisit.parameters[0] = new EventDelegate.Parameter(){
			obj = this,
			field = "gameObject"
		};
		EventDelegate.Set(buttonEnabler.onClick, this.cellData.OnClickVisit);

		// Visiting is disabled when the town DataManager holds has this friend's avatar ID.
		this.friendView.transform.Find("Button").GetComponent<TButtonEnabler>().enableButton =
			(data.AvatarId != ManagerBase<DataManager>.Instance.GetTown().ID);

		// The blank picture is set first and replaced only if the download returns a texture. The
		// callback is built on a GOAction for friendView, the object whose downloads UpdateData
		// cancels.
		this.friendView.transform.Find("Icon").GetComponent<UITexture>().mainTexture = 
			ResourceHelper.GetMiscTexture("BlankProfile");

		GameManager.Tools.DownloadProfileThumbnail(data.AvatarId, GOAction<Texture2D>.New(this.friendView).OnLive((texture) => {
			if (texture != null)
			{
				this.friendView.transform.Find("Icon").GetComponent<UITexture>().mainTexture = texture;
			}
		}));
	}

	/// <summary>
	/// Hides the stars when no fame row exists for FameRef. Otherwise the first IconCount children
	/// show sprite FameIcon plus "_30" and the rest are hidden: IconCount "3" with five children
	/// shows three, and an unparsable IconCount stays 0 and hides all.
	/// </summary>
	private void UpdateFameIcon()
	{
		Fame fame = BlueprintStorage.Instance.Tables.Fame[cellData.Data.FameRef];

		if(fame == null)
		{
			this.fameIcons.gameObject.SetActive(false);
		}
		else
		{
			this.fameIcons.gameObject.SetActive(true);
			StringBuilder sb = new StringBuilder(fame.FameIcon);
			sb.Append("_30");
			int maxCount = 0;
			int.TryParse(fame.IconCount, out maxCount);
			for(int i = 0; i < this.fameIcons.childCount; i++) {
				Transform star = this.fameIcons.GetChild(i);

				if(i < maxCount) {
					star.gameObject.SetActive(true);
					star.GetComponent<UISprite>().spriteName = sb.ToString();
				}
				else {
					star.gameObject.SetActive(false);
				}
			}
		}
	}

	private void UpdateNpcTownView()
	{
		// The NPC card hides the friend card, its help icons and the fame stars, then draws the
		// owner NPC from the Npc table with the configured level.
		this.friendView.transform.Find("Help").gameObject.SetActive(false);

		this.friendView.SetActive(false);
		this.npcTown.SetActive(true);
		this.fameIcons.gameObject.SetActive(false);
		Npc npc = BlueprintStorage.Instance.Tables.Npc[GameConfig.NpcTownOwnerRefID];
		this.npcTown.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetNpcIconTexture(npc.Name);
		this.npcTown.transform.Find("Star/Label").GetComponent<UILabel>().text = GameConfig.NpcTownOwnerLevel.ToString();
		this.npcTown.transform.Find("UserName").GetComponent<UILabel>().text = npc.L10N().ExtName;
		
		UIEventTrigger eventTrigger = this.transform.Find("Frame").GetComponent<UIEventTrigger>();
		this.cellData.OnClickInfo.parameters[0] = new EventDelegate.Parameter(){
			obj = this,
			field = "gameObject"
		};
		EventDelegate.Set(eventTrigger.onClick, this.cellData.OnClickInfo);

		UIButton buttonEnabler = this.npcTown.transform.Find("Button").GetComponent<UIButton>();
		this.cellData.OnClickVisit.parameters[0] = new EventDelegate.Parameter(){
			obj = this,
			field = "gameObject"
		};
		EventDelegate.Set(buttonEnabler.onClick, this.cellData.OnClickVisit);

		// Visiting the NPC town is allowed unless the town DataManager holds has ID -1.
		this.npcTown.transform.Find("Button").GetComponent<TButtonEnabler>().enableButton =
			(ManagerBase<DataManager>.Instance.GetTown().ID != -1);
	}


}
