using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// One storage item in the road shop's sell or trade list; a touch picks it in that widget.
/// </summary>
public class SellbyNpcSlot : MonoBehaviour
{
	public Stuff stuff;
	public int count;

	public void SetItem(Stuff stuff, int count)
	{
		this.stuff = stuff;
		this.count = count;
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuff.Name);
		transform.Find("Count").GetComponent<UILabel>().text = count.ToNumberString();
		SetSelected(false);
	}

	public void SetSelected(bool selected)
	{
		transform.Find("Selected").gameObject.SetActive(selected);
	}

	public void OnClick()
	{
		RoadShopSellWidget sellWidget = NGUITools.FindInParents<RoadShopSellWidget>(gameObject);
		if (sellWidget != null)
		{
			sellWidget.SelectItem(this);
			return;
		}
		TradeWidget tradeWidget = NGUITools.FindInParents<TradeWidget>(gameObject);
		if (tradeWidget != null)
		{
			tradeWidget.SelectItem(this);
		}
	}
}
