using System.Collections;
using UnityEngine;

/// <summary>
/// A hand that shows the player where to tap. The scene's own hand is shared through
/// activeInstance and is hidden, not destroyed, when it is done.
/// </summary>
public class TutorialHand : MonoBehaviour
{
    public static TutorialHand activeInstance { get; private set; }

    public Cube startCube;
    public ColRow startRowCol;

    /// <summary>
    /// The world position the hand taps, while it shows.
    /// </summary>
    public Vector3 target { get; private set; }

    public bool isShowing { get; private set; }
    public bool isDoubleTap { get; private set; }

    void Awake()
    {
        if (activeInstance == null) {
            activeInstance = this;
        }
        TutorialStep.OnComplete += HandleStepComplete;
    }

    void OnDestroy()
    {
        TutorialStep.OnComplete -= HandleStepComplete;
        if (activeInstance == this) {
            activeInstance = null;
        }
    }

    /// <summary>
    /// A step that completes takes its hand away, also the double tap shown as it ends.
    /// </summary>
    void HandleStepComplete(TutorialStep step)
    {
        Die(0.01f);
    }

    public void TapTarget(Vector3 worldPos)
    {
        StopAllCoroutines();
        transform.position = worldPos;
        target = worldPos;
        isDoubleTap = false;
        isShowing = true;
    }

    public void DoubleTapTarget(Vector3 pos, float delay)
    {
        StopAllCoroutines();
        StartCoroutine(ShowAfter(pos, delay));
    }

    IEnumerator ShowAfter(Vector3 pos, float delay)
    {
        yield return new WaitForSeconds(delay);
        TapTarget(pos);
        isDoubleTap = true;
    }

    /// <summary>
    /// Fades out over the time and hides; the hand can be shown again.
    /// </summary>
    public void Die(float fadeTime)
    {
        StopAllCoroutines();
        StartCoroutine(HideAfter(fadeTime));
    }

    IEnumerator HideAfter(float fadeTime)
    {
        yield return new WaitForSeconds(fadeTime);
        isShowing = false;
    }
}
