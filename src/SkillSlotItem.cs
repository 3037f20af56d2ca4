/*
 * Base class for a skill icon in a player's slot: it finds its owning player through the UI
 * hierarchy, registers itself in the GameManager static slot fields, and runs its own cooldown.
 * Subclasses set skillSlot in Awake after base.Awake, before Start reads it, and supply
 * SkillEffects and Stop. UseSkill starts the cooldown and fires the effect. Update counts the
 * cooldown down and drives the icon's cutoff fill. CalculateDamage combines base damage with the
 * player's stats and rolls for a critical hit.
 */
using UnityEngine;
using InventoryAssets;
using System;

namespace InventoryAssets { }

public abstract class SkillSlotItem : MonoBehaviour {
	protected int skillSlot;
	protected float cooldownTimer = 0f;
	public float skillCooldown = 2f;
	protected float cooldownPercentage = 1f;
	protected GameObject _player;
	protected int playerNbr;

	public float baseDamage;
	protected float totalDamage;

	protected virtual void Awake(){
		// Needs the PlayerInfoCanvas exactly four parents up, and Int32.Parse throws if the player
		// number string is not numeric.
		_player = this.transform.parent.parent.parent.parent.GetComponent<PlayerInfoCanvas>().BelongsToPlayer;
		playerNbr = Int32.Parse(_player.GetComponent<PlayerHandler>()._player_number);
	}

	/// <summary>
	/// The first skill to register for each player and slot pair keeps the slot, because a later
	/// one is skipped while the field is non-null; slot or player numbers outside 1 to 4 register
	/// nothing.
	/// </summary>
	void Start () {
		if(skillSlot==1){
			switch(playerNbr){
			case 1:
				if(GameManager.player1SkillSlot1==null)
					GameManager.player1SkillSlot1 = this;
				break;
			case 2:
				if(GameManager.player2SkillSlot1==null)
					GameManager.player2SkillSlot1 = this;
				break;
			case 3:
				if(GameManager.player3SkillSlot1==null)
					GameManager.player3SkillSlot1 = this;
				break;
			case 4:
				if(GameManager.player4SkillSlot1==null)
					GameManager.player4SkillSlot1 = this;
				break;
			default:
				break;
			}
		}
		else if(skillSlot==2){
			switch(playerNbr){
			case 1:
				if(GameManager.player1SkillSlot2==null)
					GameManager.player1SkillSlot2 = this;
				break;
			case 2:
				if(GameManager.player2SkillSlot2==null)
					GameManager.player2SkillSlot2 = this;
				break;
			case 3:
				if(GameManager.player3SkillSlot2==null)
					GameManager.player3SkillSlot2 = this;
				break;
			case 4:
				if(GameManager.player4SkillSlot2==null)
					GameManager.player4SkillSlot2 = this;
				break;
			default:
				break;
			}
		}
		else if(skillSlot==3){
			switch(playerNbr){
			case 1:
				if(GameManager.player1SkillSlot3==null)
					GameManager.player1SkillSlot3 = this;
				break;
			case 2:
				if(GameManager.player2SkillSlot3==null)
					GameManager.player2SkillSlot3 = this;
				break;
			case 3:
				if(GameManager.player3SkillSlot3==null)
					GameManager.player3SkillSlot3 = this;
				break;
			case 4:
				if(GameManager.player4SkillSlot3==null)
					GameManager.player4SkillSlot3 = this;
				break;
			default:
				break;
			}
		}
		else if(skillSlot==4){
			switch(playerNbr){
			case 1:
				if(GameManager.player1SkillSlot4==null)
					GameManager.player1SkillSlot4 = this;
				break;
			case 2:
				if(GameManager.player2SkillSlot4==null)
					GameManager.player2SkillSlot4 = this;
				break;
			case 3:
				if(GameManager.player3SkillSlot4==null)
					GameManager.player3SkillSlot4 = this;
				break;
			case 4:
				if(GameManager.player4SkillSlot4==null)
					GameManager.player4SkillSlot4 = this;
				break;
			default:
				break;
			}
		}
	}

	void Update () {
		if(cooldownTimer>0){
			// Dividing by cooldownPercentage speeds up the countdown when it is below 1: with a
			// cooldown of 2 and a reduction of 0.5, the timer drains in 1 real second.
			cooldownTimer -= Time.deltaTime/cooldownPercentage;
			if(cooldownTimer<0)
				cooldownTimer = 0;
		}

		// The fill rises from 0 right after use to 1 when ready; with a cooldown of 2 and 0.5
		// left, the cutoff is 0.75.
		float mat = 1-cooldownTimer/skillCooldown;
		transform.renderer.material.SetFloat("_Cutoff",mat);
	}

	public bool Ready(){
		if(cooldownTimer<=0){
			return true;
		}
		return false;
	}

	/// <summary>
	/// This method does not check Ready, and slot 4 fires its effect without starting a cooldown or
	/// changing the reduction.
	/// </summary>
	public void UseSkill(float cdReduction = 1){
		if(skillSlot!=4){
			cooldownTimer = skillCooldown;
			cooldownPercentage = cdReduction;
			SkillEffects();
		}
		else{
			SkillEffects();
		}
	}

	public void StopSkill(){
		Stop();
	}

	public abstract void SkillEffects();

	public abstract void Stop();
	
	public class DamageWrapper
	{
		private float damage;
		private bool criticalHit;
		
		public DamageWrapper(float _damage,bool _crit)
		{
			damage = _damage;
			criticalHit = _crit;
		}
		
		public float Damage
		{
			get { return damage; }
		}
		
		public bool CriticalHit {
			get {
				return criticalHit;
			}
		}
	}
	
	public virtual DamageWrapper CalculateDamage(float damageMultp = 1){
		// The damage stat is scaled by the multiplier, but baseDamage is not.
		totalDamage = baseDamage + _player.GetComponent<PlayerHandler>().GetStat(InventoryManager.playerStats.damage)*damageMultp;
		DamageWrapper dmgwrap;
		
		// The integer overload returns 0 to 98, so a critical chance stat of 25 crits on 26 of the
		// 99 possible rolls because the comparison is inclusive.
		float critChance = UnityEngine.Random.Range(0,99);
		if(critChance<=_player.GetComponent<PlayerHandler>().GetStat(InventoryManager.playerStats.criticalChance)){
			totalDamage *= _player.GetComponent<PlayerHandler>().GetStat(InventoryManager.playerStats.criticalDamageMultp);
			dmgwrap= new DamageWrapper(totalDamage,true);
		}
		else {
			 dmgwrap = new DamageWrapper(totalDamage,false);
		}
		return dmgwrap;
	}
}
