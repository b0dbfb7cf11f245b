/*
 * Plays a rank-up sequence on a leaderboard. The row at fromRank slides out sideways and rises to
 * toRank's position while each row in between drops by its own height. It then slides back in and
 * gets its new rank label or trophy. Trophy sprites for ranks 1 to 3 within the range are taken
 * off their rows at the start by MedalCapture, then attached to whichever row lands on their rank.
 * ProcessAnimation drives the steps in order, starts side coroutines for scrolling and delayed
 * colour changes, and calls the callback with both ranks at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class LeaderboardAnimator : MonoBehaviour
{
	/// <summary>
	/// Holds the gold, silver and bronze sprites detached from rows whose ranks lie between toRank
	/// and fromRank inclusive. A slot stays null if its rank is outside that range or the row's
	/// rank widget is not a sprite. Example: fromRank 5, toRank 2 captures silver and bronze, and
	/// gold stays null.
	/// </summary>
	private class MedalCapture : IEnumerable
	{
		public UISprite gold { get; private set; }
		public UISprite silver { get; private set; }
		public UISprite bronze { get; private set; }

		public MedalCapture(Leaderboard lb, int fromRank, int toRank) 
		{
			gold = CaptureMedal(lb, fromRank, toRank, 1);
			silver = CaptureMedal(lb, fromRank, toRank, 2);
			bronze = CaptureMedal(lb, fromRank, toRank, 3);
		}

		public bool HasTrophyForRank(int rank) 
		{
			return GetTrophyForRank(rank) != null;
		}

		public UISprite GetTrophyForRank(int rank) 
		{
			switch(rank) {
				case 1:
					return gold;
				case 2:
					return silver;
				case 3:
					return bronze;
				default:
					return null;
			}
		}

		private UISprite CaptureMedal(Leaderboard lb, int fromRank, int toRank, int rank) 
		{
			if(rank >= toRank && rank <= fromRank) {
				LeaderboardRow lbr = lb.GetRowAtRank(rank);
				if(lbr is LeaderboardProfileRow) {
					return (lbr as LeaderboardProfileRow).DetachTrophyObject();
				}
			}
			return null;
		}

		public void PlayAnimation(string playNow, string playNext) 
		{
			// Enumerates only captured medals. Each must carry an Animation component, because the
			// lookup result is used unchecked.
			foreach(UISprite spr in this) {
				Animation animation = spr.GetComponent<Animation>();
				animation.Play(playNow);
				animation.PlayQueued(playNext);
			}
		}

		public void PlayAnimation(int rank, string animationName) 
		{
			UISprite spr = GetTrophyForRank(rank);
			if(spr != null) {
				spr.GetComponent<Animation>().Play(animationName);
			}
		}

		/// <summary>
		/// Yields the non-null medals in gold, silver, bronze order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			for(int rank = 1; rank <= 3; ++rank) {
				UISprite spr = GetTrophyForRank(rank);
				if(spr != null) yield return spr;
			}
		}
	}

	public CurveTween outAnimation;
	public CurveTween inAnimation;
	public CurveTween upAnimation;
	public CurveTween fallAnimation;
	/// <summary>
	/// Evaluated with the number of rows crossed. Its reciprocal is the speed value handed to the
	/// tweens and rank animations.
	/// </summary>
	public AnimationCurve timeForNumRows;
	public bool scrollWithRowMoving;

	public float timeUntilColourSwitch;
	public float timeUntilColourSwitchForPlayer;

	public float delayBeforeSlamTrophies;

	public float delayBeforeStart;

	public Vector3 outOffset;

	public ParticleSystem[] newRankParticles;

	public SFXBuildUp popRankSound;

	public SFXRandomClip[] newRankSounds;
	public SFXRandomClip slideOutSound;
	public SFXRandomClip slideInSound;
	public float slideInSoundDelay;

	public AnimationClip hideRankAnimation;
	public AnimationClip showRankAnimation;
	public AnimationClip scaleUpTrophy;
	public AnimationClip idleTrophyFloat;
	public AnimationClip slamTrophyFloat;
	
	/// <summary>
	/// Set on each run to the animated row if it is the players-row type, otherwise null.
	/// PlayEffectsForRank reads it.
	/// </summary>
	private LeaderboardProfilePlayersRow leaderboardPlayerProfileRow;

	public LeaderboardProfilePlayersRow LeaderboardPlayerProfileRow {
		get {
			return leaderboardPlayerProfileRow;
		}
	}

	public void Awake() 
	{

	}

	public void AnimateLeadeboard(Leaderboard lb, int fromRank, int toRank, System.Action<int, int> callback) 
	{
		StartCoroutine(ProcessAnimation(lb, fromRank, toRank, callback));
	}

	IEnumerator ProcessAnimation(Leaderboard lb, int fromRank, int toRank, System.Action<int, int> callback) 
	{
		LeaderboardProfileRow playerRow = lb.GetRowAtRank(fromRank) as LeaderboardProfileRow;
		if(playerRow == null) {
			Debug.LogError("Cant animate leadeboard from a non-profile row");
			yield break;
		}

		LeaderboardProfilePlayersRow lppr = playerRow as LeaderboardProfilePlayersRow;
		leaderboardPlayerProfileRow = lppr;

		UIDraggablePanel panelToScroll = GetComponentInChildren<UIDraggablePanel>();
		// This is an exact type check, so subclasses of the players row do not reset the scroll
		// position here.
		if(scrollWithRowMoving && panelToScroll != null && typeof(LeaderboardProfilePlayersRow) == playerRow.GetType()) { 
			panelToScroll.MoveAbsolute(Vector3.zero);
		}

		if(delayBeforeStart > 0f) {
			yield return new WaitForSeconds(delayBeforeStart);
		}

		// Medals are detached before any row moves, so they stay in place while their old rows
		// drop.
		MedalCapture medals = new MedalCapture(lb, fromRank, toRank);
		medals.PlayAnimation(scaleUpTrophy.name, idleTrophyFloat.name);

		Transform targetRow = playerRow.transform;

		popRankSound.PlayForSize(fromRank);
		slideOutSound.Play();
		PlayRankAnimWithSpeed(playerRow, hideRankAnimation, 1f);

		yield return StartCoroutine(outAnimation.RunAnimation(targetRow, outOffset));

		LeaderboardRow endTargetRow = lb.GetRowAtRank(toRank);

		float heightDiff = endTargetRow.transform.localPosition.y - playerRow.transform.localPosition.y;

		Vector3 totalUpwardsMovement = new Vector3(0f, heightDiff, 0f);

		int numRows = (fromRank - toRank);

		// Example: fromRank 6, toRank 2 gives numRows 4. If the curve returns 2 at 4, speed is
		// 0.5, the upward tween gets 2, each fall gets 0.5, and colour switches wait half of
		// timeUntilColourSwitch.
		float speed = 1f / timeForNumRows.Evaluate(numRows);

		// Not awaited, so the row rises while the loop below drops the rows it passes.
		StartCoroutine(upAnimation.RunAnimation(targetRow, totalUpwardsMovement, speed * numRows));

		if(scrollWithRowMoving && panelToScroll != null) {
			// The follow time is fallAnimation.duration per row and ignores speed.
			StartCoroutine(ScrollViewFollowsRow(panelToScroll, fallAnimation.duration * (fromRank - toRank), playerRow.gameObject));
		}

		// Walks from the row just above the player up to the row at toRank. Each drops into the
		// slot below, which has rank i + 1, and the next fall waits for this one.
		for(int i = fromRank - 1; i >= toRank; --i) {

			LeaderboardRow dropRow = lb.GetRowAtRank(i);
			Vector3 drop = new Vector3(0f, -dropRow.height, 0f);

			popRankSound.PlayForSize(i);

			LeaderboardProfileRow droppingProfileRow = dropRow as LeaderboardProfileRow;
			if(droppingProfileRow != null) {
				PlayRankAnimWithSpeed(droppingProfileRow, hideRankAnimation, speed);
				StartCoroutine(SwitchRowColour(droppingProfileRow, speed * timeUntilColourSwitch, i + 1));
			}

			yield return StartCoroutine(fallAnimation.RunAnimation(dropRow.transform, drop, speed));

			if(droppingProfileRow != null) {
				// With the fromRank 5, toRank 2 medals, the row moving to 3 receives bronze, and
				// the rows moving to 4 and 5 get rebuilt labels.
				UpdateRankLabelOnRow(droppingProfileRow, medals, i + 1, speed);
			}
		}

		// The rise can outlast the falls, so the slide in waits for it.
		while(upAnimation.isRunning) {
			yield return null;
		}

		slideInSound.PlayWithDelay(slideInSoundDelay * speed);

		StartCoroutine(SwitchRowColour(playerRow, timeUntilColourSwitchForPlayer, toRank));

		// The negated offset undoes the slide out and returns the row to the column.
		yield return StartCoroutine(inAnimation.RunAnimation(targetRow, -outOffset));

		if(toRank <= 3 && typeof(LeaderboardProfilePlayersRow) ==  playerRow.GetType()) {
			lppr.flash.SetActive(true);
		}

		// Index 3 plays for every rank, so newRankSounds needs at least four entries, as does
		// newRankParticles.
		newRankSounds[3].Play();
		yield return new WaitForSeconds(delayBeforeSlamTrophies);
		UpdateRankLabelOnRow(playerRow, medals, toRank, 1f);
		PlayEffectsForRank(toRank, playerRow);

		callback(fromRank, toRank);
	}

	IEnumerator ScrollViewFollowsRow(UIDraggablePanel panelToScroll, float timeToUpdate, GameObject followThis) 
	{
		float timeTaken = 0f;

		Vector3 oldPos = followThis.transform.localPosition;
		Vector3 delta = Vector3.zero;

		while(timeTaken < timeToUpdate) {
			timeTaken += Time.deltaTime;

			// Example: the row moves from y 100 to y 130 in a frame, giving delta.y -30. The panel
			// moves by that amount and is then held within its bounds.
			delta.y = (oldPos.y - followThis.transform.localPosition.y);
			
			panelToScroll.MoveRelative(delta);
			panelToScroll.RestrictWithinBounds(true);

			oldPos = followThis.transform.localPosition;

			yield return new WaitForEndOfFrame();
		}
	}

	void PlayEffectsForRank(int rank, LeaderboardProfileRow row) 
	{
		GameObject effectPrefabToUse;
		// Ranks 1 to 3 use the particle and sound at index rank - 1. Any other rank uses particle
		// index 3 and plays no sound here.
		switch(rank) {
			case 1:
					effectPrefabToUse = newRankParticles[0].gameObject;
					newRankSounds[0].Play();
				break;
			case 2:
					effectPrefabToUse = newRankParticles[1].gameObject;
					newRankSounds[1].Play();
				break;
			case 3:
					effectPrefabToUse = newRankParticles[2].gameObject;
					newRankSounds[2].Play();
				break;
			default:
					effectPrefabToUse = newRankParticles[3].gameObject;
				break;
		}

		// A new copy is parented to the row at the rank widget's local position and started.
		GameObject star = Instantiate(effectPrefabToUse) as GameObject;
		star.transform.parent = row.gameObject.transform;
		star.transform.localPosition = row.rank.transform.localPosition;
		star.GetComponent<ParticleSystem>().Play();

		if(rank <= 3 && LeaderboardPlayerProfileRow != null) {
			// Uses the players row stored by ProcessAnimation, not the row argument; a plain
			// profile row has neither flash nor glow.
			LeaderboardPlayerProfileRow.screenFlash.SetActive(true);
			LeaderboardPlayerProfileRow.transform.FindChild("GlowPlayersRow").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// If a medal was captured for the rank, it slams and becomes the row's rank widget. Otherwise
	/// UpdateRankLabel rebuilds the widget and its show clip plays at the given speed.
	/// </summary>
	void UpdateRankLabelOnRow(LeaderboardProfileRow row, MedalCapture medals, int rank, float speed) 
	{
		if(medals.HasTrophyForRank(rank)) {
			medals.PlayAnimation(rank, slamTrophyFloat.name);
			row.AttachTrophy(medals.GetTrophyForRank(rank));
		} else {
			row.UpdateRankLabel(rank);
			PlayRankAnimWithSpeed(row, showRankAnimation, speed);
		}
	}

	void SetSpeed(Animation animation, float speedMul) 
	{
		// Clip speed is the reciprocal, so a speed value of 0.5 plays clips at 2x.
		float newSpeed = 1f / speedMul;
		foreach(AnimationState state in animation) {
			state.speed = newSpeed;
		}
	}

	void PlayRankAnimWithSpeed(LeaderboardProfileRow row, AnimationClip animName, float speed) 
	{
		// Rows whose trophy was detached have no rank widget and are skipped.
		if(row.rank != null) {
			Animation animation = row.rank.GetComponent<Animation>();
			if(animation != null) {
				SetSpeed(animation, speed);
				animation.Play(animName.name);
			}
		}
	}

	IEnumerator SwitchRowColour(LeaderboardProfileRow row, float delay, int newRank) 
	{
		// A delay of zero or less switches the colour at once.
		if(delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
	
		row.UpdateRowColourForRank(newRank);
	}
}
