/*
 * While enabled, handles GroupActivationHandler.OnAfterGroupFinalised. For each finalised group
 * whose colour equals _gambleColour, it adds bonus points to Scoring equal to the group's cube
 * count.
 */
using System;
using UnityEngine;

/// <summary>
/// Award bonus points whenever a group of the chosen colour is cleared
/// </summary>
public class BoostGambleOnColour : Boost {
	
	public Colour _gambleColour;
	
	public override void Enable(){
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;	
		_enabled = true;
	}
	
	public override void Disable(){
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		_enabled = false;
	}
	
	private void HandleScoringOnCubesCleared(CubesCleared cleared){
        var myScors = scoring;
        if(_enabled &&
		   cleared.colour == _gambleColour)
        {
        	// Example: a finalised group of 4 cubes in the chosen colour adds 4 bonus points.
        	myScors.AddBonusPoints(cleared.group.cubes.Count);
        }
	}
	
	public override string ToString()
	{
		return "BoostGambleOnColour is enabled: " + _enabled + " mycolourindex= " + _gambleColour.ToString();
	}
	
	
}
