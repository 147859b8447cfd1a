/*
 * Displays one advertised product: the item's icon, count and price, and the seller's name, help
 * badges and profile picture. UpdateView stores the AdProductInfo and redraws. A null info hides
 * the whole slot, and an info without adProduct hides only the On part. Pressing the item opens
 * the storage tooltip for it, and the visit button leaves for the seller's town unless that is the
 * player's own town or the ad paper widget's request lock is set.
 */
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class AdItemSlot : MonoBehaviour
{
    AdProductInfo adProductInfo;
    
    public void UpdateView(AdProductInfo adProductInfo)
    {
        this.adProductInfo = adProductInfo;

        ResetLayout();
    }

	private void ResetLayout()
	{
        // The slot's active state doubles as the null check for the rest of the method.
        this.gameObject.SetActive(this.adProductInfo != null);
        if (!this.gameObject.activeSelf)
            return;

        if(this.adProductInfo.adProduct == null)
        {
            transform.Find("On").gameObject.SetActive(false);
            return;
        }

        transform.Find("On").gameObject.SetActive(true);
        Transform Item = transform.Find("On/Item");
        var stuffRef = BlueprintStorage.Instance.Tables.Stuff[this.adProductInfo.adProduct.StuffRef];
        Item.Find("Count").GetComponent<UILabel>().text = this.adProductInfo.adProduct.Count.ToString();
        Item.Find("Coin/Value").GetComponent<UILabel>().text = this.adProductInfo.adProduct.Price.ToString();
        Item.Find("Texture").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuffRef.Name);

        
        Transform SellerView = transform.Find("On/Seller");
        SellerView.Find("Name").GetComponent<UILabel>().text = this.adProductInfo.adProduct.Nickname;

        Debug.Log("AdProductInfo State : " + this.adProductInfo.adProduct.State);
        // Badges 2 and 3 follow the RaftHelp and SpecialtyMakerHand flags of the seller state;
        // badges 1 and 4 stay off, and the grid is flagged to reposition.
        var help_raft = this.adProductInfo.adProduct.State.HasFlag(FriendState.RaftHelp);
        var help_eggHerald = this.adProductInfo.adProduct.State.HasFlag(FriendState.SpecialtyMakerHand);

        SellerView.transform.Find("Help/1").gameObject.SetActive(false);
        SellerView.transform.Find("Help/2").gameObject.SetActive(help_raft);
        SellerView.transform.Find("Help/3").gameObject.SetActive(help_eggHerald);
        SellerView.transform.Find("Help/4").gameObject.SetActive(false);
        SellerView.transform.Find("Help").GetComponent<UIGrid>().repositionNow = true;


        // A blank profile picture shows first and is replaced only if the download returns a
        // non-null texture; the callback is tied through GOAction to the seller view's GameObject.
        SellerView.Find("Texture").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
		GameManager.Tools.DownloadProfileThumbnail(this.adProductInfo.adProduct.SellerId, GOAction<Texture2D>.New(SellerView.gameObject).OnLive(s => {
            if(s != null) {
                SellerView.transform.Find("Texture").GetComponent<UITexture>().mainTexture = s;
    }
            })
        );
	}

	public void OnPressMaterialItem(GameObject item)
	{
        // An open tooltip is hidden before being shown again, so it is rebound to this item's
        // transform.
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Tooltip Storage Item"))
            ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");

        var storageItemTooltip = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem;
        storageItemTooltip.UpdateView(this.adProductInfo.adProduct.StuffRef, item.transform, StorageType.Stuff, true);
	}

	public void OnReleaseMaterialItem(GameObject item)
	{
	}

    public void OnClickVisitTown()
    {
        // WarpCtx is set before the own-town check, so it is stored even when the visit is
        // refused.
        ManagerBase<DataManager>.Instance.GetMyAvatar().WarpCtx = SceneHelper.GetCurrentWarpContext<WarpToOpenRoadShop>();

        if(this.adProductInfo.adProduct.SellerId == ManagerBase<DataManager>.Instance.GetTown().ID)
        {
            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, StringUtil.GetUIString("Alert_Cannot_LeaveTown", ManagerBase<DataManager>.Instance.GetResident().Nickname));
            return;
        }

        var adPaper = ManagerBase<WidgetManager>.Instance.GetWidget<AdPaperWidget>("AdPaper Widget");
        // requestLock blocks a second leave request; it is set only after LeaveTown has been
        // called.
        if (adPaper != null && adPaper.requestLock)
            return;
        
        SceneHelper.LeaveTown(this.adProductInfo.adProduct.SellerId);

        if(adPaper != null)
            adPaper.requestLock = true;
    }
}
