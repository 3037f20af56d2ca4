/*
 * Skill occupying slot three, with empty effect and stop handlers.
 */
using UnityEngine;

public class RollSkill : SkillSlotItem {

	protected override void Awake(){
		base.Awake();
		skillSlot=3;
	}

	public override void SkillEffects(){
		
	}

	public override void Stop(){
		
	}
}
