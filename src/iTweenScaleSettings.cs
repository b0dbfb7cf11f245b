/*
 * Serializable settings for one iTween scale tween on a GameObject. Play works out the end scale,
 * optionally snaps to the start scale, stops any running scale tween on the target and starts a
 * new one with these timings. SnapToStart and SnapToEnd set the scale at once, with no tween.
 */
using System;
using UnityEngine;

/// <summary>
/// Wrapper for an iTween scale operation
/// </summary>
[Serializable]
public class iTweenScaleSettings {	

	public bool applySuppliedScaleFrom = true;
	public Vector3 scaleFrom;
	public Vector3 scaleTo;
    public bool scaleIsMultiplicative;
	public float delay;
    public float duration = 0.5f;
    public iTween.EaseType scaleEasing = iTween.EaseType.easeInCirc;
	public bool ignoreTimeScale;
	
    public iTweenScaleSettings(){}
	
    public float totalTime{
		get { return delay + duration; }	
	}
	
    public void Play(GameObject target){
        if(!applySuppliedScaleFrom){
            PlayScale(target, CalculateScale(target,scaleTo));
        } else {
			// The end scale is computed before the start scale is applied, because in
			// multiplicative mode both depend on the current scale. Example: with current 2,
			// scaleFrom 0.5 and scaleTo 1.5, the tween runs from 1 to 3. The reverse order would
			// end at 1.5.
			Vector3 finalPosition = CalculateScale(target,scaleTo);
			ApplyScale(target, CalculateScale(target,scaleFrom));
			PlayScale(target, finalPosition);
		}
    }
	
    private void PlayScale(GameObject target, Vector3 scale){
        iTween.Stop(target, "scale");
        iTween.ScaleTo(target, iTween.Hash("scale", scale, "time", duration, "ignoretimescale", ignoreTimeScale, "delay", delay, "easeType", scaleEasing));
    }
	
    public void SnapToStart(GameObject target){
        ApplyScale(target, CalculateScale(target,scaleFrom));
    }
	
    public void SnapToEnd(GameObject target){
        ApplyScale(target, CalculateScale(target,scaleTo));
    }
	
    private void ApplyScale(GameObject target, Vector3 finalScale){
        target.transform.localScale = finalScale;
    }
	
    private Vector3 CalculateScale(GameObject target, Vector3 scale){
        if(!scaleIsMultiplicative){
            return scale;
        }
        
        return new Vector3(target.transform.localScale.x * scale.x,
                           target.transform.localScale.y * scale.y,
                           target.transform.localScale.z * scale.z);
    }
}
