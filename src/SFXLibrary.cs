using UnityEngine;

/// <summary>
/// The menu sounds, played by clip name on this object's AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SFXLibrary : MonoBehaviour
{
	public AudioClip[] clips;

	private static SFXLibrary reference;

	public static SFXLibrary GetReference()
	{
		if (reference == null) {
			reference = (SFXLibrary)FindObjectOfType(typeof(SFXLibrary));
		}
		return reference;
	}

	public void Play(string clipName)
	{
		foreach (AudioClip clip in clips) {
			if (clip.name == clipName) {
				GetComponent<AudioSource>().PlayOneShot(clip);
				return;
			}
		}
	}
}
