// The prefabs the game instantiates, built once in code as inactive templates, as the project's prefab files
// would hold them: blocks, level pieces, pick-ups, monsters, skill projectiles, effects, UI pieces and items.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BuildAll fills every static field here by building each prefab through the helpers below. Every
/// visible object starts from Engine.NewPrefab or Build.Obj and gets its sprite through Sprited.
/// The call order in BuildAll matters, because later builders read fields that earlier ones set.
/// Bullets need ImpactParticles, and the bomb needs Explosion and Crater. Monsters need
/// DigParticles, BloodParticles, DifficultyHalo, PopUpCanvas, MonsterBullet and Worm. Moving
/// BuildMonsters or BuildShots ahead of BuildEffects or BuildUiPieces would hand them null
/// references. Monsters, blocks and item icons differ only in the field values passed through
/// Build.Add and Build.Set.
/// </summary>
public static class Prefabs
{
    // Layers: monsters (ignored by the monsters' line-of-sight rays), blocks (walls for the fog of war), and
    // Unity's "Ignore Raycast" for pick-ups, shots and effects.
    public const int IgnoreRaycastLayer = 2;
    /// <summary>
    /// Monster rays use these two numbers as bit positions when Monster builds _layerMask, so
    /// changing one changes that mask too.
    /// </summary>
    public const int EnemyLayer = 8;
    public const int BlockLayer = 9;

    public static GameObject LevelContainer;
    public static Transform RockBlock, SandBlock, PitBlock, Reuna, LevelEdge;
    public static Sprite[] IceToRockReunaSprites, GroundToRockReunaSprites, PitToAnythingReunaSprites, LevelEdgeSprites;
    public static Transform Chest, Shop, Crystal, LevelEnd;
    public static Transform BasicMelee, DiggingMelee, Shooting, JumpAttack, JumpingToad, Explosive, WormSpawner, Worm;
    public static Transform[] WorldEnemies;
    public static Transform PlayerBullet, MonsterBullet, Bomb, PistolFlame, Crater, DifficultyHalo;
    public static GameObject Explosion;
    public static Transform BloodParticles, DigParticles, ImpactParticles;
    public static Canvas PopUpCanvas, OverHeadTextCanvas;
    public static GameObject ItemMessage, InventorySlot;
    public static GameObject[] AllItems;

    public static void BuildAll()
    {
        RockBlock = Block("RockBlock", "Rock", 4f);
        SandBlock = Block("SandBlock", "Sand", 2f);
        // Pits keep Unity's default tag "Untagged", so a tag check against "Rock" or "Sand" does
        // not match them.
        PitBlock = Block("PitBlock", "Untagged", 1f);
        Reuna = Sprited(Engine.NewPrefab("Reuna"), "Reuna").transform;
        IceToRockReunaSprites = Build.Sprites("IceToRockReuna", 15);
        GroundToRockReunaSprites = Build.Sprites("GroundToRockReuna", 15);
        PitToAnythingReunaSprites = Build.Sprites("PitToAnythingReuna", 15);
        LevelEdgeSprites = Build.Sprites("LevelEdge", 5);

        // The level edge stops shots leaving the level, as rock does.
        GameObject edge = Sprited(Engine.NewPrefab("LevelEdge"), "LevelEdge");
        edge.tag = "Rock";
        edge.layer = BlockLayer;
        // Unlike the blocks built by Block, the edge's collider is left enabled, so it blocks
        // shots from the start.
        Build.Add<BoxCollider>(edge, ("size", new Vector3(0.5f, 0.5f, 0.5f)));
        LevelEdge = edge.transform;

        // Children used by index: 0 level edges, 1 sand, 2 rock and pits, 3 chests, 4 crystals, 5 monsters,
        // 6 teleporter and shops, 7 empty cells.
        LevelContainer = Engine.NewPrefab("LevelContainer");
        // The order of this array fixes the child indices listed above, so inserting or reordering
        // a name shifts every later index.
        foreach (string name in new[] { "LevelEdges", "Sand", "RockAndPits", "Chests", "Crystals", "Monsters", "TeleporterAndShops", "Empty" })
            Build.Obj(name, LevelContainer.transform);

        // These run in dependency order: effects first for shots and monsters, UI pieces before
        // monsters (PopUpCanvas), and shots before monsters (MonsterBullet).
        BuildEffects();
        BuildUiPieces();
        BuildItems();
        BuildPickUps();
        BuildShots();
        BuildMonsters();
    }

    // A block: 0.5 units wide, its collider off until LevelCreator.CreateEdges finds it on an open edge.
    static Transform Block(string name, string tag, float maxEnergy)
    {
        GameObject go = Sprited(Engine.NewPrefab(name), name);
        go.tag = tag;
        go.layer = BlockLayer;
        BoxCollider box = Build.Add<BoxCollider>(go, ("size", new Vector3(0.5f, 0.5f, 0.5f)));
        box.enabled = false;
        // The four sprite sets are named from the block name, for example "SandBlockLevel1_" to
        // "SandBlockLevel4_", 16 sprites each. _breakingLevels must stay equal to the number of
        // sets passed here.
        Build.Add<BlockHandler>(go,
            ("_spritesLevel1", Build.Sprites(name + "Level1_", 16)),
            ("_spritesLevel2", Build.Sprites(name + "Level2_", 16)),
            ("_spritesLevel3", Build.Sprites(name + "Level3_", 16)),
            ("_spritesLevel4", Build.Sprites(name + "Level4_", 16)),
            ("_breakingLevels", 4),
            ("_maxEnergy", maxEnergy));
        return go.transform;
    }

    static void BuildEffects()
    {
        // Blood takes its sprite renderer's sorting, then moves to its own layer.
        BloodParticles = Particles("BloodParticles");
        // The SpriteRenderer is added while the argument tuple is built, so it exists on the
        // object before SetParticleSortingLayer is added and receives it as sr.
        Build.Add<SetParticleSortingLayer>(BloodParticles.gameObject,
            ("sr", BloodParticles.gameObject.AddComponent<SpriteRenderer>()), ("blood", true));
        DigParticles = Particles("DigParticles");
        ImpactParticles = Particles("ImpactParticles");
        // Only the GameObject is kept, yet it comes from Particles like the others, with the
        // one-second duration and self-removal.
        Explosion = Particles("Explosion").gameObject;

        GameObject crater = Sprited(Engine.NewPrefab("Crater"), "Crater", 1.5f);
        Build.Add<Crater>(crater, ("_startFadeOutAfter", 2f), ("_fadeSpeed", 0.9f));
        Crater = crater.transform;

        GameObject flame = Sprited(Engine.NewPrefab("PistolFlame"), "PistolFlame", 0.3f);
        Build.Add<PistolFlameHandler>(flame, ("_visibleTime", 0.05f));
        PistolFlame = flame.transform;

        DifficultyHalo = Sprited(Engine.NewPrefab("DifficultyHalo"), "DifficultyHalo", 0.8f).transform;
    }

    // A one-second particle effect that removes itself.
    static Transform Particles(string name)
    {
        GameObject go = Engine.NewPrefab(name);
        go.layer = IgnoreRaycastLayer;
        Build.Add<ParticleSystem>(go, ("duration", 1f));
        go.AddComponent<DestoyParticleSystem>();
        return go.transform;
    }

    static void BuildUiPieces()
    {
        // Pop-up message: child 0 is a Text whose Animator fades it out.
        GameObject popUp = Engine.NewPrefab("PopUpCanvas");
        // The field holds the Canvas component, not the GameObject; each monster gets it as
        // _popUpCanvas.
        PopUpCanvas = popUp.AddComponent<Canvas>();
        Build.Add<PopUpMessage>(popUp, ("messageShowTime", 1f));
        AnimatedText("Text", popUp.transform);

        GameObject overHead = Engine.NewPrefab("OverHeadTextCanvas");
        OverHeadTextCanvas = overHead.AddComponent<Canvas>();
        // global:: is needed because this class has a static field named OverHeadTextCanvas, which
        // would otherwise hide the component type. The same holds for ItemMessage, Crystal and
        // WormSpawner below.
        overHead.AddComponent<global::OverHeadTextCanvas>();
        Build.Obj("Text", overHead.transform, true).AddComponent<Text>();

        // Item message: 0 icon, 1 name, 2 description, each with an Animator that fades it out.
        ItemMessage = Engine.NewPrefab("ItemMessage");
        ItemMessage.AddComponent<Canvas>();
        Build.Add<global::ItemMessage>(ItemMessage, ("messageShowTime", 2f));
        GameObject icon = Build.Obj("Icon", ItemMessage.transform, true);
        icon.AddComponent<Image>();
        icon.AddComponent<Animator>().enabled = false;
        AnimatedText("Name", ItemMessage.transform);
        AnimatedText("Description", ItemMessage.transform);

        // Inventory slot: an Image with one child, the amount Text.
        InventorySlot = Engine.NewPrefab("InventorySlot");
        InventorySlot.AddComponent<Image>();
        // A new slot shows an amount of 1 until something sets it.
        Build.Obj("Amount", InventorySlot.transform, true).AddComponent<Text>().text = "1";
    }

    /// <summary>
    /// Returns the Text so callers can set its words, as the teleporter does with "Teleporter". Its
    /// Animator starts disabled.
    /// </summary>
    static Text AnimatedText(string name, Transform parent)
    {
        GameObject go = Build.Obj(name, parent, true);
        Text text = go.AddComponent<Text>();
        go.AddComponent<Animator>().enabled = false;
        return text;
    }

    // Every category x rarity slice that GetItem can roll holds an item; each item has its own icon.
    static void BuildItems()
    {
        List<GameObject> items = new List<GameObject>();
        // The descriptions are fixed text and are not built from the field values. Changing an
        // increaseAmount leaves the shown text as it was.
        items.Add(Item<BaseSpeedItem>("SpeedItem", InventoryItem.ItemCategory.movement, InventoryItem.ItemRarity.common,
            "Light boots", "+0.5 speed", ("increaseAmount", 0.5f)));
        items.Add(Item<BaseDiggingPowerItem>("DiggingPowerItem", InventoryItem.ItemCategory.movement, InventoryItem.ItemRarity.uncommon,
            "Sharp shovel", "+1 digging power", ("increaseAmount", 1f)));
        items.Add(Item<TempDiggingSpeedMultpItem>("DiggingBoostItem", InventoryItem.ItemCategory.movement, InventoryItem.ItemRarity.rare,
            "Blood drill", "A kill doubles digging power for 5 s",
            ("startBoostDuration", 5f), ("boostDurationIncrease", 1f), ("startBoostMultp", 1f), ("boostMultpIncrease", 0.5f)));
        items.Add(Item<BaseDamageItem>("DamageItem", InventoryItem.ItemCategory.damage, InventoryItem.ItemRarity.common,
            "Whetstone", "+2 damage", ("increaseAmount", 2f)));
        items.Add(Item<BaseCriticalChanceItem>("CriticalChanceItem", InventoryItem.ItemCategory.damage, InventoryItem.ItemRarity.uncommon,
            "Lucky charm", "More critical hits", ("valueIncreaseConstant", 10f)));
        items.Add(Item<BaseCriticalDamageItem>("CriticalDamageItem", InventoryItem.ItemCategory.damage, InventoryItem.ItemRarity.rare,
            "Heavy rounds", "+1 critical damage multiplier", ("increaseAmount", 1f)));
        items.Add(Item<BaseHealthItem>("HealthItem", InventoryItem.ItemCategory.health, InventoryItem.ItemRarity.common,
            "Heart", "+10 max health", ("increaseAmount", 10f)));
        items.Add(Item<BaseRegenerationItem>("RegenerationItem", InventoryItem.ItemCategory.health, InventoryItem.ItemRarity.uncommon,
            "Bandage", "+1 health per second", ("increaseAmount", 1f)));
        // This reuses BaseHealthItem with a larger amount, so two prefabs share one component type
        // and differ only in values, icon and rarity.
        items.Add(Item<BaseHealthItem>("BigHealthItem", InventoryItem.ItemCategory.health, InventoryItem.ItemRarity.rare,
            "Big heart", "+30 max health", ("increaseAmount", 30f)));
        AllItems = items.ToArray();
    }

    // Root: the icon SpriteRenderer; child 0: the InventoryItem.
    static GameObject Item<T>(string name, InventoryItem.ItemCategory category, InventoryItem.ItemRarity rarity,
        string itemName, string description, params (string field, object value)[] fields) where T : InventoryItem
    {
        GameObject root = Sprited(Engine.NewPrefab(name), name);
        // The fields go in first, and the four lines after then set category, rarity, name and
        // description. A same-named entry in fields is therefore overwritten.
        T item = Build.Add<T>(Build.Obj("Item", root.transform), fields);
        item.category = category;
        item.rarity = rarity;
        item.itemName = itemName;
        item.itemDescription = description;
        return root;
    }

    static void BuildPickUps()
    {
        GameObject chest = PickUp("Chest", 0.5f);
        chest.tag = "Chest";
        // Prices double with each rarity step: 20, 40, 80.
        Build.Add<ItemChest>(chest, ("chestSprites", Build.Sprites("Chest", 3)),
            ("commonPrice", 20f), ("unCommonPrice", 40f), ("rarePrice", 80f));
        Chest = chest.transform;

        // The shop and its three stands; each stand has a tint sprite at child 0.
        GameObject shop = Sprited(Engine.NewPrefab("Shop"), "Shop", 1f);
        shop.layer = IgnoreRaycastLayer;
        Build.Add<ItemShop>(shop, ("deactivatedSprite", Build.Sprite("ShopClosed", 1f)));
        for (int i = 0; i < 3; i++)
        {
            GameObject stand = Sprited(Build.Obj("Stand" + i, shop.transform), "Stand");
            // Stands sit on one row below the shop: i = 0, 1, 2 gives x = -1.5, 0, 1.5 and y = -1.
            stand.transform.localPosition = new Vector3((i - 1f) * 1.5f, -1f, 0f);
            stand.tag = "Shop";
            stand.layer = IgnoreRaycastLayer;
            Build.Add<BoxCollider>(stand, ("size", new Vector3(0.5f, 0.5f, 0.5f)), ("isTrigger", true));
            stand.AddComponent<ShopItem>();
            // The tint is the stand's first child, because Sprited adds a component and not a
            // child; that makes it child 0.
            Sprited(Build.Obj("Tint", stand.transform), "StandTint");
        }
        Shop = shop.transform;

        // The prefab name also serves as the sprite name, so the sprite must be called
        // "CrystalPrefab".
        GameObject crystal = PickUp("CrystalPrefab", 0.5f);
        Build.Add<global::Crystal>(crystal, ("juice", 25f));
        Crystal = crystal.transform;

        GameObject teleporter = PickUp("LevelEndPrefab", 1f);
        teleporter.AddComponent<LevelEndHandler>();
        GameObject canvas = Build.Obj("Canvas", teleporter.transform, true);
        canvas.AddComponent<Canvas>();
        AnimatedText("Text", canvas.transform).text = "Teleporter";
        LevelEnd = teleporter.transform;
    }

    // A sprite with a trigger box, ignored by rays.
    static GameObject PickUp(string name, float size)
    {
        GameObject go = Sprited(Engine.NewPrefab(name), name, size);
        go.layer = IgnoreRaycastLayer;
        // The trigger box is a cube as wide as the sprite's size, for example 0.5 for the chest
        // and 1 for the teleporter.
        Build.Add<BoxCollider>(go, ("size", new Vector3(size, size, size)), ("isTrigger", true));
        return go;
    }

    static void BuildShots()
    {
        // Bullet reads ImpactParticles, so BuildEffects must already have run.
        PlayerBullet = Bullet("PlayerBullet", 10f, 0f);
        MonsterBullet = Bullet("MonsterBullet", 5f, 5f);

        GameObject bomb = Sprited(Engine.NewPrefab("Bomb"), "Bomb", 0.4f);
        bomb.layer = IgnoreRaycastLayer;
        // Both values come from BuildEffects: the explosion GameObject and the crater transform.
        Build.Add<BombHandler>(bomb, ("explosionPrefab", Explosion), ("_craterPrefab", Crater));
        Bomb = bomb.transform;
    }

    // A shot flying along its right: Rigidbody and trigger box so it meets what it touches.
    static Transform Bullet(string name, float speed, float damage)
    {
        GameObject go = Sprited(Engine.NewPrefab(name), name, 0.2f);
        go.layer = IgnoreRaycastLayer;
        // Unity reports trigger contacts only when one collider of the pair has a Rigidbody. The
        // block colliders have none, so the bullet carries it.
        go.AddComponent<Rigidbody>();
        Build.Add<BoxCollider>(go, ("size", new Vector3(0.2f, 0.2f, 0.2f)), ("isTrigger", true));
        Build.Add<BulletHandler>(go, ("_bulletSpeed", speed), ("_bulletDamage", damage),
            ("bulletCollisionParticles", ImpactParticles.gameObject));
        return go.transform;
    }

    static void BuildMonsters()
    {
        // The positional values are hit points, damage and speed. The Crawler, for example, gets
        // 20, 10 and 1.5; the shared defaults come from Monster.
        BasicMelee = Monster<BasicMeleeMonsterHandler>("BasicMeleeMonster", "Crawler", 20f, 10f, 1.5f,
            ("_attack", true), ("_escapeBombs", true), ("_navigateToPlayer", true), ("_idle", true));
        DiggingMelee = Monster<DiggingMeleeMonster>("DiggingMeleeMonster", "Digger", 25f, 10f, 1.5f,
            ("_attack", true), ("_escapeBombs", true), ("_navigateToPlayer", true), ("_idle", true), ("_dig", true), ("_diggingPower", 2f));
        Shooting = Monster<ShootingMonster>("ShootingMonster", "Spitter", 15f, 5f, 1.5f,
            ("_shoot", true), ("_escapeBombs", true), ("_navigateToPlayer", true), ("_idle", true),
            ("_shootActivationRange", 6f), ("_bullet", MonsterBullet), ("shootingSound", Clip("Shoot")));
        JumpAttack = Monster<JumpAttackMonster>("JumpAttackMonster", "Jumper", 20f, 10f, 1.5f,
            ("_specialSkill", true), ("_attack", true), ("_escapeBombs", true), ("_navigateToPlayer", true), ("_idle", true),
            ("_jumpDistance", 3f), ("_jumpSpeedMultiplier", 3f), ("_jumpCooldown", 1f));
        JumpingToad = Monster<JumpingToadMonster>("JumpingToadMonster", "Toad", 20f, 10f, 1.5f,
            ("_specialSkill", true), ("_attack", true), ("_escapeBombs", true), ("_navigateToPlayer", true), ("_idle", true),
            ("_jumpDistance", 3f), ("_jumpSpeed", 3f), ("_jumpCooldown", 3f));
        Explosive = Monster<ExplosionMonster>("ExplosionMonster", "Boomer", 15f, 20f, 1.5f,
            ("_attack", true), ("_navigateToPlayer", true), ("_idle", true),
            ("_explosion", Explosion.transform), ("_explodeAfter", 0.5f), ("_explosionRange", 4), ("_craterPrefab", Crater));
        // The Worm is built before WormSpawner because the spawner's _worm field takes this
        // transform.
        Worm = Monster<WormMonster>("WormMonster", "Worm", 5f, 5f, 2f,
            ("_specialSkill", true), ("_attack", true), ("_navigateToPlayer", true));
        // A spawner gets 0 damage and 0 speed and is marked _immovable. The only thing it does is
        // produce worms between 3 and 6 seconds apart.
        WormSpawner = Monster<global::WormSpawner>("WormSpawner", "Worm nest", 40f, 0f, 0f,
            ("_specialSkill", true), ("_immovable", true),
            ("_worm", Worm), ("_minSpawnTime", 3f), ("_maxSpawnTime", 6f));
        // Eight entries, in this order, including the Worm that spawners also create.
        WorldEnemies = new[] { BasicMelee, DiggingMelee, Shooting, JumpAttack, JumpingToad, Explosive, WormSpawner, Worm };
    }

    // Root tagged Enemy with a box and Pathfinding2D; children Sprite (Animator, SpriteRenderer, Rigidbody,
    // trigger capsule tagged EnemyMove), Shadow, and Canvas whose child 0's child 0 is the health fill.
    static Transform Monster<T>(string name, string typeName, float hitPoints, float damage, float speed,
        params (string field, object value)[] fields) where T : EnemyBasicSkills
    {
        GameObject root = Engine.NewPrefab(name);
        root.tag = "Enemy";
        root.layer = EnemyLayer;
        Build.Add<BoxCollider>(root, ("size", new Vector3(0.6f, 0.6f, 0.6f)));
        root.AddComponent<Pathfinding2D>();

        // The sprite is named after the prefab, for example "BasicMeleeMonster", and is 0.6 units,
        // the same as the root's box.
        GameObject sprite = Sprited(Build.Obj("Sprite", root.transform), name, 0.6f);
        sprite.tag = "EnemyMove";
        sprite.layer = EnemyLayer;
        sprite.AddComponent<Animator>();
        // The body on the sprite makes its trigger meet other monsters' boxes (OnTriggerStay pushes them
        // apart) while rays and sphere casts still report the root for the root's box.
        sprite.AddComponent<Rigidbody>();
        Build.Add<CapsuleCollider>(sprite, ("radius", 0.3f), ("height", 0.6f), ("isTrigger", true));

        GameObject shadow = Sprited(Build.Obj("Shadow", root.transform), "Shadow", 0.6f);
        shadow.layer = EnemyLayer;
        // Black at half opacity, so the shadow darkens whatever lies under it.
        shadow.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.5f);

        GameObject canvas = Build.Obj("Canvas", root.transform, true);
        canvas.layer = EnemyLayer;
        canvas.AddComponent<Canvas>();
        // The hierarchy is Canvas, then HealthBar, then Fill. A fillAmount of 1 starts the bar
        // full.
        Build.Obj("Fill", Build.Obj("HealthBar", canvas.transform, true).transform, true).AddComponent<Image>().fillAmount = 1f;

        // These defaults apply to every monster. _layerMask sets bits 8 and 2: (1 << 8) | (1 << 2)
        // = 256 + 4 = 260.
        T monster = Build.Add<T>(root,
            ("_enemyTypeName", typeName),
            ("maxHitPoints", hitPoints),
            ("hpDifficultyBonus", 10),
            ("damage", damage),
            ("damageDifficultyBonus", 5),
            ("diggingDifficultyBonus", 1),
            ("experienceReward", 30f),
            ("experienceDifficultyBonus", 15),
            ("_attackDistance", 1f),
            ("_attackActivationDistance", 0.8f),
            ("_attackTime", 0.4f),
            ("_attackCooldown", 1f),
            ("_digMultiplierWhileEnraged", 1f),
            ("_enemySize", 0.3f),
            ("_activationRange", 6f),
            ("_deActivationRange", 10f),
            ("_speed", speed),
            ("_layerMask", (LayerMask)((1 << EnemyLayer) | (1 << IgnoreRaycastLayer))),
            ("digParticlesPrefab", DigParticles),
            ("monsterBloodParticles", BloodParticles.GetComponent<ParticleSystem>()),
            ("hitSounds", new[] { Clip("MonsterHit") }),
            ("deathSounds", new[] { Clip("MonsterDeath") }),
            ("meleeAttackSounds", new[] { Clip("MonsterAttack0"), Clip("MonsterAttack1") }),
            ("_popUpCanvas", PopUpCanvas),
            ("_difficultyBackSprite", DifficultyHalo));
        // The per-monster fields are applied after the defaults, so an entry with a default's name
        // replaces that default.
        foreach (var (field, value) in fields)
            Build.Set(monster, field, value);
        return root.transform;
    }

    static GameObject Sprited(GameObject go, string sprite, float size = 0.5f)
    {
        // The default size of 0.5 matches a block's width.
        Build.Add<SpriteRenderer>(go, ("sprite", Build.Sprite(sprite, size)));
        return go;
    }

    public static AudioClip Clip(string name)
    {
        // Each call makes a new clip, so two monsters asking for "MonsterHit" get separate clip
        // objects with the same name.
        return new AudioClip { name = name };
    }
}
