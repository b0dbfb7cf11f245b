/*
 * Replays the attached AudioSource from its start each time TimeManager raises OnStartGame, and
 * unsubscribes when the object is destroyed.
 */
using UnityEngine;

public class AudioRestartsOnStartGame : MonoBehaviour {
	private AudioSource mySource;
	// Use this for initialization
	void Start () {
		TimeManager.OnStartGame += HandleScoringOnStartGame;
		mySource = this.gameObject.GetComponent<AudioSource>();
	}

	void OnDestroy() {
		TimeManager.OnStartGame -= HandleScoringOnStartGame;
	}
	
	void HandleScoringOnStartGame ()
	{
		mySource.Play();
	}
}
