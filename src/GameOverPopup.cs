using UnityEngine;

/// <summary>
/// The popup at the end of a round; its content is shown by Show and hidden by Hide.
/// </summary>
public class GameOverPopup : MonoBehaviour
{
	public GameObject content;

	public void Show()
	{
		content.SetActive(true);
	}

	public void Hide()
	{
		content.SetActive(false);
	}
}
