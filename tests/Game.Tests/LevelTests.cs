/*
 * Drives the game through the HostTest harness from a new game on a fixed seed, then checks it
 * through world state, the host's `show` output or UI components. Tests move the player with typed
 * frame commands, where "30 A" holds A for thirty frames, and read the grid through LevelCreator's
 * static table. Cells are half a unit, so cell (x, y) sits at world (x / 2, -y / 2). Player,
 * Handler, Cell and Container find objects that StartGame creates, so they are used only after it.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 7: the level, movement, digging, fog, camera, pause, console, teleport and game over, driven
// from the host. With the seed 7 the first level starts the player at cell (109, 4), world (54.5, -2).
public class LevelTests : HostTest
{
    /// <summary>
    /// Each frame moves 0.05 units, so thirty frames of A take the player from 54.5 to 53.
    /// </summary>
    const float Step = 3f / 60f;    // the player's speed times one frame

    /// <summary>
    /// Found by name on every read, so it follows the player object after a scene load; it throws
    /// when no object named "player" exists.
    /// </summary>
    static Transform Player
    {
        get { return GameObject.Find("player").transform; }
    }

    /// <summary>
    /// Null when there is no player object, through Find.
    /// </summary>
    static PlayerHandler Handler
    {
        get { return Find<PlayerHandler>("player"); }
    }

    /// <summary>
    /// The first index is the column and the second the row counted downward; cell (109, 4) is
    /// world (54.5, -2).
    /// </summary>
    static LevelCreator.Block Cell(int x, int y)
    {
        return LevelCreator._levelTable[x, y];
    }

    /// <summary>
    /// Children are taken by position: the tests use 0 for the edge pieces, 3 for chests, 4 and 5
    /// for groups of eight, and 6 for shops, which include the teleporter.
    /// </summary>
    static Transform Container(int child)
    {
        return GameObject.Find("LevelContainer(Clone)").transform.GetChild(child);
    }

    // Stands the player on the teleporter (its trigger is met in the next frame).
    void StepOnTeleporter()
    {
        Player.position = GameObject.Find("LevelEndPrefab(Clone)").transform.position;
        // Two frames rather than one, so the frame after the move has run when the test reads the
        // result.
        Run("2");
    }

    void Console(string line)
    {
        // Clicks the field to focus it, types the line, presses Return for one frame, then runs
        // one more frame before the caller reads the outcome.
        Run("click /PlayerInfoCanvas/Console/InputField", "type " + line, "1 Return", "1");
    }

    // The alpha of the fog texel over a world point.
    static float Fog(Vector3 world)
    {
        Texture2D tex = (Texture2D)CreateFOWMesh.instance.GetComponent<MeshRenderer>().material.mainTexture;
        // Maps a world x to a texel column: x 54.5 gives (109 + 3) / 2 = 56.
        int x = Mathf.RoundToInt((world.x * 2 + 4 - 1) / 2);
        // The row flips y the same way: y -2 gives (4 + 3) / 2 = 3.5, which RoundToInt takes to
        // the even 4.
        int y = Mathf.RoundToInt((-world.y * 2 + 4 - 1) / 2);
        // GetPixels starts at the bottom row, so the row counted from the top is flipped. An alpha
        // of 0 is clear and 1 is fully fogged.
        return tex.GetPixels()[x + (tex.height - 1 - y) * tex.width].a;
    }

    // Every cell of the disc that LevelCreator clears around a spawned object is empty.
    static void AssertClearing(Transform spawned, int range)
    {
        // The centre cell is the position doubled, with y negated so rows count downward.
        int cx = Mathf.RoundToInt(spawned.position.x * 2), cy = Mathf.RoundToInt(-spawned.position.y * 2);
        for (int y = cy - range; y <= cy + range; y++)
        {
            for (int x = cx - range; x <= cx + range; x++)
            {
                // Cells outside the grid are skipped. The 0.05 margin leaves out cells exactly at
                // the radius: with range 2, (cx + 2, cy) is at distance 2 > 1.95 and is not
                // checked.
                if (x >= 0 && y >= 0 && x < LevelCreator._level_x_size && y < LevelCreator._level_y_size
                    && Vector2.Distance(new Vector2(x, y), new Vector2(cx, cy)) <= range - 0.05f)
                    Assert.Equal(BlockHandler.BlockType.empty, Cell(x, y).blockType);
            }
        }
    }

    [Fact]
    public void C1_NewGameBuildsALevelAroundThePlayer()
    {
        // A level with shops as well.
        UnityEngine.Random.InitState(8);
        // Replaces the seed 7 set at boot; the level is generated at New game, so this seed
        // decides the layout that the counts below rely on.
        StartGame();
        Run("show");
        string shown = Take();
        LevelCreator lc = LevelCreator.instance;
        int startX = lc._player1StartPosX;
        Assert.Equal(128, LevelCreator._level_x_size);
        Assert.Equal(128, LevelCreator._level_y_size);
        // Row 4 is y -2, and column startX is x startX / 2.
        Assert.Equal(new Vector3(startX / 2f, -2f, 0f), Player.position);

        // Sand, rock and pits from the noise; an empty start disc inside a ring of sand (where no later
        // clearing cuts it).
        Dictionary<BlockHandler.BlockType, int> counts = new Dictionary<BlockHandler.BlockType, int>();
        for (int x = 0; x < 128; x++)
        {
            for (int y = 0; y < 128; y++)
            {
                BlockHandler.BlockType type = Cell(x, y).blockType;
                counts[type] = counts.GetValueOrDefault(type) + 1;
                // Cells under 4.95 from the start form the empty disc. The axis cells at distances
                // 5 and 6 must be sand, so (startX + 5, 4) is sand.
                float d = Vector2.Distance(new Vector2(x, y), new Vector2(startX, 4));
                if (d < 4.95f)
                    Assert.Equal(BlockHandler.BlockType.empty, type);
                else if (d < 6.95f && (x == startX || y == 4))
                    Assert.Equal(BlockHandler.BlockType.sand, type);
            }
        }
        // Loose lower bounds, so the check holds for any layout this seed gives.
        Assert.True(counts[BlockHandler.BlockType.sand] > 1000 && counts[BlockHandler.BlockType.rock] > 1000 && counts[BlockHandler.BlockType.pit] > 100);

        // The teleporter near the bottom; chests, shops, crystals and monsters; each in its clearing.
        Transform teleporter = GameObject.Find("LevelEndPrefab(Clone)").transform;
        // Row 123, three rows above the bottom row 127, is y -61.5.
        Assert.Equal(-123 / 2f, teleporter.position.y);
        Assert.Equal(4, Container(3).childCount);
        foreach (Transform chest in Container(3))
            AssertClearing(chest, 2);
        Assert.Equal(3, Container(6).childCount);
        foreach (Transform shop in Container(6))
            AssertClearing(shop, shop == teleporter ? 5 : 6);
        Assert.Equal(8, Container(4).childCount);
        Assert.Equal(8, Container(5).childCount);

        // The level edge around the grid, and an edge overlay on the sand facing the start area, its
        // collider on.
        Assert.Equal(4 * 128 + 4, Container(0).childCount);
        // Column startX + 5 is the ring's first sand cell right of the start.
        Transform ringSand = Cell(startX + 5, 4).tr;
        Assert.True(ringSand.GetComponent<BoxCollider>().enabled);
        Assert.StartsWith("GroundToRockReuna", ringSand.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);

        Assert.Equal(new Vector3(128f, 128f, 1f), GameObject.Find("Background").transform.localScale);
        // The ground's scale is half the cell count, since cells are half a unit.
        Assert.Equal(new Vector3(64f, 64f, 1f), GameObject.Find("Ground").transform.localScale);
        Assert.Contains("/PlayerInfoCanvas/PopUpText: Find the teleporter!", shown);
        Assert.True(GameObject.Find("PopUpText").GetComponent<Animator>().GetBool("fade_in"));
    }

    [Fact]
    public void C2_WasdMovesThePlayerSlowerOnDiagonalsAndKeepsItInsideTheLevel()
    {
        StartGame();
        Run("30 A");
        // 30 frames at 0.05 is 1.5 units to the left, with y unchanged.
        Assert.Equal(54.5f - 30 * Step, Player.position.x, 0.001);
        Assert.Equal(-2f, Player.position.y, 0.001);

        Run("30 S D");
        // The diagonal moves each axis by Step times 0.7071, about 1 / sqrt 2: 30 frames give
        // about 1.06 units right and down from (53, -2).
        Assert.Equal(53f + 30 * Step * 0.7071f, Player.position.x, 0.001);
        Assert.Equal(-2f - 30 * Step * 0.7071f, Player.position.y, 0.001);

        // Up to the top of the level, and no further.
        Run("90 W");
        // From about y -3.06, 90 frames of W are more than enough to reach the top. The range
        // allows the player to stop up to one frame's step short of -0.5.
        Assert.InRange(Player.position.y, -0.5f - Step, -0.5f);
    }

    [Fact]
    public void C3_DiggingWearsTheBlockDownThroughItsSpritesUntilItIsKilled()
    {
        StartGame();
        // Cell 114 is the ring's sand right of the start at 109. Cell 115 behind it still has no
        // collider because it does not face an open cell.
        Transform block = Cell(114, 4).tr;
        Assert.False(Pathfinder2D.Instance.map[114, 4].walkable);
        Assert.False(Cell(115, 4).tr.GetComponent<BoxCollider>().enabled);

        // Walk right into the sand ring and keep pushing.
        List<string> sprites = new List<string> { block.GetComponent<SpriteRenderer>().sprite.name };
        // Pushes right ten frames at a time, at most 30 times, until the block turns empty, and
        // records each sprite name the first time it appears.
        for (int i = 0; i < 30 && Cell(114, 4).blockType == BlockHandler.BlockType.sand; i++)
        {
            Run("10 D");
            string sprite = block.GetComponent<SpriteRenderer>().sprite.name;
            if (sprite != sprites[sprites.Count - 1])
                sprites.Add(sprite);
        }
        Assert.Equal(new[] { "SandBlockLevel4_2", "SandBlockLevel3_2", "SandBlockLevel2_2", "SandBlockLevel1_2" }, sprites);

        // Killed: empty, hidden, no collider, open on the pathfinder's map; the sand behind it gets its edge.
        Assert.Equal(BlockHandler.BlockType.empty, Cell(114, 4).blockType);
        Assert.False(block.GetComponent<SpriteRenderer>().enabled);
        Assert.False(block.GetComponent<BoxCollider>().enabled);
        Assert.True(Pathfinder2D.Instance.map[114, 4].walkable);
        Transform behind = Cell(115, 4).tr;
        Assert.True(behind.GetComponent<BoxCollider>().enabled);
        bool edge = false;
        // Any enabled child overlay with the edge sprite counts.
        foreach (Transform overlay in behind)
            edge |= overlay.GetComponent<SpriteRenderer>().enabled && overlay.GetComponent<SpriteRenderer>().sprite.name.StartsWith("GroundToRockReuna");
        Assert.True(edge);

        // The player walks on into the opened cell.
        float x = Player.position.x;
        Run("10 D");
        Assert.True(Player.position.x > x);
    }

    [Fact]
    public void C3_PitsBlockThePlayerAndAreNotDug()
    {
        StartGame();
        // A pit three cells high with two empty columns right of it.
        int px = 0, py = 0;
        // Scans for a pit column three rows tall with the two columns right of it empty; the
        // bounds keep x + 2 and y + 1 inside the grid. Later matches overwrite earlier ones, so
        // the last in scan order is used.
        for (int y = 1; y < 127; y++)
        {
            for (int x = 1; x < 125; x++)
            {
                bool found = true;
                for (int dy = -1; dy <= 1; dy++)
                {
                    found &= Cell(x, y + dy).blockType == BlockHandler.BlockType.pit
                        && Cell(x + 1, y + dy).blockType == BlockHandler.BlockType.empty
                        && Cell(x + 2, y + dy).blockType == BlockHandler.BlockType.empty;
                }
                if (found)
                {
                    px = x;
                    py = y;
                }
            }
        }
        // x starts at 1, so 0 here means no match was found.
        Assert.NotEqual(0, px);

        // Puts the player between the two empty columns, at world x (px + 1.5) / 2, on the pit's
        // middle row.
        Player.position = new Vector3((px + 1.5f) / 2f, -py / 2f, 0f);
        Run("120 A");
        // (px + 1) / 2 is the centre of the first empty column: after 120 frames of A the player
        // has not got past it into the pit.
        Assert.True(Player.position.x > px / 2f + 0.5f);
        Assert.Equal(BlockHandler.BlockType.pit, Cell(px, py).blockType);
        Assert.True(Cell(px, py).tr.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void C22_FogClearsAroundThePlayerAndAlongABulletAndClosesAgain()
    {
        StartGame();
        Assert.Equal(0f, Fog(Player.position));
        Assert.Equal(1f, Fog(GameObject.Find("LevelEndPrefab(Clone)").transform.position));

        // Behind the sand ring below the player: out of sight until a bullet flies there.
        Vector3 behindRing = new Vector3(54.5f, -5.5f, 0f);
        Assert.Equal(1f, Fog(behindRing));
        Vector3 player = Camera.main.WorldToScreenPoint(Player.position);
        // Aims 200 pixels below the player on screen and holds the mouse button for one frame.
        // InvariantCulture keeps a decimal point in the typed numbers.
        Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", player.x, player.y - 200f), "1 Mouse0");
        // Keeps the lowest alpha seen over 40 frames, as the bullet passes.
        float clearest = 1f;
        for (int i = 0; i < 40; i++)
        {
            Run("1");
            clearest = System.Math.Min(clearest, Fog(behindRing));
        }
        Assert.True(clearest < 0.5f);
        // Afterwards the texel settles at half alpha, not at the full fog it started with.
        Assert.Equal(0.5f, Fog(behindRing));
    }

    [Fact]
    public void C23_CameraFollowsThePlayerAndStaysInsideTheLevel()
    {
        StartGame();
        Run("60");
        Vector3 camera = Camera.main.transform.position;
        // The player stands 2 units below the top: the camera stops 5 units below it.
        Assert.Equal(0.25 - 5, camera.y, 0.02);
        Assert.Equal(54.5, camera.x, 0.02);

        Run("60 A", "60");
        Assert.Equal(Player.position.x, Camera.main.transform.position.x, 0.05);

        // Near the right edge the camera stops short of the player.
        Run("90 D", "60");
        // The level's right edge is at 63.75; the camera centre stops 5 times the aspect ratio
        // inside it.
        float rightmost = -0.25f + 64f - 5f * Camera.main.aspect;
        Assert.True(Player.position.x > rightmost + 1f);
        Assert.Equal(rightmost, Camera.main.transform.position.x, 0.02);

        // After a level load the camera starts on the player's new start and stays.
        Console("/restart");
        Run("2");
        camera = Camera.main.transform.position;
        Assert.Equal(Player.position.x, camera.x, 0.02);
        Run("120");
        // Exact equality: 120 idle frames after the load do not move the camera at all.
        Assert.Equal(camera, Camera.main.transform.position);
    }

    [Fact]
    public void C26_C31_TheUseHintNamesTheBoundKeyAMarkerFollowsThePlayerAndBloodTakesItsLayer()
    {
        // Before the game: clicks the Use binding button, waits five frames, presses F for one
        // frame, then runs one more frame, so the hint below names F.
        Run("1", "click /UI Scripts/OptionsPanel/ControlsTab/Use/Button", "5", "1 F", "1");
        StartGame();
        Assert.Equal("Press 'F' to open chests, buy from shops and teleport", Shown("/PlayerInfoCanvas/UseHint"));

        Transform marker = GameObject.Find("PlayerInfoCanvas").transform.Find("PlayerMarker");
        Run("20 D", "1");
        // The 3 is a decimal precision, not an offset.
        Assert.Equal(Player.position.x, marker.position.x, 3);
        Assert.Equal(Player.position.y, marker.position.y, 3);

        Place<EnemyBasicSkills>(Prefabs.BasicMelee, 0.7f, 0f);
        // Waits up to 60 frames for the melee enemy 0.7 to the right to draw blood.
        for (int i = 0; i < 60 && !GameObject.Find("BloodParticles(Clone)"); i++)
            Run("1");
        Renderer blood = GameObject.Find("BloodParticles(Clone)").GetComponent<Renderer>();
        // The blood's sorting layer is not 4 when it appears and is 4 fifteen frames later.
        Assert.NotEqual(4, blood.sortingLayerID);
        Run("15");
        Assert.Equal(4, blood.sortingLayerID);
    }

    [Fact]
    public void C24_PauseKeyStopsTimeShowsThePanelAndResumes()
    {
        StartGame();
        Vector3 start = Player.position;
        // One frame with P pauses, and the next frame lets the UI update before `show`.
        Run("1 P", "1", "show");
        string shown = Take();
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("/GameMenu/PausePanel/Text: Paused", shown);
        Assert.Contains("/PlayerInfoCanvas/ControlsText: Controls:", shown);
        Assert.DoesNotContain("/PlayerInfoCanvas/HideControlsButton", shown);
        Assert.True(Handler._consoleAnimator.enabled);

        // A second press within 0.3 s is ignored; nothing moves while paused.
        Run("1 P", "1", "30 D");
        Assert.Equal(0f, Time.timeScale);
        // Exact equality: while paused, thirty frames of D do not move the player.
        Assert.Equal(start, Player.position);

        Run("1 P", "1", "show");
        shown = Take();
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("/GameMenu/PausePanel", shown);
        Assert.Contains("/PlayerInfoCanvas/HideControlsButton/Text: Hide", shown);

        // The menu's pause, full screen and return to the menu.
        GameManager.PauseGame();
        Assert.Equal(0f, Time.timeScale);
        Run("click /GameMenu/PausePanel/Full screen");
        Assert.True(Screen.fullScreen);
        // Going back to the menu restores a time scale of 1 and loads scene 0.
        Run("click /GameMenu/PausePanel/Main menu", "1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("Loaded scene 0", Take());
    }

    [Fact]
    public void C25_ControlsTextNamesLeftAndRightByTheirKeysAndHides()
    {
        StartGame();
        // D is the horizontal axis's positive key and moves right: the text calls it Right.
        Assert.Contains("\nLeft: A\nRight: D\n", Handler._ControlsText.text);
        float x = Player.position.x;
        Run("10 D");
        Assert.True(Player.position.x > x);

        Run("click /PlayerInfoCanvas/HideControlsButton");
        // Hidden, the text is empty and the button reads "<".
        Assert.Equal("", Handler._ControlsText.text);
        Assert.Equal("<", Handler._hideControlsButtonText.text);

        // Pause shows the text; resuming hides it again.
        Run("1 P", "1");
        Assert.StartsWith("Controls:", Handler._ControlsText.text);
        // Twenty frames pass before the second P so that it is not dropped as a repeated press.
        Run("20", "1 P", "1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("", Handler._ControlsText.text);
        Assert.Equal("<", Handler._hideControlsButtonText.text);

        Run("click /PlayerInfoCanvas/HideControlsButton");
        Assert.StartsWith("Controls:", Handler._ControlsText.text);
        Assert.Equal("Hide", Handler._hideControlsButtonText.text);
    }

    [Fact]
    public void C26_OverheadTextFollowsThePlayerAndTheLevelLabelShowsTheLevel()
    {
        StartGame();
        Assert.Equal("Level 1", Shown("/LevelInfoCanvas/LevelText"));
        Transform overHead = GameObject.Find("OverHeadTextCanvas(Clone)").transform;
        Text text = overHead.GetChild(0).GetComponent<Text>();
        // The text may start as null, which counts as empty.
        Assert.Equal("", text.text ?? "");

        StepOnTeleporter();
        Assert.Equal("Press 'E' to teleport to the next level", text.text);
        // The overhead canvas sits 2.35 above the player and 7 toward the camera.
        Assert.Equal(Player.position + new Vector3(0f, 2.35f, -7f), overHead.position);

        // Back at the start cell, two frames later the hint is cleared.
        Player.position = new Vector3(54.5f, -2f, 0f);
        Run("2");
        Assert.Equal("", text.text);
    }

    [Fact]
    public void C27_ConsoleRunsCommandsAndEchoesText()
    {
        StartGame();
        Console("/sethp 50");
        Assert.Equal(50f, Handler._health);
        // The console sets both the health field and the health stat.
        Assert.Equal(50f, Handler.GetStat(InventoryManager.playerStats.health));
        Console("/save f");
        Console("/load f");
        Console("/fly");
        Console("hello");
        Text log = Handler._consoleAnimator.transform.Find("Log").GetComponent<Text>();
        // The log starts with a line break. A command is echoed after "> " and followed by its
        // reply; an unknown command gets only "not found", and plain text is echoed without a
        // prefix.
        Assert.Equal("\n> /sethp 50\nHP set to: 50\n> /save f\nSaved to f\n> /load f\nLoaded f\nCommand /fly not found\nhello", log.text);

        // An empty line adds only a line break; Up recalls the last line.
        Console("");
        Assert.EndsWith("\nhello\n", log.text);
        // UpArrow held for one frame, then a frame for the field to update.
        Run("1 UpArrow", "1");
        Assert.Equal("hello", Shown("/PlayerInfoCanvas/Console/InputField/Text"));

        Take();
        GameObject level = GameObject.Find("LevelContainer(Clone)");
        Console("/restart");
        Assert.Contains("Loaded scene 1", Take());
        Assert.EndsWith("> /restart\nLevel restarted.", log.text);
        Assert.Equal("", Shown("/PlayerInfoCanvas/Console/InputField/Text"));
        // The old container has been destroyed, which Unity's bool conversion reports as false.
        Assert.False(level);
        Assert.NotNull(GameObject.Find("LevelContainer(Clone)"));
    }

    [Fact]
    public void C27_ConsoleCommandsWithoutUsableArgumentsChangeNothing()
    {
        StartGame();
        Console("/sethp lots");
        Console("/sethp");
        Console("/save");
        Assert.Equal(100f, Handler._health);
        Text log = Handler._consoleAnimator.transform.Find("Log").GetComponent<Text>();
        // Each bad or missing argument gets its own message, and health stays at 100.
        Assert.Equal("\n> /sethp lots\nIllegal hp value: lots\n> /sethp\nHP value not specified.\n> /save\nFile name not specified.", log.text);
    }

    [Fact]
    public void C28_UseKeyOnTheTeleporterLoadsTheNextLevelWithTheSamePlayer()
    {
        StartGame();
        PlayerHandler handler = Handler;
        InventoryManager inventory = handler.GetComponent<InventoryManager>();
        // The item must still be held after the teleport.
        inventory.AddToInventory(Prefabs.AllItems[0]);
        Assert.Equal(3.5f, handler._speed);

        // Off the teleporter the use key does nothing.
        Run("1 E", "1");
        // Off the teleporter, E leaves the teleport count at 0.
        Assert.Equal(0, GameManager.timesTeleported);

        StepOnTeleporter();
        Take();
        Run("1 E", "1");
        Assert.Contains("Loaded scene 1", Take());
        // One more frame after the load, before the new level is read.
        Run("1");
        Assert.Equal(1, GameManager.timesTeleported);
        // 128 + 4 after one teleport.
        Assert.Equal(132, LevelCreator._level_x_size);
        Assert.Equal("Level 2", Shown("/LevelInfoCanvas/LevelText"));
        Assert.Same(handler, Handler);
        Assert.Equal(3.5f, handler._speed);
        Assert.Equal(1, inventory.TotalNbrOfItems);
        Assert.Equal(-2f, Player.position.y);
        // The new start cell is empty, on row 4 again.
        Assert.Equal(BlockHandler.BlockType.empty, LevelCreator.GetBlockInThisPosition(Player.position.x, Player.position.y).blockType);

        // The level grows by 4 cells a teleport from its first size.
        StepOnTeleporter();
        Run("1 E", "1", "1");
        Assert.Equal(2, GameManager.timesTeleported);
        // 128 + 2 * 4.
        Assert.Equal(136, LevelCreator._level_x_size);
    }

    [Fact]
    public void C29_AMonstersHitOrRunningOutOfJuiceEndsTheRunAndShowsTheStats()
    {
        StartGame();
        Console("/sethp 5");
        // A melee enemy half a unit right of a player left with 5 health.
        Object.Instantiate(Prefabs.BasicMelee, Player.position + new Vector3(0.5f, 0f, 0f), Quaternion.identity);
        Run("90");
        Assert.True(Handler._health <= 0f);
        Assert.Equal("Crawler", Handler.KilledBy);
        Assert.True(Handler._gameOverText.GetComponent<Animator>().enabled);
        Take();

        Run("180", "show");
        string shown = Take();
        // Splitting yields two parts only when the text holds exactly one occurrence.
        Assert.Equal(2, shown.Split("Loaded scene 2").Length);    // loaded once
        Assert.True(GameManager.effectsAudioSource.enabled);
        Assert.Contains("/GameOver/Panel/Stats1/Killed by/Value: Crawler", shown);
        Assert.Contains("/GameOver/Panel/Stats1/World/Value: 1 - 1", shown);
        int seconds = (int)GameManager.instance.GetGameOverStats().time;
        // The time stays below 10 seconds, so it is formatted as "00:0" and a single digit.
        Assert.InRange(seconds, 3, 9);
        Assert.Contains("/GameOver/Panel/Stats1/Time/Value: 00:0" + seconds, shown);
        Assert.Contains("/GameOver/Panel/Stats2/Level/Value: 1\n", shown);
        Assert.Contains("/GameOver/Panel/Stats2/Kills/Value: 0\n", shown);
        Assert.Contains("/GameOver/Panel/Stats2/Items/Value: 0\n", shown);

        // Restart: a new run with a new player.
        Run("click /GameOver/Restart", "2");
        Assert.Contains("Loaded scene 1", Take());
        Assert.Equal(100f, Handler._health);

        // Out of juice: game over as well.
        Handler.DecreaseJuice(Handler.GetJuice());
        Run("10");
        Assert.True(Handler._gameOverText.GetComponent<Animator>().enabled);
        Run("180");
        Assert.Contains("Loaded scene 2", Take());
        Run("click /GameOver/Back to menu", "1");
        Assert.Contains("Loaded scene 0", Take());
    }

    [Fact]
    public void C30_EndSceneOpensThePagesAndShowsTheStatistics()
    {
        StartGame();
        // Three earlier teleports, so this teleport loads scene 3 and the stats show world "1 -
        // 4".
        GameManager.timesTeleported = 3;
        StepOnTeleporter();
        Run("1 E", "1");
        Assert.Contains("Loaded scene 3", Take());

        Screen.fullScreen = true;
        Run("1", "click /AlphaEnd/Crowdfunding page", "click /AlphaEnd/Vote page");
        string shown = Take();
        Assert.Contains("ExternalEval: window.open('https://crowdfunding.example/projects/game-campaign','Gerty IndieGOGO')", shown);
        Assert.Contains("ExternalEval: window.open('https://store.example/greenlight/game-page','Gerty Greenlight')", shown);
        // Opening the pages leaves full screen.
        Assert.False(Screen.fullScreen);

        Run("click /AlphaEnd/Show statistics", "2", "show");
        shown = Take();
        Assert.Contains("Loaded scene 2", shown);
        // Set once the end scene's statistics have been requested.
        Assert.True(GameManager.alphaEnded);
        Assert.Contains("/GameOver/Panel/Stats1/Killed by/Value: -", shown);
        Assert.Contains("/GameOver/Panel/Stats1/World/Value: 1 - 4", shown);
    }

    [Fact]
    public void C32_PerlinNoiseToolsFillThePreviewOfTheirRenderer()
    {
        GameObject old = new GameObject("Noise");
        old.AddComponent<MeshRenderer>().material = new Material("Noise");
        TestPerlinNoise noise = old.AddComponent<TestPerlinNoise>();
        GameObject layered = new GameObject("Layers");
        layered.AddComponent<MeshRenderer>().material = new Material("Layers");
        TestPerlinNoiseNew layers = layered.AddComponent<TestPerlinNoiseNew>();
        Run("1");
        noise.CalcNoise();
        layers.CalcNoise();

        // White where the sample is under sandAmount: the whole top row, black further down.
        Color[] pixels = ((Texture2D)old.GetComponent<MeshRenderer>().material.mainTexture).GetPixels();
        // The default size is 128 by 128.
        Assert.Equal(128 * 128, pixels.Length);
        for (int x = 0; x < 128; x++)
            Assert.Equal(1f, pixels[x].r);
        Assert.Contains(pixels, p => p.r == 0f);
        // The top-left sample is under sandAmount, so it is 1 in the level data.
        Assert.Equal(1, noise.levelData[0, 0]);

        // Without drawing, and with rows and columns of different counts, the level data is still made.
        TestPerlinNoise data = new GameObject("Data").AddComponent<TestPerlinNoise>();
        data.draw = false;
        data.pixWidth = 64;
        data.pixHeight = 32;
        Run("1");
        data.CalcNoise();
        // The level data is indexed [row, column]: 32 rows for the height and 64 columns for the
        // width.
        Assert.Equal(32, data.levelData.GetLength(0));
        Assert.Equal(64, data.levelData.GetLength(1));
        // Column 63 is the last of the top row.
        Assert.Equal(1, data.levelData[0, 63]);

        // Empty, sand, rock and pit shades.
        HashSet<float> shades = new HashSet<float>();
        foreach (Color p in ((Texture2D)layered.GetComponent<MeshRenderer>().material.mainTexture).GetPixels())
            shades.Add(p.r);
        // Every shade is one of the four values, and at least three of them appear.
        Assert.Subset(new HashSet<float> { 1f, 0.8f, 0.4f, 0f }, shades);
        Assert.True(shades.Count >= 3);
    }
}
