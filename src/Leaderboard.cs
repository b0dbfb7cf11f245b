using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The weekly leaderboard, on the object tagged "Leaderboard". While open it shows a row per
/// entry, best score first, and below them the player's row, which then climbs to the rank its
/// score earns: past every entry with a lower score, not past an equal one.
/// </summary>
public class Leaderboard : ILeaderboard
{
	/// <summary>
	/// Raised with the player's new rank when a climb ends in the top three.
	/// </summary>
	public static event System.Action<int> PlayerAchievedTopThreeRanking;

	/// <summary>
	/// The rows are laid out under it, top down, each taking its own height.
	/// </summary>
	public Transform rowParent;
	public LeaderboardProfileRow rowPrefab;
	public LeaderboardProfilePlayersRow playersRowPrefab;
	public LeaderboardAnimator animator;
	public int maxEntries = 10;

	private List<LeaderboardInfo> entries = new List<LeaderboardInfo>();
	private LeaderboardInfo player;
	private List<LeaderboardRow> rows = new List<LeaderboardRow>();
	private bool opened;
	private bool animating;

	/// <summary>
	/// What the next update shows: the entries (friends, or the player's earlier scores of the
	/// week) and the player's own, newest entry, or null for no player row.
	/// </summary>
	private void SetEntries(IEnumerable<LeaderboardInfo> entries, LeaderboardInfo player)
	{
		this.entries = entries.OrderByDescending(info => info.score).ToList();
		this.player = player;
	}

	/// <summary>
	/// Opens on the player's scores of the week: the earlier ones as entries, the newest as the
	/// player's row.
	/// </summary>
	public void Open()
	{
		PlayerProfile profile = UserProfileManager.instance.currentUserProfile;
		SetEntries(profile.GetCurrentWeekHighscores(true, maxEntries).Select(PlayersEntry), PlayersEntry(profile.mostRecentScore));
		opened = true;
		LeaderboardUpdate();
	}

	private static LeaderboardInfo PlayersEntry(int score)
	{
		return new LeaderboardInfo { name = "我", score = score };
	}

	public void Close()
	{
		opened = false;
		ClearLeaderboard();
	}

	public bool IsOpened()
	{
		return opened;
	}

	public bool IsAnimating()
	{
		return animating;
	}

	public LeaderboardRow GetRowAtRank(int rank)
	{
		if (rank < 1 || rank > rows.Count)
			return null;
		return rows[rank - 1];
	}

	/// <summary>
	/// Removes every row, and any trophy a climb had taken off its row, stopping the climb.
	/// </summary>
	public void ClearLeaderboard()
	{
		StopAllCoroutines();
		animator.StopAllCoroutines();
		animating = false;
		foreach (Transform child in rowParent) {
			Destroy(child.gameObject);
		}
		rows.Clear();
	}

	/// <summary>
	/// Shows the entries again while the leaderboard is open; the player's row starts at the
	/// bottom and climbs once the rows have appeared.
	/// </summary>
	public void LeaderboardUpdate()
	{
		if (!opened)
			return;

		ClearLeaderboard();
		float appearTime = 0f;
		foreach (LeaderboardInfo info in entries) {
			appearTime = Mathf.Max(appearTime, AddRow(rowPrefab, info));
		}
		if (player == null)
			return;

		appearTime = Mathf.Max(appearTime, AddRow(playersRowPrefab, player));
		int fromRank = rows.Count;
		int toRank = 1 + entries.Count(info => info.score >= player.score);
		if (toRank < fromRank)
			StartCoroutine(Climb(appearTime, fromRank, toRank));
	}

	/// <summary>
	/// Returns the time the row's appear animation ends.
	/// </summary>
	private float AddRow(LeaderboardProfileRow prefab, LeaderboardInfo info)
	{
		float y = 0f;
		foreach (LeaderboardRow above in rows) {
			y -= above.height;
		}
		LeaderboardProfileRow row = NGUITools.AddChild(rowParent.gameObject, prefab.gameObject).GetComponent<LeaderboardProfileRow>();
		row.transform.localPosition = new Vector3(0f, y, 0f);
		rows.Add(row);
		row.Set(info, rows.Count);
		return row.DoAppearAnim(rows.Count - 1);
	}

	private IEnumerator Climb(float delay, int fromRank, int toRank)
	{
		animating = true;
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		animator.AnimateLeadeboard(this, fromRank, toRank, ClimbFinished);
	}

	private void ClimbFinished(int fromRank, int toRank)
	{
		LeaderboardRow row = rows[fromRank - 1];
		rows.RemoveAt(fromRank - 1);
		rows.Insert(toRank - 1, row);
		animating = false;

		if (toRank <= 3 && PlayerAchievedTopThreeRanking != null)
			PlayerAchievedTopThreeRanking(toRank);
	}
}
