// Scene 1, the game: the objects the level scene would hold, built in code. The player, the camera with the
// level creator and the canvases persist across levels; the copies built on a reload destroy themselves.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the level scene in code, in an order set by the references between objects. BuildLevel
/// makes the event system and the camera with its LevelCreator, then the player and its two
/// canvases, then the camera-follow script. After that it makes the level-info canvas, pathfinder,
/// fog quad, enemy spawner, background and ground quads, pause menu and cursor indicator.
/// Serialized fields are set by name through Build.Add and Build.Set, so a misspelled name throws
/// ArgumentException while the scene is being built. Any object handed to another component, such
/// as the creator as "lc" or the player's transform, must already exist when that component is
/// added.
/// </summary>
public static class GameScene
{
    public static void BuildLevel()
    {
        // Each scene builds its own root EventSystem. The host's type command reads the selected
        // InputField through EventSystem.current.
        MenuScenes.BuildEventSystem();

        // The camera with the level creator comes before the player: on a level load the level creator places
        // the player first, then the player snaps the camera onto itself and the camera resyncs.
        LevelCreator creator = BuildCamera();
        // The player and both canvases are created empty as roots, with RectTransforms on the
        // canvases, so BuildPlayer can fill all three.
        GameObject player = Build.Obj("player");
        GameObject infoCanvas = Build.Obj("PlayerInfoCanvas", null, true);
        GameObject itemCanvas = Build.Obj("ItemCanvas", null, true);
        BuildPlayer(player, infoCanvas, itemCanvas);
        // This goes on the creator's own camera object, and the creator is also handed to it as
        // "lc". It needs the player to exist, so it cannot be added inside BuildCamera.
        Build.Add<SmoothCamera2D>(creator.gameObject, ("lc", creator), ("edgeRadius", 5f), ("dampTime", 4f));
        BuildLevelInfoCanvas();

        // Tile size 0.5 matches the default size of Build.Sprite art.
        Build.Add<Pathfinder2D>(Build.Obj("Pathfinder"), ("Tilesize", 0.5f), ("MoveDiagonal", true));

        // Fog of war: one quad over the level, a texel per two cells, in front of the level.
        GameObject fog = Build.Obj("FogOfWar");
        // Depth order along z: camera at -10, fog at -1, ground at 5, background at 10. The fog is
        // therefore the nearest of these quads to the camera.
        fog.transform.position = new Vector3(0f, 0f, -1f);
        // The MeshFilter is added bare; Paint then adds the renderer with an opaque black "Fog"
        // material.
        fog.AddComponent<MeshFilter>();
        Paint(fog, "Fog", new Color(0f, 0f, 0f, 1f));
        // wallMask has a single bit set, for Prefabs.BlockLayer. For example, if BlockLayer were 8
        // the mask would be 1 << 8 = 256.
        Build.Add<CreateFOWMesh>(fog, ("fowType", CreateFOWMesh.FOWType.texture), ("fowSize", 2),
            ("nearRange", 2f), ("lineOfSightRange", 6f), ("smoothValue", 0.5f), ("notVisibleAlpha", 0.5f),
            ("wallMask", (LayerMask)(1 << Prefabs.BlockLayer)), ("overflow", 4), ("lineOfSightFOW", true));

        // Only values are set here. The min ranges and times (2 and 10) sit below their max
        // partners (4 and 20).
        Build.Add<EnemySpawnerTimer>(Build.Obj("EnemySpawner"), ("_enemy", Prefabs.DiggingMelee),
            ("_maxDistance", 3f), ("_activateTime", 20f), ("_minActivateTime", 10f), ("_decreaseValue", 1f),
            ("_spawnMinRange", 2f), ("_spawnMaxRange", 4f));

        // Background and ground both read the level through the same creator. Each gets its own
        // white material from Paint, with a tiling scale of 4.
        GameObject background = Build.Obj("Background");
        background.transform.position = new Vector3(0f, 0f, 10f);
        Paint(background, "Background", new Color(1f, 1f, 1f, 1f));
        Build.Add<BackgroundStretcher>(background, ("lc", creator), ("tilingScale", 4f));

        GameObject ground = Build.Obj("Ground");
        ground.transform.position = new Vector3(0f, 0f, 5f);
        Paint(ground, "Ground", new Color(1f, 1f, 1f, 1f));
        Build.Add<GroundStretcher>(ground, ("lc", creator), ("tilingScale", 4f));

        BuildPauseMenu();

        // The indicator's sprite is size 1. It receives the player's transform, so it has to be
        // built after BuildPlayer.
        GameObject indicator = Build.Obj("CursorIndicator");
        Build.Add<SpriteRenderer>(indicator, ("sprite", Build.Sprite("CursorIndicator", 1f)));
        Build.Add<RotateCursorIndicator>(indicator, ("player", player.transform));
    }

    // The player root with its feet, muzzle point and flamethrower; its UI lives in PlayerInfoCanvas and
    // ItemCanvas.
    static void BuildPlayer(GameObject player, GameObject infoCanvas, GameObject itemCanvas)
    {
        player.tag = "Player";
        Build.Add<SpriteRenderer>(player, ("sprite", Build.Sprite("PlayerBody", 0.8f)));
        // This body Animator, the feet Animator and the other local objects below are kept in
        // locals and handed to PlayerHandler further down.
        Animator body = player.AddComponent<Animator>();
        player.AddComponent<Rigidbody>();
        // The trigger cube has 0.8 sides, matching the 0.8 body and feet sprites. The _playerSize
        // of 0.4 set later is half of that side.
        Build.Add<BoxCollider>(player, ("size", new Vector3(0.8f, 0.8f, 0.8f)), ("isTrigger", true));

        GameObject feet = Build.Obj("feet", player.transform);
        Build.Add<SpriteRenderer>(feet, ("sprite", Build.Sprite("PlayerFeet", 0.8f)));
        Animator feetAnim = feet.AddComponent<Animator>();

        // An empty point 0.45 units along local x, 0.05 past the collider's 0.4 half-width.
        Build.Obj("pistol_plame_position", player.transform).transform.localPosition = new Vector3(0.45f, 0f, 0f);

        // The flame reaches 2 units in a 30-degree cone along the body's right, from just ahead of its centre.
        GameObject flame = Build.Obj("FlamethrowerFlame", player.transform);
        flame.transform.localPosition = new Vector3(0.2f, 0f, 0f);
        // The flame object is on the Ignore Raycast layer, so raycasts pass through it.
        flame.layer = Prefabs.IgnoreRaycastLayer;
        // "reach" and "coneDegrees" are set through Build.Add like any other field. If the
        // ParticleSystem type lacks either one, Build.Set throws.
        ParticleSystem flameSystem = Build.Add<ParticleSystem>(flame, ("reach", 2f), ("coneDegrees", 30f));
        FlamethrowerParticle flameParticle = flame.AddComponent<FlamethrowerParticle>();

        // The handler is added before the skills are built, because the pistol's "shooter" and the
        // bomb's "owner" fields need it.
        PlayerHandler handler = player.AddComponent<PlayerHandler>();
        flameParticle.owner = handler;

        // PlayerInfoCanvas: pop-up text, bars, juice counter, level, game-over text, controls help, console, skills.
        infoCanvas.AddComponent<Canvas>();
        Build.Add<PlayerInfoCanvas>(infoCanvas, ("belongsToPlayer", player));
        Transform info = infoCanvas.transform;
        GameObject popUp = MenuScenes.Label("PopUpText", info, "").gameObject;
        // Every Animator on the info canvas starts disabled: pop-up, game-over, killed-by and
        // console.
        popUp.AddComponent<Animator>().enabled = false;
        // Health starts at fill 1 and XP at fill 0. Both children are named "Fill" and are told
        // apart only by their parent bar in a path.
        Image health = Img("Fill", Build.Obj("HealthBar", info, true).transform, 1f);
        Image lowHp = Img("LowHpOverlay", info, 0f);
        lowHp.color = new Color(1f, 1f, 1f, 0f);
        Image xp = Img("Fill", Build.Obj("XpBar", info, true).transform, 0f);
        Text level = MenuScenes.Label("PlayerLevel", info, "1");
        GameObject juice = Build.Obj("Juice", info, true);
        Build.Add<ZoomElement>(juice, ("_destValue", 1f));
        Image crystal = Img("Crystal", juice.transform, 1f);
        Text juiceText = MenuScenes.Label("Text", juice.transform, "");
        // The game-over texts stay transparent until their Animators fade them in.
        Text gameOver = MenuScenes.Label("GameOverText", info, "GAME OVER");
        gameOver.color = new Color(1f, 1f, 1f, 0f);
        gameOver.gameObject.AddComponent<Animator>().enabled = false;
        // KilledBy is a child of GameOverText, so it is only active in the hierarchy while that
        // text's object is.
        Text killedBy = MenuScenes.Label("KilledBy", gameOver.transform, "Killed by");
        killedBy.color = new Color(1f, 1f, 1f, 0f);
        killedBy.gameObject.AddComponent<Animator>().enabled = false;
        Text controls = MenuScenes.Label("ControlsText", info, "");
        GameObject hide = Build.Obj("HideControlsButton", info, true);
        HideControlsText hider = hide.AddComponent<HideControlsText>();
        // The Hide button's own label, hideText, is given to the handler later as
        // _hideControlsButtonText.
        hide.AddComponent<Button>().onClick.AddListener(hider.ToggleControlsText);
        Text hideText = MenuScenes.Label("Text", hide.transform, "Hide");
        // A static hint that shows the bound use key, and a blank placeholder that follows the player.
        Text useHint = MenuScenes.Label("UseHint", info, "Press use to open chests, buy from shops and teleport");
        Build.Add<UseButtonUpdater>(useHint.gameObject, ("text", useHint));
        // The marker is created without a RectTransform, even though it sits under the canvas.
        Build.Add<Follow>(Build.Obj("PlayerMarker", info), ("_target", player.transform));

        // The console: an InputField (child "Text") under a panel that scrolls in with its Animator.
        GameObject console = Build.Obj("Console", info, true);
        Animator consoleAnim = console.AddComponent<Animator>();
        consoleAnim.enabled = false;
        Text log = MenuScenes.Label("Log", console.transform, "");
        Scrollbar scrollbar = Build.Obj("Scrollbar", console.transform, true).AddComponent<Scrollbar>();
        GameObject input = Build.Obj("InputField", console.transform, true);
        // The field's textComponent is its child "Text". Typing through the host sets
        // InputField.text, and the log and scrollbar go to ConsoleKeyHandler on the same object.
        input.AddComponent<InputField>().textComponent = MenuScenes.Label("Text", input.transform, "");
        Build.Add<ConsoleKeyHandler>(input, ("_text", log), ("_scrollBar", scrollbar));

        // Skill slots: PlayerInfoCanvas/SkillBar/Skills/SlotN/<skill>, four parents up to the canvas.
        Transform skills = Build.Obj("Skills", Build.Obj("SkillBar", info, true).transform, true).transform;
        // Each Skill call makes a fresh SlotN. Repeating a slot number would create two same-named
        // slots, and a path lookup would stop at the first one.
        Skill<PistolSkill>(skills, 1, "Pistol", ("skillCooldown", 0.25f), ("baseDamage", 2f),
            ("_pistolFlame", Prefabs.PistolFlame), ("_bullet", Prefabs.PlayerBullet), ("shooter", handler));
        Skill<BombSkill>(skills, 2, "Bomb", ("skillCooldown", 3f), ("baseDamage", 20f),
            ("_range", 3), ("_time", 2f), ("_bombPrefab", Prefabs.Bomb), ("owner", handler));
        Skill<RollSkill>(skills, 3, "Roll", ("skillCooldown", 1f));
        GameObject flameSlot = Skill<FlamethrowerSkill>(skills, 4, "Flamethrower",
            ("_maxGas", 3f), ("_consumptionPerSecond", 1f), ("_loadSpeed", 0.5f));
        // The gas and load images are made under Slot4, beside the skill object, not under it.
        Transform slot4 = flameSlot.transform.parent;
        FlamethrowerSkill flamethrower = flameSlot.GetComponent<FlamethrowerSkill>();
        flamethrower._gasImages = new[] { Img("Gas0", slot4, 1f), Img("Gas1", slot4, 1f), Img("Gas2", slot4, 1f) };
        flamethrower._loadImage = Img("Load", slot4, 0f);

        // ItemCanvas: the item panel is child 0.
        itemCanvas.AddComponent<Canvas>();
        itemCanvas.AddComponent<ItemCanvas>();
        RectTransform itemPanel = (RectTransform)Build.Obj("ItemPanel", itemCanvas.transform, true).transform;

        // Everything set through Build.Set here goes in by name. _player_number is given as a
        // string, so the field it lands in has to accept one.
        Build.Set(handler, "_player_number", "1");
        Build.Set(handler, "_health", 100f);
        Build.Set(handler, "_speed", 3f);
        Build.Set(handler, "_rollSpeed", 8f);
        Build.Set(handler, "_rollMaxDistance", 2f);
        Build.Set(handler, "_damage", 10f);
        Build.Set(handler, "_diggingPower", 4f);
        Build.Set(handler, "_criticalChance", 5f);
        Build.Set(handler, "_criticalDamageMultp", 2f);
        Build.Set(handler, "juiceAtStart", 100f);
        Build.Set(handler, "_playerSize", 0.4f);
        Build.Set(handler, "_ui_updateInterval", 0.1f);
        Build.Set(handler, "showLevelUp", true);
        // The remaining references are plain field assignments. Their targets were all built above
        // in this method.
        handler.juiceText = juiceText;
        handler.playerLevelText = level;
        handler._gameOverText = gameOver;
        // These get the prefab objects themselves, not instances.
        handler._overHeadTextCanvas = Prefabs.OverHeadTextCanvas;
        handler._popUpCanvas = Prefabs.PopUpCanvas;
        handler._healthImage = health;
        handler.lowHpOverlayImage = lowHp;
        handler._feet = feet.transform;
        handler._feetAnim = feetAnim;
        handler._bodyAnim = body;
        handler.flamethrowerSkill = flamethrower;
        handler.flamethrower = flameSystem;
        handler.digParticlesPrefab = Prefabs.DigParticles;
        handler.playerBloodParticles = Prefabs.BloodParticles;
        handler.hitSounds = new[] { Prefabs.Clip("PlayerHit") };
        handler.juicePickupSound = Prefabs.Clip("JuicePickup");
        handler._ControlsText = controls;
        handler._hideControlsButtonText = hideText;
        handler.experienceImage = xp;
        handler._crystalImageTR = crystal.transform;
        handler._consoleAnimator = consoleAnim;

        // The inventory is added last to the player. It starts with an empty sprite list and the
        // ItemPanel built just above.
        InventoryManager inventory = player.AddComponent<InventoryManager>();
        inventory.itemPanel = itemPanel;
        inventory.itemPrefab = Prefabs.InventorySlot;
        inventory.itemMessageObject = Prefabs.ItemMessage;
        inventory.inventoryItemSprites = new List<GameObject>();
    }

    // A skill object with a renderer whose material takes the cooldown "_Cutoff".
    static GameObject Skill<T>(Transform skills, int slot, string name, params (string field, object value)[] fields) where T : SkillSlotItem
    {
        // Two objects per call: "SlotN" under Skills, then the named skill object under it. The
        // skill's material is also named after the skill.
        GameObject go = Build.Obj(name, Build.Obj("Slot" + slot, skills, true).transform, true);
        Paint(go, name, new Color(1f, 1f, 1f, 1f));
        Build.Add<T>(go, fields);
        return go;
    }

    static void BuildLevelInfoCanvas()
    {
        // The level-info canvas is its own root, separate from the player's canvases.
        GameObject canvas = Build.Obj("LevelInfoCanvas", null, true);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<LevelInfoCanvas>();
        Text text = MenuScenes.Label("LevelText", canvas.transform, "");
        Build.Add<LevelinfoUpdater>(text.gameObject, ("text", text));
    }

    // The MainCamera carries the LevelCreator (and persists with it); the following camera script is added
    // once the player exists.
    static LevelCreator BuildCamera()
    {
        GameObject camera = Build.Obj("Main Camera");
        camera.tag = "MainCamera";
        // The camera sits at z -10, in front of every other depth used here.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // An orthographic size of 5 means a view 10 units tall. At the 1280x720 start mode that is
        // about 17.8 units wide (10 × 1280 / 720).
        Build.Add<Camera>(camera, ("orthographicSize", 5f));
        // All four world slots share one array of enemy prefabs.
        Transform[] enemies = Prefabs.WorldEnemies;
        LevelCreator creator = Build.Add<LevelCreator>(camera,
            ("_levelContainer", Prefabs.LevelContainer),
            ("_rockBlock", Prefabs.RockBlock),
            ("_sandBlock", Prefabs.SandBlock),
            ("_pitBlock", Prefabs.PitBlock),
            ("_reuna", Prefabs.Reuna),
            ("_iceToRockReunaSprites", Prefabs.IceToRockReunaSprites),
            ("_groundToRockReunaSprites", Prefabs.GroundToRockReunaSprites),
            ("_pitToAnythingReunaSprites", Prefabs.PitToAnythingReunaSprites),
            ("levelEdgeSprites", Prefabs.LevelEdgeSprites),
            ("levelEdgePrefab", Prefabs.LevelEdge),
            ("world1Enemies", enemies),
            ("world2Enemies", enemies),
            ("world3Enemies", enemies),
            ("world4Enemies", enemies),
            ("_treasures", new[] { Prefabs.Crystal }),
            ("_items", new[] { Prefabs.Chest, Prefabs.Shop }),
            ("_levelEndPrefab", Prefabs.LevelEnd),
            ("_numberOfMonsters", 8),
            ("_numberOfCrystals", 8),
            ("_numberOfChests", 4),
            ("_numberOfShops", 2),
            ("spawnSafeDistance", 15));
        return creator;
    }

    // The pause panel (hidden by GameUIScripts.Start) with its buttons.
    static void BuildPauseMenu()
    {
        GameObject canvas = Build.Obj("GameMenu", null, true);
        canvas.AddComponent<Canvas>();
        GameObject panel = Build.Obj("PausePanel", canvas.transform, true);
        // GameUIScripts goes on the canvas root, with the panel handed over as "_panel". The
        // panel's buttons are then wired to methods on it.
        GameUIScripts menu = Build.Add<GameUIScripts>(canvas, ("_panel", panel));
        MenuScenes.Label("Text", panel.transform, "Paused");
        MenuScenes.Button("Resume", panel.transform, "Resume", menu.PauseGame);
        MenuScenes.Button("Full screen", panel.transform, "Full screen", menu.ToggleFullScreen);
        MenuScenes.Button("Main menu", panel.transform, "Main menu", menu.ReturnToMainMenu);
    }

    /// <summary>
    /// Each image gets its own RectTransform object, and its fillAmount is set at once: 1 for full,
    /// 0 for empty.
    /// </summary>
    static Image Img(string name, Transform parent, float fill)
    {
        Image image = Build.Obj(name, parent, true).AddComponent<Image>();
        image.fillAmount = fill;
        return image;
    }

    // A renderer with its own material of the given colour.
    static void Paint(GameObject go, string name, Color color)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.material = new Material(name);
        renderer.material.color = color;
    }
}
