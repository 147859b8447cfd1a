/*
 * Plays the craft shop making sequence, then hands out the purchase result. Enter calls
 * PlayEffect, which walks the craft NPC to the action point of the "Making" prop and turns on
 * three particle objects in step with the play state. Every branch ends in RewardItem, including a
 * failed walk and a missing prop component. RewardItem starts Exit, which spawns the acquired
 * assets after short waits and returns to the basic state. Leave turns the particle objects off.
 */
using System.Collections;
using QuavaRix;
using UnityEngine;

public class UIStateCraftShop : UIStateBase
{
	/// <summary>
	/// Purchase reply whose six change lists Exit turns into acquired assets.
	/// </summary>
	private CraftShopItemBuyAck payloadObj;

	public UIStateCraftShop(int craftDesignRefID, CraftShopItemBuyAck payload)
		: base(UIState.CraftShop)
	{
		this.payloadObj = payload;
	}

	public override bool HasCameraStateControl()
	{
		return true;
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<WidgetManager>.Instance.HideWidget("Dialog Widget");
		ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget").ShrinkAll();
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		this.PlayEffect();
		ManagerBase<DialogManager>.Instance.ResetRangeEvents();
		ManagerBase<UIManager>.Instance.DeselectObject();
	}

	public override void Leave()
	{
		CraftShopInteriorController craftShopInteriorController = ManagerBase<InteriorManager>.Instance.FindController<CraftShopInteriorController>();
		Transform transform = craftShopInteriorController.GetGameObject().transform.Find("Making");
		CraftMaking component = transform.GetComponent<CraftMaking>();
		// Every particle object in the list is switched off before base.Leave, not only the three
		// PlayEffect turns on.
		for (int i = 0; i < component.partcles.Count; i++)
		{
			component.partcles[i].gameObject.SetActive(false);
		}
		base.Leave();
	}

	private void PlayEffect()
	{
		NPC nPC = ManagerBase<NPCManager>.Instance.GetNPC(GameConfig.NpcRefID_CraftShop);
		CraftShopInteriorController craftShopInteriorController = ManagerBase<InteriorManager>.Instance.FindController<CraftShopInteriorController>();
		Transform point = craftShopInteriorController.GetGameObject().transform.Find("Making");
		TraitPropFXActorPlay component = point.GetComponent<TraitPropFXActorPlay>();
		if (component != null)
		{
			TraitPropActionPointPlay component2 = component.actionPoint.transform.GetComponent<TraitPropActionPointPlay>();
			CraftMaking craftMaking = point.GetComponent<CraftMaking>();
			// The second delegate handles a failed walk: it skips the effect and rewards at once.
			nPC.MoveToTransform(component2.transform, false, delegate
			{
				// If the action point was deactivated while the NPC walked there, nothing plays
				// and the reward is shown straight away.
				if (GOHelper.IsActive(component.actionPoint))
				{
					ManagerBase<UIManager>.Instance.DeselectObject();
					// Particle 0 lights on arrival, 1 from the play state's first callback and 2
					// with its final callback, so partcles needs at least three entries.
					craftMaking.partcles[0].SetActive(true);
					nPC.ChangeState(new CharacterStatePlayStart(component, point, delegate
					{
						craftMaking.partcles[1].SetActive(true);
					}, null, delegate
					{
						craftMaking.partcles[2].SetActive(true);
						this.RewardItem();
					}), false);
				}
				else
				{
					ManagerBase<UIManager>.Instance.DeselectObject();
					this.RewardItem();
				}
			}, delegate
			{
				ManagerBase<UIManager>.Instance.DeselectObject();
				this.RewardItem();
			});
		}
		else
		{
			this.RewardItem();
		}
	}

	private void RewardItem()
	{
		// Exit is an iterator, so it runs as a coroutine hosted by GameManager.GameMain.
		GameManager.GameMain.StartCoroutine(this.Exit());
	}

	private IEnumerator Exit()
	{
		yield return new WaitForSeconds(0.3f);
		AssetArgs assetArgs = AssetArgs.New().Set(this.payloadObj.MoneyChangeList).Set(this.payloadObj.FurnitureChangeList).Set(this.payloadObj.ArtifactChangeList).Set(this.payloadObj.TicketChangeList).Set(this.payloadObj.ClothBagChangeList).Set(this.payloadObj.ClothCabinetChangeList);
		CraftShopInteriorController interior = ManagerBase<InteriorManager>.Instance.FindController<CraftShopInteriorController>();
		Transform iconPoint = interior.GetGameObject().transform.Find("Making/m_HolyTree/2DIconPos");
		// The acquire job is pushed only when the change lists yield some asset. It starts at the
		// tree's 2D icon point.
		JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssetsInField(iconPoint.position, 0f, assetArgs, false));
		// With the 0.3 second wait above, the basic state returns about 3.5 seconds after
		// RewardItem.
		yield return new WaitForSeconds(3.2f);
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
		yield break;
	}
}
