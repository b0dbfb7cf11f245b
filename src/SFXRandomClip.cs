using UnityEngine;

/// <summary>
/// A sound effect that plays one of its clips, picked at random each time.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SFXRandomClip : MonoBehaviour
{
	public AudioClip[] clips;

	public void Play()
	{
		if (clips.Length == 0)
			return;
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clips[Random.Range(0, clips.Length)];
		source.Play();
	}

	/// <summary>
	/// Plays after delay seconds of game time.
	/// </summary>
	public void PlayWithDelay(float delay)
	{
		Invoke("Play", delay);
	}
}
