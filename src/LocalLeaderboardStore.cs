using System;
using System.Collections.Generic;

/// <summary>
/// The player's scores, each with the time it was made, in time order, for the weekly high
/// score. Saved as [[seconds since 1970, score], ...].
/// </summary>
public class LocalLeaderboardStore
{
	// The leaderboard's weeks, as VoxelSocial counts them: seven days at a time from Monday
	// 16 June 2014, 08:00 UTC.
	private const int FIRST_WEEK_START = 1402905600;
	private const int WEEK_SECONDS = 604800;

	private class Entry
	{
		public DateTime date;
		public int score;
	}

	private List<Entry> entries = new List<Entry>();

	public void AddScore(int score)
	{
		AddScore(DateTime.UtcNow, score);
	}

	/// <summary>
	/// A score with an earlier date than others goes in before them.
	/// </summary>
	public void AddScore(DateTime date, int score)
	{
		int i = entries.Count;
		while (i > 0 && entries[i - 1].date > date)
			i--;
		entries.Insert(i, new Entry { date = date, score = score });
	}

	public int GetMostRecentScore()
	{
		return GetXMostRecentScore(0);
	}

	/// <summary>
	/// 0 gives the most recent score, 1 the one before it, and so on; 0 when there is none.
	/// </summary>
	public int GetXMostRecentScore(int x)
	{
		int i = entries.Count - 1 - x;
		if (x < 0 || i < 0)
			return 0;
		return entries[i].score;
	}

	/// <summary>
	/// The best score of this week, 0 when there is none.
	/// </summary>
	public int GetCurrentWeekHighscore()
	{
		int best = 0;
		foreach (Entry entry in CurrentWeek(false))
			best = Math.Max(best, entry.score);
		return best;
	}

	/// <summary>
	/// Whether the most recent score was made this week and beats the week's best before it.
	/// </summary>
	public bool AchievedNewHighscore()
	{
		if (entries.Count == 0 || !IsCurrentWeek(entries[entries.Count - 1].date))
			return false;

		int bestBefore = 0;
		foreach (Entry entry in CurrentWeek(true))
			bestBefore = Math.Max(bestBefore, entry.score);
		return GetMostRecentScore() > bestBefore;
	}

	/// <summary>
	/// This week's scores, best first, at most limit of them; skipMostRecent leaves out the most
	/// recent score.
	/// </summary>
	public List<int> GetCurrentWeekHighscoresSorted(bool skipMostRecent, int limit)
	{
		var scores = new List<int>();
		foreach (Entry entry in CurrentWeek(skipMostRecent))
			scores.Add(entry.score);
		scores.Sort((a, b) => b.CompareTo(a));
		if (scores.Count > limit)
			scores.RemoveRange(limit, scores.Count - limit);
		return scores;
	}

	/// <summary>
	/// Drops the scores of other weeks, and tells whether there were any.
	/// </summary>
	public bool CullOldScores()
	{
		return entries.RemoveAll(entry => !IsCurrentWeek(entry.date)) > 0;
	}

	public string SaveToString()
	{
		var list = new List<object>();
		foreach (Entry entry in entries)
			list.Add(new List<object> { DateUtils.SecondsSince1970(entry.date), entry.score });
		return MiniJSON.Json.Serialize(list);
	}

	/// <summary>
	/// Adds the saved scores to those already held, leaving out any it already holds (same
	/// second, same score), so two copies of one history load as one. Invalid JSON or a non-list
	/// adds nothing; an entry that is not a pair of whole numbers is left out.
	/// </summary>
	public void LoadFromString(string saved)
	{
		var list = MiniJSON.Json.Deserialize(saved) as List<object>;
		if (list == null)
			return;

		foreach (object item in list) {
			var pair = item as List<object>;
			if (pair == null || pair.Count != 2 || !(pair[0] is long) || !(pair[1] is long))
				continue;
			int seconds = (int)(long)pair[0];
			int score = (int)(long)pair[1];
			if (!entries.Exists(entry => DateUtils.SecondsSince1970(entry.date) == seconds && entry.score == score))
				AddScore(DateUtils.SecondsSince1970ToDate(seconds), score);
		}
	}

	private IEnumerable<Entry> CurrentWeek(bool skipMostRecent)
	{
		int count = skipMostRecent ? entries.Count - 1 : entries.Count;
		for (int i = 0; i < count; i++) {
			if (IsCurrentWeek(entries[i].date))
				yield return entries[i];
		}
	}

	private static bool IsCurrentWeek(DateTime date)
	{
		return WeekOf(date) == WeekOf(DateTime.UtcNow);
	}

	private static long WeekOf(DateTime date)
	{
		double seconds = (date - DateUtils.SecondsSince1970ToDate(FIRST_WEEK_START)).TotalSeconds;
		return (long)Math.Floor(seconds / WEEK_SECONDS);
	}
}
