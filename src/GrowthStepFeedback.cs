/*
 * Shows a floating label with a cube group's size that can shrink, drift and fade over
 * timeToTransition seconds, then destroys itself. PlayOnGroup records the group's cubes, picks
 * where to appear and passes position, colour and size to ShowFeedback. ShowFeedback starts the
 * chosen tweens and schedules TransitionComplete, which raises Finished and destroys the object.
 * IsPlayingFor lets an owner match a running instance to a group.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class GrowthStepFeedback : MonoBehaviour {

    public TextMesh sizeLabel;
    public bool doScale;
    public bool doTranslate;
    public bool doFade;

    public float timeToTransition = 1.0f;

    public iTween.EaseType scaleEaseType = iTween.Defaults.easeType;
    public iTween.EaseType translateEaseType = iTween.Defaults.easeType;
    public iTween.EaseType fadeEaseType = iTween.Defaults.easeType;

    public bool placeOnDoodadPosition = true;
    public Vector3 offset = Vector3.zero;

    public Vector3 translateDelta = new Vector3(0f, 0f, 1f);

    private bool isPlaying;
    /// <summary>
    /// Holds the cubes from the last PlayOnGroup call and stays empty until then.
    /// </summary>
    private CubeHashSet playingOnCubesHash = new CubeHashSet();
    
    public event System.Action<GrowthStepFeedback> Finished;

    public void PlayOnGroup(CubeGroup group)
    {
        playingOnCubesHash = new CubeHashSet( group );
        // The first cube's position is the fallback if no cube in the group has a Doodad child.
        Vector3 pos = group.First().transform.position;
        if (placeOnDoodadPosition)
        {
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
            pos = group.GetRandomCube().transform.position;
        }
        Colour col = group.colour;
        int size = group.Count();
        ShowFeedback(pos, col, size);
    }

    public bool IsPlayingFor( System.Collections.Generic.IEnumerable<Cube> testAgainst )
    {
        return playingOnCubesHash.Contains( testAgainst );
    }

    public void ShowFeedback(Vector3 pos, Colour colour, int size)
    {
        if (isPlaying)
        {
            iTween.Stop(gameObject);
            CancelInvoke("TransitionComplete");
        }

        isPlaying = true;

        transform.position = new Vector3(pos.x, pos.y, pos.z) + offset;
        transform.localScale = Vector3.one;
        
        if (sizeLabel != null)
        {
            sizeLabel.text = size.ToString();
        }

        if (doScale)
        {
            Hashtable scaleSettings = new Hashtable();
            scaleSettings.Add("scale", Vector3.zero);
            // With timeToTransition 1, the shrink runs from 0.5 s to 0.95 s and finishes before
            // completion at 1 s.
            scaleSettings.Add("time", timeToTransition * 0.45f);
            scaleSettings.Add("delay", timeToTransition * 0.5f);
            scaleSettings.Add("easeType", scaleEaseType);
            scaleSettings.Add("ignoretimescale", false);
            iTween.ScaleTo(gameObject, scaleSettings);
        }

        if (doTranslate)
        {
            Hashtable translateSettings = new Hashtable();
            translateSettings.Add("position", transform.position + translateDelta);
            // Slightly longer than timeToTransition, so the move is still running when the object
            // completes.
            translateSettings.Add("time", timeToTransition * 1.02f);
            translateSettings.Add("easeType", translateEaseType);
            translateSettings.Add("ignoretimescale", false);
            iTween.MoveTo(gameObject, translateSettings);
        }

        if (doFade)
        {
            Hashtable fadeSettings = new Hashtable();
            fadeSettings.Add("alpha", 0f);
            fadeSettings.Add("time", timeToTransition);
            fadeSettings.Add("easeType", fadeEaseType);
            fadeSettings.Add("ignoretimescale", false);

            // This branch reads sizeLabel without the null check used above, so doFade expects a
            // label to be assigned. Alpha is reset to 1 before fading to 0.
            Color n = sizeLabel.renderer.material.color;
            n.a = 1;
            sizeLabel.renderer.material.color = n;
            iTween.FadeTo(sizeLabel.gameObject, fadeSettings);
        }

        Invoke("TransitionComplete", timeToTransition);
    }

    public void TransitionComplete()
    {
        isPlaying = false;

        // Finished is called with no null check, so a handler must be attached before completion;
        // the manager attaches one when it creates the instance.
        Finished( this );
        
        Destroy( gameObject );
    }
}
