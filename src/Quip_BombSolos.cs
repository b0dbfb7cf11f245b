using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class Quip_BombSolos : Quip
{
	public MiniCubeBomb miniBombPrefab;
	public float waitAtStart;
	public RelativePosition positionFromExplosion;
	public ParticleSystem triggerParticles;

	public AudioClip prepareSound;
	public AudioClip boomSound;
	public AudioClip miniBombBoomSound;

	public bool clearGreys;

	public float distanceStep = 10f;
	public float timeBetweenSteps = 0.03f;
	public float timeToSpawnMiniBombs = 0.5f;
	public float endDelay = 1f;
	
	public override QuipType Type
	{
		get { return QuipType.BOMBSOLOS; }
	}
	
	protected override IEnumerator DoActivation(CubeInteraction interaction, float speedModifier)
	{
		// Must cancel cube movements with finger on the table!
		TouchInput.activeInstance.CancelAllCubeInteractions();

		yield return StartCoroutine(Bomb(interaction, speedModifier));
	}

	public IEnumerator Bomb(CubeInteraction interaction, float speedMod)
	{
		CubeContainer cc = CubeContainer.activeInstance;

		//Slowdown Time
		TimeManager.instance.TweenTimeScale(1f, 0.5f, 0.05f * speedMod, 0f);
		TimeManager.instance.TweenTimeScale(0.5f, 1f, 0.05f * speedMod, 0.90f * speedMod);

		//Zoom camera out
		CameraController.activeInstance.ZoomDeltaPosAndBack(new Vector3(0f, -15.3f, 0f), 2f, true);

		//Wait a bit
		yield return StartCoroutine(QuipHelper.WaitASecond(speedMod));

		// Zip with Skip(1) pairs each entry with the next, giving 8 (row, column) offsets:
		// (-1,0),(0,1),(1,0),(0,-1), then the diagonals (-1,-1),(-1,1),(1,1),(1,-1); (0,0) is not
		// among them.
		int[] dirs2 = {-1, 0, 1, 0, -1, -1, 1, 1, -1 };

		IEnumerable<Cube> allCubes = from r in dirs2.Zip(dirs2.Skip(1), (r, c) => cc.GetCubeByRowCol(cubeAttachedTo.row + r, cubeAttachedTo.column + c))
						select r;

		allCubes = from r in allCubes
			 where r != null && ((!ColourUtils.IsInvalidOrGrey(r.colour) || clearGreys) || r == cubeAttachedTo)
						select r;
		// Boom boom boom! Make the cubes bombs and get in the posiions..
		List<Cube> allCubesList = allCubes.ToList();
		QuipHelper.DetonateCubes(allCubesList, interaction, Type);

	}

	/// <summary>
	/// Spreads spawning over timeToSpawnMiniBombs: with 10 cubes and 0.5s, at 0.25s the ratio is
	/// 0.5 and 5 bombs exist. This shuffles the caller's list in place. On an empty list no bomb is
	/// made.
	/// </summary>
	IEnumerator MakeMiniBombs(List<Cube> cubes, float speedMod, List<MiniCubeBomb> miniBombs)
	{
		// Shuffle the big bomb cubes (we will use them as a stack)
		ListUtils.Shuffle(cubes);

		int cubeCount = cubes.Count; // The number of mini bombs that needs to be created
		int offset = 0;				 // The number of mini bombs that have been accounted for
		float time = 0f;

		do
		{
			// 1. calulate the ratio of our time to the spawn time
			time += Time.deltaTime * speedMod;
			// Clamping keeps the rounded count at or below cubeCount so cubes[offset] stays in
			// range. The loop only exits once the ratio has reached 1, so every cube gets a bomb.
			float ratio = Mathf.Clamp01(time / timeToSpawnMiniBombs);

			// 2. calulate the actual number of mini bombs that can be created at this time
			//    store the difference between this number and the number we have already accounted for
			//    we already accounted for is `offset`
			int totalNumberOfCubesThatShouldBeBombedByThisTime = Mathf.RoundToInt(ratio * cubeCount);

			// 3. convert all cubes that we have not already accounted for into mini bombs
			while (offset < totalNumberOfCubesThatShouldBeBombedByThisTime)
			{
				// count the newly created bomb
				// we were going to count it anyway :P
				miniBombs.Add(AddMiniBombToCube(cubes[offset]));
				// increment the offset
				offset++;
			}

			// 4. wait until next frame
			yield return new WaitForEndOfFrame();
		}
		while (time < timeToSpawnMiniBombs);
	}

	void CreateParticles()
	{
		// create the particle system (sparks)
		ParticleSystem sparks = Instantiate(triggerParticles) as ParticleSystem;
		// set the position of the particle system to convert the localPosition (relative to parent) to Position (global position)
		Transform sparksTransform = sparks.transform;
		// The instance has no parent, so localPosition is its world position; the prefab's offset
		// is added to this quip's position.
		sparksTransform.localPosition = (transform.position + sparksTransform.localPosition);

		// clean up the particle system
		// note: we destory the game object not the transform!
		Destroy(sparks.gameObject, sparks.duration);
	}

	MiniCubeBomb AddMiniBombToCube(Cube c)
	{
		// Create a new mini bomb
		MiniCubeBomb miniBomb = Instantiate(miniBombPrefab) as MiniCubeBomb;
		// attach the mini bomb to the cube
		miniBomb.AttachToCube(c);
		return miniBomb;
	}

	/// <summary>
	/// Orders bombs by squared distance, which gives the same order as true distance without a
	/// square root.
	/// </summary>
	public class BombDistanceComparer : IComparer<MiniCubeBomb>
	{
		private Vector3 position;

		public BombDistanceComparer(Vector3 pos)
		{
			position = pos;
		}

		public int Compare(MiniCubeBomb A, MiniCubeBomb B)
		{
			float a = Vector3.SqrMagnitude(A.transform.position - position);
			float b = Vector3.SqrMagnitude(B.transform.position - position);
			return a.CompareTo(b);
		}
	}
}
