/*
 * Melee enemy that leaps at the player. SpecialSkillUpdate runs a three-state cycle, idle to
 * jumping to cooldown and back to idle, and the jump speed comes from SetSpecialSkillDifficulty.
 */
using UnityEngine;

public class JumpAttackMonster : EnemyBasicSkills
{
    //how far monster can spot player for jumping
    public float _jumpDistance = 3f;
    /// <summary>
    /// Extra jump speed for each difficulty level above 1.
    /// </summary>
    public float _jumpingDifficultyBonus;

    public float _jumpSpeedMultiplier = 2f; //speed multiplier

    public float _jumpCooldown = 1f;

    float _currentJumpDistance = 0; //distance travelled in the current jump
    Vector3 _jumpDirection; //to what direction jump

    float _jumpSpeed;
    JumpState _jumpState;
    float _cooldownCounter; //cooldown counter before normal movement

    /// <summary>
    /// Distance to the player when the jump began; the jump ends once it has travelled farther than
    /// this.
    /// </summary>
    float _maxJumpDistance;

    // Use this for initialization
    void Start()
    {
        StartInBaseClass();
    }

    public override void EffectsAfterDeath(PlayerHandler player)
    {

    }

    public override bool SpecialSkillUpdate()
    {
        bool returnValue = true;

        // A jump starts only from idle, with the player nearer than _jumpDistance but outside
        // attack distance, and only if a ray that ignores the _layerMask layers first hits
        // something tagged Player.
        if (_jumpState == JumpState.idle && _distanceToPlayer < _jumpDistance && _distanceToPlayer > _attackDistance)
        {
                _jumpDirection = GameManager._playerHandler1.gameObject.transform.position - transform.position;

                RaycastHit hit;
                Physics.Raycast(transform.position, _jumpDirection, out hit, Mathf.Infinity, ~_layerMask);

                Debug.DrawLine(transform.position, transform.position + _jumpDirection, Color.white, 5);

                if (hit.collider != null)
                {
                    if (hit.transform.tag == "Player")
                    {
                        _jumpState = JumpState.jumping;
                        _maxJumpDistance = _distanceToPlayer;
                        LookToPos(transform.position + _jumpDirection, transform.position);
                        _currentJumpDistance = 0;
                        _animator.Play("jump", -1, 0f); //jump animation
                        _enemyState = EnemyState2.idle;
                        // Normalised so that moveValue is the world distance covered each frame.
                        _jumpDirection = _jumpDirection.normalized;
                    }
                }
        }
        

        if (_jumpState == JumpState.jumping)
        {
            float moveValue = Time.deltaTime * _jumpSpeed;
            _currentJumpDistance += moveValue;
            Vector3 newPosition = transform.position + _jumpDirection * moveValue;
            // Leaving the level area ends the jump in cooldown without starting an attack.
            if (IsNewPositionInLevelArea(newPosition.x, newPosition.y))
            {
                transform.position = newPosition;

                // Landing: either the whole starting distance was covered or the player is close
                // enough to attack, so the attack state starts at once with a zeroed timer.
                if (_currentJumpDistance > _maxJumpDistance || _distanceToPlayer < _attackActivationDistance) //if jump too far
                {
                    _jumpState = JumpState.cooldown;
                    _cooldownCounter = _jumpCooldown;
                    SetAttackStateTimer(0f);
                    SetAttackState(EnemyAttackState.running);
                    _animator.Play("melee", -1, 0f); //attack animation
                }
                // False on every frame the jump moved the monster.
                returnValue = false;
            }
            else
            {
                _jumpState = JumpState.cooldown;
                _cooldownCounter = _jumpCooldown;
            }
        }
        else if (_jumpState == JumpState.cooldown)
        {
            _cooldownCounter -= Time.deltaTime;
            // Cooldown ends once the counter goes below zero, just over _jumpCooldown seconds.
            if (_cooldownCounter < 0)
            {
                _jumpState = JumpState.idle;
            }
        }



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
        // _jumpSpeed stays 0 until this runs; e.g. _speed 2, multiplier 2, bonus 0.5 and
        // difficulty 3 give 4 + 1 = 5 units per second.
        _jumpSpeed = _speed * _jumpSpeedMultiplier;
        _jumpSpeed += _jumpingDifficultyBonus * (monsterDifficulty - 1);
    }

    enum JumpState
    {
        idle,
        jumping,
        cooldown
    }
}
