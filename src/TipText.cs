/*
 * Fades a tip label from transparent to opaque after a short delay, once on Start and again on
 * each game over. isAnimating blocks overlapping fades and is cleared in OnEnable, so a fade cut
 * off by deactivation cannot block later ones.
 */
using UnityEngine;
using System.Collections;

public class TipText : MonoBehaviour
{
	public UILabel tipLabel;
	
	public float fadeInDelay = 0.1f;

	public float fadeInTime = 0.5f;
	
	private bool isAnimating;
	
	private void OnEnable()
	{
		TimeManager.OnGameOver += FadeIn;
		isAnimating = false;
	}
    
    private void Start()
    {
        FadeIn();
    }
	
	private void OnDisable()
	{
		TimeManager.OnGameOver -= FadeIn;
	}
	
	private void FadeIn()
	{
		if(!isAnimating)
		{
			StartCoroutine(FadeInCoroutine());
		}
	}
	
	private IEnumerator FadeInCoroutine()
	{
		isAnimating = true;
		
		tipLabel.alpha = 0;
				
		yield return new WaitForSeconds(fadeInDelay);
		
		float t = 0f;
		
		// A zero or negative fade time skips the loop and jumps straight to full alpha.
		if(fadeInTime > 0)
		{
			while(t <= fadeInTime)
			{
				t += Time.deltaTime;
		
				// The last step can go slightly past 1, which the assignment after the loop
				// corrects.
				tipLabel.alpha = (t / fadeInTime);
		
				yield return new WaitForEndOfFrame();
			}	
		}

		
		tipLabel.alpha = 1f;
		
		isAnimating = false;

		yield return null;
	}
}
