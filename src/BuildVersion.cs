using UnityEngine;

/// <summary>
/// The build's version stamp asset.
/// </summary>
public class BuildVersion : ScriptableObject
{
}
