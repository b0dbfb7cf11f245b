using UnityEngine;

/// <summary>
/// A decoration that sits on a cube.
/// </summary>
public class Doodad : MonoBehaviour
{
    public float timeToScale = 0.3f;

    public Cube cube { get; private set; }

    public void AttachToCube(Cube target)
    {
        cube = target;
        transform.parent = target.transform;
        transform.localPosition = Vector3.zero;
    }

    public virtual void HandleCubeChangedGroup(CubeGroup group)
    {
    }

    public void DetachFromCubeAndDestroy()
    {
        cube = null;
        Destroy(gameObject);
    }
}
