/*
 * Recolours a chosen set of cubes with a spreading burst when the quip activates. Activation
 * cancels all touch interactions. Bomb then tweens the time scale, zooms the camera and spawns
 * particles. It picks the cubes according to gunType and warns the container of the coming colour
 * change. MakeMiniBombs attaches a mini bomb to each picked cube in shuffled order over
 * timeToSpawnMiniBombs. The bombs are sorted by distance from the explosion point and fired as a
 * widening ring, each cube taking colourToSpread and scaling back up. The container is told the
 * cubes changed once every bomb has fired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class Quip_PaintBallGun : Quip {

	public PaintBallGunType gunType = PaintBallGunType.ReplaceLeastCommonColour;

	#region Inspector config
	public MiniCubeBomb miniBombPrefab;
	public float waitAtStart;
	public float distanceStep = 10f;
	public float timeBetweenSteps = 0.03f;
	public float timeToSpawnMiniBombs = 0.5f;
	public float endDelay = 1.0f;

	public RelativePosition positionFromExplosion;
	public ParticleSystem triggerParticles;

	public AudioClip prepareSound;
	public AudioClip boomSound;
	public AudioClip miniBombBoomSound;

	// ClearNeighbours
	public Int32 numberOfNeighboursToClear = 10; // How many cubes should this clear?
	
	/// <summary>
	/// Indices into the colour popularity list as reversed in GetLowRankingColoursToPaint; each
	/// must be below the number of entries in that list, or the lookup throws.
	/// </summary>
	public Int32[] colourRanksToRemove = { 3 }; // To clear the least popular colour, shift this to 3 (2 for easy variation).
	public int colourRankToSpread; // what position in the sorted colour list should we paint it instead?

	#endregion

	public enum PaintBallGunType {
		ClearNeighbours,
		ReplaceLeastCommonColour,
		PaintPaintSilhouette,
	}

	/// <summary>
	/// In PaintPaintSilhouette mode this is indexed by the Colour enum value of colourToSpread, so
	/// it needs an entry for every colour value that can reach it.
	/// </summary>
	[HideInInspector]
	public ScriptableLayout[] boardForEachColourBGOPRY;

	public override QuipType Type { get { return QuipType.PAINT_BALL_GUN; }}

	protected override IEnumerator DoActivation (CubeInteraction interaction, float speedModifier) {
		
		TouchInput.activeInstance.CancelAllCubeInteractions();
		yield return StartCoroutine(Bomb(interaction, speedModifier));
	}

	/// <summary>
	/// Sets colourToSpread to the colour at index colourRankToSpread and returns one colour per
	/// entry of colourRanksToRemove, so duplicate ranks yield duplicate colours.
	/// </summary>
	private List<Colour> GetLowRankingColoursToPaint(ref Colour colourToSpread) {
		List<Pair<int, Colour>> colourPopularities =
			CubeContainerUtils.GetColourPopularityAsSortedList(
				CubeContainer.activeInstance, new Cube[0]
			);
		colourPopularities.Reverse();

		colourToSpread = colourPopularities[colourRankToSpread].Second;

		var listOfColoursToRemove = new List<Colour>();
		foreach (var colourRankToRemove in colourRanksToRemove) {
			listOfColoursToRemove.Add(colourPopularities[colourRankToRemove].Second);
		}

		return listOfColoursToRemove;
	}

	private List<Cube> GetCubesToBomb(CubeInteraction interaction, ref Colour colourToSpread) {
		CubeContainer cc = CubeContainer.activeInstance;

		switch (gunType) {
			case PaintBallGunType.ClearNeighbours:
			default:
				// Shuffle and shorten the list
				List<Cube> adjacentCubes = CubeContainerUtils.GetCubesAdjacentToGroup(
					cc, cubeAttachedTo.Group
				).ToShuffledList();

				// Takes at most numberOfNeighboursToClear of the shuffled neighbours; with fewer
				// neighbours all are taken, and with none the result is empty.
				return adjacentCubes.GetRange(0, Mathf.Min(numberOfNeighboursToClear, adjacentCubes.Count));

			case PaintBallGunType.ReplaceLeastCommonColour:
				var cubeColourToDestroy = GetLowRankingColoursToPaint(ref colourToSpread);

				return cc.table
					.Where(c => cubeColourToDestroy.Contains(c.colour))
					.ToList();

			case PaintBallGunType.PaintPaintSilhouette:
				// Here colourToSpread is still the attached cube's colour, which Bomb sets before
				// the call, and it selects the layout.
				ScriptableLayout toBomb = boardForEachColourBGOPRY[(int)colourToSpread];
				GridStorage<bool> layout = toBomb.layout;
				List<Cube> results = new List<Cube>();
				for (int y = 0; y < layout.Rows; y++) {
					for (int x = 0; x < layout.Cols; x++) {
						// Layout rows are read bottom-up against the board, so with 3 rows board y
						// 0 reads layout row 2 and board y 2 reads layout row 0.
						if (layout[x, layout.Rows - 1 - y]) {
							results.Add(cc.GetCube(x, y));
						}
					}
				}
				return results;
		}
	}
	
	public IEnumerator Bomb(CubeInteraction interaction, float speedMod) {

		var cc = CubeContainer.activeInstance;

		TimeManager.instance.TweenTimeScale(1f, 0.5f, 0.05f * speedMod, 0f);
		TimeManager.instance.TweenTimeScale(0.5f, 1f, 0.05f * speedMod, 0.9f * speedMod);

		CameraController.activeInstance.ZoomDeltaPosAndBack(new Vector3(0f, -15.3f, 0f), 2f, true);
				
		if(waitAtStart > 0) yield return StartCoroutine(QuipHelper.WaitASecond(waitAtStart * speedMod));
		
		CreateParticles();

		Colour colourToSpread = cubeAttachedTo.colour;
		var cubesToBomb = GetCubesToBomb(interaction, ref colourToSpread);

		var miniBombs = new List<MiniCubeBomb>();

		cc.NotifyCubesWillChangeColour(cubesToBomb, colourToSpread);
		
		PlaySound(prepareSound);

		yield return StartCoroutine(MakeMiniBombs(cubesToBomb, speedMod, miniBombs));

		PlaySound(boomSound);
		
		Transform cubeTx = cubeAttachedTo.transform;
		var worldExplosPos = positionFromExplosion.GetWorldPosition(cubeTx);
		
		miniBombs.Sort(new BombDistanceComparer(worldExplosPos));
		
		float distanceSoFar = 0f;
		// Clamped to at least 5 so the ring always grows, and the clamped value is written back
		// into the field.
		distanceStep = Mathf.Max(distanceStep, 5);

		foreach (var miniBomb in miniBombs) {

			var c = miniBomb.cube;

			// Both sides are squared, so the comparison is against distanceSoFar squared.
			// distanceSoFar carries over from one bomb to the next. Example: with distanceStep 10,
			// a cube 23 units away gives 529; the ring grows 0 to 10, 20 and 30, waiting
			// timeBetweenSteps three times before that bomb fires.
			float distance = Vector3.SqrMagnitude(c.transform.position - worldExplosPos);
			
			while (distance > (distanceSoFar*distanceSoFar)) {
				yield return new WaitForSeconds(timeBetweenSteps);
				distanceSoFar += distanceStep;
			}

			PlaySound(miniBombBoomSound);

			miniBomb.Kaboom(speedMod);
			c.SetColour(colourToSpread);
			c.ScaleToSize(true, 1f, iTween.EaseType.easeOutCubic, timeBetweenSteps * speedMod, 0f, true);
		}

		CubeContainer.activeInstance.CubesDidChange();
		
		if(endDelay > 0) yield return StartCoroutine(QuipHelper.WaitASecond(endDelay * speedMod));
	}
	
	private IEnumerator MakeMiniBombs(IEnumerable<Cube> bombs, float speedMod, List<MiniCubeBomb> miniBombs) {
		Cube[] cubes = bombs.ToArray();
		ListUtils.Shuffle(cubes);
		
		var cubeCount = cubes.Length;
		var offset = 0;
		
		var time = 0f;

		do {
			// Each frame, the count of spawned bombs grows to the rounded share of elapsed time.
			// Example: 10 cubes, timeToSpawnMiniBombs 0.5 and 0.1 s per frame give 2, 4, 6, 8 and
			// then 10 bombs. The loop runs at least once, and the pass that ends it has a ratio of
			// 1, so every cube gets a bomb.
			time += Time.deltaTime * speedMod;
			
			var ratio = Mathf.Clamp01(time/timeToSpawnMiniBombs);
			var cubesToBomb = Mathf.RoundToInt(ratio * cubeCount);
			
			while (offset < cubesToBomb) {
				miniBombs.Add(AddMiniBombToCube(cubes[offset]));
				++offset;
			}
			
			yield return new WaitForEndOfFrame();
		} while (time < timeToSpawnMiniBombs);
	}
	
	private void CreateParticles() {
		var particle = Instantiate(triggerParticles) as ParticleSystem;
		var pTx = particle.transform;
		// Offsets the prefab's own local position by this quip's world position.
		pTx.localPosition = (transform.position + pTx.localPosition);
		
		// The particle object is destroyed once its duration has passed.
		Destroy(particle.gameObject, particle.duration);
	}

	private MiniCubeBomb AddMiniBombToCube(Cube c) {
		MiniCubeBomb mcb = Instantiate(miniBombPrefab) as MiniCubeBomb;
		mcb.AttachToCube(c);
		
		return mcb;
	}

	public class BombDistanceComparer : IComparer<MiniCubeBomb> {
		private Vector3 position;

		public BombDistanceComparer(Vector3 pos) {
			this.position = pos;
		}

		/// <summary>
		/// Squared distances keep the same order as real distances without taking a square root.
		/// </summary>
		public int Compare(MiniCubeBomb A, MiniCubeBomb B) {
			float distA = Vector3.SqrMagnitude(A.transform.position - this.position);
			float distB = Vector3.SqrMagnitude(B.transform.position - this.position);
			return distA.CompareTo(distB);
		}
	}

}
