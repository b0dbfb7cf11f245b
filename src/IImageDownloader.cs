using UnityEngine;

/// <summary>
/// Fetches a profile picture and hands it to the callback once it has it.
/// </summary>
public interface IImageDownloader
{
	void GetImage(System.Action<Texture2D> callback);
}
