using UnityEngine;
using Reactive;

/// <summary>
/// Moves and turns the player's character for scripted scenes (tutorials, movies): targets are
/// Reactive targets on the logic plane of the current place.
/// </summary>
public static class PlayerHelper
{
    public static PlayerCharacter GetPlayer()
    {
        return ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
    }

    public static void MoveTo(bool run, TargetPos target)
    {
        MoveTo(GetPlayer(), run, target);
    }

    public static void MoveTo(PlayerCharacter player, TargetPos target)
    {
        MoveTo(player, true, target);
    }

    static void MoveTo(PlayerCharacter player, bool run, TargetPos target)
    {
        player.MoveTo(new Vector2(target.x, target.y), run, null);
    }

    /// <summary>
    /// Puts the player on the target at once, standing still.
    /// </summary>
    public static void WarpTo(TargetPos target)
    {
        PlayerCharacter player = GetPlayer();
        player.ResetMove();
        player.SetPosition(new Vector2(target.x, target.y));
        player.ForceUpdatePhysics();
    }

    /// <summary>
    /// Turns the player towards an NPC of the scene, over time or (smooth false) at once; an NPC
    /// that is not there is not looked at.
    /// </summary>
    public static void LookAt(bool smooth, TargetNpc target)
    {
        NPC npc = ManagerBase<NPCManager>.Instance.GetNPC(target.npcRefID);
        if (npc == null)
            return;
        PlayerCharacter player = GetPlayer();
        player.TurnTo(npc.transform.position, null, null);
        if (!smooth)
            player.SetAngle(player.targetAngle);
    }

    /// <summary>
    /// Yield it in a coroutine to go on once the player has arrived and turned.
    /// </summary>
    public static CustomYieldInstruction WaitUntilArrive()
    {
        return new WaitUntil(() => GetPlayer().IsArrived());
    }
}
