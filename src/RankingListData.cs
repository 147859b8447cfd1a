/*
 * Caches ranking replies in memory. Category rankings sit under a (category, period) pair key,
 * hall records under their hall number, and the fame ranking in a public field that the caller
 * assigns. Setters overwrite, and getters answer null for anything never stored.
 */
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// The rankings read from the server: by category and period, the fame ranking, and the fame
/// hall records by hall number.
/// </summary>
public class RankingListData
{
	public FameRanking fameRankingData;

	/// <summary>
	/// KeyValuePair is a struct, so two keys with the same category and period find the same entry.
	/// </summary>
	readonly Dictionary<KeyValuePair<Blueprint.RankingCategory, Blueprint.RankingPeriod>, Ranking> rankings = new Dictionary<KeyValuePair<Blueprint.RankingCategory, Blueprint.RankingPeriod>, Ranking>();
	readonly Dictionary<short, FameHallRecord> fameHalls = new Dictionary<short, FameHallRecord>();

	public void SetRankingData(Blueprint.RankingCategory category, Blueprint.RankingPeriod period, Ranking ranking)
	{
		rankings[new KeyValuePair<Blueprint.RankingCategory, Blueprint.RankingPeriod>(category, period)] = ranking;
	}

	public Ranking GetRankingData(Blueprint.RankingCategory category, Blueprint.RankingPeriod period)
	{
		Ranking ranking;
		rankings.TryGetValue(new KeyValuePair<Blueprint.RankingCategory, Blueprint.RankingPeriod>(category, period), out ranking);
		return ranking;
	}

	public void SetFameHallData(short hallNo, FameHallRecord hall)
	{
		fameHalls[hallNo] = hall;
	}

	public FameHallRecord GetFameHallData(short hallNo)
	{
		FameHallRecord hall;
		fameHalls.TryGetValue(hallNo, out hall);
		return hall;
	}
}
