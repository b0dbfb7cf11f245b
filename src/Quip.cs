using System.Collections;
using UnityEngine;

/// <summary>
/// A power-up sitting on a cube; the player fires it by tapping the cube.
/// </summary>
public abstract class Quip : MonoBehaviour
{
    public enum QuipType
    {
        NONE,
        INSTANT_GROUP,
        BOMBLINE,
        BOMBSQUARE,
        BOMBSOLOS,
        CRYSTAL_BOMB,
        MAP_SORTER,
        MORE_TIME,
        PAINTER_BUCKET,
        PAINTER_SQUARE,
        PAINT_BALL_GUN,
        QUIP_GIVER
    }

    public abstract QuipType Type { get; }

    public bool isActivating { get; private set; }

    /// <summary>
    /// Fires the quip.
    /// </summary>
    public void Activate(CubeInteraction interaction)
    {
        StartCoroutine(ProcessActivation(interaction, 1f));
    }

    protected virtual IEnumerator ProcessActivation(CubeInteraction interaction, float speed)
    {
        isActivating = true;
        yield return StartCoroutine(DoActivation(interaction, speed));
        isActivating = false;
    }

    protected abstract IEnumerator DoActivation(CubeInteraction interaction, float speed);
}
