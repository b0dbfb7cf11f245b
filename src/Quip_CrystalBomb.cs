using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class Quip_CrystalBomb : Quip
{
	public MiniCubeBomb miniBombPrefab;
	public float waitAtStart;
	public RelativePosition positionFromExplosion;
	public ParticleSystem triggerParticles;

	public AudioClip prepareSound;
	public AudioClip boomSound;
	public AudioClip miniBombBoomSound;

	/// <summary>
	/// Set on activation so that the regroup handler stops removing this quip while the bomb runs.
	/// </summary>
	bool isActivated = false;

	public Material gemMatRed;
	public Material gemMatBlue;
	public Material gemMatGreen;
	public Material gemMatYellow;
	public Material gemMatPurple;
	public Material gemMatOrange;

	public float distanceStep = 10f;
	public float timeBetweenSteps = 0.03f;
	public float timeToSpawnMiniBombs = 0.5f;
	public float endDelay = 1f;

	public int numColoursToBomb = 3;
	
	public int numCubesToBomb = 5;

	public override QuipType Type
	{
		get { return QuipType.CRYSTAL_BOMB; }
	}

	protected override void Start ()
	{
		base.Start();

		// The event is reached through the type, so it is static; the matching unsubscribe in
		// OnDestroy stops it calling a destroyed quip.
		CubeContainer.OnCubesRegrouped += HandleCubeContainerOnCubesRegrouped;

		// Set material of crystal's gem
		transform.FindChild("Gem(Clone)").renderer.material = GetGemColourMaterial();
	}
	
	protected override void OnDestroy ()
	{
		CubeContainer.OnCubesRegrouped -= HandleCubeContainerOnCubesRegrouped;

		base.OnDestroy();
	}

	void HandleCubeContainerOnCubesRegrouped ()
	{
		// The quip is dropped from its cube once its group stops being whole, unless activation
		// has already begun.
		if (!CubeContainerUtils.IsGroupWhole(CubeContainer.activeInstance, cubeAttachedTo.Group) && !isActivated)
		{
			cubeAttachedTo.RemoveQuip(this);
		}
	}

	/// <summary>
	/// Any colour without its own material, grey included, falls back to the red gem.
	/// </summary>
	public Material GetGemColourMaterial()
	{
		Material returnValue = null;

		switch (cubeAttachedTo.colour)
		{
			case Colour.RED:
				returnValue = gemMatRed;
				break;
			case Colour.BLUE:
				returnValue = gemMatBlue;
				break;
			case Colour.GREEN:
				returnValue = gemMatGreen;
				break;
			case Colour.YELLOW:
				returnValue = gemMatYellow;
				break;
			case Colour.PURPLE:
				returnValue = gemMatPurple;
				break;
			case Colour.ORANGE:
				returnValue = gemMatOrange;
				break;
			default:
				returnValue = gemMatRed;
				break;
				
		}
		return returnValue;
	}

	protected override IEnumerator DoActivation(CubeInteraction interaction, float speedModifier)
	{
		// Make sure we don't get removed by a group regroup event
		isActivated = true;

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

		//Get the queue of light cubes from the middle ->
		List<Pair<int, Colour>> coloursToBomb = cc.GetColourRunsAtCube(cubeAttachedTo);
		List<Cube> allCubes = new List<Cube>();

		const int numLuckyColours = 3;

		// At most 3 colours are ever used, whatever numColoursToBomb says: with 5 runs and
		// numColoursToBomb 4, endPoint is 3. With no runs nothing is bombed.
		int endPoint = Mathf.Min(coloursToBomb.Count, numColoursToBomb, numLuckyColours);

		// Go through the colours
		for(int i = 0; i < endPoint; i++)
		{
			// Get data of this colour
			Pair<int, Colour> sliceOfColour = coloursToBomb[i];
			// Candidates are cubes of this colour outside whole groups, smallest groups first, so
			// loose cubes go before ones in bigger groups.
			List<Cube> cubes = cc.cubeData.Cubes.Where(x => x.colour == sliceOfColour.Second && !x.Group.IsWhole)
									.OrderBy(x => x.Group.Count).ToList();

			int numCubesOfThisColour = 0;

			// for each cube of one colour
			foreach (Cube cube in cubes)
			{
				// Add as many cubes as we can before it will go over max
				if(allCubes.Count < numCubesToBomb)
				{
					allCubes.Add(cube);
					numCubesOfThisColour++;
				}
				else
				{
					break;
				}

			}
		}

		// Boom boom boom! Make the cubes bombs and get in the posiions..
		QuipHelper.DetonateCubes(allCubes, interaction, Type);

	}

	IEnumerator MakeMiniBombs(IEnumerable<Cube> bombs, float speedMod, List<MiniCubeBomb> miniBombs)
	{
		// Copying to an array lets the shuffle reorder it without touching the caller's sequence.
		Cube[] cubes = bombs.ToArray();
		// Shuffle the big bomb cubes (we will use them as a stack)
		ListUtils.Shuffle(cubes);

		int cubeCount = cubes.Count(); // The number of mini bombs that needs to be created
		int offset = 0;				 // The number of mini bombs that have been accounted for
		float time = 0f;

		do
		{
			// 1. calulate the ratio of our time to the spawn time
			time += Time.deltaTime * speedMod;
			// The clamp keeps the index within the array; the final pass has ratio 1 and so covers
			// every cube.
			float ratio = Mathf.Clamp01(time / timeToSpawnMiniBombs);

			// 2. calulate the actual number of mini bombs that can be created at this time
			//    store the difference between this number and the number we have already accounted for
			//    we already accounted for is `offset`
			int cubesToBomb = Mathf.RoundToInt(ratio * cubeCount);

			// 3. convert all cubes that we have not already accounted for into mini bombs
			while (offset < cubesToBomb)
			{
				// count the newly created bomb
				// we were going to count it anyway :P
				miniBombs.Add(AddMiniBombToCube(cubes[offset]));
				// increment the offset by the extra bombs we created (should be exactly 1)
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
		// The unparented instance's localPosition is its world position, offset here from this
		// quip.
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

	public class BombDistanceComparer : IComparer<MiniCubeBomb>
	{
		private Vector3 position;

		public BombDistanceComparer(Vector3 pos)
		{
			position = pos;
		}

		/// <summary>
		/// Squared distance keeps the same ordering as distance and avoids a square root.
		/// </summary>
		public int Compare(MiniCubeBomb A, MiniCubeBomb B)
		{
			float a = Vector3.SqrMagnitude(A.transform.position - position);
			float b = Vector3.SqrMagnitude(B.transform.position - position);
			return a.CompareTo(b);
		}
	}
}
