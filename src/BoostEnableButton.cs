/*
 * Links a UI toggle to a boost. On press, the button registers itself with the boost. It then asks
 * BoostsManager to enable or disable the boost, matching the toggle's new state. If the manager
 * refuses, the toggle is flipped back. ToggleOn and ToggleOff change only the toggle and never
 * call the manager.
 */
using UnityEngine;

public class BoostEnableButton : MonoBehaviour {
	
	public Boost boostToEnable;
    protected UIToggleButton _toggleButton;
    
    void Start () {
        _toggleButton = gameObject.GetComponent<UIToggleButton>();
        if(_toggleButton == null){
            Debug.LogError("Must place BoostEnableButton on a game object with a UIToggleButton script");
        }
    }
	
	void OnPress(bool isDown){
        if(isDown){
            // Stored so that Boost.Reset can later switch this toggle off.
            boostToEnable.boostEnableButton = this;
            //Upon press toggle switch is opposite of its current state
            if(_toggleButton.isOn){
                bool wasEnabled = BoostsManager.activeInstance.EnableBoost(boostToEnable);
                if(!wasEnabled){
                    _toggleButton.Toggle();
                    Debug.Log("Enabling a boost failed!");
                }
            } else {
                bool wasDisabled = BoostsManager.activeInstance.DisableBoost(boostToEnable);
                if(!wasDisabled){
                    _toggleButton.Toggle();
                }
            }
        } else {
        }
	}
	
    public void ToggleOn(){
        if(!_toggleButton.isOn){
            _toggleButton.Toggle();
        } 
    }
    
    public void ToggleOff(){
        if(_toggleButton.isOn){
            _toggleButton.Toggle();
        } 
    }
}
