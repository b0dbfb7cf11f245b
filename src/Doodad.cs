using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A decoration (a head, a knob) that sits on a cube: it is parented under its cube, so it moves
/// with it, and it grows in when attached and shrinks away when detached. Copies made for toys are
/// never attached and stay inert.
/// </summary>
public class Doodad : MonoBehaviour
{
    public DoodadType type;

    /// <summary>
    /// Whether the doodad may stay on its cube while the cube is picked up and moved.
    /// </summary>
    public bool isScaleable;

    /// <summary>
    /// Seconds to grow in and to shrink away; 0 is at once.
    /// </summary>
    public float timeToScale = 0.3f;

    public int uniqueId { get; set; }

    public event Action<Cube> AttachedToCube;
    public event Action<Cube> DettachedFromCube;

    /// <summary>
    /// The group of the doodad's cube changed; null when the cube is in none.
    /// </summary>
    public event Action<CubeGroup> OnGroupChanged;

    [NonSerialized]
    Cube cube;

    public Cube GetCube()
    {
        return cube;
    }

    public bool IsOnCube(Cube c)
    {
        return cube != null && cube == c;
    }

    public bool IsOnCubeInGroup(IEnumerable<Cube> group)
    {
        return cube != null && group.Contains(cube);
    }

    /// <summary>
    /// Sits on the cube at the doodad's own local pose and grows in.
    /// </summary>
    public void AttachToCube(Cube target)
    {
        cube = target;
        Vector3 position = transform.localPosition;
        Quaternion rotation = transform.localRotation;
        Vector3 scale = transform.localScale;
        transform.parent = target.transform;
        transform.localPosition = position;
        transform.localRotation = rotation;
        transform.localScale = scale;

        // Removed first, so a selector that also subscribes the doodad does not double it.
        target.GroupChangedEvent -= HandleCubeChangedGroup;
        target.GroupChangedEvent += HandleCubeChangedGroup;
        StartCoroutine(HandOverGroup());

        if (timeToScale > 0) {
            StartCoroutine(ScaleIn(scale));
        }
        if (AttachedToCube != null) {
            AttachedToCube(target);
        }
    }

    public void HandleCubeChangedGroup(CubeGroup group)
    {
        if (OnGroupChanged != null) {
            OnGroupChanged(group);
        }
    }

    /// <summary>
    /// Leaves the cube, shrinks away and is destroyed.
    /// </summary>
    public void DetachFromCubeAndDestroy()
    {
        Cube from = cube;
        if (from != null) {
            from.GroupChangedEvent -= HandleCubeChangedGroup;
            cube = null;
            if (DettachedFromCube != null) {
                DettachedFromCube(from);
            }
        }
        transform.parent = null;
        StopAllCoroutines();
        if (timeToScale > 0 && gameObject.activeInHierarchy) {
            StartCoroutine(ScaleOutAndDestroy());
        } else {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (cube != null) {
            cube.GroupChangedEvent -= HandleCubeChangedGroup;
        }
    }

    /// <summary>
    /// The cube may already be in its group. A frame later, once the doodad's components have
    /// started and subscribed, they hear that group as if they had seen it form.
    /// </summary>
    IEnumerator HandOverGroup()
    {
        yield return null;
        if (cube != null) {
            HandleCubeChangedGroup(cube.Group);
        }
    }

    /// <summary>
    /// Stops when something else sets the scale meanwhile (a doodad that grows with its group).
    /// </summary>
    IEnumerator ScaleIn(Vector3 scale)
    {
        transform.localScale = Vector3.zero;
        for (float t = 0; t < timeToScale; t += Time.deltaTime) {
            Vector3 step = scale * (t / timeToScale);
            transform.localScale = step;
            yield return null;
            if (transform.localScale != step) {
                yield break;
            }
        }
        transform.localScale = scale;
    }

    IEnumerator ScaleOutAndDestroy()
    {
        Vector3 scale = transform.localScale;
        for (float t = 0; t < timeToScale; t += Time.deltaTime) {
            transform.localScale = scale * (1 - t / timeToScale);
            yield return null;
        }
        Destroy(gameObject);
    }
}
