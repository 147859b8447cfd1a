/*
 * Keeps two views of my avatar's assets apart. The Apply methods write the server's changes into
 * the real values straight away. The Enqueue methods capture deltas as closures and hand them to
 * Enqueue, which either runs each one at once or parks it in pending under its fx id. AssignFX
 * hands out ids counting up from 1 and marks them flying; UnassignFX or Flush later runs the
 * parked closures, and unloading the town or the game always flushes. The reward and field methods
 * spawn the flying widgets, and take an fx id wherever the HUD has to wait for them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// Applies the asset changes the server sends (money, level, storages, items) to my avatar at
/// once, and holds back what the HUD shows (the Fx values) until the flying icon of each change
/// has landed: an icon takes an fx id from AssignFX and gives it back with UnassignFX, and the
/// HUD updates queued on that id run then. Fx id 0 means no icon, and its update runs at once.
/// </summary>
public class AssetChangesetManager : ManagerBase<AssetChangesetManager>
{
    /// <summary>
    /// One HUD update waiting for the icon with this fx id to land.
    /// </summary>
    class PendingFX
    {
        public long fxID;
        public Core.Action apply;
    }

    /// <summary>
    /// Only ever pre-incremented from 0, so the first id is 1 and AssignFX never hands out the
    /// reserved 0.
    /// </summary>
    long lastFxID;
    /// <summary>
    /// Ids handed out by AssignFX and not yet given back by UnassignFX or cleared by Flush.
    /// </summary>
    readonly HashSet<long> flyingFX = new HashSet<long>();
    /// <summary>
    /// Kept in queue order; several entries may share one fx id, for example every change of a silo
    /// list.
    /// </summary>
    readonly List<PendingFX> pending = new List<PendingFX>();

    public override void UnloadTown()
    {
        // Runs every parked update so the Fx values catch up with the real ones before the town
        // goes away.
        Flush();
    }

    public override void UnloadGame()
    {
        Flush();
    }

    static MyAvatarData GetMyAvatar()
    {
        return ManagerBase<DataManager>.Instance.GetMyAvatar();
    }

    // ----- fx ids

    public long AssignFX()
    {
        // Example: the first call returns 1, the next 2; the id counts as flying until it is
        // unassigned.
        long fxID = ++lastFxID;
        flyingFX.Add(fxID);
        return fxID;
    }

    public bool IsFXFlying(long fxID)
    {
        return flyingFX.Contains(fxID);
    }

    /// <summary>
    /// The icon has landed: the HUD updates that waited on it run, in the order queued.
    /// </summary>
    public void UnassignFX(long fxID)
    {
        // The id is dropped first, so an update that enqueues again on the same id runs at once
        // instead of being parked forever.
        flyingFX.Remove(fxID);
        // FindAll takes a copy of the matches, so removing them from pending inside the loop does
        // not disturb the enumeration; an unknown id runs nothing.
        foreach (PendingFX fx in pending.FindAll(a => a.fxID == fxID))
        {
            pending.Remove(fx);
            fx.apply();
        }
    }

    /// <summary>
    /// Runs every HUD update still waiting, as if all icons had landed.
    /// </summary>
    public void Flush()
    {
        // Pending is copied and cleared, and the flying ids are cleared, before anything runs. An
        // update that enqueues again therefore runs immediately, and no entry runs twice.
        List<PendingFX> all = new List<PendingFX>(pending);
        pending.Clear();
        flyingFX.Clear();
        foreach (PendingFX fx in all)
        {
            fx.apply();
        }
    }

    void Enqueue(long fxID, Core.Action apply)
    {
        // Id 0, an id whose icon already landed, or an id never assigned all run now, so a change
        // whose icon landed before the server answered shows at once.
        if (fxID == 0 || !flyingFX.Contains(fxID))
            apply();
        else
            pending.Add(new PendingFX { fxID = fxID, apply = apply });
    }

    // ----- money and level

    public void ApplyMoney(List<AvatarMoneyChangeBase> changes)
    {
        // The server sends absolute values, so each change overwrites the last; changes without a
        // money part are skipped, and the last one with it wins.
        AvatarMoneyData money = GetMyAvatar().Money;
        foreach (AvatarMoneyChangeBase change in changes)
        {
            if (change.AvatarMoneyChangeMoney == null)
                continue;
            money.Coin = change.AvatarMoneyChangeMoney.NewCoin;
            money.Crystal = change.AvatarMoneyChangeMoney.NewCrystal;
            money.Heart = change.AvatarMoneyChangeMoney.NewHeart;
        }
    }

    public void EnqueueMoneyFX(List<AvatarMoneyChangeBase> changes, long coinFxID, long crystalFxID, long heartFxID)
    {
        AvatarMoneyData money = GetMyAvatar().Money;
        // The deltas are worked out now from the changes, and each currency waits on its own icon;
        // a zero delta is still queued and adds nothing.
        int coin = DataHelper.GetCoinDelta(changes);
        int crystal = DataHelper.GetCrystalDelta(changes);
        int heart = DataHelper.GetHeartDelta(changes);
        Enqueue(coinFxID, () => money.FxCoin += coin);
        Enqueue(crystalFxID, () => money.FxCrystal += crystal);
        Enqueue(heartFxID, () => money.FxHeart += heart);
    }

    public void ApplyLevel(List<AvatarLevelChangeBase> changes)
    {
        // As with money, level and exp are absolute, so the last change carrying them decides.
        MyAvatarData myAvatar = GetMyAvatar();
        foreach (AvatarLevelChangeBase change in changes)
        {
            if (change.AvatarLevelChangeExp == null)
                continue;
            myAvatar.Level = change.AvatarLevelChangeExp.NewLevel;
            myAvatar.Stat.Exp = change.AvatarLevelChangeExp.NewExp;
            myAvatar.Stat.MaxExp = change.AvatarLevelChangeExp.NewMaxExp;
        }
    }

    /// <summary>
    /// When the exp icon lands the HUD shows the new level and exp; a level above the rewarded
    /// one also refreshes the HUD's level rewards.
    /// </summary>
    public void EnqueueLevelFX(int rewardLevel, List<AvatarLevelChangeBase> changes, long expFxID)
    {
        MyAvatarData myAvatar = GetMyAvatar();
        Enqueue(expFxID, () =>
        {
            // FXLevel takes the level as it is when the icon lands, which may already include
            // later level changes.
            myAvatar.FXLevel = myAvatar.Level;
            myAvatar.Stat.ResetFX();
            if (myAvatar.Level > rewardLevel)
            {
                MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
                // Without the main HUD widget, only the avatar data catches up.
                if (widget != null)
                    widget.GetStats().PlayExpFX();
            }
        });
    }

    // ----- storages and items

    public void ApplySilo(List<SiloChangeBase> changes)
    {
        StorageStuffData storage = GetMyAvatar().SeedStorage;
        foreach (SiloChangeBase change in changes)
        {
            if (change.SiloItemChangeCount == null)
                continue;
            int refID = change.SiloItemChangeCount.SiloItemRef;
            // The delta is added to the current count. Example: 5 seeds with a delta of -2 become
            // 3. The silo delta is cast to int, unlike the barn one.
            storage.SetItemCount(refID, storage.FindItemByRefID(refID) + (int)change.SiloItemChangeCount.DeltaItemCount);
        }
    }

    public void ApplyBarn(List<BarnChangeBase> changes)
    {
        StorageStuffData storage = GetMyAvatar().StuffStorage;
        foreach (BarnChangeBase change in changes)
        {
            if (change.BarnItemChangeCount == null)
                continue;
            int refID = change.BarnItemChangeCount.BarnItemRef;
            storage.SetItemCount(refID, storage.FindItemByRefID(refID) + change.BarnItemChangeCount.DeltaItemCount);
        }
    }

    /// <summary>
    /// Every change in the list waits on the same fx id, so they all show together when that one
    /// icon lands.
    /// </summary>
    public void EnqueueSiloFX(List<SiloChangeBase> changes, long fxID)
    {
        foreach (SiloChangeBase change in changes)
        {
            EnqueueSiloFX(change, fxID);
        }
    }

    public void EnqueueSiloFX(SiloChangeBase change, long fxID)
    {
        if (change.SiloItemChangeCount == null)
            return;
        StorageStuffData storage = GetMyAvatar().SeedStorage;
        // The delta is copied into a local so the parked closure keeps this change's value.
        int delta = (int)change.SiloItemChangeCount.DeltaItemCount;
        Enqueue(fxID, () => storage.FxTotalCount += delta);
    }

    public void EnqueueBarnFX(List<BarnChangeBase> changes, long fxID)
    {
        foreach (BarnChangeBase change in changes)
        {
            EnqueueBarnFX(change, fxID);
        }
    }

    public void EnqueueBarnFX(BarnChangeBase change, long fxID)
    {
        if (change.BarnItemChangeCount == null)
            return;
        StorageStuffData storage = GetMyAvatar().StuffStorage;
        int delta = change.BarnItemChangeCount.DeltaItemCount;
        Enqueue(fxID, () => storage.FxTotalCount += delta);
    }

    public void ApplyFurniture(List<FurnitureChangeBase> changes)
    {
        StorageFurnitureData storage = GetMyAvatar().FurnitureStorage;
        foreach (FurnitureChangeBase change in changes)
        {
            if (change.FurnitureItemChangeCount == null)
                continue;
            int refID = change.FurnitureItemChangeCount.FurnitureRef;
            storage.SetItemCount(refID, storage.FindItemByRefID(refID) + change.FurnitureItemChangeCount.DeltaItemCount);
        }
    }

    public void ApplyTicket(List<TicketChangeBase> changes)
    {
        TicketData tickets = GetMyAvatar().Ticket;
        foreach (TicketChangeBase change in changes)
        {
            if (change.TicketItemChangeCount == null)
                continue;
            int refID = change.TicketItemChangeCount.TicketRef;
            tickets.SetItemCount(refID, tickets.FindItemByRefID(refID) + change.TicketItemChangeCount.DeltaCount);
        }
    }

    public void ApplyArtifact(List<ArtifactChangeBase> changes)
    {
        MyAvatarData myAvatar = GetMyAvatar();
        // The list is created on first use so that a first artifact can be added.
        if (myAvatar.ArtifactInfo.ArtifactItemList == null)
            myAvatar.ArtifactInfo.ArtifactItemList = new List<ArtifactItem>();
        List<ArtifactItem> items = myAvatar.ArtifactInfo.ArtifactItemList;
        foreach (ArtifactChangeBase change in changes)
        {
            if (change.ArtifactItemChangeCount == null)
                continue;
            int refID = change.ArtifactItemChangeCount.ArtifactRef;
            ArtifactItem item = items.Find(a => a.ArtifactRef == refID);
            if (item == null)
            {
                item = new ArtifactItem { ArtifactRef = refID };
                items.Add(item);
            }
            // A new entry starts from the delta. Example: a count of 2 with a delta of -2 reaches
            // 0 and the entry is removed, so no entry with a zero or negative count stays.
            item.ItemCount += change.ArtifactItemChangeCount.DeltaItemCount;
            if (item.ItemCount <= 0)
                items.Remove(item);
        }
    }

    public void ApplySpecialty(List<SpecialtyChangeBase> changes)
    {
        List<SpecialtyItem> items = GetMyAvatar().SpecialtyItemList;
        foreach (SpecialtyChangeBase change in changes)
        {
            if (change.SpecialtyItemChangeCount == null)
                continue;
            int refID = change.SpecialtyItemChangeCount.SpecialtyRef;
            // Same rule as artifacts, except that the specialty list is used as it is and is never
            // created here.
            SpecialtyItem item = items.Find(a => a.SpecialtyRef == refID);
            if (item == null)
            {
                item = new SpecialtyItem { SpecialtyRef = refID };
                items.Add(item);
            }
            item.ItemCount += change.SpecialtyItemChangeCount.DeltaItemCount;
            if (item.ItemCount <= 0)
                items.Remove(item);
        }
    }

    public void ApplyClothBag(List<ClothBagChangeBase> changes)
    {
        // Runs the job to completion in this call, so the items are in place when ApplyClothBag
        // returns.
        RunToEnd(Jobs.ApplyClothBagItems(changes));
    }

    public void ApplyClosetCabinet(List<ClothCabinetChangeBase> changes)
    {
        RunToEnd(Jobs.ApplyClothCabinetItems(changes));
    }

    static void RunToEnd(IEnumerator job)
    {
        // Every step runs synchronously in this one call; whatever the job yields is ignored
        // instead of waited on.
        while (job.MoveNext())
        {
        }
    }

    // ----- reward effects from the screens

    static Vector2 GetUIPosition(Transform from)
    {
        return GUIUtil.UIWorldToUIScreenPoint(from.position);
    }

    static float ToSeconds(long startDelayMs)
    {
        // Example: 1500 ms becomes 1.5 seconds, the delay the spawn jobs take.
        return startDelayMs / 1000f;
    }

    public void PlayRewardEffectCoin(Transform from, int coin)
    {
        // Zero or negative amounts spawn nothing, so callers may pass a delta without checking it.
        if (coin > 0)
            SpawnAt<MagnetCoin>("Magnet Coin", from).value = "+" + coin.ToNumberString();
    }

    public void PlayRewardEffectCrystal(Transform from, int crystal)
    {
        if (crystal > 0)
            SpawnAt<MagnetCrystal>("Magnet Crystal", from).value = "+" + crystal.ToString();
    }

    public void PlayRewardEffectHeart(Transform from, int heart)
    {
        if (heart > 0)
            SpawnAt<MagnetHeart>("Magnet Heart", from).value = "+" + heart.ToNumberString();
    }

    /// <summary>
    /// Exp flies from a screen before the server answers; the answer's level change is shown
    /// when it lands, through the fx id answered here.
    /// </summary>
    public long PlayRewardEffectExp(Transform from, int exp)
    {
        // Unlike the coin, crystal and heart effects, this always spawns, even for zero exp, and
        // always assigns an id the caller can queue the level change on.
        MagnetExp magnet = SpawnAt<MagnetExp>("Magnet Exp", from);
        magnet.value = "+" + exp.ToNumberString();
        magnet.fxID = AssignFX();
        return magnet.fxID;
    }

    static T SpawnAt<T>(string widgetID, Transform from) where T : Component
    {
        GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget(widgetID);
        // The transform's world position is mapped to UI screen space and used as the widget's
        // local position.
        go.transform.localPosition = GetUIPosition(from);
        // The answer is null if the spawned widget lacks the component, and the callers then fail
        // setting value.
        return go.GetComponent<T>();
    }

    public void PlayRewardEffectStuff(Transform from, RewardItem reward, long startDelayMs)
    {
        // The stuff icon gets no fx id from here, so nothing in this class waits for it.
        Jobs.SpawnStorageFX(GetUIPosition(from), ToSeconds(startDelayMs), reward.ItemRef, reward.Count, false);
    }

    public void PlayRewardEffectEquip(Transform from, RewardItem reward, long startDelayMs)
    {
        Jobs.SpawnEquipmentFX(GetUIPosition(from), ToSeconds(startDelayMs), reward.ItemRef, reward.Count);
    }

    public void PlayRewardEffectFurniture(Transform from, RewardItem reward, long startDelayMs)
    {
        Jobs.SpawnFurnitureFX(GetUIPosition(from), ToSeconds(startDelayMs), reward.ItemRef, reward.Count, false);
    }

    public void PlayRewardEffectTicket(Transform from, RewardItem reward, long startDelayMs)
    {
        Jobs.SpawnTicketFX(GetUIPosition(from), ToSeconds(startDelayMs), reward.ItemRef, reward.Count);
    }

    public void PlayRewardEffectArtifact(Transform from, RewardItem reward, long startDelayMs = 0)
    {
        Jobs.SpawnArtifactFX(GetUIPosition(from), ToSeconds(startDelayMs), reward.ItemRef, reward.Count, false);
    }

    public void PlayRewardEffectSpecialty(Transform from, RewardItem reward, long startDelayMs)
    {
        Jobs.SpawnSpecialtyFX(GetUIPosition(from), ToSeconds(startDelayMs), reward.ItemRef, reward.Count, false);
    }

    // ----- field work, shown before the server answers

    /// <summary>
    /// A field object gives stuff and exp: the basket counts them (skill exp is the exp times the
    /// skill's boost per mille) and their icons fly from the object.
    /// </summary>
    public void EnqueueRewardEffectStuffInField(AssetBasketData basket, GameObject from, Stuff stuff, int count, int exp, int expBoostPml)
    {
        basket.AddItem(stuff.ID, count);
        // Skill exp example: 50 exp with a boost of 200 per mille gives 50 * 200 / 1000 = 10. The
        // long cast keeps the product from overflowing int.
        basket.AddExp(exp, (long)exp * expBoostPml / 1000);

        Vector2 position = GUIUtil.TownWorldToUIScreenPoint(from.transform.position);
        // The spawn job answers the fx id the storage total waits on; if it answers 0, the total
        // changes at once.
        long fxID = Jobs.SpawnStorageFX(position, 0f, stuff.ID, count, false);
        StorageStuffData storage = DataHelper.GetStorage(stuff.Type);
        Enqueue(fxID, () => storage.FxTotalCount += count);

        // The exp icon gets no fx id and starts 0.7 seconds after the stuff icon, from the same
        // point.
        if (exp > 0)
        {
            GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Exp");
            go.transform.localPosition = position;
            MagnetExp magnet = go.GetComponent<MagnetExp>();
            magnet.value = "+" + exp.ToNumberString();
            magnet.startDelayInSec = 0.7f;
        }
    }

    /// <summary>
    /// A field object uses stuff (and coins): the basket counts them and the icon sinks into the
    /// object. The count is the change, negative for what is used (UIStateCropSeed reserves -1 a
    /// field).
    /// </summary>
    public void EnqueueConsumeEffectStuffInField(AssetBasketData basket, GameObject to, Stuff stuff, int count, int coin)
    {
        basket.AddItem(stuff.ID, count);
        // Coins are negated for the basket. Example: spending 30 coins adds -30 coin and no
        // crystal or heart.
        basket.AddMoney(-coin, 0, 0);

        GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Sink Item");
        go.transform.localPosition = GUIUtil.TownWorldToUIScreenPoint(to.transform.position);
        SinkItem sink = go.GetComponent<SinkItem>();
        // The count is shown as it is, so using one seed shows -1.
        sink.value = count.ToNumberString();
        sink.useCoin = coin > 0;
        // The sink icon takes its own id, and the storage total drops by the count only when the
        // sink lands.
        sink.fxID = AssignFX();
        StorageStuffData storage = DataHelper.GetStorage(stuff.Type);
        Enqueue(sink.fxID, () => storage.FxTotalCount += count);
    }
}
