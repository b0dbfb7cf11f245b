/*
 * Pops up a score label, colour-tinted widgets and an optional backing sprite each time a group is
 * finalised. TriggerDisplay reads the last clear's score and cube count from Scoring and fills the
 * labels. It then starts a coroutine that enables the panel, scales everything up from near zero,
 * holds, scales back down and disables the panel again. The panel is disabled in Awake, so nothing
 * shows between pops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplierDisplay : MonoBehaviour
{
    public UILabel label;
    public UILabel scoreValue;
    public UILabel cubeValue;

    // set these so that they take the team colour...
    public UIWidget[] updateColours;

    public UISprite backing;    // this is a parent of the actual text, but means that it doesn't clip.

    private UIPanel myPanel;

    public AnimationCurve durationCurve;

    public AnimationCurve sizeCurve;
    public iTween.EaseType easeForScaleUp;
    public iTween.EaseType easeForScaleDown;
    private Vector3 defaultScale;
    private Vector3 defaultBackingScale;

    public float popTime = 0.5f;
    public float backingPopTime = 0.25f;

    public bool dontDisplayScoreZero = true;


    private Vector3 TINY_SIZE = Vector3.one * 0.0001f; // if we scale down too far, will cause problems in inflation calc.


    private void Awake()
    {
        defaultScale = transform.localScale;
        defaultBackingScale = backing != null ? backing.transform.localScale : transform.localScale;
        // Needs a UIPanel on the same object, since it is used without a null check.
        myPanel = GetComponent<UIPanel>();
        myPanel.enabled = false; // suppress all children

        GroupActivationHandler.OnAfterGroupFinalised += CubesCleared;
    }

    public void OnDestroy()
    {
        GroupActivationHandler.OnAfterGroupFinalised -= CubesCleared;
    }

    public void CubesCleared( CubesCleared cleared )
    {
        TriggerDisplay();
    }

    public void TriggerDisplay()
    {
        var g = Scoring.activeInstance.justClearedNumCubes;
        var s = Scoring.activeInstance.justGotScore;
        // Per-cube value, e.g. 120 points from 4 cubes gives 30; with no cubes it is 0.
        var factor = g != 0 ? s / g : 0;

        // Nothing is shown for a clear with no cubes or no recorded cube, or with no score when
        // dontDisplayScoreZero is set.
        if (g == 0 || Scoring.lastExplodedCube == null || (dontDisplayScoreZero && s == 0))
        {
            return; // make sure we can't display an error multiplier - because we've got no score this time.
        }

        var colour = Scoring.lastExplodedCube.colour;
        foreach (var w in updateColours)
        {
            w.color = Palette.GetColourForColour(colour);
        }

        if (scoreValue != null) { scoreValue.text = s.ToString(); }
        if (cubeValue != null) { cubeValue.text = factor.ToString(); }

        // Both curves are always read at 1.0, so only that point of each curve affects the
        // display.
        var duration = durationCurve.Evaluate(1.0f);
        var size = sizeCurve.Evaluate(1.0f);

        // A new clear restarts the sequence, so an earlier coroutine can't disable the panel while
        // the new pop is on screen.
        StopAllCoroutines();
        StartCoroutine(ScalingCoroutine(duration, size));
    }


    IEnumerator ScalingCoroutine(float duration, float sizeMul)
    {
        myPanel.enabled = true;
        ScaleIn(sizeMul);

        // popTime covers the scale-in and duration is the hold; e.g. popTime 0.5 and duration 1
        // scale in until 0.5 s, scale out from 1.5 s and hide the panel at 2.0 s.
        yield return new WaitForSeconds(duration+popTime);
        ScaleOut();

        yield return new WaitForSeconds(popTime);
        myPanel.enabled = false;
    }


    void ScaleIn(float sizeMul)
    {
        // Starting from TINY_SIZE each time makes every pop grow from near zero, even if a
        // previous scale-out hadn't finished.
        transform.localScale = TINY_SIZE;

        {
            var scaleSettings = new Hashtable();
            scaleSettings.Add("scale", defaultScale * sizeMul);
            scaleSettings.Add("time", popTime);
            scaleSettings.Add("delay", 0);
            scaleSettings.Add("easeType", easeForScaleUp);
            scaleSettings.Add("ignoretimescale", true);

            iTween.Stop(gameObject, "scale");
            iTween.ScaleTo(gameObject, scaleSettings);
        }

        if (backing != null)
        {
            backing.transform.localScale = TINY_SIZE;

            var scaleSettings = new Hashtable();
            scaleSettings.Add("scale", defaultBackingScale * sizeMul);
            scaleSettings.Add("time", backingPopTime);
            scaleSettings.Add("delay", 0);
            scaleSettings.Add("easeType", easeForScaleUp);
            scaleSettings.Add("ignoretimescale", true);

            iTween.Stop(backing.gameObject, "scale");
            iTween.ScaleTo(backing.gameObject, scaleSettings);
        }
    }

    
    void ScaleOut()
    {
        {
            var scaleSettings = new Hashtable();
            scaleSettings.Add("scale", TINY_SIZE);
            scaleSettings.Add("time", popTime);
            scaleSettings.Add("delay", 0);
            scaleSettings.Add("easeType", easeForScaleDown);
            scaleSettings.Add("ignoretimescale", true);

            iTween.Stop(gameObject, "scale");
            iTween.ScaleTo(gameObject, scaleSettings);
        }

        if (backing != null)
        {
            var scaleSettings = new Hashtable();
            scaleSettings.Add("scale", TINY_SIZE);
            scaleSettings.Add("time", backingPopTime);
            // The delay makes the backing finish shrinking together with the main object; e.g. 0.5
            // − 0.25 starts it at 0.25 s and both end at 0.5 s.
            scaleSettings.Add("delay", popTime - backingPopTime);
            scaleSettings.Add("easeType", easeForScaleDown);
            scaleSettings.Add("ignoretimescale", true);

            backing.MarkAsChanged();

            iTween.Stop(backing.gameObject, "scale");
            iTween.ScaleTo(backing.gameObject, scaleSettings);
        }


    }

}
