using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves its object from one local position to another in an arc, after a delay, then calls back
/// and removes itself.
/// </summary>
public class JumpTween : MonoBehaviour
{
    [Serializable]
    public class JumpTweenSettings
    {
        /// <summary>
        /// The arc's highest point, added to the straight path half way.
        /// </summary>
        public Vector3 jump = new Vector3(0, 10, 0);

        public JumpTweenSettings Clone()
        {
            return (JumpTweenSettings)MemberwiseClone();
        }
    }

    public Action callback;

    public void Init(Vector3 from, Vector3 to, JumpTweenSettings settings, float delay, float duration)
    {
        StartCoroutine(Jump(from, to, settings.jump, delay, duration));
    }

    IEnumerator Jump(Vector3 from, Vector3 to, Vector3 jump, float delay, float duration)
    {
        // Timed from the call, so the jump lands by delay + duration, not some frames later.
        float start = Time.time + delay;
        for (float p = 0; p < 1; p = (Time.time - start) / duration) {
            if (p > 0) {
                transform.localPosition = Vector3.Lerp(from, to, p) + jump * (4 * p * (1 - p));
            }
            yield return null;
        }
        transform.localPosition = to;
        if (callback != null) {
            callback();
        }
        Destroy(this);
    }
}
