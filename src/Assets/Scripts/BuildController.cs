/*
 * Turns mouse and touch input into placing, grabbing, moving and releasing grid cells, and tracks
 * a camera drag vector, as a Unity singleton. Each frame Update dispatches on
 * StateController.CurrentState. In idle, holding the button raycasts, selects the cell under the
 * pointer and builds up hold time and drag, and a long enough hold on a block grabs it and
 * switches to build. In build, every change of the pointer's grid position creates a new cell or
 * moves the selected one, checked by GetLicence, and the BuildStateEnded event calls Release to
 * commit. Grid sizes, roads, building lists and settings are static and shared, and Start must run
 * before Initialize or isInsideGrid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildController : Singleton.Singleton<BuildController>
{
    // =========================== PROPERTIES ===============================

    public State _DebugState;

    // =========================== CLASS DEPENDENCIES ===============================
    private EconomyController economy;
    private ProgressController progress;
    private LongTapController longTap;


    // =========================== MAIN FIELDS ======================================
    static public List<Building> HouseBuildingList = new List<Building>();
    static public List<MarketBuilding> MarketBuildingList = new List<MarketBuilding>();
    static private SettingsData settings;
    static public int GridX, GridY, GridZ;
    private Grid grid;
    public static int BlocksCount;
    public static Road[,] Roads;

    static private bool navigationEnabled = true;
    static private bool editingEnabled = true;

    private bool _cellSelected;
    private Cell _currentCell;
    private Structure prevStructure;
    private Cell lastBuildedCell;

    /// <summary>
    /// Builds a new list on every read, with markets first and then houses, so callers may change
    /// it freely but pay an allocation each time.
    /// </summary>
    public static List<Building> BuildingList
    {
        get
        {
            List<Building> buildings = new List<Building>();
            foreach (MarketBuilding mb in MarketBuildingList)
            {
                buildings.Add(mb);
            }
            foreach (Building b in HouseBuildingList)
            {
                buildings.Add(b);
            }

            return buildings;
        }
    }

    /// <summary>
    /// Searches only the house list, so markets with the same currency are never returned.
    /// </summary>
    public static List<Building> Buildings(Currency cur)
    {
        return HouseBuildingList.FindAll(x => x.Currency == cur);
    }

    /// <summary>
    /// The getter also requires the tutorial to have unlocked navigation, so setting true can still
    /// read back false.
    /// </summary>
    public static bool NavigationEnabled
    {
        get
        {
            return navigationEnabled && Singleton.Singleton<TutorialModel>.Instance.IsNavigationUnlocked;
        }
        set
        {
            navigationEnabled = value;
        }
    }

    /// <summary>
    /// Same pattern as NavigationEnabled, combined with the tutorial's editing unlock.
    /// </summary>
    public static bool EditingEnabled
    {
        get
        {
            return editingEnabled && Singleton.Singleton<TutorialModel>.Instance.IsEditingUnlocked;
        }
        set
        {
            editingEnabled = value;
        }
    }

    public static Currency SelectedSpecialization { get; set; }

    private Camera mainCamera;

    private PlayerPreferences prefs { get { return ProgressController.PlayerData.Prefs; } }

    public Vector3Int currentPos;
    private Vector3Int cachedPos;

    /// <summary>
    /// Added upward to a ground hit point before rounding, so ground hits are measured from half a
    /// unit above the surface.
    /// </summary>
    private const float GroundDetectionOffset = 0.5f;
    public RaycastHit levelHit;
    public RaycastHit HitOnGround;

    private int AreaLayer;
    private int InputAggregatorLayer;
    private int IgnoreRaycastCustomLayer;
    /// <summary>
    /// Raycast mask that includes every layer except InputAggregator, IgnoreRayCastCustom and
    /// Ignore Raycast (built in Start).
    /// </summary>
    private int compositeMask;


    private float currentHoldTime;
    /// <summary>
    /// While false, the next defineDrag call captures fresh screen and world anchor positions for
    /// the drag.
    /// </summary>
    public static bool hasMousePositionCached = true;
    private Vector3 cachedMouseCanvasPosition = Vector3.zero;
    private Vector3 cachedMouseWorldPosition = Vector3.zero;
    /// <summary>
    /// World-space offset from the press anchor to the pointer's current ground hit, decayed by
    /// reduceDrag.
    /// </summary>
    public static Vector3 Drag;
    private Vector3 MouseWorldPosition = Vector3.zero;



    public static StructureTypes selectedItemType;





    public Cell CurrentCell
    {
        get
        {
            return _currentCell;
        }
    }

    /// <summary>
    /// Clears both the cell and the flag; CellSelected is what the state methods test.
    /// </summary>
    public void Deselect()
    {
        _currentCell = null;
        _cellSelected = false;
    }



    /// <summary>
    /// A null cell is logged as an exception and leaves the current selection unchanged.
    /// </summary>
    public void Select(Cell cell)
    {
        if (cell == null)
        {
            Debug.LogException(new System.Exception("value is null"));
            return;
        }

        _currentCell = cell;
        _cellSelected = true;
    }

    private bool CellSelected
    {
        get
        {
            return _cellSelected;
        }
    }

    /// <summary>
    /// With nothing recorded yet, falls back to the last cell of the last building in BuildingList,
    /// where houses come after markets.
    /// </summary>
    public Cell LastBuildedCell
    {
        get
        {
            if (lastBuildedCell == null)
            {
                return BuildingList.GetLast().Cells.GetLast();
            }
            return lastBuildedCell;
        }
        set
        {
            lastBuildedCell = value;
        }
    }

    // =========================== METHODS ===============================
    #region Lifecycle

    private void Start()
    {
        // CELL CONTROLLERS

        grid = SP.Get<Grid>();
        // Stored statically because the static isInsideGrid overloads read GridBordersOffset from
        // it.
        settings = Settings.Data;

        economy = Singleton.Singleton<EconomyController>.Instance;
        progress = Singleton.Singleton<ProgressController>.Instance;
        longTap = FindObjectOfType<LongTapController>();

        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        // CELL MANAGING METHODS
        currentHoldTime = 0;

        AreaLayer = LayerMask.NameToLayer("Ground");
        InputAggregatorLayer = LayerMask.NameToLayer("InputAggregator");
        IgnoreRaycastCustomLayer = LayerMask.NameToLayer("IgnoreRayCastCustom");
        // Combines the three excluded layer bits and inverts them, giving a mask that hits every
        // other layer.
        compositeMask = ~(1 << InputAggregatorLayer | 1 << IgnoreRaycastCustomLayer | 1 << LayerMask.NameToLayer("Ignore Raycast"));

        // Each subscription is undone in OnDestroy, so the handlers do not outlive this object.
        Events.BuildStateStarted.Subscribe(onBuildStateStarted);
        Events.BuildStateEnded.Subscribe(onBuildStateEnded);
        Events.LevelCleared.Subscribe(onLevelCleared);
    }


    private void OnDestroy()
    {
        Events.BuildStateStarted.Unsubscribe(onBuildStateStarted);
        Events.BuildStateEnded.Unsubscribe(onBuildStateEnded);
        Events.LevelCleared.Unsubscribe(onLevelCleared);
    }

    private void onLevelCleared()
    {
        SelectedSpecialization = Currency.Soft;
    }

    private void onBuildStateStarted()
    {
        NavigationEnabled = false;
    }

    private void onBuildStateEnded()
    {
        NavigationEnabled = true;
        // Commits or abandons whatever cell is still held when the build state ends.
        Release();
    }

    private void Update()
    {
        // State handling runs before drag decay, so the decay sees the drag set this frame.
        HandleState();
        reduceDrag();
    }

    public void CheatAlotMoney()
    {
        // Grants a large amount of every wallet's currency, but only in debug builds.
        if (Debug.isDebugBuild)
        {
            foreach (Wallet wallet in World.CurrentCity.Bank.Wallets)
            {
                economy.Change(1000000000, wallet.Currency);
            }
        }
    }




    #endregion Lifecycle

    #region main methods

    /// <summary>
    /// Logs the internals of the block under the pointer; it assumes the grid holds a Block at the
    /// hit object's truncated position.
    /// </summary>
    private void debugRayCast()
    {
        if (levelHit.transform.tag != "Ground")
        {
            Block instance = grid.Get<Block>((int)levelHit.transform.position.x, (int)levelHit.transform.position.y, (int)levelHit.transform.position.z);
            Debug.Log("Block Relation is: " + instance.Relation);
            Debug.Log("BlockList Count = " + instance.Building.Cells.Count);
            Debug.Log(("Relations:@LeftBlock = " + instance.LeftBlock + "@RightBlock = " + instance.RightBlock + "@ForwardBlock = " + instance.ForwardBlock + "@BackwardBlock = " + instance.BackwardBlock + "@").Replace("@", "@" + System.Environment.NewLine));
            Debug.Log("DoorWallIndex is " + instance.DoorWallIndex);
            Debug.Log("AvailableSidesList.Count is " + instance.Materializer.AvailableSidesList.Count);
            foreach (Materializer.wallSide item in instance.Materializer.AvailableSidesList)
            {
                Debug.Log("wallside " + item);
            }
            Debug.Log("Is Tile Narrow : " + instance.Materializer.isTileNarrow);
            Debug.Log("Rotation is :" + instance.Rot);
            Debug.Log("DecorList.Count is :" + instance.decore.Count);
            Debug.Log("block Rot is: " + instance.Rot);
            Debug.Log("Specialization is : " + instance.Building.Currency);
            Debug.Log("Block assets is " + instance.environmentAssets.Count);
            Debug.Log("BlockLinks count is " + instance.BlockLinks.Count);
        }
    }

    /// <summary>
    /// Float sizes are truncated to ints; Roads covers only the X by Z plane, and any old selection
    /// is cleared.
    /// </summary>
    public void Initialize(Vector3 GridSize)
    {
        GridX = (int)GridSize.x;
        GridY = (int)GridSize.y;
        GridZ = (int)GridSize.z;
        grid.Initialize(GridX, GridY, GridZ);
        Roads = new Road[GridX, GridZ];

        Deselect();
    }

    /// <summary>
    /// Building, Wall and Market all produce a Block; Decoration constructs a lamp and returns
    /// whatever the grid then holds at pos, and unknown types log and return null.
    /// </summary>
    public Cell CreateCell(StructureTypes type, Vector3Int pos)
    {
        switch (type)
        {
            case (StructureTypes.Building):
                {
                    return new Block(pos, type);
                }
            case (StructureTypes.Wall):
                {
                    return new Block(pos, type);
                }
            case (StructureTypes.Market):
                {
                    return new Block(pos, type);
                }
            case (StructureTypes.Decoration):
                {
                    string prefabName = "Lamp";
                    new Decoration(pos, prefabName);
                    return grid.Get(pos);
                }
            default:
                {
                    Debug.Log("Wrong object type:" + type);
                    return null;
                }
        }
    }

    #endregion main methods


    #region Game State
    private void HandleState()
    {
        switch (StateController.CurrentState)
        {
            case (State.build):
                {
                    BuildState();
                    break;
                }
            case (State.idle):
                {
                    IdleState();
                    break;
                }
            case (State.ui):
                {
                    UiState();
                    break;
                }
        }
    }

    #region state methods

    /// <summary>
    /// Work happens only when the pointer's grid position changes: with no selection a new cell is
    /// created at the new position, otherwise the held cell is moved there.
    /// </summary>
    private void BuildState()
    {
        rayCast();
        // A raycast miss sets currentPos to Vector3Int.down, which counts as a change and then
        // fails the y > 0 bound check, so the cell is deselected.
        if (cachedPos != currentPos)
        {
            cachedPos = currentPos;
            if (!CellSelected)
            {
                CreateNewCell(currentPos);
            }
            else
            {
                MoveCell(currentPos);
            }
        }

        // Only switches back to idle; the commit itself runs from onBuildStateEnded.
        if (Input.GetMouseButtonUp(0))
        {
            StateController.CurrentState = State.idle;
        }
    }

    /// <summary>
    /// Grabbing needs the pointer on a Block-tagged object, EditingEnabled, and a hold longer than
    /// HoldTime plus HoldDelayTime.
    /// </summary>
    private void IdleState()
    {
        if (Input.GetMouseButton(0))
        {
            rayCast();
            SelectCell();
            defineDrag();

            if (levelHit.transform == null)
            {
                return;
            }
            if (levelHit.transform.tag == "Block")
            {
                if (currentHoldTime > settings.HoldTime + settings.HoldDelayTime && EditingEnabled)
                {
                    GrabCell();
                }
            }
        }
        // On release all press state is reset, and the cell gets a Touch only if the pointer
        // stayed within the tap radius.
        if (Input.GetMouseButtonUp(0))
        {
            longTap.IsLongTapPressing = false;
            hasMousePositionCached = false;
            currentHoldTime = 0;
            if (CellSelected && !isTapTshreshholdExceeded())
            {
                CurrentCell.Touch();
            }
            Deselect();
        }

    }

    /// <summary>
    /// Grab decides whether the cell can be picked up; on success the cell is re-read from the grid
    /// at its old position, build state starts and the bin is shown.
    /// </summary>
    private void GrabCell()
    {
        currentHoldTime = 0;
        selectedItemType = CurrentCell.Type;
        Vector3Int selectedPos = CurrentCell.Pos;
        currentPos = selectedPos;
        if (CurrentCell.Grab())
        {
            Select(grid.Get(selectedPos));
            StateController.CurrentState = State.build;
            Events.BlockMoved.Publish();
            longTap.IsLongTapPressing = false;
            UiController.Instance.DisplayBin();
        }
    }

    private void UiState()
    {

    }
    #endregion state methods


    /// <summary>
    /// OnLeave fires only when the held cell now belongs to a different structure than on the last
    /// accepted move; callers must have a selected cell.
    /// </summary>
    private void LeaveStructure()
    {
        if (prevStructure != null && CurrentCell.Structure != prevStructure)
        {
            prevStructure.OnLeave();
        }
    }

    /// <summary>
    /// The cell is moved even when the licence is denied, receiving the licence; an allowed move
    /// reselects from the grid at the new position and updates prevStructure, while a denied one
    /// drops the selection.
    /// </summary>
    private void MoveCell(Vector3Int pos)
    {

        Licence license = GetLicence(pos);
        CurrentCell.Move(pos, license);
        if (license.IsAllowed)
        {
            Select(grid.Get(pos));
            Events.BlockMoved.Publish();
            LeaveStructure();
            prevStructure = CurrentCell.Structure;
        }
        else
        {
            Deselect();
        }

    }

    /// <summary>
    /// Bounds are checked before obstacles, so an out-of-grid position always reports
    /// OutOfGridBounds.
    /// </summary>
    private Licence GetLicence(Vector3Int pos)
    {
        if (!isInsideGrid(pos))
        {
            return Licence.Denied(Build.DenyReasons.OutOfGridBounds);
        }
        else if (isPlacedOnObstacle())
        {
            return Licence.Denied(Build.DenyReasons.OnLevelObstacle);
        }
        else
        {
            return Licence.Accepted();
        }
    }

    /// <summary>
    /// Does nothing without a selection; otherwise hold time, selection and prevStructure are
    /// always reset, whether or not the cell's own Release allowed the placement.
    /// </summary>
    private void Release()
    {
        if (!CellSelected)
            return;
        if (CurrentCell.Release().IsAllowed)
        {
            LastBuildedCell = CurrentCell;

            Events.BlockBuilded.Publish();
        }
        else
        {
            LeaveStructure();
        }
        currentHoldTime = 0;
        Deselect();
        prevStructure = null;
    }

    /// <summary>
    /// Uses the hit object's position rather than the hit point, so clicking anywhere on a block
    /// selects that block's cell; a position outside the grid leaves the selection as it was.
    /// </summary>
    private void SelectCell()
    {
        if (levelHit.transform == null)
        {
            return;
        }
        Vector3Int pos = Vector3Int.RoundToInt(levelHit.transform.position);
        if (!isInsideGrid(pos))
        {
            return;
        }
        Cell cell = grid[pos.x, pos.y, pos.z];

        if (cell != null)
        {
            Select(cell);
        }
        else
        {
            Deselect();
        }
    }

    /// <summary>
    /// Screen-pixel distance from the press anchor; with threshold 10, a move of (6,8) gives 10,
    /// which is not greater, so it still counts as a tap.
    /// </summary>
    public bool isTapTshreshholdExceeded()
    {
        if (Vector3.Magnitude(Input.mousePosition - cachedMouseCanvasPosition) > settings.TapRadiusThreshold)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Casts up to 100 units through compositeMask and stores the hit in levelHit for the other
    /// methods.
    /// </summary>
    private void rayCast()
    {
        Ray cameraRay = mainCamera.ScreenPointToRay(Input.mousePosition);

        bool isHit = Physics.Raycast(cameraRay, out levelHit, 100f, compositeMask);

        if (isHit)
        {
            if (settings.canDebugRayCast)
            {
                debugRayCast();
            }
            currentPos = GetPointerGridPos(levelHit);
        }
        else
        {
            currentPos = Vector3Int.down;
        }
    }

    /// <summary>
    /// Re-anchors the drag at the current pointer and last ground hit, and clears the cached flag
    /// so the next defineDrag anchors again.
    /// </summary>
    public void ClearCachedMousePos()
    {
        Drag = Vector3.zero;
        hasMousePositionCached = false;
        cachedMouseCanvasPosition = Input.mousePosition;
        cachedMouseWorldPosition = HitOnGround.point;
    }

    /// <summary>
    /// Ground hits come only from the InputAggregator layer; when navigation is disabled, both drag
    /// and hold-time updates are skipped.
    /// </summary>
    private void defineDrag()
    {
        bool isHits = false;
        Ray cameraRay = mainCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(cameraRay, out HitOnGround, 100f, 1 << InputAggregatorLayer))
        {
            isHits = true;
        }

        if (!hasMousePositionCached)
        {
            hasMousePositionCached = true;
            cachedMouseCanvasPosition = Input.mousePosition;
            if (isHits) cachedMouseWorldPosition = HitOnGround.point;
        }

        if (!NavigationEnabled)
            return;

        // A missed ground ray keeps the previous world position, so Drag does not jump.
        if (isHits) MouseWorldPosition = HitOnGround.point;

        Drag = (cachedMouseWorldPosition - MouseWorldPosition);
        Vector3 mouseCanvasDelta = cachedMouseCanvasPosition - Input.mousePosition;

        float dragFactor = mouseCanvasDelta.magnitude;//маленькое число означает слабое смещение мыши, притаскивает Drag к 0 довольно быстро 
        dragFactor = dragFactor / Screen.width;

        // While the pointer stays within the tap radius hold time grows, and the long-tap flag
        // turns on once it passes HoldDelayTime over a selected Block.
        if (!isTapTshreshholdExceeded())
        {
            currentHoldTime += Time.deltaTime;

            if (levelHit.transform == null)
            {
                return;
            }
            // Multi-touch on mobile leaves the long-tap flag unchanged.
            if (Application.isMobilePlatform && Input.touchCount > 1)
                return;

            Block block = CurrentCell as Block;
            if (block != null)
            {
                if (currentHoldTime > settings.HoldDelayTime)
                {
                    if (currentHoldTime > 0)
                    {
                        longTap.IsLongTapPressing = true;
                    }
                    else
                    {
                        longTap.IsLongTapPressing = false;
                    }
                }
            }
            else
            {
                longTap.IsLongTapPressing = false;
            }
        }
        else
        {
            longTap.IsLongTapPressing = false;
        }
    }

    /// <summary>
    /// Drag decays when the button is up, in ui or build state, or on the idle press frame; with
    /// factor 0.9 a magnitude of 0.11 becomes 0.099 and is then zeroed and de-anchored.
    /// </summary>
    private void reduceDrag()
    {//притормаживает
        if (!Input.GetMouseButton(0) ||
            (
                (StateController.CurrentState == State.ui || StateController.CurrentState == State.build || (StateController.CurrentState == State.idle && Input.GetMouseButtonDown(0)))
            )
        )
        {
            Drag *= settings.DragReduceFactor;

            if (Drag.magnitude <= 0.1)
            {
                Drag = Vector3.zero;
                hasMousePositionCached = false;
            }
        }
    }

    /// <summary>
    /// A Block hit yields the neighbouring cell on the face that was hit, e.g. a block at (3,1,4)
    /// hit on top with normal (0,1,0) gives (3,2,4); a Roof yields its own cell.
    /// </summary>
    public Vector3Int GetPointerGridPos(RaycastHit hit)
    {
        Vector3 pos;
        Transform hitTransform = hit.transform;
        if (hitTransform.CompareTag("Ground"))
        {
            pos = hit.point + Vector3.up * GroundDetectionOffset;
        }
        else if (hitTransform.CompareTag("Block"))
        {
            pos = hitTransform.position + hit.normal;
        }
        else if (hitTransform.CompareTag("Roof"))
        {
            pos = hitTransform.position;
        }
        else
        {
            pos = hit.point;
        }
        return Vector3Int.RoundToInt(pos);
    }

    /// <summary>
    /// An obstacle means the last pointer ray hit an object tagged LevelBound.
    /// </summary>
    private bool isPlacedOnObstacle()
    {
        if (levelHit.transform != null)
        {
            return levelHit.transform.tag == "LevelBound";
        }
        else
            return false;
    }



    /// <summary>
    /// СОЗДАТЬ НОВЫЙ ДОМ В ПОЗИЦИИ
    /// </summary>
    public void CreateNewCell(Vector3Int pos)
    {
        // The cell type comes from the static selectedItemType; if CreateCell returns null, Select
        // logs it.
        Debug.Log("CreateNewCell");

        if (IsValid(pos))
        {
            Cell cell = CreateCell(selectedItemType, pos);

            Select(cell);
        }
        else
        {
            Deselect();
        }

    }

    private bool IsValid(Vector3Int pos)
    {
        return isInsideGrid(pos)
            && !isPlacedOnObstacle();
    }

    #endregion Game State


    /// <summary>
    /// Spawns one building at a free position every 0.05 s after a 0.1 s delay.
    /// </summary>
    [ContextMenu("Debug Free Position")]
    public void _DebugFreePosition()
    {
        InvokeRepeating("_debugCreateBuilding", 0.1f, 0.05f);
    }

    private void _debugCreateBuilding()
    {
        SpawnSingletone(GetFreePosition());
    }

    /// <summary>
    /// Picks random cells whose 3x3 neighbourhood is empty, then repeats while a ray from the cell
    /// toward the camera hits anything. Both loops share one counter capped at 100, and when the
    /// cap is passed the last candidate is returned at height 1.
    /// </summary>
    public Vector3Int GetFreePosition()
    {
        int maxIterations = 100;
        int iterations = 0;
        Vector2Int pos = Vector2Int.zero;
        Ray ray = new Ray();
        do
        {
            iterations++;
            if (iterations > maxIterations) { break; }

            do
            {
                iterations++;
                if (iterations > maxIterations) { break; }
                pos = GetRandomPosition(true);
            }
            while (!isCellHasBuffer(pos));

            // Scaling only lengthens the direction vector; the raycast itself is limited to 255
            // units.
            Vector3 headingDirection = (CameraController.Instance.MainCamera.transform.position - CameraController.Instance.transform.position) * 100;

            ray = new Ray(new Vector3(pos.x, 1, pos.y), headingDirection);
        }
        while (Physics.Raycast(ray, 255f));
        if (iterations > maxIterations)
        {
            Debug.LogWarning("Iterations limit exceded");
            return new Vector3Int(pos.x, 1, pos.y);
        }

        else
        {
            return Vector3Int.RoundToInt(ray.origin);
        }

    }

    /// <summary>
    /// True only when all nine cells around pos are empty; a position outside the grid bounds skips
    /// the check and returns true.
    /// </summary>
    private bool isCellHasBuffer(Vector2Int pos)
    {
        if (isInsideGrid(pos))
        {
            for (int i = pos.x - 1; i <= pos.x + 1; i++)
            {
                for (int j = pos.y - 1; j <= pos.y + 1; j++)
                {
                    if (grid.Get(new Vector2Int(i, j)) != null)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Safe-area mode uses a border of 6 and up to 20 tries, otherwise the configured border and
    /// one try; it then falls back to an unchecked random available cell.
    /// </summary>
    private Vector2Int GetRandomPosition(bool isInSafeArea = false)
    {
        int gridBorderOffSet = isInSafeArea ? 6 : Settings.Data.GridBordersOffset;
        int iterations = isInSafeArea ? 20 : 1;
        int iteration = 0;
        while (iteration < iterations)
        {
            iteration++;
            int index = Rand.NextInSequence(0, World.CurrentCity.AvailableCells.Count - 1);
            if (isInsideGrid(World.CurrentCity.AvailableCells[index], gridBorderOffSet))
            {
                return World.CurrentCity.AvailableCells[index];
            }
        }
        int fallbackIndex = Rand.NextInSequence(0, World.CurrentCity.AvailableCells.Count - 1);
        return World.CurrentCity.AvailableCells[fallbackIndex];
    }

    /// <summary>
    /// One radius is used on both axes with independent signs, so candidates lie on diagonals:
    /// center (10,1,10) with radius 3 gives (13,13), (13,7), (7,13) or (7,7). After 25 misses it
    /// returns center plus maxRadius without checks.
    /// </summary>
    public Vector3Int GetFreePosition(Vector3Int center, int maxRadius)
    {
        int maxIterations = 25;
        Vector2Int pos = new Vector2Int();
        for (int i = 0; i < maxIterations; i++)
        {
            int minimumRadius = 2;
            int radius = Rand.NextInSequence(minimumRadius, maxRadius);
            Debug.Log(radius);
            int sign = Rand.NextBoolInSequence(50) ? 1 : -1;

            pos = new Vector2Int(center.x + radius * sign, center.z + radius * (Rand.NextBoolInSequence(50) ? 1 : -1));
            Debug.Log(pos.x + " " + pos.y);
            if (World.CurrentCity.AvailableCells.Contains(pos) && isInsideGrid(pos))
            {
                if (grid.Get(pos) == null)
                {
                    return new Vector3Int(pos.x, 1, pos.y);
                }
                continue;
            }
        }
        return new Vector3Int(center.x + maxRadius, 1, center.z + maxRadius);
    }

    /// <summary>
    /// Searches within radius 3 around the first cell of the first entry in BuildingList, where
    /// markets come first.
    /// </summary>
    public Vector3 GetPositionForMarket()
    {
        return GetFreePosition(BuildingList.FirstOrDefault().Cells.FirstOrDefault().Pos, 3);
    }

    /// <summary>
    /// The specialization is set before the cell is created; a type whose cell is not a Block gives
    /// null here.
    /// </summary>
    public Block SpawnSingletone(Vector3Int pos, Currency cur = Currency.Soft, StructureTypes type = StructureTypes.Building)
    {
        SelectedSpecialization = cur;
        Block block = CreateCell(type, pos) as Block;
        block.OnBuildSuccess();

        return block;
    }

    public Block SpawnSingletone(StructureTypes type = StructureTypes.Building)
    {
        // ищем место
        Vector3Int camPos = Vector3Int.RoundToInt(CameraController.Instance.transform.position);
        // With three or fewer buildings it spawns near the camera pivot within radius 5, otherwise
        // anywhere free.
        Vector3Int pos = BuildingList.Count <= 3 ? GetFreePosition(camPos, 5) : GetFreePosition();
        return SpawnSingletone(pos, Currency.Soft, type);
    }

    /// <summary>
    /// Every block position is spawned separately with its building's currency.
    /// </summary>
    private void PlaceBuildings(BuildingData[] buildings)
    {
        foreach (BuildingData building in buildings)
        {
            Currency Cur = building.Currency;
            foreach (var position in building.BlockPositions)
            {
                SpawnSingletone(Vector3Int.RoundToInt(position), Cur);
            }
        }
    }

    /// <summary>
    /// x and z must lie in [offset, size - offset) and y strictly between 0 and GridY - 1; e.g.
    /// GridX 20 with offset 2 allows x from 2 to 17.
    /// </summary>
    static public bool isInsideGrid(Vector3Int pos)
    {
        int offset = settings.GridBordersOffset;
        return pos.x < (GridX - offset) && pos.x >= offset && pos.y < (GridY - 1) && pos.y > 0 && pos.z < (GridZ - offset) && pos.z >= offset;
    }
    /// <summary>
    /// The 2D form treats the vector's y as the grid's z.
    /// </summary>
    static public bool isInsideGrid(Vector2Int pos)
    {
        int offset = settings.GridBordersOffset;
        return pos.x < (GridX - offset) && pos.x >= offset && pos.y < (GridZ - offset) && pos.y >= offset;
    }

    static public bool isInsideGrid(int x, int y)
    {
        Vector2Int pos = new Vector2Int(x, y);
        return isInsideGrid(pos);
    }

    /// <summary>
    /// Same bounds as the settings-based overload, with the border offset passed in by the caller.
    /// </summary>
    static public bool isInsideGrid(Vector3Int pos, int offset)
    {
        return pos.x < (GridX - offset) && pos.x >= offset && pos.y < (GridY - 1) && pos.y > 0 && pos.z < (GridZ - offset) && pos.z >= offset;
    }
    static public bool isInsideGrid(Vector2Int pos, int offset)
    {
        return pos.x < (GridX - offset) && pos.x >= offset && pos.y < (GridZ - offset) && pos.y >= offset;
    }


}
