/*
 * Pistol skill for slot 1. Each use spawns a muzzle flame at a child point of the player and a
 * bullet at the player, both with the player's rotation, then plays a sound.
 */
using UnityEngine;

public class PistolSkill : SkillSlotItem {

	private Transform _flamePosition;
	public Transform _pistolFlame;
	public Transform _bullet;
	public PlayerHandler shooter;
	protected override void Awake() 
	{
		base.Awake();
		skillSlot = 1;
		_flamePosition = _player.transform.FindChild("pistol_plame_position");
	}

	public override void SkillEffects()
	{
		Instantiate(_pistolFlame,_flamePosition.position,_player.transform.rotation);
		GameObject shoot = Instantiate(_bullet.gameObject, _player.transform.position,_player.transform.rotation) as GameObject;
		// The result of CalculateDamage(0.3f) becomes the bullet's damage.
		shoot.GetComponent<BulletHandler>().SetDamage(CalculateDamage(0.3f));
		shoot.GetComponent<BulletHandler>().owner = shooter;

		GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[37],0.5f);
	}

	public override void Stop()
	{

	}
}
