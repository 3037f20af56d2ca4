/*
 * Drops a bomb 0.4 units to the player's right and configures its BombHandler with this skill's
 * range, fuse time, computed damage and owner. It then passes the new bomb to every enemy that has
 * EnemyBasicSkills. Awake binds the skill to slot 2 after the base setup.
 */
using UnityEngine;

public class BombSkill : SkillSlotItem {

	public int _range;
	public float _time;
	public Transform _bombPrefab;
	public PlayerHandler owner;
    protected override void Awake()
    {
        base.Awake();
        skillSlot = 2;
    }
    public override void SkillEffects()
    {
			var position = _player.transform.position + _player.transform.right * 0.4f;
		var newBomb = Instantiate (_bombPrefab, position, _player.transform.rotation) as Transform;
			newBomb.GetComponent<BombHandler> ().SetRange (_range);
			newBomb.GetComponent<BombHandler> ().SetTime (_time);
        newBomb.GetComponent<BombHandler>().SetDamage(CalculateDamage());
			newBomb.GetComponent<BombHandler> ().owner = owner;

		GameObject[] enemies;
		enemies = GameObject.FindGameObjectsWithTag ("Enemy");

		foreach(GameObject enemy in enemies)
		{
			if (enemy)
			{
				EnemyBasicSkills enemyBasicSkills = enemy.transform.GetComponent<EnemyBasicSkills>();
				if(enemyBasicSkills){
					enemyBasicSkills.BombActivated(newBomb);
				}
			}
		}
    }
    /// <summary>
    /// A placed bomb needs no cancelling, so Stop is empty.
    /// </summary>
    public override void Stop() { }
}
