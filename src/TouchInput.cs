/*
 * Turns touch, mouse or scripted input into drags of whole rows or columns of cubes in the
 * CubeContainer, plus clicks, double clicks, quip activations and a move counter, all reported
 * through static events. Each frame Update picks one input source and sends every pointer, keyed
 * by fingerId with the mouse as -1, along the same path. ProcessTouchMove calls MouseWentDown,
 * which raycasts into container space and creates or updates a CubeInteraction, then
 * MouseMovedCubeInteraction chooses an axis, may lock it, and offsets the cubes.
 * ProcessTouchFinished ends in MouseWentUp, which snaps the cubes to cells and decides between
 * click, quip and move. The axis lock, leftClickArea and lastMove are shared by all fingers, so an
 * axis locked by one drag applies to the others until the last interaction ends. Optional flick
 * momentum keeps sliding a released line in a coroutine, and optional ambiguity detection nudges
 * the release point toward the neighbouring shift that scores larger colour groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchInput : MonoBehaviour {
    /// <summary>
    /// Time.timeScale below this counts as paused; Update then ignores input but keeps current
    /// interactions.
    /// </summary>
    private const float PAUSE_TIMESCALE_THRESHOLD = 0.0001f;
    public const float ABOUT_TO_CLEAR_TIME = 0.5f;

    /// <summary>
    /// Static events, so subscribers hear whichever instance is running; every fire site checks for
    /// null first.
    /// </summary>
    public static event System.Action<CubeInteraction> OnTouchBegan;
	public static event System.Action<CubeInteraction> OnTouchMoved;
	public static event System.Action<CubeInteraction> OnTouchDragLockedDirection;
	public static event System.Action<CubeInteraction> OnTouchReleased;
	public static event System.Action<CubeInteraction> OnMovedCubes;
	public static event System.Action<CubeInteraction> OnClickCubeEvent;
    public static event System.Action<IEnumerable<Cube>> OnCubesPickedUp;
    public static event System.Action<IEnumerable<Cube>> OnCubesDropped;
    public static event System.Action<Cube> OnDoubleClickCube;
    public static event System.Action<Cube> OnAboutToBeginTouch;
    public static event System.Action<TouchInput> OnInputBecameBlocked;
    public static event System.Action<TouchInput> OnInputBecameUnblocked;
    public static event System.Action<int> OnMovesChanged;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the last instance to wake is the one exposed.
    /// </summary>
    public static TouchInput activeInstance;
    private CubeContainer _cubeContainer;
	public CubeInteraction lastReleasedInteraction;
	/// <summary>
	/// Extra local offset added to the drag only once an axis is locked, in
	/// GetInteractionMovementDistance.
	/// </summary>
	public Vector3 heldCubePosDelta = Vector3.zero;
	public LayerMask cubeLayerMask;
	/// <summary>
	/// Local-space distance from the press point that a drag must exceed before its axis locks for
	/// every finger.
	/// </summary>
	public float setMoveDirectionThreshold = 2f;
	/// <summary>
	/// Local-space distance from the press point beyond which a touch stops counting as a click.
	/// </summary>
	public float clickDistance = 1.0f;
	/// <summary>
	/// Double-click limits: each press must last less than the first value, the gap from the
	/// earlier release to the later press must be less than the second, and the two positions must
	/// lie closer than the third.
	/// </summary>
	public float maxDurationOfEachDbleClicks = 0.5f;
	public float maxDurationBetweenEachDbleClick = 0.5f;
	public float maxDistanceBetweenDbleClicks = 5f;
	/// <summary>
	/// Per-finger screen position and frame delta, with -1 for the mouse. The delta is previous
	/// minus current position, so it points against the motion: a finger moving from (100,50) to
	/// (110,50) stores (-10,0,0).
	/// </summary>
	private Dictionary<int, Vector3> touchPositions = new Dictionary<int, Vector3>();
	private Dictionary<int, Vector3> touchDelta = new Dictionary<int, Vector3>();
	/// <summary>
	/// Latest result of MouseWentDown per finger; null when the touch landed on no cube.
	/// </summary>
	private Dictionary<int, CubeInteraction> touchInteraction = new Dictionary<int, CubeInteraction>();
	/// <summary>
	/// Compared with a squared magnitude, so 0.25 stops momentum once the frame delta is 0.5 pixels
	/// or less. momentumLimit clamps each delta axis before a flick starts.
	/// </summary>
	public float momentumCutoff = 0.25f;
	public float momentumLimit = 500f;
	public bool cubeMoveEnabled = true;

	public enum MomentumFalloffType {
		Multiplicitive, Subtractive
	}

	/// <summary>
	/// Nesting counter for BlockInput and UnblockInput; any non-zero value, negative included,
	/// counts as blocked.
	/// </summary>
	private int blockInputStack;
	/// <summary>
	/// Shared across fingers: cleared when any touch begins, set once any interaction drifts past
	/// clickDistance, and read by MouseWentUp to choose between click and move.
	/// </summary>
	private bool leftClickArea;

	public bool flickMomentumEnabled;
	public MomentumFalloffType falloffType;
	public AnimationCurve momentumFalloff;
	public AnimationCurve groupSizeStickiness;
	public bool enableAmbiguousDetection; 

    /// <summary>
    /// Remembers a held button so the release can still be completed on frames without a button-up
    /// event.
    /// </summary>
    private bool mouseDownLastFrame;

    public ITouchInputOverride _overrideTouchInput;

    public ITouchInputOverride overrideTouchInput
    {
        get
        {
            return _overrideTouchInput;
        }
        set
        {
            _overrideTouchInput = value;
        }
    }

    /// <summary>
    /// Interactions in progress, at most one per fingerId, since PrivateMouseWentDown reuses an
    /// existing one for the same finger.
    /// </summary>
    private List<CubeInteraction> interactions = new List<CubeInteraction>();
    
	private void FireOnTouchReleased(CubeInteraction interaction) {
		if(OnTouchReleased != null) {
			OnTouchReleased(interaction);
		}
	}
    /// <summary>
    /// Set once any drag passes setMoveDirectionThreshold; cleared only when the interaction list
    /// empties, time runs out or play has not begun.
    /// </summary>
    private bool _chosenDirection;
	public bool chosenDirection {
		get {
            return _chosenDirection;
		}
		private set {
            _chosenDirection = value;
		}
	}

	/// <summary>
	/// The locked axis if one is chosen, otherwise the tentative axis of the first interaction, or
	/// UNLOCKED when nothing is held.
	/// </summary>
	public CubeInteraction.Direction movingDirection {
		get {
			if(chosenDirection) {
				return lockedDirection;
			}
			if(interactions.Count > 0) {
				return interactions[0].direction;
			} else {
				return CubeInteraction.Direction.UNLOCKED;
			}
		}
	}
    /// <summary>
    /// Axis shared by every interaction while chosenDirection is set; MouseMovedCubeInteraction
    /// forces later fingers onto it.
    /// </summary>
    private CubeInteraction.Direction _lockedDirection;
    public CubeInteraction.Direction lockedDirection
    {
        get
        {
            return _lockedDirection;
        }
        private set
        {
            _lockedDirection = value;
        }
    }
	/// <summary>
	/// Cell where the latest interaction started or ended, shared by all fingers; MouseWentUp
	/// counts a move when an interaction ends in a different cell.
	/// </summary>
	ColRow lastMove;
	int moveCount = 0;
    private HashSet<Cube> lastMoveCubes = new HashSet<Cube>();
    private HashSet<Cube> currentCubes = new HashSet<Cube>();

    public IEnumerable<CubeInteraction> ActiveInteractions
    {
        get { return interactions; }
    }
    public int NumActiveInteractions
    {
        get { return interactions.Count; }
    }

	/// <summary>
	/// Subscribes here and unsubscribes in OnDestroy so the static TimeManager event keeps no
	/// handler for a destroyed instance.
	/// </summary>
	void Awake() {
        activeInstance = this;

        TimeManager.OnTimeRunsOut += HandleTimeRunsOut;
	}

    void OnDestroy()
    {
        activeInstance = null;

        TimeManager.OnTimeRunsOut -= HandleTimeRunsOut;
    }



    /// <summary>
    /// Finds the container by object name; if there is none, an error is logged and _cubeContainer
    /// stays null.
    /// </summary>
    void Start()
    {
        // get a reference to the cube container in the scene
        GameObject cubeContainerObject = GameObject.Find("CubeContainer");
        if (cubeContainerObject != null)
        {
            _cubeContainer = cubeContainerObject.GetComponent<CubeContainer>();
        }
        else
        {
            Debug.LogError("You need to add a CubeContainer to the scene!");
        }
    }

    public bool InputNotBlocked () {
        return blockInputStack == 0;
    }
    
    public bool InputBlocked () {
        return blockInputStack != 0;
    }

	/// <summary>
	/// Ends the newest interaction first; ForceEndInteraction removes each one from the list, which
	/// is what lets the loop finish. Cubes return to rest with no click, move count or double-click
	/// check.
	/// </summary>
	public void CancelAllCubeInteractions() {
        while (interactions.Count > 0)
        {
            CubeInteraction interaction = interactions[interactions.Count - 1];
            ForceEndInteraction(interaction);
        }
        lastReleasedInteraction = null;
	}


    /// <summary>
    /// Cancels drags when the app goes to the background so no interaction is left waiting for a
    /// release.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            CancelAllCubeInteractions();
        }
    }


    /// <summary>
    /// Also clears the shared axis lock and the move count so the next round starts fresh.
    /// </summary>
    void HandleTimeRunsOut()
    {
        CancelAllCubeInteractions();
        lastReleasedInteraction = null;
        chosenDirection = false;
        lockedDirection = CubeInteraction.Direction.UNLOCKED;
        moveCount = 0;
    }


    void Update()
    {
        // Before play begins, every frame cancels interactions and resets the axis flag and move
        // count, so nothing carries into the round.
        if (!TimeManager.instance.playHasBegun)
        {
            CancelAllCubeInteractions();
            chosenDirection = false;
            moveCount = 0;
            return;
        }
        if (Time.timeScale < PAUSE_TIMESCALE_THRESHOLD)
        {
            return;
        }
        if (InputBlocked())
        {
            return;
        }
        // A scripted override replaces device input entirely; otherwise real touches and the mouse
        // both run, and HandleMouseInput yields to touches.
        if (overrideTouchInput != null)
        {
            HandleInputOverride();
        }
        else
        {
            if (Input.multiTouchEnabled)
            {
                HandleTouchInput();
            }
            if (Input.mousePresent)
            {
                HandleMouseInput();
            }
        }
    }

    private void HandleInputOverride()
    {
        // Touches the override reports as beginning within the next 0.5 trigger
        // OnAboutToBeginTouch with the cube under them, which may be null.
        foreach (TouchData d in TouchInputOverrideUtils.GetFutureTouches(overrideTouchInput, 0.5f, TouchPhase.Began))
        {
            if (OnAboutToBeginTouch != null && !InputBlocked())
            {
                OnAboutToBeginTouch(GetCubeUnderScreenPosition(d.position));
            }
        }
        foreach (TouchData d in overrideTouchInput.touches)
        {
            switch (d.phase)
            {
                // A new touch first lets ProcessTouchCatch stop a running flick, then starts its
                // interaction with justBegan true.
                case TouchPhase.Began:
                    ProcessTouchCatch(d.position, d.fingerId);
                    ProcessTouchMove(d.position, true, d.fingerId);
                    break;
                case TouchPhase.Moved:
                    ProcessTouchMove(d.position, false, d.fingerId);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    ProcessTouchFinished(d.position, d.fingerId);
                    break;
            }
        }
    }

	/// <summary>
	/// Touch positions are 2D; z is set to 0 so they use the same Vector3 tracking as the mouse.
	/// </summary>
	private void HandleTouchInput () {
        
        foreach (Touch t in Input.touches)
        {
			switch(t.phase) {
			case TouchPhase.Began:
				ProcessTouchCatch(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
                ProcessTouchMove(new Vector3(t.position.x, t.position.y, 0), true, t.fingerId);
				break;
			case TouchPhase.Moved:
				ProcessTouchMove(new Vector3(t.position.x, t.position.y, 0), false, t.fingerId);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:				
				ProcessTouchFinished(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
				break;
			}
		}
	}
    private void HandleMouseInput()
    {
        // Handle the edge cases of "special" touch input due to mouse input
        // We want mouse touch to be the lowest priority of them all
        CubeInteraction mouseInteraction = GetInteractionWithTouch(-1);
        if (Input.touchCount > 0)
        {
            // Real touch input exists, and we are currently performing a mouse interaction, need to cancel it!
            if (mouseInteraction != null)
            {
                ProcessTouchFinished(Input.mousePosition, -1);
                mouseDownLastFrame = false;
            }
            return;
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                ProcessTouchCatch(Input.mousePosition, -1);
            }
            // On the press frame GetMouseButton is also true, so the catch and the first move both
            // run; justBegan is true only if no other interaction is in progress.
            if (Input.GetMouseButton(0))
            {
                ProcessTouchMove(Input.mousePosition, interactions.Count == 0, -1);
                mouseDownLastFrame = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                ProcessTouchFinished(Input.mousePosition, -1);
                // Tidy up edge case where mouse up after playMode.FullyStopped state
                mouseDownLastFrame = false;
            }
        }
        // If we previously had a mouse down, but the state is not held, and we aren't at a full stop, we are not in a mouse down state anymore
        if (!Input.GetMouseButton(0) && mouseDownLastFrame)
        {
            ProcessTouchFinished(Input.mousePosition, -1);
            mouseDownLastFrame = false;
        }
        // A right click while the left button is held ends the drag as a normal release.
        if (Input.GetMouseButtonDown(1) && mouseDownLastFrame)
        {
            ProcessTouchFinished(Input.mousePosition, -1);
            mouseDownLastFrame = false;
        }
    }

    /// <summary>
    /// Only with flick momentum on: if the delta stored under this fingerId is still above
    /// momentumCutoff, the new touch catches the flick and every tracked position is released
    /// through MouseWentUp, ending those interactions where they are.
    /// </summary>
    private void ProcessTouchCatch(Vector3 pos, int fingerId)
    {
        if (!flickMomentumEnabled)
        {
            return;
        }
        // loop through each swipe
        if (!touchDelta.ContainsKey(fingerId))
        {
            return;
        }
        if (touchDelta[fingerId].sqrMagnitude < momentumCutoff)
        {
            return;
        }
        // set the cubes positions to their nearest row/column
        foreach (KeyValuePair<int, Vector3> position in touchPositions)
        {
            MouseWentUp(touchPositions[position.Key], position.Key);
        }
    }

    /// <summary>
    /// Updates this finger's position and delta, then drives MouseWentDown, which creates the
    /// interaction or moves the existing one.
    /// </summary>
    private void ProcessTouchMove(Vector3 pos, bool justBegan, int fingerId)
    {
		if(!touchPositions.ContainsKey(fingerId)) {
			//current delta for the swipe
			touchDelta.Add(fingerId, Vector3.zero);
			//current touch positions
			touchPositions.Add(fingerId, pos);
		}
		else if(justBegan){
			touchDelta[fingerId] = Vector3.zero;
			touchPositions[fingerId] = pos;
		}
		//new touch position - old touch position
		else {
			touchDelta[fingerId] = touchPositions[fingerId] - pos;
			touchPositions[fingerId] = pos;
		}
		if(!touchInteraction.ContainsKey(fingerId)) {
			touchInteraction.Add(fingerId, new CubeInteraction());
		}

		CubeInteraction newInteraction = MouseWentDown(pos, justBegan, fingerId);
		//set the interactions finger position
		if(newInteraction != null) {
			newInteraction.fingerInteractionPos = pos;
		}

		//create a dictionary of interactions based on the fingerId
		touchInteraction[fingerId] = newInteraction;
    }

    /// <summary>
    /// Runs on release when flick momentum is on: slides the dragged line frame by frame with a
    /// decaying delta, then releases it through the ambiguity check and MouseWentUp.
    /// </summary>
    private IEnumerator ProcessTouchFinishedFlickingCoroutine(Vector3 pos, int fingerId)
    {
        // perform flicking momentum for flick controls; a touch that began off every cube has no
        // interaction and nothing to flick
        if (flickMomentumEnabled && touchInteraction[fingerId] != null)
        {
            // create a new timer
            float tStart = Time.time;
            float t = Time.time - tStart;
            // save the direction that we are flicking in so we can negate it when we decelerate
            float dirX = touchDelta[fingerId].x > 0 ? 1 : -1;
            float dirY = touchDelta[fingerId].y > 0 ? 1 : -1;
            dirX = Mathf.Abs(touchDelta[fingerId].x) > Mathf.Abs(touchDelta[fingerId].y) ? dirX : 0;
            dirY = Mathf.Abs(touchDelta[fingerId].y) > Mathf.Abs(touchDelta[fingerId].x) ? dirY : 0;
            // clamp the speed to the momentum limit
            touchDelta[fingerId] = new Vector3(
                Mathf.Clamp(touchDelta[fingerId].x, -momentumLimit, momentumLimit),
                Mathf.Clamp(touchDelta[fingerId].y, -momentumLimit, momentumLimit),
                Mathf.Clamp(touchDelta[fingerId].z, -momentumLimit, momentumLimit)
                );

            // CUBE GROUPING
            CubeInteraction interaction = touchInteraction[fingerId];
            interaction.fingerInteractionPos = pos;

            // Cell of the best colour group the row or column can form, used by the per-frame
            // check in the loop.
            ColRow cubeDestination = new ColRow();
            if (dirX != 0)
            {
                cubeDestination = CalculateGroupsForRow(interaction);
            }
            else
            {
                cubeDestination = CalculateGroupsForColumn(interaction);
            }
            // perform the flicking momentum
            while (touchDelta[fingerId].sqrMagnitude > momentumCutoff)
            {
                // time
                t = Time.time - tStart;

                // falloff type
                switch (falloffType)
                {
                    // falloff for multiplication
                    case MomentumFalloffType.Multiplicitive:
                        touchDelta[fingerId] *= momentumFalloff.Evaluate(t);
                        break;
                    // falloff for subtraction
                    case MomentumFalloffType.Subtractive:
                        float falloffX = momentumFalloff.Evaluate(t);
                        float falloffY = falloffX;
                        // make sure speed is going towards 0
                        falloffX = touchDelta[fingerId].x > 0 ? -falloffX : falloffX;
                        falloffY = touchDelta[fingerId].y > 0 ? -falloffY : falloffY;
                        // set the new movement speed
                        Vector3 swipeSpeed = touchDelta[fingerId];
                        swipeSpeed = new Vector3(swipeSpeed.x + falloffX, swipeSpeed.y + falloffY, 0);
                        touchDelta[fingerId] = swipeSpeed;
                        if (dirX != 0)
                        {
                            if ((touchDelta[fingerId].x > 0 ? 1 : -1) != dirX)
                            {
                                touchDelta[fingerId] = Vector3.zero;
                            }
                        }
                        if (dirY != 0)
                        {
                            if ((touchDelta[fingerId].y > 0 ? 1 : -1) != dirY)
                            {
                                touchDelta[fingerId] = Vector3.zero;
                            }
                        }
                        break;
                }
                // move using the movement speeds
                touchPositions[fingerId] -= touchDelta[fingerId];
                MouseWentDown(touchPositions[fingerId], false, fingerId);
                if (cubeDestination.col > -1 && cubeDestination.row > -1
                    && interaction.targetCube.GetRowCol().col == cubeDestination.col && interaction.targetCube.GetRowCol().row == cubeDestination.row)
                {
                }
                // wait for the next frame
                yield return new WaitForEndOfFrame();
            }
            // momentum has ended
            touchDelta[fingerId] = Vector3.zero;
            touchPositions[fingerId] = Vector3.zero;
        }
        // Uses the position passed in at release, not the point the flick reached.
        if (enableAmbiguousDetection)
        {
            pos = ProcessCubeAmbiguity(pos, fingerId, touchInteraction[fingerId]);
        }
        MouseWentUp(pos, fingerId);
    }

    /// <summary>
    /// With flick momentum the release is deferred to the coroutine, so the interaction stays in
    /// the list until the momentum ends.
    /// </summary>
    private void ProcessTouchFinished(Vector3 pos, int fingerId)
    {
        // create a flicking momentum faking script
        if (flickMomentumEnabled)
        {
            StartCoroutine(ProcessTouchFinishedFlickingCoroutine(pos, fingerId));
        }
        else
        {
            if (enableAmbiguousDetection)
            {               
                pos = ProcessCubeAmbiguity(pos, fingerId, touchInteraction[fingerId]);
            }
            MouseWentUp(pos, fingerId);
        }
    }

	/// <summary>
	/// Decides whether to nudge a release toward one neighbour shift. It shifts the line one step
	/// each way as a trial, scores the colour groups each time, then restores the line.
	/// </summary>
	private Vector3 ProcessCubeAmbiguity(Vector3 pos, int fingerId, CubeInteraction ci) {
        if (ci == null)
        {
            return pos;
        }
        Cube cube = ci.targetCube;
		CubeContainer cubeContainer = CubeContainer.activeInstance;
		// A fifth of a cell plus up to the same amount again from the delta divided by 100: with
		// cellSpacing 1 and delta.x 30 that is 0.2 + 0.2 = 0.4.
		float margin = cubeContainer.cellSpacing / 5f;
		int totalPossibleSize = 0;
		int currrentPossibleSize = 0;
		//calculate ideal cube moving location
		Vector3 leftTargetPos = Vector3.zero;
		Vector3 rightTargetPos = Vector3.zero;
		//forward as x
		if(ci.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
			margin += Mathf.Clamp(touchDelta[fingerId].x / 100f, 0, margin);
			leftTargetPos = cubeContainer.snapZToNearestRow(cube.transform.localPosition + (Vector3.right * margin));
			rightTargetPos = cubeContainer.snapZToNearestRow(cube.transform.localPosition - (Vector3.right * margin));
		}
		//right as z
		if (ci.direction == CubeInteraction.Direction.LOCKED_VERTICAL) {
			margin += Mathf.Clamp(touchDelta[fingerId].y / 100f, 0, margin);
			leftTargetPos = cubeContainer.snapZToNearestRow(cube.transform.localPosition + (Vector3.forward * margin));
			rightTargetPos = cubeContainer.snapZToNearestRow(cube.transform.localPosition - (Vector3.forward * margin));
		}
		//if the left is the same as the right, return old pos
		if(leftTargetPos == rightTargetPos) {
			return pos;
		}
		//calculate how big our current grouping gen will be
		if(ci.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
			CubeContainerUtils.ShiftCubeRowRight(cubeContainer, cube);
		}
		if(ci.direction == CubeInteraction.Direction.LOCKED_VERTICAL) {
			CubeContainerUtils.ShiftCubeColumnUp(cubeContainer, cube);
		}
		
		foreach(CubeGroup group in CubeContainerUtils.GetAllGroups(cubeContainer, null)) {
			
			// Each group of two or more adds its size squared, and a group of the cube's colour
			// then doubles the running total, so order matters: a matching group of 3 followed by
			// another group of 2 gives 9, 18, then 22.
			totalPossibleSize += group.Size >= 2 ? group.Size * group.Size : 0;
			//if we remain the same
			totalPossibleSize += group.colour == cube.colour ? totalPossibleSize : 0;
		}

		//calculate how big our left generation will be
		if(ci.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
			CubeContainerUtils.ShiftCubeRowLeft(cubeContainer, cube);
			CubeContainerUtils.ShiftCubeRowLeft(cubeContainer, cube);
		}
		if(ci.direction == CubeInteraction.Direction.LOCKED_VERTICAL) {
			CubeContainerUtils.ShiftCubeColumnDown(cubeContainer, cube);
			CubeContainerUtils.ShiftCubeColumnDown(cubeContainer, cube);
		}
		foreach(CubeGroup group in CubeContainerUtils.GetAllGroups(cubeContainer, null)) {
			
			currrentPossibleSize += group.Size >= 2 ? group.Size * group.Size : 0;
			//if we remain the same
			currrentPossibleSize += group.colour == cube.colour ? currrentPossibleSize : 0;
		}
		
		//return cubes to their original position
		if(ci.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
			CubeContainerUtils.ShiftCubeRowRight(cubeContainer, cube);
		}
		if(ci.direction == CubeInteraction.Direction.LOCKED_VERTICAL) {
			CubeContainerUtils.ShiftCubeColumnUp(cubeContainer, cube);
		}

		//if the largest is with the first
		if (totalPossibleSize > currrentPossibleSize) {
			if(ci.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
				pos -= Vector3.right * cubeContainer.cellSpacing * 2f;
			}
			if(ci.direction == CubeInteraction.Direction.LOCKED_VERTICAL) {
				pos -= Vector3.up * cubeContainer.cellSpacing * 2f;
			}
		}
		//if the largest is with the second
		if(currrentPossibleSize > totalPossibleSize) {
			if (ci.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
                pos += Vector3.right * cubeContainer.cellSpacing * 2f;
			}
			if(ci.direction == CubeInteraction.Direction.LOCKED_VERTICAL) {
                pos += Vector3.up * cubeContainer.cellSpacing * 2f;
			}
		}
		return pos;
	}

    /// <summary>
    /// Zeroes the finger's delta when a moving cube belongs to a group of the held cube's colour
    /// and the squared delta is within momentumCutoff plus the stickiness curve at that group's
    /// size, letting a flick settle on a matching group.
    /// </summary>
    private void UpdateMomentumCubeGrouping(int fingerId) {
        List<CubeGroup> groups = CubeContainerUtils.GetGroupsOfColours(CubeContainer.activeInstance, 3).ToList();
        MovingCubes movingCubes = CubeContainer.activeInstance.movingCubes;
        float delta = touchDelta[fingerId].sqrMagnitude;
        float cut = momentumCutoff;
        float stick = momentumCutoff;
        foreach (CubeGroup group in groups) {
            foreach (Cube cube in movingCubes.cubes) {      
                cut = stick;
                if (group.cubes.Contains(cube) && group.colour == touchInteraction[fingerId].targetCube.colour) {
                    cut += groupSizeStickiness.Evaluate(group.Size);                    
                    if (delta <= cut) {
                        touchDelta[fingerId] = Vector3.zero;                        
                    }
                }
            }
        }
    }

	/// <summary>
	/// Rotates the row's colours left one cell per step without notifying listeners, for
	/// numberOfColumns steps, so the row ends in its original colours. After each step it finds
	/// groups of the target's colour and keeps the largest. It expects cubesInRow to hold
	/// numberOfColumns cubes and returns the cell of a row cube in the largest group, or a default
	/// ColRow if none is found.
	/// </summary>
	private ColRow CalculateGroupsForRow(CubeInteraction ci) {
		List<Cube> cubes = ci.cubesInRow;
		int size = 0;
		ColRow groupStart = new ColRow();
		Colour active = ci.targetCube.colour;
		for (int step = 0; step < CubeContainer.activeInstance.numberOfColumns; step++) {
			Colour wrapColour = cubes[0].colour;
			for(int i = 0; i < CubeContainer.activeInstance.numberOfColumns - 1; i++) {
				cubes[i].SilentSetColour(cubes[i + 1].colour);
			}
			cubes[CubeContainer.activeInstance.numberOfColumns - 1].SilentSetColour(wrapColour);
			
			List<CubeGroup> newGroup = CubeContainerUtils.GetGroupsOfOneColour(CubeContainer.activeInstance, active, 2, new List<Cube>()).ToList();
			foreach (CubeGroup groupFind in newGroup) {
				
				if (groupFind.Size > size) {
					size = groupFind.Size;
					//find one of the cubes
					foreach (Cube cube in groupFind.cubes) {
						if (cubes.Contains(cube)) {
							groupStart = cube.GetRowCol();
						}
					}
				}
			}
		}
		
		
		return groupStart;
	}
	
	/// <summary>
	/// Same rotation over the column, but each step decrements a tracked row with wrap-around,
	/// following colours as they move down one index; with 5 rows, row 0 becomes row 4. Returns the
	/// tracked cell at the step with the largest group, or (-1,-1) for a null interaction or no
	/// group.
	/// </summary>
	private ColRow CalculateGroupsForColumn(CubeInteraction ci) {
        if (ci == null)
        {
            return new ColRow(-1, -1);
        }
		List<Cube> cubes = ci.cubesInColumn;
		int size = 0;
		ColRow groupStart = new ColRow(-1, -1);
		Colour active = ci.targetCube.colour;
		ColRow cubePos = ci.targetCube.GetRowCol();
		for (int step = 0; step < CubeContainer.activeInstance.numberOfRows; step++) {
			Colour wrapColour = cubes[0].colour;
			for(int i = 0; i < CubeContainer.activeInstance.numberOfRows - 1; i++) {
				cubes[i].SilentSetColour(cubes[i + 1].colour);
			}
			cubes[CubeContainer.activeInstance.numberOfRows - 1].SilentSetColour(wrapColour);
			cubePos = new ColRow(cubePos.col, cubePos.row - 1);
			if(cubePos.row < 0) {
				cubePos.row += CubeContainer.activeInstance.numberOfRows;
			}
			if(cubePos.row > CubeContainer.activeInstance.numberOfRows) {
				cubePos.row -= CubeContainer.activeInstance.numberOfRows;
			}
			
			List<CubeGroup> newGroup = CubeContainerUtils.GetGroupsOfOneColour(CubeContainer.activeInstance, active, 2, new List<Cube>()).ToList();
			foreach (CubeGroup groupFind in newGroup) {
				
				if (groupFind.Size > size) {
					size = groupFind.Size;
					groupStart = cubePos;
				}
			}
		}
		
		
		return groupStart;
	}

    private CubeInteraction FindCubeInteraction(Cube cube)
    {
        foreach (CubeInteraction interaction in interactions)
        {
            if (interaction.targetCube == cube)
            {
                return interaction;
            }
        }
        return null;
    }

    private CubeInteraction GetInteractionWithTouch(int fingerId)
    {
        foreach (CubeInteraction interaction in interactions)
        {
            if (interaction.fingerId == fingerId)
            {
                return interaction;
            }
        }
        return null;
    }
    
    /// <summary>
    /// True if any cube other than the given one has quips active; passing null checks every cube.
    /// </summary>
    private bool AreAnyQuipsActive(Cube ignoreCube)
    {
        foreach (Cube cube in _cubeContainer.allCubes)
        {
            if (cube.QuipsAreActive && cube != ignoreCube)
            {
                return true;
            }
        }
        return false;
    }

	private Vector3 ConvertWorldToCubeLocal (Vector3 worldPos) {
		return _cubeContainer.ConvertWorldToLocal(worldPos);
	}

    /// <summary>
    /// Raycasts against this object's own collider, maps the hit into container space and returns
    /// the nearest cube, or null when the ray misses.
    /// </summary>
    public Cube GetCubeUnderScreenPosition(Vector3 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit hit;
        // Raycast gives super weird results given that this isn't actually a 3D collider
        if (collider.Raycast(ray, out hit, 250000.0f))
        {
            Vector3 cubeLocal = ConvertWorldToCubeLocal(hit.point);
            Cube cube = FindCubeAtLocalPosition(cubeLocal);
            return cube;
        }
        return null;
    }

    /// <summary>
    /// For a finger that already holds an interaction, updates and returns it. Otherwise starts one
    /// on the cube under the point, or returns null when input is blocked, the ray misses, no cube
    /// is there or a quip is active.
    /// </summary>
    private CubeInteraction PrivateMouseWentDown(Vector3 pos, bool justBegan, int fingerId)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;
        if (InputNotBlocked() && collider.Raycast(ray, out hit, 250000.0f))
        {
            Vector3 cubeLocal = ConvertWorldToCubeLocal(hit.point);
            CubeInteraction interaction = null;
            if(interactions != null) {
				interaction = GetInteractionWithTouch(fingerId);
			}
			else {
				interaction = null;
			}
            if (interaction != null)
            {
                interaction.interactionCurrentPos = cubeLocal;
                MouseMovedCubeInteraction(interaction);
                return interaction;
            }
            Cube cube = FindCubeAtLocalPosition(cubeLocal);
            
            if (cube == null) return null;
            // Nor does one while a quip goes off: quips move and clear the cubes it would hold.
            if (AreAnyQuipsActive(null)) return null;

            interaction = new CubeInteraction();
            interactions.Add(interaction);
            interaction.interactionStartTime = Time.realtimeSinceStartup;

            interaction.fingerId = fingerId;
            interaction.interactionBeganPos = cubeLocal;
            // Grab offset from the touch to the cube, so the cube keeps its place relative to the
            // finger instead of jumping to it.
            interaction.interactionOffsetFromCube = cube.transform.localPosition - cubeLocal;
            // Row and column are captured at press time; the axis chosen later picks one of these
            // lists.
            interaction.cubesInRow = _cubeContainer.GetCubesInRow(cube.row);
            interaction.cubesInColumn = _cubeContainer.GetCubesInColumn(cube.column);
            interaction.targetCube = cube;
            interaction.interactionCurrentPos = cubeLocal;
            interaction.cubeStartPos = new ColRow(cube.column, cube.row);
            // Each new press resets the shared lastMove, so a move is counted against this
            // interaction's start cell.
            lastMove = interaction.cubeStartPos;
			interaction.fingerInteractionPos = pos;
            if (OnTouchBegan != null && justBegan)
            {
                OnTouchBegan(interaction);
            }
            MouseMovedCubeInteraction(interaction);

            return interaction;
        }
        return null;
    }

    /// <summary>
    /// Marks the target held and raises OnCubesPickedUp for it on every call that returns an
    /// interaction, not only on the first.
    /// </summary>
    private CubeInteraction MouseWentDown(Vector3 pos, bool justBegan, int fingerId) {
        CubeInteraction interaction = PrivateMouseWentDown(pos, justBegan, fingerId);

        if (justBegan) {
            leftClickArea = false;
        }
        if (interaction != null) {
            interaction.targetCube.HeldUnderFinger();
            SelectCubes(new List<Cube>() { interaction.targetCube });
        }

        return interaction;
    }

    /// <summary>
    /// Unlike GetCubeUnderScreenPosition, uses a physics raycast of 150 units against cubeLayerMask
    /// at the mouse position.
    /// </summary>
    public Cube GetCubeUnderFinger()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 150.0f, (int)cubeLayerMask))
        {
            return FindCubeAtWorldPosition(hit.point);
        }
        return null;
    }

    private Cube FindCubeAtWorldPosition(Vector3 worldPos)
    {
        return _cubeContainer.GetCubeNearWorldPosition(worldPos);
    }

    private Cube FindCubeAtLocalPosition(Vector3 worldPos)
    {
        return _cubeContainer.GetCubeNearLocalPosition(worldPos);
    }
    
    void MouseMovedCubeInteraction(CubeInteraction interaction)
    {
        if (!cubeMoveEnabled)
        {
            return;
        }
        // Set up the cubes that will be moving
        if (!chosenDirection)
        {
            if (interaction.movingCubes != null)
            {
                DeselectCubes(interaction.movingCubes);
                _cubeContainer.moveCubesDistanceFromRestingPosition(interaction.movingCubes, new Vector3(0, 0, 0));
                foreach (Cube c in interaction.movingCubes)
                {
                    c.ResetScale();
                }
            }
            Vector3 diff = interaction.interactionCurrentPos - interaction.interactionBeganPos;
            if (diff != Vector3.zero)
            {
                bool isHorizontal = Mathf.Abs(diff.x) > Mathf.Abs(diff.z);
                interaction.movingCubes = isHorizontal ? interaction.cubesInRow : interaction.cubesInColumn;
                interaction.direction = isHorizontal ? CubeInteraction.Direction.LOCKED_HORIZONTAL : CubeInteraction.Direction.LOCKED_VERTICAL;
                SelectCubes(interaction.movingCubes);
				if(diff.magnitude > setMoveDirectionThreshold) {
					if(OnTouchDragLockedDirection != null) { OnTouchDragLockedDirection(interaction); }
					lockedDirection = interaction.direction;
					chosenDirection = true;
				}
            }
        }
        else if (lockedDirection != CubeInteraction.Direction.UNLOCKED && interaction.direction != lockedDirection)
        {
            interaction.direction = lockedDirection;
            if (interaction.movingCubes != null)
            {
                DeselectCubes(interaction.movingCubes);
                _cubeContainer.moveCubesDistanceFromRestingPosition(interaction.movingCubes, new Vector3(0, 0, 0));
            }
            if (lockedDirection == CubeInteraction.Direction.LOCKED_HORIZONTAL)
            {
                interaction.movingCubes = interaction.cubesInRow;
                SelectCubes(interaction.cubesInRow);
            }
            else
            {
                interaction.movingCubes = interaction.cubesInColumn;
                SelectCubes(interaction.cubesInColumn);
            }
        }

        Vector3 localDelta = GetInteractionMovementDistance(interaction);
        
        if (interaction.movingCubes != null)
        {
            _cubeContainer.moveCubesDistanceFromRestingPosition(interaction.movingCubes, localDelta);
        }
		if(OnTouchMoved != null) {
			OnTouchMoved(interaction);
		}
        // Measured from the press point, not per frame, so dragging away and back still leaves the
        // click area.
        if ((interaction.interactionCurrentPos - interaction.interactionBeganPos).magnitude > clickDistance)
        {
            leftClickArea = true;
            interaction.leftClickArea = true;
        }
    }

    /// <summary>
    /// Offset of the held line from rest: finger position plus grab offset, minus the target's last
    /// rest position, kept to the chosen axis. While UNLOCKED both x and z remain; horizontal with
    /// intended (3.4,0,1.2) and rest (2,0,1) gives (1.4,0,0).
    /// </summary>
    Vector3 GetInteractionMovementDistance(CubeInteraction interaction)
    {

        Vector3 intendedPosition = interaction.interactionCurrentPos + interaction.interactionOffsetFromCube;
        Vector3 localDelta = intendedPosition - interaction.targetCube.lastRestPosition;
        if (interaction.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL)
        {
            localDelta.y = 0;
            localDelta.z = 0;
        }
        else if (interaction.direction == CubeInteraction.Direction.LOCKED_VERTICAL)
        {
            localDelta.x = 0;
            localDelta.y = 0;
        }
        if (chosenDirection)
        {
            localDelta += heldCubePosDelta;
        }
        return localDelta;
    }

    /// <summary>
    /// Applies the final offset, snaps the line to cells, counts a move, checks for a double click,
    /// then picks quip, click or move. Returns null.
    /// </summary>
    private CubeInteraction MouseWentUp(Vector3 pos, int fingerId)
    {
        // End the cube interaction
        CubeInteraction interaction = GetInteractionWithTouch(fingerId);
        if (interaction != null)
        {
            interaction.fingerInteractionPos = pos;
            Cube cube = interaction.targetCube;
            cube.ReleasedFromUnderFinger();
            DeselectCubes(new List<Cube>() { cube });
            Vector3 localDelta = GetInteractionMovementDistance(interaction);
            List<Cube> movedCubes = interaction.movingCubes;
            if (movedCubes != null)
            {
                _cubeContainer.moveCubesDistanceFromRestingPosition(movedCubes, localDelta);
                DeselectCubes(movedCubes);
                _cubeContainer.SnapCubesToCurrentCells(movedCubes);
            }
            interaction.hasEnded = true;
            interaction.cubeEndPos = new ColRow(cube.column, cube.row);
            //logic for counting moves
            ColRow currentMove = interaction.cubeEndPos;
            
            // A move counts only when the end cell differs from lastMove, normally this
            // interaction's start cell, so a drag back to its start is not counted.
            if (lastMove != null)
            {
				if(currentMove.col != lastMove.col || currentMove.row != lastMove.row) {
					moveCount++;
					if(OnMovesChanged != null) {
						OnMovesChanged(moveCount);
					}
				}
            }            
            lastMove = currentMove;
            //check to see if it a double touch
            interaction.interactionEndTime = Time.realtimeSinceStartup;
            // Checked before lastReleasedInteraction is replaced, so the previous release is
            // compared with this one.
            CheckDoubleClick(lastReleasedInteraction, interaction);
            FireOnTouchReleased(interaction);
            lastReleasedInteraction = interaction;
            // See if we click the cube or complete a move
            if (!leftClickArea)
            {
                if (cube.CanActivateQuip && !chosenDirection)
                {
                    cube.ActivateQuip(interaction);
                }
                else
                {
                    DidClick(interaction);
                }
            }
            else if (interaction.DidMoveFromInitialPosition())
            {
                if (OnMovedCubes != null)
                {
                    OnMovedCubes(interaction);
                }
            }
            interactions.Remove(interaction);
            // The shared axis flag clears only when the last interaction ends; lockedDirection
            // keeps its old value until a new drag locks.
            if (interactions.Count == 0)
            {
                chosenDirection = false;
            }
        }

        return null;
    }

    public void DidClick(CubeInteraction interaction)
    {
        if (OnClickCubeEvent != null)
        {
            OnClickCubeEvent(interaction);
        }
    }

    /// <summary>
    /// Returns the line to rest offsets and snaps it, fires OnTouchReleased, and does no move
    /// count, click, quip or double-click check; lastMove is untouched.
    /// </summary>
    private void ForceEndInteraction(CubeInteraction interaction)
    {
        if (interaction == null)
        {
            return;
        }
        Cube cube = interaction.targetCube;
        cube.ReleasedFromUnderFinger();
        DeselectCubes(new List<Cube>() { cube });
        Vector3 localPos = cube.transform.localPosition;
        localPos = _cubeContainer.snapXToNearestColumn(localPos);
        localPos = _cubeContainer.snapZToNearestRow(localPos);
        List<Cube> movedCubes = interaction.movingCubes;

        if (movedCubes != null)
        {
            _cubeContainer.moveCubesDistanceFromRestingPosition(movedCubes, Vector3.zero);
            DeselectCubes(movedCubes);
            _cubeContainer.SnapCubesToCurrentCells(movedCubes);
        }
        // End the cube interaction
        FireOnTouchReleased(interaction);
        interactions.Remove(interaction);
        if (interactions.Count == 0)
        {
            chosenDirection = false;
        }
    }
    
    /// <summary>
    /// Only raises OnCubesPickedUp; how selection looks is up to subscribers.
    /// </summary>
    public void SelectCubes(List<Cube> selectedCubes){
		if(OnCubesPickedUp != null) {
			OnCubesPickedUp(selectedCubes);
		}
    }

	public void DeselectCubes(List<Cube> selectedCubes){
		if(OnCubesDropped != null) {
			OnCubesDropped(selectedCubes);
		}
    }
    
    /// <summary>
    /// Cancels all interactions on every call, but raises OnInputBecameBlocked only when the
    /// counter goes from 0 to 1.
    /// </summary>
    public void BlockInput () {
        CancelAllCubeInteractions();
        if (!InputBlocked() && OnInputBecameBlocked != null)
        {
            OnInputBecameBlocked(this);
        }
        blockInputStack++;
    }

    /// <summary>
    /// Must pair with BlockInput: the event fires only when the counter returns to 0, and an
    /// unmatched call leaves it negative, which still counts as blocked.
    /// </summary>
    public void UnblockInput () {
        blockInputStack--;
        if (!InputBlocked() && OnInputBecameUnblocked != null)
        {
            OnInputBecameUnblocked(this);
        }
    }

	//helped methods

	private bool ArePositionsWithinClickDistance(Vector3 prevPos, Vector3 newPos) {
		// Squared comparison avoids a square root: with the default 5, positions less than 5 apart
		// pass.
		return maxDistanceBetweenDbleClicks * maxDistanceBetweenDbleClicks > Vector3.SqrMagnitude(prevPos - newPos);
	}
	private bool WasQuickTouch(CubeInteraction interaction) {
		// Quick means ended, shorter than maxDurationOfEachDbleClicks in real time, and never left
		// the click area.
		return interaction.hasEnded && (interaction.interactionEndTime - interaction.interactionStartTime < maxDurationOfEachDbleClicks) && !interaction.leftClickArea;
	}

	//checkDoubleClick
	private void CheckDoubleClick(CubeInteraction lastReleasedInteraction, CubeInteraction recentInteraction) {
		// With the defaults, taps from 1.0 to 1.2 and from 1.5 to 1.7 seconds each last 0.2 and
		// are 0.3 apart, so OnDoubleClickCube fires for the second cube if their container-local
		// positions are within 5.
		if(OnDoubleClickCube != null && lastReleasedInteraction != null && WasQuickTouch(lastReleasedInteraction) && WasQuickTouch(recentInteraction) && 
		   ArePositionsWithinClickDistance(lastReleasedInteraction.interactionCurrentPos, recentInteraction.interactionCurrentPos) && 
		   recentInteraction.interactionStartTime - lastReleasedInteraction.interactionEndTime < maxDurationBetweenEachDbleClick) {
			OnDoubleClickCube(recentInteraction.targetCube);
		}
	}
}
