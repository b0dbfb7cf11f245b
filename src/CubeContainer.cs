using Immutable;
using Immutable.Metrics;
using LORROTECUtil;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CubeContainer : MonoBehaviour
{
    public const int minGroupSizeForVisuals = 2;
    public const int minGroupSizeToClear = 2;
    public const bool groupOnlyWholeGroups = false;

    protected LayerMask _cubeLayerMask;
    public GameObject DefaultCube;
    public bool legacyBoardPositioning;

    public bool breakCubesOnTouch = true;
    public float maxScreenPercent = 0.67f;
    public float cubeAmountAroundBoard = 0.5f;

    // Fields used by LateUpdate method
    private bool visuallyGroupCubes = false;
    /// <summary>
    /// This list is filled by touch events and emptied at the end of every LateUpdate.
    /// </summary>
    private List<Cube> targetCubesThisFrame = new List<Cube>();

    // Cube scale up/down time.
    public float cubeScaleUpTime = 0.18f;
    public float cubeScaleDownTime = 0.18f;
    public float cubeScaleUpDelay = 0f;
    public float cubeScaleDownDelay = 0f;

    public int numberOfRows = 7;
    public int numberOfColumns = 5;
    public int intendedNumRows = 5;
    public int intendedNumCols = 7;
    public float defaultScale = 1.0f;
    public Vector3 boardOffset = Vector3.zero;

    public float maxScale = 1.4f;

    public Palette palette;
    public DoodadSelector doodadSelector;
    public CubeWrapper cubeWrapper;
    public Transform transform;
    public AspectRatio tallestScreenRatio;

    private TimeManager timeManager;

    public QuipController quipSettings;

    // Delegate/events
    // I would much prefer to use unityevents for mono behaviours, but we don't get the MethodInfo out of unity events, which is annoying. :(
    public static event System.Action<List<Cube>> OnCubesRespawned;
    public static event System.Action OnCubesRegrouped;

    public class CubeGrowthAction {
        public CubeGrowthAction(CubeGroup _newGroup, int _oldGroupSize) {
            newGroup = _newGroup;
            oldGroupSize = _oldGroupSize;
        }

        public CubeGroup newGroup { get; private set; }
        public int oldGroupSize { get; private set; }
    }

    public static event System.Action<CubeGrowthAction> GroupSizeIncreased;
    public static event System.Action<CubeGrowthAction> GroupSizeDecreased;
    public static event System.Action<IEnumerable<Cube>, Colour> AboutToPaintCubesNewColour;

    static CubeContainer instance = null;

    public static CubeContainer activeInstance
    {
        get {
            if (instance == null) {
                // The first CubeContainer found is cached. Lookups repeat only while the cache is
                // null or destroyed.
                instance = FindObjectOfType(typeof(CubeContainer)) as CubeContainer;
            }

            return instance;
        }
    }

    // a class to hold all the actively moving cubes
    // so that we can avoid unnecessary group checks
    // when there are no moving cubes.
    public MovingCubes movingCubes { get; private set; }

    /// <summary>
    /// The actual board table that stores the cubes.
    /// </summary>
    public GridStorage<Cube> table { get; private set; }

    protected float _cellSpacing = 10;
    public float cellSpacing { get { return _cellSpacing; } }

    // Enumerable for accessing cubes without directly exposing the underlying 
    // table structure.
    public IEnumerable<Cube> allCubes { get { return table; } }

    // check if we still have cubes.
    public bool hasCubes
    {
        get { return allCubes.Any(); }
    }

    public SpawnSystemManager spawnManager { get { return GameManager.activeInstance.spawnSystemManager; } }

    // Pass through method since interface access currently difficult.
    public void PushSpawnSystem(ISS system)
    {
        GameManager.activeInstance.spawnSystemManager.Push(system);
    }
    public ISS PopSpawnSystem()
    {
        return GameManager.activeInstance.spawnSystemManager.Pop();
    }

    void Awake()
    {
        // The transform field hides Component.transform and is only set here. That is why
        // OnDrawGizmos checks it for null in edit mode.
        transform = gameObject.transform;

        // push initial spawn system onto spawn system stack.
        PushSpawnSystem(new SSBlended());

        TouchInput.OnTouchMoved += HandleTouchInputOnTouchMoved;
        GroupActivationHandler.OnGroupJustActivatedBeforeClear += HandleOnGroupJustActivatedBeforeClear;

        if(doodadSelector != null) {
            doodadSelector.Init();
            // The events are static and outlive this object, so they must be unsubscribed in
            // OnDestroy.
            OnCubesRegrouped += doodadSelector.CubesDidRegroup;
            OnCubesRespawned += doodadSelector.CubesRespawned;
        }

        movingCubes = new MovingCubes();
    }

    void OnDestroy()
    {
        if(doodadSelector != null) {
            OnCubesRegrouped -= doodadSelector.CubesDidRegroup;
            OnCubesRespawned -= doodadSelector.CubesRespawned;
        }

        TouchInput.OnTouchMoved -= HandleTouchInputOnTouchMoved;
        GroupActivationHandler.OnGroupJustActivatedBeforeClear -= HandleOnGroupJustActivatedBeforeClear;
        movingCubes.Destroy();
    }

    public void ResetBoard(float delay = 0)
    {
        // Interactions are cancelled before the cubes they refer to are destroyed.
        TouchInput.activeInstance.CancelAllCubeInteractions();

        KillAllCubes();
        CreateCubes();
        // Colours are spawned into the new table before the cubes animate in.
        spawnManager.ResetAndSpawnNewTable(table);

        foreach (Cube cube in table) {
            cube.Cleared(cubeScaleUpTime, delay);
        }
        CubesDidChange();
    }

    public void TweenBeforeKillAllCubes(float tweenTime)
    {
        foreach (Cube cube in table) {
            cube.DoScaleDownAnimation(tweenTime, 0f);
        }
    }

    // Use this for initialization
    protected void Start()
    {
        quipSettings.Initialise();

        // An empty table lets KillAllCubes and CreateCubes iterate safely before the first board
        // is built. It is null until Start runs.
        table = new GridStorage<Cube>(0, 0);

        // get hold of the layer mask. This was declared on the gameplay singleton so if the numbers change they can be done in one place
        // this object should be declared singleton so that is the main changer being used. The layer masks just need to be linked in editor.
        GameObject go = GameObject.Find ("GameMode");
        // This needs a scene object named "GameMode" carrying a TouchInput, or it throws.
        _cubeLayerMask = go.GetComponent<TouchInput>().cubeLayerMask;

        if (timeManager == null) {
            timeManager = TimeManager.instance;
        }
    }

    private void HandleTouchInputOnTouchMoved(CubeInteraction interaction)
    {
        targetCubesThisFrame.Add(interaction.targetCube);
    }

    private IEnumerable<Cube> GetMovingCubesToCheckForGroups()
    {
        if (breakCubesOnTouch) {
            // Cubes touched this frame have just had their groups broken in LateUpdate, so they
            // are left out of the live group preview.
            return movingCubes.Where(c => !targetCubesThisFrame.Contains(c));
        } else if (TouchInput.activeInstance.chosenDirection) {
            return movingCubes;
        } else {
            // With no break on touch and no chosen direction, moving cubes are not previewed.
            return new Cube[0];
        }
    }

    private IEnumerable<CubeGroup> GetMovingGroups()
    {
        List<CubeGroup> movingGroups = new List<CubeGroup>();
        IEnumerable<Cube> movingCubesForGroupCheck = GetMovingCubesToCheckForGroups();

        if (movingCubesForGroupCheck.Any()) {
            CubeInteraction.Direction direction = TouchInput.activeInstance.movingDirection;

            // With no direction chosen, all moving cubes are grouped together.
            if (direction == CubeInteraction.Direction.NONE) {
                return CubeContainerUtils.GetWrappingGroupsInList(this, movingCubesForGroupCheck);
            } else {
                // Only cubes touched this frame are used here, so this must run before
                // targetCubesThisFrame is cleared at the end of LateUpdate.
                foreach (Cube targetCube in targetCubesThisFrame) {
                    Cube target = targetCube;

                    if (direction == CubeInteraction.Direction.LOCKED_HORIZONTAL) {
                        IEnumerable<Cube> horizontalCubes = movingCubesForGroupCheck.Where(cube => cube.row == target.row);
                        movingGroups.AddRange(CubeContainerUtils.GetWrappingGroupsInList(this, horizontalCubes));
                    } else {
                        IEnumerable<Cube> verticalCubes = movingCubesForGroupCheck.Where(cube => cube.column == target.column);
                        movingGroups.AddRange(CubeContainerUtils.GetWrappingGroupsInList(this, verticalCubes));
                    }
                }
            }
        }
        return movingGroups;
    }

    private void HandleOnGroupJustActivatedBeforeClear(CubesCleared cleared)
    {
        foreach (Cube cube in cleared.group) {
            cube.NotifyCubeWillClear();
        }
    }

    // this method tries to detect the cubes that should be forming groups live
    // (while cubes are being moved), because doing it on LateUpdate() and in other places 
    // (eg. only when the player is finished moving cubes), shows up in the profiler
    // as extremely slow.
    void LateUpdate()
    {
        movingCubes.LateUpdate();

        if (visuallyGroupCubes) {
            VisuallyGroupCubes();
        } else if (movingCubes.hasChanged) {

            if (breakCubesOnTouch) {

                // If the cube was moved, break its group (don't skip when paused as if we do skip, it could be animating, so 
                // if this doesn't happen, groups will remain scaled up and other cubes will not be affected.
                foreach (Cube cube in targetCubesThisFrame) {
                    cube.ChangeGroupMembership(null);
                }
            }

            // We must find every group in the whole board, including currently moving cubes
            // so we know whether to pause the ones that are moving that will 
            // join a bigger group or not
            IEnumerable<CubeGroup> groups = CubeContainerUtils.GetAllGroups(this, movingCubes);

            foreach (CubeGroup group in groups) {

                foreach (Cube cube in group) {
                    if(!group.IsVisuallyGroupable()) {
                        cube.ChangeGroupMembership(null);
                    } else {
                        cube.ChangeGroupMembership(group);
                    }
                }
            }

            // Secondly, we must find the groups that will be affected by the moving cubes
            // and set their visual states to show that they are 'immenent'
            // (this is what illustrates to the player what cubes are threatening to grow)
            IEnumerable<CubeGroup> movingGroups = GetMovingGroups();

            foreach (CubeGroup group in movingGroups) {
                // Grey groups and groups that aren't visually groupable get null, so their cubes
                // show no pending group.
                CubeGroup toCheck = group.IsVisuallyGroupable() && group.colour != Colour.GREY ? group : null;

                foreach (Cube cube in group) {
                    cube.ChangeGroupMembership(toCheck);
                }
            }

        } else if (movingCubes.Any()) {
            // Refresh the preview.            
            IEnumerable<CubeGroup> movingGroups = GetMovingGroups();

            foreach (CubeGroup group in movingGroups) {

                CubeGroup toCheck = group.IsVisuallyGroupable() && group.colour != Colour.GREY ? group : null;

                foreach (Cube cube in group) {
                    // On frames where nothing moved, only the visual membership is refreshed, and
                    // the grouping found on the last change is kept.
                    cube.ChangeVisualGroupMembership(toCheck);
                }
            }
        }

        // Touch targets only live for one frame; HandleTouchInputOnTouchMoved refills the list
        // before the next LateUpdate.
        targetCubesThisFrame.Clear();
    }

    public void NotifyCubesWillChangeColour(IEnumerable<Cube> cubes, Colour c)
    {
        if (AboutToPaintCubesNewColour != null) {
            AboutToPaintCubesNewColour(cubes, c);
        }
    }

    /// <summary>
    /// Starts the game by instantiating the new cubes and spawning their colours.
    /// </summary>
    public void StartGame()
    {
        CreateCubes();
        spawnManager.ResetAndSpawnNewTable(table);

        foreach (Cube cube in table) {
            cube.DoScaleUpAnimation(cubeScaleUpTime, 0f);
        }
        CubesDidChange();        
    }

    // Calculates a count of each colour in the board
    public int[] CalculateColourMap()
    {
        int[] intMap = new int[7];

        foreach (Cube cube in table) {
            if (cube.colour != Colour.GREY) {
                // Each colour's integer value is used as an index into 7 slots, so any colour
                // value outside 0–6 would throw. Grey cubes are never counted.
                intMap[(int)cube.colour]++;
            }
        }

        return intMap;
    }

    protected void CreateCubes()
    {
        // Existing cubes are destroyed first, so calling this twice never leaves orphaned cube
        // objects.
        if(table.Count > 0) {
            Debug.LogWarning("Creating more cubes, when some exist... Situation handled, but be wary.");
            KillAllCubes();
        }

        GameObject newCube;
        Cube cubeComponent;
        // This local shadows the defaultScale field. It is the prefab's own scale, not the board
        // scale factor.
        Vector3 defaultScale = DefaultCube.transform.localScale;
        // GridStorage is built and indexed column first, then row.
        table = new GridStorage<Cube>(numberOfColumns, numberOfRows);

        // loop through rows
        for (int r = 0; r < numberOfRows; r++) {
            // within the each row, loop through the columns, each colunm is...guess what...a column!
            for (int c = 0; c < numberOfColumns; c++) {
                // create a new cube object
                newCube = Instantiate(DefaultCube) as GameObject;
                cubeComponent = newCube.GetComponent<Cube>();
                cubeComponent.transform.parent = transform;
                cubeComponent.transform.localScale = defaultScale;
                // notify the cube that it is now in the right proper place
                cubeComponent.MoveToRow(r);
                cubeComponent.MoveToColumn(c);

                // add the cube to our array so we can work with it in the game rather than searching the scene every time.
                table[c, r] = cubeComponent;
            }
        }

        // The board is refitted after each rebuild because its size depends on the row and column
        // counts.
        RepositionBoard();       
    }

    public float ScreenPercentFromBottom()
    {
        Camera activeCamera = Camera.main;

        float aspect = 1f / activeCamera.aspect;
        float percent = maxScreenPercent;

        // If our aspect ratio is larger than the one we're usually aiming for, 
        // cut the screen percentage to center the board more.
        if (aspect > CameraUtils.Ratio(tallestScreenRatio)) {
            // The percentage shrinks in proportion to how much taller the screen is than the
            // target ratio. For example, with a camera aspect of 0.5, a ratio of 1.78 and
            // maxScreenPercent 0.67, percent is 0.5 × 1.78 × 0.67 ≈ 0.60.
            percent = (activeCamera.aspect * (CameraUtils.Ratio(tallestScreenRatio) * maxScreenPercent));
        }

        return percent;
    }

    public Bounds GetCameraBoundsForBoard()
    {
        float percent = ScreenPercentFromBottom();

        Camera activeCamera = Camera.main;
        // ViewportToWorldPoint takes z as the distance from the camera. The board lies on the x/z
        // plane below it, so the vertical gap is used.
        float gapFromCamera = activeCamera.transform.position.y - gameObject.transform.position.y;

        Vector3 min = activeCamera.ViewportToWorldPoint(new Vector3(0, 0, gapFromCamera));
        Vector3 max = activeCamera.ViewportToWorldPoint(new Vector3(1, percent, gapFromCamera));

        // A zero-size box at one corner is grown to the other, so the bounds hold whichever corner
        // has the smaller coordinates.
        Bounds screenBounds = new Bounds(min, Vector3.zero);
        screenBounds.Encapsulate(max);
        return screenBounds;
    }

    void OnDrawGizmos()
    {
        // Draw the camera bounds we are using for the board
        Bounds screenBounds = GetCameraBoundsForBoard();

        Camera activeCamera = Camera.main;
        float aspect = 1f / activeCamera.aspect;

        // Draw the gizmos in the scene view
        if (aspect > CameraUtils.Ratio(tallestScreenRatio)) {
            Gizmos.color = Color.green;
        } else {
            Gizmos.color = Color.cyan;
        }

        Gizmos.DrawWireCube(screenBounds.center, screenBounds.size);

        // Keep the board up to date while playing.
        if(Application.isPlaying && transform != null) {
            // The board is refitted here while playing, so inspector changes to size or padding
            // show live whenever gizmos are drawn.
            RepositionBoard();
        }   
    }

    void LegacyRepositionBoard()
    {
        // With the defaults, the width ratio is 70/50 = 1.4 and the height ratio is 50/70 ≈ 0.71.
        // The smaller one is used, capped at maxScale.
        float intendedColRowWidth = intendedNumCols * _cellSpacing;
        float intendedRowColHeight = intendedNumRows * _cellSpacing;
        float ourColRowWidth = numberOfColumns * _cellSpacing;
        float ourRowColHeight = numberOfRows * _cellSpacing;

        float widthRatio = intendedColRowWidth / ourColRowWidth;
        float heightRatio = intendedRowColHeight / ourRowColHeight;

        float cubeScale = Mathf.Min(maxScale, Mathf.Min(widthRatio, heightRatio));

        cubeScale *= defaultScale;

        Vector3 positionOffset = Vector3.zero;

        // Center our board
        positionOffset.x = (numberOfColumns * 0.5f) - 0.5f;
        positionOffset.x = positionOffset.x * -cellSpacing;
        positionOffset.z = (numberOfRows * 0.5f) - 0.5f;
        positionOffset.z = positionOffset.z * -cellSpacing;

        positionOffset *= cubeScale;

        Vector3 offsetFromCamera = Vector3.zero;

        if(Camera.main != null) {
            offsetFromCamera = Camera.main.transform.position;
            // Only the camera's horizontal position is followed, so the board keeps its height.
            offsetFromCamera.y = .0f;
        }

        // The y axis keeps defaultScale; only x and z take the fitted scale.
        transform.localScale = new Vector3(cubeScale, defaultScale, cubeScale);
        transform.position = positionOffset + (boardOffset * cubeScale) + offsetFromCamera;            
    }

    public void RepositionBoard()
    {
        if(legacyBoardPositioning) {
            LegacyRepositionBoard();
            return;
        }

        Bounds camBounds = GetCameraBoundsForBoard();

        // The actual size of the game area we're aiming to fit
        float boardWidth = cellSpacing * numberOfColumns;
        float boardLength = cellSpacing * numberOfRows;
        // With spacing 10 and 0.5 cubes around the board, padding is 5 per side. Five columns then
        // give a board width of 50 and a game width of 60.
        float gameAreaPadding = cellSpacing * cubeAmountAroundBoard; // pad the outside of the board by cubeAmountAroundBoard cubes.
        float gameWidth = boardWidth + (2 * gameAreaPadding);
        float gameLength = boardLength + (2 * gameAreaPadding);

        // Work out scale we'd like to go to to make board display correctly in the bounds.
        // Use the smallest scale (so we always fit on screen in any aspect ratio.)
        float scaleByWidth = camBounds.size.x / gameWidth;
        float scaleByHeight = camBounds.size.z / gameLength;
        // The smaller scale wins so the padded board fits both ways. A 30×40 area over 60×80 gives
        // 0.5 for both.
        float minScale = Mathf.Min(scaleByWidth, scaleByHeight);

        // Column 0 sits at local x 0, and cube centres span (columns − 1) × spacing. Five columns
        // at spacing 10 shift left by 20 × minScale to centre them.
        float posX = (camBounds.center.x - ((boardWidth - cellSpacing) * 0.5f * minScale));
        float posZ = (camBounds.center.z - ((boardLength - cellSpacing) * 0.5f * minScale));

        transform.localScale = Vector3.one * minScale;
        transform.position = new Vector3(posX, 0, posZ);
    }

    public void LoadTableFromExistingCubes(IEnumerable<Cube> cubes)
    {
        table = new GridStorage<Cube>(numberOfColumns, numberOfRows);
        foreach (Cube cube in cubes) {
            table[cube.column, cube.row] = cube;
        }
    }

    public void KillAllCubes()
    {
        // because the moving cubes are persistent into any instance of CubeContainer,
        // we must clear the list.
        movingCubes.Clear();

        if(doodadSelector != null) {
            doodadSelector.ClearDoodads();
        }

        // when resetting the board as after a win / loss, or if gameplay restarts 
        // in any way that kills the board / re-calls CreateCubes, we must destroy 
        // the cubes
        foreach (Cube cube in table) {
            // Slots may be empty, so only existing cubes are destroyed.
            if (cube != null) {
                Destroy(cube.gameObject);
            }
        }

        // The empty table keeps later iterations valid until CreateCubes runs again.
        table = new GridStorage<Cube>(0, 0);
    }

    #region groupHelperMethods
    private void FireGroupGrowthEvent(CubeGroup group, int prevSize)
    {
        if(GroupSizeIncreased != null) {
            GroupSizeIncreased(new CubeGrowthAction(group, prevSize));
        }
    }

    private void FireGroupReductionEvent(CubeGroup group, int prevSize)
    {
        if (GroupSizeDecreased != null) {
            GroupSizeDecreased(new CubeGrowthAction(group, prevSize));
        }
    }
    #endregion

    public void CubesDidChange()
    {
        // Regrouping is deferred to LateUpdate, so any number of calls in one frame cost a single
        // pass over the board.
        visuallyGroupCubes = true;
    }

    void VisuallyGroupCubes()
    {
        // The flag is cleared before any work, so a CubesDidChange call from a regroup listener
        // queues one more pass on the next LateUpdate rather than being lost.
        visuallyGroupCubes = false;

        // This starts as a copy of the whole board. Every cube not placed in a visual group is
        // left here and set to no group.
        var cubesToRegroup = new List<Cube>(table);

        IEnumerable<Cube> cubesBeingMoved = new Cube[0];
        if (breakCubesOnTouch || TouchInput.activeInstance.chosenDirection) {
            cubesBeingMoved = movingCubes;
        }

        // Okay - This originally used TouchInput.committedToMovement.
        // This worked reasonably well with lastUsedInteraction. However
        // for gamemodes like Party, we don't have a way to grab that information
        // anymore.

        var groups = CubeContainerUtils.GetGroupsOfColours(this, minGroupSizeForVisuals, cubesBeingMoved);

        foreach (CubeGroup group in groups.Where(g => g.IsVisuallyGroupable())) {
            // Grey cubes never form a visual group.
            if (group.colour == LORROTECUtil.Colour.GREY) { 
                continue; 
            }

            // GroupSize is read before ChangeGroupMembership on the same cube, so it holds that
            // cube's previous group size. The smallest of these is taken as the group's old size.
            // A group of 4 whose cubes last reported 2 and 3 fires a growth event with 2, and
            // equal sizes fire nothing.
            int numMultipliers = int.MaxValue;

            foreach (Cube cube in group) {
                numMultipliers = Mathf.Min(cube.GroupSize, numMultipliers);
                cube.ChangeGroupMembership(group);
                cubesToRegroup.Remove(cube);
            }

            if (group.cubes.Count > numMultipliers) {
                FireGroupGrowthEvent(group, numMultipliers);
            }

            if (group.cubes.Count < numMultipliers) {
                FireGroupReductionEvent(group, numMultipliers);
            }
        }

        foreach (Cube c in cubesToRegroup) {
            c.ChangeGroupMembership(null);
        }

        FireCubesRegrouped();
    }

    private void FireCubesRegrouped()
    {
        if(OnCubesRegrouped != null) {
            OnCubesRegrouped();
        }
    }

    /// <summary>
    /// Is the column and row pairing valid for the current container?
    /// </summary>
    /// <param name="col"></param>
    /// <param name="row"></param>
    /// <returns></returns>
    public bool IsColRowValid(int col, int row)
    {
        // This checks against the configured size. GetCube checks the table's actual size, which
        // is 0×0 before CreateCubes and after KillAllCubes.
        if (col < 0 || col >= numberOfColumns ||
            row < 0 || row >= numberOfRows) {
            return false;
        }
        else {
            return true;
        }
    }

    // Removes the cubes specified in the list 
    // gets new colours and values for them

    // called at the end of movements (on swipe end)
    public void RespawnCubes(List<Cube> cubes)
    {
        foreach (Cube cube in cubes) {
            cube.Cleared(cubeScaleUpTime, 0);
        }

        spawnManager.SpawnNewCubes(table, cubes);

        CubesDidChange();

        if(OnCubesRespawned != null) {
            // Listeners are told only after SpawnNewCubes, so they see the cubes' new colours.
            OnCubesRespawned(cubes);
        }
    }

    public Vector3 ConvertWorldToLocal(Vector3 worldPos)
    {
        return transform.InverseTransformPoint(worldPos);
    }

    public Cube GetCubeNearWorldPosition(Vector3 worldPos)
    {
        return GetCubeNearLocalPosition(ConvertWorldToLocal(worldPos));
    }

    public Cube GetCubeNearLocalPosition(Vector3 localPos)
    {
        return GetCube(FindTableIndexOfCubePos(localPos));
    }

    public Cube GetCube(ColRow colRow)
    {
        return GetCube(colRow.col, colRow.row);
    }

    public Cube GetCube(Vector2 colRow)
    {
        // Fractional coordinates are rounded to the nearest cell.
        int c = Mathf.RoundToInt(colRow.x);
        int r = Mathf.RoundToInt(colRow.y);
        return GetCube(c, r);
    }

    /// <summary>
    /// The cube at the row and column, row first; null off the board.
    /// </summary>
    public Cube GetCubeByRowCol(int row, int column)
    {
        return GetCube(column, row);
    }

    public CubeContainer cubeData { get { return this; } }

    public IEnumerable<Cube> Cubes { get { return table; } }

    /// <summary>
    /// The colours of the cubes around the cube, as (count, colour), the most common first; grey and
    /// the cube's own colour left out.
    /// </summary>
    public List<Pair<int, Colour>> GetColourRunsAtCube(Cube cube)
    {
        return this.GetCubesSurrounding(cube)
            .Where(c => c.colour != cube.colour && !ColourUtils.IsInvalidOrGrey(c.colour))
            .GroupBy(c => c.colour)
            .Select(g => new Pair<int, Colour>(g.Count(), g.Key))
            .OrderByDescending(p => p.First)
            .ToList();
    }

    public Cube GetCube(int column, int row)
    {
        // Out-of-range indices return null instead of throwing.
        if (row < 0 || row >= table.Rows || column < 0 || column >= table.Cols) {
            return null;
        } else {
            return table[column, row];
        }
    }

    /// <summary>
    /// Finds the cubes in a specified row range
    /// </summary>
    /// <param name="row">The row to grab</param>
    /// <returns>The groups of cubes at the given row.</returns>
    public List<Cube> GetCubesInRow(int row)
    {
        if (row < 0 || row >= table.Rows) {
            Debug.LogError("Index out of range!");
        }

        return table.GetRow(row);
    }

    public List<Cube> GetCubesInColumn(int column)
    {
        if (column < 0 || column >= table.Cols) {
            Debug.LogError("Index out of range! Looking for column " + column + " but there's only " + table.Cols + " columns.");
        }

        return table.GetCol(column);
    }

    public void moveCubesDistanceFromCurrentPosition(List<Cube> cubes, Vector3 dist)
    {
        foreach (Cube cube in cubes) {
            Vector3 newPosition = cube.gameObject.transform.localPosition;
            newPosition.x += dist.x;
            newPosition.y += dist.y;
            newPosition.z += dist.z;

            cube.gameObject.transform.localPosition = newPosition;
        }
    }
    public void moveCubesDistanceFromRestingPosition(List<Cube> cubes, Vector3 dist)
    {
        foreach (Cube c in cubes) {
            c.transform.localPosition = c.lastRestPosition + dist;
        }

        // because the cubes will be updated to find correct rows / cols next,
        // (as that's how we store it for more efficient comparison etc)
        // wrap the cubes first.
        cubeWrapper.WrapCubes(this, cubes);

        // Table slots are written only after wrapping, because the wrap sets each cube's final
        // column and row.
        foreach (Cube c in cubes) {
            table[c.column, c.row] = c;
        }
    }

    public Bounds GetBoundsOfBoard()
    {
        // The bounds span first to last cube centre in local space, with cube 0 at the origin. For
        // example, 5 columns at spacing 10 give width 40, centred at 20.
        float w = (numberOfColumns - 1) * cellSpacing;
        float h = (numberOfRows - 1) * cellSpacing;
        Vector3 size = new Vector3(w, 50, h);
        Vector3 center = size * 0.5f;
        return new Bounds(center, size);
    }

    public void SnapCubesToCurrentCells(IEnumerable<Cube> cubes)
    {
        foreach (Cube cube in cubes) {
            cube.transform.localPosition = FindLocalPositionOfCubesFromIndex(cube.column, cube.row);
            cube.lastRestPosition = cube.transform.localPosition;
            cube.transform.localScale = cube.baseScale;
            // Scale is reset to baseScale either way. Only a running scale-up is stopped.
            if (cube.IsScalingUp) {
                cube.StopScaling();
            }
        }
        CubesDidChange();
    }

    public void BringCubesToRest(IEnumerable<Cube> cubes)
    {
        List<Cube> cs = new List<Cube>(cubes);

        // 1. we must snap our cube local positions so that the
        // board is clean and predictable
        foreach (Cube cube in cs) {
            cube.ComeToRest();
            table[cube.column, cube.row] = cube;
            cube.transform.localScale = cube.baseScale;
            if (cube.IsScalingUp) {
                cube.StopScaling();
            }
        }

        CubesDidChange();
    }

    public Vector3 snapZToNearestRow(Vector3 v)
    {
        // For example, z 23 with spacing 10 becomes round(2.3) × 10 = 20.
        v.z = Mathf.Round(v.z / _cellSpacing) * _cellSpacing;
        return v;
    }

    public Vector3 snapXToNearestColumn(Vector3 v)
    {
        v.x = Mathf.Round(v.x / _cellSpacing) * _cellSpacing;
        return v;
    }

    public ColRow FindTableIndexOfCubePos(Vector3 localPos)
    {
        // While we could just truncate the toInt here, we want
        // predictable calculation that doesn't change depending on cast mode.
        float recipCellSpacing = 1.0f / _cellSpacing;

        ColRow cr = new ColRow();
        // ignore y component of position for now.
        cr.col = MathUtils.RoundToIntWithBias(localPos.x * recipCellSpacing);
        cr.row = MathUtils.RoundToIntWithBias(localPos.z * recipCellSpacing);

        return cr;
    }

    public ColRow FindTableIndexOfCubePosWrapped(Vector3 localPos)
    {
        // Positions past the edges are mapped back onto the board.
        return FindTableIndexOfCubePos(localPos).Wrapped(numberOfColumns, numberOfRows);
    }

    public Vector3 FindLocalPositionOfCubesFromIndex(int column, int row)
    {
        return new Vector3(((float)column) * cellSpacing, 0, ((float)row) * cellSpacing);
    }

    /// <summary>
    /// Swaps the positions of the two cells at the given row and column values.
    /// Note: You can set willReposition to false if you plan to do further 
    /// logic and don't want the cubes to move.
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <param name="willReposition"></param>
    public void SwapCubes(Cube first, Cube second, bool willReposition = true)
    {
        // Swap cubes in our table first.
        table[first.column, first.row] = second;
        table[second.column, second.row] = first;

        // Save indexes
        int firstRow = first.row;
        int firstCol = first.column;
        int secondRow = second.row;
        int secondCol = second.column;

        first.MoveToRow(secondRow, willReposition);
        first.MoveToColumn(secondCol, willReposition);
        // The cubes are now looking at the new index, wait until everything has been updated to get local positions.

        second.MoveToRow(firstRow, willReposition);
        second.MoveToColumn(firstCol, willReposition);

        if (willReposition) {
            first.ComeToRest();
            second.ComeToRest();
        }
    }

    public Vector2 GetShortestTableDisplacementToGroup(List<Cube> targetGroup, Cube origin)
    {
        Vector2 smallestDist = Vector2.zero;
        float smallestMagnitude = float.MaxValue;

        foreach (Cube m in targetGroup) {
            Vector2 dist = GetTableDisplacementToCube(m, origin);
            // Squared length is enough for comparison. Ties keep the earlier cube, and an empty
            // group returns zero.
            float mag = dist.sqrMagnitude;
            if (mag < smallestMagnitude) {
                smallestMagnitude = mag;
                smallestDist = dist;
            }
        }

        return smallestDist;
    }

    public Vector2 GetTableDisplacementToCube(Cube destination, Cube origin)
    {
        // This is a plain index difference, with no wrapping around the board edges.
        return new Vector2(destination.column - origin.column, destination.row - origin.row);
    }

	public void PrintGroups()
	{
		IEnumerable<CubeGroup> groups = CubeContainerUtils.GetAllGroups(this, null);
		foreach (CubeGroup group in groups) {
			string groupLog = string.Empty;
			foreach (Cube cube in group) {
				groupLog += cube;
			}
			Debug.Log("Group: " + groupLog);
		}
	}
}
