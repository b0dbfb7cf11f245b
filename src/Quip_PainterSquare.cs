/*
 * Paints the cubes around the attached cube with its colour, and moves itself within its group to
 * a cube with more free sides. When the attached cube's group changes and the quip is not
 * activating, a cube with fewer exposed sides than moveIfCantPaintNCubes hands the quip over. It
 * goes to the quip-free cube in the group with the most exposed sides. Activation shrinks the
 * surrounding cubes while enlarging the attached cube, waits, then recolours and resets them. It
 * can optionally register the painted cubes with a spawn system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreLinq;
using System.Linq;

public class Quip_PainterSquare : Quip {
	
	#region Inspector configuration
	
	public float waitBegin = 0.5f;
	public float duration = 0.5f;
	public float waitEnd = 0.5f;

	public bool spawnWithOldColours = false;
	public bool moveToEdge = true; //the square painter would like to move to the edge
	public int moveIfCantPaintNCubes = 3; //if less than N cubes can be painted he will move

	#endregion

	public override QuipType Type { get { return QuipType.PAINTER_SQUARE; }}

	protected override void Start () {
		base.Start();
		cubeAttachedTo.GroupChangedEvent += HandleCubeAttachedToGroupChangedEvent;
	}

	private void HandleCubeAttachedToGroupChangedEvent(CubeGroup cubeGroup) {
		//if the quip is moving to edge 
		if (moveToEdge && !isActivating) {
			// A null group skips the move, as does a group in which every cube already has a quip.
			if (cubeGroup != null && CubeUtils.GetExposedSides(cubeAttachedTo) < moveIfCantPaintNCubes) {
				var cubesWithNoQuips = cubeGroup.Where(c => !c.HasQuips);

				if (cubesWithNoQuips.Any()) {
					var bestCubeForNewQuip = cubesWithNoQuips.MaxBy(c => CubeUtils.GetExposedSides(c));
					if (bestCubeForNewQuip != null && bestCubeForNewQuip != this.cubeAttachedTo) {
						//replace the quip to the cube that is with most free space to paint
						this.cubeAttachedTo.RemoveQuip(this);
						bestCubeForNewQuip.AttachQuip(this.Type);
					}
				}
			}
		}
	}

	protected override void OnDestroy() {
		cubeAttachedTo.GroupChangedEvent -= HandleCubeAttachedToGroupChangedEvent;
		base.OnDestroy();
	}

	protected override IEnumerator DoActivation (CubeInteraction interaction, float speedModifier) {
		
		if(waitBegin > 0) yield return StartCoroutine(QuipHelper.WaitASecond(waitBegin * speedModifier));

		CubeContainer cc = CubeContainer.activeInstance;
		var cubes = CubeContainerUtils.GetCubesSurrounding(cc, cubeAttachedTo);
		cc.NotifyCubesWillChangeColour(cubes, cubeAttachedTo.colour);

		if (spawnWithOldColours) {
			// If the current spawn system already remembers painted cubes, these cubes are added
			// to it; otherwise a new one is pushed with them.
			var rememberPainted = cc.spawnManager.current as SSPainterRememberPaintedCubes;
			if (rememberPainted != null) {
				rememberPainted.AddCubesToFix(cubes, cubeAttachedTo.colour);
			} else {
				var ss = new SSPainterRememberPaintedCubes(cc, cubes, cubeAttachedTo.colour);
				cc.PushSpawnSystem(ss);
			}
		}

		// Once unparented, the quip no longer follows the attached cube's scale-up to 3.
		transform.parent = null;
		
		foreach(Cube cu in cubes) {
			cu.ScaleToSize(false, 0.01f, iTween.EaseType.easeOutCubic, duration*speedModifier, 0f, true);
		}
		
		cubeAttachedTo.ScaleToSize(true, 3f, iTween.EaseType.easeOutCubic, duration*speedModifier, 0f, true);
		
                            CubeContainer.activeInstance.CubesDidChange ();
		// The extra 0.05 s lets the scale tweens of length duration*speedModifier finish before
		// colours and scales are reset.
		yield return StartCoroutine(QuipHelper.WaitASecond(duration * speedModifier + 0.05f));
		
		foreach(Cube cu in cubes) {
			cu.SetColour(cubeAttachedTo.colour);
			cu.ResetScale();
		}
		cubeAttachedTo.ResetScale();

		CubeContainer.activeInstance.CubesDidChange ();
		
		if(waitEnd > 0) yield return StartCoroutine(QuipHelper.WaitASecond(waitEnd * speedModifier));
	}
	
}
