/*
 * Spawns a burst of short-lived sparkle sprites under this UI panel each time a group of cubes is
 * finalised. The count comes from numSparklesCurve, evaluated at a value picked by numSparklesBy
 * and capped by the number of preset positions. Each sparkle is a copy of sparkleTemplate that
 * scales in and out, rotates after a random delay, and is destroyed once its rotation ends.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof (UIPanel))]
public class CreateSparkles : MonoBehaviour
{
    public enum NumSparklerByValue
    {
        MULTIPLIER_INCREASED_BY,
        MULTIPLIER_TOTAL,
        SCORE_INCREASED_BY,
        SCORE_TOTAL,
        GROUP_SIZE
    }

    public UISprite sparkleTemplate;

    public Transform[] potentialSparklePositions;
    public AnimationCurve numSparklesCurve;


    public float minScale = 1f;
    public float maxScale = 1f;

    public float maxDelay = 3f;

    public float minSparkleTime = 3f;
    public float maxSparkleTime = 3f;

    public NumSparklerByValue numSparklesBy = NumSparklerByValue.GROUP_SIZE;

    /// <summary>
    /// Subscribes only when a curve is set, and OnDestroy checks the same condition so the
    /// unsubscribe matches.
    /// </summary>
    public void Awake()
    {
        if (numSparklesCurve == null)
        {
            Debug.LogWarning("CreateSparklers gameobject has no 'num sparkles' value - so there won't be any sparkles this game.");
        }
        else
        {
            GroupActivationHandler.OnAfterGroupFinalised += CubesCleared;
        }
    }

    public void OnDestroy()
    {
        if (numSparklesCurve != null)
        {
            GroupActivationHandler.OnAfterGroupFinalised -= CubesCleared;
        }
    }

    public void CubesCleared(CubesCleared cleared)
    {
        // MULTIPLIER_INCREASED_BY and MULTIPLIER_TOTAL have no case, so they leave value at 0 and
        // ShowMultiplier makes no sparkles.
        var value = 0;
        switch (numSparklesBy)
        {
            case NumSparklerByValue.GROUP_SIZE:
                value = Mathf.RoundToInt(numSparklesCurve.Evaluate(cleared.group.cubes.Count));
                break;

            case NumSparklerByValue.SCORE_INCREASED_BY:
                value = Mathf.RoundToInt(numSparklesCurve.Evaluate(cleared.groupValue));
                break;

            case NumSparklerByValue.SCORE_TOTAL:
                value = Mathf.RoundToInt(numSparklesCurve.Evaluate(cleared.totalScoreThisRound));
                break;
        }

        ShowMultiplier(value, cleared.colour);
    }

    public void ShowMultiplier(int numSparkles, Colour colour)
    {
        // Example: 7 requested with 5 positions gives 5, while zero or a negative count gives
        // none.
        var num = Mathf.Min(numSparkles, potentialSparklePositions.Length);
        if (num > 0)
        {
            var sparklePositions = new Transform[num];
            // Takes the first num positions in array order; the shuffle only changes the order in
            // which they are used.
            System.Array.Copy(potentialSparklePositions, sparklePositions, num);
            sparklePositions.Shuffle<Transform>();

            foreach (var sparklePos in sparklePositions)
            {
                UISprite sparkles = Instantiate(sparkleTemplate) as UISprite;
                sparkles.transform.parent = transform;
                sparkles.transform.localPosition = sparklePos.localPosition;
                sparkles.transform.localScale = Vector3.zero;
                var tweenDelay = Random.value * maxDelay;
                var tweenTime = Random.Range(minSparkleTime, maxSparkleTime);
                TweenScale.Begin(sparkles.gameObject, tweenTime, Vector3.one * Random.Range(minScale, maxScale)).style = UITweener.Style.PingPong;
                TweenRotation.Begin(sparkles.gameObject, tweenTime * 2.0f, Quaternion.AngleAxis(270, new Vector3(0, 0, 1))).delay = tweenDelay;
                // Covers the rotation's random delay plus its doubled duration, e.g. tweenTime 3
                // and delay 1.2 destroy the sprite after 7.2 s.
                var destroyTime = tweenTime * 2.0f + tweenDelay;
                Destroy(sparkles.gameObject, destroyTime);
            }
        }
    }
}
