using UnityEngine;

public static class GameObjectUtils
{
	/// <summary>
	/// Sets the local z, leaving x and y.
	/// </summary>
	public static void setlz(this GameObject go, float z)
	{
		Vector3 pos = go.transform.localPosition;
		pos.z = z;
		go.transform.localPosition = pos;
	}
}
