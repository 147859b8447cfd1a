/*
 * Guides the player through delivering one board order and collecting it. Play first makes sure
 * orders exist, requesting them when the list is null or empty. It runs the delivery phase (open
 * the board, press the order's Deliver button) only when CanPassPhase1 is false, and the
 * collection phase (watch the hot air balloon) only when a delivered order exists. Each phase
 * waits on avatar data changing, and the tutorial is saved as closed at the end.
 */
using System.Collections;
using UnityEngine;

public class T_OrderBoard : TutorialBase, ICutscene
{
    public T_OrderBoard() {}

    /// <summary>
    /// Reports true with zero position and rotation.
    /// </summary>
    public bool GetPlayerSpawnPointOnGameStart(out Vector3 pos, out Vector3 eulerAngles)
    {
        pos = Vector3.zero;
        eulerAngles = Vector3.zero;
        return true;
    }

    public IEnumerator Prepare()
    {
        if (!ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            Warp warp = SceneHelper.FindExitWarp();
            warp.OnWarp();
            yield return NTAgentHelper.WaitUntil(() => {
                return ManagerBase<DataManager>.Instance.IsOutdoor()
                    && !(ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Transition);
            });
        }
        AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);
        NTAgentHelper.SetPosition(wiz, new Vector2(-32.5f, -3.6f));
        yield break;
    }

    /// <summary>
    /// Phase 1 is skipped when there is no deliverable order or an order is already delivered; for
    /// example order == null returns true without reading avatar data.
    /// </summary>
    private bool CanPassPhase1(BoardOrderItemData order)
    {
        return order == null
            || ManagerBase<DataManager>.Instance.GetMyAvatar().GetDeliveredOrder() != null;
    }

    public IEnumerator Play()
    {
        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();
        AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);
        OrderBoard orderBoard = GameManager.Scene.GetGround().orderBoard;
        HotAirBalloon hotAirBalloon = GameManager.Scene.GetGround().hotAirBalloon;

        yield return NTAgentHelper.WaitUntil(() => {
            return playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE;
        });

        GameManager.Scene.CameraController.SetZoomRate(1.6f);
        yield return new WaitForSeconds(1f);
        GameManager.Scene.CameraController.SetLookAtTarget(orderBoard.gameObject.transform);
        yield return new WaitForSeconds(1f);
        GameManager.Scene.CameraController.SetZoomRate(1.4f);
        NTAgentHelper.MoveTo(wiz, true, false, new Reactive.TargetPos(-32.5f, -3.8f), 0f);

        yield return NTAgentHelper.WaitUntil(() => {
            return wiz.character.IsArrived(false);
        });
        PlayerHelper.MoveTo(true, new Reactive.TargetPos(-33f, -2.5f));
        yield return PlayerHelper.WaitUntilArrive();

        // Board orders are requested only when none are loaded; the next wait then polls until the
        // list has at least one entry.
        if (ManagerBase<DataManager>.Instance.GetMyAvatar().Orders == null
            || ManagerBase<DataManager>.Instance.GetMyAvatar().Orders.Count == 0)
        {
            NetworkHelper.SendBoardOrderOpen();
        }
        yield return NTAgentHelper.WaitUntil(() => {
            return ManagerBase<DataManager>.Instance.GetMyAvatar().Orders.Count > 0;
        });

        BoardOrderItemData order = ManagerBase<DataManager>.Instance.GetMyAvatar().GetDeliverableOrder();
        if (!CanPassPhase1(order))
        {
            yield return NTAgentHelper.TalkAndWait(wiz, "g10_order", true, true);
            GameManager.Scene.CameraController.SetZoomRate(1.5f);
            yield return NTAgentHelper.ShowArrowBackAndWait(orderBoard.gameObject, () => {
                return ManagerBase<WidgetManager>.Instance.IsWidgetActive("Board Order Widget");
            }, 0f, 1f);
            BoardOrderWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<BoardOrderWidget>("Board Order Widget");
            yield return NTAgentHelper.WaitUntil(() => {
                // Slot objects are named by SlotNo, so this waits until the board has built the
                // slot for this order; the Deliver button path uses the same name.
                return widget.slotGrid.transform.Find(order.SlotNo.ToString()) != null;
            });
            Transform button = widget.slotGrid.transform.Find(order.SlotNo.ToString() + "/Child/On/Deliver");
            CutsceneUITrigger.SetExclusiveTouchTarget(button.gameObject, true, 0f, true, null);
            // Closing the widget alone does not end the phase; it also waits until CanPassPhase1
            // holds for the same order.
            yield return NTAgentHelper.WaitUntil(() => {
                return !ManagerBase<WidgetManager>.Instance.IsWidgetActive("Board Order Widget");
            });
            CutsceneUITrigger.ClearExclusiveTouchTarget(true);
            yield return NTAgentHelper.WaitUntil(() => {
                return CanPassPhase1(order);
            });
            GameManager.Scene.CameraController.SetLookAtTarget(hotAirBalloon.transform);
            yield return new WaitForSeconds(2f);
        }

        BoardOrderItemData deliveredOrder = ManagerBase<DataManager>.Instance.GetMyAvatar().GetDeliveredOrder();
        if (deliveredOrder != null)
        {
            yield return NTAgentHelper.TalkAndWait(wiz, "g10_order_reward", true, true);
            OrderBoard compOrderBoard = orderBoard.GetComponent<OrderBoard>();
            // The board's remaining time is set to 3 only when its animation progress is below
            // 0.9.
            if (compOrderBoard.GetAnimProgressValue() < 0.9f)
            {
                compOrderBoard.SetRemainTime(3f);
            }
            GameManager.Scene.CameraController.SetLookAtTarget(hotAirBalloon.transform);
            // Waits for DeliveringOrder to clear, then keeps the arrow on the balloon until
            // GetDeliveredOrder returns null.
            yield return NTAgentHelper.WaitUntil(() => {
                return ManagerBase<DataManager>.Instance.GetMyAvatar().DeliveringOrder == null;
            });
            yield return NTAgentHelper.ShowArrowBackAndWait(hotAirBalloon.gameObject, () => {
                return ManagerBase<DataManager>.Instance.GetMyAvatar().GetDeliveredOrder() == null;
            }, 0f, 0f);
        }

        NTAgentHelper.MoveTo(wiz, true, true, new Reactive.TargetWaypoint("fixed", (int)wiz.agentID.id), 0f);
        // isLock is cleared by the save callback; the final wait keeps Play running until then.
        bool isLock = true;
        NetworkHelper.SendTutorialSave(0, QuavaRix.TutorialState.Closed, () => {
            isLock = false;
        });
        yield return NTAgentHelper.WaitUntil(() => {
            return !isLock;
        });
    }
}
