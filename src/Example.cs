using UnityEngine;

public class Example : MonoBehaviour {
	
	/// <summary>
	/// Call once, from Start in the first scene, before any other analytics call.
	/// </summary>
	void Start () {
		//You should call this methond in the start() function in your first Scene.
		Umeng.Analytics.StartWithAppKeyAndChannelId ("app key", "App Store");
		Umeng.Analytics.SetLogEnabled (true);
	}
	
	void OnGUI() {
		//use GA SDK for Unity
		if (GUI.Button (new Rect (150, 100, 500, 100), "StartLevel")) {
			Umeng.GA.StartLevel ("your level name");
		}
		if (GUI.Button (new Rect (150, 300, 500, 100), "FinishLevel")) {
			Umeng.GA.FinishLevel ("your level name");
		}
		
	}
}
