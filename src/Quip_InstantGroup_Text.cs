using UnityEngine;

public class Quip_InstantGroup_Text : MonoBehaviour 
{
	public ShopItem shopItem;
	public Gradient textColourGradient;
	public float duration;
	public bool ignoreTimeScale;

	//public so if you want to disable it by hand in the editor that's possible
	public TextMesh textMesh;
	
	bool isEnabled;
	float enabledTime;

	void Awake () 
	{
		// Try to retreive the text mesh
		if(textMesh == null)
		{
			// Maybe it's on this game object?
			textMesh = gameObject.GetComponent<TextMesh>();
			if(textMesh == null)
			{
				Debug.LogError ("This script must be attached to a text mesh!");
			}
		}
	}

	public void MessageTweenBegin()
	{
		isEnabled = true;
		// The start time comes from the same clock that Update reads, so the elapsed time stays
		// consistent.
		enabledTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

		if(shopItem != null)
		{
			UserProfileManager userManager = SingletonMonoBehaviour<UserProfileManager>.instance;
			// Shows one more than the used count; "N0" formats it with group separators and no
			// decimals.
			int numShopItemsUsed = userManager.itemBank.GetNumItemUsedInRound(shopItem) + 1;
			textMesh.text = numShopItemsUsed.ToString("N0");
		}
	}

	void Update () 
	{
		// Nothing is coloured until MessageTweenBegin has run.
		if(!isEnabled)
			return;

		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		// The ratio is not clamped and keeps rising above 1 once duration has passed.
		float ratio =  (time - enabledTime)/ duration;


		// Use the Gradient editor to manage movement of the colour over time :)
		textMesh.color = textColourGradient.Evaluate(ratio);
	}	
}
