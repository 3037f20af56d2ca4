/*
 * Digging melee enemy that relies on the shared base behaviour alone: Start only runs the base
 * setup, the rage, damage, death and difficulty hooks do nothing, and SpecialSkillUpdate always
 * returns true.
 */
using UnityEngine;

public class DiggingMeleeMonster : EnemyBasicSkills
{
    // Use this for initialization
    void Start()
    {
        StartInBaseClass();
    }

    public override void TakeDamageEffects()
    {

    }

    public override bool SpecialSkillUpdate()
    {
        bool returnValue = true;
        return returnValue;
    }

    public override void EffectsAfterDeath(PlayerHandler player)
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
