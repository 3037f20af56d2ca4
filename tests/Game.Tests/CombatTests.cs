/*
 * Plays games through the host and checks combat: aiming, the four skill slots, monster states and
 * attacks, spawning, and the pathfinder's grid. Each test starts a game at a difficulty and may
 * place monster prefabs at offsets from the player with Place. It then runs frames with Run, whose
 * strings give a frame count and an optional key, or "mouse x y" for the pointer, and reads state
 * straight off the player, the monsters, LevelCreator and Pathfinder2D. Aim turns a world point
 * into screen pixels for that command, and Crits pins the critical chance so that hit points can
 * be checked exactly.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// Issue 8: skills, monsters, spawning and pathfinding, driven through the host as a player would. A
// test may place a monster prefab next to the player before it runs frames.
public class CombatTests : HostTest
{
    // Games start at Easy (every monster of the first level is of the first tier), after a second in
    // which the camera settles on the player. The player starts in an empty disc of radius 2.5 units
    // inside a sand ring.

    // Puts the pointer on a world position.
    void Aim(Vector3 world)
    {
        // WorldToScreenPoint gives the pixel position that the "mouse" command takes. The
        // invariant culture writes the decimal point as "." whatever the machine's locale.
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
    }

    // Pistol shots of exactly 2 + 10 * 0.3 = 5 damage, or 10 when every shot is critical.
    void Crits(bool always)
    {
        // A chance of 100 makes every roll critical and -1 makes none, so damage has no random
        // part. The 20-point melee monster ends at exactly 15 after one plain shot.
        player.SetStat(InventoryManager.playerStats.criticalChance, always ? 100f : -1f);
    }

    BlockHandler.BlockType BlockAt(float dx, float dy)
    {
        // Offsets are in world units, and a cell is half a unit: the tests turn a position into a
        // cell by doubling x and negating y. So BlockAt(2.5f, 0f) is the cell five to the right of
        // the player's.
        Vector3 p = player.transform.position;
        return LevelCreator.GetBlockInThisPosition(p.x + dx, p.y + dy).blockType;
    }

    static int State(EnemyBasicSkills monster)
    {
        // The monster's state is the integer "state" parameter of the Animator on its "Sprite"
        // child. The tests compare it with EnemyState2 values cast to int.
        return monster.transform.Find("Sprite").GetComponent<Animator>().GetInteger("state");
    }

    static int Count(string name)
    {
        int n = 0;
        // Only objects tagged Enemy whose name matches exactly are counted, so passing a "(Clone)"
        // name counts the instances of one prefab.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            if (go.name == name)
                n++;
        }
        return n;
    }

    static float Cutoff(Component slot)
    {
        // The slot's cooldown fill is the "_Cutoff" float of its renderer's material. A slot that
        // never set it reads 0 from GetFloat.
        return slot.GetComponent<Renderer>().material.GetFloat("_Cutoff");
    }

    [Fact]
    public void C4_Aiming_BodyAndCursorIndicatorTurnToTheMouse()
    {
        StartGame("Easy", 60);
        Aim(player.transform.position + new Vector3(-1f, 1f, 0f));
        Run("2 Mouse0");

        // The point (-1, 1) from the player lies at 135 degrees from +x, and the body's z angle
        // follows it. The cursor indicator sits on the player and is expected at 45 degrees, 90
        // less.
        Assert.InRange(player.transform.eulerAngles.z, 134f, 136f);
        Transform indicator = GameObject.Find("CursorIndicator").transform;
        Assert.Equal(player.transform.position, indicator.position);
        Assert.InRange(indicator.eulerAngles.z, 44f, 46f);
    }

    [Fact]
    public void C5_SkillSlots_RegisterAndAreReadyAgainAfterTheirCooldown()
    {
        StartGame("Easy", 60);
        // Each skill is a component on a named child of SkillBar/Skills. Assert.Same checks that
        // GameManager's static slot fields hold those same instances, not equal copies.
        Transform skills = GameObject.Find("PlayerInfoCanvas").transform.Find("SkillBar/Skills");
        Assert.Same(skills.Find("Slot1/Pistol").GetComponent<PistolSkill>(), GameManager.player1SkillSlot1);
        Assert.Same(skills.Find("Slot2/Bomb").GetComponent<BombSkill>(), GameManager.player1SkillSlot2);
        Assert.Same(skills.Find("Slot3/Roll").GetComponent<RollSkill>(), GameManager.player1SkillSlot3);
        Assert.Same(skills.Find("Slot4/Flamethrower").GetComponent<FlamethrowerSkill>(), GameManager.player1SkillSlot4);

        // The bomb's cooldown is 3 s; the cooldown fill runs from 0 to 1.
        SkillSlotItem bomb = GameManager.player1SkillSlot2;
        // Q sets off slot 2's bomb. After 1 + 89 = 90 frames of 1/60 s, 1.5 s of the 3 s cooldown
        // has passed, so the fill is about 0.5. 91 more frames make 181, past the 180 frames that
        // 3 s take, so the slot is ready again and the fill is exactly 1.
        Run("1 Q");
        Assert.False(bomb.Ready());
        Assert.InRange(Cutoff(bomb), 0f, 0.01f);
        Run("89");
        Assert.False(bomb.Ready());
        Assert.InRange(Cutoff(bomb), 0.49f, 0.51f);
        Run("91");
        Assert.True(bomb.Ready());
        Assert.Equal(1f, Cutoff(bomb));
    }

    [Fact]
    public void C6_Pistol_FlashAndABulletThatHurtsTheFirstMonsterItMeets()
    {
        StartGame("Easy", 60);
        Crits(false);
        // Both melee monsters stand straight below the player, 1.2 and 1.7 units away, so a shot
        // aimed at the nearer one passes through the line of the second. The first loses 5 of its
        // 20 points and the one behind keeps all 20.
        EnemyBasicSkills near = Place<EnemyBasicSkills>(Prefabs.BasicMelee, 0f, -1.2f);
        EnemyBasicSkills behind = Place<EnemyBasicSkills>(Prefabs.BasicMelee, 0f, -1.7f);
        Aim(near.transform.position);

        Run("1 Mouse0");
        Assert.NotNull(GameObject.Find("PistolFlame(Clone)"));
        Transform bullet = GameObject.Find("PlayerBullet(Clone)").transform;
        // Three frames after the shot, the bullet is 0.4 to 0.6 units below the player on its way
        // to the monster, and the muzzle flash has already gone.
        Run("3");
        Assert.InRange(bullet.position.y, player.transform.position.y - 0.6f, player.transform.position.y - 0.4f);
        Assert.Null(GameObject.Find("PistolFlame(Clone)"));
        Run("6");
        // A destroyed Unity object converts to false, so this checks that the bullet was destroyed
        // in the next 6 frames, on the near monster.
        Assert.False(bullet);
        Assert.Equal(15f, near._hitPoints);
        Assert.Equal(20f, behind._hitPoints);
    }

    [Fact]
    public void C6_Pistol_BulletWearsDownSand()
    {
        StartGame("Easy", 60);
        // The cell 2.5 units to the right is in the sand ring. Twelve frames after firing, the
        // bullet is still flying and the sand is intact. Two frames later the bullet is gone and
        // impact particles are shown. The cell at 2.5 is empty and the next one, at 3, is still
        // sand, so the shot cleared only the first cell it met.
        Assert.Equal(BlockHandler.BlockType.sand, BlockAt(2.5f, 0f));
        Aim(player.transform.position + new Vector3(3f, 0f, 0f));
        Run("12 Mouse0");
        Assert.True(GameObject.Find("PlayerBullet(Clone)"));
        Assert.Equal(BlockHandler.BlockType.sand, BlockAt(2.5f, 0f));
        Run("2");
        Assert.Null(GameObject.Find("PlayerBullet(Clone)"));
        Assert.NotNull(GameObject.Find("ImpactParticles(Clone)"));
        Assert.Equal(BlockHandler.BlockType.empty, BlockAt(2.5f, 0f));
        Assert.Equal(BlockHandler.BlockType.sand, BlockAt(3f, 0f));
    }

    // The slip mended in EnemyBasicSkills: the crit overload took the damage and then passed it on to
    // be taken again.
    [Fact]
    public void TakeDamage_ACriticalHitTakesItsDamageOnceAndPopsUpCrit()
    {
        StartGame("Easy", 60);
        // Every shot is critical, so one 10-point hit leaves the 20-point monster at 10, not 0.
        // The text read through Take after "show" must list a Text reading CRIT under the pop-up
        // canvas.
        Crits(true);
        EnemyBasicSkills monster = Place<EnemyBasicSkills>(Prefabs.BasicMelee, 0f, -1.2f);
        Aim(monster.transform.position);
        Run("10 Mouse0", "show");

        Assert.Equal(10f, monster._hitPoints);
        Assert.Contains("/PopUpCanvas(Clone)/Text: CRIT", Take());
    }

    [Fact]
    public void C7_Bomb_MonstersFleeItThenItBlowsUpBlocksAndHurtsMonstersInRange()
    {
        StartGame("Easy", 60);
        // With D held for 30 frames the player ends facing +x, so the bomb lands 0.4 units ahead
        // of it, as the exact check below requires.
        Run("30 D");
        // Measured from where the bomb will land, (0.4, 0), the runner at (-0.6, -0.8) is sqrt(1 +
        // 0.64) ≈ 1.28 units away and the nest at (0.4, -0.8) is 0.8 below. Within a second the
        // runner must get more than 2.5 units away.
        EnemyBasicSkills runner = Place<EnemyBasicSkills>(Prefabs.BasicMelee, -0.6f, -0.8f);
        EnemyBasicSkills nest = Place<EnemyBasicSkills>(Prefabs.WormSpawner, 0.4f, -0.8f);
        Run("1");
        Assert.Equal(BlockHandler.BlockType.sand, BlockAt(1f, 0f));

        Run("1 Q");
        Transform bomb = GameObject.Find("Bomb(Clone)").transform;
        Vector3 at = bomb.position;
        Assert.Equal(player.transform.position + new Vector3(0.4f, 0f, 0f), at);
        Run("60");
        Assert.True(Vector3.Distance(runner.transform.position, at) > 2.5f);

        // After its 2 s: blocks within 3 cells gone, 20 + 10 damage to the nest, none to the runner.
        Run("61");
        Assert.False(bomb);
        Assert.NotNull(GameObject.Find("Crater(Clone)"));
        // Taking the bomb at 0.4 units right, the cells at 1 and 1.5 units are 0.6 and 1.1 units
        // from it, that is 1.2 and 2.2 cells, so they are cleared. The cell at 2 is 1.6 units
        // away, that is 3.2 cells, so it stays sand.
        Assert.Equal(BlockHandler.BlockType.empty, BlockAt(1f, 0f));
        Assert.Equal(BlockHandler.BlockType.empty, BlockAt(1.5f, 0f));
        Assert.Equal(BlockHandler.BlockType.sand, BlockAt(2f, 0f));
        // The 30 damage leaves the nest at 10, so it starts with 40. This matches C9, where 10
        // damage leaves it at 30. The runner fled out of range and keeps its 20.
        Assert.Equal(10f, nest._hitPoints);
        Assert.Equal(20f, runner._hitPoints);
    }

    [Fact]
    public void C8_DodgeRoll_MovesAtRollSpeedForTheRollDistanceAndTakesNoDamageMeanwhile()
    {
        StartGame("Easy", 60);
        // Half a unit left, then turned to face right: 2.3 units free ahead.
        Run("10 A", "1 D");
        float x = player.transform.position.x;
        // The player moves 0.8 units in 6 frames of 1/60 s, so the roll runs at 8 units a second.
        // After 20 more frames the total is 2 to 2.2 units, within the 2.3 free units ahead, so
        // the roll stopped at its own distance and not at the sand.
        Run("6 Space");
        Assert.InRange(player.transform.position.x - x, 0.79f, 0.81f);
        Assert.False(GameManager.player1SkillSlot3.Ready());

        // What a monster's melee hit calls: ignored while rolling, taken once the roll is over.
        player.HitPlayer(10f, "Crawler");
        Assert.Equal(100f, player._health);
        Run("20");
        Assert.InRange(player.transform.position.x - x, 2f, 2.2f);
        player.HitPlayer(10f, "Crawler");
        Assert.InRange(player._health, 89.9f, 90.1f);
    }

    [Fact]
    public void C9_Flamethrower_BurnsMonstersAndSandInFrontAndStopsWhenOutOfGas()
    {
        StartGame("Easy", 60);
        Crits(false);
        Run("10 D");
        // The flame's axis crosses the monster's box; the box's centre is 20 degrees off it, outside the
        // cone's 15-degree half-angle.
        EnemyBasicSkills monster = Place<EnemyBasicSkills>(Prefabs.WormSpawner, 1f, 0.29f);
        FlamethrowerSkill flamethrower = (FlamethrowerSkill)GameManager.player1SkillSlot4;
        Aim(player.transform.position + new Vector3(2f, 0f, 0f));

        // 10 damage a second to monsters, 30 to sand; 1 gas a second of 3, a third back every 2 s.
        Run("60 Mouse1");
        // Sixty frames are one second of flame. At 10 a second the nest drops from 40 to about 30,
        // and at 30 a second the sand cell 2 units right is cleared. With 1 of the 3 gas used, the
        // third gas image is off and the second is still lit.
        Assert.True(player.flamethrower.isPlaying);
        Assert.InRange(monster._hitPoints, 29.5f, 30.5f);
        Assert.Equal(BlockHandler.BlockType.empty, BlockAt(2f, 0f));
        Assert.True(flamethrower._gasImages[1].enabled);
        Assert.False(flamethrower._gasImages[2].enabled);

        // Holding Mouse1 for 250 more frames runs the gas out, after which the flame stops and the
        // first gas image goes off. Then 60 frames without firing refill enough for the first
        // image but not the second.
        Run("250 Mouse1");
        Assert.False(player.flamethrower.isPlaying);
        Assert.False(player.flamethrowerActive);
        Assert.False(flamethrower._gasImages[0].enabled);
        Run("60");
        Assert.True(flamethrower._gasImages[0].enabled);
        Assert.False(flamethrower._gasImages[1].enabled);
    }

    [Fact]
    public void C11_Health_AMeleeHitLowersTheBarAndHealthRegenerates()
    {
        StartGame("Easy", 60);
        // A melee monster placed 0.7 units to the right has not struck after 24 frames. On the
        // 25th frame a 10-point hit brings the bar to 0.9, sets the low-health overlay's alpha to
        // 0.4 and spawns blood particles.
        Place<EnemyBasicSkills>(Prefabs.BasicMelee, 0.7f, 0f);
        Run("24");
        Assert.Equal(1f, player._healthImage.fillAmount);
        Assert.Null(GameObject.Find("BloodParticles(Clone)"));

        Run("1");
        Assert.Equal(0.9f, player._healthImage.fillAmount, 3);
        Assert.InRange(player.lowHpOverlayImage.color.a, 0.39f, 0.41f);
        Assert.NotNull(GameObject.Find("BloodParticles(Clone)"));

        // A second later, regeneration has added between 0.5 and 1 point (fill 0.905 to 0.91), and
        // the overlay has faded back to an alpha of 0.
        Run("60");
        Assert.InRange(player._healthImage.fillAmount, 0.905f, 0.91f);
        Assert.Equal(0f, player.lowHpOverlayImage.color.a);
    }

    // An empty 5 x 5 square of cells between min and max units from the player.
    Vector3 OpenSpot(float min, float max)
    {
        // The scan runs over cells 2 to 125 on each axis, so the 5 x 5 square around (x, y) stays
        // inside the 128 x 128 level; cell (x, y) is at world (x / 2, -y / 2). The 25 cells are
        // read row by row, with i % 5 - 2 and i / 5 - 2 giving offsets -2 to 2. The first match in
        // scan order is returned, and if none matches the method throws.
        for (int y = 2; y < 126; y++)
        {
            for (int x = 2; x < 126; x++)
            {
                Vector3 at = new Vector3(x * 0.5f, -y * 0.5f, 0f);
                float distance = Vector3.Distance(at, player.transform.position);
                bool open = distance >= min && distance <= max;
                for (int i = 0; i < 25 && open; i++)
                    open = LevelCreator.instance.levelData[x + i % 5 - 2, y + i / 5 - 2] == BlockHandler.BlockType.empty;
                if (open)
                    return at;
            }
        }
        throw new System.InvalidOperationException("no open spot");
    }

    [Fact]
    public void C18_Monsters_ComeAlongTheirPathAttackInRangeIdleOutOfRangeAndRageWhenHit()
    {
        StartGame("Easy", 60);
        Crits(false);
        // The near monster is 1.5 units left and 0.5 below, inside the empty disc, and after 10
        // frames it is walking a path. The far one, placed 8 to 9 units away in open ground, is
        // walking at random with an empty path.
        EnemyBasicSkills near = Place<EnemyBasicSkills>(Prefabs.BasicMelee, -1.5f, -0.5f);
        Vector3 spot = OpenSpot(8f, 9f);
        EnemyBasicSkills far = Place<EnemyBasicSkills>(Prefabs.BasicMelee, spot.x - player.transform.position.x, spot.y - player.transform.position.y);
        Run("10");
        Assert.Equal((int)EnemyBasicSkills.EnemyState2.walkUsingPath, State(near));
        Assert.NotEmpty(near.GetComponent<Pathfinding2D>().path);
        Assert.Equal((int)EnemyBasicSkills.EnemyState2.randomWalk, State(far));
        Assert.Empty(far.GetComponent<Pathfinding2D>().path);

        Run("50");
        // Fifty frames later the near monster is within 0.8 units and attacking. The shot fired in
        // the next 8 frames takes its 20 points to 15 and sets it raging.
        Assert.True(Vector3.Distance(near.transform.position, player.transform.position) < 0.8f);
        Assert.Equal((int)EnemyBasicSkills.EnemyState2.attack, State(near));
        Assert.False(near._rage);
        Aim(near.transform.position);
        Run("8 Mouse0");
        Assert.Equal(15f, near._hitPoints);
        Assert.True(near._rage);

        // Hits while its path is used up start no more repath loops: one, every 0.2 s or so at this distance.
        Pathfinding2D pathfinding = near.GetComponent<Pathfinding2D>();
        List<Vector3> path = pathfinding.path;
        int repaths = 0;
        // Every 6th frame of 60 the path is cleared and a 0.1 hit is dealt, ten hits in all.
        // Clearing keeps the same list, so a new list object in pathfinding.path marks a repath.
        // At one repath about every 0.2 s, about five are expected in the second; ten hits each
        // starting a loop of their own would push the count above six.
        for (int i = 0; i < 60; i++)
        {
            if (i % 6 == 0)
            {
                pathfinding.path.Clear();
                near.TakeDamage(0.1f, player);
            }
            Run("1");
            if (!ReferenceEquals(pathfinding.path, path))
                repaths++;
            path = pathfinding.path;
        }
        Assert.InRange(repaths, 3, 6);
    }

    // At Normal monsters dig twice as fast.
    [Fact]
    public void C18_Monsters_DiggersDigThroughSandTowardThePlayer()
    {
        StartGame("Normal", 60);
        // The digger stands 4.5 units right, beyond the sand at 4 units, and is digging after 10
        // frames. After 120 frames in all, the cell at 4 units is empty and the digger has moved
        // at least 0.05 units toward the player.
        EnemyBasicSkills digger = Place<EnemyBasicSkills>(Prefabs.DiggingMelee, 4.5f, 0f);
        Assert.Equal(BlockHandler.BlockType.sand, BlockAt(4f, 0f));
        Run("10");
        Assert.Equal((int)EnemyBasicSkills.EnemyState2.dig, State(digger));
        Run("110");
        Assert.Equal(BlockHandler.BlockType.empty, BlockAt(4f, 0f));
        Assert.True(digger.transform.position.x < player.transform.position.x + 4.45f);
    }

    [Fact]
    public void C18_Monsters_AKillGivesXpAndAKillAndTheBodyFadesAndGoes()
    {
        StartGame("Easy", 60);
        Crits(false);
        EnemyBasicSkills monster = Place<EnemyBasicSkills>(Prefabs.BasicMelee, 0f, -1.2f);
        // The body's waits shortened: fade out after 0.5 s, at 1 alpha a second.
        monster._startFadeOutTime = 0.5f;
        monster._fadeSpeed = 1f;
        Aim(monster.transform.position);
        // Fifty-two frames of firing land enough 5-point shots to kill the 20-point monster. The
        // kill is worth 30 xp and fills the xp bar to 0.3, so a level takes 100 xp here. The body
        // moves to the DeathMonsters layer with both of its colliders off.
        Run("52 Mouse0");

        Assert.Equal(0f, monster._hitPoints);
        Assert.Equal(1, player.TotalKills);
        Assert.Equal(30f, player.xp);
        Assert.Equal(0.3f, player.experienceImage.fillAmount, 3);
        SpriteRenderer body = monster.transform.Find("Sprite").GetComponent<SpriteRenderer>();
        Assert.Equal("DeathMonsters", body.sortingLayerName);
        Assert.False(monster.GetComponent<BoxCollider>().enabled);
        Assert.False(monster.transform.Find("Sprite").GetComponent<CapsuleCollider>().enabled);

        // With the fade starting at 0.5 s and running at 1 alpha a second, 100 frames (about 1.67
        // s) take alpha from 1 to 0. The kill count must not rise again while the body lies there.
        Run("100");
        Assert.Equal(1, player.TotalKills);
        Assert.True(body.color.r <= 0.5f);
        Assert.True(body.color.a <= 0f);
        Assert.True(monster.transform.Find("Shadow").GetComponent<SpriteRenderer>().color.a <= 0f);
    }

    [Fact]
    public void C19_ShootingMonster_ItsBulletsHurtThePlayer()
    {
        StartGame("Easy", 60);
        // The shooter, 1.2 units left and 0.8 below, has fired within 5 frames. Fifteen frames
        // later its bullet has struck, and the player has lost between 4.7 and 5 points.
        Place<EnemyBasicSkills>(Prefabs.Shooting, -1.2f, -0.8f);
        Run("5");
        Assert.NotNull(GameObject.Find("MonsterBullet(Clone)"));
        Run("15");
        Assert.Null(GameObject.Find("MonsterBullet(Clone)"));
        Assert.InRange(player._health, 95f, 95.3f);
    }

    // A wall that stood still and then moved between the monster and the player blocks its sight.
    [Fact]
    public void C19_ShootingMonster_DoesNotShootThroughAWallMovedIntoItsSight()
    {
        StartGame("Easy", 60);
        // The wall is left standing for 20 frames and then moved up one unit to (-1, -0.5). That
        // is the midpoint of the line from the shooter at (-2, -1) to the player at the origin, so
        // no monster bullet may appear in the next 10 frames.
        Transform wall = Place<Transform>(Prefabs.LevelEdge, -1f, -1.5f);
        Run("20");
        wall.position += new Vector3(0f, 1f, 0f);
        Place<EnemyBasicSkills>(Prefabs.Shooting, -2f, -1f);
        for (int i = 0; i < 10; i++)
        {
            Run("1");
            Assert.Null(GameObject.Find("MonsterBullet(Clone)"));
        }
    }

    [Fact]
    public void C19_JumpingMonsters_LeapAtThePlayerAndStrike()
    {
        StartGame("Easy", 60);
        // At 1.5 units a second, 24 frames (0.4 s) cover 0.6 units. The jumper starts sqrt(5) ≈
        // 2.24 units away and the toad sqrt(4.5) ≈ 2.12, so coming within 1 unit needs a leap. The
        // player ends about 20 points down.
        EnemyBasicSkills jumper = Place<EnemyBasicSkills>(Prefabs.JumpAttack, -2f, -1f);
        EnemyBasicSkills toad = Place<EnemyBasicSkills>(Prefabs.JumpingToad, 1.5f, -1.5f);
        // Walking at 1.5 units a second neither would come within 1 unit in 0.4 s.
        Run("24");
        Assert.True(Vector3.Distance(jumper.transform.position, player.transform.position) < 1f);
        Assert.True(Vector3.Distance(toad.transform.position, player.transform.position) < 1f);
        Assert.InRange(player._health, 80f, 80.5f);
    }

    [Fact]
    public void C19_ExplosionMonster_OnDeathBlowsUpBlocksMonstersAndThePlayer()
    {
        StartGame("Easy", 60);
        Crits(true);
        // After 20 frames with D held, the boomer is placed 0.9 units right with a nest 1 below
        // it. The aimed shots kill the boomer within 25 frames, yet the player is untouched and
        // the sand at 1.5 is intact, so its blast comes later. Thirty frames on there is a crater,
        // the cell is cleared, and 20 points are gone from the nest (40 to 20) and from the
        // player.
        Run("20 D");
        EnemyBasicSkills boomer = Place<EnemyBasicSkills>(Prefabs.Explosive, 0.9f, 0f);
        EnemyBasicSkills nest = Place<EnemyBasicSkills>(Prefabs.WormSpawner, 0.9f, -1f);
        Aim(boomer.transform.position);
        Run("25 Mouse0");
        Assert.True(boomer._hitPoints <= 0f);
        Assert.Equal(100f, player._health, 0);
        Assert.Equal(BlockHandler.BlockType.sand, BlockAt(1.5f, 0f));

        Run("30");
        Assert.NotNull(GameObject.Find("Crater(Clone)"));
        Assert.Equal(BlockHandler.BlockType.empty, BlockAt(1.5f, 0f));
        Assert.Equal(20f, nest._hitPoints);
        Assert.InRange(player._health, 80f, 80.5f);
    }

    [Fact]
    public void C19_WormSpawner_SpawnsWavesOfWormsThatComeForThePlayer()
    {
        StartGame("Easy", 60);
        Place<EnemyBasicSkills>(Prefabs.WormSpawner, -1.2f, -0.8f);
        // After 130 frames, about 2.2 s, there is a first wave of 3 or 4 worms. After 140 more
        // frames there are at least 2 more, and the worms have hurt the player.
        Run("130");
        int firstWave = Count("WormMonster(Clone)");
        Assert.InRange(firstWave, 3, 4);
        Run("140");
        Assert.True(Count("WormMonster(Clone)") >= firstWave + 2);
        Assert.True(player._health < 100f);
    }

    [Fact]
    public void C20_Spawning_MonstersOfTheWorldAtLevelBuildAndLaterNearThePlayer()
    {
        StartGame("Hard", 60);
        LevelCreator creator = LevelCreator.instance;
        // The start cell becomes world units as elsewhere: half the cell index in x, minus half in
        // y. The level's monsters are the sixth child of the level container, each a clone of one
        // of the first six world enemy prefabs and more than 7.5 units from the start.
        Vector3 start = new Vector3(creator._player1StartPosX / 2f, -creator._player1StartPosY / 2f, 0f);
        Transform monsters = GameObject.Find("LevelContainer(Clone)").transform.GetChild(5);
        Assert.NotEqual(0, monsters.childCount);
        List<string> world = new List<string>();
        for (int i = 0; i < 6; i++)
            world.Add(Prefabs.WorldEnemies[i].name + "(Clone)");
        foreach (Transform monster in monsters)
        {
            Assert.Contains(monster.name, world);
            Assert.True(Vector3.Distance(monster.position, start) > 7.5f);
        }

        // At Hard the spawner's first wait is 20 - 2 * 7 = 6 s.
        Assert.Same(GameObject.Find("EnemySpawner").GetComponent<EnemySpawnerTimer>(), GameManager.enemySpawnerTimer);
        // The 6 s wait is 360 frames. With the 60 frames given to StartGame, 290 more reach 350
        // and only the two diggers built with the level exist. Fifteen more frames pass the mark,
        // and a new digger appears as the only enemy with no parent, 1.5 to 4.5 units from the
        // player.
        Run("290");
        Assert.Equal(2, Count("DiggingMeleeMonster(Clone)"));
        Run("15");
        GameObject spawned = null;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            if (go.transform.parent == null)
                spawned = go;
        }
        Assert.Equal("DiggingMeleeMonster(Clone)", spawned.name);
        Assert.InRange(Vector3.Distance(spawned.transform.position, player.transform.position), 1.5f, 4.5f);
    }

    [Fact]
    public void C21_Pathfinding_MapsFromTheLevelAndPathsAroundRockOpenedAsBlocksDie()
    {
        StartGame("Easy", 60);
        Pathfinder2D finder = Pathfinder2D.Instance;
        LevelCreator creator = LevelCreator.instance;
        for (int x = 0; x < 128; x++)
        {
            for (int y = 0; y < 128; y++)
            {
                // For each of the 128 x 128 cells, the pathfinder's map is walkable exactly where
                // the level holds empty, and a pit is never walkable on the player's map.
                Assert.Equal(creator.levelData[x, y] == BlockHandler.BlockType.empty, finder.map[x, y].walkable);
                if (creator.levelData[x, y] == BlockHandler.BlockType.pit)
                    Assert.False(finder.playerWalkable[x, y].walkable);
            }
        }

        // The empty pocket beyond the sand ring on the right can't be reached until a tunnel is shot.
        Vector3 from = player.transform.position;
        // Five units right is ten cells: past the sand ring, in a pocket that no path reaches at
        // first. A second of firing at 4 units right digs a tunnel. The cell 5 to the right of the
        // player's (2.5 units) then reads walkable, because the map follows the blocks as they go.
        Vector3 to = from + new Vector3(5f, 0f, 0f);
        List<Vector3> path = new List<Vector3>();
        finder.FindPath(from, to, ref path, 1);
        Assert.Empty(path);
        Aim(from + new Vector3(4f, 0f, 0f));
        Run("60 Mouse0");
        Assert.True(finder.map[Mathf.RoundToInt(from.x * 2) + 5, Mathf.RoundToInt(-from.y * 2)].walkable);
        finder.FindPath(from, to, ref path, 1);
        Assert.NotEmpty(path);
        // The path ends within half a unit of the goal. Each step is shorter than 0.75 units (a
        // diagonal between neighbouring cells is about 0.71) and lies on a walkable cell.
        Assert.True(Vector3.Distance(path[path.Count - 1], to) < 0.5f);
        Vector3 previous = from;
        foreach (Vector3 step in path)
        {
            Assert.True(Vector3.Distance(step, previous) < 0.75f);
            Assert.True(finder.map[Mathf.RoundToInt(step.x * 2), Mathf.RoundToInt(-step.y * 2)].walkable);
            previous = step;
        }

        // Without diagonal moves a path up and to the right takes straight steps only.
        finder.MoveDiagonal = false;
        // A move of 1.5 right and 1 up is 3 cells across and 2 up. With straight moves only, that
        // takes 5 steps, each sharing x or y with the one before.
        finder.FindPath(from, from + new Vector3(1.5f, 1f, 0f), ref path, 1);
        Assert.Equal(5, path.Count);
        previous = from;
        foreach (Vector3 step in path)
        {
            Assert.True(step.x == previous.x || step.y == previous.y);
            previous = step;
        }
    }
}
