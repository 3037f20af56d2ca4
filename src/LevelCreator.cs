/*
 * Generates a tile level and builds it as scene objects. AwakeStuff drives each run. It fills the
 * BlockType grid levelData with Perlin-noise sand, empty and rock, draws ring-shaped pits, smooths
 * stray pit cells, clears spawn areas and places the teleporter, chests, crystals, shops and
 * monsters. CreateTerrain then turns levelData into prefab instances recorded in the static Block
 * grid _levelTable, and CreateEdges adds border overlays between differing neighbours. levelData
 * must be complete before CreateTerrain, and _levelTable before CreateEdges. Static lookups map
 * world positions to cells at two cells per world unit, with the cell row growing as world y
 * falls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent singleton. The first instance survives scene loads through DontDestroyOnLoad and
/// regenerates the level when a scene with index 1 or 4 loads; duplicates destroy themselves. The
/// grids and sizes are static, so other code can read them without a reference to the instance.
/// </summary>
public class LevelCreator : MonoBehaviour
{

    /// <summary>
    /// Set to the surviving object in Awake or OnLevelWasLoaded. Any later LevelCreator that finds
    /// it already set destroys itself.
    /// </summary>
    public static LevelCreator instance;

    /// <summary>
    /// Static copies of the grid size, set from _level_size_x and _level_size_y in AwakeStuff. The
    /// static lookups and every loop in this class read these, so they always use the grown size;
    /// the 128 initialisers only hold until the first generation.
    /// </summary>
    public static int _level_x_size = 128;
    public static int _level_y_size = 128;

    /// <summary>
    /// Working grid size: starts at the inspector value, and AwakeStuff overwrites it with the
    /// grown size each time it runs.
    /// </summary>
    public int _level_size_x = 128;
    public int _level_size_y = 128;
    // The sizes set on the component, before any growth.
    private int _baseLevelSizeX;
    private int _baseLevelSizeY;

    // The level Prefabs
    public GameObject _levelContainer;
    /// <summary>
    /// Its renderer bounds also give the block size: AwakeStuff reads the width into _blockSize,
    /// and CreateTerrain and AddMonster space cells by its width and height.
    /// </summary>
    public Transform _rockBlock;                                 // Bloks fill levelxy with these!
    public Transform _indestructibleBlock;
    public Transform _sandBlock;
    public Transform _pitBlock;
    public Transform _emptyBlock;
    /// <summary>
    /// Overlay prefab that CreateEdges instantiates on a cell to draw a border toward a differing
    /// neighbour; its SpriteRenderer gets a sprite from one of the three arrays below.
    /// </summary>
    public Transform _reuna;
    /// <summary>
    /// Indexed by edge pattern in CreateEdges: 0-7 for one side, 8-11 for two sides, 12 for a
    /// diagonal-only corner, 13 for three sides and 14 for four, so indices up to 14 are read. The
    /// ice-to-rock set is used when the neighbour is sand, ground-to-rock when it is empty,
    /// pit-to-anything when it is pit.
    /// </summary>
    public Sprite[] _iceToRockReunaSprites;
    public Sprite[] _groundToRockReunaSprites;
    public Sprite[] _pitToAnythingReunaSprites;
    /// <summary>
    /// Border tiles for CreateLevelEdges: indices 0-3 are picked at random along the sides, and
    /// index 4 is used at the four corners.
    /// </summary>
    public Sprite[] levelEdgeSprites;
    /// <summary>
    /// Enemy prefabs per world. CreateMonsterList cycles through the array that matches
    /// GameManager.ReturnWorldNumber(), starting at index 0.
    /// </summary>
    public Transform[] world1Enemies;
    public Transform[] world2Enemies;
    public Transform[] world3Enemies;
    public Transform[] world4Enemies;
    /// <summary>
    /// By use: AddCrystal instantiates _treasures[0], AddChest _items[0] and AddShop _items[1].
    /// </summary>
    public Transform[] _treasures;
    public Transform[] _items;
    /// <summary>
    /// Instantiated once per generation by SpawnEndTeleporter, at the cell it picks near the bottom
    /// of the grid.
    /// </summary>
    public Transform _levelEndPrefab;

    /// <summary>
    /// Copy of the _levelContainer prefab made in AwakeStuff. Every spawned object is parented
    /// under one of its children by index: 0 border tiles, 1 sand, 2 rock and pit, 3 chests, 4
    /// crystals, 5 monsters, 6 teleporter and shops, 7 empty cells. The prefab therefore needs at
    /// least eight children.
    /// </summary>
    private GameObject _levelContainerInstance;

    /// <summary>
    /// Player 1 start cell, chosen in AwakeStuff before any terrain is generated. The start
    /// clearing and the monster spawnSafeDistance are both measured from it.
    /// </summary>
    [HideInInspector]
    public int _player1StartPosX;
    [HideInInspector]
    public int _player1StartPosY;
    [HideInInspector]
    public int _player2StartPosX;
    [HideInInspector]
    public int _player2StartPosY;
    [HideInInspector]
    public int _player3StartPosX;
    [HideInInspector]
    public int _player3StartPosY;
    [HideInInspector]
    public int _player4StartPosX;
    [HideInInspector]
    public int _player4StartPosY;
    /// <summary>
    /// Cell chosen by SpawnEndTeleporter. SpawnChestsCrystalsMonsters keeps chests, crystals and
    /// shops out of the 5 x 5 cells centred on it, so the teleporter must be placed first.
    /// </summary>
    [HideInInspector]
    public int levelEndTeleporterXPlace;
    [HideInInspector]
    public int levelEndTeleporterYPlace;

    public static Transform _globalPlayerTransform;

    /// <summary>
    /// Runtime grid indexed [x, y], one Block per cell, rebuilt by CreateTerrain. It is static so
    /// GetBlockInThisPosition and DestroyBlocksFromCircleRange can read it without an instance.
    /// Cell (x, y) sits at world (x * block width, -y * block height).
    /// </summary>
    public static Block[,] _levelTable;

    /// <summary>
    /// Generation grid indexed [x, y]. Every generation step writes block types here, and
    /// CreateTerrain turns them into objects, so writes made after CreateTerrain create no objects.
    /// </summary>
    public BlockHandler.BlockType[,] levelData;

    /// <summary>
    /// Perlin sample origin. CalcNoise, CreateRocks and CreatePits each overwrite it with a random
    /// offset, so every pass and every generation samples a different patch of noise.
    /// </summary>
    private float xOrg = 1.2f;
    private float yOrg = 0.34f;
    /// <summary>
    /// Noise zoom. In CreateRocks the whole grid spans 11 noise units per axis; CalcNoise
    /// multiplies it by 0.75 across and 1.5 down, so its width spans 8.25 units and its height
    /// 16.5.
    /// </summary>
    public float scale = 11f;

    /// <summary>
    /// Threshold in CreateRocks and CreatePits: a cell whose biased noise exceeds it becomes rock
    /// (or pit), so raising it gives fewer rocks.
    /// </summary>
    public float sandAmount = 0.6f;

    /// <summary>
    /// Top band, as a fraction of the height, in which CreateRocks lowers the noise by up to
    /// startAreaStrength. With 128 rows the band is rows 0-38, and row 0 gets -38.4 / 89.6 = -0.43,
    /// so the start region gets few rocks.
    /// </summary>
    public float startAreaHeight = 0.3f;
    public float startAreaStrength = 1f;

    /// <summary>
    /// Bottom band that raises the noise. endArea = 1 - 0.5, so with 128 rows rows 64-127 get from
    /// +0 at row 64 up to 0.5 * 63 / 64 = +0.49 at row 127, giving more rock toward the bottom.
    /// </summary>
    public float endAreaHeight = 0.5f;
    public float endAreaStrength = 0.5f;

    /// <summary>
    /// CalcNoise makes a cell empty when its biased noise is below this value, and sand otherwise.
    /// </summary>
    public float emptyAmount = 0.3f;
    /// <summary>
    /// Top band for CalcNoise's bias. With 128 rows it covers rows 0-32, and with emptyAreaStrength
    /// 1 row 0 gets -0.33, so empty cells are more common near the top.
    /// </summary>
    public float emptyAreaHeight = 0.25f;
    public float emptyAreaStrength = 1f;

    /// <summary>
    /// Distance in cells from player 1's start cell that a monster spawn must exceed.
    /// </summary>
    public int spawnSafeDistance;
    
    /// <summary>
    /// Radii in cells of the discs cleared around monsters, teleporter, shops, chests and the
    /// player start. CreateEmptySpace keeps cells within radius - 0.05, so 2 clears a 3 x 3 square
    /// and 5 clears a disc of 69 cells.
    /// </summary>
    public int monsterEmptyTileRange = 3;
    public int teleporterEmptyTileRange = 5;
    public int shopEmptyTileRange = 6;
    public int chestEmptyTileRange = 2;
    public int playerEmptyTileRange = 5;
    
    /// <summary>
    /// Generation switches. sandFill false makes CalcNoise write only empty cells, and
    /// createEmptySpace false makes it write only sand. createPits false skips the two pit rings,
    /// and monsters false stops monster spawns.
    /// </summary>
    public bool sandFill = true;
    public bool createEmptySpace = true;
    public bool createPits = true;
    public bool monsters = true;

    /// <summary>
    /// Prefabs still available to AddMonster. CreateMonsterList fills it with one entry per monster
    /// to spawn, and AddMonster removes each entry it uses.
    /// </summary>
    List<Transform> levelEnemyList = new List<Transform>();

    /// <summary>
    /// Stamp for MakeEmptySpaceFromTable: entries of 3 become empty, so it clears a 5 x 5 square
    /// and leaves its four corners alone.
    /// </summary>
    int[,] _rockBlockForLevelSetup2 = new int[,]{ { 0, 3, 3, 3, 0 }, { 3, 3, 3, 3, 3 }, { 3, 3, 3, 3, 3 }, { 3, 3, 3, 3, 3 }, { 0, 3, 3, 3, 0 } };

    /// <summary>
    /// Target counts for SpawnChestsCrystalsMonsters. They act as caps, since each lattice cell
    /// there gets one attempt and a failed attempt is not retried.
    /// </summary>
    public int _numberOfMonsters;
    public int _numberOfCrystals;
    public int _numberOfChests;
    public int _numberOfShops;

    /// <summary>
    /// Prefab for the one-cell frame that CreateLevelEdges draws around the grid.
    /// </summary>
    public Transform levelEdgePrefab;

    /// <summary>
    /// When set, AwakeStuff skips noise, pits and spawns. It builds an open arena with four round
    /// pits near the corners instead.
    /// </summary>
    public bool bossFight;

    /// <summary>
    /// A nonzero value fixes player 1's start column, truncated to int, instead of a random one.
    /// </summary>
    public float playerDebugXPos = 0;

    /// <summary>
    /// Width of a block in world units, read from the rock prefab's renderer in AwakeStuff. 0.5
    /// matches the two-cells-per-unit mapping that the static lookups and CreateLevelEdges use as a
    /// fixed number.
    /// </summary>
    private static float _blockSize = 0.5f;

    /// <summary>
    /// True only between Awake and Start. OnLevelWasLoaded reruns AwakeStuff on the surviving
    /// instance when it is false.
    /// </summary>
    private bool _awakeRan = false;

	// Use this for initialization
	void Start ()
	{
        // Clearing the flag after startup lets the next scene load with index 1 or 4 regenerate
        // the level on this same instance.
        _awakeRan = false;
	}

    /// <summary>
    /// Claims the singleton and generates the level at once, or destroys this object if another
    /// instance already exists. Generation runs inside Awake, so the level is built before Start
    /// runs on any object in the scene.
    /// </summary>
    void Awake()
    {
        _awakeRan = true;
        // These are saved on every Awake. The surviving object never runs Awake again, so its base
        // stays the inspector size while _level_size_x grows.
        _baseLevelSizeX = _level_size_x;
        _baseLevelSizeY = _level_size_y;
        if (instance == null)
        {
            // Keeps this object, and the level it owns, alive across scene loads.
            DontDestroyOnLoad(transform.gameObject);
            instance = this;
            AwakeStuff();
        }
        else
        {
            // A LevelCreator placed in a later scene is removed, so the persistent one stays the
            // only generator.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs one full generation. The order matters: sizes and grids first, then ClearLevel, the
    /// container and the start cell. Next come the terrain passes, which only write levelData, and
    /// the spawners, which read levelData and the teleporter cell. CreateTerrain and
    /// CreateLevelEdges, which create the scene objects, run last.
    /// </summary>
    void AwakeStuff()
    {

        // Stored for GetBlockSize.
        _blockSize = _rockBlock.renderer.bounds.size.x;

        _globalPlayerTransform = transform.Find("/player");

        // The level grows by 4 cells per side for each teleport, e.g. timesTeleported = 3 gives
        // 140 x 140. The growth counts from the base size, as the instance survives scene loads.
        _level_size_x = _baseLevelSizeX + GameManager.timesTeleported * 4;
        _level_size_y = _baseLevelSizeY + GameManager.timesTeleported * 4;

        // Publishes the size to the static copies. Every loop below reads _level_x_size and
        // _level_y_size, so this must come before the grids are allocated.
        _level_x_size = _level_size_x;
        _level_y_size = _level_size_y;

        // Fresh arrays each generation, so a grown level gets larger grids.
        levelData = new BlockHandler.BlockType[_level_x_size, _level_y_size];

        // Same dimensions as levelData. ClearLevel fills it next, and CreateTerrain later replaces
        // each entry.
        _levelTable = new Block[_level_x_size, _level_y_size];

        // Tyhjennä Levelin taulukko. (Ei sotkua.)
        ClearLevel( );

        _levelContainerInstance = Instantiate(_levelContainer, transform.position, Quaternion.identity) as GameObject;

        // A value of 1 puts the first pit ring in the top-left quarter and the second in the
        // bottom-right; 0 puts them bottom-left and top-right. Row 0 is the top of the level.
        int randomZeroOrOne = Random.Range(0, 2); // Things left and right

        // A debug column skips the pit check. Row 4 with a check window of rows 2-5 keeps the
        // window in bounds either way.
        if (playerDebugXPos != 0)
        {
            _player1StartPosX = (int) playerDebugXPos;
            // The random path below also uses row 4, so the start is always near the top.
            _player1StartPosY = 4;
        }
        else
        {
            bool lvlOK = false;

            // levelData holds only empty cells from ClearLevel here, so no pit can reject a
            // candidate. The column range 3 to size - 4 keeps the 4 x 4 check window inside the
            // grid.
            while (!lvlOK)
            {
                _player1StartPosX = Random.Range(3, _level_x_size - 3);
                _player1StartPosY = 4;

                if (CheckIfPositionOk(_player1StartPosX, _player1StartPosY))
                {
                    lvlOK = true;
                }
            }
        }

        // Looked up by name. Both branches below position it through its PlayerHandler component,
        // so the object needs one.
        GameObject _player1 = GameObject.Find("player");

        if (!bossFight)
        {
            // CalcNoise writes every cell as empty or sand, then CreateRocks overwrites some cells
            // with rock. The pit rings drawn next overwrite both.
            CalcNoise();
            CreateRocks();

            // The two rings go into opposite quarters of the grid; randomZeroOrOne picks which
            // pair of quarters.
            if (createPits)
            {
                if (randomZeroOrOne == 1)
                {
                    // Box of 15-24 by 15-39 cells, centred in the top-left quarter. With 128
                    // columns the centre column is 5-58, since Random.Range excludes its upper
                    // bound.
                    int randomWidth = Random.Range(15, 25);
                    int randomHeight = Random.Range(15, 40);

                    int randomPosX = Random.Range(5, (_level_x_size / 2) - 5);
                    int randomPosY = Random.Range(5, (_level_y_size / 2) - 5);

                    // startWidth 5.5 gives strokes between 3 and 9 cells wide, depending on the
                    // width mode each side draws.
                    CreatePitCircle(randomPosX, randomPosY, randomWidth, randomHeight, 5.5f, 2);

                    // Create another similar pit
                    randomWidth = Random.Range(15, 40);
                    randomHeight = Random.Range(15, 25);

                    // Centre in the bottom-right quarter: with 128 cells, columns 69-123 and rows
                    // 59-123.
                    randomPosX = Random.Range((_level_x_size / 2) + 5, _level_x_size - 4);
                    randomPosY = Random.Range((_level_y_size / 2) - 5, _level_y_size - 4);

                    CreatePitCircle(randomPosX, randomPosY, randomWidth, randomHeight, 5.5f, 2);
                }
                else
                {
                    int randomWidth = Random.Range(15, 25);
                    int randomHeight = Random.Range(15, 40);

                    int randomPosX = Random.Range(5, (_level_x_size / 2) - 5);
                    // Layout 0: the first ring is centred in the lower half, rows 59-123 with 128
                    // rows.
                    int randomPosY = Random.Range((_level_y_size / 2) - 5, _level_y_size - 4);

                    CreatePitCircle(randomPosX, randomPosY, randomWidth, randomHeight, 5.5f, 2);

                    // Create another similar pit
                    randomWidth = Random.Range(15, 40);
                    randomHeight = Random.Range(15, 25);

                    // The column range starts at size / 2 - 5, so this ring may reach across the
                    // middle; its rows stay in the top half.
                    randomPosX = Random.Range((_level_x_size / 2) - 5, _level_x_size - 4);
                    randomPosY = Random.Range(5, (_level_y_size / 2) - 5);

                    CreatePitCircle(randomPosX, randomPosY, randomWidth, randomHeight, 5.5f, 2);
                }
            }

            // Runs after both rings, so stray single pit cells and one-cell holes left by them are
            // smoothed.
            CheckPits();
        
            // World position is cell / 2 with y negated, matching the two-cells-per-unit mapping.
            // Start cell (40, 4) puts the player at (20, -2).
            _player1.GetComponent<PlayerHandler>().transform.position = new Vector3(_player1StartPosX/2.0f, -_player1StartPosY/2.0f, 0.0f);

            // A sand disc of radius playerEmptyTileRange + 2 is laid first, and the empty disc is
            // then cut from its middle. This leaves a ring of sand about two cells wide around the
            // empty start area; calling them in the other order would fill the start area with
            // sand.
            CreateIce(_player1StartPosX, _player1StartPosY, playerEmptyTileRange + 2);
            CreateEmptySpace(_player1StartPosX, _player1StartPosY, playerEmptyTileRange);

            // Must run before SpawnChestsCrystalsMonsters, which reads levelEndTeleporterXPlace
            // and levelEndTeleporterYPlace to keep items off the teleporter.
            SpawnEndTeleporter();
            // Reads levelData to reject pit positions and clears space around most spawns, so it
            // must run before CreateTerrain turns levelData into objects.
            SpawnChestsCrystalsMonsters();
        }
        else
        {
            // Boss arena. levelData is still all empty from ClearLevel, so only the four pit discs
            // below break it up. With 128 x 128 cells the player stands at (32, -3.5), and the
            // radius-3 pits cover the 5 x 5 squares centred on cells (7, 7), (7, 120), (120, 7)
            // and (120, 120).
            _player1.GetComponent<PlayerHandler>().transform.position = new Vector3((float)(_level_x_size/4), -3.5f, 0);
            CreateBlocks(7, _level_y_size-8, 3, BlockHandler.BlockType.pit);
            CreateBlocks(_level_x_size-8, _level_y_size-8, 3, BlockHandler.BlockType.pit);
            CreateBlocks(7, 7, 3, BlockHandler.BlockType.pit);
            CreateBlocks(_level_x_size-8, 7, 3, BlockHandler.BlockType.pit);
        }

        // Shared by both branches: creates the scene objects from levelData.
        CreateTerrain();
        // The frame sits outside the grid and does not depend on its contents.
        CreateLevelEdges();
    }

    /// <summary>
    /// Checks a 4 x 4 window, columns x - 2 to x + 1 and rows y - 2 to y + 1, which is not centred
    /// on the cell. A window cell outside the grid returns false at once; otherwise the result is
    /// false if any window cell is pit. Rock and sand never reject a position. Example: (3, 4)
    /// checks columns 1-4 and rows 2-5.
    /// </summary>
    public bool CheckIfPositionOk(int x, int y)
    {
        // Stays true unless a pit is found. The scan carries on after a pit; only an out-of-grid
        // cell ends it early.
        bool isOk = true;

        for (int i = y - 2; i < y + 2; i++)
        {
            for (int j = x - 2; j < x + 2; j++)
            {
                if (j < 0 || i < 0 || j > (_level_x_size - 1) || i > (_level_size_y - 1))
                {
                    return false;
                }

                if (levelData[j, i] == BlockHandler.BlockType.pit)
                {
                    isOk = false;
                }
            }
        }

        return isOk;
    }

    /// <summary>
    /// Unity callback after a scene load. Scenes 1 and 4 keep or regenerate the level: with no
    /// instance this object takes over, a different object destroys itself, and the surviving
    /// instance regenerates when Start has cleared _awakeRan. Every other scene index destroys this
    /// object.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 1 || level == 4)
        {
            // Unity's overloaded == makes a destroyed instance compare equal to null, so a later
            // scene can claim the singleton after the previous one was destroyed.
            if (instance == null)
            {
                DontDestroyOnLoad(transform.gameObject);
                instance = this;
                AwakeStuff();
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
            else if (!_awakeRan)
            {
                AwakeStuff();
            }
        }

        else if (level != 1)
        {
            Destroy(gameObject);
        }
        
    }

    // Randomoi jonkun kokoinen pyöreä allas
    void CreatePitCircle(int posX, int posY, int width, int height, float startWidth, int maxJitter)
    {
        // Draws four sine-shaped pit strokes around a width x height box centred on (posX, posY),
        // going top, right, bottom and left. It leaves a 7-cell gap in the middle of one side. The
        // four flags record which sides may take that gap: a side is ruled out when the centre
        // lies within 25 cells of the level edge on that side, so the gap never faces a nearby
        // edge.
        bool up = true;
        bool left = true;
        bool down = true;
        bool right = true;

        // Distance from a level edge, in cells, inside which the gap may not face that edge.
        int border = 25;

        // if posiiton is too much on one side or another, then we don't want the border that way
        if (posX < border)
        {
            left = false;
        }

        if (posX > (_level_x_size - border))
        {
            right = false;
        }

        if (posY < border)
        {
            up = false;
        }

        if (posY > (_level_y_size - border))
        {
            down = false;
        }

        // We now have everything oriented now, so lets randomize the side of the exit
        bool okRandom = false;
        
        // 0 = top, 1 = left, 2 = bottom, 3 = right. Example: posX = 10 on a 128 level sets left =
        // false, so a draw of 1 is redrawn.
        int randomBorder = Random.Range(0, 4);

        // The loop ends only on an allowed side. On grids at least 50 cells wide in both axes, a
        // centre cannot rule out both sides of one axis, so an allowed side always exists.
        while (!okRandom)
        {
            if(randomBorder == 0 && !up)
            {
                randomBorder = Random.Range(0, 4);
            }
            else if (randomBorder == 1 && !left)
            {
                randomBorder = Random.Range(0, 4);
            }
            else if (randomBorder == 2 && !down)
            {
                randomBorder = Random.Range(0, 4);
            }
            else if (randomBorder == 3 && !right)
            {
                randomBorder = Random.Range(0, 4);
            }
            else
            {
                okRandom = true;
            }
        }

        // Now our pit is ready so lets generate some pit!
        int startPosX = Mathf.RoundToInt(posX - (width / 2f));
        // startPosX and startPosY are the box's top-left corner. With posX 30 and width 20,
        // startPosX is 20, so the top stroke runs from column 20 to column 40.
        int startPosY = Mathf.RoundToInt(posY - (height / 2f));

        // Each side gets its own, independently drawn width profile.
        char mode = RandomizePitMode();

        // Going up
        if (randomBorder == 0)
        {
            // Top side, drawn left to right along row startY. Only the side chosen above gets door
            // = true.
            CreateSinePit(startPosX, startPosY, (startPosX + width), (startPosY), startWidth, maxJitter, mode, true);
        }
        else
        {
            CreateSinePit(startPosX, startPosY, (startPosX + width), (startPosY), startWidth, maxJitter, mode, false);
        }

        mode = RandomizePitMode();

        // Going right
        if (randomBorder == 3)
        {
            // Right side, top to bottom along column startX + width.
            CreateSinePit(startPosX + width, startPosY, (startPosX + width), (startPosY + height), startWidth, maxJitter, mode, true);
        }
        else
        {
            CreateSinePit(startPosX + width, startPosY, (startPosX + width), (startPosY + height), startWidth, maxJitter, mode, false);
        }

        mode = RandomizePitMode();

        // Going down
        if (randomBorder == 2)
        {
            // Bottom side, right to left, so the strokes run clockwise on screen and each starts
            // where the previous one ended.
            CreateSinePit(startPosX + width, startPosY + height, (startPosX), (startPosY + height), startWidth, maxJitter, mode, true);
        }
        else
        {
            CreateSinePit(startPosX + width, startPosY + height, (startPosX), (startPosY + height), startWidth, maxJitter, mode, false);
        }

        mode = RandomizePitMode();

        // Going Left
        if (randomBorder == 1)
        {
            // Left side, bottom to top, closing the ring at the top-left corner.
            CreateSinePit(startPosX, startPosY + height, (startPosX), (startPosY), startWidth, maxJitter, mode, true);
        }
        else
        {
            CreateSinePit(startPosX, startPosY + height, (startPosX), (startPosY), startWidth, maxJitter, mode, false);
        }
    }

    /// <summary>
    /// Picks one of five width profiles with equal chance. 's' tapers from wide at the stroke's
    /// start, 'e' widens toward its end, 'r' is wide at both ends and narrow in the middle, 'm' is
    /// narrow at the ends and wide in the middle, and 'n' keeps the width constant. Random.Range(0,
    /// 5) returns 0-4, so the else branch is exactly the value 4.
    /// </summary>
    char RandomizePitMode()
    {
        char mode = 'n';

        int randomMode = Random.Range(0, 5);

        if (randomMode == 0)
        {
            mode = 's';
        }
        else if (randomMode == 1)
        {
            mode = 'e';
        }
        else if (randomMode == 2)
        {
            mode = 'm';
        }
        else if (randomMode == 3)
        {
            mode = 'r';
        }
        else
        {
            mode = 'n';
        }

        return mode;
    }

    /// <summary>
    /// Draws a pit stroke from (startX, startY) toward (endX, endY), one cross-section per step
    /// along the longer axis. Each cross-section is 2 * halfWidth + 1 cells across the stroke. It
    /// is shifted by a sine wobble of up to 1.5 cells that shrinks to 0 at the end point, so the
    /// last cross-section lies on the straight line. Cells outside the grid are skipped. The four
    /// direction branches repeat the same logic, with the loop running forward or backward.
    /// </summary>
    void CreateSinePit(int startX, int startY, int endX, int endY, float startWidth, int maxJitter, char mode = 'n', bool door = false, BlockHandler.BlockType blockType = BlockHandler.BlockType.pit)
    {
        // up = 0, left = 1, down = 2, right = 3
        int direction;
        // longer path is x instead of y?
        bool longerPath;

        // A stroke longer in x runs horizontally. A tie, including a zero-length stroke, runs
        // vertically.
        if (Mathf.Abs(endY - startY) < Mathf.Abs(endX - startX))
        {
            longerPath = true;
        }
        else
        {
            longerPath = false;
        }

        if (longerPath)
        {
            if (startX < endX)
            {
                direction = 3;
            }
            else
            {
                direction = 1;
            }
        }
        else
        {
            if (startY < endY)
            {
                direction = 2;
            }
            else
            {
                direction = 0;
            }
        }

        // Calculate end pos based on direction

        int halfWidth = Mathf.FloorToInt((startWidth/2f));
        
        // This is for sine creation
        float startRadian = Random.Range(0f, 10f);

        // A random phase in startRadian and 10-20 cycles in frequency give each stroke its own
        // wobble. The amplitude caps the sideways offset at 1.5 cells, reached only at the
        // stroke's start.
        float amplitude = 1.5f;
        int frequency = Random.Range(10, 21); // The amount of passes for the wave

        // Upward stroke: y counts down from lenY to 0, and the row drawn is startY - (lenY - y),
        // so y = lenY is the start row and y = 0 the end row. With mode 'n', halfWidth stays at
        // floor(startWidth / 2), which is 2 for 5.5 and gives 5-cell rows.
        if (direction == 0)
        {
            int lenY = startY - endY;
            // Sideways drift per row, so the stroke can end at endX. It is 0 for the axis-aligned
            // strokes that CreatePitCircle draws.
            float directionPosXStep = (float)(endX - startX) / (float)lenY;

            // Runs lenY + 1 times, covering both end rows.
            for (int y = lenY; y > -1; y--)
            {
                // Scale the width
                if (door && y < Mathf.FloorToInt((float)(lenY / 2)) + 4 && y > Mathf.FloorToInt((float)(lenY / 2)) - 4)
                {
                    // Door gap: counters strictly within 4 of lenY / 2 are skipped, 7 rows in all.
                    // Example: lenY 20 skips counters 7-13. halfWidth keeps its previous value
                    // across the gap.
                    continue;
                }
                else
                {
                    if (mode == 's')
                    {
                        // Mode 's': y / lenY falls from 1 at the start row to 0 at the end, so
                        // with startWidth 5.5 the half width goes from 1 + 2 = 3 down to 1.
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * (float)y / (float)lenY));
                    }
                    else if (mode == 'e')
                    {
                        // Mode 'e' mirrors that: half width 1 at the start row, rising to 3 at the
                        // end.
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * ((float)(lenY - y)) / (float)lenY));
                    }
                    else if (mode == 'r')
                    {
                        // Mode 'r': at most one of the two clamped terms is nonzero, and together
                        // they equal startWidth / 2 * |2y - lenY| / lenY. For startWidth 5.5 the
                        // half width is therefore 3 at both ends and 1 in the middle.
                        halfWidth = 1 + Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(y * 2 - lenY)) / (float)lenY)), 0, startWidth) + 
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenY - y) * 2 - lenY) / (float)lenY)), 0, startWidth));
                    }
                    else if (mode == 'm')
                    {
                        // Mode 'm' inverts that profile: -1 + 5 - 2 = 2 at the ends and -1 + 5 - 0
                        // = 4 in the middle for startWidth 5.5, up to 9 cells across.
                        halfWidth = -1 + Mathf.FloorToInt(startWidth) - Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(y * 2 - lenY)) / (float)lenY)), 0, startWidth) +
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenY - y) * 2 - lenY) / (float)lenY)), 0, startWidth));
                    }
                }

                // Wobble scaled by y / lenY: largest at the start row and exactly 0 at the end
                // row.
                float sineX = Mathf.Sin((y * frequency / lenY) + startRadian) * (float)y / (float)lenY * amplitude;

                // Centre column for this row: the straight-line position plus the wobble, rounded
                // to a cell.
                int xpos = Mathf.RoundToInt(startX + (float)(lenY - y) * directionPosXStep + sineX);

                // halfWidth 2 writes columns xpos - 2 to xpos + 2.
                for (int i = -halfWidth; i < (halfWidth + 1); i++)
                {
                    // Each cell is bounds-tested, so a stroke may run partly outside the grid.
                    if (((startY - (lenY - y)) > -1) && ((startY - (lenY - y)) < _level_y_size) && ((xpos + i) > -1) && ((xpos + i) < _level_x_size))
                    {
                        levelData[(xpos + i), (startY - (lenY - y))] = blockType;
                    }
                }
            }
        }
        else if (direction == 1)
        {
            // Leftward stroke: the upward scheme with x and y swapped. x counts down, and the
            // column drawn is startX - (lenX - x).
            int lenX = startX - endX;
            float directionPosYStep = (float)((endY - startY)) / (float)lenX;

            for (int x = lenX; x > -1; x--)
            {
                // Scale the width
                if (door && x < Mathf.FloorToInt((float)(lenX / 2)) + 4 && x > Mathf.FloorToInt((float)(lenX / 2)) - 4)
                {
                    continue;
                }
                else
                {
                    if (mode == 's')
                    {
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * (float)x / (float)lenX));
                    }
                    else if (mode == 'e')
                    {
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * ((float)(lenX - x)) / (float)lenX));
                    }
                    else if (mode == 'r')
                    {
                        halfWidth = 1 + Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(x * 2 - lenX)) / (float)lenX)), 0, startWidth) +
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenX - x) * 2 - lenX) / (float)lenX)), 0, startWidth));
                    }
                    else if (mode == 'm')
                    {
                        halfWidth = -1 + Mathf.FloorToInt(startWidth) - Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(x * 2 - lenX)) / (float)lenX)), 0, startWidth) +
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenX - x) * 2 - lenX) / (float)lenX)), 0, startWidth));
                    }
                }

                // Scaled by x / lenX, which counts down, so the wobble vanishes at the end column.
                float sineY = Mathf.Sin((x * frequency / lenX) + startRadian) * (float)x / (float)lenX * amplitude;

                int ypos = Mathf.RoundToInt(startY + (float)(lenX - x) * directionPosYStep + sineY);

                for (int i = -halfWidth; i < (halfWidth + 1); i++)
                {
                    if (((startX - (lenX - x)) > -1) && ((startX - (lenX - x)) < _level_x_size) && ((ypos + i) > -1) && ((ypos + i) < _level_y_size))
                    {
                        levelData[(startX - (lenX - x)), (ypos + i)] = blockType;
                    }
                }
            }
        }
        else if (direction == 2)
        {
            // Downward stroke: y counts up from 0, and the row drawn is startY + y.
            int lenY = endY - startY;
            float directionPosXStep = (float)(endX - startX) / (float)lenY;

            for (int y = 0; y < (lenY + 1); y++)
            {
                if (door && y < Mathf.FloorToInt((float)(lenY / 2)) + 4 && y > Mathf.FloorToInt((float)(lenY / 2)) - 4)
                {
                    continue;
                }
                else
                {
                    // Scale the width
                    if (mode == 's')
                    {
                        // Because y now counts from the start, 's' uses (lenY - y) / lenY and 'e'
                        // uses y / lenY, the reverse of the upward branch. 's' is still wide at
                        // the start and 'e' at the end.
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * ((float)(lenY - y)) / (float)lenY));
                    }
                    else if (mode == 'e')
                    {
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * (float)y / (float)lenY));
                    }
                    else if (mode == 'r')
                    {
                        halfWidth = 1 + Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(y * 2 - lenY)) / (float)lenY)), 0, startWidth) +
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenY - y) * 2 - lenY) / (float)lenY)), 0, startWidth));
                    }
                    else if (mode == 'm')
                    {
                        halfWidth = -1 + Mathf.FloorToInt(startWidth) - Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(y * 2 - lenY)) / (float)lenY)), 0, startWidth) +
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenY - y) * 2 - lenY) / (float)lenY)), 0, startWidth));
                    }
                }

                // (lenY - y) / lenY makes the wobble 0 on the last row.
                float sineX = Mathf.Sin((y * frequency / lenY) + startRadian) * (float)(lenY-y) / (float)lenY * amplitude;

                int xpos = Mathf.RoundToInt(startX + (float)y * directionPosXStep + sineX);

                for (int i = -halfWidth; i < (halfWidth + 1); i++)
                {
                    if (((startY + y) > -1) && ((startY + y) < _level_y_size) && ((xpos + i) > -1) && ((xpos + i) < _level_x_size))
                    {
                        levelData[(xpos + i), (startY + y)] = blockType;
                    }
                }
            }
        }
        else if (direction == 3)
        {
            // Rightward stroke: the downward branch with x and y swapped.
            int lenX = endX - startX;
            float directionPosYStep = (float)(endY - startY) / (float)lenX;

            for (int x = 0; x < (lenX + 1); x++)
            {
                if (door && x < Mathf.FloorToInt((float)(lenX / 2)) + 4 && x > Mathf.FloorToInt((float)(lenX / 2)) - 4)
                {
                    continue;
                }
                else
                {
                    // Scale the width
                    if (mode == 's')
                    {
                        // With startWidth 5.5 and lenX 20: x = 0 gives 1 + floor(2.75) = 3, x = 10
                        // gives 1 + floor(1.375) = 2, and x = 20 gives 1.
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * ((float)(lenX - x))) / (float)lenX);
                    }
                    else if (mode == 'e')
                    {
                        halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * ((float)(x)) / (float)lenX));
                    }
                    else if (mode == 'r')
                    {
                        halfWidth = 1 + Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(x * 2 - lenX)) / (float)lenX)), 0, startWidth) +
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenX - x) * 2 - lenX) / (float)lenX)), 0, startWidth));
                    }
                    else if (mode == 'm')
                    {
                        halfWidth = -1 + Mathf.FloorToInt(startWidth) - Mathf.FloorToInt(Mathf.Clamp((((startWidth / 2f) * ((float)(x * 2 - lenX)) / (float)lenX)), 0, startWidth) +
                                    Mathf.Clamp((((startWidth / 2f) * (float)((lenX - x) * 2 - lenX) / (float)lenX)), 0, startWidth));
                    }
                }

                // (lenX - x) / lenX makes the wobble 0 at the end column.
                float sineY = Mathf.Sin((x * frequency / lenX) + startRadian) * (float)(lenX-x) / (float)lenX * amplitude;

                int ypos = Mathf.RoundToInt(startY + (float)x * directionPosYStep + sineY);

                // Cross-section of 2 * halfWidth + 1 cells in column startX + x. With halfWidth 2
                // it covers rows ypos - 2 to ypos + 2.
                for (int i = -halfWidth; i < (halfWidth + 1); i++)
                {
                    if (((startX + x) > -1) && ((startX + x) < _level_x_size) && ((ypos + i) > -1) && ((ypos + i) < _level_y_size))
                    {
                        levelData[(startX + x), (ypos + i)] = blockType;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Straight, tapering pit stroke from (startX, startY) toward (endX, endY), with a small
    /// sideways jitter in place of a sine wave. The first cross-section uses floor(startWidth / 2),
    /// and later ones use 1 + floor(startWidth / 2 * remaining / length), so the stroke narrows to
    /// a half width of 1 at its end. The direction is chosen as in CreateSinePit.
    /// </summary>
    void CreatePit(int startX, int startY, int endX, int endY, float startWidth, int maxJitter, BlockHandler.BlockType blockType = BlockHandler.BlockType.pit)
    {
        // up = 0, left = 1, down = 2, right = 3
        int direction;
        // longer path is x instead of y?
        bool longerPath;

        int halfWidth = Mathf.FloorToInt((startWidth / 2f));

        // Previous row's half width and offset. The offset only moves on rows whose width did not
        // change.
        int oldHalfWidth = halfWidth;
        int halfWidthOffSet = 0;

        int oldHalfWidthOffSet = 0;

        if (Mathf.Abs(endY - startY) < Mathf.Abs(endX - startX))
        {
            longerPath = true;
        }
        else
        {
            longerPath = false;
        }

        if (longerPath)
        {
            if (startX < endX)
            {
                direction = 3;
            }
            else
            {
                direction = 1;
            }
        }
        else
        {
            if (startY < endY)
            {
                direction = 2;
            }
            else
            {
                direction = 0;
            }
        }

        // Calculate end pos based on direction
        if (direction == 0)
        {
            int lenY = startY - endY;
            float directionPosXStep = (float)(endX - startX) / (float)lenY;

            for (int y = lenY; y > -1; y--)
            {
                // The first row keeps the starting half width and zero offset; tapering and jitter
                // begin on the second row.
                if (y < lenY)
                {
                    // Scale the width
                    halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * (float)y / (float)lenY));

                    if (halfWidth == oldHalfWidth)
                    {
                        // The jitter budget is scaled by the fraction of the stroke still
                        // remaining, so rows near the end draw offsets near 0. A new random offset
                        // is followed only one cell at a time from oldHalfWidthOffSet, so the
                        // cross-section shifts by at most one cell per row.
                        if (Mathf.Abs(oldHalfWidthOffSet) * ((float)y / (float)lenY) < maxJitter)
                        {
                            halfWidthOffSet = Mathf.FloorToInt(Random.Range(-maxJitter, maxJitter + 1) * ((float)y / (float)lenY));
                            if (halfWidthOffSet > oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet + 1;
                            }
                            else if (halfWidthOffSet < oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet - 1;
                            }
                        }
                        else if (oldHalfWidthOffSet < 0)
                        {
                            // Over budget: the offset steps one cell back toward 0.
                            halfWidthOffSet = oldHalfWidthOffSet + 1;
                        }
                        else if (oldHalfWidthOffSet > 0)
                        {
                            halfWidthOffSet = oldHalfWidthOffSet - 1;
                        }
                    }

                    oldHalfWidth = halfWidth;
                }

                int xpos = Mathf.RoundToInt(startX + (float)(lenY - y) * directionPosXStep);

                // Cross-section shifted by halfWidthOffSet cells, still 2 * halfWidth + 1 cells
                // wide.
                for (int i = -halfWidth + halfWidthOffSet; i < (halfWidth + 1 + halfWidthOffSet); i++)
                {
                    if (((startY + y) > -1) && ((startY + y) < _level_y_size) && ((xpos + i) > -1) && ((xpos + i) < _level_x_size))
                    {
                        levelData[(xpos + i), (startY - (lenY - y))] = blockType;
                    }
                }
            }
        }
        else if (direction == 1)
        {
            // The leftward, downward and rightward branches repeat the same width and jitter
            // scheme along their own axis.
            int lenX = startX - endX;
            float directionPosYStep = (float)((endY - startY)) / (float)lenX;

            for (int x = lenX; x > -1; x--)
            {
                if (x < lenX)
                {
                    // Scale the width
                    halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * (float)x / (float)lenX));

                    if (halfWidth == oldHalfWidth)
                    {
                        if (Mathf.Abs(oldHalfWidthOffSet) * ((float)x / (float)lenX) < maxJitter)
                        {
                            halfWidthOffSet = Mathf.FloorToInt(Random.Range(-maxJitter, maxJitter + 1) * ((float)x / (float)lenX));
                            if (halfWidthOffSet > oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet + 1;
                            }
                            else if (halfWidthOffSet < oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet - 1;
                            }
                        }
                        else if (oldHalfWidthOffSet < 0)
                        {
                            halfWidthOffSet = oldHalfWidthOffSet + 1;
                        }
                        else if (oldHalfWidthOffSet > 0)
                        {
                            halfWidthOffSet = oldHalfWidthOffSet - 1;
                        }
                    }

                    oldHalfWidth = halfWidth;
                }

                int ypos = Mathf.RoundToInt(startY + (float)(lenX - x) * directionPosYStep);

                for (int i = -halfWidth + halfWidthOffSet; i < (halfWidth + 1 + halfWidthOffSet); i++)
                {
                    if (((startX + x) > -1) && ((startX + x) < _level_x_size) && ((ypos + i) > -1) && ((ypos + i) < _level_y_size))
                    {
                        levelData[(startX - (lenX - x)), (ypos + i)] = blockType;
                    }
                }
            }
        }
        else if (direction == 2)
        {
            // Counting forward from the start, the remaining fraction is (lenY - y) / lenY, so the
            // taper and the jitter budget still shrink toward the end.
            int lenY = endY - startY;
            float directionPosXStep = (float)(endX - startX) / (float)lenY;

            for (int y = 0; y < (lenY + 1); y++)
            {
                if (y > 0)
                {
                    // Scale the width
                    halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * ((float)(lenY - y)) / (float)lenY));

                    if (halfWidth == oldHalfWidth)
                    {
                        if (Mathf.Abs(oldHalfWidthOffSet) * ((float)(lenY - y) / (float)lenY) < maxJitter)
                        {
                            halfWidthOffSet = Mathf.FloorToInt(Random.Range(-maxJitter, maxJitter + 1) * ((float)(lenY - y) / (float)lenY));
                            if (halfWidthOffSet > oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet + 1;
                            }
                            else if (halfWidthOffSet < oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet - 1;
                            }
                        }
                        else if (oldHalfWidthOffSet < 0)
                        {
                            halfWidthOffSet = oldHalfWidthOffSet + 1;
                        }
                        else if (oldHalfWidthOffSet > 0)
                        {
                            halfWidthOffSet = oldHalfWidthOffSet - 1;
                        }
                    }

                    oldHalfWidth = halfWidth;
                }

                int xpos = Mathf.RoundToInt(startX + ((float)y * directionPosXStep));

                for (int i = -halfWidth + halfWidthOffSet; i < (halfWidth + 1 + halfWidthOffSet); i++)
                {
                    if (((startY + y) > -1) && ((startY + y) < _level_y_size) && ((xpos + i) > -1) && ((xpos + i) < _level_x_size))
                    {
                        levelData[(xpos + i), (startY + y)] = blockType;
                    }
                }
            }
        }
        else if (direction == 3)
        {
            int lenX = endX - startX;
            float directionPosYStep = (float)(endY - startY) / (float)lenX;

            for (int x = 0; x < (lenX + 1); x++)
            {
                if (x > 0)
                {
                    // Scale the width
                    halfWidth = 1 + Mathf.FloorToInt(((startWidth / 2f) * ((float)(lenX - x))) / (float)lenX);

                    if (halfWidth == oldHalfWidth)
                    {
                        if (Mathf.Abs(oldHalfWidthOffSet) * ((float)(lenX - x) / (float)lenX) < maxJitter)
                        {
                            halfWidthOffSet = Mathf.FloorToInt(Random.Range(-maxJitter, maxJitter + 1) * ((float)(lenX - x) / (float)lenX));
                            if (halfWidthOffSet > oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet + 1;
                            }
                            else if (halfWidthOffSet < oldHalfWidthOffSet)
                            {
                                halfWidthOffSet = oldHalfWidthOffSet - 1;
                            }
                        }
                        else if (oldHalfWidthOffSet < 0)
                        {
                            halfWidthOffSet = oldHalfWidthOffSet + 1;
                        }
                        else if (oldHalfWidthOffSet > 0)
                        {
                            halfWidthOffSet = oldHalfWidthOffSet - 1;
                        }
                    }

                    oldHalfWidth = halfWidth;
                }

                int ypos = Mathf.RoundToInt(startY + ((float)x * directionPosYStep));

                for (int i = -halfWidth + halfWidthOffSet; i < (halfWidth + 1 + halfWidthOffSet); i++)
                {
                    if (((startX + x) > -1) && ((startX + x) < _level_x_size) && ((ypos + i) > -1) && ((ypos + i) < _level_y_size))
                    {
                        levelData[(startX + x), (ypos + i)] = blockType;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks cells along the segment between two points. The endpoints are ordered by x. A vertical
    /// segment writes into _levelTable row by row, from the smaller y up to but not including the
    /// larger one. A sloped segment advances 0.2 along x per step, truncates the point to a cell
    /// and writes block_index into levelData.
    /// </summary>
    void DrawLine(Vector2 first, Vector2 second, BlockHandler.BlockType block_index)
    {
        Vector2 left_point;
        Vector2 right_point;

        if (first.x >= second.x)
        {
            right_point = first;
            left_point = second;
        }
        else
        {
            right_point = second;
            left_point = first;
        }

        float line_slope = 0f;

        if (right_point.x == left_point.x)
        {
            if (first.y > second.y)
            {
                left_point = second;
                right_point = first;
            }
            else
            {
                left_point = first;
                right_point = second;
            }

            for (int y = (int)left_point.y; y < (int)right_point.y; y++)
            {
                _levelTable[y, (int)left_point.x].blockType = block_index;
            }
            return;
        }


        // Rise per unit of x. The vertical case returned above, so the divisor is nonzero.
        line_slope = (right_point.y - left_point.y) / (right_point.x - left_point.x);

        float value = 0.1f;
        Vector2 centre_of_tile;

        // The 20000-step cap ends the loop if the truncated point never equals right_point
        // exactly.
        for (int i = 0; i < 20000; i++)
        {
            float line_Y = left_point.y + value * line_slope;
            value += 0.2f;

            centre_of_tile.x = (int)(left_point.x + value);
            centre_of_tile.y = (int)line_Y;

            levelData[(int)centre_of_tile.y, (int)centre_of_tile.x] = block_index;
            if (centre_of_tile == right_point)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Base pass: writes every cell as empty or sand from one Perlin sample per cell. x is scaled
    /// by 0.75 and y by 1.5 of scale, so blobs come out wider than tall. Rows in the top
    /// emptyAreaHeight band get their noise lowered, making empty cells more likely near the start.
    /// </summary>
    public void CalcNoise()
    {
        // A random origin per call, so each generation samples a different region.
        xOrg = Random.Range(1f, 100f);
        yOrg = Random.Range(1f, 100f);

        // Every cell is written, so this pass fully replaces whatever levelData held.
        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                // Use global noise:
                float xCoord = xOrg + (float)x / (float)_level_x_size * scale * 0.75f;
                // With scale 11 and 128 cells, one column step moves xCoord by about 0.064 and one
                // row step moves yCoord by about 0.129.
                float yCoord = yOrg + (float)y / (float)_level_y_size * scale * 1.5f;

                float noise = Mathf.PerlinNoise(xCoord, yCoord);

                if (y <= _level_y_size * emptyAreaHeight)
                {
                    // The bias is 0 at the band's lower edge and most negative at row 0. With 128
                    // rows and emptyAreaHeight 0.25, row 0 gets (0 - 32) / 96 = -0.33.
                    noise += emptyAreaStrength * (y - (_level_y_size * emptyAreaHeight)) / (_level_y_size - (_level_y_size * emptyAreaHeight));
                }

                if (sandFill)
                {
                    // With emptyAmount 0.3, a cell whose biased noise is 0.25 becomes empty and
                    // one at 0.35 becomes sand.
                    if (createEmptySpace)
                    {
                        if (noise < emptyAmount)
                        {
                            levelData[x, y] = BlockHandler.BlockType.empty;
                        }
                        else
                        {
                            levelData[x, y] = BlockHandler.BlockType.sand;
                        }
                    }
                    else
                    {
                        levelData[x, y] = BlockHandler.BlockType.sand;
                    }
                }
                else
                {
                    levelData[x, y] = BlockHandler.BlockType.empty;
                }

                
            }
        }
    }

    /// <summary>
    /// Second pass over CalcNoise's output. Fresh noise with its own origin turns a cell to rock
    /// where the biased value exceeds sandAmount and leaves the rest unchanged. The start band
    /// lowers the noise near the top, and the end band raises it near the bottom.
    /// </summary>
    public void CreateRocks()
    {
        // Fraction of the height at which the bottom band begins.
        float endArea = 1.0f - endAreaHeight;

        xOrg = Random.Range(1f, 100f);
        yOrg = Random.Range(1f, 100f);

        // Tehdään rock Perlin noise
        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                // Use global noise:
                float xCoord = xOrg + (float)x / (float)_level_x_size * scale;
                float yCoord = yOrg + (float)y / (float)_level_y_size * scale;

                float noise = Mathf.PerlinNoise(xCoord, yCoord);

                // With 128 rows and startAreaHeight 0.3, rows 0-38 are biased. Row 0 gets -38.4 /
                // 89.6 = -0.43, so it needs raw noise above 1.03 to become rock with sandAmount
                // 0.6.
                if (y <= _level_y_size * startAreaHeight)
                {
                    noise += startAreaStrength * (y - (_level_y_size * startAreaHeight)) / (_level_y_size - (_level_y_size * startAreaHeight));
                }
                
                // With endArea 0.5, rows 64-127 are biased upward, from 0 at row 64 to 0.5 * 63 /
                // 64 = +0.49 at row 127.
                if (y >= (_level_y_size * endArea))
                {
                    noise += endAreaStrength * (y - (_level_y_size * endArea)) / (_level_y_size - (_level_y_size * endArea));
                }

                // Cells at or below the threshold keep CalcNoise's empty or sand.
                if (noise > sandAmount)
                {
                    levelData[x, y] = BlockHandler.BlockType.rock;
                }
            }
        }
    }

    /// <summary>
    /// Noise-driven pit pass. A cell is considered only where the noise is lower than at a point
    /// 0.2 further along both coordinates (noise &lt; noise2). It then gets the same start and end
    /// band bias as CreateRocks and becomes pit above sandAmount. Its origin range of 100-200 keeps
    /// it apart from the 1-100 range the other passes use.
    /// </summary>
    public void CreatePits()
    {
        float endArea = 1.0f - endAreaHeight;

        xOrg = Random.Range(100f, 200f);
        yOrg = Random.Range(100f, 200f);
        
        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                // Use global noise:
                float xCoord = xOrg + (float)x / (float)_level_x_size * scale;
                float yCoord = yOrg + (float)y / (float)_level_y_size * scale;

                float noise = Mathf.PerlinNoise(xCoord, yCoord);

                // Second sample offset by 0.2 in both coordinates, compared with the first to gate
                // the cell.
                float noise2 = Mathf.PerlinNoise(xCoord + 0.2f, yCoord + 0.2f);

                if (noise < noise2)
                {
                    if (y <= _level_y_size * startAreaHeight)
                    {
                        noise += startAreaStrength * (y - (_level_y_size * startAreaHeight)) / (_level_y_size - (_level_y_size * startAreaHeight));
                    }
                
                    if (y >= (_level_y_size * endArea))
                    {
                        noise += endAreaStrength * (y - (_level_y_size * endArea)) / (_level_y_size - (_level_y_size * endArea));
                    }

                    if (noise > sandAmount)
                    {
                        levelData[x, y] = BlockHandler.BlockType.pit;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One pass over the interior cells in row order, with four-neighbour tests. A pit cell with no
    /// pit neighbour takes the type of the cell above it, and a non-pit cell whose four neighbours
    /// are all pit becomes pit. Border rows and columns never change, and each change is seen by
    /// later cells in the same pass.
    /// </summary>
    public void CheckPits()
    {
        // Fixing single pit blocks
        for (int y = 1; y < _level_y_size - 1; y++)
        {
            // Starting at 1 and stopping before the last index keeps every neighbour read inside
            // the grid.
            for (int x = 1; x < _level_x_size - 1; x++)
            {
                if (levelData[x, y] == BlockHandler.BlockType.pit && levelData[x - 1, y] != BlockHandler.BlockType.pit
                    && levelData[x + 1, y] != BlockHandler.BlockType.pit && levelData[x, y - 1] != BlockHandler.BlockType.pit
                    && levelData[x, y + 1] != BlockHandler.BlockType.pit)
                {
                    // The cell above was already visited in this pass, so its final type is
                    // copied. Example: a lone pit with sand above it becomes sand.
                    levelData[x, y] = levelData[x, y - 1];
                }

                // Fills a one-cell hole enclosed by pits on all four sides.
                if (levelData[x, y] != BlockHandler.BlockType.pit && levelData[x - 1, y] == BlockHandler.BlockType.pit
                    && levelData[x + 1, y] == BlockHandler.BlockType.pit && levelData[x, y - 1] == BlockHandler.BlockType.pit
                    && levelData[x, y + 1] == BlockHandler.BlockType.pit)
                {
                    levelData[x, y] = BlockHandler.BlockType.pit;
                }
            }
        }
    }

    /// <summary>
    /// Resets both grids to empty and gives every _levelTable cell a new Block with no transform.
    /// AwakeStuff calls it right after allocating the grids, so no _levelTable entry is left null.
    /// </summary>
    public void ClearLevel( )
    {
        // Puhdistetaan Level taulu
        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                levelData[x, y] = BlockHandler.BlockType.empty;

                _levelTable[x, y] = new Block();

                _levelTable[x, y].blockType = BlockHandler.BlockType.empty;
            }
        }
    }

    /// <summary>
    /// Maps a world position to a cell by rounding at two cells per world unit. y uses the absolute
    /// value, so world y = -1.7 and +1.7 both map to row 3. Example: (3.2, -1.7) gives cell (6, 3).
    /// Returns null outside the grid.
    /// </summary>
    public static Block GetBlockInThisPosition(float x_pos, float y_pos)
    {
        int y_pos_in_level = Mathf.Abs(Mathf.RoundToInt(y_pos * 2));
        int x_pos_in_level = Mathf.RoundToInt(x_pos * 2);

        if (x_pos_in_level < 0 || y_pos_in_level < 0 || x_pos_in_level > _level_x_size-1 || y_pos_in_level > _level_y_size-1)
        {
            return null;
        }

        return _levelTable[x_pos_in_level, y_pos_in_level];
    }

    /// <summary>
    /// Same rounding as GetBlockInThisPosition, but a position outside the grid reports
    /// indestructible instead of null, so a caller can compare the result without a null check.
    /// </summary>
    public static BlockHandler.BlockType GetBlockTypeInThisPosition(float x_pos, float y_pos)
    {
        int y_pos_in_level = Mathf.Abs(Mathf.RoundToInt(y_pos * 2));
        int x_pos_in_level = Mathf.RoundToInt(x_pos * 2);

        if (x_pos_in_level < 0 || y_pos_in_level < 0 || x_pos_in_level > _level_x_size - 1 || y_pos_in_level > _level_y_size - 1)
        {
            return BlockHandler.BlockType.indestructible;
        }
        else
        {
            return _levelTable[x_pos_in_level, y_pos_in_level].blockType;
        }
    }

    /// <summary>
    /// A second mapping that shifts by a quarter unit and truncates: the column is (int)((x + 0.25)
    /// / 0.5). For x &gt;= -0.25 this equals rounding x * 2 half up; for example 3.2 gives (int)6.9
    /// = 6. The cast truncates toward 0, so x above -0.75 still maps to column 0 and is not
    /// reported outside. outside is true only together with the null result.
    /// </summary>
    public static Block GetBlockInThisPosition(float x_pos, float y_pos, ref bool outside)
    {
        int y_pos_in_level = (int)(Mathf.Abs(y_pos - 0.25f) / 0.5f);
        int x_pos_in_level = (int)((x_pos + 0.25f) / 0.5f);

        outside = false;

        if (x_pos_in_level < 0 || y_pos_in_level < 0 || x_pos_in_level > (_level_x_size - 1) || y_pos_in_level > (_level_y_size - 1))
        {
            outside = true;
            return null;
        }
        else
        {
            return _levelTable[x_pos_in_level, y_pos_in_level];
        }
    }

    /// <summary>
    /// Picks a random column on row size - teleporterEmptyTileRange, 123 with 128 rows and range 5,
    /// and retries until the 4 x 4 window there has no pit. It then places the prefab at (x / 2, -y
    /// / 2) under container child 6 and clears a disc of teleporterEmptyTileRange around it.
    /// </summary>
    void SpawnEndTeleporter()
    {        
        bool posOk = false;

        while (!posOk)
        {
            // Random.Range's upper bound is exclusive: with 128 columns and range 5 the column is
            // 5-121, which keeps the cleared disc inside the grid.
            levelEndTeleporterXPlace = Random.Range(teleporterEmptyTileRange, _level_x_size - teleporterEmptyTileRange - 1);

            levelEndTeleporterYPlace = _level_y_size - teleporterEmptyTileRange;

            if (CheckIfPositionOk(levelEndTeleporterXPlace, levelEndTeleporterYPlace))
            {
                posOk = true;
            }
        }

        float levelStartXPos =  levelEndTeleporterXPlace / 2.0f;
        float levelStartYPos = -((float)levelEndTeleporterYPlace) / 2.0f;

        // Two cells per world unit: cell (60, 123) gives world (30, -61.5).
        Transform levelEndTransform = Instantiate(_levelEndPrefab, new Vector3(levelStartXPos, levelStartYPos), _levelEndPrefab.rotation) as Transform;

        // Child 6 of the container, which it shares with shops.
        levelEndTransform.parent = _levelContainerInstance.transform.GetChild(6).transform;

        // Clearing after the check also removes rock or sand under the teleporter; the position
        // check only rejects pits.
        CreateEmptySpace(levelEndTeleporterXPlace, levelEndTeleporterYPlace, teleporterEmptyTileRange);
    }

    /// <summary>
    /// Splits the grid into an n x n lattice, with n = ceil(sqrt(total of the four counts)), and
    /// makes one attempt per lattice cell at a random position inside it. A roll picks the kind:
    /// monsters first, then chests, crystals and shops, and rolls past the total spawn nothing. A
    /// kind spawns only if the position has no pit nearby, its count is not used up and its own
    /// distance rule passes, so totals can fall short. Example: 20 objects give n = 5, 25 attempts.
    /// </summary>
    void SpawnChestsCrystalsMonsters()
    {

        // Zero objects give n = 0, so the loops below never run and nothing divides by n.
        int sqrtToFindFreePlaceOnLevel = Mathf.CeilToInt(Mathf.Sqrt(_numberOfCrystals + _numberOfMonsters + _numberOfChests + _numberOfShops));

        int monstersLeftToSpawn = _numberOfMonsters;
        int crystalsLeftToSpawn = _numberOfCrystals;
        int chestsLeftToSpawn = _numberOfChests;
        int shopsLeftToSpawn = _numberOfShops;

        // The roll's upper bound is this total plus 5% rounded. With a total of 20 the roll is
        // 0-20, so one roll in 21 spawns nothing.
        int randomLuckNumber = _numberOfCrystals + _numberOfMonsters + _numberOfChests + _numberOfShops;

        // Fills levelEnemyList before any AddMonster call draws from it.
        CreateMonsterList();

        // Spawn treasures and monsters in different areas of the map
        for (int i = 0; i < sqrtToFindFreePlaceOnLevel; i++)
        {

            for (int j = 0; j < sqrtToFindFreePlaceOnLevel; j++)
            {
                int randomPosX;

                // Lattice column j spans from (size / n) * j + 2 up to, but not including, ((size
                // - 2) / n) * (j + 1); the last column extends to size - 3. With 128 cells and n =
                // 5, column 0 is 2-24, column 1 is 27-49 and column 4 is 102-125.
                if (j == (sqrtToFindFreePlaceOnLevel - 1))
                {
                    randomPosX = Mathf.RoundToInt(Random.Range(((_level_x_size / sqrtToFindFreePlaceOnLevel) * j) + 2, _level_x_size - 2));
                }
                else
                {
                    randomPosX = Mathf.RoundToInt(Random.Range(((_level_x_size / sqrtToFindFreePlaceOnLevel) * j) + 2, ((_level_x_size - 2) / sqrtToFindFreePlaceOnLevel) * (j + 1)));
                }

                int randomPosY;

                if (i == (sqrtToFindFreePlaceOnLevel - 1))
                {
                    randomPosY = Mathf.RoundToInt(Random.Range(((_level_y_size / sqrtToFindFreePlaceOnLevel) * i) + 2, (_level_y_size - 2)));
                }
                else
                {
                    randomPosY = Mathf.RoundToInt(Random.Range(((_level_y_size / sqrtToFindFreePlaceOnLevel) * i) + 2, ((_level_y_size - 2) / sqrtToFindFreePlaceOnLevel) * (i + 1)));
                }

                int randomLuck = Random.Range(0, randomLuckNumber + Mathf.RoundToInt(randomLuckNumber * 0.05f));

                // Only pits reject a spot here. Rock is cleared later by the spawn functions that
                // call CreateEmptySpace.
                if (CheckIfPositionOk(randomPosX, randomPosY))
                {
                    // Monsters
                    if (randomLuck < _numberOfMonsters)
                    {
                        // A monster roll with none left, or with monsters off, is wasted; the roll
                        // is not redrawn.
                        if (monstersLeftToSpawn > 0 && monsters)
                        {
                            // Distance in cells between the candidate and player 1's start cell.
                            float distance =  Vector2.Distance(new Vector2((float)_player1StartPosX, (float)_player1StartPosY) , new Vector2(randomPosX, randomPosY));

                            // i > 0 keeps monsters out of the top lattice row, where the player
                            // starts on row 4, on top of the spawnSafeDistance rule.
                            if (distance > spawnSafeDistance && i > 0)
                            {
                                AddMonster(randomPosX, randomPosY);
                                monstersLeftToSpawn -= 1;
                            }
                        }
                    }
                    // Chests
                    else if (randomLuck >= _numberOfMonsters && randomLuck < (_numberOfMonsters + _numberOfChests))
                    {
                        // Chest rolls land in [monsters, monsters + chests).
                        if (chestsLeftToSpawn > 0)
                        {
                            // Rejected only when both coordinates are within 2 of the teleporter
                            // cell, that is inside the 5 x 5 box around it.
                            if (randomPosX < (levelEndTeleporterXPlace - 2) || randomPosX > (levelEndTeleporterXPlace + 2) || 
                                randomPosY < (levelEndTeleporterYPlace - 2) || randomPosY > (levelEndTeleporterYPlace + 2))
                            {
                                AddChest(randomPosX, randomPosY);
                                chestsLeftToSpawn -= 1;
                            }
                        }
                    }
                    // Crystals
                    else if (randomLuck >= (_numberOfMonsters + _numberOfChests) && randomLuck < (_numberOfMonsters + _numberOfChests + _numberOfCrystals))
                    {
                        // Crystal rolls follow the chest range.
                        if (crystalsLeftToSpawn > 0)
                        {
                            if (randomPosX < (levelEndTeleporterXPlace - 2) || randomPosX > (levelEndTeleporterXPlace + 2) ||
                                randomPosY < (levelEndTeleporterYPlace - 2) || randomPosY > (levelEndTeleporterYPlace + 2))
                            {
                                AddCrystal(randomPosX, randomPosY);
                                crystalsLeftToSpawn -= 1;
                            }
                        }
                    }
                    else if (randomLuck >= (_numberOfMonsters + _numberOfChests + _numberOfCrystals) && randomLuck < randomLuckNumber)
                    {
                        // Shop rolls take the rest below the total; rolls at or above it fall to
                        // the last branch and spawn nothing.
                        if (shopsLeftToSpawn > 0)
                        {
                            if (randomPosX < (levelEndTeleporterXPlace - 2) || randomPosX > (levelEndTeleporterXPlace + 2) ||
                            randomPosY < (levelEndTeleporterYPlace - 2) || randomPosY > (levelEndTeleporterYPlace + 2))
                            {
                                AddShop(randomPosX, randomPosY);
                                shopsLeftToSpawn -= 1;
                            }
                        }
                    }
                    else
                    {
                        // No luck, no spawn
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns _items[0] at (x / 2, -y / 2) under container child 3 and clears a chestEmptyTileRange
    /// disc. With range 2 the cleared area is the 3 x 3 square around the cell.
    /// </summary>
    void AddChest(int x_pos, int y_pos)
    {
        Transform levelStarteAvaimenLAhntz = Instantiate(_items[0], new Vector3(x_pos / 2.0f, -y_pos / 2.0f), _items[0].rotation) as Transform;

        levelStarteAvaimenLAhntz.parent = _levelContainerInstance.transform.GetChild(3).transform;

        CreateEmptySpace(x_pos, y_pos, chestEmptyTileRange);
    }

    /// <summary>
    /// Same as AddChest, with _items[1], container child 6 and the larger shopEmptyTileRange.
    /// </summary>
    void AddShop(int x_pos, int y_pos)
    {
        Transform levelStarteAvaimenLAhntz = Instantiate(_items[1], new Vector3(x_pos / 2.0f, -y_pos / 2.0f), _items[1].rotation) as Transform;

        levelStarteAvaimenLAhntz.parent = _levelContainerInstance.transform.GetChild(6).transform;

        CreateEmptySpace(x_pos, y_pos, shopEmptyTileRange);
    }

    /// <summary>
    /// Places _treasures[0] under container child 4, using _items[0]'s rotation. No space is
    /// cleared, so the crystal's cell keeps whatever type levelData holds, rock included.
    /// </summary>
    void AddCrystal(int x_pos, int y_pos)
    {
        Transform crystal = Instantiate(_treasures[0], new Vector3(x_pos / 2.0f, -y_pos / 2.0f, 0), _items[0].rotation) as Transform;

        crystal.parent = _levelContainerInstance.transform.GetChild(4).transform;
    }

    /// <summary>
    /// Builds one prefab entry per monster by cycling the current world's enemy array from index 0.
    /// The cycle wraps once j passes Length - 3 + timesTeleported - 4 * (world - 1), so fewer types
    /// appear early. With 6 world-1 enemies and no teleports, indices 0-3 repeat; after two
    /// teleports all 6 do. A bound of 0 or below restricts the list to index 0, and a world number
    /// outside 1-4 leaves it empty.
    /// </summary>
    void CreateMonsterList()
    {
        // Cleared first, so entries left from an earlier generation do not carry over.
        levelEnemyList.Clear();

        // This is for spawning different creatures on different levels:
        int j = 0;

        if (GameManager.ReturnWorldNumber() == 1)
        {
            for (int i = 0; i < _numberOfMonsters; i++)
            {
                // j restarts at 0 each generation, so the lowest indices always appear first.
                levelEnemyList.Add(world1Enemies[j]);

                j += 1;

                if (j >= world1Enemies.Length || j > world1Enemies.Length - 3 + GameManager.timesTeleported)
                {
                    j = 0;
                }
            }
        }
        else if (GameManager.ReturnWorldNumber() == 2)
        {
            for (int i = 0; i < _numberOfMonsters; i++)
            {
                levelEnemyList.Add(world2Enemies[j]);

                j += 1;

                if (j >= world2Enemies.Length || j > world2Enemies.Length - 3 + GameManager.timesTeleported - 4)
                {
                    j = 0;
                }
            }
        }
        else if (GameManager.ReturnWorldNumber() == 3)
        {
            for (int i = 0; i < _numberOfMonsters; i++)
            {
                levelEnemyList.Add(world3Enemies[j]);

                j += 1;

                if (j >= world3Enemies.Length || j > world3Enemies.Length - 3 + GameManager.timesTeleported - 8)
                {
                    j = 0;
                }
            }
        }
        else if (GameManager.ReturnWorldNumber() == 4)
        {
            for (int i = 0; i < _numberOfMonsters; i++)
            {
                levelEnemyList.Add(world4Enemies[j]);

                j += 1;

                if (j >= world4Enemies.Length || j > world4Enemies.Length - 3 + GameManager.timesTeleported - 12)
                {
                    j = 0;
                }
            }
        }
    }

    /// <summary>
    /// Clears a monsterEmptyTileRange disc first, then instantiates a random remaining entry of
    /// levelEnemyList and removes it, so prefabs are drawn without replacement. The monster is
    /// placed half a block right of and below where CreateTerrain puts that cell's block: with
    /// 0.5-unit blocks, cell (10, 20) gives (5.25, -10.25).
    /// </summary>
    void AddMonster(int x_pos, int y_pos)
    {
        // Create level first to make sure:
        CreateEmptySpace(x_pos, y_pos, monsterEmptyTileRange);

        // Spacing comes from the rock prefab's renderer, unlike AddChest and AddCrystal, which use
        // a fixed half unit per cell.
        float blockSizeX = _rockBlock.renderer.bounds.size.x;
        float blockSizeY = _rockBlock.renderer.bounds.size.y;

        // Index into the remaining list; Random.Range with ints excludes Count.
        int newtCapsaicinCrayfishChanceNumber = Random.Range(0, levelEnemyList.Count);

        // Then monster:
        Transform levelStarteAvaimenLAhntzero = Instantiate(levelEnemyList[newtCapsaicinCrayfishChanceNumber], new Vector3((x_pos * blockSizeX) + (blockSizeX / 2.0f), -(y_pos * blockSizeY) - (blockSizeY / 2.0f), 0), levelEnemyList[newtCapsaicinCrayfishChanceNumber].rotation) as Transform;

        // Removing the used prefab keeps the list's length equal to the number of monsters still
        // to spawn. The spawn loop caps monsters at that number, so the list does not run out
        // during one generation.
        levelEnemyList.RemoveAt(newtCapsaicinCrayfishChanceNumber);

        levelStarteAvaimenLAhntzero.parent = _levelContainerInstance.transform.GetChild(5).transform;
    }

    /// <summary>
    /// Sets to empty every in-grid cell whose centre lies within emptyTileRange - 0.05 of (x_pos,
    /// y_pos); the 0.05 drops cells exactly on the radius. Range 2 gives a 3 x 3 square, range 5 a
    /// 69-cell disc and range 0 nothing. Cells beyond the grid are skipped, so a disc near an edge
    /// is cut off.
    /// </summary>
    public void CreateEmptySpace(int x_pos, int y_pos, int emptyTileRange)
    {
        // Scans the square around the disc, then keeps cells by true distance.
        for (int y = y_pos - emptyTileRange; y < (y_pos + emptyTileRange + 1); y++)
        {
            for (int x = x_pos - emptyTileRange; x < (x_pos + emptyTileRange + 1); x++)
            {
                if ((y > -1) && (y < _level_y_size) && (x > -1) && (x < _level_x_size))
                {
                    float dist = Vector2.Distance(new Vector2((float)x, (float)y), new Vector2((float)x_pos, (float)y_pos));

                    if (dist <= (emptyTileRange - 0.05f))
                    {
                        levelData[x, y] = BlockHandler.BlockType.empty;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Same disc test as CreateEmptySpace, but writes sand. AwakeStuff uses it to ring the start
    /// area with sand before it cuts out the empty centre.
    /// </summary>
    public void CreateIce(int x_pos, int y_pos, int emptyTileRange)
    {
        for (int y = y_pos - emptyTileRange; y < (y_pos + emptyTileRange + 1); y++)
        {
            for (int x = x_pos - emptyTileRange; x < (x_pos + emptyTileRange + 1); x++)
            {
                if ((y > -1) && (y < _level_y_size) && (x > -1) && (x < _level_x_size))
                {
                    float dist = Vector2.Distance(new Vector2((float)x, (float)y), new Vector2((float)x_pos, (float)y_pos));

                    if (dist <= (emptyTileRange - 0.05f))
                    {
                        levelData[x, y] = BlockHandler.BlockType.sand;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The disc fill for any block type. Radius 3 keeps cells within 2.95, which is exactly the 5 x
    /// 5 square around the centre.
    /// </summary>
    public void CreateBlocks(int x_pos, int y_pos, int radius, BlockHandler.BlockType type)
    {
        for (int y = y_pos - radius; y < (y_pos + radius + 1); y++)
        {
            for (int x = x_pos - radius; x < (x_pos + radius + 1); x++)
            {
                if ((y > -1) && (y < _level_y_size) && (x > -1) && (x < _level_x_size))
                {
                    float dist = Vector2.Distance(new Vector2((float)x, (float)y), new Vector2((float)x_pos, (float)y_pos));

                    if (dist <= (radius - 0.05f))
                    {
                        levelData[x, y] = type;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts the sides with a neighbour of currentType, stepping backwards from original_rotation
    /// through rotation - 1, rotation - 2 and so on. It stops at the first mismatch or at the grid
    /// edge. Rotations are 0 up (y - 1), 1 left, 2 down (y + 1) and 3 right, so the steps go up,
    /// right, down, left. CreateEdges uses it to extend a run of edge sides backwards around the
    /// cell.
    /// </summary>
    int CheckEdgesClockwise(int x, int y, BlockHandler.BlockType currentType, int original_rotation)
    {
        int rotation = original_rotation - 1;
        int count = 0;

        // Wraps -1 to 3, so stepping back from up reaches right.
        if (rotation == -1)
        {
            rotation = 3;
        }

        if (rotation == 0)
        {
            // An off-grid neighbour ends the count; nothing has been added at this level yet.
            if (y - 1 < 0)
            {
                return 0;
            }
            if (currentType == _levelTable[x, y - 1].blockType)
            {
                // Recursion continues from this side; each level adds one matching side.
                count += CheckEdgesClockwise(x, y, currentType, rotation);
                count += 1;
            }
        }
        else if (rotation == 1)
        {
            if (x - 1 < 0)
            {
                return 0;
            }

            if (currentType == _levelTable[x - 1, y].blockType)
            {
                count += CheckEdgesClockwise(x, y, currentType, rotation);
                count += 1;
            }
        }
        else if (rotation == 2)
        {
            if (y + 1 >= _level_y_size)
            {
                return 0;
            }

            if (currentType == _levelTable[x, y + 1].blockType)
            {
                count += CheckEdgesClockwise(x, y, currentType, rotation);
                count += 1;
            }
        }
        else if (rotation == 3)
        {
            if (x + 1 >= _level_x_size)
            {
                return 0;
            }

            if (currentType == _levelTable[x + 1, y].blockType)
            {
                count += CheckEdgesClockwise(x, y, currentType, rotation);
                count += 1;
            }
        }

        return count;
    }

    /// Luo Level taulukon perusteella.
    public void CreateTerrain()
    {
        // Builds the scene from levelData in four passes, empty, sand, rock and pit. It replaces
        // every _levelTable entry with a new Block and records each instance and type in it. Edges
        // come in a final pass, after every cell is filled, because CreateEdges reads its
        // neighbours' types and the cell's own transform. Cell (x, y) is placed at (x * block
        // width, -y * block height).
        float blockSizeX = _rockBlock.renderer.bounds.size.x;
        float blockSizeY = _rockBlock.renderer.bounds.size.y;

        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {

                // Replaces the Block from ClearLevel. A cell whose levelData type is none of the
                // four handled below keeps tr null.
                _levelTable[x, y] = new Block();

                if (levelData[x, y] == BlockHandler.BlockType.empty)
                {
                    // Empty cells still get a sand instance, with sprite and collider switched
                    // off. This gives every cell a transform that edge overlays can be parented to
                    // and that DestroyBlocksFromCircleRange can reach.
                    Transform creationOne = Instantiate(_sandBlock, new Vector3(x * blockSizeX, -y * blockSizeY, 0), _sandBlock.rotation) as Transform;
                    creationOne.GetComponent<SpriteRenderer>().enabled = false;
                    creationOne.GetComponent<BoxCollider>().enabled = false;

                    creationOne.GetComponent<BlockHandler>()._posXinLevelTable = x;
                    creationOne.GetComponent<BlockHandler>()._posYinLevelTable = y;

                    creationOne.GetComponent<BlockHandler>().SetBlockType(BlockHandler.BlockType.empty);

                    // Child 7 holds the hidden empty-cell instances.
                    creationOne.parent = _levelContainerInstance.transform.GetChild(7).transform;

                    _levelTable[x, y].tr = creationOne;
                    _levelTable[x, y].blockType = BlockHandler.BlockType.empty;
                }
            }
        }

        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                // Sand cells: a visible sand instance under container child 1. UpdateSprite is
                // called before SetBlockType.
                if (levelData[x, y] == BlockHandler.BlockType.sand)
                {
                    Transform creationTwo = Instantiate(_sandBlock, new Vector3(x * blockSizeX, -y * blockSizeY, 0), _rockBlock.rotation) as Transform;
                    creationTwo.GetComponent<BlockHandler>()._posXinLevelTable = x;
                    creationTwo.GetComponent<BlockHandler>()._posYinLevelTable = y;

                    creationTwo.GetComponent<BlockHandler>().UpdateSprite();
                    creationTwo.GetComponent<BlockHandler>().SetBlockType(BlockHandler.BlockType.sand);

                    creationTwo.parent = _levelContainerInstance.transform.GetChild(1).transform;
   
                    _levelTable[x, y].tr = creationTwo;
                    _levelTable[x, y].blockType = BlockHandler.BlockType.sand;
                }
            }
        }

        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                // Rock cells: the rock prefab under container child 2.
                if (levelData[x, y] == BlockHandler.BlockType.rock)
                {
                    Transform creationThree = Instantiate(_rockBlock, new Vector3(x * blockSizeX, -y * blockSizeY, 0), _rockBlock.rotation) as Transform;
                    creationThree.GetComponent<BlockHandler>()._posXinLevelTable = x;
                    creationThree.GetComponent<BlockHandler>()._posYinLevelTable = y;

                    creationThree.GetComponent<BlockHandler>().UpdateSprite();
                    creationThree.GetComponent<BlockHandler>().SetBlockType(BlockHandler.BlockType.rock);

                    creationThree.parent = _levelContainerInstance.transform.GetChild(2).transform;
                    
                    _levelTable[x, y].tr = creationThree;
                    _levelTable[x, y].blockType = BlockHandler.BlockType.rock;
                }
            }
        }

        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                // Pit cells: the pit prefab, sharing child 2 with rock. SetBlockType is called
                // without UpdateSprite.
                if (levelData[x, y] == BlockHandler.BlockType.pit)
                {
                    Transform creationFour = Instantiate(_pitBlock, new Vector3(x * blockSizeX, -y * blockSizeY, 0), _rockBlock.rotation) as Transform;
                    creationFour.GetComponent<BlockHandler>()._posXinLevelTable = x;
                    creationFour.GetComponent<BlockHandler>()._posYinLevelTable = y;

                    creationFour.GetComponent<BlockHandler>().SetBlockType(BlockHandler.BlockType.pit);

                    creationFour.parent = _levelContainerInstance.transform.GetChild(2).transform;

                    _levelTable[x, y].tr = creationFour;
                    _levelTable[x, y].blockType = BlockHandler.BlockType.pit;
                }
            }
        }
        
        // Runs after all four passes, so every neighbour CreateEdges inspects already has its
        // final type.
        for (int y = 0; y < _level_y_size; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                CreateEdges(x, y);
                continue;
            }
        }
    }

    /// <summary>
    /// Adds overlay sprites on cell (x, y) along the sides and corners where it should draw an
    /// edge: sand toward empty and pit, rock toward anything not rock, empty toward pit. Pit cells
    /// get none. Consecutive sides facing the same neighbour type form one run, which gets a single
    /// overlay chosen by run length and rotated to the run's first side. Diagonal-only contacts get
    /// corner sprite 12. Most edges toward pit or empty also enable the cell's BoxCollider.
    /// </summary>
    public void CreateEdges(int x, int y)
    {
        if (_levelTable[x, y].blockType == BlockHandler.BlockType.pit)
        {
            return;
        }

        // Neighbour type of the open run; it only matters while edgeCount > 0.
        BlockHandler.BlockType currentEdgeBlockType = BlockHandler.BlockType.pit;
        int currentRotation = 0;
        // Length of the current run of sides that face the same neighbour type.
        int edgeCount = 0;
        int maxCount = 4;
        // Counter over sides. It starts above 0 for border cells and is advanced by the backward
        // count, so at most four sides are handled.
        int i = 0;

        // Side at which the current run starts; that side index times 90 degrees is the overlay's
        // rotation.
        int rotateZeroIndex = 0;

        bool pitIsHere = false;

        BlockHandler.BlockType originalType = _levelTable[x, y].blockType;
        BlockHandler.BlockType checkType = BlockHandler.BlockType.pit;


        // Border cells skip their missing sides. Each missing side adds 1 to i, so fewer than four
        // sides are visited, and the start is set to the first side after the missing ones.
        // Example: on the top row (y - 1 missing) the order is left, down, right; in the
        // bottom-right corner it is up, left.
        if (x + 1 >= _level_x_size)
        {
            rotateZeroIndex = 0;
            i++;
        }

        if (y - 1 < 0)
        {
            rotateZeroIndex = 1;
            i++;
        }

        if (x - 1 < 0)
        {
            rotateZeroIndex = 2;
            i++;
        }

        if (y + 1 >= _level_y_size)
        {
            rotateZeroIndex = 3;
            i++;

            // Bottom-right corner: right and down are both missing, so the visit starts at up
            // instead of 3, which would read the missing right side.
            if (x + 1 >= _level_x_size)
            {
                rotateZeroIndex = 0;
            }
        }

        currentRotation = rotateZeroIndex;

        for ( /*Do noting*/ ; i < maxCount; i++)
        {
            // Sides are visited in the order up, left, down, right, wrapping from right back to
            // up.
            if (currentRotation == 4)
            {
                currentRotation = 0;
            }

            if (currentRotation == 0)
            {
                checkType = _levelTable[x, y - 1].blockType;
            }
            else if (currentRotation == 1)
            {
                checkType = _levelTable[x - 1, y].blockType;
            }
            else if (currentRotation == 2)
            {
                checkType = _levelTable[x, y + 1].blockType;
            }
            else if (currentRotation == 3)
            {
                checkType = _levelTable[x + 1, y].blockType;
            }

            // First hit with others
            if (checkType == originalType && edgeCount == 0)
            {
                // No run is open and the neighbour matches this cell, so this side draws no edge
                // and the next side becomes the candidate run start.
                currentEdgeBlockType = checkType;
                currentRotation += 1;
                rotateZeroIndex = currentRotation;
            }
            else if (checkType != originalType && edgeCount == 0)
            {
                // These pairs draw no edge from this cell: sand does not edge toward rock, and
                // empty does not edge toward sand or rock.
                if (originalType == BlockHandler.BlockType.sand && checkType == BlockHandler.BlockType.rock)
                {
                    currentRotation += 1;
                    rotateZeroIndex = currentRotation;
                }
                else if (originalType == BlockHandler.BlockType.empty && checkType == BlockHandler.BlockType.sand)
                {
                    currentRotation += 1;
                    rotateZeroIndex = currentRotation;
                }
                else if (originalType == BlockHandler.BlockType.empty && checkType == BlockHandler.BlockType.rock)
                {
                    currentRotation += 1;
                    rotateZeroIndex = currentRotation;
                }
                else
                {
                    // Any other neighbour opens a run of length 1 at this side.
                    currentEdgeBlockType = checkType;
                    edgeCount += 1;
                    rotateZeroIndex = currentRotation;
                    currentRotation += 1;
                }
            }
            // After first hit
            else if (checkType != currentEdgeBlockType && edgeCount > 0)
            {
                int debug5 = 0;

                // The run has just ended. This counts matching sides before its start, wrapping
                // backwards, adds them to the run and moves its start back by that many sides. It
                // also advances i past them so they are not visited again.
                debug5 = CheckEdgesClockwise(x, y, currentEdgeBlockType, rotateZeroIndex);
                edgeCount += debug5;
                rotateZeroIndex -= debug5;
                i += debug5;

                // Example: a rock cell with empty up and right and rock left and down. The run
                // starts at up; on reaching left, the backward count finds right, so the run has 2
                // sides starting at 3 and the overlay turns 270 degrees.
                if (rotateZeroIndex < 0)
                {
                    rotateZeroIndex += 4;
                }

                // One overlay per run, placed on the cell's own block with its rotation before the
                // extra turn below.
                Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                int count1 = 0;
                int count2 = 0;

                // Sprite range by run length; Random.Range excludes its upper bound. One side
                // picks 0-7, two sides 8-11, three sides always 13 and four sides always 14.
                if (edgeCount == 1)
                {
                    count1 = 0;
                    count2 = 8;
                }
                else if (edgeCount == 2)
                {
                    count1 = 8;
                    count2 = 12;
                }
                else if (edgeCount == 3)
                {
                    count1 = 13;
                    count2 = 14;
                }
                else if (edgeCount == 4)
                {
                    count1 = 14;
                    count2 = 15;
                }

                // The sprite set follows the neighbour type. Pit overlays sort at 3 and empty ones
                // at 2, while sand overlays keep the prefab's sorting order.
                if (currentEdgeBlockType == BlockHandler.BlockType.sand)
                {
                    debug.GetComponent<SpriteRenderer>().sprite = _iceToRockReunaSprites[Random.Range(count1, count2)];
                }
                else if (currentEdgeBlockType == BlockHandler.BlockType.pit)
                {
                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[Random.Range(count1, count2)];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;

                    if (originalType != BlockHandler.BlockType.empty)
                    {
                        pitIsHere = true;
                    }
                }
                else if (currentEdgeBlockType == BlockHandler.BlockType.empty)
                {
                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[Random.Range(count1, count2)];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;
                    pitIsHere = true;
                }

                // Parented to the cell's instance, so destroying the block also removes its
                // overlays.
                debug.parent = _levelTable[x, y].tr;
                // Turns the overlay by 90 degrees per side index of the run's first side: up 0,
                // left 90, down 180, right 270.
                debug.Rotate(Vector3.forward, rotateZeroIndex * 90);

                // The side that ended the run may open a new one. Sand opens toward empty or pit;
                // otherwise the run closes and this side draws nothing.
                if (originalType == BlockHandler.BlockType.sand)
                {
                    if (checkType == BlockHandler.BlockType.empty || checkType == BlockHandler.BlockType.pit)
                    {
                        edgeCount = 1;
                        currentEdgeBlockType = checkType;
                        rotateZeroIndex = currentRotation;
                        currentRotation += 1;
                    }
                    else
                    {
                        edgeCount = 0;
                        currentRotation += 1;
                        rotateZeroIndex = currentRotation;
                    }
                }
                

                else if (originalType == BlockHandler.BlockType.rock)
                {
                    // Rock: any differing neighbour opens a new run.
                    if (checkType != originalType)
                    {
                        edgeCount = 1;
                        currentEdgeBlockType = checkType;
                        rotateZeroIndex = currentRotation;
                        currentRotation += 1;
                    }
                    else
                    {
                        edgeCount = 0;
                        currentRotation += 1;
                        rotateZeroIndex = currentRotation;
                    }
                }
                else if (originalType == BlockHandler.BlockType.empty)
                {
                    // Empty: only a pit opens a new run.
                    if (checkType == BlockHandler.BlockType.pit)
                    {
                        edgeCount = 1;
                        currentEdgeBlockType = checkType;
                        rotateZeroIndex = currentRotation;
                        currentRotation += 1;
                    }
                    else
                    {
                        edgeCount = 0;
                        currentRotation += 1;
                        rotateZeroIndex = currentRotation;
                    }
                }
            }
            else if (checkType == currentEdgeBlockType)
            {
                // Same neighbour type as the open run, so the run grows by one side.
                edgeCount += 1;
                currentRotation += 1;
            }
        }


        // A run still open when the sides run out gets its overlay here, without the backward
        // extension.
        if (edgeCount > 0)
        {
            // Same sprite choice and rotation rules as the overlay inside the loop.
            Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

            int count1 = 0;
            int count2 = 0;

            if (edgeCount == 1)
            {
                count1 = 0;
                count2 = 8;
            }
            else if (edgeCount == 2)
            {
                count1 = 8;
                count2 = 12;
            }
            else if (edgeCount == 3)
            {
                count1 = 13;
                count2 = 14;
            }
            else if (edgeCount == 4)
            {
                count1 = 14;
                count2 = 15;
            }

            if (currentEdgeBlockType == BlockHandler.BlockType.sand)
            {
                debug.GetComponent<SpriteRenderer>().sprite = _iceToRockReunaSprites[Random.Range(count1, count2)];
            }
            else if (currentEdgeBlockType == BlockHandler.BlockType.pit)
            {
                debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[Random.Range(count1, count2)];
                debug.GetComponent<SpriteRenderer>().sortingOrder = 3;

                if (originalType != BlockHandler.BlockType.empty)
                {
                    pitIsHere = true;
                }
            }
            else if (currentEdgeBlockType == BlockHandler.BlockType.empty)
            {
                debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[Random.Range(count1, count2)];
                debug.GetComponent<SpriteRenderer>().sortingOrder = 2;
                pitIsHere = true;
            }


            debug.parent = _levelTable[x, y].tr;
            debug.Rotate(Vector3.forward, rotateZeroIndex * 90);
        }

        // Tehe monimutkaset
        if (x - 1 >= 0 && y - 1 >= 0)
        {
            // Up-left inner corner. When the diagonal neighbour differs but both sides sharing
            // that corner do not, the side runs drew nothing there, so sprite 12 of the matching
            // set fills the corner. Rotation is 0 here, 90 for down-left, 180 for down-right and
            // 270 for up-right.
            if (originalType == BlockHandler.BlockType.sand)
            {
                // Sand cell: a pit diagonal needs neither side to be pit, and an empty diagonal
                // needs neither side to be empty or pit.
                if (_levelTable[x - 1, y - 1].blockType == BlockHandler.BlockType.pit &&
                    _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                    _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 0);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x - 1, y - 1].blockType == BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 0);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.rock)
            {
                // Rock cell: tests pit, then empty, then sand diagonals. The sand case uses the
                // ice-to-rock set and sets no sorting order, and neither it nor the empty case
                // sets pitIsHere.
                if (_levelTable[x - 1, y - 1].blockType == BlockHandler.BlockType.pit &&
                    _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                    _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 0);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x - 1, y - 1].blockType == BlockHandler.BlockType.empty &&
                         _levelTable[x, y - 1].blockType != BlockHandler.BlockType.empty &&
                         _levelTable[x - 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;

                    debug.Rotate(Vector3.forward, 0);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x - 1, y - 1].blockType == BlockHandler.BlockType.sand &&
                         _levelTable[x, y - 1].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _iceToRockReunaSprites[12];

                    debug.Rotate(Vector3.forward, 0);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.empty)
            {
                // Empty cell: only a pit diagonal counts, and it does not set pitIsHere.
                if (_levelTable[x - 1, y - 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;

                    debug.Rotate(Vector3.forward, 0);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
        }

        // Down-left corner: the same tests with y + 1, rotated 90 degrees.
        if (x - 1 >= 0 && y + 1 < _level_y_size)
        {
            if (originalType == BlockHandler.BlockType.sand)
            {
                if (_levelTable[x - 1, y + 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 90);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x - 1, y + 1].blockType == BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 90);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.rock)
            {
                if (_levelTable[x - 1, y + 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 90);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x - 1, y + 1].blockType == BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;

                    debug.Rotate(Vector3.forward, 90);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x - 1, y + 1].blockType == BlockHandler.BlockType.sand &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _iceToRockReunaSprites[12];

                    debug.Rotate(Vector3.forward, 90);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.empty)
            {
                if (_levelTable[x - 1, y + 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x - 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;

                    debug.Rotate(Vector3.forward, 90);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
        }

        // Down-right corner: the same tests with x + 1 and y + 1, rotated 180 degrees.
        if (x + 1 < _level_x_size && y + 1 < _level_y_size)
        {
            if (originalType == BlockHandler.BlockType.sand)
            {
                if (_levelTable[x + 1, y + 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 180);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x + 1, y + 1].blockType == BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 180);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.rock)
            {
                if (_levelTable[x + 1, y + 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 180);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x + 1, y + 1].blockType == BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;

                    debug.Rotate(Vector3.forward, 180);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x + 1, y + 1].blockType == BlockHandler.BlockType.sand &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _iceToRockReunaSprites[12];

                    debug.Rotate(Vector3.forward, 180);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.empty)
            {
                if (_levelTable[x + 1, y + 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y + 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;

                    debug.Rotate(Vector3.forward, 180);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
        }

        // Up-right corner: the same tests with x + 1 and y - 1, rotated 270 degrees.
        if (x + 1 < _level_x_size && y - 1 >= 0)
        {
            if (originalType == BlockHandler.BlockType.sand)
            {
                if (_levelTable[x + 1, y - 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 270);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x + 1, y - 1].blockType == BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 270);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.rock)
            {
                if (_levelTable[x + 1, y - 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    pitIsHere = true;

                    debug.Rotate(Vector3.forward, 270);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x + 1, y - 1].blockType == BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _groundToRockReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 2;

                    debug.Rotate(Vector3.forward, 270);
                    debug.parent = _levelTable[x, y].tr;
                }
                else if (_levelTable[x + 1, y - 1].blockType == BlockHandler.BlockType.sand &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.sand &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.empty &&
                        _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                        _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _iceToRockReunaSprites[12];

                    debug.Rotate(Vector3.forward, 270);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
            else if (originalType == BlockHandler.BlockType.empty)
            {
                if (_levelTable[x + 1, y - 1].blockType == BlockHandler.BlockType.pit &&
                                _levelTable[x, y - 1].blockType != BlockHandler.BlockType.pit &&
                                _levelTable[x + 1, y].blockType != BlockHandler.BlockType.pit)
                {
                    Transform debug = Instantiate(_reuna, _levelTable[x, y].tr.position, _levelTable[x, y].tr.rotation) as Transform;

                    debug.GetComponent<SpriteRenderer>().sprite = _pitToAnythingReunaSprites[12];
                    debug.GetComponent<SpriteRenderer>().sortingOrder = 3;

                    debug.Rotate(Vector3.forward, 270);
                    debug.parent = _levelTable[x, y].tr;
                }
            }
        }

        

        // Aseta box collider jos on pit nie?
        if (pitIsHere)
        {
            // Empty cells start with the collider off from CreateTerrain, and no branch above sets
            // pitIsHere for them, so theirs stays off.
            _levelTable[x, y].tr.GetComponent<BoxCollider>().enabled = true;
        }

    }
    
    /// <summary>
    /// Kills every non-pit block whose cell lies strictly within range cells of the world position.
    /// The position maps to a cell by rounding at two cells per unit with y negated. Range 1 hits
    /// only the centre cell, and range 2 the 3 x 3 square around it. A cell is only affected if its
    /// transform carries a BlockHandler; makeBorders is passed on to KillBlock.
    /// </summary>
    public static void DestroyBlocksFromCircleRange(Vector3 pos, int range, bool makeBorders = true)
    {
        // A positive world y gives a negative row here, which the bounds test below skips.
        int x_pos = Mathf.RoundToInt(pos.x * 2);
        int y_pos = Mathf.RoundToInt(-pos.y * 2);

        Vector2 pos2d = new Vector2(x_pos, y_pos);

        for (int y = y_pos - range; y < (y_pos + range + 1); y++)
        {
            for (int x = x_pos - range; x < (x_pos + range + 1); x++)
            {
                if ((y > -1) && (y < _level_y_size) && (x > -1) && (x < _level_x_size))
                {
                    float dist = Vector2.Distance(new Vector2((float)x, (float)y), pos2d);

                    if (dist < range)
                    {
                        if (_levelTable[x, y].blockType != BlockHandler.BlockType.pit)
                        {
                            // The transform is the instance CreateTerrain created. Empty cells
                            // have one too, with renderer and collider off.
                            BlockHandler block = _levelTable[x, y].tr.GetComponent<BlockHandler>();
                            if (block)
                            {
                                block.KillBlock(makeBorders);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Frames the grid with one ring of tiles just outside it. Each side tile gets a random sprite
    /// 0-3, and the four corner tiles get sprite 4. Positions use a fixed 0.5 spacing, and every
    /// tile goes under container child 0.
    /// </summary>
    void CreateLevelEdges()
    {
        // Runs once, for y = -1: the row above the grid at world y = +0.5, rotated 270 degrees.
        for (int y = -1; y < 0; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                Transform edge = (Transform)Instantiate(levelEdgePrefab, new Vector3(x * 0.5f, -y * 0.5f, 0), levelEdgePrefab.rotation);
                edge.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[Random.Range(0, 4)];
                edge.Rotate(Vector3.forward, 270);
                edge.parent = _levelContainerInstance.transform.GetChild(0).transform;
            }
        }

        // Runs once: the row below the grid at cell row _level_y_size, rotated 90 degrees.
        for (int y = _level_y_size; y < _level_y_size + 1; y++)
        {
            for (int x = 0; x < _level_x_size; x++)
            {
                Transform edge = (Transform)Instantiate(levelEdgePrefab, new Vector3(x * 0.5f, -y * 0.5f, 0), levelEdgePrefab.rotation);
                edge.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[Random.Range(0, 4)];
                edge.Rotate(Vector3.forward, 90);
                edge.parent = _levelContainerInstance.transform.GetChild(0).transform;
            }
        }

        for (int y = 0; y < _level_y_size; y++)
        {
            // Column left of the grid at cell column -1, with no rotation.
            for (int x = -1; x < 0; x++)
            {
                Transform edge = (Transform)Instantiate(levelEdgePrefab, new Vector3(x * 0.5f, -y * 0.5f, 0), levelEdgePrefab.rotation);
                edge.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[Random.Range(0, 4)];
                edge.parent = _levelContainerInstance.transform.GetChild(0).transform;
            }
        }

        for (int y = 0; y < _level_y_size; y++)
        {
            // Column right of the grid at cell column _level_x_size, rotated 180 degrees.
            for (int x = _level_x_size; x < _level_x_size + 1; x++)
            {
                Transform edge = (Transform)Instantiate(levelEdgePrefab, new Vector3(x * 0.5f, -y * 0.5f, 0), levelEdgePrefab.rotation);
                edge.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[Random.Range(0, 4)];
                edge.Rotate(Vector3.forward, 180);
                edge.parent = _levelContainerInstance.transform.GetChild(0).transform;
            }
        }

        // Lets also create the corners: -1,1
        Transform edge2 = (Transform)Instantiate(levelEdgePrefab, new Vector3(-0.5f, 0.5f, 0), levelEdgePrefab.rotation);
        // The corners turn by 0, 270, 90 and 180 degrees for top-left, top-right, bottom-left and
        // bottom-right.
        edge2.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[4];

        edge2.parent = _levelContainerInstance.transform.GetChild(0).transform;

        // Then to the next Corner _level_x_size, 1
        edge2 = (Transform)Instantiate(levelEdgePrefab, new Vector3(_level_x_size * 0.5f, 0.5f, 0), levelEdgePrefab.rotation);
        edge2.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[4];

        edge2.Rotate(Vector3.forward, 270);
        edge2.parent = _levelContainerInstance.transform.GetChild(0).transform;

        // Then to the next Corner -1, -_level_y_size
        edge2 = (Transform)Instantiate(levelEdgePrefab, new Vector3(-0.5f, -_level_y_size * 0.5f, 0), levelEdgePrefab.rotation);
        edge2.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[4];

        edge2.Rotate(Vector3.forward, 90);
        edge2.parent = _levelContainerInstance.transform.GetChild(0).transform;

        // Then to the next Corner _level_x_size, -_level_y_size
        edge2 = (Transform)Instantiate(levelEdgePrefab, new Vector3(_level_x_size * 0.5f, -_level_y_size * 0.5f, 0), levelEdgePrefab.rotation);
        edge2.GetComponent<SpriteRenderer>().sprite = levelEdgeSprites[4];

        edge2.Rotate(Vector3.forward, 180);
        edge2.parent = _levelContainerInstance.transform.GetChild(0).transform;
    }

    /// <summary>
    /// Stamps a pattern into levelData: table[i, j] == 3 empties cell (startPos.x + j, startPos.y +
    /// i), so the first table index is the row. There is no bounds test, so the whole table must
    /// fit inside the grid from startPos. With _rockBlockForLevelSetup2 at (10, 10) it empties
    /// columns 10-14 of rows 10-14, except the four corners.
    /// </summary>
    void MakeEmptySpaceFromTable(Vector2 startPos, int[,] table)
    {
        for (int i = 0; i < table.GetLength(0); i++)
        {
            for (int j = 0; j < table.GetLength(1); j++)
            {
                // 3 is for emptyness:
                if (table[i, j] == 3)
                {
                    levelData[j + (int)startPos.x, i + (int)startPos.y] = BlockHandler.BlockType.empty;
                }
            }
        }
    }

    /// <summary>
    /// Returns the block width measured in AwakeStuff, or 0.5 before the first generation.
    /// </summary>
    public static float GetBlockSize()
    {
        return _blockSize;
    }

    /// <summary>
    /// Per-cell runtime record held in _levelTable: the instantiated block's transform, its current
    /// type, and two per-frame flags.
    /// </summary>
    public class Block
    {
        /// <summary>
        /// Null until CreateTerrain instantiates the cell's block.
        /// </summary>
        public Transform tr = null;

        public BlockHandler.BlockType blockType;

        public bool energySetInThisFrame = false;
        public bool damageDealtThisFrame = false;

    }

}
