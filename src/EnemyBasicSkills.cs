/*
 * Shared base for enemies that dig through the block grid. At spawn, StartInBaseClass rolls a
 * difficulty tier, scales stats and builds the outline used for block lookups. After that, Update
 * runs a chain of behaviours in priority order: special skill, melee, bomb escape, shooting,
 * chasing along a path, random walking. The first behaviour that returns false owns the frame.
 * Movement helpers sample an outline of points around the enemy against LevelCreator blocks,
 * damage diggable blocks, and move each axis separately inside the level bounds. TakeDamage either
 * starts a timed rage or, at zero hit points, switches to the death state and darkens and later
 * fades the body.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Subclasses must call StartInBaseClass before the first Update. StartInBaseClass needs a "Shadow"
/// child with a SpriteRenderer and a "Canvas" child whose first grandchild holds an Image. Update
/// and Attack use _animator without a null check, so the "Sprite" child must carry an Animator.
/// </summary>
public abstract class EnemyBasicSkills : MonoBehaviour {
    // enemy and level features
    protected int monsterDifficulty = 1;
    /// <summary>
    /// A roll below difficultyLimit1 gives tier 1, a roll below difficultyLimit2 gives tier 2, and
    /// anything else gives tier 3. If difficultyLimit1 is not below difficultyLimit2, tier 2 can
    /// never be rolled.
    /// </summary>
    public int difficultyLimit1 = 35;
    public int difficultyLimit2 = 70;

    // Enemy settings
    public float _hitPoints = 40f;
    public string _enemyTypeName;
    /// <summary>
    /// Holds the base value before StartInBaseClass and the fully scaled maximum afterwards. It is
    /// the denominator for the health bar fill.
    /// </summary>
    public float maxHitPoints;
    public int hpDifficultyBonus;
    public float damage;
    public int damageDifficultyBonus;
    public float _diggingPower = 1f;
    public int diggingDifficultyBonus;
    public float experienceReward;
    public int experienceDifficultyBonus;
    /// <summary>
    /// These four fields drive Attack. Coming within _attackActivationDistance starts a wind-up of
    /// _attackTime seconds. The hit lands only if the player is still within _attackDistance when
    /// the wind-up ends, and then _attackCooldown seconds pass before another wind-up can start.
    /// </summary>
    public float _attackDistance;
    public float _attackActivationDistance;
    public float _attackTime;
    public float _attackCooldown;
    /// <summary>
    /// Multiplies _diggingPower on every non-lethal hit, not only the first one, so it compounds
    /// while hits keep coming.
    /// </summary>
    public float _digMultiplierWhileEnraged;
    /// <summary>
    /// Half the side length of the square outline that UpdateVectorTable samples around the enemy.
    /// </summary>
    public float _enemySize;
    private const float diagonalSpeedMultiplier = 0.70710677f;
    /// <summary>
    /// NavigateToPlayer switches chasing on below _activationRange and off above
    /// _deActivationRange. Between the two ranges the previous choice is kept.
    /// </summary>
    public float _activationRange = 10f;
    public float _deActivationRange = 15f;
    public float _shootActivationRange = 15f;
    public float _speed = 2f;
    /// <summary>
    /// Scales _speed during random walking; EscapeBombs uses _escapeSpeedMultiplier the same way
    /// while fleeing.
    /// </summary>
    public float _idleWalkMultiplier = 0.8f;
    public float _escapeSpeedMultiplier = 1f;

    // Old enemy states
    private bool _active;
    /// <summary>
    /// Toggles read by CheckAndRunStates in the declared order. _dig also gates block damage in
    /// CanEnemyMove, but EnemyMoveAndDig digs regardless of it.
    /// </summary>
    public bool _specialSkill;
    public bool _attack;
    public bool _escapeBombs;
    public bool _shoot;
    public bool _navigateToPlayer;
    public bool _dig;
    public bool _idle;
    private float dmgProgress;
    private float hpProgress;
    private float digProgress;

    // New enemy state system
    public enum EnemyState2 { death, idle, specialSkill, attack, dig, shoot, escapeBomb, walkUsingPath, randomWalk };

    /// <summary>
    /// Behaviours write this each frame and Update sends its ordinal to the Animator "state"
    /// parameter, so reordering EnemyState2 changes the numbers the animator receives. The death
    /// value also makes Update and BombActivated return early.
    /// </summary>
    protected EnemyState2 _enemyState = EnemyState2.idle;

    // Escaping state
    public enum EnemyEscapeState { outOfRange, inRange, waitUntilBombExploded }


    // Attack cooldown timer
    private float _attackStateTimer = 0f;

    // attack state
    public enum EnemyAttackState { not_started, running, cooldown }

    /// <summary>
    /// The cycle goes not_started, running (wind-up), cooldown, then back to not_started.
    /// _attackStateTimer drives it by counting up from a negative value to zero.
    /// </summary>
    private EnemyAttackState _enemyAttackState = EnemyAttackState.not_started;

    // Layermask for enemy damage
    public LayerMask _layerMask;

    // Projectiles
    public Transform _bullet;

    // Dig particle effects
    public Transform digParticlesPrefab;
    /// <summary>
    /// Update counts this down. Dig particles spawn only while it is below zero, and
    /// EnemyMoveAndDig resets it at the end of a frame that spawned them.
    /// </summary>
    private float digParticleTimer;
    public float digParticleSpawnInterval = 0.3f;

    // Dead body sounds
    public ParticleSystem monsterBloodParticles;
    /// <summary>
    /// Blood spawns at most once per this many seconds: the spawn clears allowBloodParticles, and
    /// an Invoke of EnableBloodParticles sets it again.
    /// </summary>
    float bloodSpawnInterval = 0.15f;
    bool allowBloodParticles = true;
    public AudioClip[] hitSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] meleeAttackSounds;
    public AudioClip shootingSound;

    // Pop up message
    public Canvas _popUpCanvas;

    // Difficulty
    public Transform _difficultyBackSprite;
    /// <summary>
    /// Halo instance created only for tier 2 or 3. TakeDamage hides it on death.
    /// </summary>
    Transform _diffHaloTR;


    // Move state
    public enum EnemyMoveState { stopped, up, down, left, right };
    public enum EnemyMoveState2 { stopped, walking };
    /// <summary>
    /// Idle walk direction, distance covered so far and the randomly chosen limit, all reset when
    /// IdleBehaviour starts a new walk from the stopped state.
    /// </summary>
    private Vector3 _walkDirection;
    private float _moveDistance;
    private float _maxWalkDistance;


    // Rage mode, activates at changes to true when enemy is hit
    [HideInInspector]
    public bool _rage;
    /// <summary>
    /// Seconds of rage left. It is set to 5 on each non-lethal hit and counted down in Update.
    /// </summary>
    private float _rageTimer;

    // Stuff
    protected float _bombRange;

    /// <summary>
    /// Update refreshes this only while GameManager._playerHandler1 exists; otherwise it keeps its
    /// last value.
    /// </summary>
    protected float _distanceToPlayer;
    protected int _sivulla_pisteit;
    /// <summary>
    /// Outline sample points in world space. UpdateVectorTable rebuilds them before every block
    /// lookup so they follow the current position.
    /// </summary>
    protected Vector3[] _vectorTable;

    protected Animator _animator;
    protected Transform _spriteTR;
    private SpriteRenderer _spriteRenderer;
    /// <summary>
    /// Sprite rotation captured at startup. LookToPos resets to it before each turn so turns do not
    /// accumulate.
    /// </summary>
    protected Quaternion _originalRotation;
    protected SpriteRenderer shadow;
    protected float originalShadowAlpha;

    protected Image _healthImage;

    /// <summary>
    /// Bomb currently being fled, set by BombActivated. Unity's null check turns false once the
    /// bomb object is destroyed, which ends the escape.
    /// </summary>
    protected Transform _bomb;
    protected float _escapeTime;
    public float _startFadeOutTime = 30f;
    public float _fadeSpeed = 0.3f;
    public float _fadeDarkerLimit = 0.5f;
    protected EnemyEscapeState enemyEscapeState;
    protected EnemyMoveState2 _movingState;
    protected float _moveLength;
    public bool _immovable;
    protected Pathfinding2D _pathFinding;
    /// <summary>
    /// Digging power after tier and GameManager scaling, captured before any rage multiplier is
    /// applied.
    /// </summary>
    protected float _originalDiggingPower;

    public abstract void TakeDamageEffects();
    public abstract void EffectsAfterDeath(PlayerHandler player);
    public abstract bool SpecialSkillUpdate();
    public abstract void ActivateRage();
    public abstract void DeActivateRage();
    public abstract void SetSpecialSkillDifficulty();

    /// <summary>
    /// Startup shared by all enemies: it caches child components, rolls and applies the difficulty
    /// tier, applies the global multipliers, fills hit points, enables pathfinding, builds the
    /// outline table and snaps the position. The order matters: SetSpecialSkillDifficulty sees the
    /// tier but unscaled stats, and _originalDiggingPower captures the fully scaled value.
    /// </summary>
    protected void StartInBaseClass() {
        digParticleTimer = digParticleSpawnInterval;
        _spriteTR = transform.FindChild("Sprite");
        shadow = transform.FindChild("Shadow").GetComponent<SpriteRenderer>();
        originalShadowAlpha = shadow.color.a;
        if (_spriteTR) {
            _originalRotation = _spriteTR.rotation; // Pixelization
            _animator = _spriteTR.GetComponent<Animator>();
            _spriteRenderer = _spriteTR.GetComponent<SpriteRenderer>();
        }

        // figure out enemy difficulty
        float random = Random.Range(0, 30 * (GameManager.timesTeleported % 4 + 1) + GameManager.gameDifficulty * 10);
        if (random < difficultyLimit1) {
            monsterDifficulty = 1;
        }
        else if (random < difficultyLimit2) {
            monsterDifficulty = 2;
        }
        else {
            monsterDifficulty = 3;
        }
        // Bonuses are added here, before the multiplicative scaling below, so the bonuses are
        // scaled as well.
        if (monsterDifficulty == 2) { // hard
            maxHitPoints += hpDifficultyBonus;
            damage += damageDifficultyBonus;
            _diggingPower += diggingDifficultyBonus;
            experienceReward += experienceDifficultyBonus;
            if (_difficultyBackSprite) {
                // The halo is placed at the shadow and parented beside it, so it moves with the
                // enemy; blue marks tier 2.
                Transform backSprite = (Transform)Instantiate(_difficultyBackSprite, shadow.transform.position, _difficultyBackSprite.rotation);
                backSprite.parent = shadow.transform.parent;
                backSprite.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 1f, 1);
                _diffHaloTR = backSprite;
            }
        }
        else if (monsterDifficulty == 3) { // harder
            maxHitPoints += hpDifficultyBonus * 2;
            damage += damageDifficultyBonus * 2;
            _diggingPower += diggingDifficultyBonus * 2;
            experienceReward += experienceDifficultyBonus * 2;
            if (_difficultyBackSprite) {
                Transform backSprite = (Transform)Instantiate(_difficultyBackSprite, shadow.transform.position, _difficultyBackSprite.rotation);
                backSprite.parent = shadow.transform.parent;
                // Red marks tier 3.
                backSprite.GetComponent<SpriteRenderer>().color = new Color(1f, 0.3f, 0.3f, 1);
                _diffHaloTR = backSprite;
            }
        }
        SetSpecialSkillDifficulty();

        // apply monster modifiers
        maxHitPoints *= GameManager.monsterHpMult * (1f + GameManager.gameDifficulty * 0.5f);
        damage *= GameManager.monsterDmgMult * (1 + GameManager.gameDifficulty);
        _diggingPower *= GameManager.monsterDigMult * (1 + GameManager.gameDifficulty);
        experienceReward *= GameManager.monsterExpMult * (1f + GameManager.gameDifficulty * 0.5f);

        // Path to the health bar fill image: Canvas, then child 0, then its child 0.
        _healthImage = transform.FindChild("Canvas").GetChild(0).GetChild(0).GetComponent<Image>();
        // Runs after all scaling, so every enemy starts at full health.
        _hitPoints = maxHitPoints;
        _originalDiggingPower = _diggingPower;

        _pathFinding = GetComponent<Pathfinding2D>();
        if (_pathFinding) {
            _pathFinding.SetEnabled(true);
            // Pathfinding gets a copy of the speed at startup only; later changes to _speed do not
            // reach it.
            _pathFinding._speed = _speed;
        }

        _sivulla_pisteit = 5;
        // With _sivulla_pisteit at 5 the outline has 5 points per side with shared corners: 5 * 4
        // - 4 = 16. The table must exist before any movement helper runs, because they all index
        // it.
        _vectorTable = new Vector3[_sivulla_pisteit * 4 - 4];
        UpdateVectorTable();

        // snap to pixels
        Vector3 pos = transform.position;
        // Snaps to the nearest half unit; for example x = 3.3 becomes RoundToInt(6.6) / 2 = 3.5.
        pos.x = Mathf.RoundToInt(pos.x * 2) / 2.0f;
        pos.y = Mathf.RoundToInt(pos.y * 2) / 2.0f;
        transform.position = pos;
    }

    /// <summary>
    /// Runs the enabled behaviours in priority order. A behaviour returns false when it has taken
    /// control this frame, which stops all later ones. IdleBehaviour runs only when every enabled
    /// behaviour before it returned true.
    /// </summary>
    private void CheckAndRunStates() {
        if (_specialSkill) {
            if (!SpecialSkillUpdate()) {
                return;
            }
        }
        if (_attack) {
            if (!Attack()) {
                return;
            }
        }
        if (_escapeBombs) {
            if (!EscapeBombs()) {
                return;
            }
        }
        if (_shoot) {
            if (!Shoot()) {
                return;
            }
        }
        if (_navigateToPlayer) {
            if (!NavigateToPlayer()) {
                return;
            }
        }
        if (_idle) {
            IdleBehaviour();
        }
    }

    /// <summary>
    /// The default does nothing and returns true, so the chain continues; shooting enemies override
    /// it.
    /// </summary>
    public virtual bool Shoot() {
        bool state = true;
        return state;
    }

    private bool Attack() {
        bool state = true;
        // Returns false whenever an attack is starting, winding up or cooling down. That blocks
        // bomb escape, shooting and chasing for the whole cycle.
        if (_enemyAttackState == EnemyAttackState.not_started) {
            if (_distanceToPlayer < _attackActivationDistance) {
                // Negative start value: the timer reaches zero after _attackTime seconds. For
                // example, with _attackTime 0.5 and _attackCooldown 1, the hit check happens about
                // 0.5 s after the start and a new attack can begin about 1.5 s after it.
                _attackStateTimer = -_attackTime;
                state = false;
                _enemyState = EnemyState2.attack;
                _enemyAttackState = EnemyAttackState.running;
                // Restarts the melee clip from frame 0. The sound is rate-limited by a timer
                // shared with all enemies through GameManager, and the index drawn is 0 or 1.
                _animator.Play("melee", -1, 0f);
                if (GameManager.monsterAttackAudioTimer < 0) {
                    GameManager.monsterAttackAudioTimer = GameManager.monsterAttackAudioInterval;
                    GameManager.effectsAudioSource.PlayOneShot(meleeAttackSounds[Random.Range(0, 2)], 0.5f);
                }
            }
        }
        else if (_enemyAttackState == EnemyAttackState.running) {
            state = false;
            _attackStateTimer += Time.deltaTime;
            // End of the wind-up: distance is checked again here, so a player who stepped beyond
            // _attackDistance takes no damage, but the cooldown still starts.
            if (_attackStateTimer > 0) {
                _attackStateTimer = -_attackCooldown;
                _enemyAttackState = EnemyAttackState.cooldown;
                if (_distanceToPlayer < _attackDistance) {
                    GameManager._playerHandler1.HitPlayer(damage, _enemyTypeName);
                }
            }
        }
        else if (_enemyAttackState == EnemyAttackState.cooldown) {
            state = false;
            _attackStateTimer += Time.deltaTime;
            // Once the cooldown elapses the state returns to not_started, so the next frame can
            // start a new attack if the player is in range.
            if (_attackStateTimer > 0) {
                _enemyAttackState = EnemyAttackState.not_started;
            }
        }
        // The enemy faces the player during every frame it owns, including the cooldown.
        if (!state) {
            LookToPos(GameManager._playerHandler1.gameObject.transform.position, transform.position);
        }
        return state;
    }

    /// <summary>
    /// Bomb escape moves from outOfRange to inRange once the bomb is within _bombRange. The enemy
    /// then flees until it is more than one unit beyond the range, and then holds still in
    /// waitUntilBombExploded. Every state except outOfRange returns false, blocking lower
    /// behaviours until the bomb object is gone.
    /// </summary>
    public virtual bool EscapeBombs() {
        bool state = true;
        if (_bomb) {
            float distanceToBomb = Vector3.Distance(_bomb.position, transform.position);
            // distanceToBomb is measured before this frame's move, so the exit check below uses
            // the pre-move distance.
            if (distanceToBomb < _bombRange && enemyEscapeState == EnemyEscapeState.outOfRange) {
                enemyEscapeState = EnemyEscapeState.inRange;
            }
            if (enemyEscapeState == EnemyEscapeState.inRange) {
                _enemyState = EnemyState2.escapeBomb;
                state = false;
                Vector3 dirToBomb = _bomb.position - transform.position;
                // The flee direction is the unit vector from bomb to enemy, with z dropped so
                // movement stays in the plane.
                Vector3 dirAwayFromBomb = new Vector3(-dirToBomb.normalized.x, -dirToBomb.normalized.y);
                Vector3 tempPos = transform.position;
                EnemyMoveAndDig(dirAwayFromBomb, ref tempPos, _speed * _escapeSpeedMultiplier);
                transform.position = tempPos;
                LookToPos(transform.position - dirToBomb, transform.position);
                // The one-unit margin past _bombRange keeps the enemy from switching back and
                // forth at the range edge.
                if (distanceToBomb > _bombRange + 1) {
                    enemyEscapeState = EnemyEscapeState.waitUntilBombExploded;
                    _enemyState = EnemyState2.idle;
                }
            }
            if (enemyEscapeState == EnemyEscapeState.waitUntilBombExploded) {
                _enemyState = EnemyState2.idle;
                state = false;
            }
        }
        return state;
    }

    private bool NavigateToPlayer() {
        bool state = true;
        // follow player when within range
        if (_distanceToPlayer > _deActivationRange) {
            _active = false;
        }
        if (_distanceToPlayer < _activationRange) {
            if (!_active) {
                _pathFinding.SetEnabled(true);
            }
            _active = true;
        }
        // While raging the enemy keeps chasing even when out of range, so pathfinding stays on.
        if (!_active && !_rage) {
            _pathFinding.SetEnabled(false);
            return state;
        }

        // With an empty path this returns true and lets IdleBehaviour run, so the enemy wanders
        // until a path exists.
        if (_pathFinding.path.Count != 0) {
            _enemyState = EnemyState2.walkUsingPath;
            Vector2 dir = _pathFinding.GetMoveDirection();
            Vector3 tempPos = transform.position;
            EnemyMoveAndDig(dir, ref tempPos, _speed);
            Debug.DrawLine(tempPos, transform.position, Color.green);
            transform.position = tempPos;
            state = false;
        }
        return state;
    }

    /// <summary>
    /// Each step waits one frame, subtracts deltaTime * _fadeSpeed from red, green and blue, then
    /// restarts itself while red stays above _fadeDarkerLimit. From white with the defaults (0.3
    /// per second down to 0.5), this takes about 1.7 s.
    /// </summary>
    private IEnumerator FadeDarker() {
        yield return new WaitForSeconds(0);
        if (_spriteRenderer.color.r > _fadeDarkerLimit) {
            Color tempColor = _spriteRenderer.color;
            tempColor.r -= Time.deltaTime * _fadeSpeed;
            tempColor.g -= Time.deltaTime * _fadeSpeed;
            tempColor.b -= Time.deltaTime * _fadeSpeed;
            _spriteRenderer.color = tempColor;
            StartCoroutine(FadeDarker());
        }
    }

    /// <summary>
    /// Called by Invoke _startFadeOutTime seconds after death. The animator is disabled before the
    /// alpha fade begins.
    /// </summary>
    private void StartFadeOutAnimation() {
        _animator.enabled = false;
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Lowers alpha by deltaTime * _fadeSpeed each frame until it reaches zero; from full alpha at
    /// 0.3 per second this takes about 3.3 s.
    /// </summary>
    private IEnumerator FadeOut() {
        yield return new WaitForSeconds(0);
        if (_spriteRenderer.color.a > 0) {
            Color tempColor = _spriteRenderer.color;
            tempColor.a -= Time.deltaTime * _fadeSpeed;
            _spriteRenderer.color = tempColor;
            StartCoroutine(FadeOut());
        }
        // Runs on every step, including the last, so the shadow keeps the same fraction of its
        // original alpha as the sprite has.
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, _spriteRenderer.color.a * originalShadowAlpha);
    }

    private void Update() {
        // Nothing runs while the game is paused or after death, including the rage countdown.
        if (Time.timeScale == 0) { return; }
        if (_hitPoints <= 0 || _enemyState == EnemyState2.death) { return; } // Enemy dead
        #region Stuff
        // calculate distance to player
        digParticleTimer -= Time.deltaTime;

        // The distance is refreshed before the behaviour chain, so every behaviour this frame sees
        // the same value.
        if (GameManager._playerHandler1 != null) { _distanceToPlayer = Vector3.Distance(transform.position, GameManager._playerHandler1.gameObject.transform.position); }

        #endregion

        CheckAndRunStates();

        #region Rage mode
        // Rage ends 5 s after the most recent non-lethal hit, because each hit resets _rageTimer;
        // DeActivateRage lets the subclass undo its rage effects.
        if (_rage) {
            _rageTimer -= Time.deltaTime;
            if (_rageTimer < 0) {
                _rage = false;
                DeActivateRage();
            }
        }
        #endregion

        // Sent after the behaviours and rage handling, so the animator gets the final state chosen
        // this frame.
        _animator.SetInteger("state", (int)_enemyState);
    }

    /// <summary>
    /// Rotates the sprite about z to face endPos, ignoring the z difference. Equal positions return
    /// early because the direction would be zero.
    /// </summary>
    public void LookToPos(Vector3 endPos, Vector3 startPos) {
        if (startPos == endPos) {
            return;
        }
        Vector3 target = new Vector3(endPos.x, endPos.y, startPos.z);
        Vector3 direction = target - startPos;
        _spriteTR.rotation = _originalRotation;
        // Vector3.Angle gives 0 to 180 degrees from +x. Targets above use angle + 270 and others
        // use 270 - angle: right gives 270, down gives 180, left gives 90, and up gives 360, the
        // same as the original rotation. So the unrotated sprite counts as facing up.
        float angle = Vector3.Angle(direction, Vector3.right);
        if (target.y > startPos.y) {
            _spriteTR.Rotate(Vector3.forward, angle + 270f);
        }
        else {
            _spriteTR.Rotate(Vector3.forward, 270f - angle);
        }
    }

    private void EnableBloodParticles() {
        allowBloodParticles = true;
    }

    /// <summary>
    /// The crit overload adds the pop-up and aimed blood, then the other overload applies the damage
    /// once. Blood spawned here suppresses the second spawn through
    /// allowBloodParticles.
    /// </summary>
    public void TakeDamage(float damage, bool crit, PlayerHandler player) {
        if (crit) {
            // The pop-up is spawned 7 units toward the camera along -z.
            Canvas canvas = Instantiate(_popUpCanvas, transform.position + Vector3.back * 7, Quaternion.identity) as Canvas;
            canvas.GetComponent<PopUpMessage>().SetMessage("CRIT", Color.red);
            GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[20], 0.7f);
        }
        // This blood is aimed away from the attacker. Clearing the flag here makes the overload
        // below skip its unaimed spawn for the same hit.
        if (allowBloodParticles) {
            Quaternion rotation = new Quaternion();
            rotation.SetLookRotation(transform.position - player.transform.position);
            Instantiate(monsterBloodParticles, new Vector3(transform.position.x, transform.position.y, 3), rotation);
            allowBloodParticles = false;
            Invoke("EnableBloodParticles", bloodSpawnInterval);
        }
        TakeDamage(damage, player);
    }

    /// <summary>
    /// Applies damage and then branches. At zero or below it runs the death sequence: it stops
    /// pathfinding, disables the box collider, health canvas and sprite capsule collider, moves the
    /// sprite to the "DeathMonsters" layer, runs subclass death effects, awards XP and starts the
    /// darken and fade. Otherwise it plays hit feedback and (re)starts rage.
    /// </summary>
    public void TakeDamage(float damage, PlayerHandler player) {
        _hitPoints -= damage;
        if (allowBloodParticles) {
            Instantiate(monsterBloodParticles, new Vector3(transform.position.x, transform.position.y, 3), Quaternion.identity);
            allowBloodParticles = false;
            Invoke("EnableBloodParticles", bloodSpawnInterval);
        }
        if (_healthImage) {
            // fillAmount is the current fraction of the scaled maximum; for example, 30 of 120 hit
            // points gives 0.25.
            _healthImage.fillAmount = _hitPoints / maxHitPoints;
        }
        GameManager.PlayerAttackedEnemy();
        // Hit points at or below zero also make Update return early from the next frame on.
        if (_hitPoints <= 0) {
            // Enemy dead
            if (_pathFinding) {
                _pathFinding.SetEnabled(false);
            }
            _enemyState = EnemyState2.death;
            if (_animator) {
                _animator.SetInteger("state", (int)_enemyState);
            }
            // disable colliders
            transform.GetComponent<BoxCollider>().enabled = false;
            // Hides the health bar on death.
            transform.FindChild("Canvas").GetComponent<Canvas>().enabled = false;
            if (_spriteTR && _spriteRenderer) {
                _spriteRenderer.sortingLayerName = "DeathMonsters";
                // GameManager supplies the sorting order for the corpse within the "DeathMonsters"
                // layer.
                _spriteRenderer.sortingOrder = GameManager.GetDeathMonsterLayerId();
                CapsuleCollider coll = _spriteTR.GetComponent<CapsuleCollider>();
                if (coll) {
                    coll.enabled = false;
                }
            }
            EffectsAfterDeath(player);
            // Fade out animation before destroy
            Invoke("StartFadeOutAnimation", _startFadeOutTime);
            // Darkening starts immediately, while the alpha fade waits _startFadeOutTime seconds.
            StartCoroutine(FadeDarker());
            player.GainXp(experienceReward, 1); // has to be here!
            player.GetComponent<InventoryManager>().OnKill();
            if (_diffHaloTR) {
                _diffHaloTR.GetComponent<SpriteRenderer>().enabled = false;
            }
            if (deathSounds.Length > 0) {
                GameManager.effectsAudioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)], 0.5f);
            }
        }
        else {
            if (hitSounds.Length > 0) {
                // Hit sounds use a rate-limit timer shared with all enemies through GameManager,
                // so a swarm being hit plays at most one per interval.
                if (GameManager.monsterHitAudioTimer < 0)
                {
                    GameManager.monsterHitAudioTimer = GameManager.monsterHitAudioInterval;
                    GameManager.effectsAudioSource.PlayOneShot(hitSounds[Random.Range(0, hitSounds.Length)], 0.5f);
                }
            }
            TakeDamageEffects();

            if (_pathFinding) {
                _pathFinding.SetEnabled(true);
            }

            // A path to the attacker is requested only when rage first starts; later hits during
            // rage only refresh the timer.
            if (!_rage) {
                _rage = true;
                if (_pathFinding) {
                    _pathFinding.FindPath(transform.position, player.transform.position);
                }
            }

            _rageTimer = 5f;

            ActivateRage();

            // Applied on every non-lethal hit: three hits with a multiplier of 2 give eight times
            // the digging power.
            _diggingPower *= _digMultiplierWhileEnraged;
        }
    }

    /// <summary>
    /// Flamethrower particles deal their damage scaled by the frame time for each collision
    /// callback. The crit flag passes through, so a critical flame shows a pop-up on every
    /// collision.
    /// </summary>
    private void OnParticleCollision(GameObject other) {
        if (other.name == "FlamethrowerFlame") {
            TakeDamage(other.GetComponent<FlamethrowerParticle>().damage * Time.deltaTime, other.GetComponent<FlamethrowerParticle>().crit, other.GetComponent<FlamethrowerParticle>().owner);
        }
    }


    /// <summary>
    /// Fills the table clockwise around a square of half-size s = _enemySize, with step = 2s /
    /// (points per side - 1). With 5 points per side the step is s/2: indices 0 to 3 run along the
    /// top from (-s, s), 4 to 7 down the right from (s, s), 8 to 11 along the bottom from (s, -s),
    /// and 12 to 15 up the left from (-s, -s). Corners sit at indices 0, 4, 8 and 12.
    /// </summary>
    protected void UpdateVectorTable() {
        int vectorCount = 0;
        float tempX = -_enemySize;
        float tempY = _enemySize;
        float step = (_enemySize * 2) / (float)(_sivulla_pisteit - 1);
        _vectorTable[vectorCount].x = transform.position.x + tempX;
        _vectorTable[vectorCount].y = transform.position.y + tempY;
        vectorCount++;
        tempX += step;

        for (int i = 0; i < _sivulla_pisteit - 2; i++) {
            _vectorTable[vectorCount].x = transform.position.x + tempX;
            _vectorTable[vectorCount].y = transform.position.y + tempY;
            tempX += step;
            vectorCount++;
        }

        for (int i = 0; i < _sivulla_pisteit - 1; i++) {
            _vectorTable[vectorCount].x = transform.position.x + tempX;
            _vectorTable[vectorCount].y = transform.position.y + tempY;
            tempY -= step;
            vectorCount++;
        }

        for (int i = 0; i < _sivulla_pisteit - 1; i++) {
            _vectorTable[vectorCount].x = transform.position.x + tempX;
            _vectorTable[vectorCount].y = transform.position.y + tempY;
            tempX -= step;
            vectorCount++;
        }

        for (int i = 0; i < _sivulla_pisteit - 1; i++) {
            _vectorTable[vectorCount].x = transform.position.x + tempX;
            _vectorTable[vectorCount].y = transform.position.y + tempY;
            tempY += step;
            vectorCount++;
        }
    }

    /// <summary>
    /// Tests the outline shifted by the move offset. It damages diggable blocks when _dig is set
    /// and shooting is false. It returns true only if no sampled point lands on a non-empty block
    /// (indestructible ones included) and the new centre lies inside the level area. A nonzero
    /// corner (1 to 4) restricts the check to the top-left, top-right, bottom-right or bottom-left
    /// outline point.
    /// </summary>
    protected bool CanEnemyMove(float x_move, float y_move, bool shooting, int corner = 0) {
        // Raycasts from corners
        int rayCount = ((_sivulla_pisteit * 4) - 4); // outline
        LevelCreator.Block[] hit = new LevelCreator.Block[rayCount];
        UpdateVectorTable();
        for (int i = 0; i < rayCount; i++) {
            hit[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x + x_move, _vectorTable[i].y + y_move);
        }
        // Reset energySetInThisFrame
        for (int i = 0; i < rayCount; i++) {
            // All flags are cleared first, so the digging loop below damages each block only once
            // this frame, even when several outline points fall in the same block.
            if (hit[i] != null) hit[i].energySetInThisFrame = false;
        }
        int diggingBlocks = 0;
        for (int i = 0; i < rayCount; i++) {
            if (corner == 1 && i != 0) { continue; }
            if (corner == 2 && i != 4) { continue; }
            if (corner == 3 && i != 8) { continue; }
            if (corner == 4 && i != 12) { continue; }
            // Digs only blocks that are neither empty nor indestructible, at deltaTime *
            // _diggingPower energy per frame.
            if (hit[i] != null && hit[i].blockType != BlockHandler.BlockType.indestructible && hit[i].blockType != BlockHandler.BlockType.empty
                && hit[i].energySetInThisFrame == false && !shooting && _dig == true) {
                hit[i].tr.GetComponent<BlockHandler>().DecreaseBlockEnergy(Time.deltaTime * _diggingPower);
                hit[i].energySetInThisFrame = true;
                if (_dig) {
                    _enemyState = EnemyState2.dig;
                }
            }
            // Counts every non-empty hit, indestructible blocks included. Points outside the grid
            // (null) do not block here.
            if (hit[i] != null && hit[i].blockType != BlockHandler.BlockType.empty) {
                diggingBlocks++;
            }
        }
        if (IsNewPositionInLevelArea(transform.position.x + x_move, transform.position.y + y_move) && diggingBlocks == 0) {
            return true; // can move
        }

        return false;
    }

    /// <summary>
    /// Valid centres have y from -(level y size / 2 - 1) up to -0.5 and x from 0.5 up to level x
    /// size / 2 - 1. For example, with an x size of 40, x must lie between 0.5 and 19.
    /// </summary>
    public bool IsNewPositionInLevelArea(float x_pos, float y_pos) {
        bool true_is_good = true;
        bool yOutOfBounds = false;
        bool xOutOfBounds = false;
        if (y_pos > -0.5f || y_pos < -(LevelCreator._level_y_size / 2 - 1)) {
            yOutOfBounds = true;
        }
        if (x_pos < 0.5f || x_pos > LevelCreator._level_x_size / 2 - 1) {
            xOutOfBounds = true;
        }
        if (yOutOfBounds || xOutOfBounds) {
            true_is_good = false;
        }
        return true_is_good;
    }

    /// <summary>
    /// The four Is*Possible checks sample two cells: one block away, and `blocks` blocks away along
    /// the axis. Both must be inside the grid and empty. With the default of 1 the same cell is
    /// checked twice, and for larger values the cells in between are not sampled.
    /// </summary>
    protected bool IsLeftPossible(float blocks = 1) {
        bool outofBounds1 = false;
        bool outofBounds2 = false;
        LevelCreator.Block b1 = LevelCreator.GetBlockInThisPosition(transform.position.x - LevelCreator.GetBlockSize(), transform.position.y, ref outofBounds1);
        LevelCreator.Block b2 = LevelCreator.GetBlockInThisPosition(transform.position.x - (LevelCreator.GetBlockSize() * blocks), transform.position.y, ref outofBounds2);
        if (!outofBounds1 && !outofBounds2 && b1.blockType == BlockHandler.BlockType.empty && b2.blockType == BlockHandler.BlockType.empty) { return true; }
        return false;
    }

    protected bool IsRightPossible(float blocks = 1) {
        bool outofBounds1 = false;
        bool outofBounds2 = false;
        LevelCreator.Block b1 = LevelCreator.GetBlockInThisPosition(transform.position.x + LevelCreator.GetBlockSize(), transform.position.y, ref outofBounds1);
        LevelCreator.Block b2 = LevelCreator.GetBlockInThisPosition(transform.position.x + (LevelCreator.GetBlockSize() * blocks), transform.position.y, ref outofBounds2);
        if (!outofBounds1 && !outofBounds2 && b1.blockType == BlockHandler.BlockType.empty && b2.blockType == BlockHandler.BlockType.empty) { return true; }
        return false;
    }

    protected bool IsUpPossible(float blocks = 1) {
        bool outofBounds1 = false;
        bool outofBounds2 = false;
        LevelCreator.Block b1 = LevelCreator.GetBlockInThisPosition(transform.position.x, transform.position.y + LevelCreator.GetBlockSize(), ref outofBounds1);
        LevelCreator.Block b2 = LevelCreator.GetBlockInThisPosition(transform.position.x, transform.position.y + (LevelCreator.GetBlockSize() * blocks), ref outofBounds2);
        if (!outofBounds1 && !outofBounds2 && b1.blockType == BlockHandler.BlockType.empty && b2.blockType == BlockHandler.BlockType.empty) { return true; }
        return false;
    }

    protected bool IsDownPossible(float blocks = 1) {
        bool outofBounds1 = false;
        bool outofBounds2 = false;
        LevelCreator.Block b1 = LevelCreator.GetBlockInThisPosition(transform.position.x, transform.position.y - LevelCreator.GetBlockSize(), ref outofBounds1);
        LevelCreator.Block b2 = LevelCreator.GetBlockInThisPosition(transform.position.x, transform.position.y - (LevelCreator.GetBlockSize() * blocks), ref outofBounds2);
        if (!outofBounds1 && !outofBounds2 && b1.blockType == BlockHandler.BlockType.empty && b2.blockType == BlockHandler.BlockType.empty) { return true; }
        return false;
    }

    /// <summary>
    /// Records the bomb and resets escape to outOfRange. It switches to fleeing at once only if
    /// escaping is enabled, the enemy is inside the range and it is not mid-attack. Otherwise
    /// EscapeBombs can still enter the range state on a later frame.
    /// </summary>
    public void BombActivated(Transform bomb) {
        if (_hitPoints <= 0 || _enemyState == EnemyState2.death) { return; } // Enemy dead
        _bomb = bomb;
        // The escape radius is half the bomb's range plus 0.5; for example, a range of 5 gives
        // 3.0.
        _bombRange = bomb.GetComponent<BombHandler>().GetRange() / 2 + 0.5f;
        enemyEscapeState = EnemyEscapeState.outOfRange;

        if (_escapeBombs) {
            float dis = Vector3.Distance(transform.position, bomb.position);
            if (dis < _bombRange && _enemyState != EnemyState2.attack) {
                _enemyState = EnemyState2.escapeBomb;
                enemyEscapeState = EnemyEscapeState.inRange;
            }
        }
    }

    /// <summary>
    /// Stricter, non-digging check: every outline point must hit an existing empty block inside 0
    /// to level size / 2 on x and -(level size / 2) to 0 on y. Any other point fails at once.
    /// </summary>
    private bool CanEnemyReallyMove(float x_move, float y_move) {
        int rayCount = ((_sivulla_pisteit * 4) - 4); // outline
        LevelCreator.Block[] hit = new LevelCreator.Block[rayCount];
        UpdateVectorTable();
        for (int i = 0; i < rayCount; i++) {
            hit[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x + x_move, _vectorTable[i].y + y_move);
            if (hit[i] != null && hit[i].blockType != BlockHandler.BlockType.empty) {
                return false;
            }
            if (hit[i] == null) {
                return false;
            }
            if (_vectorTable[i].x + x_move < 0 || _vectorTable[i].x + x_move > LevelCreator._level_x_size / 2) {
                return false;
            }
            if (_vectorTable[i].y + y_move > 0 || _vectorTable[i].y + y_move < -LevelCreator._level_y_size / 2) {
                return false;
            }
        }
        return true;
    }

    ////////////////////
    #region Idle stuff
    protected void IdleBehaviour() {
        // Random wandering. From stopped it picks a direction and a travel limit of 2 to 5 units.
        // While walking it moves opposite the picked offset at _speed * _idleWalkMultiplier, and
        // it stops when blocked, at a level edge, or past the limit.
        _enemyState = EnemyState2.randomWalk;
        if (_movingState == EnemyMoveState2.stopped) {
            _movingState = EnemyMoveState2.walking;
            // The offset lies within one unit on each axis; only its direction is used, through
            // normalization.
            Vector3 pos = new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f),
                                                transform.position.z);
            _walkDirection = pos - transform.position;
            _moveDistance = 0;
            _maxWalkDistance = Random.Range(2f, 5f);
        }
        else if (_movingState == EnemyMoveState2.walking) {
            // Go to direction
            float moveX = -_walkDirection.normalized.x * Time.deltaTime * _speed * _idleWalkMultiplier;
            float moveY = -_walkDirection.normalized.y * Time.deltaTime * _speed * _idleWalkMultiplier;
            // Idle movement never digs: it uses the strict check, and any obstacle ends the walk.
            bool move = CanEnemyReallyMove(moveX, moveY);
            if (move) {
                LookToPos(transform.position - _walkDirection, transform.position);
                Vector3 tempPos = transform.position;
                tempPos.x += moveX;
                tempPos.y += moveY;
                // Each axis is clamped on its own, so hitting an edge holds that axis and stops
                // the walk while the other axis still moves this frame.
                if (tempPos.x < 0 || tempPos.x > (LevelCreator._level_x_size / 2) - LevelCreator.GetBlockSize()) {
                    tempPos.x = transform.position.x;
                    _movingState = EnemyMoveState2.stopped;
                }
                else { _moveDistance += Mathf.Abs(moveX); }
                if (tempPos.y > 0 || tempPos.y < -((LevelCreator._level_y_size / 2) - LevelCreator.GetBlockSize())) {
                    tempPos.y = transform.position.y;
                    _movingState = EnemyMoveState2.stopped;
                }
                else { _moveDistance += Mathf.Abs(moveY); }
                transform.position = tempPos;
            }
            else {
                _movingState = EnemyMoveState2.stopped;
            }
            // Distance is the sum of |moveX| and |moveY| per frame, so a diagonal walk covers less
            // straight-line ground; at 45 degrees a limit of 4 ends after about 2.8 units.
            if (_moveDistance > _maxWalkDistance) {
                _movingState = EnemyMoveState2.stopped;
            }
        }
    }

    #endregion

    /// <summary>
    /// Moves straight toward the pathfinding target at one unit per second, regardless of _speed.
    /// When blocked it digs through CanEnemyMove. The path checks at the end override the state
    /// chosen here: an existing path always yields walkUsingPath, and no path while beyond
    /// _activationRange yields randomWalk.
    /// </summary>
    protected void Dig() {
        Vector3 direction = _pathFinding._player.position - transform.position;
        if (CanEnemyMove(direction.normalized.x * Time.deltaTime, direction.normalized.y * Time.deltaTime, false)) {
            Vector3 tempPos = transform.position;
            tempPos.x += direction.normalized.x * Time.deltaTime;
            tempPos.y += direction.normalized.y * Time.deltaTime;
            transform.position = tempPos;
            LookToPos(_pathFinding._player.position, transform.position);
            if (_dig) {
                _enemyState = EnemyState2.walkUsingPath;
            }
        }
        else {
            if (_dig) {
                _enemyState = EnemyState2.dig;
            }
        }
        if (_pathFinding.path.Count > 0) {
            _enemyState = EnemyState2.walkUsingPath;
        }
        else {
            if (Vector3.Distance(transform.position, _pathFinding._player.position) > _activationRange) {
                _enemyState = EnemyState2.randomWalk;
            }
        }
    }

    /// <summary>
    /// Moves currentPos by direction * deltaTime * speed while damaging the blocks in the way. The
    /// parameter _speed shadows the field, so callers choose the speed (EscapeBombs passes the
    /// escape speed). The caller writes currentPos back to the transform.
    /// </summary>
    public void EnemyMoveAndDig(Vector2 _moveDirection, ref Vector3 currentPos, float _speed) {
        int rayCount = ((_sivulla_pisteit * 4) - 4); // outline
        LevelCreator.Block[] hit = new LevelCreator.Block[rayCount];
        UpdateVectorTable();
        for (int i = 0; i < rayCount; i++) {
            hit[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x + _moveDirection.x * Time.deltaTime * _speed,
                                                        _vectorTable[i].y + _moveDirection.y * Time.deltaTime * _speed);
        }
        // Both per-frame flags are cleared for every sampled block first, so the counting and
        // damage loops below treat each block once even when several outline points share it.
        for (int i = 0; i < rayCount; i++) {
            if (hit[i] != null) {
                hit[i].damageDealtThisFrame = false;
                hit[i].energySetInThisFrame = false;
            }
        }
        int diggingBlocks = 0;
        // Counts distinct blocks that are neither empty nor indestructible; this count splits the
        // dig damage below.
        for (int i = 0; i < rayCount; i++) {
            if (hit[i] != null && hit[i].blockType != BlockHandler.BlockType.indestructible && hit[i].blockType != BlockHandler.BlockType.empty
                && hit[i].energySetInThisFrame == false) {
                hit[i].energySetInThisFrame = true;
                diggingBlocks++;
            }
        }

        if (diggingBlocks > 0) {
            _enemyState = EnemyState2.dig;

            // Every distinct non-empty block touched takes damage once. The particle and sound
            // checks only add effects.
            for (int i = 0; i < rayCount; i++) {
                if (hit[i] != null && hit[i].damageDealtThisFrame == false) {
                    if (hit[i].blockType != BlockHandler.BlockType.empty) {
                        if (digParticleTimer < 0f)
                        {
                            Quaternion rotation = new Quaternion();
                            Vector3 particleDirection = new Vector3(transform.position.x - hit[i].tr.position.x, transform.position.y - hit[i].tr.position.y, 0); // might be redundant, should be calculated already
                            rotation.SetLookRotation(particleDirection);
                            if (GameManager.monsterDigAudioTimer < 0f)
                            {
                                GameManager.monsterDigAudioTimer = GameManager.monsterDigAudioInterval;
                                if (hit[i].blockType == BlockHandler.BlockType.rock)
                                {
                                    // Sound index ranges use Random.Range with an exclusive upper
                                    // bound: 5 to 8 for rock, 30 to 32 otherwise.
                                    GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[Random.Range(5, 9)], 0.2f);
                                }
                                else
                                {
                                    GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[Random.Range(30, 33)], 0.2f);
                                }
                            }
                            if (digParticlesPrefab) { Instantiate(digParticlesPrefab, new Vector3(hit[i].tr.position.x + particleDirection.x * 0.2f, hit[i].tr.position.y + particleDirection.y * 0.2f, 3f), rotation); }
                        }
                        // Per-block energy loss per second is power / blocks * 0.8733 + power /
                        // 15.79. With power 10, one block loses about 9.37 per second; with two
                        // blocks each loses about 5.0, so spreading over more blocks slows each
                        // block but raises the total.
                        hit[i].tr.GetComponent<BlockHandler>().DecreaseBlockEnergy(Time.deltaTime * (_diggingPower / diggingBlocks * 0.8733f + (_diggingPower / 15.79f)));
                    }
                    hit[i].damageDealtThisFrame = true;
                }
            }
            // The timer resets after the loop, so every block hit in the spawning frame gets
            // particles, and the next burst waits digParticleSpawnInterval.
            if (digParticleTimer < 0f)
            {
                digParticleTimer = digParticleSpawnInterval;
            }
        }
        else {
            _enemyState = EnemyState2.walkUsingPath;
        }

        bool canMoveVertical = true;
        bool canMoveHorizontal = true;
        // this doesn't work without digging for some reason...
        if (diggingBlocks != 0) {
            // While digging, vertical and horizontal moves are tested separately against the
            // unshifted outline, so the enemy can slide along one axis while the other is blocked.
            LevelCreator.Block[] movementRay1 = new LevelCreator.Block[rayCount];
            for (int i = 0; i < rayCount; i++) {
                movementRay1[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x, _vectorTable[i].y + _moveDirection.y * Time.deltaTime * _speed);
                if (movementRay1[i] != null && movementRay1[i].blockType != BlockHandler.BlockType.empty) {
                    canMoveVertical = false;
                    break;
                }
            }

            LevelCreator.Block[] movementRay2 = new LevelCreator.Block[rayCount];
            for (int i = 0; i < rayCount; i++) {
                movementRay2[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x + _moveDirection.x * Time.deltaTime * _speed, _vectorTable[i].y);
                if (movementRay2[i] != null && movementRay2[i].blockType != BlockHandler.BlockType.empty) {
                    canMoveHorizontal = false;
                    break;
                }
            }
        }

        // Each axis moves only if the new coordinate stays strictly inside the level bounds: y
        // between -(level y size / 2) + 1 and -0.5, x between 0.5 and level x size / 2 - 1.
        if (canMoveVertical) {
            if (currentPos.y + _moveDirection.y * Time.deltaTime * _speed < -0.5f && currentPos.y + _moveDirection.y * Time.deltaTime * _speed > -(LevelCreator._level_y_size / 2) + 1) {
                currentPos.y += _moveDirection.y * Time.deltaTime * _speed;
            }
        }

        if (canMoveHorizontal) {
            if (currentPos.x + _moveDirection.x * Time.deltaTime * _speed > 0.5f && currentPos.x + _moveDirection.x * Time.deltaTime * _speed < LevelCreator._level_x_size / 2 - 1) {
                currentPos.x += _moveDirection.x * Time.deltaTime * _speed;
            }
        }
    }

    /// <summary>
    /// Pushes the enemy away from an overlapping "EnemyMove" trigger at one unit per second. The
    /// push is skipped when the enemy is immovable or the strict non-digging check fails.
    /// </summary>
    private void OnTriggerStay(Collider other) {
        if (other.transform.tag == "EnemyMove") {
            Vector3 direction = transform.position - other.transform.position;
            float moveX = direction.normalized.x * Time.deltaTime;
            float moveY = direction.normalized.y * Time.deltaTime;
            if (!_immovable && CanEnemyReallyMove(moveX, moveY)) {
                transform.position += direction.normalized * Time.deltaTime;
            }
        }
    }

    private void CheckCollisionsToOtherEnemiesUsingSphereCast() {
        RaycastHit[] hits = Physics.SphereCastAll(new Vector3(transform.position.x, transform.position.y, transform.position.z - 30),
                                                        1, new Vector3(0, 0, 1));
        print(hits.Length);
        foreach (RaycastHit hit in hits) {
            if (hit.transform.tag == "Enemy") {
                Vector3 dir = transform.position - hit.transform.position;
                transform.position += dir.normalized * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Lets subclasses drive the melee cycle directly. A negative value counts up to zero in Attack
    /// before the phase advances.
    /// </summary>
    protected void SetAttackStateTimer(float input) {
        _attackStateTimer = input;
    }

    protected void SetAttackState(EnemyAttackState state) {
        _enemyAttackState = state;
    }
}
