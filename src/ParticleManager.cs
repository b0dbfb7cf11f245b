/*
 * Emits particle bursts on each cube of a group just before the group is finalised, once for each
 * configured ParticleData entry.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{

    [System.Serializable]
    public class ParticleData
    {
        public ParticleSystem particleSystem;
        public bool takeGroupColour;
        public int minParticlesPerCube = 1;
        public int maxParticlesPerCube = 1;

        public bool onlyWholeGroup = true;
    }

    public ParticleData[] particles;

    // Use this for initialization
    void Start()
    {
        GroupActivationHandler.OnGroupWillBeFinalised += HandleAboutToClearCubes;
    }

    void OnDestroy()
    {
        GroupActivationHandler.OnGroupWillBeFinalised -= HandleAboutToClearCubes;
    }

    private void HandleAboutToClearCubes(CubesCleared cleared)
    {
        foreach (var p in particles)
        {
            // Entries with onlyWholeGroup set fire only when the cleared colour is whole.
            if (!p.onlyWholeGroup || cleared.colourIsWhole)
            {
                EmitOnGroup(p, cleared.group);
            }
        }
    }

    private void EmitOnGroup(ParticleData pd, CubeGroup cubes)
    {
        foreach (var c in cubes)
        {
            if (pd.takeGroupColour)
            {
                pd.particleSystem.startColor = ColourUtils.GetColour( c.colour );
            }

            // One particle system serves every cube: it is moved onto each cube before emitting,
            // so each burst appears at that cube.
            pd.particleSystem.transform.position = c.transform.position;
            // The upper bound of the int Random.Range is exclusive, so the +1 makes the max
            // inclusive; min 1 and max 3 give 1 to 3 particles.
            pd.particleSystem.Emit(Random.Range(pd.minParticlesPerCube, pd.maxParticlesPerCube + 1));
        }
    }
}
