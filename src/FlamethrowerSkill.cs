/*
 * Runs a gas-limited flamethrower skill. While gas remains, SkillEffects fires the player's flame
 * particle system, pushes a fresh damage roll into FlamethrowerParticle and drains gas by frame
 * time. Once gas reaches zero it calls Stop. Update refills gas in thirds of _maxGas on a load
 * timer, whether or not the flames are on, and shows progress on _loadImage. UpdateGasUI turns the
 * gas level into one enabled image per full third, plus a material cutoff for the partial third.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlamethrowerSkill : SkillSlotItem {

	public float _maxGas;
	public float _consumptionPerSecond;
	public float _loadSpeed;
	private float _gas;
	public Image[] _gasImages = new Image[3];

	public Image _loadImage;
	private float _loadTimer;

	private float flamethrowerTimer = 0;
	private float flamethrowerAudioInterval = 0.67f;
	private bool flameThrowerParticleBugFix = false;

	private PlayerHandler playerHandler;

	protected override void Awake() {
		base.Awake();
		skillSlot = 4;
		flamethrowerTimer = 0;
		playerHandler = _player.GetComponent<PlayerHandler>();
		_gas = _maxGas;
	}

	private void Update() {
		flamethrowerTimer -= Time.deltaTime;
		if(_gas >= _maxGas) {
			_gas = _maxGas;
			UpdateGasUI();
		}
		else {
			// _loadSpeed works as chunks per second: at 0.5 the timer passes 1 after about two
			// seconds, returning a third of the tank.
			_loadTimer += Time.deltaTime * _loadSpeed;
			if(_loadTimer > 1) {
				_loadImage.fillAmount = 0;
				_gas += _maxGas / 3;
				_loadTimer = 0;
			}
			_loadImage.fillAmount = _loadTimer;
			UpdateGasUI();
		}		
	}

	#region Override methods

	public override void SkillEffects() {	
		// See if there is enough gas to emit flames, and apply effects if so
		if(_gas > 0){
			playerHandler.flamethrower.GetComponent<FlamethrowerParticle>().SetDamage(CalculateDamage(1f));
			playerHandler.flamethrowerActive = true;

			if(!flameThrowerParticleBugFix) {
				// The tiny Simulate step runs once per burst; Stop clears the flag so the next
				// burst repeats it before Play.
				playerHandler.flamethrower.Simulate(0.0001f, true, false);
				flameThrowerParticleBugFix = true;
			}
		
			playerHandler.flamethrower.Play(true);
			DecreaseGas();

			// Play flamethrower sound
			if(flamethrowerTimer <= 0) {
				// The flame sound restarts at most once per flamethrowerAudioInterval while
				// firing, rather than on every frame.
				GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[4], 1f);
				flamethrowerTimer = flamethrowerAudioInterval;
			}
		}
		else{
			Stop();
		}
	}
	public override void Stop() {
		UpdateGasUI();
		playerHandler.flamethrower.Stop(true);
		flameThrowerParticleBugFix = false;
		playerHandler.flamethrowerActive = false;

	}
	#endregion

	public void DecreaseGas() {
		// Drain depends on frame time, so this expects one call per frame while firing; _gas is
		// clamped at 0 so the chunk maths never goes negative.
		_gas -= Time.deltaTime * _consumptionPerSecond;
		if(_gas < 0) {
			_gas = 0;
		}
		UpdateGasUI();
	}

	private void UpdateGasUI() {
		
		int currentGasChunksToShow = Mathf.FloorToInt(_gas / (_maxGas / 3));
		for(int i = 0; i < 3; i++) {
			if (i < currentGasChunksToShow)
				_gasImages[i].enabled = true;
			else
				_gasImages[i].enabled = false;
		}

		float chunkValue = _maxGas / 3;

		// Check how full the current gas bar should be, 0 = empty, 1 = full
		float gasPercent = (_gas - Mathf.FloorToInt(_gas / chunkValue) * chunkValue) / chunkValue;
		if(gasPercent == 0 && currentGasChunksToShow > 0)
			gasPercent = 1;			
		
		this.gameObject.renderer.material.SetFloat("_Cutoff", gasPercent);
		
	}

	public void ResetGas() {
		_gas = _maxGas;
		UpdateGasUI();
	}

}
