/*
 * Shows one factory's recipes and product queue, and turns player input into production,
 * collection, speed-up and capacity requests. OnUpdateView rebuilds both lists from the data
 * manager. UpdateProducts turns the factory's product list into productInfos, which the countdown,
 * the empty-slot search and the click handlers all read by slot index. Product slots are found by
 * their object names, which must be "0", "1", …, so a name equals an index into productInfos.
 * While isRecipeDragging is set, slot clicks and closing are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// One factory's production: the recipes of its type in a scrolling list, and its product slots
/// ("0" to capacity) in the order they are made. A recipe dragged up out of the list onto the
/// slots starts a product; the slot after the capacity buys one more slot.
/// </summary>
public class FactoryWidget : PopupBaseType1
{
	public enum E_PRODUCT_STATE
	{
		EMPTY,
		WAITING,
		MAKING,
		COMPLETE,
	}

	public GameObject recipeSlotPrefab;
	public UIScrollView recipeScrollView;
	public UIGrid recipeGrid;
	public UIGrid productGrid;
	public Transform recipeTooltip;

	public long factoryId;
	public bool isRecipeDragging;

	/// <summary>
	/// Rebuilt on every UpdateProducts; entry i belongs to the product slot named i.
	/// </summary>
	private readonly List<FactoryProductInfo> productInfos = new List<FactoryProductInfo>();
	/// <summary>
	/// -1 means no effect is pending; UpdateProducts clears it after each redraw, so the effect
	/// plays once.
	/// </summary>
	private long effectProductId = -1;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		UpdateRecipes();
		UpdateProducts();
	}

	/// <summary>
	/// Counts down the product being made.
	/// </summary>
	protected override void OnUpdateState()
	{
		for (int i = 0; i < productInfos.Count; i++)
		{
			if (productInfos[i].state != E_PRODUCT_STATE.MAKING)
			{
				continue;
			}
			// Only the first unfinished product is MAKING, so at most one slot gets its timer and
			// crystal cost refreshed here.
			TimeSpan left = productInfos[i].product.FinishAt - ManagerBase<NetworkManager>.Instance.Now;
			if (left <= TimeSpan.Zero)
			{
				// A finished product changes states and rebuilds productInfos, so the loop stops
				// instead of indexing the rebuilt list.
				UpdateProducts();
				return;
			}
			productGrid.transform.Find(i.ToString()).Find("Time").GetComponent<UILabel>().text = StringUtil.GetColonTimeSpanString(left);
			productGrid.transform.Find(i.ToString()).Find("Crystal").GetComponent<UILabel>().text = DataHelper.CalcCrystalOnSkipProductionTime(productInfos[i].product.FinishAt).ToString();
		}
	}

	public void ChangeFactoryStatus(long factoryId)
	{
		this.factoryId = factoryId;
		// Before Start has set up the view there is nothing to redraw; the new id is used when the
		// view is first updated.
		if (viewTransform != null)
		{
			OnUpdateView();
		}
	}

	/// <summary>
	/// The next redraw plays the completion effect on this product.
	/// </summary>
	public void SetEffectProductId(long productId)
	{
		effectProductId = productId;
	}

	private void UpdateRecipes()
	{
		FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
		viewTransform.Find("Title").GetComponent<UILabel>().text = factory.FactoryRef.L10N().ExtName;

		int index = 0;
		foreach (FactoryRecipe recipe in BlueprintStorage.Instance.Tables.FactoryRecipe.Records.Values)
		{
			if (recipe.Type != factory.FactoryRef.Type)
			{
				continue;
			}
			// Slots are reused by their index name and created only when missing, so repeated
			// redraws do not pile up children.
			Transform slot = recipeGrid.transform.Find(index.ToString());
			if (slot == null)
			{
				slot = NGUITools.AddChild(recipeGrid.gameObject, recipeSlotPrefab).transform;
				slot.name = index.ToString();
			}
			FactoryRecipeSlot recipeSlot = slot.GetComponent<FactoryRecipeSlot>();
			recipeSlot.UpdateView(recipeScrollView, new EventDelegate(this, "OnPressRecipe"), new EventDelegate(this, "OnReleaseRecipe"));
			recipeSlot.SetSlotItem(recipe, factoryId, factory.FactoryRef.ID);
			index++;
		}
		// Slots left over from a factory type with more recipes are hidden rather than destroyed.
		for (; index < recipeGrid.transform.childCount; index++)
		{
			recipeGrid.transform.GetChild(index).gameObject.SetActive(false);
		}
		recipeGrid.Reposition();
	}

	private void UpdateProducts()
	{
		FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
		FactoryProductData productData = ManagerBase<DataManager>.Instance.GetFactoryProduct(factoryId);
		DateTime now = ManagerBase<NetworkManager>.Instance.Now;

		productInfos.Clear();
		bool making = false;
		if (productData != null)
		{
			foreach (FactoryProduct product in productData.Products)
			{
				FactoryProductInfo info = new FactoryProductInfo();
				info.product = product;
				// Products are taken in list order: finished ones are COMPLETE, the first
				// unfinished one is MAKING and later ones WAITING. For example, finish times of
				// past, future, future give COMPLETE, MAKING, WAITING.
				if (product.FinishAt <= now)
				{
					info.state = E_PRODUCT_STATE.COMPLETE;
				}
				else
				{
					info.state = making ? E_PRODUCT_STATE.WAITING : E_PRODUCT_STATE.MAKING;
					making = true;
				}
				productInfos.Add(info);
			}
		}
		// Pads with EMPTY entries up to capacity; with capacity 3 and one product, entries 1 and 2
		// are EMPTY.
		while (productInfos.Count < factory.Capacity)
		{
			productInfos.Add(new FactoryProductInfo { state = E_PRODUCT_STATE.EMPTY });
		}

		for (int i = 0; i < productGrid.transform.childCount; i++)
		{
			Transform slot = productGrid.transform.GetChild(i);
			// A slot name that is not a number makes int.Parse throw.
			int index = int.Parse(slot.name);
			// The slot named productInfos.Count becomes the buy-a-slot button and higher ones are
			// hidden. With 3 entries, slots 0–2 show products, slot 3 shows Expand and slot 4 is
			// hidden.
			slot.gameObject.SetActive(index <= productInfos.Count);
			if (index == productInfos.Count)
			{
				SetExpandSlot(slot);
			}
			else if (index < productInfos.Count)
			{
				SetProductSlot(slot, productInfos[index]);
			}
		}
		productGrid.Reposition();
		effectProductId = -1;
	}

	private void SetExpandSlot(Transform slot)
	{
		slot.Find("Expand").gameObject.SetActive(true);
		slot.Find("Icon").gameObject.SetActive(false);
		slot.Find("Time").gameObject.SetActive(false);
		slot.Find("Crystal").gameObject.SetActive(false);
		slot.Find("Complete").gameObject.SetActive(false);
		slot.Find("Possible").gameObject.SetActive(false);
	}

	private void SetProductSlot(Transform slot, FactoryProductInfo info)
	{
		bool empty = info.state == E_PRODUCT_STATE.EMPTY;
		slot.Find("Expand").gameObject.SetActive(false);
		slot.Find("Icon").gameObject.SetActive(!empty);
		slot.Find("Time").gameObject.SetActive(info.state == E_PRODUCT_STATE.MAKING);
		slot.Find("Crystal").gameObject.SetActive(info.state == E_PRODUCT_STATE.MAKING);
		slot.Find("Complete").gameObject.SetActive(info.state == E_PRODUCT_STATE.COMPLETE);
		slot.Find("Possible").gameObject.SetActive(false);
		if (empty)
		{
			return;
		}
		Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[info.product.ItemRef];
		// The icon texture is looked up by the blueprint item's name.
		slot.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuff.Name);
		if (info.product.ProductNo == effectProductId)
		{
			Transform fx = slot.Find("FX");
			fx.gameObject.SetActive(true);
			StartCoroutine(GUIUtil.PlaySpriteAnimation(fx.GetComponent<UISpriteAnimation>()));
		}
	}

	private Transform FindEmptySlot()
	{
		// Entry index equals slot name, so this returns the first empty slot, or null when every
		// slot holds a product.
		int index = productInfos.FindIndex(a => a.state == E_PRODUCT_STATE.EMPTY);
		return index < 0 ? null : productGrid.transform.Find(index.ToString());
	}

	/// <summary>
	/// A held recipe shows its tooltip (FactoryTooltipWidget): name, materials held/needed, time.
	/// </summary>
	public void OnPressRecipe(GameObject slot)
	{
		slot.GetComponent<FactoryRecipeSlot>().PressSlot();
		FactoryTooltipWidget tooltip = recipeTooltip.GetComponent<FactoryTooltipWidget>();
		tooltip.selectedSlot = slot.GetComponent<FactoryRecipeSlot>();
		tooltip.Show();
	}

	public void OnReleaseRecipe(GameObject slot)
	{
		slot.GetComponent<FactoryRecipeSlot>().ReleaseSlot();
		// During a drag the tooltip stays up and follows the recipe; OnDragReleaseFactorySlot
		// hides it when the drag ends.
		if (!isRecipeDragging)
		{
			recipeTooltip.GetComponent<FactoryTooltipWidget>().Hide();
		}
	}

	public void OnDragStartFactorySlot()
	{
		isRecipeDragging = true;
	}

	/// <summary>
	/// The recipe's tooltip rides above the dragged recipe.
	/// </summary>
	public void UpdateTooltipPos(Transform dragged)
	{
		recipeTooltip.GetComponent<FactoryTooltipWidget>().UpdateTooltipPos(dragged);
	}

	public void OnDragReleaseFactorySlot()
	{
		isRecipeDragging = false;
		recipeTooltip.GetComponent<FactoryTooltipWidget>().Hide();
	}

	public void ShowPossibleSlot(GameObject source)
	{
		Transform slot = FindEmptySlot();
		if (slot != null)
		{
			slot.Find("Possible").gameObject.SetActive(true);
		}
	}

	public void HidePossibleSlot()
	{
		foreach (Transform slot in productGrid.transform)
		{
			slot.Find("Possible").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts the recipe in the first empty slot when its materials are at hand.
	/// </summary>
	public void OnMakeStart(FactoryRecipeSlot recipeSlot)
	{
		// A full queue is reported before materials are checked. This method only sends the
		// request; productInfos stays as it is until the next UpdateProducts.
		if (FindEmptySlot() == null)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_FactoryFull");
			return;
		}
		if (!recipeSlot.CheckMaterials())
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_NotEnoughMaterial");
			return;
		}
		NetworkHelper.SendFactoryProductAdd(factoryId, recipeSlot.factoryRefID, recipeSlot.recipe.ID);
	}

	/// <summary>
	/// A finished product's slot clicked: every finished product goes to storage. The slot of the
	/// product being made finishes it now for its crystals (short of them, the crystal shop opens).
	/// </summary>
	public void OnClickProductSlot(GameObject slot)
	{
		if (!IsExpanded() || isRecipeDragging)
		{
			return;
		}
		int index = int.Parse(slot.name);
		FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
		// The speed-up cost is computed from the finish time at the moment of the click.
		if (index < productInfos.Count && productInfos[index].state == E_PRODUCT_STATE.MAKING)
		{
			factory.Lock(true);
			NetworkHelper.SendFactoryProductFinishNow(factoryId, factory.FactoryRef.ID, productInfos[index].product.ProductNo,
				DataHelper.CalcCrystalOnSkipProductionTime(productInfos[index].product.FinishAt), () =>
			{
				ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
			});
			return;
		}
		// Clicks on empty or waiting slots and on the expand slot (index == Count) do nothing
		// here.
		if (index >= productInfos.Count || productInfos[index].state != E_PRODUCT_STATE.COMPLETE)
		{
			return;
		}
		List<long> productNos = new List<long>();
		Dictionary<int, int> qtys = new Dictionary<int, int>();
		// Any finished slot collects all finished products at once, counted per item. For example,
		// items 5, 5 and 7 give three product numbers and quantities {5: 2, 7: 1}.
		foreach (FactoryProductInfo info in productInfos.FindAll(a => a.state == E_PRODUCT_STATE.COMPLETE))
		{
			productNos.Add(info.product.ProductNo);
			int count;
			// A missing key leaves count at 0, so the first product of an item stores 1.
			qtys.TryGetValue(info.product.ItemRef, out count);
			qtys[info.product.ItemRef] = count + 1;
		}
		factory.Lock(true);
		NetworkHelper.SendFactoryProductCollect(new AssetBasketData(), factoryId, factory.FactoryRef.ID, productNos, qtys);
	}

	/// <summary>
	/// Buys one more product slot; short of crystals, the crystal shop opens.
	/// </summary>
	public void OnClickExpandSlot()
	{
		if (!IsExpanded() || isRecipeDragging)
		{
			return;
		}
		FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
		// The requested capacity is one more than the current one, cast to short.
		NetworkHelper.SendFactoryCapacityUpgrade(factoryId, factory.FactoryRef.ID, (short)(factory.Capacity + 1), () =>
		{
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
		});
	}

	public void OnClickClose()
	{
		if (!IsExpanded() || isRecipeDragging)
		{
			return;
		}
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	void OnNavigateBack()
	{
		// The back action goes through the same guards as the close button.
		OnClickClose();
	}
}
