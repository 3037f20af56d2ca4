/*
 * Ranged enemy that overrides the base bomb escape and shooting with its own state machines.
 * EscapeBombs flees from a nearby bomb and, once far enough, waits and rearms the gun; Shoot fires
 * a bullet when the player is in range and in sight, then cycles through a reload and a walk
 * pause. Both return whether normal movement may go on this frame.
 */
using UnityEngine;

public class ShootingMonster : EnemyBasicSkills
{
    ShootingMonster.EnemyShootState _enemyShootState;
    float _timer;

    public float _reloadTime = .5f;
    /// <summary>
    /// Pause after reloading during which the monster may walk but not fire.
    /// </summary>
    float _walkTimeAfterShoot = .6f;

    // Use this for initialization
    void Start()
    {
        StartInBaseClass();
        _timer = _walkTimeAfterShoot;
    }

    public override bool EscapeBombs()
    {
        bool allowMove = true;
        //escape bombs
        if (_bomb)
        {
            float distance = Vector3.Distance(_bomb.position, transform.position);
            // Fleeing starts only from outOfRange, so a monster already waiting doesn't flee
            // again.
            if (distance < _bombRange && enemyEscapeState == EnemyEscapeState.outOfRange)
            {
                enemyEscapeState = EnemyEscapeState.inRange;
            }
            if (enemyEscapeState == EnemyEscapeState.inRange)
            {
                // While in range the monster flees straight away from the bomb at _speed ×
                // _escapeSpeedMultiplier; EnemyMoveAndDig updates the position through ref.
                _enemyState = EnemyState2.escapeBomb; //escape bomb animation

                allowMove = false;

                Vector3 newDirectionPosition = _bomb.position - transform.position;
                Vector2 newDirection2 = new Vector2(-newDirectionPosition.normalized.x, -newDirectionPosition.normalized.y);

                Vector3 oldPos = transform.position;
                EnemyMoveAndDig(newDirection2, ref oldPos, _speed * _escapeSpeedMultiplier);
                transform.position = oldPos;

                LookToPos(transform.position - newDirectionPosition, transform.position);

                // One unit of margin past _bombRange ends fleeing; the shoot state resets to
                // readyToShoot so it can fire again while it waits.
                if (distance > _bombRange + 1)
                {
                    enemyEscapeState = EnemyEscapeState.waitUntilBombExploded;
                    _enemyState = EnemyState2.idle;
                    _enemyShootState = EnemyShootState.readyToShoot;
                }

            }
            // This also runs on the frame fleeing ends, so that frame allows movement.
            if (enemyEscapeState == EnemyEscapeState.waitUntilBombExploded)//wait until bomb has exploded
            {
                _enemyState = EnemyState2.idle;
                allowMove = true;
            }
        }
        return allowMove;
    }

    public override bool Shoot()
    {
        bool allowMove = true;
        if (_enemyShootState == EnemyShootState.readyToShoot && _distanceToPlayer < _shootActivationRange) //shoot only if players are seen and enough time has past from firing
        {
            // Vector2 drops z, so the ray runs in the XY plane toward the player.
            Vector2 direction = GameManager._playerHandler1.gameObject.transform.position - transform.position;
            RaycastHit hit;
            //ignore collisions with other enemies
            Physics.Raycast(transform.position, direction, out hit, Mathf.Infinity, ~_layerMask);

            if (hit.collider != null)
            {
                if (hit.transform.tag == "Player")
                {
                    _enemyState = EnemyState2.shoot;
                    _animator.Play("shoot", -1, 0f); //shoot animation
                    _enemyShootState = EnemyShootState.reloading;
                    LookToPos(_pathFinding._player.position, transform.position);
                    if (_bullet)
                    {
                        // The bullet takes the Sprite child's rotation turned 90 degrees about z,
                        // and is marked as an enemy shot carrying this monster's type name.
                        Transform bullet_ = Instantiate(_bullet, transform.position, transform.FindChild("Sprite").rotation) as Transform;
                        bullet_.Rotate(0, 0, 90);
                        BulletHandler _bulletHandler = bullet_.GetComponent<BulletHandler>();
                        _bulletHandler._shooterEnemy = true;
                        _bulletHandler._enemyTypeName = _enemyTypeName;
                        GameManager.effectsAudioSource.PlayOneShot(shootingSound, .3f);
                    }
                    // Firing switches to reloading, and the reloading block below already counts
                    // down on this same frame.
                    _timer = _reloadTime;
                    allowMove = false;
                }
            }
        }

        // With _reloadTime 0.5 and the fixed 0.6 walk, shots come at most about every 1.1 seconds,
        // with movement blocked for the first 0.5.
        if (_enemyShootState == EnemyShootState.reloading)
        {
            _timer -= Time.deltaTime;
            if (_timer < 0f)
            {
                _timer = _walkTimeAfterShoot;
                _enemyShootState = EnemyShootState.walkAfterShoot;
            }
            allowMove = false;
        }
        else if (_enemyShootState == EnemyShootState.walkAfterShoot)
        {
            _timer -= Time.deltaTime;
            if (_timer < 0f)
            {
                _timer = 0f;
                _enemyShootState = EnemyShootState.readyToShoot;
            }
        }

        if (_bomb) //if bomb is active, shooting stops
        {
            // Any live bomb blocks movement here, even during walkAfterShoot.
            allowMove = false;
        }

        return allowMove;
    }

    public enum EnemyShootState
    {
        readyToShoot,
        reloading,
        walkAfterShoot,
    }

    public override void EffectsAfterDeath(PlayerHandler player)
    {

    }



    public override bool SpecialSkillUpdate()
    {
        bool returnValue = true;
        return returnValue;
    }

    public override void TakeDamageEffects()
    {
        
    }

    public override void ActivateRage()
    {
        
    }

    public override void DeActivateRage()
    {
        
    }

    public override void SetSpecialSkillDifficulty()
    {
        
    }
}
