using UnityEngine;

public class ToyBlock : MonoBehaviour {
	
	public GameObject block_1;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Any left mouse press hides the block, wherever the click lands.
		if(Input.GetMouseButtonDown(0))
		{
			block_1.SetActive(false);
		}
	}
}
