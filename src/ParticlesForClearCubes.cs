/*
 * Configures the ParticleSystem on this object for a cube clear, always setting lifetime and
 * colour and setting the emission rate according to emissionScaleType.
 */
using UnityEngine;

public class ParticlesForClearCubes : MonoBehaviour
{
    public enum EmissionScaleType
    {
        MULTIPLIER_TIMES_RATE,
        MULTIPLIER_INCREASED_BY_TIMES_RATE,
        STATIC_USE_EMISSION_RATE_FACTOR,
        GROUP_SIZE_TIME_RATE,
        PARTICLE_DEFAULT
    }

    public int emissionRateFactor = 4;
    public float startLifetime = 1.6f;
    public EmissionScaleType emissionScaleType = EmissionScaleType.MULTIPLIER_INCREASED_BY_TIMES_RATE;

    public void UpdateParticles(CubesCleared cleared, Color colour)
    {
        // Requires a ParticleSystem on the same GameObject.
        var ps = GetComponent<ParticleSystem>();
        ps.startLifetime = startLifetime;
        ps.startColor = colour;

        switch (emissionScaleType)
        {
            case EmissionScaleType.STATIC_USE_EMISSION_RATE_FACTOR:
                ps.emissionRate = emissionRateFactor;
                break;
            case EmissionScaleType.GROUP_SIZE_TIME_RATE:
                // E.g. a group of 5 with a factor of 4 gives a rate of 20.
                ps.emissionRate = cleared.groupSize * emissionRateFactor;
                break;
            // The two multiplier types have no case and also fall here, leaving the emission rate
            // unchanged.
            case EmissionScaleType.PARTICLE_DEFAULT:
            default:
                // do absolutely NOTHING! Let this rely on the defaults.
                break;
        }


    }
}
