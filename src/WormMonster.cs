/*
 * Worm enemy that heads for the player from the start and plays a death animation when killed.
 */
using UnityEngine;

public class WormMonster : EnemyBasicSkills
{
    public float _moveToPlayerInStartTimer = 4f;

    // Use this for initialization
    void Start()
    {
        StartInBaseClass();
        _navigateToPlayer = true; //always navigate to player
    }

    public override void TakeDamageEffects()
    {

    }

    public override bool SpecialSkillUpdate()
    {
        bool returnValue = true;

        // The countdown runs only while _navigateToPlayer is false and time remains; once it drops
        // below zero, navigation turns back on and the countdown stops for good.
        if (!_navigateToPlayer && _moveToPlayerInStartTimer > 0)
        {
            _moveToPlayerInStartTimer -= Time.deltaTime;
            if (_moveToPlayerInStartTimer < 0)
            {
                _navigateToPlayer = true;
            }
        }

        return returnValue;
    }

    public override void EffectsAfterDeath(PlayerHandler player)
    {
        if (_animator)
        {
            _animator.Play("death");
        }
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
