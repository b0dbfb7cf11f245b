using System.Collections;
using UnityEngine;

/// <summary>
/// A small bomb put on a cube by a quip; it pops when it goes off.
/// </summary>
public class MiniCubeBomb : MonoBehaviour
{
    public float popScale = 2f;
    public float popTime = 0.2f;

    public Cube cube { get; private set; }

    public void AttachToCube(Cube target)
    {
        cube = target;
        transform.parent = target.transform;
        transform.localPosition = Vector3.zero;
    }

    public void Kaboom(float speedModifier)
    {
        StartCoroutine(Pop(popTime * speedModifier));
    }

    IEnumerator Pop(float time)
    {
        Vector3 from = transform.localScale;
        for (float t = 0; t < time; t += Time.deltaTime) {
            transform.localScale = Vector3.Lerp(from, from * popScale, t / time);
            yield return null;
        }
        Destroy(gameObject);
    }
}
