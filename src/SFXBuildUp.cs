using UnityEngine;

/// <summary>
/// A sound effect with a clip per size, so a run of sizes builds up; sizes past the last clip
/// play the last one.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SFXBuildUp : MonoBehaviour
{
	public AudioClip[] clipsForSize;

	public void PlayForSize(int size)
	{
		if (clipsForSize.Length == 0)
			return;
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clipsForSize.GetClamped(size - 1);
		source.Play();
	}
}
