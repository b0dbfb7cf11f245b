/*
 * Scene-wide registry of enabled boosts, reached through activeInstance. It enforces conflicts and
 * a cap on how many boosts are on at once. Buttons call EnableBoost and DisableBoost. On game over
 * or quit, every enabled boost is Reset, which disables it and switches its button off, and the
 * list is then emptied.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostsManager : MonoBehaviour {
	
    public static BoostsManager activeInstance;
    
    public int maxEnabledBoosts = 2;
    
    protected List<Boost> _enabledBoosts;
    protected CubeContainer _cubeContainer;
    protected Scoring _scoring;
    
    void Awake(){
        activeInstance = this;
    }
    
	// Use this for initialization
	void Start () {
        _enabledBoosts = new List<Boost>();
        _cubeContainer = CubeContainer.activeInstance;
        _scoring = Scoring.activeInstance;
        
        TimeManager.OnGameOver += GameOverHandler;
        TimeManager.OnGameQuit += GameOverHandler;
	}
    
    void OnDestroy(){
        TimeManager.OnGameOver -= GameOverHandler;
        TimeManager.OnGameQuit -= GameOverHandler;
    }
    
    void GameOverHandler(){
        for(int i = _enabledBoosts.Count - 1 ; i >= 0; i--){
            _enabledBoosts[i].Reset();
        }
        _enabledBoosts.Clear();
    }
	
    // Bools are true if enableng/disabling a boost is a success 
	public bool EnableBoost(Boost bst){
        //check if current boosts conflict w/ this one
        if(bst.conflictingBoosts != null)
            foreach(Boost conflictingBoost in bst.conflictingBoosts){
                // The check runs one way only: it looks at bst's own conflict list and never at
                // the lists of boosts already enabled.
                int findIndex = _enabledBoosts.IndexOf(conflictingBoost);
                if(findIndex != -1){
                    //current boost conlicts w/ supplied
                    return false;
                }
            }
        // Example with maxEnabledBoosts 2. With one boost on, enabling that same boost again
        // returns true and does not call Enable a second time. With two on, every request returns
        // false, even one for a boost already on.
        if(_enabledBoosts.Count < maxEnabledBoosts){
            if(_enabledBoosts.IndexOf(bst) == -1){
                _enabledBoosts.Add(bst);
                bst.Enable();
            }
            return true;
        }
        else 
			return false;
	}
	
	public bool DisableBoost(Boost bst){
		// Always reports success. If the boost was not in the list, Remove does nothing.
		bst.Disable();
        _enabledBoosts.Remove(bst);
        return true;
	}
    
    public void ExplainToUserEnableBoostFail(Boost bst){
        Debug.Log("COULDNT ENABLE BOOST!! sorry");
    }   
}
