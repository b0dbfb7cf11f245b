using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Colours at random, unless the last exploded cube's colour has gone from the table. In that case
/// the cube keeps that colour and may carry a bonus quip.
/// </summary>
public class SSRandomColouredCubesWithClearAllBonusQuip : ISS
{
	#region fields

	public Quip.QuipType quipType = Quip.QuipType.NONE;
	public bool matchLastColor = true;

	public ISS basicImplementation = new SSRandomColouredCubes ();

	#endregion

	#region ISS Implemenation
	
	public void Enable ()
	{
		basicImplementation.Enable ();
	}

	public bool canRespawn {
		get{ return CubeContainer.activeInstance.quipSettings != null && CubeContainer.activeInstance.quipSettings.instaGroup.allowRespawning; }
	}
	
	public void Disable ()
	{
		basicImplementation.Disable ();
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, System.Collections.Generic.IEnumerable<Cube> _cubesToReplace)
	{
		// The cubes are copied into a list so the last exploded cube can be taken out before the
		// random fill.
		List<Cube> cubesToReplace = new List<Cube> (_cubesToReplace);
		
		//try to attach the quip to the last cube that exploded, if exists

		if (Scoring.lastExplodedCube != null) {
			var lastExplodedCube = Scoring.lastExplodedCube;	//may exist but be destroyed in one group scenario
			Colour colourToCheck = lastExplodedCube.colour;
			int cubesWithPreviousColour = CubeContainerUtils.GetCubeCountForColour (CubeContainer.activeInstance, colourToCheck, cubesToReplace);

			// A count of zero is taken to mean the whole colour was cleared.
			bool allColoursInWildTableCleared = (0 == cubesWithPreviousColour);

			if (allColoursInWildTableCleared) {
				//make sure the last cube exploded is spawned as of the colour it exploded
                
				if (matchLastColor) {
                    // Taking it out of the list keeps the random fill below from overwriting the
                    // restored colour.
                    cubesToReplace.Remove(lastExplodedCube);
                    lastExplodedCube.SetColour (colourToCheck);
				}
				
				if (quipType != Quip.QuipType.NONE) {
					// The quip is skipped only when respawning is disallowed and this cube last
					// activated the same quip type. The marker is then reset, so the skip happens
					// once.
					if (canRespawn || lastExplodedCube.previouslyActivatedQuipType != quipType) {
						lastExplodedCube.AttachQuip (quipType);
					}
					lastExplodedCube.previouslyActivatedQuipType = Quip.QuipType.NONE;
				}
			}
		}

		//randomly colour cubes
		basicImplementation.ChooseColoursForCubes (table, cubesToReplace);
	}

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		basicImplementation.ChooseColoursForTable (table);
	}

	#endregion
}
