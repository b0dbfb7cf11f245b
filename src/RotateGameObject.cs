/*
 * Spins the object every frame by speed degrees per second about rotAroundVector, in the space
 * chosen once at Awake.
 */
using UnityEngine;

public class RotateGameObject : MonoBehaviour
{
	public float speed= -180.0f;
	public Vector3 rotAroundVector = Vector3.up;
	public bool isLocal = true;
	
	Space spaceType = Space.Self;
	
	void Awake()
	{
		spaceType = isLocal ? Space.Self: Space.World;
	}
	
	void Update()
	{
		transform.Rotate(rotAroundVector * Time.deltaTime * speed, spaceType);
	}
}
