using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// What a field work mode has already shown the player before the server answers: stuff gained
/// (positive) or used (negative) by ref, exp, skill exp and money. When the answer comes, its
/// changes less what the basket showed are what is left to show.
/// </summary>
public class AssetBasketData
{
	readonly Dictionary<int, int> items = new Dictionary<int, int>();
	int exp;
	long skillExp;
	int coin;
	int crystal;
	int heart;

	public void AddItem(int stuffRefID, int count)
	{
		int have;
		items.TryGetValue(stuffRefID, out have);
		items[stuffRefID] = have + count;
	}

	public void AddExp(int value, long skillValue)
	{
		exp += value;
		skillExp += skillValue;
	}

	public void AddMoney(int coinDelta, int crystalDelta, int heartDelta)
	{
		coin += coinDelta;
		crystal += crystalDelta;
		heart += heartDelta;
	}

	public int GetItemCount(int stuffRefID)
	{
		int count;
		items.TryGetValue(stuffRefID, out count);
		return count;
	}

	/// <summary>
	/// How many crops the basket adds to the silo.
	/// </summary>
	public int GetSiloItemCount()
	{
		int total = 0;
		foreach (var item in items)
		{
			if (item.Value > 0 && BlueprintStorage.Instance.Tables.Stuff[item.Key].Type == StuffType.Silo)
				total += item.Value;
		}
		return total;
	}

	public int GetExp()
	{
		return exp;
	}

	public long GetSkillExp()
	{
		return skillExp;
	}

	public int GetCoinDelta()
	{
		return coin;
	}

	public int GetCrystalDelta()
	{
		return crystal;
	}

	public int GetHeartDelta()
	{
		return heart;
	}

	/// <summary>
	/// The silo changes less the counts the basket already showed; a change fully shown drops out.
	/// </summary>
	public List<SiloChangeBase> EliminateSiloItemsFrom(List<SiloChangeBase> changes)
	{
		List<SiloChangeBase> rest = new List<SiloChangeBase>();
		foreach (SiloChangeBase change in changes)
		{
			if (change.SiloItemChangeCount == null)
				continue;
			long delta = change.SiloItemChangeCount.DeltaItemCount - GetItemCount(change.SiloItemChangeCount.SiloItemRef);
			if (delta != 0)
			{
				rest.Add(new SiloChangeBase
				{
					SiloItemChangeCount = new SiloItemChangeCount { SiloItemRef = change.SiloItemChangeCount.SiloItemRef, DeltaItemCount = delta },
				});
			}
		}
		return rest;
	}

	public List<BarnChangeBase> EliminateBarnItemsFrom(List<BarnChangeBase> changes)
	{
		List<BarnChangeBase> rest = new List<BarnChangeBase>();
		foreach (BarnChangeBase change in changes)
		{
			if (change.BarnItemChangeCount == null)
				continue;
			int delta = change.BarnItemChangeCount.DeltaItemCount - GetItemCount(change.BarnItemChangeCount.BarnItemRef);
			if (delta != 0)
			{
				rest.Add(new BarnChangeBase
				{
					BarnItemChangeCount = new BarnItemChangeCount { BarnItemRef = change.BarnItemChangeCount.BarnItemRef, DeltaItemCount = delta },
				});
			}
		}
		return rest;
	}
}
