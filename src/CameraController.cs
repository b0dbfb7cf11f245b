using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the main camera for effects, such as pulling back while a bomb goes off.
/// </summary>
public class CameraController : MonoBehaviour
{
    public static CameraController activeInstance { get; private set; }

    private Vector3 restPosition;
    private Coroutine zoom;

    void Awake()
    {
        activeInstance = this;
        restPosition = transform.localPosition;
    }

    void OnDestroy()
    {
        if (activeInstance == this) {
            activeInstance = null;
        }
    }

    /// <summary>
    /// Moves the camera by delta and back again, over time seconds in all (real seconds if asked).
    /// </summary>
    public void ZoomDeltaPosAndBack(Vector3 delta, float time, bool realTime)
    {
        if (zoom != null) {
            StopCoroutine(zoom);
        }
        zoom = StartCoroutine(ZoomAndBack(delta, time, realTime));
    }

    IEnumerator ZoomAndBack(Vector3 delta, float time, bool realTime)
    {
        float t = 0;
        while (t < time) {
            float p = t / time;
            transform.localPosition = restPosition + delta * Mathf.Sin(p * Mathf.PI);
            yield return null;
            t += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        transform.localPosition = restPosition;
        zoom = null;
    }
}
