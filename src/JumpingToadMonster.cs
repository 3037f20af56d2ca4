/*
 * Enemy that hops toward the player over a fixed jump length, using the same idle, jumping and
 * cooldown cycle as the jump attacker, but with its jump speed set in the inspector and raised by
 * difficulty.
 */
using UnityEngine;

public class JumpingToadMonster : EnemyBasicSkills
{
    //how far monster can spot player for jumping
    public float _jumpDistance = 3f;

    public float _jumpSpeed = 3f; //speed multiplier

    float _currentJumpDistance = 0; //distance travelled in the current jump
    Vector3 _jumpDirection; //to what direction jump

    public float _jumpCooldown = 3f;

    JumpState _jumpState;
    float _cooldownCounter; //cooldown counter before normal movement
    public float _jumpingDifficultyBonus;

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

        // Same trigger: player within _jumpDistance, outside attack distance, and the first ray
        // hit, ignoring the _layerMask layers, is tagged Player.
        if (_jumpState == JumpState.idle && _distanceToPlayer < _jumpDistance && _distanceToPlayer > _attackDistance)
        {
            // The direction keeps its starting length L and is never normalised, so each frame
            // both moves and counts L times moveValue.
            _jumpDirection = GameManager._playerHandler1.gameObject.transform.position - transform.position;

            RaycastHit hit;
            Physics.Raycast(transform.position, _jumpDirection, out hit, Mathf.Infinity, ~_layerMask);

            Debug.DrawLine(transform.position, transform.position + _jumpDirection, Color.white, 5);

            if (hit.collider != null)
            {
                if (hit.transform.tag == "Player")
                {
                    _jumpState = JumpState.jumping;
                    LookToPos(transform.position + _jumpDirection, transform.position);
                    _currentJumpDistance = 0;
                    _animator.Play("jump", -1, 0f); //jump animation
                    _enemyState = EnemyState2.idle;

                }
            }
        }

        if (_jumpState == JumpState.jumping)
        {
            float moveValue = Time.deltaTime * _jumpSpeed;
            // Distance counts real travel; e.g. L 2 and _jumpSpeed 3 move 6 units per second, so a
            // _jumpDistance of 3 ends the jump after about half a second.
            _currentJumpDistance += _jumpDirection.magnitude * moveValue;
            Vector3 newPosition = transform.position + _jumpDirection * moveValue;
            if (IsNewPositionInLevelArea(newPosition.x, newPosition.y))
            {
                transform.position = newPosition;

                // The jump ends after _jumpDistance of travel rather than at the player, or
                // earlier once in attack range, and the attack then starts.
                if (_currentJumpDistance > _jumpDistance || _distanceToPlayer < _attackActivationDistance) //if jump too far
                {
                    _jumpState = JumpState.cooldown;
                    _cooldownCounter = _jumpCooldown;
                    SetAttackStateTimer(0f);
                    SetAttackState(EnemyAttackState.running);
                    _animator.Play("melee", -1, 0f); //attack animation
                }
                // False on frames where the jump moved the monster.
                returnValue = false;
            }
            else
            {
                // Moving out of the level stops the jump without attacking.
                _jumpState = JumpState.cooldown;
                _cooldownCounter = _jumpCooldown;
            }
        }
        else if (_jumpState == JumpState.cooldown)
        {
            _cooldownCounter -= Time.deltaTime;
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
        // Adds to the inspector value; e.g. 3 + 0.5 × (3 − 1) = 4.
        _jumpSpeed += _jumpingDifficultyBonus * (monsterDifficulty - 1);
    }

    enum JumpState
    {
        idle,
        jumping,
        cooldown
    }
}
