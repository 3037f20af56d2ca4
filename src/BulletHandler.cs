/*
 * Moves a projectile along its local right axis each frame and clears fog ahead of it. On its
 * first qualifying trigger contact it applies damage and destroys itself. Enemy shots hurt only
 * the player, and player shots hurt only enemies. Rock and sand blocks take damage from either
 * side and also spawn impact particles and a sound. SetDamage sets both damage and crit. The
 * BulletDamage setter changes only the damage.
 */
using UnityEngine;

public class BulletHandler : MonoBehaviour
{

    public float _bulletSpeed;
    public float _bulletDamage;
    private bool _crit;
    public PlayerHandler owner;
    public bool _shooterEnemy;
    public float _bulletDamagePercentage;
    private bool alreadyCollided = false;
    public GameObject bulletCollisionParticles;
    public string _enemyTypeName;
    void Update()
    {
        float distanceFrame = Time.deltaTime * _bulletSpeed;

        transform.Translate(Vector3.right * distanceFrame);
        // Clears fog one frame's distance ahead of the bullet, with radius 3.
        CreateFOWMesh.instance.RemoveFoW(transform.position + transform.right * distanceFrame, 3, false, 0f);
    }

    void OnTriggerEnter(Collider other)
    {
        // Destroy takes effect at the end of the frame, so this flag keeps a second trigger in the
        // same frame from applying damage again.
        if (!alreadyCollided)
        {
            if (other.tag == "Player" && _shooterEnemy)
            {
                alreadyCollided = true;
                other.GetComponent<PlayerHandler>().HitPlayer(_bulletDamage, _enemyTypeName);
                Destroy(gameObject);
            }
            else if (other.tag == "EnemyMove" && !_shooterEnemy)
            {
                alreadyCollided = true;
                // The EnemyMove collider sits on a child, so EnemyBasicSkills is looked up on its
                // parent.
                EnemyBasicSkills enemyBasicSkills = other.transform.parent.transform.GetComponent<EnemyBasicSkills>();
                if (enemyBasicSkills)
                {
                    enemyBasicSkills.TakeDamage(_bulletDamage,_crit,owner);
                }
                Destroy(gameObject);
            }
            else if (other.tag == "Rock")
            {
                alreadyCollided = true;
                Quaternion q = new Quaternion();
                // Particles face back along the bullet's path and are placed at z 3.
                q.SetLookRotation(transform.TransformDirection(-Vector3.right));
                Instantiate(bulletCollisionParticles, new Vector3(transform.position.x, transform.position.y, 3f), q);
                GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[17], 0.25f);
                BlockHandler blockHandler = other.transform.GetComponent<BlockHandler>();
                if (blockHandler)
                {
                    blockHandler.DecreaseBlockEnergy(_bulletDamage);
                }
                Destroy(gameObject);
            }
            else if (other.tag == "Sand")
            {
                alreadyCollided = true;
                Quaternion q = new Quaternion();
                q.SetLookRotation(transform.TransformDirection(-Vector3.right));
                Instantiate(bulletCollisionParticles, new Vector3(transform.position.x, transform.position.y, 3f), q);
                GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[8], 0.3f);
                BlockHandler blockHandler = other.transform.GetComponent<BlockHandler>();
                if (blockHandler)
                {
                    blockHandler.DecreaseBlockEnergy(_bulletDamage);
                }
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Leaves _crit unchanged. Only SetDamage sets it.
    /// </summary>
    public float BulletDamage { set { this._bulletDamage = value; } }

    public void SetDamage(SkillSlotItem.DamageWrapper wrapper)
    {
        _bulletDamage = wrapper.Damage;
        _crit = wrapper.CriticalHit;
    }

}
