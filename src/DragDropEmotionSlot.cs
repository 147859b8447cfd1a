/*
 * Lets an emotion icon be dragged onto the player's own avatar to play that emotion. OnClone hides
 * the source icon and reads the emotion index from its name; release shows the icon again, casts a
 * ray from the dragged copy's position, and calls RunEmotion only when the hit object's Identity
 * is the local player's avatar. RunEmotion maps the index to an emotion record, picks a nearby
 * target, and starts the emotion UI state, also sending the emotion to peers when not in the
 * basement.
 */
using UnityEngine;

public class DragDropEmotionSlot : TDragDropItem
{
    private GameObject cloneObject;

    private int index;

    protected override void OnClone(GameObject source)
    {
        cloneObject = source;
        cloneObject.SetActive(false);
        // The source object's name must be an integer string; int.Parse throws on anything else.
        index = int.Parse(source.name);

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();


        ManagerBase<UIManager>.Instance.DeselectObject();
        ManagerBase<UIManager>.Instance.ItemDragStart();
    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);
        ManagerBase<UIManager>.Instance.ItemDragMove(this.transform);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        cloneObject.SetActive(true);
        ManagerBase<UIManager>.Instance.ItemDragRelease();

        // The ray is built from the copy's local UI position and the widget width, and the raycast
        // reaches out to a distance of 100.
        Ray ray = GUIUtil.UIScreenPointToRay(ManagerBase<WidgetManager>.Instance.GetWidth(), this.transform.localPosition);

        GameObject hitObject = ManagerBase<InputManager>.Instance.GetRaycastHitObject(ray, 100.0f);



        if (hitObject != null)
        {
            Identity iden = hitObject.GetComponent<Identity>();

            if (iden.instanceID.idType == IdentifierType.Avatar && iden.instanceID.id == ManagerBase<DataManager>.Instance.GetMyAvatarID())
            {
                RunEmotion();
            }
        }

    }

    protected void RunEmotion()
    {
        if(ManagerBase<UIManager>.Instance.IsPlayerActionable()==false)
        {
            return;
        }

        ManagerBase<UIManager>.Instance.DeselectObject();

        // A linear search finds the record key whose Index matches the parsed index; if no record
        // matches, the key stays 0.
        int emotionId = 0;

        foreach (var item in BlueprintStorage.Instance.Tables.Emotion.Records)
        {
            if (item.Value.Index == index)
            {
                emotionId = item.Key;
                break;
            }
        }

        QuavaRix.Blueprint.Emotion emotion = BlueprintStorage.Instance.Tables.Emotion[emotionId];

        PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();

        CharacterBase target = null;

        Vector2 pos = Vector2.zero;

        if (GameManager.CurrentMode == GameManager.Modes.Basement)
        {

            NPC npc = ManagerBase<NPCManager>.Instance.FindNearestNPC(player.currentPosition);
            // Only an NPC within 3 units becomes the target; otherwise the emotion plays at the
            // player's own position with no target.
            if (npc != null && Vector2.Distance(player.currentPosition, npc.currentPosition) < 3.0f)
            {
                target = npc;

                pos = npc.currentPosition;
            }
            else
            {
                pos = player.currentPosition;
            }



        }
        else
        {
            AvatarData frd = null;

            long avatarID = 0;

            frd = ManagerBase<AvatarManager>.Instance.FindNearestFriend();

            if (frd != null && Vector2.Distance(player.currentPosition, frd.Character.currentPosition) < 3.0f)
            {
                target = frd.Character;
            }

            if (target != null)
            {
                pos = target.currentPosition;
                avatarID = frd.ID;
            }
            else
            {
                pos = player.currentPosition;
            }

            // avatarID stays 0 when no friend is within 3 units, and in that case the position
            // sent is the player's own.
            NetworkHelper.P2P.SendEmotion(emotionId, avatarID, pos);
        }
        ManagerBase<UIManager>.Instance.ChangeState(new UIStateEmotion(Jobs.SyncEmotion(ManagerBase<DataManager>.Instance.GetMyAvatarID(), emotion, player.currentAngle, target, pos, true)));
    }
   
}
