/*
 * Applies server change sets to the local game state and, for rewards, spawns the "Magnet" widgets
 * that show gained assets flying to the HUD. The public coroutines take lists of change records
 * and forward them to DataManager, AnimalManager and AssetChangesetManager; a record's kind is
 * chosen by which of its nested fields is non-null. None of them yields a frame, so each one
 * finishes on its first step. ApplyAssets only updates data and queues FX under the fx ids the
 * args already carry. AcquireAssets also spawns a widget for each gained asset, places them in
 * columns around a screen point, staggers their start delays, and passes the fx ids it assigns
 * into the Enqueue*FX calls so queued HUD updates can be matched to their widgets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using Talkative;

public static partial class Jobs
{
    static Core.Action KeyBlockAction;
    static Core.Action KeyUnblockAction;
    static Core.Action BlocKeyAndResumeAction;
    static Core.Action UnblocKeyAndJoinAction;
    static Core.Action LocalResetAction;
    static Dictionary<string, int> SilenceCoolDownRecord;
    static Core.Action<ITimer> ResumeCallback;
    static Core.Action<ITimer> WaitCoroutineCallback;

    /// <summary>
    /// Rebuilds the whole animal set from a full server list. The data dictionary is cleared first,
    /// then each entry becomes an AnimalData with a random slot, stored under its InstanceID.id.
    /// Animals whose State is NotYet go to the delay list instead of getting a controller now.
    /// Clearing touches only DataManager's data; controllers already in the scene are not removed
    /// here. animalList must be non-null, and an empty list leaves the data empty.
    /// </summary>
    public static IEnumerator ApplyAnimalList(List<QuavaRix.Animal> animalList)
    {
        ManagerBase<DataManager>.Instance.Animals.Clear();
        for (int i = 0, max = animalList.Count; i < max; ++i)
        {
            AnimalData newAnimal = new AnimalData(animalList[i]);
            // slot id 설정
            newAnimal.SlotID = ManagerBase<AnimalManager>.Instance.GetAnimalGroupController().GetRandomSlotID();
			// Assigning through the indexer means a duplicate id in the list overwrites the
			// earlier entry.
			ManagerBase<DataManager>.Instance.Animals[newAnimal.InstanceID.id] = newAnimal;

			// 있어야 할 위치에 있지 않는 놈들에 대해서는 delay 시켜줌
			if( newAnimal.State == AnimalData.AnimalState.NotYet )
            {
                ManagerBase<AnimalManager>.Instance.AddDelayObject(newAnimal.InstanceID, newAnimal);
            }
            else
            {
                ManagerBase<AnimalManager>.Instance.CreateController(newAnimal);
            }
        }
        // Nothing in the body waits, so all of it runs on the coroutine's first step.
        yield break;
    }

	/// <summary>
	/// Applies incremental animal changes in list order, so a later record sees the effect of
	/// earlier ones. Each record is handled as either a remove or an add. The remove field is
	/// checked first, so a record carrying both is handled only as a remove. A null or empty list
	/// ends the coroutine at once.
	/// </summary>
	public static IEnumerator ApplyAnimalChange(List<AnimalChangeBase> changes)
    {
        if (changes == null || changes.Count == 0)
            yield break;

        for (int i = 0; i < changes.Count; ++i)
        {
            AnimalChangeBase changeBase = changes[i];
            if (changeBase.AnimalChangeRemove != null)
            {
                AnimalChangeRemove change = changeBase.AnimalChangeRemove;
                // The data entry is looked up by the change's AnimalNo and removed from data
                // before its controller is searched for; the controller search uses the InstanceID
                // read from the entry just fetched.
                AnimalData animalData = ManagerBase<DataManager>.Instance.Animals[change.AnimalNo];
                if (animalData != null)
                {
                    ManagerBase<DataManager>.Instance.Animals.Remove(change.AnimalNo);
                    AnimalController ac = ManagerBase<AnimalManager>.Instance.FindController(animalData.InstanceID);
                    if (ac != null)
                    {
                        // The controller is told to disappear rather than destroyed in this
                        // method; a null controller is simply skipped.
                        ac.Disappear();
                    }
                }
            }
            else if (changeBase.AnimalChangeAdd != null)
            {
                // Same construction as ApplyAnimalList, but the existing set is kept, so an add
                // whose id is already present replaces that entry.
                AnimalChangeAdd change = changeBase.AnimalChangeAdd;
                AnimalData newAnimal = new AnimalData(change.NewAnimal);

                // slot id 설정
                newAnimal.SlotID = ManagerBase<AnimalManager>.Instance.GetAnimalGroupController().GetRandomSlotID();

                ManagerBase<DataManager>.Instance.Animals[newAnimal.InstanceID.id] = newAnimal;
				// 있어야 할 위치에 있지 않는 놈들에 대해서는 delay 시켜줌
				if (newAnimal.State == AnimalData.AnimalState.NotYet)
                {
                    ManagerBase<AnimalManager>.Instance.AddDelayObject(newAnimal.InstanceID, newAnimal);
                }
                else
                {
                    ManagerBase<AnimalManager>.Instance.CreateController(newAnimal);
                }
            }
        }
    }

    /// <summary>
    /// Applies avatar level changes and queues their level FX under expFxID, which is 0 when no exp
    /// widget was spawned for them. RewardLevel and Level are read from the avatar object only
    /// after ApplyLevel has run, so the FX queue and the reward-collect request both see what
    /// ApplyLevel changed on it. A null list does nothing.
    /// </summary>
    static void ApplyAvatarLevelChange(List<AvatarLevelChangeBase> levelChanges, long expFxID)
    {
        if (levelChanges == null)
            return;

        MyAvatarData myAvatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

        ManagerBase<AssetChangesetManager>.Instance.ApplyLevel(levelChanges);
        ManagerBase<AssetChangesetManager>.Instance.EnqueueLevelFX(myAvatarData.RewardLevel, levelChanges, expFxID);

        // The reward-collect request is sent only while the player is in their own town; elsewhere
        // the data is updated and the FX queued without it.
        if (ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            NetworkHelper.SendLevelRewardCollect(myAvatarData.RewardLevel, myAvatarData.Level);
        }
    }
    /// <summary>
    /// Coroutine wrapper for callers with no magnet widgets: all three fx ids are 0, the same value
    /// AcquireAssets passes for a currency it spawned no widget for.
    /// </summary>
    public static IEnumerator ApplyAvatarMoneyChange(List<AvatarMoneyChangeBase> changes)
    {
        ApplyAvatarMoneyChange(changes, 0, 0, 0);
		yield break;
	}

    /// <summary>
    /// Money is applied before its FX is queued, with one id per currency so coin, crystal and
    /// heart widgets can each be matched separately.
    /// </summary>
    static void ApplyAvatarMoneyChange(List<AvatarMoneyChangeBase> changes, long coinFxID, long crystalFxID, long heartFxID)
    {
		ManagerBase<AssetChangesetManager>.Instance.ApplyMoney(changes);
		ManagerBase<AssetChangesetManager>.Instance.EnqueueMoneyFX(changes, coinFxID, crystalFxID, heartFxID);
	}

	/// <summary>
	/// Either list may be null and is then skipped. When both are given they share one storageFxID,
	/// so ApplyAssets calls this once per list to keep the silo and barn ids apart.
	/// </summary>
	static void ApplyStorageChange(List<SiloChangeBase> silos = null, List<BarnChangeBase> barns = null, long storageFxID = 0)
    {
        if (silos != null)
        {
			ManagerBase<AssetChangesetManager>.Instance.ApplySilo(silos);
            ManagerBase<AssetChangesetManager>.Instance.EnqueueSiloFX(silos, storageFxID);
        }

        if (barns != null)
        {
			ManagerBase<AssetChangesetManager>.Instance.ApplyBarn(barns);
            ManagerBase<AssetChangesetManager>.Instance.EnqueueBarnFX(barns, storageFxID);
        }
    }

    /// <summary>
    /// Walks fame records in order, creating the avatar's AvatarFame on first use. A FameChangeFame
    /// record sets both point and ref; when the ref actually changes it also shows the fame effect
    /// widget, refreshes the ground's statue and updates the HUD ranking. A FameChangePoint record
    /// sets only the point. fameChangeList must be non-null, and records with neither field set are
    /// ignored.
    /// </summary>
    static void ApplyFameChange(List<FameChangeBase> fameChangeList)
    {
        MyAvatarData myAvatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
        foreach (FameChangeBase changeBase in fameChangeList)
        {
            if (changeBase.FameChangeFame != null)
            {
                FameChangeFame changeSet = changeBase.FameChangeFame;
                if (myAvatarData.AvatarFame == null) myAvatarData.AvatarFame = new AvatarFame();
                myAvatarData.AvatarFame.FamePoint = changeSet.NewFamePoint;
                myAvatarData.AvatarFame.FameRef = changeSet.NewFameRef;
                // For example, with OldFameRef 3 and NewFameRef 4, data already holds 4 here and
                // the widget is given 3 to show the transition. Equal refs skip all UI work.
                if (changeSet.OldFameRef != changeSet.NewFameRef)
                {
                    FameEffectWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Fame Effect Widget") as FameEffectWidget;
                    widget.oldFameRef = changeSet.OldFameRef;

                    FameStatue statue = GameManager.Scene.GetGround().fameStatue;
                    statue.UpdateStatue(true);

                    MainHUDWidget mainHudWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
                    mainHudWidget.UpdateNewFameRanking(true);
                }
            }
            else if (changeBase.FameChangePoint != null)
            {
                FameChangePoint changeSet = changeBase.FameChangePoint;
                if (myAvatarData.AvatarFame == null) myAvatarData.AvatarFame = new AvatarFame();
                myAvatarData.AvatarFame.FamePoint = changeSet.NewFamePoint;
            }
        }
    }


    /// <summary>
    /// Data-only counterpart of AcquireAssets: each non-null category is applied without spawning
    /// widgets, using the fx ids the args already carry. Null args end the coroutine at once.
    /// </summary>
    public static IEnumerator ApplyAssets(AssetArgs assetArgs)
    {
        if (assetArgs == null)
            yield break;

        if (assetArgs.Level != null)
        {
            ApplyAvatarLevelChange(assetArgs.Level, assetArgs.ExpFxID);
        }
        if (assetArgs.Money != null)
        {
            ApplyAvatarMoneyChange(assetArgs.Money, assetArgs.CoinFxID, assetArgs.CrystalFxID, assetArgs.HeartFxID);
        }
        if (assetArgs.Fame != null)
        {
            ApplyFameChange(assetArgs.Fame);
        }

        if (assetArgs.Silos != null)
        {
            // Silos and barns go through separate calls so each list is queued under its own fx
            // id.
            ApplyStorageChange(silos: assetArgs.Silos, storageFxID: assetArgs.SiloFxID);
        }
	    if (assetArgs.Barns != null)
	    {
		    ApplyStorageChange(barns: assetArgs.Barns, storageFxID: assetArgs.BarnFxID);
	    }
	    if (assetArgs.Furnitures != null)
	    {
			ManagerBase<AssetChangesetManager>.Instance.ApplyFurniture(assetArgs.Furnitures);
	    }
	    if (assetArgs.Tickets != null)
	    {
			ManagerBase<AssetChangesetManager>.Instance.ApplyTicket(assetArgs.Tickets);
	    }
	    if (assetArgs.Artifacts != null)
	    {
			ManagerBase<AssetChangesetManager>.Instance.ApplyArtifact(assetArgs.Artifacts);
	    }
	    if (assetArgs.Specialties != null)
	    {
			ManagerBase<AssetChangesetManager>.Instance.ApplySpecialty(assetArgs.Specialties);
	    }
	    if (assetArgs.ClothBags != null)
	    {
			ManagerBase<AssetChangesetManager>.Instance.ApplyClothBag(assetArgs.ClothBags);
	    }
	    if (assetArgs.ClothCabinets != null)
	    {
			ManagerBase<AssetChangesetManager>.Instance.ApplyClosetCabinet(assetArgs.ClothCabinets);
	    }
        // Skills are applied last here, after all storage and item categories.
        if (assetArgs.Skills != null)
        {
            ApplySkillChange(assetArgs.Skills);
        }
    }

    /// <summary>
    /// Removes the billings named by BillingChangeRemove records from the avatar's billing box,
    /// matching by BillingNo. Find returns only the first match, so one record removes at most one
    /// entry. Records without a remove field are ignored, and changes must be non-null.
    /// </summary>
    public static IEnumerator ApplyBillingChanges(List<BillingChangeBase> changes)
    {
		foreach (BillingChangeBase change in changes)
		{
			if (change.BillingChangeRemove != null)
			{
				BillingChangeRemove changeSet = change.BillingChangeRemove;

				// A missing box or list ends the whole coroutine, so the remaining records and the
				// HUD refresh below are skipped as well.
				if (ManagerBase<DataManager>.Instance.GetMyAvatar().BillingBox == null)
					yield break;

				if (ManagerBase<DataManager>.Instance.GetMyAvatar().BillingBox.BillingList == null)
					yield break;

				Billing matchBilling = ManagerBase<DataManager>.Instance.GetMyAvatar().BillingBox.BillingList.Find(obj =>
				{
					return obj.BillingNo == changeSet.BillingNo;
				});
				if (matchBilling != null)
				{
					ManagerBase<DataManager>.Instance.GetMyAvatar().BillingBox.BillingList.Remove(matchBilling);
				}
			}
		}

        // The HUD billing box is refreshed once, after all removals, and only if the main HUD
        // widget exists.
        MainHUDWidget mainhudWidegt = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        if (mainhudWidegt != null)
        {
            mainhudWidegt.UpdateBillingBox();
        }
    }

    /// <summary>
    /// Applies rewards like ApplyAssets, and also spawns a magnet widget at targetPosition for each
    /// positive gain. Widgets sit in columns interval units apart at height runningY. Each widget
    /// takes the current start delay and then pushes it forward: 0.7 seconds for exp, currencies
    /// and skill exp, and 1 second for fame and items. As a result they launch one after another.
    /// Where the args already carry a nonzero fx id for exp or a currency, no widget is spawned for
    /// it and that id is reused.
    /// </summary>
    public static IEnumerator AcquireAssets(Vector2 targetPosition, AssetArgs assetArgs, bool isRareEffect = false)
    {
        if (assetArgs == null)
            yield break;

        // runningY lifts every widget 50 units above the target; interval is the 100-unit gap
        // between neighbouring columns.
        const int runningY = 50;
        const int interval = 100;

        // count is the number of columns used so far and decides where the next one goes; times
        // counts effect groups for centring.
        int count = 0;
        int times = 0;
		int heightLimit = 0;

		// times counts up to four groups: level or skills, money, fame, and any item kind. The
		// offset below caps it at two, so times 0 gives 50, times 1 gives 0, and times 2 or more
		// gives -50. Two columns therefore sit at -50 and 50 around the target.
		if (assetArgs.Level != null || assetArgs.Skills != null)
			times++;
		if (assetArgs.Money != null)
			times++;
		if (assetArgs.Fame != null)
			times++;
		if (assetArgs.Silos != null ||assetArgs.Barns != null ||assetArgs.Furnitures != null
			||assetArgs.Tickets != null ||assetArgs.Artifacts != null ||assetArgs.ClothBags != null
			||assetArgs.ClothCabinets != null ||assetArgs.Specialties != null)
			times++;

        // 시작하는 오브젝트가 가운데서 시작하도록 하기위해 이미 화면에 나타날 갯수의 2/4 만큼 x좌표를 조정함
		int offset = -(Mathf.Min(times, 2) - 1) * 100 / 2;

        float ExpBaseOffsetX = 0;
        float CoinBaseOffsetX = 0;
        float TileBaseOffsetX = 0;

        // Start delay shared by every widget in this call. For example, exp, coin and one silo
        // item start at 0, 0.7 and 1.4 seconds, and a second silo item starts at 2.4.
        float ExpStartDelayInSec = 0f;

        if (assetArgs.Level != null)
        {
            // A zero ExpFxID means no exp widget exists yet, so one may be spawned here. The
            // column is used even if the adjusted exp turns out not to be positive.
            if (assetArgs.ExpFxID == 0)
            {
                ExpBaseOffsetX = offset;

                count++;

                long expFxID = 0;
                int exp = 0;
                if (assetArgs.AssetBasket != null)
                {
                    exp = assetArgs.AssetBasket.GetExp();
                }
                // The basket's exp goes through DataHelper.AdjustExp with the level changes. A
                // widget is spawned only if the result is positive; otherwise expFxID stays 0.
                int adjustExp = DataHelper.AdjustExp(assetArgs.Level, exp);
                if (adjustExp > 0)
                {
                    GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Exp");
                    go.transform.localPosition = targetPosition + new Vector2(ExpBaseOffsetX, runningY);

                    MagnetExp acm = go.GetComponent<MagnetExp>();

                    // The widget and the level FX queued below share this id, which links them.
                    expFxID = ManagerBase<AssetChangesetManager>.Instance.AssignFX();
                    acm.fxID = expFxID;
                    acm.value = "+" + adjustExp.ToNumberString();
                    acm.startDelayInSec = ExpStartDelayInSec;

                    ExpStartDelayInSec += 0.7f;

                    // When the widget finishes, the HUD stats play the exp effect, if the main HUD
                    // still exists.
                    acm.SetFinalizeHandler(() =>
                    {
                        MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
                        if (widget != null)
                        {
                            widget.GetStats().PlayExpFX();
                        }
                    });
                }

                ApplyAvatarLevelChange(assetArgs.Level, expFxID);
			}
            else
            {
                // An exp widget was already spawned elsewhere, so its id is reused and no new
                // widget appears.
                ApplyAvatarLevelChange(assetArgs.Level, assetArgs.ExpFxID);
            }
        }

        if (assetArgs.Money != null)
        {
            // Money takes the column after exp. With offset -50 and an exp column already used,
            // coins sit at 50; without exp they sit at -50.
            CoinBaseOffsetX = offset + count * interval;

            count++;

            long coinFxID = 0;
            long crystalFxID = 0;
            long heartFxID = 0;

            // Currency deltas default to 0 without a basket and are passed through the DataHelper
            // adjust calls; only positive results spawn widgets.
            int coin = 0;
            int crystal = 0;
            int heart = 0;
            if (assetArgs.AssetBasket != null)
            {
                coin = assetArgs.AssetBasket.GetCoinDelta();
                crystal = assetArgs.AssetBasket.GetCrystalDelta();
                heart = assetArgs.AssetBasket.GetHeartDelta();
            }
            int adjustCoin = DataHelper.AdjustCoin(assetArgs.Money, coin);
            int adjustCrystal = DataHelper.AdjustCrystal(assetArgs.Money, crystal);
            int adjustHeart = DataHelper.AdjustHeart(assetArgs.Money, heart);

            // Coin, crystal and heart are decided independently. Each spawns its own widget only
            // when its incoming fx id is 0 and its adjusted amount is positive. All three share
            // the money column and are separated only by start delay.
            if (assetArgs.CoinFxID == 0)
            {
                if (adjustCoin > 0)
                {
                    coinFxID = ManagerBase<AssetChangesetManager>.Instance.AssignFX(); ;

                    GameObject coinGo = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Coin");
                    coinGo.transform.localPosition = targetPosition + new Vector2(CoinBaseOffsetX, runningY);

                    MagnetCoin acc = coinGo.GetComponent<MagnetCoin>();
                    acc.fxID = coinFxID;
                    acc.value = "+" + adjustCoin.ToNumberString();
                    acc.startDelayInSec = ExpStartDelayInSec;

                    ExpStartDelayInSec += 0.7f;

                    acc.SetFinalizeHandler(() =>
                    {
                        MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
                        if (widget != null)
                        {
                            widget.GetMoney().PlayCoinFX();
                        }
                    });
                }
            }
            else
            {
                // An existing coin widget's id is reused so its queued FX still matches it.
                coinFxID = assetArgs.CoinFxID;
            }

            if (assetArgs.CrystalFxID == 0)
            {
                if (adjustCrystal > 0)
                {
                    crystalFxID = ManagerBase<AssetChangesetManager>.Instance.AssignFX(); ;
                    GameObject moneyGo = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Crystal");
                    moneyGo.transform.localPosition = targetPosition + new Vector2(CoinBaseOffsetX, runningY);

                    MagnetCrystal acc = moneyGo.GetComponent<MagnetCrystal>();
                    acc.fxID = crystalFxID;
                    acc.value = "+" + adjustCrystal.ToString();
                    acc.startDelayInSec = ExpStartDelayInSec;

                    ExpStartDelayInSec += 0.7f;

                    acc.SetFinalizeHandler(() =>
                    {
                        MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
                        if (widget != null)
                        {
                            widget.GetMoney().PlayCrystalFX();
                        }
                    });
                }
            }
            else
            {
                crystalFxID = assetArgs.CrystalFxID;
            }

            if (assetArgs.HeartFxID == 0)
            {
                if (adjustHeart > 0)
                {
                    heartFxID = ManagerBase<AssetChangesetManager>.Instance.AssignFX(); ;
                    GameObject heartGo = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Heart");
                    heartGo.transform.localPosition = targetPosition + new Vector2(CoinBaseOffsetX, runningY);

                    MagnetHeart acc = heartGo.GetComponent<MagnetHeart>();
                    acc.fxID = heartFxID;
                    acc.value = "+" + adjustHeart.ToNumberString();
                    acc.startDelayInSec = ExpStartDelayInSec;

                    ExpStartDelayInSec += 0.7f;

                    acc.SetFinalizeHandler(() =>
                    {
                        MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
                        if (widget != null)
                        {
                            widget.GetMoney().PlayHeartFX();
                        }
                    });
                }
            }
            else
            {
                heartFxID = assetArgs.HeartFxID;
            }

            // Money is applied and queued once, after all three ids are settled; an id left at 0
            // means no widget for that currency.
            ManagerBase<AssetChangesetManager>.Instance.ApplyMoney(assetArgs.Money);
            ManagerBase<AssetChangesetManager>.Instance.EnqueueMoneyFX(assetArgs.Money, coinFxID, crystalFxID, heartFxID);
        }

        // Skill exp gets a widget at x 0 with no fx id and no finish handler, and it neither takes
        // a column nor changes count.
        if (assetArgs.Skills != null)
        {
            List<SkillChangeBase> skills = assetArgs.Skills;

            long exp = 0;
            if (assetArgs.AssetBasket != null)
            {
                exp = assetArgs.AssetBasket.GetSkillExp();
            }
            // The adjusted skill exp decides only whether the widget appears; ApplySkillChange
            // below runs either way.
            long adjustExp = DataHelper.AdjustSkillExp(assetArgs.Skills, exp);
            if (adjustExp > 0)
            {
                GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Skill Exp");
                go.transform.localPosition = targetPosition + new Vector2(0, runningY);

                MagnetSkillExp acm = go.GetComponent<MagnetSkillExp>();
                acm.value = "+" + adjustExp.ToNumberString();
                acm.startDelayInSec = ExpStartDelayInSec;

                ExpStartDelayInSec += 0.7f;
            }

            ApplySkillChange(assetArgs.Skills);
        }

		count = Mathf.Max(count, heightLimit);

		if (assetArgs.Fame != null)
        {
			// Fame takes the next column while fewer than two are used, otherwise the centre. With
			// offset -50, count 1 gives 50 and count 2 gives 0.
			int famecount = count < 2 ? offset + count * interval : 0;
			int fameDelta = DataHelper.GetFameDelta(assetArgs.Fame);

			if ( fameDelta > 0 )
			{
				SpawnFameFX(targetPosition + new Vector2(famecount, runningY), ExpStartDelayInSec, fameDelta);

				// Fame advances the delay by a whole second and takes a column only when its
				// widget was spawned; ApplyFameChange below runs regardless.
				ExpStartDelayInSec++;
				count++;

			}

			ApplyFameChange(assetArgs.Fame);
		}

        count = Mathf.Max(count, heightLimit);
        // All item widgets share this one column, computed once from the columns used so far. For
        // example, level plus items gives times 2, offset -50 and count 1, so items sit at 50.
        TileBaseOffsetX = count < 2 ? offset + count * interval : 0;

        // With a basket, the widgets and FX queueing use the list returned by
        // EliminateSiloItemsFrom, but ApplySilo below still receives the full assetArgs.Silos.
        if (assetArgs.Silos != null)
        {
            List<SiloChangeBase> siloChangeItems = assetArgs.Silos;
            if (assetArgs.AssetBasket != null)
            {
                 siloChangeItems = assetArgs.AssetBasket.EliminateSiloItemsFrom(assetArgs.Silos);
            }
            foreach (SiloChangeBase changeItem in siloChangeItems)
            {
                // Only count records are shown or queued. A positive delta spawns a widget and
                // queues its FX under the returned id; a zero or negative delta is queued with id
                // 0 and gets no widget.
                if (changeItem.SiloItemChangeCount != null)
                {
                    if (changeItem.SiloItemChangeCount.DeltaItemCount > 0)
                    {
                        // DeltaItemCount is cast to int for the widget's displayed count.
                        long siloFxID = SpawnStorageFX(targetPosition + new Vector2(TileBaseOffsetX, runningY), ExpStartDelayInSec, changeItem.SiloItemChangeCount.SiloItemRef, (int)changeItem.SiloItemChangeCount.DeltaItemCount, isRareEffect);
                        ExpStartDelayInSec++;

                        ManagerBase<AssetChangesetManager>.Instance.EnqueueSiloFX(changeItem, siloFxID);
                    }
                    else
                    {
                        ManagerBase<AssetChangesetManager>.Instance.EnqueueSiloFX(changeItem, 0);
                    }
                }
            }
            ManagerBase<AssetChangesetManager>.Instance.ApplySilo(assetArgs.Silos);
        }

	    if (assetArgs.Barns != null)
	    {
		    // Barns follow the silo pattern: the returned list drives the widgets and FX queueing,
		    // and the full list goes to ApplyBarn.
		    List<BarnChangeBase> barnChangeItems = assetArgs.Barns;
		    if( assetArgs.AssetBasket != null && barnChangeItems != null)
			    barnChangeItems = assetArgs.AssetBasket.EliminateBarnItemsFrom(assetArgs.Barns);
		    foreach (BarnChangeBase changeItem in barnChangeItems)
		    {
		        if (changeItem.BarnItemChangeCount != null)
		        {
		            if (changeItem.BarnItemChangeCount.DeltaItemCount > 0)
		            {
		                long siloFxID = SpawnStorageFX(targetPosition + new Vector2(TileBaseOffsetX, runningY), ExpStartDelayInSec, changeItem.BarnItemChangeCount.BarnItemRef, changeItem.BarnItemChangeCount.DeltaItemCount, isRareEffect);
		                ExpStartDelayInSec++;

		                ManagerBase<AssetChangesetManager>.Instance.EnqueueBarnFX(changeItem, siloFxID);
		            }
		            else
		            {
		                ManagerBase<AssetChangesetManager>.Instance.EnqueueBarnFX(changeItem, 0);
		            }
		        }
		    }
		    ManagerBase<AssetChangesetManager>.Instance.ApplyBarn(assetArgs.Barns);
	    }

	    // Cloth bags and the kinds after them only spawn widgets for positive deltas and then
	    // apply the full list; none of them queues FX with an id.
	    if (assetArgs.ClothBags != null)
	    {
		    foreach (ClothBagChangeBase changeItem in assetArgs.ClothBags)
		    {
				if( changeItem.ClothBagChangeItemCount != null)
				{
					ClothBagChangeItemCount change = changeItem.ClothBagChangeItemCount;
					if (change.DeltaItemCount > 0)
					{
						// Cloth bag items use the equipment widget, whose finish plays the HUD's
						// equipment effect.
						SpawnEquipmentFX(targetPosition + new Vector2(TileBaseOffsetX, runningY), ExpStartDelayInSec, change.EquipmentRef, changeItem.ClothBagChangeItemCount.DeltaItemCount, isRareEffect);
						ExpStartDelayInSec++;
					}
				}
		    }
			ManagerBase<AssetChangesetManager>.Instance.ApplyClothBag(assetArgs.ClothBags);
	    }

		if (assetArgs.ClothCabinets != null)
		{
			foreach( var changeItem in assetArgs.ClothCabinets )
			{
				if (changeItem.ClothCabinetChangeItemCount != null)
			    {
					if (changeItem.ClothCabinetChangeItemCount.DeltaItemCount > 0)
			        {
						var change = changeItem.ClothCabinetChangeItemCount;
						// Cabinet items use the same equipment widget, but their finish plays the
						// storage effect.
						SpawnCabinetFX(targetPosition + new Vector2(TileBaseOffsetX, runningY), ExpStartDelayInSec, change.EquipmentRef, change.DeltaItemCount, isRareEffect);
			            ExpStartDelayInSec++;
			        }
			    }
			}
			ManagerBase<AssetChangesetManager>.Instance.ApplyClosetCabinet(assetArgs.ClothCabinets);
		}

		if ( assetArgs.Furnitures != null )
		{
			foreach( var changeItem in assetArgs.Furnitures )
			{
				if (changeItem.FurnitureItemChangeCount != null && changeItem.FurnitureItemChangeCount.DeltaItemCount > 0 )
				{
					var change = changeItem.FurnitureItemChangeCount;
					SpawnFurnitureFX( targetPosition + new Vector2( TileBaseOffsetX, runningY ), ExpStartDelayInSec, change.FurnitureRef, change.DeltaItemCount, isRareEffect );
					ExpStartDelayInSec++;
				}
			}
			ManagerBase<AssetChangesetManager>.Instance.ApplyFurniture(assetArgs.Furnitures);
		}
		if (assetArgs.Artifacts != null)
		{
			foreach (var changeItem in assetArgs.Artifacts)
			{
				if (changeItem.ArtifactItemChangeCount != null && changeItem.ArtifactItemChangeCount.DeltaItemCount > 0)
				{
					var change = changeItem.ArtifactItemChangeCount;
					SpawnArtifactFX(targetPosition + new Vector2(TileBaseOffsetX, runningY), ExpStartDelayInSec, change.ArtifactRef, change.DeltaItemCount, isRareEffect);
					ExpStartDelayInSec++;
				}
			}
			ManagerBase<AssetChangesetManager>.Instance.ApplyArtifact(assetArgs.Artifacts);
		}
		if (assetArgs.Specialties != null)
		{
			foreach (var changeItem in assetArgs.Specialties)
			{
				if (changeItem.SpecialtyItemChangeCount != null && changeItem.SpecialtyItemChangeCount.DeltaItemCount > 0)
				{
					var change = changeItem.SpecialtyItemChangeCount;
					SpawnSpecialtyFX(targetPosition + new Vector2(TileBaseOffsetX, runningY), ExpStartDelayInSec, change.SpecialtyRef, change.DeltaItemCount, isRareEffect);
					ExpStartDelayInSec++;
				}
			}
			ManagerBase<AssetChangesetManager>.Instance.ApplySpecialty(assetArgs.Specialties);
		}

		if (assetArgs.Tickets != null)
        {
            foreach (TicketChangeBase changeItem in assetArgs.Tickets)
            {
                if (changeItem.TicketItemChangeCount != null)
                {
                    if (changeItem.TicketItemChangeCount.DeltaCount > 0)
                    {
                        var change = changeItem.TicketItemChangeCount;
                        // Ticket widgets take no rare flag.
                        SpawnTicketFX(targetPosition + new Vector2(TileBaseOffsetX, runningY), ExpStartDelayInSec, change.TicketRef, change.DeltaCount);
                        ExpStartDelayInSec++;
                    }
                }
            }
            ManagerBase<AssetChangesetManager>.Instance.ApplyTicket(assetArgs.Tickets);
        }
    }

    /// <summary>
    /// Field variant: the position is raised by targetHeight and converted from town world space to
    /// a UI screen point, then AcquireAssets is started on that point through JobHelper.Run. That
    /// call is not yielded on, and this coroutine ends right after starting it.
    /// </summary>
    public static IEnumerator AcquireAssetsInField(Vector3 targetPosition, float targetHeight, AssetArgs assetArgs, bool isRareEffect = false)
	{
		// 필드의 위치를 받아 월드좌표로 변환후 이펙트를 실행시켜준다.
		Vector3 calcWorldPosition = targetPosition + new Vector3(0, targetHeight, 0);
		Vector2 calcScreenPosition = GUIUtil.TownWorldToUIScreenPoint(calcWorldPosition);
		JobHelper.Run(AcquireAssets(calcScreenPosition, assetArgs, isRareEffect));
		yield break;
	}

	/// <summary>
	/// Spawns one storage item widget showing count, with its icon taken from the Stuff table entry
	/// for itemRefID. The stuff's rarity is passed only when isRareEffect is set, otherwise
	/// StuffRare.Undefined. A fresh fx id is assigned and returned so the caller can queue the
	/// matching silo or barn FX. On finish, the HUD sub-menu plays its storage effect.
	/// </summary>
	public static long SpawnStorageFX(Vector3 position, float startDelayInSec, int itemRefID, int count, bool isRareEffect)
    {
        GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Item");
        go.transform.localPosition = position;

        MagnetItem acm = go.GetComponent<MagnetItem>();
        acm.startDelayInSec = startDelayInSec;
        acm.value = count;

        Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[itemRefID];
        acm.SetItemTexture(ResourceHelper.GetItemIconTextureByName(stuff.Name),
                            stuff.Type,
                            (isRareEffect) ? stuff.Rare : StuffRare.Undefined);

		acm.fxID = ManagerBase<AssetChangesetManager>.Instance.AssignFX();
            
        acm.SetFinalizeHandler(() =>
        {
            MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            if (widget != null)
            {
                widget.GetSubMenu().PlayStorageFX();
            }
        });

        return acm.fxID;
    }

    /// <summary>
    /// Spawns an equipment widget with icon and grade from the Equipment table. On finish, the HUD
    /// sub-menu plays its equipment effect. No fx id is assigned.
    /// </summary>
    public static void SpawnEquipmentFX(Vector3 position, float startDelayInSec, int itemRefID, int count, bool isRareEffect = false)
    {
        GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Equipment");
        go.transform.localPosition = position;

        MagnetEquipment acm = go.GetComponent<MagnetEquipment>();
        acm.startDelayInSec = startDelayInSec;
        acm.value = count;
        acm.rewardEffect = isRareEffect;

        acm.SetEquipmentTexture(ResourceHelper.GetEquipmentIconTextureById(itemRefID), BlueprintStorage.Instance.Tables.Equipment[itemRefID].Grade);

        acm.SetFinalizeHandler(() =>
        {
            MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            if (widget != null)
            {
                widget.GetSubMenu().PlayEquipmentFX();
            }
        });
    }

	/// <summary>
	/// Same as SpawnEquipmentFX, except that the finish handler plays the storage effect instead of
	/// the equipment effect.
	/// </summary>
	public static void SpawnCabinetFX(Vector3 position, float startDelayInSec, int itemRefID, int count, bool isRareEffect = false)
	{
		GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Equipment");
		go.transform.localPosition = position;

		MagnetEquipment acm = go.GetComponent<MagnetEquipment>();
		acm.startDelayInSec = startDelayInSec;
		acm.value = count;
		acm.rewardEffect = isRareEffect;

		acm.SetEquipmentTexture(ResourceHelper.GetEquipmentIconTextureById(itemRefID), BlueprintStorage.Instance.Tables.Equipment[itemRefID].Grade);

		acm.SetFinalizeHandler(() =>
		{
			MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
			if (widget != null)
			{
				widget.GetSubMenu().PlayStorageFX();
			}
		});
	}

	/// <summary>
	/// Spawns a furniture widget. The reward look is used when requested, and also whenever the
	/// player is outdoors in their own town.
	/// </summary>
	public static void SpawnFurnitureFX(Vector3 position, float startDelayInSec, int itemRefID, int count, bool isRareEffect)
	{
		GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Furniture");
		go.transform.localPosition = position;

		MagnetFurniture acm = go.GetComponent<MagnetFurniture>();
		acm.startDelayInSec = startDelayInSec;
		acm.value = count;
		acm.rewardEffect = isRareEffect || ( ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<DataManager>.Instance.IsOutdoor() );

		acm.SetFurnitureTexture( ResourceHelper.GetFurnitureIconTextureById( itemRefID ) );

		// In the player's own town, when the current scene's interior is the player's house, the
		// widget still plays but gets no finish handler, so the HUD storage effect is skipped.
		if( ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<DataManager>.Instance.GetHouse().InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID )
			return;

		acm.SetFinalizeHandler( () =>
		{
			MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>( "Main HUD Widget" );
			if( widget != null )
			{
				widget.GetSubMenu().PlayStorageFX();
			}
		} );
	}

	/// <summary>
	/// Spawns a ticket widget with icon and type from the Ticket table; it has no rare flag, fx id
	/// or finish handler.
	/// </summary>
	public static void SpawnTicketFX(Vector3 position, float startDelayInSec, int itemRefID, int count)
    {
        GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Ticket");
        go.transform.localPosition = position;

        MagnetTicket acm = go.GetComponent<MagnetTicket>();
        acm.value = count;
        acm.startDelayInSec = startDelayInSec;

        Ticket iconData = BlueprintStorage.Instance.Tables.Ticket[itemRefID];
        acm.SetItemTexture(ResourceHelper.GetTicketIconTextureByTicketRef(iconData), iconData.Type);
    }

    /// <summary>
    /// Artifacts use the field-deco widget with no finish handler or fx id.
    /// </summary>
    public static void SpawnArtifactFX(Vector3 position, float startDelayInSec, int itemRefID, int count, bool isRareEffect)
    {
        GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet FieldDeco");
        go.transform.localPosition = position;

        MagnetFieldDeco acm = go.GetComponent<MagnetFieldDeco>();
        acm.SetFieldDecoTexture(ResourceHelper.GetFieldDecoIconTextureById(itemRefID));
        acm.value = count;
        acm.rewardEffect = isRareEffect;
        acm.startDelayInSec = startDelayInSec;
    }
	/// <summary>
	/// Same widget as SpawnArtifactFX, differing only in taking its icon from the specialty texture
	/// lookup.
	/// </summary>
	public static void SpawnSpecialtyFX(Vector3 position, float startDelayInSec, int itemRefID, int count, bool isRareEffect)
	{
		GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet FieldDeco");
		go.transform.localPosition = position;

		MagnetFieldDeco acm = go.GetComponent<MagnetFieldDeco>();
		acm.SetFieldDecoTexture(ResourceHelper.GetSpecialtyTextureById(itemRefID));
		acm.value = count;
		acm.rewardEffect = isRareEffect;
		acm.startDelayInSec = startDelayInSec;
	}
}
