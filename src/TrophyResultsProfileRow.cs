/*
 * Shows a results row for the previous week. For ranks 1 to 3 it sets the rank background sprite
 * and creates a trophy. Closing raises SeenLastWeekResults with that rank only in the top-three
 * case, then destroys the parent object.
 */
using UnityEngine;
using System;

public class TrophyResultsProfileRow : LeaderboardProfileRow 
{
	public static event System.Action<int> SeenLastWeekResults;

	public GameObject[] trophiesForRank;
	public GameObject trophyTarget;
	public UIButtonMessage closeButtonMessage;

	private int calculatedRank = -1;

	public void CloseDialog() 
	{
		if(calculatedRank != -1) {
			if(SeenLastWeekResults != null) SeenLastWeekResults(calculatedRank);
		}

		Destroy(transform.parent.gameObject);
	}

	public void SetupWithLastWeeksResults(ILeaderboard.LeaderboardInfo me, int rank)
	{
		if(rank > 0 && rank <= 3) {
			calculatedRank = rank;
			if(cellBackground != null) {
				cellBackground.spriteName = spriteForRanks;
			}
			CreateTrophy(rank);
		}

		username.text = me.name;
		score.text = StringUtils.AddCommasToNumber(me.score);
		DownloadProfilePic(me.profileDownloader);
	}

	private void CreateTrophy(int rank) 
	{
		// Prefabs are indexed by rank - 1, so rank 1 uses the first one. The copy is centred under
		// trophyTarget at scale 8.
		GameObject trophyForRank = Instantiate(trophiesForRank[rank - 1]) as GameObject;
		trophyForRank.transform.parent = trophyTarget.transform;
		trophyForRank.transform.localPosition = Vector3.zero;
		trophyForRank.transform.localScale = new Vector3(8f, 8f, 8f);
	}
}
