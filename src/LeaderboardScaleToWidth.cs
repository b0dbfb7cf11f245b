/*
 * Widens the leaderboard layout at Start, but only if the screen width read in Awake is at least
 * screenWidthCutoff. It moves the off-screen point and the leaderboard to minus the width, shifts
 * other parts right by the extra width, and stretches the background and scaling objects.
 */
using UnityEngine;

public class LeaderboardScaleToWidth : MonoBehaviour
{
	public GameObject leaderboardOffscreenPoint;
	public GameObject leaderboardObject;
	public GameObject leaderboardBackground;
	public GameObject leaderboardScrollview;
	public GameObject leaderboardCloseButton;
	public GameObject leaderboardOpenButton;
	public GameObject[] leaderboardPositionOffsets;
	public GameObject[] leaderboardScaling;

	private float widthOffset;
	private float scrW;

	public float screenWidthCutoff = 400f;

	private void Awake()
	{
		scrW = Screen.width;
	}

	private void Start()
	{
		ScaleLeaderboard();
	}

	public void ScaleLeaderboard()
	{
		if(scrW < screenWidthCutoff) {
			return;
		}

		// Example: width 1024 with background scale x 800 gives widthOffset 224. The scroll view,
		// close button and offset objects move 112, and the open button moves 224.
		widthOffset = scrW - leaderboardBackground.transform.localScale.x;

		Vector3 newPos = leaderboardOffscreenPoint.transform.localPosition;
		newPos.x = -scrW;
		leaderboardOffscreenPoint.transform.localPosition = newPos;

		leaderboardObject.transform.localPosition = newPos;

		newPos = leaderboardScrollview.gameObject.transform.localPosition;
		newPos.x += widthOffset / 2f;
		leaderboardScrollview.gameObject.transform.localPosition = newPos;

		newPos = leaderboardCloseButton.transform.localPosition;
		newPos.x += widthOffset / 2f;
		leaderboardCloseButton.transform.localPosition = newPos;

		newPos = leaderboardOpenButton.transform.localPosition;
		newPos.x += widthOffset;
		leaderboardOpenButton.transform.localPosition = newPos;

		foreach(GameObject go in leaderboardPositionOffsets)
		{
			if(go == null)
				continue;

			newPos = go.transform.localPosition;
			newPos.x += widthOffset / 2f;
			go.transform.localPosition = newPos;
		}

		Vector3 newScale = leaderboardBackground.transform.localScale;

		// The background only ever grows to the screen width; it never shrinks.
		if(newScale.x < scrW) newScale.x = scrW;
		leaderboardBackground.transform.localScale = newScale;

		foreach(GameObject go in leaderboardScaling)
		{
			if(go == null)
				continue;

			newScale = go.transform.localScale;

			// This works out to scale x = screen width minus local x, so an object at x 100 on a
			// 1024 screen gets scale 924.
			newScale.x += scrW - newScale.x - go.transform.localPosition.x;

			go.transform.localScale = newScale;
		}
	}
}
