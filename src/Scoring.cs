/*
 * Keeps the round's score and clear statistics in a single active instance that other scripts
 * reach through static fields. Moves raise the slide counter. Each activated group is scored by
 * size, then recorded with its slide count in cubeClearedData under a unique time key, and the
 * counter restarts. Game start and restart wipe the round data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.events;

public class Scoring : MonoBehaviour {
	protected bool _playing = false;
	protected bool _checkingScore = false;
	
	/// <summary>
	/// Subscribers add to bonusPoints while it is being invoked, and the sum is folded into that
	/// clear's score.
	/// </summary>
	public static System.Action<int, int> OnBonusPoints;
	public int bonusPoints = 0;
	static public Scoring activeInstance = null;
	
	public static Cube lastExplodedCube;
	public static CubesCleared lastCubesClearedEvent;
	public CubeContainer cubeContainer {get; private set;}
	public TouchInput touchInput {get; private set;}
	
	public int	score {get; private set;}
	public int clearCount {get; private set;}
	public int highestClearSize {get; private set;}
	public int totalClearSize {get; private set;}
	public int clearedWholeGroups {get; private set;}
	public int clearedNonWholeGroups {get; private set;}
	public short cubeSlidesThisClear {get; private set;}
	public int lastClearedScore {get; private set;}
	public int coinsEarned {get; private set;}
	
	public float averageClearSize {
		get {
			// Returns 0 before any clear instead of dividing by zero.
			return clearCount > 0 ?  ((float)totalClearSize / (float)clearCount) : 0;
		}
	}
	
	public int justGotScore {get; private set;}
	public int justClearedNumCubes {get; private set;}
	
	
	public float groupSizePowX = 4;
	protected int _baseCubeValue = 1;
	protected float _lastTimeStamp = 0;
	
	public Dictionary<float, ScoringUtils.ClearData> cubeClearedData = new Dictionary<float, ScoringUtils.ClearData>();
	
	void Awake() {
		activeInstance = this;
	}
	
	// Use this for initialization
	protected void Start() {
		cubeContainer = CubeContainer.activeInstance;
		touchInput = TouchInput.activeInstance;
		
		TimeManager.BeforeStartGame += HandleBeforeStartGame;
		TimeManager.OnRestartGame += HandleOnRestartGame;
		
		TouchInput.OnMovedCubes += HandleOnMovedCubes;
		GroupActivationHandler.OnGroupActivated_Scoring += HandleOnGroupActivated;
	}
	
	protected void OnDestroy() {
		TimeManager.BeforeStartGame -= HandleBeforeStartGame;
		TimeManager.OnRestartGame -= HandleOnRestartGame;
		
		TouchInput.OnMovedCubes -= HandleOnMovedCubes;
		GroupActivationHandler.OnGroupActivated_Scoring -= HandleOnGroupActivated;
	}
	
	public void HandleBeforeStartGame() {
		StopAllCoroutines();
		ResetRoundData();
	}
	
	public void HandleOnRestartGame()  {
		// Unlike the start-of-game path, this also restores normal time scale.
		StopAllCoroutines();
		Time.timeScale = 1;
		ResetRoundData();
	}
	
	public void AddToCoinsEarned(int coins) {
		coinsEarned += coins;
	}
	
	public void ResetRoundData() {
		cubeClearedData.Clear();
		score = 0;
		clearCount = 0;
		clearedWholeGroups = 0;
		clearedNonWholeGroups = 0;
		highestClearSize = 0;
		totalClearSize = 0;
		cubeSlidesThisClear = 0;
		coinsEarned = 0;
	}
	
	private void HandleOnMovedCubes(CubeInteraction ci) {
		cubeSlidesThisClear++;
	}
	
	private int AddCubesToScoreWithGroupsizePow(CubesCleared cleared) {
		List<Cube> cubes = cleared.group.cubes;
		int numCubesCleared = cubes.Count;
		int scoreGain = 0;
		int valuePerCube = 0;
		justClearedNumCubes = numCubesCleared;
		timeCount = 0;
		
		// Example: 3 cubes, base 1 and exponent 4 give 3^4 = 81.
		scoreGain = Mathf.RoundToInt(_baseCubeValue * Mathf.Pow(numCubesCleared, groupSizePowX));
		if(OnBonusPoints != null) {
			// Zeroed before the event so only this clear's bonus is added.
			bonusPoints = 0;
			OnBonusPoints(numCubesCleared, scoreGain);
			scoreGain += bonusPoints;
		}
		// Integer division: 81 plus a bonus of 10 gives 91 / 3 = 30 per cube.
		valuePerCube = scoreGain / numCubesCleared;
		
		justClearedNumCubes = numCubesCleared;
		justGotScore = scoreGain;
		score += scoreGain;
		cleared.totalScoreThisRound = score;
		cleared.groupValue = scoreGain;
		cleared.cubeValue = valuePerCube;
		
		return scoreGain;
	}
	
	/// <summary>
	/// As an iterator, nothing here runs until the caller advances it; the first step scores and
	/// records the group, then it ends.
	/// </summary>
	public IEnumerator HandleOnGroupActivated(CubesCleared cleared) {	
		AddCubesToScoreWithGroupsizePow(cleared);
		
		RegisterCubesCleared(cleared);
		yield break;
	}
	
	public void RegisterCubesClearedWithNoScore(CubesCleared cleared) {
		RegisterCubesCleared(cleared);
	}
	
	private void RegisterCubesCleared(CubesCleared cleared) {
		lastCubesClearedEvent = cleared;
		// Clears without a player interaction credit the group's first cube.
		if(cleared.interaction == null) {
			lastExplodedCube = cleared.group.cubes[0];
		} else {
			lastExplodedCube = cleared.interaction.targetCube;
		}
		
		clearCount++;
		totalClearSize += cleared.group.Count;
		if(cleared.group.IsCompleteGroup()) {
			clearedWholeGroups++;
		} else {
			clearedNonWholeGroups++;
		}
		if(cleared.group.Count > highestClearSize) {
			highestClearSize = cleared.group.Count;
		}
		
		// Some unique key
		float timeStamp = TimeManager.instance.timeRunning; 
		// roll up to next unique entry
		while (cubeClearedData.ContainsKey(timeStamp))
		{
			// Two clears at 12.5 are stored under 12.5 and 12.51, so neither overwrites the other.
			timeStamp += .01f;
		}
		
		ScoringUtils.ClearData data = new ScoringUtils.ClearData(cleared.groupSize, cleared.colourIsWhole, cleared.clearedBy, cleared.quipTypeThatClearedGroup, cubeSlidesThisClear, cleared.groupValue);
		cubeClearedData.Add(timeStamp, data);
				
		// Reset after recording, so each entry holds only the moves made since the previous clear.
		cubeSlidesThisClear = 0;
	}
	
	public void ResetScore() {
		score = 0;
	}
	
	/// <summary>
	/// Adds straight to score without an entry in cubeClearedData, so GetRoundStatistics totals
	/// leave these points out.
	/// </summary>
	public void AddBonusPoints(int bonusPoints) {
		score += bonusPoints;
	}
	
	protected float timeCount;
}
