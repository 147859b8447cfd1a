/*
 * Displays one row of a reusable billing list: when the list assigns a BillingBoxData, the cell
 * looks up the entry's sale item and fills in its title and icon from the Crystal or Coin table. A
 * click is passed, with the cell's GameObject, to the billing box widget found by name.
 */
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class BillingBoxSlot : UIReuseScrollViewCell
{
    public BillingBoxData itemData;

	/// <summary>
	/// Expects a BillingBoxData; the cast yields null for any other cell data.
	/// </summary>
	public override void UpdateData(IReuseCellData cellData)
    {
        this.itemData = cellData as BillingBoxData;
        UpdateBillingView();
    }

    private void UpdateBillingView()
    {
        // For categories other than Crystal or Coin the title stays empty and the icon null.
        string title = string.Empty;
        Texture icon = null;

        SaleItem saleItem = BlueprintStorage.Instance.Tables.SaleItem[this.itemData.Billing.SaleItemRef];
        if (saleItem.Category == SaleItemCategory.Crystal)
        {
            // The Crystal and Coin tables are looked up with the sale item's own ID.
            Crystal crystal = BlueprintStorage.Instance.Tables.Crystal[saleItem.ID];
            title = string.Format("{0} {1}", BlueprintStorage.Instance.GetUIString("Crystal"), crystal.CrystalQty);
            icon = ResourceHelper.GetItemIconTextureByName(crystal.Name);
        }
        else if (saleItem.Category == SaleItemCategory.Coin)
        {
            Coin coin = BlueprintStorage.Instance.Tables.Coin[saleItem.ID];
            // The coin amount shown depends on the avatar's level, through CalcCoin.
            title = string.Format("{0} {1}", BlueprintStorage.Instance.GetUIString("Coin"), this.CalcCoin(coin.CoinPack));
            icon = ResourceHelper.GetItemIconTextureByName(coin.Name);
        }
        
        transform.Find("Child/Title").GetComponent<UILabel>().text = title;
        transform.Find("Child/Item").GetComponent<UITexture>().mainTexture = icon;
    }

    public void OnClickGetItem()
    {
        // The widget is looked up by name on every click, and the click is dropped if it is not
        // found.
        BillingBoxWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<BillingBoxWidget>("Billing Box Widget");
        if (widget != null)
            widget.OnClickGetItem(gameObject);
    }
    
    /// <summary>
    /// Reads column CoinPack1 to CoinPack12, chosen by coinPackNo, from the CoinPack row for the
    /// avatar's level: pack 3 at level 10 reads CoinPack3 of row 10. Any other pack number returns
    /// 0.
    /// </summary>
    private int CalcCoin(int coinPackNo)
    {
        int currentLevel = ManagerBase<DataManager>.Instance.GetMyAvatar().Level;
        
        int coinValue = 0;
        switch (coinPackNo)
        {
            case 1:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack1);
                break;
            case 2:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack2);
                break;
            case 3:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack3);
                break;
            case 4:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack4);
                break;
            case 5:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack5);
                break;
            case 6:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack6);
                break;
            case 7:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack7);
                break;
            case 8:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack8);
                break;
            case 9:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack9);
                break;
            case 10:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack10);
                break;
            case 11:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack11);
                break;
            case 12:
                coinValue = (int)(BlueprintStorage.Instance.Tables.CoinPack[currentLevel].CoinPack12);
                break;
        }

        return coinValue;
    }
}
