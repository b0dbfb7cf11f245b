/*
 * Base class for a game modifier that can be switched on and off. Subclasses override Enable and
 * Disable and keep _enabled in step. Reset disables an enabled boost and switches its linked
 * toggle button off. Awake caches the scene's Scoring for subclasses to use.
 */
using UnityEngine;

public class Boost : MonoBehaviour {
	
    public Boost[] conflictingBoosts;
    public BoostEnableButton boostEnableButton;
    
	protected bool _enabled;
    
    public Scoring scoring { get; private set; }
    
    void Awake(){
        scoring = FindObjectOfType(typeof(Scoring)) as Scoring;
    }
    
	public virtual void Enable(){}
	public virtual void Disable(){}
    
    public void Reset(){
        Debug.Log("Boost should Reset, and turn toggle off! " + this);
        if(_enabled){
            Disable();
        }
        // BoostEnableButton.OnPress sets this link, so a boost whose button was never pressed only
        // logs here.
        if(boostEnableButton == null){
           Debug.Log("boostEnableButton == null gameObject.GetComponent<BoostEnableButton> ()=" + gameObject.GetComponent<BoostEnableButton> ()); 
        } else {
            boostEnableButton.ToggleOff();
        }
    }
}
