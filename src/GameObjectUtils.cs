using UnityEngine;

public static class GameObjectUtils
{
	/// <summary>
	/// Sets the world y, leaving x and z.
	/// </summary>
	public static void sety(this GameObject go, float y)
	{
		Vector3 pos = go.transform.position;
		pos.y = y;
		go.transform.position = pos;
	}

	/// <summary>
	/// Sets the local z, leaving x and y.
	/// </summary>
	public static void setlz(this GameObject go, float z)
	{
		Vector3 pos = go.transform.localPosition;
		pos.z = z;
		go.transform.localPosition = pos;
	}

	/// <summary>
	/// Sets the local rotation about y, leaving x and z.
	/// </summary>
	public static void setlry(this GameObject go, float y)
	{
		Vector3 euler = go.transform.localEulerAngles;
		euler.y = y;
		go.transform.localEulerAngles = euler;
	}

	/// <summary>
	/// The first T on the object or, failing that, on the nearest of its parents that has one.
	/// </summary>
	public static T GetComponentInParentHeirarchy<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			T found = t.GetComponent<T>();
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Puts the object and everything under it on the layer.
	/// </summary>
	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) {
			child.gameObject.SetLayerRecursively(layer);
		}
	}
}
