/*
 * Builds a reward popup for either a regular quest or the quest manager's current time order.
 * UpdateView hands the "Child" transform to the base class and expands the popup. The OnUpdateView
 * override clears the reward grid and adds one slot, cloned from questRewardSlot, per reward. It
 * then sets the NPC face and the title label, and re-lays out the grid. Callers set data, or
 * isTimeOrder and timeOrderBoxNo, before the view is rebuilt. OnClose acts only while the popup is
 * expanded: it returns the UI to its basic state, then invokes closeHandler.
 */
using Core;
using System;
using QuavaRix;
using System.Linq;

public class QuestRewardWidget : PopupBaseType1
{
	/// <summary>
	/// Prefab cloned once per reward entry into Child/Reward/Grid.
	/// </summary>
	public UnityEngine.GameObject questRewardSlot;

	/// <summary>
	/// Quest whose rewards are listed; read only when isTimeOrder is false.
	/// </summary>
	public QuestData data;
	public Core.Action closeHandler;
	/// <summary>
	/// When true, rewards come from the quest manager's current time order instead of data, and
	/// timeOrderBoxNo picks the box.
	/// </summary>
	public bool isTimeOrder;
	public int timeOrderBoxNo;

	public QuestRewardWidget()
	{

	}

	public void UpdateView()
	{
		SetupViewTransform(this.transform.Find("Child"));
		Expand();
	}

	protected override void OnUpdateView()
	{
		UnityEngine.Transform child = this.transform.Find("Child");
		UnityEngine.Transform grid = child.Find("Reward/Grid");

		// Clearing first keeps repeated refreshes from stacking duplicate slots.
		NGUITools.DestroyChildren(grid);
		if(isTimeOrder)
		{
			TimeOrder timeOrder = ManagerBase<QuestManager>.Instance.TimeOrderData.TimeOrder;
			if(timeOrder == null)
			{
				// With no active time order there is nothing to list, so the popup closes itself.
				OnClose();
				return;
			}

			QuavaRix.Blueprint.TimeOrder item  = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];
			// Before any box is opened, one slot shows the order's equipment and furniture
			// rewards; once a box is opened, the box matching timeOrderBoxNo decides the rewards.
			if(timeOrder.BoxList.Find(a => a.BoxState == TimeOrderBoxState.Opened) == null)
			{
				UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
				slot.GetComponent<TItemView>().SetItem(0, 0, 0, null, item.EquipmentReward, item.FurnitureReward, null, null, null);
			}
			else
			{
				TimeOrderBox box = timeOrder.BoxList.Find(a => a.BoxNo == timeOrderBoxNo);
				if(box == null)
				{
					// If timeOrderBoxNo matches no box, the popup closes instead of showing
					// rewards.
					OnClose();
					return;
				}

				QuavaRix.Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[box.ItemRef];
				
				UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
				// Per-unit experience times the box's item count, e.g. TimeOrderExp 5 and
				// ItemCount 3 shows 15; the icon is then replaced with the Exp icon.
				slot.GetComponent<TItemView>().SetItem(stuff.TimeOrderExp * box.ItemCount, 0, 0, null, null, null, null, null, null);
				slot.GetComponent<TItemView>().uiTexture.mainTexture = ResourceHelper.GetItemIconTextureByName("Exp");

				slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
				// Coin scales the same way, but this slot gets no icon override here.
				slot.GetComponent<TItemView>().SetItem(stuff.TimeOrderCoin * box.ItemCount, 0, 0, null, null, null, null, null, null);
				
			}

			// In this branch the face and title come from the time order table row, not from quest
			// data.
			SetNpcResource(child, item.NpcID);
			child.Find("Text1").GetComponent<UILabel>().text = (StringUtil.GetUIString("Quest_Rewards") + " : " + item.L10N().Title);
		}
		else
		{
            // Each currency gets a slot only when its amount is positive, and its grade marker is
            // hidden.
            if (this.data.Exp > 0)
            {
                UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
                slot.name = "Exp";

                slot.transform.Find("Grade").gameObject.SetActive(false);
                slot.transform.Find("Value").GetComponent<UILabel>().text = this.data.Exp.ToNumberString();

                slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Exp");
            }

            if (this.data.Heart > 0)
            {
                UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
                slot.name = "Heart";

                slot.transform.Find("Grade").gameObject.SetActive(false);
                slot.transform.Find("Value").GetComponent<UILabel>().text = this.data.Heart.ToNumberString();

                slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Heart");
            }

            if (this.data.Coin > 0)
            {
                UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
                slot.name = "Coin";

                slot.transform.Find("Grade").gameObject.SetActive(false);
                slot.transform.Find("Value").GetComponent<UILabel>().text = this.data.Coin.ToNumberString();

                slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Coin");
            }

            if (this.data.Crystal > 0)
            {
                UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
                slot.name = "Crystal";

                slot.transform.Find("Grade").gameObject.SetActive(false);
                slot.transform.Find("Value").GetComponent<UILabel>().text = this.data.Crystal.ToNumberString();

                slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Crystal");
            }

            if (this.data.Fame > 0)
            {
                UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
                slot.name = "Fame";

                slot.transform.Find("Grade").gameObject.SetActive(false);
                slot.transform.Find("Value").GetComponent<UILabel>().text = this.data.Fame.ToNumberString();

                slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Fame");
            }

			// Item reward lists may be null and are then skipped; each entry becomes one slot
			// through setReward, with its icon fetched by a per-kind lookup.
			if(this.data.ArtifactReward != null)
			{
				foreach (RewardItem reward in this.data.ArtifactReward)
				{
					{
						setReward("FieldDeco", reward.Count, 
							delegate 
							{
								return ResourceHelper.GetFieldDecoIconTextureById(reward.ItemRef); 
							});
					}
				}
			}

			if (this.data.TicketReward != null)
			{
				foreach (RewardItem reward in this.data.TicketReward)
				{
					{
						// Ticket slots are named "Stuff", the same as stuff reward slots.
						setReward("Stuff", reward.Count, 
							delegate 
							{
								return ResourceHelper.GetTicketIconTextureById(reward.ItemRef); 
							});
					}
				}
			}

			if (this.data.FurnitureReward != null)
			{
				foreach (RewardItem reward in this.data.FurnitureReward)
				{
					{
						setReward("Furniture", reward.Count, 
							delegate 
							{
								return ResourceHelper.GetFurnitureIconTextureById(reward.ItemRef); 
							});
					}
				}
			}

			if (this.data.StuffReward != null)
			{
				foreach (RewardItem reward in this.data.StuffReward)
				{
					{
						setReward("Stuff", reward.Count, 
							delegate 
							{
								return ResourceHelper.GetStuffIconTextureById(reward.ItemRef); 
							});
					}
				}
			}

			if (this.data.EquipmentReward != null)
			{
				foreach (RewardItem reward in this.data.EquipmentReward)
				{
					{
						// Only equipment passes a grade, read from the equipment table by item
						// reference; the other kinds use the Undefined default.
						setReward("Equip", reward.Count, 
							delegate 
							{
								return ResourceHelper.GetEquipmentIconTextureById(reward.ItemRef); 
							},
							BlueprintStorage.Instance.Tables.Equipment[reward.ItemRef].Grade);
					}
				}
			}

			SetNpcResource(child, this.data.OpenNpcID);

            // The title label keeps its previous text when there is no guide row for the quest's
            // refId.
            QuavaRix.Blueprint.L10N.QuestGuide table = BlueprintStorage.Instance.Tables.L10N.QuestGuide[this.data.refId];
            if (table != null)
                child.Find("Text1").GetComponent<UILabel>().text = (StringUtil.GetUIString("Quest_Rewards") + " : " + table.Name);
		}

		// Reposition lays out the slots that were just added.
		grid.GetComponent<UIGrid>().Reposition();
		
	}

	/// <summary>
	/// Adds one slot to the grid, names it and writes the count. The icon is applied only when the
	/// delegate returns a texture, so a missing icon leaves the prefab's own. The grade is always
	/// passed on, including Undefined.
	/// </summary>
	private void setReward(string name, short count, Core.Func<UnityEngine.Texture> getTexture, QuavaRix.Blueprint.EquipmentGrade grade = QuavaRix.Blueprint.EquipmentGrade.Undefined)
	{
		UnityEngine.Transform grid = this.transform.Find("Child/Reward/Grid");

		UnityEngine.GameObject slot = NGUITools.AddChild(grid.gameObject, questRewardSlot);
		slot.name = name;

		slot.transform.Find("Value").GetComponent<UILabel>().text = count.ToNumberString();
		UnityEngine.Texture texture = getTexture();
		if (texture != null)
		{
			slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = texture;
		}

		GUIUtil.SetEquipmentGrade(slot.transform.Find("Grade").GetComponent<UISprite>(), grade);
	}

    public void OnClose()
    {
		// A close while not expanded does nothing, so the state reset and the handler run at most
		// once per expansion.
		if(IsExpanded() == false)
            return;

		// The UI state resets before closeHandler runs, so the handler sees the basic state.
		ManagerBase<UIManager>.Instance.ChangeToBasicState();

        if(closeHandler != null)
            closeHandler.Invoke();
    }

	public void SetNpcResource(UnityEngine.Transform view, int speakerRefID)
	{
        string iconName = string.Empty;
        // A speaker id of 0 skips the NPC table lookup.
        if(speakerRefID != 0)
        {
            QuavaRix.Blueprint.Npc npc = BlueprintStorage.Instance.Tables.Npc[speakerRefID];
            iconName = npc.Name;
        }
        UITexture image = view.Find("Face").GetComponent<UITexture>();
        image.mainTexture = ResourceHelper.GetNpcIconTexture(iconName);
    }

    /// <summary>
    /// Back navigation uses the same close path, including its expanded check.
    /// </summary>
    private void OnNavigateBack()
    {
        OnClose();
    }
}
