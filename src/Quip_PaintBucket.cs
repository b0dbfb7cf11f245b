/*
 * Paints a straight line of cubes with the attached cube's colour when that cube is dragged in a
 * locked direction. The drag handler turns the drag into a one-step column or row offset and
 * stores it with the target cube. A coroutine then cancels the touch and runs the activation. The
 * activation walks from the target in that direction to the board edge and recolours each cube in
 * turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quip_PaintBucket : Quip {
	
	#region Inspector configuration
	
	public Renderer rendererToChangeColour;

	public float waitBegin = 0.5f;
	public float maxDuration = 0.5f;
	public float timeBetweenCubes = 0.1f;
	public float waitEnd = 0.5f;
	
	#endregion

	public override QuipType Type { get { return QuipType.PAINTER_BUCKET; }}

	public Colour colourToPaint {
		get { return cubeAttachedTo.colour; }
	}

	#region Implementaion
	private Cube targetCube;
	private ColRow directionOfActivation;

	private bool HasDirection {
		get {
			return targetCube != null && directionOfActivation != null && (directionOfActivation.row != 0 || directionOfActivation.col != 0);
		}
	}

	#endregion
	
	#region GameObject
	protected override void Start () {
		base.Start();;

		TouchInput.OnTouchDragLockedDirection += HandleTouchInputOnTouchDragLockedDirection;
	}

	private void HandleTouchInputOnTouchDragLockedDirection(CubeInteraction interaction) {

		// Not for me! O_O
		if(interaction.targetCube != cubeAttachedTo) return;

		var colRow = new ColRow(0,0);

		// A horizontal drag sets col to +1 or -1 from the change in x; any other direction sets
		// row from the change in z.
		if(interaction.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
			if (interaction.interactionCurrentPos.x > interaction.interactionBeganPos.x) {
				colRow.col = 1;
			} else {
				colRow.col = -1;
			}
		} else {
			// A drag up the board (towards higher z) gives row +1; otherwise row -1.
			if (interaction.interactionCurrentPos.z > interaction.interactionBeganPos.z) {
				colRow.row = 1;
			} else {
				colRow.row = -1;
			}
		}

		if (colRow.col != 0 || colRow.row != 0) {
			ActivatePaintBucket(interaction.targetCube, colRow);
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		TouchInput.OnTouchDragLockedDirection -= HandleTouchInputOnTouchDragLockedDirection;
	}

	/// <summary>
	/// Tints the renderer to the colour of each newly assigned cube.
	/// </summary>
	public override void AssignCube(Cube c) {
		base.AssignCube(c);
		
		UpdateColour(c.colour);
	}
	
	void UpdateColour(Colour c) {
		if(rendererToChangeColour != null) {
			rendererToChangeColour.material.color = Palette.GetColourForColour(c);
		}
	}
	#endregion

	private void ActivatePaintBucket(Cube target, ColRow delta) {

		targetCube = target;
		// DoActivation reads these fields, so they must be set before the coroutine runs it.
		directionOfActivation = delta;

		StartCoroutine(WaitOneFrameThenProcessActivation());
	}

	/// <summary>
	/// The drag is cancelled at the end of the frame it locked in, once TouchInput is done with it
	/// (cancelled inside its handler, the touch went on moving and holding cubes). Activation runs
	/// two frames later, always with no interaction and speed 1.
	/// </summary>
	private IEnumerator WaitOneFrameThenProcessActivation() {
		yield return new WaitForEndOfFrame();
		TouchInput.activeInstance.CancelAllCubeInteractions();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(ProcessActivation(null, 1f));
	}
	
	/// <summary>
	/// Starts at the target's neighbour, so the target itself is never included, and stops when
	/// GetCubeRelative returns null. A target on the edge in that direction gives an empty list.
	/// </summary>
	private List<Cube> GetCubes(Cube target, ColRow direction) {
		var result = new List<Cube>();
		var current = CubeUtils.GetCubeRelative(target, direction);

		while (current != null) {
			result.Add(current);
			current = CubeUtils.GetCubeRelative(current, direction);
		}

		return result;
	}

	protected override IEnumerator DoActivation (CubeInteraction interaction, float speedModifier) {
		if(waitBegin > 0) yield return StartCoroutine(QuipHelper.WaitASecond(waitBegin * speedModifier));

		var cc = CubeContainer.activeInstance;
		var cubes = GetCubes(targetCube, directionOfActivation);

		if(cubes.Count > 0) {
			cc.NotifyCubesWillChangeColour(cubes, colourToPaint);

			// The spread takes at least maxDuration. Example: 3 cubes with timeBetweenCubes 0.1
			// and maxDuration 0.5 give totalDelay 0.5 and a step of about 0.167 s; 8 cubes give
			// 0.8 and a step of 0.1 s.
			float totalDelay = Mathf.Max(timeBetweenCubes * cubes.Count, maxDuration);
			float delayStep = totalDelay / cubes.Count;

			foreach (var c in cubes) {
				c.SetColour(colourToPaint);
				// Each scale-up lasts two steps, so it overlaps the start of the next cube's.
				c.ScaleToSize(true, 1f, iTween.EaseType.easeOutCubic, delayStep*2 * speedModifier, 0f, true);

				yield return StartCoroutine(QuipHelper.WaitASecond(delayStep * speedModifier));
			}

			CubeContainer.activeInstance.CubesDidChange();
		}
		
		if(waitEnd > 0) yield return StartCoroutine(QuipHelper.WaitASecond(waitEnd * speedModifier));
	}
	
}
