/*
 * Stationary enemy that releases worm prefabs in waves. The first SpecialSkillUpdate starts a
 * coroutine chain: an opening wave of three or four worms, a second wave of two to four, then an
 * endless loop of one or two worms at random intervals. Death stops every coroutine and plays the
 * death animation, and the hit point checks keep later spawns and idle clips from running after
 * death.
 */
using UnityEngine;
using System.Collections;

public class WormSpawner : EnemyBasicSkills
{
    float _timer;
    public Transform _worm;
    public float _minSpawnTime;
    public float _maxSpawnTime;
    bool _spawningWorm;
    bool _firstSpawn = true;

    // Use this for initialization
    void Start()
    {
        StartInBaseClass();
        GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[38], .5f);
    }

    void StartIdle()
    {
        if (_hitPoints <= 0)
        {
            return;
        }
        _animator.Play("idle");
    }

    IEnumerator SpawnFourWorms()
    {
        //that the worms are out from the ground
        yield return new WaitForSeconds(1.5f);
        _firstSpawn = false;
        // Worms within a wave come 0.1 s apart.
        float waitTime = 0.1f;
        SpawnWorm();
        yield return new WaitForSeconds(waitTime);
        SpawnWorm();
        yield return new WaitForSeconds(waitTime);
        SpawnWorm();
        // Random.Range with ints excludes the upper bound, so this is a 50% chance.
        if (Random.Range(0,2) == 1) //worms are random count
        {
            yield return new WaitForSeconds(waitTime);
            SpawnWorm();
        }
        StartCoroutine(SpawnSecondWave());

    }

    IEnumerator SpawnSecondWave()
    {
        //that the worms are out from the ground
        yield return new WaitForSeconds(1.5f);
        _animator.Play("spawnSmallWorm");
        yield return new WaitForSeconds(.8f);
        float waitTime = 0.1f;
        SpawnWorm();
        yield return new WaitForSeconds(waitTime);
        SpawnWorm();
        if (Random.Range(0, 2) == 1) //worms are random count
        {
            yield return new WaitForSeconds(waitTime);
            SpawnWorm();
        }
        // The two extra worms roll independently, giving 2, 3 or 4 worms in this wave.
        if (Random.Range(0, 2) == 1) //worms are random count
        {
            yield return new WaitForSeconds(waitTime);
            SpawnWorm();
        }
        StartCoroutine(SpawnWormsSlowly());

    }

    IEnumerator SpawnWormsSlowly()
    {
        if (_hitPoints <= 0)
        {
            yield return null;
        }

        StartIdle();
        // Float Random.Range, so the pause is anywhere from _minSpawnTime to _maxSpawnTime.
        yield return new WaitForSeconds(Random.Range(_minSpawnTime, _maxSpawnTime));
        _animator.Play("spawnSmallWorm");
       
        yield return new WaitForSeconds(.8f);
        SpawnWorm();
        if (Random.Range(0, 2) == 1) //worms are random count
        {
            yield return new WaitForSeconds(0.1f);
            SpawnWorm();
        }
        StartIdle();
        // Restarts itself, so slow spawning continues until EffectsAfterDeath stops the
        // coroutines.
        StartCoroutine(SpawnWormsSlowly());
    }

    void SpawnWorm()
    {
        if (_hitPoints <= 0)
        {
            return;
        }

        // Candidate spawn point 0.8 units along the sprite's up axis.
        Vector3 position_ = transform.position + _spriteTR.up * 0.8f;

        if (LevelCreator.GetBlockInThisPosition(position_.x, position_.y).blockType != BlockHandler.BlockType.empty) //if block above worm jump, worm wont get stuck
        {
            position_ = transform.position;
        }

        if (_worm)
        {
            Instantiate(_worm, position_, _worm.rotation);
        }
    }

    /// <summary>
    /// Spawns one worm, returns to idle and clears _spawningWorm, which lets SpecialSkillUpdate
    /// allow movement again.
    /// </summary>
    void SpawnWormAndIdle()
    {
        if (_hitPoints <= 0)
        {
            return;
        }
        SpawnWorm();
        StartIdle();
        _spawningWorm = false;
    }

    public override void TakeDamageEffects()
    {
        
    }

    public override bool SpecialSkillUpdate()
    {
        bool allowMove = false;

        // The flag is cleared before the coroutine starts, so the opening wave begins only once,
        // on the first update.
        if (_firstSpawn)
        {
            _firstSpawn = false; //ugly code but works because this starts in updating system
            StartCoroutine(SpawnFourWorms());
        }

        // Movement is allowed unless a worm is being spawned; either way the spawner turns to face
        // player one.
        if (_spawningWorm)
        {
            allowMove = false;
        }
        else
        {
            allowMove = true;
        }
        if (_firstSpawn)
        {
            allowMove = false;
        }

        LookToPos(GameManager._playerHandler1.transform.position, transform.position);

        return allowMove;
    }

    public override void EffectsAfterDeath(PlayerHandler player)
    {
        StopAllCoroutines();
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
