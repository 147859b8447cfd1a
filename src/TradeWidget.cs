/*
 * Builds a two-sided trade offer for a visitor. SetPicking fills the shared slot list for the side
 * being picked, SelectItem stores the picked good on that side, and Plus and Minus change only
 * that side's count. Every change goes through UpdateOffer, which redraws both sides and enables
 * Offer only when both goods are chosen. OnClickOffer sends both goods, both counts, and the
 * visitor's id and nickname for slot slotNo.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// Offers a visitor a trade in a free road shop slot: some of a good from my storage ("Give") for
/// some of a good the visitor is to bring ("Want"). The list shows my stored goods while "Give" is
/// picked and every good unlocked at my level while "Want" is.
/// </summary>
public class TradeWidget : PopupBaseType1
{
	public GameObject slotPrefab;
	public UIGrid uiGrid;

	public AvatarData visitorInfo;
	public short slotNo;

	private bool pickingWant;
	private Stuff give;
	private int giveOwned;
	private int giveCount;
	private Stuff want;
	private int wantCount;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		// Each refresh drops both picks and returns to the Give side.
		give = null;
		want = null;
		giveCount = wantCount = 0;
		viewTransform.Find("Visitor").GetComponent<UILabel>().text = visitorInfo.Nickname;
		SetPicking(false);
	}

	private void SetPicking(bool wantSide)
	{
		pickingWant = wantSide;
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		List<KeyValuePair<Stuff, int>> goods = new List<KeyValuePair<Stuff, int>>();
		if (wantSide)
		{
			// The Want list takes every stuff record at or below the avatar's level, together with
			// the owned count, which can be 0.
			foreach (Stuff stuff in BlueprintStorage.Instance.Tables.Stuff.Records.Values)
			{
				if (stuff.LevLimit <= avatar.Level)
				{
					goods.Add(new KeyValuePair<Stuff, int>(stuff, avatar.StuffStorage.FindItemByRefID(stuff.ID)));
				}
			}
		}
		else
		{
			// The Give list takes only stored goods with a positive count.
			foreach (StorageStuffItemData item in avatar.StuffStorage.Items.Values)
			{
				if (item.Count > 0)
				{
					goods.Add(new KeyValuePair<Stuff, int>(item.StuffRef, item.Count));
				}
			}
		}

		for (int i = 0; i < goods.Count; i++)
		{
			// Slots are reused by their index name, and children beyond the list are hidden below.
			Transform child = uiGrid.transform.Find(i.ToString());
			if (child == null)
			{
				child = NGUITools.AddChild(uiGrid.gameObject, slotPrefab).transform;
				child.name = i.ToString();
			}
			child.gameObject.SetActive(true);
			child.GetComponent<SellbyNpcSlot>().SetItem(goods[i].Key, goods[i].Value);
		}
		for (int i = goods.Count; i < uiGrid.transform.childCount; i++)
		{
			uiGrid.transform.GetChild(i).gameObject.SetActive(false);
		}
		uiGrid.Reposition();
		viewTransform.Find("Give/On").gameObject.SetActive(!wantSide);
		viewTransform.Find("Want/On").gameObject.SetActive(wantSide);
		UpdateOffer();
	}

	public void SelectItem(SellbyNpcSlot slot)
	{
		if (pickingWant)
		{
			want = slot.stuff;
			wantCount = 1;
		}
		else
		{
			give = slot.stuff;
			// The owned amount is recorded at pick time, and it caps giveCount from then on.
			giveOwned = slot.count;
			giveCount = 1;
		}
		UpdateOffer();
	}

	private void UpdateOffer()
	{
		ShowSide("Give", give, giveCount);
		ShowSide("Want", want, wantCount);
		viewTransform.Find("Offer").GetComponent<TButtonEnabler>().enableButton = give != null && want != null;
	}

	private void ShowSide(string side, Stuff stuff, int count)
	{
		Transform view = viewTransform.Find(side);
		view.Find("Icon").gameObject.SetActive(stuff != null);
		view.Find("Count").GetComponent<UILabel>().text = stuff != null ? count.ToString() : string.Empty;
		if (stuff != null)
		{
			view.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuff.Name);
		}
	}

	/// <summary>
	/// Switching sides rebuilds the list but keeps both picks and their counts.
	/// </summary>
	public void OnClickGive()
	{
		SetPicking(false);
	}

	public void OnClickWant()
	{
		SetPicking(true);
	}

	public void OnClickPlus()
	{
		// Only the give count has an upper bound, giveOwned; the want count can grow without a cap
		// here.
		if (pickingWant && want != null)
		{
			wantCount++;
		}
		else if (!pickingWant && give != null && giveCount < giveOwned)
		{
			giveCount++;
		}
		UpdateOffer();
	}

	public void OnClickMinus()
	{
		// Minus never takes a picked count below 1.
		if (pickingWant && wantCount > 1)
		{
			wantCount--;
		}
		else if (!pickingWant && giveCount > 1)
		{
			giveCount--;
		}
		UpdateOffer();
	}

	public void OnClickOffer()
	{
		if (!IsExpanded() || give == null || want == null)
		{
			return;
		}
		// Both counts are narrowed to short for the request.
		NetworkHelper.SendRoadShopItemSellTrade(slotNo, give.ID, (short)giveCount, visitorInfo.ID, want.ID, (short)wantCount, visitorInfo.Nickname);
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
