/*
 * Shows a text label over a cube group when a whole colour is about to be cleared, then animates
 * it away with optional scale, move and fade tweens. The text comes first from a queue of forced
 * messages, otherwise from a shuffle bag built from labelOptions in Awake. Unlike the growth
 * feedback, this object is reused: TransitionComplete moves it off-screen instead of destroying
 * it, and its tweens ignore the time scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VoxelCollections;

public class ToyCompleteFeedback : MonoBehaviour {

    public TextMesh feedbackLabel;

    public bool doScale;
    public bool doTranslate;
    public bool doFade;

    public string[] labelOptions;
    protected ShuffleBagCollection<string> shuffledLabels;

    protected bool inTutorial = false;

    public float timeToTransition = 1.0f;


    public Vector3 targetScale = Vector3.zero;

    public Vector3 translateDelta = new Vector3(0f, 0f, 1f);

    public float defaultAlpha = 1.0f;

    public iTween.EaseType scaleEaseType = iTween.Defaults.easeType;
    public iTween.EaseType translateEaseType = iTween.Defaults.easeType;
    public iTween.EaseType fadeEaseType = iTween.Defaults.easeType;

    public bool useGroupsPosition = true;
    public Vector3 offset = Vector3.zero;

    protected bool isPlaying = false;


    protected Vector3 originalPosition;

    /// <summary>
    /// Entries queued here take priority over the shuffled labels, one per whole-colour clear, in
    /// queue order.
    /// </summary>
    public Queue<string> forceNextClearToDisplay = new Queue<string>();

    void Awake()
    {
        ShuffleLabels();

        // Recorded before Hide moves the object, so it holds the scene position; it is used when
        // useGroupsPosition is false.
        originalPosition = transform.position;
        Hide();
    }

    void OnEnable()
    {
        GroupActivationHandler.OnGroupWillBeFinalised += HandleAboutToClearCubes;
    }

    void OnDisable()
    {
        GroupActivationHandler.OnGroupWillBeFinalised -= HandleAboutToClearCubes;
    }

    private void ShuffleLabels()
    {
        shuffledLabels = new ShuffleBagCollection<string>();

        foreach (var l in labelOptions)
        {
            shuffledLabels.Add(l);
        }
    }

    private void HandleAboutToClearCubes(CubesCleared cleared)
    {
        if (cleared.colourIsWhole)
        {
            // inTutorial is only ever set to true here and is not cleared again.
            if (GameManager.activeInstance.tutorialSystem != null && GameManager.activeInstance.tutorialSystem.IsTutorialEnabled())
            {
                inTutorial = true;
            }
            
            PlayOnGroup(cleared.group);
        }
    }

    public void PlayOnGroup(CubeGroup group)
    {
        Vector3 pos;
        if (useGroupsPosition)
        {
            // Falls back to the first cube's position unless some cube has a Doodad child, whose
            // position then wins.
            pos = group.First().transform.position;

            Doodad doodad;
            foreach (Cube c in group)
            {
                doodad = c.GetComponentInChildren<Doodad>();
                if (doodad != null)
                {
                    pos = doodad.transform.position;
                    break;
                }
            }
        }
        else
        {
            pos = originalPosition;
        }

        if (forceNextClearToDisplay.Count > 0) {
            feedbackLabel.text = forceNextClearToDisplay.Dequeue();
        } else {
            feedbackLabel.text = shuffledLabels.Next();
        }

        ShowFeedback( pos );
    }

    public void ShowFeedback(Vector3 pos)
    {
        // Stopping the running tweens and the pending completion lets a new clear restart the
        // label without the old timer hiding it early.
        if (isPlaying)
        {
            iTween.Stop(gameObject);
            CancelInvoke("TransitionComplete");
        }

        isPlaying = true;

        transform.position = new Vector3(pos.x, pos.y, pos.z) + offset;
        transform.localScale = Vector3.one;
        
        if (doScale)
        {
            Hashtable scaleSettings = new Hashtable();
            scaleSettings.Add("scale", targetScale);
            scaleSettings.Add("time", timeToTransition);
            scaleSettings.Add("easeType", scaleEaseType);
            scaleSettings.Add("ignoretimescale", true);
            iTween.ScaleTo(gameObject, scaleSettings);
        }

        if (doTranslate)
        {
            Hashtable translateSettings = new Hashtable();
            translateSettings.Add("position", transform.position + translateDelta);
            // Slightly longer than timeToTransition, so the move is still under way when
            // TransitionComplete hides the label.
            translateSettings.Add("time", timeToTransition * 1.001f);
            translateSettings.Add("easeType", translateEaseType);
            translateSettings.Add("ignoretimescale", true);
            iTween.MoveTo(gameObject, translateSettings);
        }

        if (doFade)
        {
            Hashtable fadeSettings = new Hashtable();
            fadeSettings.Add("alpha", 0f);
            fadeSettings.Add("time", timeToTransition);
            fadeSettings.Add("easeType", fadeEaseType);
            fadeSettings.Add("ignoretimescale", true);

            Color n = feedbackLabel.renderer.material.color;
            // The label's alpha is reset to defaultAlpha before each fade, since the previous run
            // left it at 0.
            n.a = defaultAlpha;
            feedbackLabel.renderer.material.color = n;
            iTween.FadeTo(feedbackLabel.gameObject, fadeSettings);
        }

        Invoke("TransitionComplete", timeToTransition);
    }

    public void TransitionComplete()
    {
        isPlaying = false;

        // The object is kept for reuse, so it is hidden rather than destroyed.
        Hide();
    }

    void Hide()
    {
        // Moving it far away instead of deactivating it keeps the object enabled, so OnDisable
        // doesn't run and the clear handler stays subscribed.
        transform.position = new Vector3( 999f, 999f, 999f );
    }
}
