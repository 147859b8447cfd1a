/*
 * Fills one reusable visitor list cell from its VisitorCellData. An empty cell shows a blank
 * profile placeholder; an avatar shows the Me marker or nickname, its level, its new flag and a
 * thumbnail fetched in the background. The cell's icon frame is wired to the data's OnClickInfo
 * delegate, with the first argument bound to this cell's gameObject.
 */
using UnityEngine;

using QuavaRix;


public class VisitorSlot : UIReuseScrollViewCell 
{
	public GameObject friendView;
    public UITexture userTexture;
	public UILabel userNameLabel;
	public UILabel userLevelLabel;

	public VisitorCellData cellData;

	public  override void UpdateData(IReuseCellData data)
    {
		cellData = data as VisitorCellData;
		// Cells are reused for other rows, so any thumbnail download tied to friendView from the
		// previous binding is cancelled before the cell is rebound.
		GameManager.Tools.profileDownloader.Cancel(friendView);

		if (cellData.Data != null)
        {
            UpdateFriendView();
        }
        else
        {
            UpdateInactiveView();
        }
    }
    
    private void UpdateInactiveView()
    {
        friendView.SetActive(true);

        userNameLabel.gameObject.SetActive(false);

        friendView.transform.Find ("Me").gameObject.SetActive (false);
		friendView.transform.Find ("Master").gameObject.SetActive (false);
        friendView.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
        friendView.transform.Find("Star").gameObject.SetActive(false);
     
		friendView.transform.Find ("New").gameObject.SetActive (false);
	}

	private void UpdateFriendView()
    {
		var data = cellData.Data;

		// The player's own avatar shows the Me marker in place of a nickname.
		if (ManagerBase<DataManager>.Instance.GetMyAvatarID() == data.ID)
        {
			friendView.transform.Find ("Me").gameObject.SetActive (true);
			userNameLabel.gameObject.SetActive (false);
		}
        else
        {
            friendView.transform.Find("Me").gameObject.SetActive(false);
			userNameLabel.gameObject.SetActive (true);
			userNameLabel.text = data.Nickname;
        }

        friendView.transform.Find("Star").gameObject.SetActive(true);
        userLevelLabel.text = data.Level.ToNumberString ();

        SetIsNew(data.IsNew);

		// The placeholder stays unless the download returns a non-null texture.
		friendView.transform.Find ("Icon").GetComponent<UITexture> ().mainTexture = ResourceHelper.GetMiscTexture ("BlankProfile");

		GameManager.Tools.DownloadProfileThumbnail(data.ID, GOAction<Texture2D>.New(friendView).OnLive(
			(Texture2D loadedTexture) => 
			{
				if (loadedTexture != null) 
				{
					friendView.transform.Find ("Icon").GetComponent<UITexture> ().mainTexture = loadedTexture;
				}
			}));

		// Binds the click handler's first argument to this cell's gameObject, which
		// VisitorView.OnClickVisitor reads to find the slot.
		cellData.OnClickInfo.parameters [0] = new EventDelegate.Parameter () { obj = this, field = "gameObject" };

		var eventTrigger = friendView.transform.Find("Icon/BG/Frame").GetComponent<UIEventTrigger>();
        // Set replaces earlier handlers, so a reused cell does not gather one handler per binding.
        EventDelegate.Set(eventTrigger.onClick, cellData.OnClickInfo);
    }
    
    #region public function

  
    /// <summary>
    /// Writes the flag into the shared AvatarData, so it survives the cell being rebound.
    /// </summary>
    public void SetIsNew(bool isNew)
    {
		var data = cellData.Data;
		data.IsNew = isNew;
		friendView.transform.Find ("New").gameObject.SetActive (data.IsNew);
    }

    #endregion
}

public class VisitorCellData : IReuseCellData 
{
	public VisitorCellData(int index, AvatarData data)
	{
		Index = index;
		Data = data;
	}

	public int Index{ get; set; }
	public AvatarData Data{ get; set; }
	public bool IsMasterView{ get; set; }
	public EventDelegate OnClickInfo{ get; set; }
}
