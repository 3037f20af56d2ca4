/*
 * Holds the damage and crit flag that FlamethrowerSkill refreshes on every SkillEffects call.
 */
using UnityEngine;

public class FlamethrowerParticle : MonoBehaviour {

	public PlayerHandler owner;
	
	public bool crit = false;
	public float damage = 8;

	public void SetDamage(SkillSlotItem.DamageWrapper wrapper){
		damage = wrapper.Damage;
		crit = wrapper.CriticalHit;
	}
}
