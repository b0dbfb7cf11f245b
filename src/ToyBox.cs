/*
 * Shows and persists the toys made from cleared cube groups of one colour. AddToy saves each new
 * toy's group as a text line in a PlayerPrefs ring of 41 slots per colour, and on Start LoadAll
 * rebuilds every saved slot into a toy. Both loaded and live toys are placed four to a
 * ToyContainer, with containers activated as they receive toys. AddToy also keeps mission and
 * round counters, and what it does depends on whether GameManager has a mission colour set.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;

public class ToyBox : MonoBehaviour
{

	public Colour toyColour;
	public string madeToysLayer;
	public float defaultToyScale = 1f;
	public Vector3 toyScale;
	public Vector3 toyRotation;
	private int toyIndex;
	private int toyContainerIndex;
	private List<MadeToy> madeToys;
	public GameObject DefaultCube;
	const string CUBE_GROUP_KEY = "cubeGroup_";
	const string CUBE_GROUP_COUNT_KEY = "cubeGroupCount_";
	/// <summary>
	/// Cube strings are split on '[', ']', ',' and '-'; the fields at COL_INDEX, ROW_INDEX and
	/// COLOUR_INDEX are then read by position.
	/// </summary>
	const string CUBE_REGEX = "[\\[\\],-]";
	const int COL_INDEX = 1;
	const int ROW_INDEX = 2;
	const int COLOUR_INDEX = 3;
	const int MAX_CUBES = 40;

	public List<Cube> testList;
	public Transform grid;
	private ToyContainer[] toyContainers;

	public int missionToysCompleted;
	public int missionColourToysCompleted;
	public int standardColourToysCompleted;
	public int roundColourToysCompleted;

	public Action onToyAdded;

	private UIGrid uiGrid;

	/// <summary>
	/// Containers are hidden before LoadAll so only those that receive toys get activated;
	/// CleanUpGrid then runs after loading so inactive containers can take the positions of active
	/// ones.
	/// </summary>
	void Start ()
	{
		uiGrid = grid.GetComponent<UIGrid>();

		testList = new List<Cube> ();
		madeToys = new List<MadeToy>();

		toyContainers = GetComponentsInChildren<ToyContainer>();

		for(int i = 0; i < toyContainers.Length; i++)
		{	
			toyContainers[i].gameObject.SetActive(false);
		}

		LoadAll ();
		CleanUpGrid ();
		toyIndex = 0;
		TimeManager.OnStartGame += OnStartGame;
	}

	void OnDestroy ()
	{
		TimeManager.OnStartGame -= OnStartGame;
	}

	public void OnStartGame ()
	{
		roundColourToysCompleted = 0;
	}

	public void Show ()
	{
		this.gameObject.SetActive (true);
		uiGrid.Reposition ();
	}

	/// <summary>
	/// With no mission colour, only groups of this box's colour are saved and shown live. With a
	/// mission colour equal to this box's colour, missionToysCompleted counts every group and
	/// missionColourToysCompleted only matching ones. onToyAdded fires on every call.
	/// </summary>
	public void AddToy (CubesCleared cleared)
	{
		if (GameManager.activeInstance.missionColour == Colour.INVALID) {  // Chkeck whether story progression colour dialog is over
			if (cleared.colour == toyColour) { // if progressed from story dialog to standard gameplay mode then create toy...							

                Save(cleared.group);
				standardColourToysCompleted++;
				CreateToyLive (cleared);
				roundColourToysCompleted++;	// Number of toys made this round for animation
			}
		} else if (GameManager.activeInstance.missionColour == toyColour) { // Story mode missions
			missionToysCompleted++;

			if (cleared.colour == toyColour) {
				missionColourToysCompleted++;
			}															
		}	
					
		if (onToyAdded != null) {
			onToyAdded(); // animate row completion
		}
	}

	/// <summary>
	/// A container takes toys until its grid holds 4 children, then the index moves on; with 3
	/// containers at most 12 toys are placed.
	/// </summary>
	void AddToyToGrid(Transform toy)
	{
		Debug.Log ("Add toy to grid");
		if(toyContainerIndex < toyContainers.Length)
		{
			ToyContainer container = toyContainers[toyContainerIndex];
			if (!container.gameObject.activeInHierarchy) {
				container.gameObject.SetActive(true);
			}							
			toy.parent = container.grid.transform;
			container.grid.repositionNow = true;
			
			if(container.grid.transform.childCount == 4)
			{
				toyContainerIndex ++;
			}
		}
	}

	/// <summary>
	/// Each inactive container moves to the position of the last active container before it, or to
	/// the world origin if none precedes it.
	/// </summary>
	void CleanUpGrid()
	{
		Vector3 pos = Vector3.zero;
		for(int i = 0; i < toyContainers.Length; i++)
		{
			if(toyContainers[i].gameObject.activeInHierarchy)
			{
				pos =  toyContainers[i].transform.position;
			}
			else
			{
				toyContainers[i].transform.position = pos;
			}
		}
	}



	// Used to add to TOYBOX MANAGER's ToyBox containers
	public void CreateToy (CubesCleared cleared)
	{
		// Loaded toys use the configured toyScale and no rotation; the grid is not repositioned
		// here.
		if (toyContainerIndex < toyContainers.Length) {
			MadeToy newToy = MadeToy.CreateToyFromGroup (cleared);	//create toy from clear
			newToy.SetValue (cleared.groupValue);

			GameObjectUtils.SetLayerRecursively (newToy.gameObject, LayerMask.NameToLayer (madeToysLayer));

			// here is where we add the toy to the appropriate ToyContainer
			AddToyToGrid (newToy.transform);

			newToy.transform.localScale = toyScale;
			newToy.transform.localEulerAngles = Vector3.zero;
			newToy.transform.localPosition = Vector3.zero;
			newToy.canDestroy = false;
			madeToys.Add (newToy);					
		}
	}

	public void CreateToyLive (CubesCleared cleared)
	{
		// Live toys use a fixed scale of 4.5 and a 270 degree X rotation, set after parenting so
		// they are relative to the container grid, then the layout is refreshed.
		if (toyContainerIndex < toyContainers.Length) {
			MadeToy newToy = MadeToy.CreateToyFromGroup (cleared);
			newToy.SetValue (cleared.groupValue);

			GameObjectUtils.SetLayerRecursively (newToy.gameObject, LayerMask.NameToLayer (madeToysLayer));
			// here is where we add the toy to the appropriate ToyContainer
			AddToyToGrid (newToy.transform);

			newToy.transform.localPosition = Vector3.zero;
			newToy.transform.localScale = new Vector3 (4.5f, 4.5f, 4.5f);
			newToy.transform.localEulerAngles = new Vector3 (270, 0, 0);

			madeToys.Add (newToy);
			newToy.canDestroy = false;
			uiGrid.Reposition();
			CleanUpGrid();
		}
	}
	

	

	void LoadAll ()
	{
		// This counter is the next slot to write. Once the last slot is written every slot holds
		// a toy, whatever the counter says.
		int totalGroups = PlayerPrefs.GetInt(CUBE_GROUP_COUNT_KEY + toyColour.ToString());
		// Example: after 41 saves the counter wraps to 0, but slot 40 exists, so all 41 slots are
		// loaded.
		if (PlayerPrefs.HasKey(CUBE_GROUP_KEY + toyColour.ToString() + MAX_CUBES)) totalGroups = MAX_CUBES + 1;
		
		for (int i = 0;i < totalGroups;i ++) {
			Load (i);
		}
		DeleteLeftovers ();
	}
	
	/// <summary>
	/// Destroys every active Cube under this object, including cube instances Load created and
	/// parented here but did not add to a group.
	/// </summary>
	void DeleteLeftovers ()
	{
		Cube[] cubes = GetComponentsInChildren<Cube>();
		for(int i = 0; i < cubes.Length; i++)
		{
			Destroy(cubes[i].gameObject);
		}
	}
	
	void Save (CubeGroup cubeGroup) 
	{
		string saveString = string.Empty;
		for (int i = 0; i < cubeGroup.cubes.Count; i ++) {
			
			// Each cube is followed by ';', so splitting on ';' leaves an empty last entry.
			saveString += cubeGroup.cubes [i].ToString () + ";";
			if(cubeGroup.cubes[i].doodad != null)
			{
				Debug.Log("Doodad: " + cubeGroup.cubes[i].doodad.type);
			}
		}
		
		int groupIndex = PlayerPrefs.GetInt(CUBE_GROUP_COUNT_KEY + toyColour.ToString());
		
		PlayerPrefs.SetString (CUBE_GROUP_KEY+ toyColour .ToString()+ groupIndex, saveString);
		groupIndex ++;
		
		// Slots 0 to 40 are used; after writing slot 40 the counter wraps to 0 and overwrites the
		// oldest toy.
		if (groupIndex > MAX_CUBES) {
			groupIndex = 0;
		}    
		
		
		PlayerPrefs.SetInt (CUBE_GROUP_COUNT_KEY + toyColour.ToString(), groupIndex);
	}
	
	void Load (int index )
	{
		string saveString = PlayerPrefs.GetString(CUBE_GROUP_KEY + toyColour.ToString() + index);
		List<Cube> cubes = new List<Cube>();
		if (saveString != null && saveString.Length > 0) {
			string[] cubeStrings = saveString.Split (';');
			for (int i = 0; i < cubeStrings.Length; i++) {

				// A cube is instantiated before its entry is checked, so an entry without fields,
				// such as the trailing empty one, leaves an unused cube under this object.
				Cube cube = ((GameObject)Instantiate (DefaultCube)).GetComponent<Cube> ();
				string[] values = Regex.Split (cubeStrings [i], CUBE_REGEX);
				cube.transform.parent = transform;
				cube.transform.localScale = Vector3.one;
				cube.transform.eulerAngles = Vector3.zero;
				if (values.Length > 1) {
					cube.SetColour (GetToyColour(values [COLOUR_INDEX]));
					cube.row = int.Parse (values [ROW_INDEX]);
					cube.column = int.Parse (values [COL_INDEX]);
					cube.transform.localEulerAngles = toyRotation;
					// Position comes from the grid cell at 10 units each: column 2, row 3 gives
					// (20, 30, 0).
					cube.transform.localPosition = new Vector3 (cube.column * 10, cube.row * 10, 0f);
					testList.Add (cube);
					cubes.Add (cube);	
				}
			}
		}
		// A toy is requested even when the slot was empty or yielded no cubes.
		CubeGroup cubeGroup = new CubeGroup(cubes);
		cubeGroup.manualGroup = true;
		CubesCleared cleared = new CubesCleared();
		cleared.group = cubeGroup;
		cleared.colour = toyColour;
		cleared.clearedByPlayerInput = false;
		cleared.clearedBy = CubesCleared.ClearingCause.QUIP;
		CreateToy(cleared);
	}

	private Colour GetToyColour(string colour)
	{
		Colour[] allColours = (Colour[])System.Enum.GetValues( typeof( Colour ) );
		
		foreach(Colour thisEnum in allColours)
		{
			// Matches the enum name exactly, case included; an unknown name gives INVALID.
			if(thisEnum.ToString().Equals(colour))
			{
				return thisEnum;
			}
		}
		
		return Colour.INVALID;
	}
}
