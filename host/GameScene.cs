// Scene 1, the game: the objects the level scene would hold, built in code. The player, the camera with the
// level creator and the canvases persist across levels; the copies built on a reload destroy themselves.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class GameScene
{
    public static void Build()
    {
        // The scene holds a GameManager of its own for a direct start; from the menu the first one is kept.
        MenuScenes.BuildGameManager();
        MenuScenes.BuildEventSystem();

        GameObject player = global::Build.Obj("player");
        GameObject infoCanvas = global::Build.Obj("PlayerInfoCanvas", null, true);
        GameObject itemCanvas = global::Build.Obj("ItemCanvas", null, true);
        BuildPlayer(player, infoCanvas, itemCanvas);
        BuildLevelInfoCanvas();
        LevelCreator creator = BuildCamera();

        global::Build.Add<Pathfinder2D>(global::Build.Obj("Pathfinder"), ("Tilesize", 0.5f), ("MoveDiagonal", true));

        // Fog of war: one quad over the level, a texel per two cells, in front of the level.
        GameObject fog = global::Build.Obj("FogOfWar");
        fog.transform.position = new Vector3(0f, 0f, -1f);
        fog.AddComponent<MeshFilter>();
        Paint(fog, "Fog", new Color(0f, 0f, 0f, 1f));
        global::Build.Add<CreateFOWMesh>(fog, ("fowType", CreateFOWMesh.FOWType.texture), ("fowSize", 2),
            ("nearRange", 2f), ("lineOfSightRange", 6f), ("smoothValue", 0.5f), ("notVisibleAlpha", 0.5f),
            ("wallMask", (LayerMask)(1 << Prefabs.BlockLayer)), ("overflow", 4));

        global::Build.Add<EnemySpawnerTimer>(global::Build.Obj("EnemySpawner"), ("_enemy", Prefabs.DiggingMelee),
            ("_maxDistance", 3f), ("_activateTime", 20f), ("_minActivateTime", 10f), ("_decreaseValue", 1f),
            ("_spawnMinRange", 2f), ("_spawnMaxRange", 4f));

        GameObject background = global::Build.Obj("Background");
        background.transform.position = new Vector3(0f, 0f, 10f);
        Paint(background, "Background", new Color(1f, 1f, 1f, 1f));
        global::Build.Add<BackgroundStretcher>(background, ("lc", creator), ("tilingScale", 4f));

        GameObject ground = global::Build.Obj("Ground");
        ground.transform.position = new Vector3(0f, 0f, 5f);
        Paint(ground, "Ground", new Color(1f, 1f, 1f, 1f));
        global::Build.Add<GroundStretcher>(ground, ("lc", creator), ("tilingScale", 4f));

        BuildPauseMenu();

        GameObject indicator = global::Build.Obj("CursorIndicator");
        global::Build.Add<SpriteRenderer>(indicator, ("sprite", global::Build.Sprite("CursorIndicator", 1f)));
        global::Build.Add<RotateCursorIndicator>(indicator, ("player", player.transform));
    }

    // The player root with its feet, muzzle point and flamethrower; its UI lives in PlayerInfoCanvas and
    // ItemCanvas.
    static void BuildPlayer(GameObject player, GameObject infoCanvas, GameObject itemCanvas)
    {
        player.tag = "Player";
        global::Build.Add<SpriteRenderer>(player, ("sprite", global::Build.Sprite("PlayerBody", 0.8f)));
        Animator body = player.AddComponent<Animator>();
        player.AddComponent<Rigidbody>();
        global::Build.Add<BoxCollider>(player, ("size", new Vector3(0.8f, 0.8f, 0.8f)), ("isTrigger", true));

        GameObject feet = global::Build.Obj("feet", player.transform);
        global::Build.Add<SpriteRenderer>(feet, ("sprite", global::Build.Sprite("PlayerFeet", 0.8f)));
        Animator feetAnim = feet.AddComponent<Animator>();

        global::Build.Obj("pistol_plame_position", player.transform).transform.localPosition = new Vector3(0.45f, 0f, 0f);

        // The flame reaches 2 units in a 30-degree cone along the body's right, from just ahead of its centre.
        GameObject flame = global::Build.Obj("FlamethrowerFlame", player.transform);
        flame.transform.localPosition = new Vector3(0.2f, 0f, 0f);
        flame.layer = Prefabs.IgnoreRaycastLayer;
        ParticleSystem flameSystem = global::Build.Add<ParticleSystem>(flame, ("reach", 2f), ("coneDegrees", 30f));
        FlamethrowerParticle flameParticle = flame.AddComponent<FlamethrowerParticle>();

        PlayerHandler handler = player.AddComponent<PlayerHandler>();
        flameParticle.owner = handler;

        // PlayerInfoCanvas: pop-up text, bars, juice counter, level, game-over text, controls help, console, skills.
        infoCanvas.AddComponent<Canvas>();
        global::Build.Add<PlayerInfoCanvas>(infoCanvas, ("belongsToPlayer", player));
        Transform info = infoCanvas.transform;
        GameObject popUp = Label("PopUpText", info, "").gameObject;
        popUp.AddComponent<Animator>().enabled = false;
        Image health = Img("Fill", global::Build.Obj("HealthBar", info, true).transform, 1f);
        Image lowHp = Img("LowHpOverlay", info, 0f);
        lowHp.color = new Color(1f, 1f, 1f, 0f);
        Image xp = Img("Fill", global::Build.Obj("XpBar", info, true).transform, 0f);
        Text level = Label("PlayerLevel", info, "1");
        GameObject juice = global::Build.Obj("Juice", info, true);
        global::Build.Add<ZoomElement>(juice, ("_destValue", 1f));
        Image crystal = Img("Crystal", juice.transform, 1f);
        Text juiceText = Label("Text", juice.transform, "");
        // The game-over texts stay transparent until their Animators fade them in.
        Text gameOver = Label("GameOverText", info, "GAME OVER");
        gameOver.color = new Color(1f, 1f, 1f, 0f);
        gameOver.gameObject.AddComponent<Animator>().enabled = false;
        Text killedBy = Label("KilledBy", gameOver.transform, "Killed by");
        killedBy.color = new Color(1f, 1f, 1f, 0f);
        killedBy.gameObject.AddComponent<Animator>().enabled = false;
        Text controls = Label("ControlsText", info, "");
        GameObject hide = global::Build.Obj("HideControlsButton", info, true);
        HideControlsText hider = hide.AddComponent<HideControlsText>();
        hide.AddComponent<Button>().onClick.AddListener(hider.ToggleControlsText);
        Text hideText = Label("Text", hide.transform, "Hide");

        // The console: an InputField (child "Text") under a panel that scrolls in with its Animator.
        GameObject console = global::Build.Obj("Console", info, true);
        Animator consoleAnim = console.AddComponent<Animator>();
        consoleAnim.enabled = false;
        Text log = Label("Log", console.transform, "");
        Scrollbar scrollbar = global::Build.Obj("Scrollbar", console.transform, true).AddComponent<Scrollbar>();
        GameObject input = global::Build.Obj("InputField", console.transform, true);
        input.AddComponent<InputField>();
        Label("Text", input.transform, "");
        global::Build.Add<ConsoleKeyHandler>(input, ("_text", log), ("_scrollBar", scrollbar));

        // Skill slots: PlayerInfoCanvas/SkillBar/Skills/SlotN/<skill>, four parents up to the canvas.
        Transform skills = global::Build.Obj("Skills", global::Build.Obj("SkillBar", info, true).transform, true).transform;
        Skill<PistolSkill>(skills, 1, "Pistol", ("skillCooldown", 0.25f), ("baseDamage", 2f),
            ("_pistolFlame", Prefabs.PistolFlame), ("_bullet", Prefabs.PlayerBullet), ("shooter", handler));
        Skill<BombSkill>(skills, 2, "Bomb", ("skillCooldown", 3f), ("baseDamage", 20f),
            ("_range", 3), ("_time", 2f), ("_bombPrefab", Prefabs.Bomb), ("owner", handler));
        Skill<RollSkill>(skills, 3, "Roll", ("skillCooldown", 1f));
        GameObject flameSlot = Skill<FlamethrowerSkill>(skills, 4, "Flamethrower",
            ("_maxGas", 3f), ("_consumptionPerSecond", 1f), ("_loadSpeed", 0.5f));
        Transform slot4 = flameSlot.transform.parent;
        FlamethrowerSkill flamethrower = flameSlot.GetComponent<FlamethrowerSkill>();
        flamethrower._gasImages = new[] { Img("Gas0", slot4, 1f), Img("Gas1", slot4, 1f), Img("Gas2", slot4, 1f) };
        flamethrower._loadImage = Img("Load", slot4, 0f);

        // ItemCanvas: the item panel is child 0.
        itemCanvas.AddComponent<Canvas>();
        itemCanvas.AddComponent<ItemCanvas>();
        RectTransform itemPanel = (RectTransform)global::Build.Obj("ItemPanel", itemCanvas.transform, true).transform;

        global::Build.Set(handler, "_player_number", "1");
        global::Build.Set(handler, "_health", 100f);
        global::Build.Set(handler, "_speed", 3f);
        global::Build.Set(handler, "_rollSpeed", 8f);
        global::Build.Set(handler, "_rollMaxDistance", 2f);
        global::Build.Set(handler, "_damage", 10f);
        global::Build.Set(handler, "_diggingPower", 4f);
        global::Build.Set(handler, "_criticalChance", 5f);
        global::Build.Set(handler, "_criticalDamageMultp", 2f);
        global::Build.Set(handler, "juiceAtStart", 100f);
        global::Build.Set(handler, "_playerSize", 0.4f);
        global::Build.Set(handler, "_ui_updateInterval", 0.1f);
        global::Build.Set(handler, "showLevelUp", true);
        handler.juiceText = juiceText;
        handler.playerLevelText = level;
        handler._gameOverText = gameOver;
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

        InventoryManager inventory = player.AddComponent<InventoryManager>();
        inventory.itemPanel = itemPanel;
        inventory.itemPrefab = Prefabs.InventorySlot;
        inventory.itemMessageObject = Prefabs.ItemMessage;
        inventory.inventoryItemSprites = new List<GameObject>();
    }

    // A skill object with a renderer whose material takes the cooldown "_Cutoff".
    static GameObject Skill<T>(Transform skills, int slot, string name, params (string field, object value)[] fields) where T : SkillSlotItem
    {
        GameObject go = global::Build.Obj(name, global::Build.Obj("Slot" + slot, skills, true).transform, true);
        Paint(go, name, new Color(1f, 1f, 1f, 1f));
        global::Build.Add<T>(go, fields);
        return go;
    }

    static void BuildLevelInfoCanvas()
    {
        GameObject canvas = global::Build.Obj("LevelInfoCanvas", null, true);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<LevelInfoCanvas>();
        Text text = Label("LevelText", canvas.transform, "");
        global::Build.Add<LevelinfoUpdater>(text.gameObject, ("text", text));
    }

    // The MainCamera carries the LevelCreator (and persists with it) and the following camera script.
    static LevelCreator BuildCamera()
    {
        GameObject camera = global::Build.Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        global::Build.Add<Camera>(camera, ("orthographicSize", 5f));
        Transform[] enemies = Prefabs.WorldEnemies;
        LevelCreator creator = global::Build.Add<LevelCreator>(camera,
            ("_levelContainer", Prefabs.LevelContainer),
            ("_rockBlock", Prefabs.RockBlock),
            ("_sandBlock", Prefabs.SandBlock),
            ("_pitBlock", Prefabs.PitBlock),
            ("_emptyBlock", Prefabs.EmptyBlock),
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
        global::Build.Add<SmoothCamera2D>(camera, ("lc", creator), ("edgeRadius", 5f), ("dampTime", 4f));
        return creator;
    }

    // The pause panel (hidden by GameUIScripts.Start) with its buttons.
    static void BuildPauseMenu()
    {
        GameObject canvas = global::Build.Obj("GameMenu", null, true);
        canvas.AddComponent<Canvas>();
        GameObject panel = global::Build.Obj("PausePanel", canvas.transform, true);
        GameUIScripts menu = global::Build.Add<GameUIScripts>(canvas, ("_panel", panel));
        Label("Text", panel.transform, "Paused");
        Button("Resume", panel.transform, menu.PauseGame);
        Button("Full screen", panel.transform, menu.ToggleFullScreen);
        Button("Main menu", panel.transform, menu.ReturnToMainMenu);
    }

    static void Button(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = global::Build.Obj(name, parent, true);
        go.AddComponent<Button>().onClick.AddListener(onClick);
        Label("Text", go.transform, name);
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text t = global::Build.Obj(name, parent, true).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, float fill)
    {
        Image image = global::Build.Obj(name, parent, true).AddComponent<Image>();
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
