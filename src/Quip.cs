using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A power-up sitting on a cube. Tapping the cube fires it: it runs its activation, then leaves
/// its cube and is destroyed.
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

    public static event Action<Quip> quipActivated;

    public abstract QuipType Type { get; }

    /// <summary>
    /// The cube the quip sits on; kept after the quip leaves it.
    /// </summary>
    public Cube cubeAttachedTo;

    protected bool isActivating;

    public bool IsActivating { get { return isActivating; } }

    protected virtual void Start()
    {
    }

    void OnEnable()
    {
        TimeManager.OnRestartGame += Drop;
        TimeManager.OnGameQuit += Drop;
    }

    void OnDisable()
    {
        TimeManager.OnRestartGame -= Drop;
        TimeManager.OnGameQuit -= Drop;
    }

    /// <summary>
    /// A restart or quit takes the board away: the quip stops at once and goes.
    /// </summary>
    void Drop()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    protected virtual void OnDestroy()
    {
        if (isActivating) {
            ActivationInterrupted();
        }
    }

    /// <summary>
    /// Called when the quip is destroyed before its activation ends.
    /// </summary>
    protected virtual void ActivationInterrupted()
    {
    }

    public virtual void AssignCube(Cube cube)
    {
        cubeAttachedTo = cube;
        transform.parent = cube.transform;
        transform.localPosition = Vector3.zero;
    }

    public void Activate(CubeInteraction interaction)
    {
        StartCoroutine(ProcessActivation(interaction, 1f));
    }

    protected IEnumerator ProcessActivation(CubeInteraction interaction, float speedModifier)
    {
        isActivating = true;
        if (quipActivated != null) {
            quipActivated(this);
        }
        cubeAttachedTo.previouslyActivatedQuipType = Type;
        yield return StartCoroutine(DoActivation(interaction, speedModifier));
        isActivating = false;
        cubeAttachedTo.RemoveQuip(this);
    }

    protected abstract IEnumerator DoActivation(CubeInteraction interaction, float speedModifier);

    protected void PlaySound(AudioClip clip)
    {
        if (clip != null && audio != null) {
            audio.PlayOneShot(clip);
        }
    }
}
