/*
 * Serializable settings for one iTween move tween in world or local space. Play works out the
 * destination, optionally places the target at the start position, stops any running move tween on
 * it and starts one to the destination.
 */
using System;
using UnityEngine;

/// <summary>
/// Wrapper for an iTween translation operation
/// </summary>
[Serializable]
public class iTweenTranslateSettings {	
	
	public bool applyFrom = true;
	public Vector3 from;
	public Vector3 to;
    public bool isRelative;
    public bool isLocal;
    public float delay;
    public float duration = 0.5f;
    public iTween.EaseType easing = iTween.EaseType.easeInCirc;
	public bool ignoreTimeScale;
	
	public iTweenTranslateSettings(){
	}
	
	public void Play(GameObject target){
        if(!applyFrom){
            PlayTranslate(target, CalculateTranslate(target,to));
        } else {
			// The destination is computed before the target is moved, because in relative mode
			// both are offsets from the current position. Example: from local (0,0,0), with from
			// (-5,0,0) and to (5,0,0), the tween runs from -5 to 5; the reverse order would end at
			// 0.
			Vector3 finalPosition = CalculateTranslate(target,to);
			ApplyPosition(target, CalculateTranslate(target,from));
			PlayTranslate(target, finalPosition);
		}
	}
	
    private void PlayTranslate(GameObject target, Vector3 moveTo){
        iTween.Stop(target, "move");
        iTween.MoveTo(target, iTween.Hash("position", moveTo, "time", duration, "isLocal", isLocal, "ignoretimescale", ignoreTimeScale, "delay", delay, "easeType", easing));
    }
	
    private void ApplyPosition(GameObject target, Vector3 position){
        if(isLocal){
            target.transform.localPosition = position;
        } else {
            target.transform.position = position;
        }
    }
	
    private Vector3 CalculateTranslate(GameObject target, Vector3 position){
        Vector3 finalPosition = position;
        // Without isRelative, the vector is used as given, in whichever space isLocal selects.
        if(isRelative){
            if(isLocal){
                finalPosition = target.transform.localPosition + position;
            } else {
                finalPosition = target.transform.position + position;
            }
        } 
        
        return finalPosition;
    }
}
