/*
 * Destroys the chosen object when the linked button is clicked.
 */
using UnityEngine;

public class DestroyObjectOnButtonPress : MonoBehaviour {

	public UIButton button;
	public GameObject gameObjectToDestroy;
	
	void Awake() {	
		UIEventListener.Get(button.gameObject).onClick += HandleButtonOnClick;
	}

	void HandleButtonOnClick(GameObject obj){
		Destroy(gameObjectToDestroy);
	}
}
