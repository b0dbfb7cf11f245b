/*
 * On button click, calls the named JavaScript function in the hosting page with the parameter
 * string.
 */
using UnityEngine;

public class ExternalCallOnButtonPress : MonoBehaviour {

	public UIButton button;
	public string javascriptFunction = "InviteFriends";
	public string paramaters = string.Empty;
	
	void Awake() {	
		UIEventListener.Get(button.gameObject).onClick += HandleButtonOnClick;
	}

	void HandleButtonOnClick(GameObject obj){
		Application.ExternalCall(javascriptFunction, paramaters);
	}

}
