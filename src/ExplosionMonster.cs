/*
 * Enemy that explodes after death. EffectsAfterDeath remembers the killing player and schedules
 * Explode after _explodeAfter seconds; Explode digs out blocks, damages enemies and player one
 * within range, and spawns explosion and crater effects.
 */
using UnityEngine;

public class ExplosionMonster : EnemyBasicSkills {

    public Transform _explosion;
    public float _explodeAfter;
    public int _explosionRange;
    float damageToMonster;
    float damageToPlayer;
    public Transform _craterPrefab;
    PlayerHandler experienceGoesTo;

	// Use this for initialization
	void Start ()
    {
        StartInBaseClass();
        // Both damage values copy the base damage once at start, so later changes to damage are
        // not picked up.
        damageToPlayer = damage;
        damageToMonster = damage;
    }

    public override void TakeDamageEffects()
    {
        if (_animator)
        {
            // Mirrors the current enemy state into the animator's integer state parameter.
            _animator.SetInteger("state", (int)_enemyState);
        }
    }

    public override void EffectsAfterDeath(PlayerHandler player)
    {
        experienceGoesTo = player;
        // Invoke calls Explode by name, so renaming that method would silently stop the explosion.
        Invoke("Explode", _explodeAfter);
    }

    void Explode()
    {
        LevelCreator.DestroyBlocksFromCircleRange(transform.position, _explosionRange, true);

        // Casts from 30 units back along z toward +z with radius half the range, so every collider
        // overlapping that circle in the XY plane is hit; e.g. range 4 gives radius 2.
        Vector3 origin = new Vector3(transform.position.x, transform.position.y, transform.position.z - 30);
        Vector3 direction = new Vector3(0,0,1);
        RaycastHit[] hits= Physics.SphereCastAll(origin, _explosionRange / 2f, direction);

        foreach (RaycastHit rh in hits)
        {
            if (rh.transform.tag =="Enemy")
            {
                EnemyBasicSkills enemy = rh.transform.GetComponent<EnemyBasicSkills>();
                // Enemies already at zero hit points are skipped; the stored killer player is
                // passed along with the damage.
                if (enemy._hitPoints > 0)
                {
                    enemy.TakeDamage(damageToMonster, experienceGoesTo);
                }
            }
            
        }

        // The player check uses a radius 25% larger than the enemy cast; with range 4 the player
        // is hit within 2.5 units.
        if (Vector3.Distance(transform.position , GameManager._playerHandler1.gameObject.transform.position) < ((_explosionRange / 2f) * 1.25f))
        {
            GameManager._playerHandler1.HitPlayer(damageToPlayer, _enemyTypeName);
        }

        Instantiate(_explosion, transform.position, _explosion.rotation); //instantiate explosion

        Transform newObject = Instantiate(_craterPrefab, transform.position, _craterPrefab.rotation) as Transform;
        newObject.localScale = new Vector3(.5f, .5f, .5f);

        GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[3], 1f); //explosion sound
    }

    public override bool SpecialSkillUpdate()
    {
        bool returnValue = true;
        return returnValue;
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
