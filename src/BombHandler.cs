/*
 * Counts down a fuse, default 1 second unless SetTime overrides it, then explodes once. It removes
 * blocks in a circle of _range and damages every Enemy-tagged object hit by a sphere cast. It then
 * spawns explosion and crater effects and a sound, and destroys itself. BombSkill supplies the
 * range, time, damage and owner before the first Update.
 */
using UnityEngine;

public class BombHandler : MonoBehaviour {

	private int _range;
	private float _timer = 1f;
    private float _damage;
    private bool _crit;
	public GameObject explosionPrefab;
	public PlayerHandler owner;
	void Start(){

	}
	void Update(){
		_timer -= Time.deltaTime;
		if (_timer < 0) {
			LevelCreator.DestroyBlocksFromCircleRange(this.transform.position,_range,true);

			RaycastHit[] hitInfo;
			// The sphere starts 30 units back on z and sweeps along +z. Its radius is _range / 2
			// in integer division, so a range of 5 gives 2.
			hitInfo = Physics.SphereCastAll(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 30), _range / 2, new Vector3(0,0,1));

			foreach (RaycastHit hit in hitInfo)
			{
				if (hit.transform.tag == "Enemy"){
					EnemyBasicSkills enemyBasicSkills = hit.transform.GetComponent<EnemyBasicSkills>();
					if(enemyBasicSkills){
						enemyBasicSkills.TakeDamage(_damage,_crit,owner);
					}
				}
			}
		
			// Both effects are placed at z -1, whatever the bomb's own z is.
			Vector3 expPos = new Vector3 (this.transform.position.x, this.transform.position.y, -1f);
			Instantiate (explosionPrefab, expPos, explosionPrefab.transform.rotation);
			Instantiate (_craterPrefab, expPos, _craterPrefab.rotation);
			GameManager.effectsAudioSource.PlayOneShot (GameManager.effectSounds [3], 1f);
			Destroy (this.gameObject);
		}
	}
	public void SetRange(int range){
		_range = range;
	}
	public int GetRange(){
		return _range;
	}
	public void SetTime(float time){
		_timer = time;
	}
    public void SetDamage(SkillSlotItem.DamageWrapper wrapper)
    {
        _damage = wrapper.Damage;
        _crit = wrapper.CriticalHit;
    }
    public Transform _craterPrefab;
}
