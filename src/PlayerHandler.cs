/*
 * Drives one persistent player object: it reads rebindable input each frame, moves the player
 * around a block grid while digging into solid blocks, and drives body and feet animators, health,
 * juice, XP and game-over flow. Update runs in a fixed order: pause key, timers and regeneration,
 * then a game-over early exit, then input, throttled UI refresh, movement and digging, rotation,
 * roll, animations and overlay. ReadInputs sets the direction and flags (_moveDirection, shooting,
 * _rolling), and PlayerMoveAndDig, RollCheck and SetAnimations consume them later in the same
 * frame. PlayerMoveAndDig sets _digging and _digCheckTimer, which ResetDiggingAnimation and
 * SetAnimations read back. Juice drains over time and ends the game at zero; crystals refill it
 * through trigger contacts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHandler : MonoBehaviour
{
	private const float diagonalSpeedMultiplier = 0.70710677f;
	
	
	/// <summary>
	/// Singleton slot claimed by the first instance in Awake; any later instance destroys its own
	/// game object.
	/// </summary>
	public static PlayerHandler instance;
	/// <summary>
	/// Must parse as an integer, because Awake and GetKeys call int.Parse on it; "1" to "4" also
	/// register this handler in the matching GameManager slot.
	/// </summary>
	public string _player_number;
	public float xp;
	public float xpToNextLevel = 100f;
	public bool showLevelUp;
	public int playerLevel = 1;

	public float _health;
	public float _speed;
	public float _rollSpeed;
	public float _rollMaxDistance;
	public float _damage;
	public float _diggingPower = 1f;
	public float _criticalChance;
	public float _criticalDamageMultp;
	public float juiceAtStart;
	/// <summary>
	/// Health regained per second, applied in Update only while alive and below _maxHealth, so
	/// health can pass the cap by at most one frame's gain.
	/// </summary>
	public float _healthRegeneration = 0.83333f;
	public float _playerSize;
	/// <summary>
	/// Seconds between health bar and juice refreshes; JuiceUpdate scales its drain by this value,
	/// so the drain rate per second does not depend on it.
	/// </summary>
	public float _ui_updateInterval;
	public Text juiceText;
	public Text playerLevelText;
	public Text _gameOverText;
	public Canvas _overHeadTextCanvas;			
	public Canvas _popUpCanvas;
	public Transform _globalCenterOfScreenTextItem;
	public Image _healthImage;
	public Image lowHpOverlayImage;
	public Transform _feet;
	public Animator _feetAnim;
	public Animator _bodyAnim;
	public FlamethrowerSkill flamethrowerSkill;
	public ParticleSystem flamethrower;
	public Transform digParticlesPrefab;	
	public Transform playerBloodParticles;
	/// <summary>
	/// Minimum seconds between dig particle and dig sound bursts; all blocks dug in the frame that
	/// the timer expires share one burst.
	/// </summary>
	public float digParticleSpawnInterval = 0.3f;
	public float hitAudioInterval = 0.2f;
	public AudioClip[] hitSounds;
	public AudioClip juicePickupSound;
	public Text _ControlsText;
	public Text _hideControlsButtonText;

	/// <summary>
	/// Number of probe points per side of the collision square; Start sets it to 5, giving 5 * 4 -
	/// 4 = 16 perimeter points, since each corner is shared by two sides.
	/// </summary>
	private int _sivulla_pisteit;
	private bool _gameOver;
	private bool _playerMoved;
	private bool _digging;
	private bool _onTopOfTeleporter;
	private bool _rolling;
	private bool shooting;
	private bool playPistolShootAnim;
	private float _rollDistance;
	private float hitAudioTimer;
	private float digParticleTimer;
	private float juice;
	private float _maxHealth;
	private float _gameOverTimer;
	private float _gameOverTimerMax = 3f;
	private float _digCheckTimer;
	private float _ui_updateTimer;
	/// <summary>
	/// World-space probe points around the player, rebuilt by UpdateVectorTable; it is allocated
	/// with _sivulla_pisteit * 4 slots, but only the first _sivulla_pisteit * 4 - 4 are written and
	/// read.
	/// </summary>
	private Vector3[] _vectorTable;
	private Vector2 _moveDirection;
	private Vector2 _rollDirection;
	private Vector2 _previousMoveDirection;
	/// <summary>
	/// Rotations captured in Awake; RotatePlayerToDirection, SetAnimations and LookToPos reset to
	/// them before applying a fresh angle, so turns never accumulate from frame to frame.
	/// </summary>
	private Quaternion _originalRotation, _originalFeetRotation;
	private LevelEndHandler _levelEndTeleporter;
	private OverHeadTextCanvas _overHeadTextInstance;
	[HideInInspector]
	public bool flamethrowerActive;

	#region stats screen vars
	public Image experienceImage;
	public Transform _crystalImageTR;
	public Animator _consoleAnimator;
	private float totalJuiceCollected;
	private int totalKills;
	private string killedBy;
	/// <summary>
	/// Value that GameManager.timesTeleported must reach on a teleport before the stats scene loads
	/// instead of the current level reloading.
	/// </summary>
	public int _lastLevelInAlpha = 4;
	#endregion

	#region animations
	enum AnimBodyState
	{
		idle,
		digging,
		walk,
		shoot,
		flameThrowerShoot,
		roll
	}
	enum AnimFeetState
	{
		idle,
		digging,
		walk,
		shootAndWalkBackward,
		shootAndStrafeLeft,
		shootAndStrafeRight
	}
	/// <summary>
	/// Values written as integers to each animator's "state" parameter, so the enum order must
	/// match the animator controllers' state numbers.
	/// </summary>
	AnimBodyState _animBodyState;
	AnimFeetState _animFeetState;
	#endregion


	#region menu buttons
	float tempMenuButtonTimer;//disable menu buttons for xx seconds
	bool tempActiveMenuButton = true;
	float tempLastTime, tempDeltaTime, tempMenuButtonDisableTime = 0.3f;
	#endregion

	void Awake()
	{
		// Only the first handler survives; DontDestroyOnLoad keeps it across the level reloads
		// triggered by the teleporter.
		if (instance == null)
		{
			DontDestroyOnLoad(transform.gameObject);
			instance = this;
			_originalRotation = transform.rotation;
			_originalFeetRotation = _feet.rotation;
			// The inspector health value becomes the cap, so the player starts at full health.
			_maxHealth = _health;
			juice = juiceAtStart;
			
			if (_player_number == "1" && GameManager._playerHandler1 == null)
			{
				GameManager._playerHandler1 = this;
			}
			if (_player_number == "2" && GameManager._playerHandler2 == null)
			{
				GameManager._playerHandler2 = this;
			}
			if (_player_number == "3" && GameManager._playerHandler3 == null)
			{
				GameManager._playerHandler3 = this;
			}
			if (_player_number == "4" && GameManager._playerHandler4 == null)
			{
				GameManager._playerHandler4 = this;
			}

			if (_overHeadTextCanvas == null)
			{
				Debug.Log("Player OverHeadTextCanvas not set");
			}
			else
			{
				// Spawns a separate over-head text canvas and points it at this transform, because
				// the player object itself carries no text.
				Canvas temp = Instantiate(_overHeadTextCanvas, transform.position, Quaternion.identity) as Canvas;
				_overHeadTextInstance = temp.GetComponent<OverHeadTextCanvas>();
				_overHeadTextInstance.Player = gameObject.transform;
				_overHeadTextInstance.PlayerNumber = int.Parse(_player_number);
				
			}	
		}
		else
		{
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start()
	{
		// Caches the killer label's starting text; HitPlayer later appends the enemy name to that
		// label.
		_originalKillerText = _gameOverText.transform.GetChild(0).GetComponent<Text>().text;
		//disable menu buttons for 0.3 seconds so that the user doesn't press buttons on number keys on accident
		tempMenuButtonTimer = 0.3f;
		digParticleTimer = digParticleSpawnInterval;
		hitAudioTimer = hitAudioInterval;
		// Seeds the real-time clock that MenuStuff differences each frame.
		tempLastTime = Time.realtimeSinceStartup;

		rigidbody.WakeUp();
		Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z); //snap camera to player's position
		_sivulla_pisteit = 5;
		// Allocates the probe table before UpdateVectorTable and PlayerMoveAndDig index into it;
		// with 5 points per side the table has 20 slots.
		_vectorTable = new Vector3[_sivulla_pisteit * 4];
		UpdateVectorTable();
		// Key bindings depend on _player_number, so they must be resolved before
		// UpdateControlsText prints their names.
		GetKeys();

		//update controls text
		if (GameManager.timesTeleported == 0)
		{
			UpdateControlsText();
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Read before the game-over check, so the pause key still works after death.
		ReadPauseKey();

		digParticleTimer -= Time.deltaTime;
		hitAudioTimer -= Time.deltaTime;
		// The _gameOver test stops regeneration once the player has died.
		if (_health < _maxHealth && !_gameOver)
		{
			_health += Time.deltaTime * _healthRegeneration;
		}
		MenuStuff();

		//if player is dead
		if (GameOverCheck())
		{
			return;
		}

		ReadInputs();

		_ui_updateTimer += Time.deltaTime;
		// UI work is throttled; for example, with an interval of 0.5 the health bar and juice text
		// refresh about twice a second.
		if (_ui_updateTimer > _ui_updateInterval)
		{
			_ui_updateTimer = 0f;
			UpdateHealtbar ();
			JuiceUpdate();
		}

		// Clears _digging before movement, so PlayerMoveAndDig can set it again this frame if the
		// player is still pushing into a block.
		ResetDiggingAnimation();

		Vector3 _currentPos = transform.position;
		// Works on a local copy of the position because PlayerMoveAndDig takes it by ref and
		// clamps it against the level bounds.
		PlayerMoveAndDig(_moveDirection, ref _currentPos, _speed);
		transform.position = _currentPos;

		RotatePlayerToDirection(_moveDirection);
		RollCheck();
		SetAnimations();
		UpdateLowHpOverlay();
	}

	void ResetDiggingAnimation()
	{
		// Digging stays on while the input direction is unchanged and a block was touched within
		// the last 0.2 seconds; _digCheckTimer grows in SetAnimations and is zeroed in
		// PlayerMoveAndDig.
		if (_previousMoveDirection != _moveDirection || _digCheckTimer > 0.2f)
		{
			_digging = false;			
		}
	}

	private string _originalKillerText;
	void GetKeys ()
	{
		// Each axis enum value is (player number - 1) * 4 plus a fixed offset; for player "1" this
		// yields 0, 4, 8, 12, 16, 20, 24 and 40.
		verticalKey = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 0);
		horizontalKey = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 4);
		fire1Key = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 8);
		fire2Key = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 12);
		fire3Key = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 16);
		fire4Key = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 20);
		useKey = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 24);
		pauseKey = (RebindableAxis.AxisName)((int.Parse(_player_number) - 1) * 4 + 40);
	}

	void OnLevelWasLoaded(int level)
	{
		// Scenes 1 and 4 keep the persistent player, with the camera snapped to it and the
		// teleporter flag cleared; any other scene index destroys it.
		if (level == 1 || level == 4)
		{
			Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z); //snap camera to player's position
			_onTopOfTeleporter = false;
		}
		else if (level != 1)
		{
			Destroy(gameObject);
		}
	}

	void MenuStuff()
	{
		// Uses real time rather than Time.deltaTime, so the pause-key cooldown keeps counting
		// while timeScale is 0.
		tempDeltaTime = Time.realtimeSinceStartup - tempLastTime;
		tempLastTime = Time.realtimeSinceStartup;
		// The cooldown ends once the timer drops below zero, which re-enables the pause key in
		// ReadPauseKey.
		if (tempMenuButtonTimer < 0f)
		{
			tempActiveMenuButton = true;
		}
		else
		{
			tempMenuButtonTimer -= tempDeltaTime;
		}
	}

	void InitGameOver()
	{
		// Starts the game-over text animation and stops the flamethrower and animations before
		// _gameOver freezes further input.
		_gameOverText.GetComponent<Animator>().enabled = true;
		GameManager.player1SkillSlot4.Stop();
		_feetAnim.SetInteger("state", (int)AnimFeetState.idle);
		_bodyAnim.SetInteger("state", (int)AnimBodyState.idle);
		flamethrowerSkill.ResetGas();
		
		_gameOver = true;
		// Toggles effect audio after 0.4 seconds; GameOverCheck toggles it again at the 3 second
		// mark, so a source that starts enabled is muted between the two.
		Invoke("ToggleEffectAudio", 0.4f);
	}

	void ToggleEffectAudio()
	{
		GameManager.effectsAudioSource.enabled = !GameManager.effectsAudioSource.enabled;
	}

	bool GameOverCheck()
	{
		if (_gameOver)
		{
			// Accumulates scaled time, so the 3 second delay stretches while the game is paused.
			_gameOverTimer += Time.deltaTime;
			// Runs once, in the frame the timer passes the 3 second delay.
			if (_gameOverTimer >= _gameOverTimerMax && _gameOverTimer - Time.deltaTime < _gameOverTimerMax)
			{
				ToggleEffectAudio();
				GameManager.instance.ShowGameOverScreen();
			}
			// Returning true every frame after death keeps Update from running input and movement.
			return true;
		}

		return false;
	}

	void ResetAlpha(Text inputText)
	{
		// Keeps the text's RGB and sets only alpha to zero, making it fully transparent.
		Color _tempAlpha = inputText.color;
		_tempAlpha.a = 0f;
		inputText.color = _tempAlpha;
	}

	/// <summary>
	/// Called only on the UI interval, so it drains one interval's worth.
	/// </summary>
	void JuiceUpdate()
	{
		// Drains 0.25 juice per second; for example, with a 0.5 interval each call removes 0.125.
		if (juice >= 0f)
		{
			juice -= 0.25f * _ui_updateInterval;
			// The "#.0" format omits the leading zero, so 0.5 shows as ".5" and 12.34 as "12.3".
			juiceText.text = "<color=magenta>" + juice.ToString("#.0") + "</color> JUICE";
			// Reaching zero ends the game; afterwards Update returns early, so this path does not
			// run again.
			if (juice <= 0f)
			{
				InitGameOver();
			}
		}
	}

	void RollCheck()
	{
		if (_rolling)
		{
			// Distance is counted from speed and time alone, so a roll blocked by a wall still
			// ends after the same time.
			_rollDistance += Time.deltaTime * _rollSpeed;
			Vector3 _currentPos = transform.position;
			// The roll step comes on top of the normal walk step made earlier in Update, and it
			// goes through the same collision and bounds checks.
			PlayerMoveAndDig(_rollDirection, ref _currentPos, _rollSpeed);
			transform.position = _currentPos;
			if (_rollDistance > _rollMaxDistance)
			{
				_rolling = false;
			}
		}
	}

	void ReadPauseKey()
	{
		// Triggers on key release; once paused, the key stays disabled for
		// tempMenuButtonDisableTime seconds of real time.
		if (RebindableInput.GetKeyUp(pauseKey))
		{
			if (tempActiveMenuButton)
			{
				GameManager.PauseGame();
				tempActiveMenuButton = false;
				tempMenuButtonTimer = tempMenuButtonDisableTime;
			}
		}
	}

	RebindableAxis.AxisName verticalKey, horizontalKey, aimVerticalKey, aimHorizontalKey, fire1Key, fire2Key, fire3Key, fire4Key, useKey, pauseKey;
	void ReadInputs()
	{
		// While paused, the directions and skill flags keep their last values.
		if (Time.timeScale == 0.0f)
		{
			//time is stopped. game is paused
			return;
		}
		// Kept so ResetDiggingAnimation can tell when the input direction changes.
		_previousMoveDirection = _moveDirection;
		// Raw axis values; RotatePlayerToDirection only recognises exact -1, 0 and 1 components.
		_moveDirection.x = RebindableInput.GetAxisRaw(horizontalKey);
		_moveDirection.y = RebindableInput.GetAxisRaw(verticalKey);
		_playerMoved = false;
		if (_moveDirection.x != 0f || _moveDirection.y != 0f)
		{
			_playerMoved = true;
		}

		//used for:
		//level teleporter
		//console buttons
		if (_onTopOfTeleporter && RebindableInput.GetKeyUp(useKey))
		{
			ChangeOverHeadText(string.Empty);
			GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[16], 0.7f);
			// Example with _lastLevelInAlpha = 4: the fourth teleport makes the count 4, steps it
			// back to 3 for the stats screen, and loads scene 3; earlier teleports reload the
			// current scene.
			GameManager.timesTeleported++;
			if (GameManager.timesTeleported == _lastLevelInAlpha)//alpha
			{
				GameManager.timesTeleported--;//for gameOverScreen
				GameManager.instance.SetGameOverStats();
				Application.LoadLevel(3);
			}
			else
			{
				Application.LoadLevel(Application.loadedLevel);
			}
		}

		#region skill 1 = pistol
		// Pistol fire is blocked while the flamethrower is active or a roll is in progress.
		if (RebindableInput.GetAxisRaw(fire1Key) != 0 && (GameManager.player1SkillSlot1 != null) && !flamethrowerActive && !_rolling)
		{
			LookToMouse(); //in animations section
			shooting = true;
			if (GameManager.player1SkillSlot1.Ready())
			{
				// Set only on frames when the shot actually fires, so SetAnimations restarts the
				// BodyShoot clip once per shot.
				playPistolShootAnim = true;
				GameManager.player1SkillSlot1.UseSkill(1f);
			}
			else
			{
				playPistolShootAnim = false;
			}
		}
		else if (GameManager.player1SkillSlot1.Ready())//stop shooting animation
		{
			shooting = false;
		}
		#endregion

		#region skill 2 = bombs
		if (RebindableInput.GetAxisRaw(fire2Key) != 0 && GameManager.player1SkillSlot2 != null && GameManager.player1SkillSlot2.Ready())
		{
			GameManager.player1SkillSlot2.UseSkill(1f);
		}
		#endregion

		#region skill 3 = roll
		if (RebindableInput.GetAxisRaw(fire3Key) != 0 && GameManager.player1SkillSlot3 != null && GameManager.player1SkillSlot3.Ready())
		{
			GameManager.player1SkillSlot3.UseSkill(1f);
			_rolling = true;
			_rollDistance = 0f;
			// A standing roll goes toward the facing direction (transform.right); a moving roll
			// follows the input direction.
			if (!_playerMoved)
			{
				_rollDirection.x = transform.right.x;
				_rollDirection.y = transform.right.y;
			}
			else
			{
				_rollDirection = _moveDirection;
			}
		}
		#endregion

		#region skill 4 = flamethrower
		// The flamethrower fires while its button is held, no roll is in progress and the pistol
		// slot is ready; in every other frame it is told to stop.
		if (RebindableInput.GetAxisRaw(fire4Key) != 0 && !_rolling && GameManager.player1SkillSlot1.Ready())
		{
			GameManager.player1SkillSlot4.UseSkill(1f);
		}
		else
		{
			GameManager.player1SkillSlot4.Stop();
		}
		#endregion
	}

	void SetAnimations()
	{
		// Grows every frame; ResetDiggingAnimation ends digging once it passes 0.2 seconds without
		// a fresh dig contact.
		_digCheckTimer += Time.deltaTime;

		// Body states are chosen by priority: roll, flamethrower, shoot, idle when not moving,
		// digging, then walk, so digging shows only while moving.
		if (_rolling)
		{
			_animBodyState = AnimBodyState.roll;
		}
		else if (flamethrowerActive)
		{
			_animBodyState = AnimBodyState.flameThrowerShoot;
		}
		else if (shooting && !flamethrowerActive)
		{
			_animBodyState = AnimBodyState.shoot;
			if (playPistolShootAnim)
			{
				_bodyAnim.Play("BodyShoot", -1, 0f);
			}
		}
		else if (!_playerMoved)
		{
			_animBodyState = AnimBodyState.idle;
		}
		else if (_digging)
		{
			_animBodyState = AnimBodyState.digging;
		}
		else if (_playerMoved)
		{
			_animBodyState = AnimBodyState.walk;
		}

		if (_playerMoved)
		{
			_animFeetState = AnimFeetState.walk;
		}
		else
		{
			_animFeetState = AnimFeetState.idle;
		}

		/*
		 * looking towards mouse
		 */
		if (shooting || flamethrowerActive)
		{
			LookToMouse();
		
			//calculate angle for feets
			Debug.DrawRay(transform.position, transform.right);
			// The position terms cancel, so lookDirection is simply (moveX, moveY, position.z).
			Vector3 lookDirection = transform.position + new Vector3(_moveDirection.x, _moveDirection.y, transform.position.z) - transform.position;
			Debug.DrawRay(transform.position, lookDirection);
			// Only the z component is used, and it equals right.x * moveY - right.y * moveX; for
			// example, facing up (right = (0,1,0)) and moving right (1,0) gives -1, which is a
			// right strafe.
			Vector3 crossProduct = Vector3.Cross(transform.right, lookDirection);
			float dotProduct = Vector3.Dot(transform.right, lookDirection);
						
			if (_playerMoved)
			{
				_feet.rotation = _originalFeetRotation;
				Vector3 feetForward = new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z) - transform.position;
				// Vector3.Angle returns 0 to 180 degrees, so a downward move is mapped to 360 -
				// angle to cover the full circle.
				float angle = Vector3.Angle(feetForward, new Vector3(_moveDirection.x, _moveDirection.y, transform.position.z));
				if (_moveDirection.y < 0f) angle = 360f - angle;
				_feet.Rotate(0f, 0f, angle, Space.World);

				// A cross value of magnitude 0.7 or more counts as sideways movement; between
				// those limits, a negative dot product means moving away from the facing
				// direction.
				if (crossProduct.z <= -0.7f || crossProduct.z >= 0.7f)
				{
					if (crossProduct.z <= -0.7f)
					{
						//strafe right
						_feet.Rotate(0f, 0f, 90f, Space.World);
						_animFeetState = AnimFeetState.shootAndStrafeRight;
					}
					if (crossProduct.z >= 0.7f)
					{
						//strafe left
						_feet.Rotate(0f, 0f, -90f, Space.World);
						_animFeetState = AnimFeetState.shootAndStrafeLeft;
					}
				}
				else
				{
					if (dotProduct < 0f)
					{
						_animFeetState = AnimFeetState.shootAndWalkBackward;
						_feet.Rotate(0f, 0f, 180f, Space.World);
					}
				}
			}
		}


		_feetAnim.SetInteger("state", (int)_animFeetState);
		_bodyAnim.SetInteger("state", (int)_animBodyState);

		//draw collision debug rays
		for (int i = 0; i < _sivulla_pisteit * 4 - 4; i++)
		{
			Debug.DrawLine(transform.position, _vectorTable[i]);
		}
	}

	#region rotation

	void RotatePlayerToDirection(Vector2 _moveDirection)
	{
		//saves the player's rotation during rotation and resets it after rotating the player. This way the rotation won't flip sideways from certain angles
		Quaternion savedRotation = transform.rotation;
		// Starting from the stored rotation each frame makes each branch an absolute heading in
		// 45-degree steps, with the original rotation as 0 degrees (right).
		transform.rotation = _originalRotation;
		_feet.rotation = _originalFeetRotation;
		// A standing player keeps the heading from the previous frame; non-integer axis values
		// match no branch and leave the original rotation.
		if (_moveDirection.x == 0 && _moveDirection.y == 0)//not moving
		{
			transform.rotation = savedRotation;
		}
		else if (_moveDirection.x == 0f && _moveDirection.y == 1f)//up 
		{
			transform.Rotate(Vector3.forward, 90);
		}
		else if (_moveDirection.x == -1 && _moveDirection.y == 1)//upper left corner
		{
			transform.Rotate(Vector3.forward, 135);
		}
		else if (_moveDirection.x == -1 && _moveDirection.y == 0)//left
		{
			transform.Rotate(Vector3.forward, 180);
		}
		else if (_moveDirection.x == -1 && _moveDirection.y == -1)//lower left corner
		{
			transform.Rotate(Vector3.forward, 225);
		}
		else if (_moveDirection.x == 0 && _moveDirection.y == -1)//down
		{
			transform.Rotate(Vector3.forward, 270);
		}
		else if (_moveDirection.x == 1 && _moveDirection.y == -1)//bottom right
		{
			transform.Rotate(Vector3.forward, 315);
		}
		else if (_moveDirection.x == 1 && _moveDirection.y == 0)//right
		{
		}
		else if (_moveDirection.x == 1 && _moveDirection.y == 1)//top right
		{
			transform.Rotate(Vector3.forward, 45);
		}
	}
	#endregion

	void PlayerMoveAndDig(Vector2 _moveDirection, ref Vector3 currentPos, float _speed)
	{
		// 16 probe points with the default 5 points per side.
		int numOfBlocks = _sivulla_pisteit * 4 - 4;
		LevelCreator.Block[] blockUp = new LevelCreator.Block[numOfBlocks];
		LevelCreator.Block[] blockSide = new LevelCreator.Block[numOfBlocks];
		LevelCreator.Block[] blockToDig = new LevelCreator.Block[numOfBlocks];

		// Rebuilds the probe points at the current position before any grid lookup.
		UpdateVectorTable();

		for (int i = 0; i < numOfBlocks; i++)
		{
			//crash check
			blockToDig[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x + _moveDirection.x * Time.deltaTime * _speed, _vectorTable[i].y + _moveDirection.y * Time.deltaTime * _speed);
			if (blockToDig[i] != null)
			{
				blockToDig[i].damageDealtThisFrame = false;
				blockToDig[i].energySetInThisFrame = false;
			}
		}

		//diagonal move check
		for (int i = 0; i < numOfBlocks; i++)
		{
			// Axis-only probes: vertical-only and horizontal-only steps, used to block each axis
			// independently so the player can slide along walls.
			blockUp[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x,
				_vectorTable[i].y + _moveDirection.y * Time.deltaTime * _speed);
			blockSide[i] = LevelCreator.GetBlockInThisPosition(_vectorTable[i].x + _moveDirection.x * Time.deltaTime * _speed,
				_vectorTable[i].y);

			if (blockSide[i] != null)
			{
				blockSide[i].damageDealtThisFrame = false;
			}
			if (blockUp[i] != null)
			{
				blockUp[i].damageDealtThisFrame = false;
			}
		}

		int numOfBlocksFound = 0, numOfBlocksFound_pit = 0;
		for (int i = 0; i < numOfBlocks; i++)
		{
			// energySetInThisFrame makes a block count once, even when several probe points fall
			// inside it.
			if (blockToDig[i] != null && blockToDig[i].blockType != BlockHandler.BlockType.indestructible && blockToDig[i].blockType != BlockHandler.BlockType.empty && !blockToDig[i].energySetInThisFrame)
			{
				blockToDig[i].energySetInThisFrame = true;
				//for animations
				if (!shooting && (blockToDig[i].blockType != BlockHandler.BlockType.pit))
				{
					_digging = true;
					_digCheckTimer = 0;
				}				
				if (blockToDig[i].blockType != BlockHandler.BlockType.pit)
				{
					// Solid blocks and pits are counted separately; pits block movement but are
					// never dug.
					numOfBlocksFound++;
				}
				else
				{
					numOfBlocksFound_pit++;
				}
			}
			
		}
		
		if (numOfBlocksFound > 0)
		{
			for (int i = 0; i < numOfBlocks; i++)
			{
				// No digging while shooting, rolling or using the flamethrower;
				// damageDealtThisFrame stops a block from being hit twice in one frame.
				if (blockToDig[i] != null && !blockToDig[i].damageDealtThisFrame && !shooting && !_rolling && !flamethrowerActive)
				{
					if (blockToDig[i].blockType != BlockHandler.BlockType.empty && blockToDig[i].blockType != BlockHandler.BlockType.pit)
					{
						if (digParticleTimer < 0f)
						{
							Quaternion tempRot;
							tempRot = new Quaternion();
							Vector3 lookDir = new Vector3(transform.position.x - blockToDig[i].tr.position.x, transform.position.y - blockToDig[i].tr.position.y, 0f);
							tempRot.SetLookRotation(lookDir);
							Instantiate(digParticlesPrefab, new Vector3(blockToDig[i].tr.position.x + lookDir.x * 0.2f, blockToDig[i].tr.position.y + lookDir.y * 0.2f, 3f), tempRot); //hit particles only if block is dug
							if (blockToDig[i].blockType == BlockHandler.BlockType.rock)
							{
								// Random.Range with integers excludes the upper bound, so rock
								// uses sounds 5 to 8 and other blocks use sounds 30 to 32.
								GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[Random.Range(5, 9)], 0.3f);
							}
							else
							{
								GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[Random.Range(30, 33)], 0.3f);
							}
						}
						// Damage is shared between the n touched blocks; with _diggingPower 1, one
						// block takes about 0.9366 per second and each of two blocks takes about
						// 0.5.
						blockToDig[i].tr.GetComponent<BlockHandler>().DecreaseBlockEnergy(Time.deltaTime * (_diggingPower / numOfBlocksFound * 0.8733f + _diggingPower / 15.79f));
					}
					blockToDig[i].damageDealtThisFrame = true;
				}
			}
			// Reset after the loop, so every block dug in the expiring frame gets particles.
			if (digParticleTimer < 0f)
			{
				digParticleTimer = digParticleSpawnInterval;
			}
		}
		
		bool canMoveUp = true, canMoveSide = true;

		// Axis blocking is only checked when the full-step probe counted a solid block or a pit.
		if (numOfBlocksFound != 0 || numOfBlocksFound_pit != 0)
		{
			for (int i = 0; i < numOfBlocks; i++)
			{
				if (blockUp[i] != null && blockUp[i].blockType != BlockHandler.BlockType.empty)
				{
					canMoveUp = false;

					//diagonal wall
					if (numOfBlocksFound_pit != 0 && numOfBlocksFound == 0)
					{
						for (int j = 0; j < numOfBlocks; j++)
						{
							if (blockSide[j] != null && !blockSide[j].damageDealtThisFrame && !shooting && !_rolling && !flamethrowerActive)
							{
								if (blockSide[j].blockType != BlockHandler.BlockType.empty && blockSide[j].blockType != BlockHandler.BlockType.pit)
								{
									if (digParticleTimer < 0f)
									{
										Quaternion tempRot;
										tempRot = new Quaternion();
										Vector3 lookDir = new Vector3(transform.position.x - blockSide[j].tr.position.x, transform.position.y - blockSide[j].tr.position.y, 0f);
										tempRot.SetLookRotation(lookDir);
										Instantiate(digParticlesPrefab, new Vector3(blockSide[j].tr.position.x + lookDir.x * 0.2f, blockSide[j].tr.position.y + lookDir.y * 0.2f, 3f), tempRot);
										GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[Random.Range(5, 9)], 0.3f);
									}
									blockSide[j].tr.GetComponent<BlockHandler>().DecreaseBlockEnergy(Time.deltaTime * (_diggingPower / 1f * 0.8733f + _diggingPower / 15.79f));
								}
								blockSide[j].damageDealtThisFrame = true;
							}
						}
						if (digParticleTimer < 0f)
						{
							digParticleTimer = digParticleSpawnInterval;
						}
					}
					// One blocking probe is enough to stop the axis, so the search ends here.
					break;
				}
			}

			for (int i = 0; i < numOfBlocks; i++)
			{
				if (blockSide[i] != null && blockSide[i].blockType != BlockHandler.BlockType.empty)
				{
					canMoveSide = false;
					
					//diagonal wall
					if (numOfBlocksFound_pit != 0 && numOfBlocksFound == 0)
					{
						for (int j = 0; j < numOfBlocks; j++)
						{
							if (blockUp[j] != null && !blockUp[j].damageDealtThisFrame && !shooting && !_rolling && !flamethrowerActive)
							{
								if (blockUp[j].blockType != BlockHandler.BlockType.empty && blockUp[j].blockType != BlockHandler.BlockType.pit)
								{
									if (digParticleTimer < 0f)
									{
										Quaternion tempRot;
										tempRot = new Quaternion();
										Vector3 lookDir = new Vector3(transform.position.x - blockUp[j].tr.position.x, transform.position.y - blockUp[j].tr.position.y, 0f);
										tempRot.SetLookRotation(lookDir);
										Instantiate(digParticlesPrefab, new Vector3(blockUp[j].tr.position.x + lookDir.x * 0.2f, blockUp[j].tr.position.y + lookDir.y * 0.2f, 3f), tempRot);
										GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[Random.Range(5, 9)], 0.3f);
									}
									blockUp[j].tr.GetComponent<BlockHandler>().DecreaseBlockEnergy(Time.deltaTime * (_diggingPower / 1f * 0.8733f + _diggingPower / 15.79f));
								}
								blockUp[j].damageDealtThisFrame = true;
							}
						}
						if (digParticleTimer < 0f)
						{
							digParticleTimer = digParticleSpawnInterval;
						}
					}
					break;
				}
			}
		}
		
		// Scaling happens only in free movement and only on the local parameter copy, so the input
		// direction in _moveDirection is untouched; (1,1) times 0.7071 has length 1, matching
		// straight-line speed.
		if (_moveDirection.x != 0 && _moveDirection.y != 0 && numOfBlocksFound == 0 && numOfBlocksFound_pit == 0)
		{
			_moveDirection *= diagonalSpeedMultiplier;
		}
		
		if (canMoveUp)
		{
			// Vertical movement must stay strictly between -(_level_y_size / 2) + 1 and -0.5; a
			// step that would cross either limit is dropped whole rather than clamped.
			if (currentPos.y + _moveDirection.y * Time.deltaTime * _speed < -0.5f && currentPos.y + _moveDirection.y * Time.deltaTime * _speed > -(LevelCreator._level_y_size / 2) + 1)
			{
				currentPos.y += _moveDirection.y * Time.deltaTime * _speed;
			}
		}

		if (canMoveSide)
		{
			// Horizontal movement must stay strictly between 0.5 and _level_x_size / 2 - 1, so the
			// level occupies positive x and negative y.
			if (currentPos.x + _moveDirection.x * Time.deltaTime * _speed > 0.5f && currentPos.x + _moveDirection.x * Time.deltaTime * _speed < (LevelCreator._level_x_size / 2) - 1)
			{
				currentPos.x += _moveDirection.x * Time.deltaTime * _speed;
			}
		}
	}

	void LookToMouse()
	{
		Vector3 mouse_pos = Input.mousePosition;
		mouse_pos.z = 0;//The distance between the camera and object

		// The angle is measured in screen space from the player's screen position to the cursor,
		// so camera offset does not skew aim.
		Vector3 object_pos = Camera.main.WorldToScreenPoint(transform.position);
		mouse_pos.x = mouse_pos.x - object_pos.x;
		mouse_pos.y = mouse_pos.y - object_pos.y;
		
		float angle;
		angle = Mathf.Atan2(mouse_pos.y, mouse_pos.x) * Mathf.Rad2Deg;

		transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		// The feet sprite carries a 270 degree offset relative to the body.
		_feet.rotation = Quaternion.Euler(new Vector3(0, 0, angle + 270f)); ;
	}

	void OnTriggerEnter(Collider other)
	{
		// Pickups are recognised by the instantiated prefab name, so renaming the prefab breaks
		// the match.
		if (other.name == "CrystalPrefab(Clone)")
		{
			juice += other.GetComponent<Crystal>().juice;
			totalJuiceCollected += other.GetComponent<Crystal>().juice;
			GameManager.effectsAudioSource.PlayOneShot(juicePickupSound, 0.5f);
			if (_popUpCanvas == null)//null check for popups because this script is also used for methods
			{
				Debug.Log("Player PopUpCanvas not set");
			}
			else
			{
				Canvas temp = Instantiate(_popUpCanvas, transform.position, Quaternion.identity) as Canvas;
				temp.GetComponent<PopUpMessage>().SetMessage("+" + other.GetComponent<Crystal>().juice + " J", Color.magenta);
			}
			// Disabling the collider prevents a second pickup while the crystal flies toward
			// _crystalImageTR.
			other.GetComponent<BoxCollider>().enabled = false;
			other.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			other.GetComponent<SpriteRenderer>().sortingOrder = 2;
			other.GetComponent<Crystal>()._crystalImageTR = _crystalImageTR;
			other.transform.localScale = new Vector3(2, 2, 2);
			other.GetComponent<Crystal>()._move = true;
		}
		else if (other.name == "LevelEndPrefab(Clone)")
		{
			// Enables the use key in ReadInputs for as long as the player stays inside the
			// trigger.
			_onTopOfTeleporter = true;			
			ChangeOverHeadText("Press use to teleport to the next level");
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.name == "LevelEndPrefab(Clone)")
		{
			_onTopOfTeleporter = false;
			ChangeOverHeadText(string.Empty);
		}
	}
	
	/*
	 * Called from enemies when they die
	 */
	public void GainXp(float killExp, int kills = 1)
	{
		totalKills += kills;
		// Example: xp 90 of 100 plus 30 gives 120, so xp becomes 20, level 1 sets the next
		// threshold to 100 + 1 + 10 = 111, and level becomes 2.
		xp += killExp;
		experienceImage.fillAmount = xp / xpToNextLevel;
		if (xp >= xpToNextLevel) //if reached xp limit, increase level
		{
			xp -= xpToNextLevel;
			// The new threshold is computed from the level before the increment.
			xpToNextLevel = 100f + playerLevel * playerLevel + 10 * playerLevel;
			playerLevel++;
			playerLevelText.text = string.Empty + playerLevel;
			
			if (_popUpCanvas == null)//null check for popups because this script is also used for methods
			{
				Debug.Log("Player PopUpCanvas not set");
			}
			else if (showLevelUp)
			{
				Canvas temp = Instantiate(_popUpCanvas, transform.position + Vector3.back * 7, Quaternion.identity) as Canvas;
				temp.GetComponent<PopUpMessage>().SetMessage("LEVEL UP", Color.cyan);
				GetComponent<InventoryManager>().LevelUp();
				GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[21], 0.7f);
			}
			// The leftover xp is re-added through a recursive call with zero kills, which redraws
			// the bar and chains further level-ups if it still exceeds the threshold.
			float xpOverflow = xp;
			xp = 0;
			GainXp(xpOverflow, 0);
		}
	}

	public void HitPlayer(float damage, string enemyTypeName)
	{
		// Rolls make the player immune to hits, including blood and sound.
		if (!_rolling)//no damage when rolling
		{
			if (_health > 0f)//once health is gone, only sound and blood splatters
			{
				_health -= damage;
				if (_health <= 0f)
				{
					// The _health > 0 guard means game over and the killer label are set once, by
					// the first hit that crosses zero.
					InitGameOver();
					killedBy = enemyTypeName;

					_gameOverText.transform.GetChild(0).GetComponent<Text>().text += "\n" + enemyTypeName;
					_gameOverText.transform.GetChild(0).GetComponent<Animator>().enabled = true;
				}
			}

			Instantiate(playerBloodParticles, new Vector3(transform.position.x, transform.position.y, 3f), Quaternion.identity);
			// Throttles hit sounds to one per hitAudioInterval, while blood particles spawn on
			// every hit.
			if (hitAudioTimer < 0f)
			{
				hitAudioTimer = hitAudioInterval;
				GameManager.effectsAudioSource.PlayOneShot(hitSounds[Random.Range(0, hitSounds.Length)], 0.8f);
			}
			UpdateHealtbar();
			UpdateLowHpOverlay(damage);
		}
		
	}

	void UpdateHealtbar()
	{
		_healthImage.fillAmount = _health / _maxHealth;
	}

	float overlayAlpha;
	void UpdateLowHpOverlay(float damage = 0f)
	{
		float maxAlpha = 0.8f;

		//low hp indicator:
		float limit = 0.5f;//0.5 = 50%
		// Base alpha ramps from 0 at half health to 0.8 at zero health; with max 100 and health 25
		// it is (50 - 25) / 100 / 0.5 * 0.8 = 0.4.
		float alpha = Mathf.Clamp((_maxHealth * limit - _health) / _maxHealth / limit * maxAlpha, 0f, maxAlpha);

		if (damage > 0f)
		{
			// A hit flashes 0.4 above the base alpha; the clamp below caps it at 0.8, and it then
			// fades 0.5 per second down to the base alpha.
			overlayAlpha = alpha + maxAlpha * 0.5f;//0.5f = direct hit light
		}
		else
		{
			overlayAlpha -= 0.5f * Time.deltaTime;
		}

		overlayAlpha = Mathf.Clamp(overlayAlpha, 0f, maxAlpha);

		if (overlayAlpha < alpha)
		{
			overlayAlpha = alpha;
		}

		lowHpOverlayImage.color = new Color(1f, 1f, 1f, overlayAlpha);
	}

	void UpdateVectorTable()
	{
		int i = 0;
		// Points are spaced 2 * _playerSize / (_sivulla_pisteit - 1) apart; with 5 per side and
		// size s, the spacing is s / 2.
		float x_axis = -_playerSize, y_axis = _playerSize, increaseAmount = (_playerSize * 2) / (_sivulla_pisteit - 1);

		// Starts at the top-left corner and walks clockwise: top row, right side, bottom, then
		// left side, writing each corner once for 16 points.
		_vectorTable[i].x = transform.position.x + x_axis;
		_vectorTable[i].y = transform.position.y + y_axis;
		i++;
		x_axis += increaseAmount;
		for (int j = 0; j < _sivulla_pisteit - 2; j++)//ylä
		{
			_vectorTable[i].x = transform.position.x + x_axis;
			_vectorTable[i].y = transform.position.y + y_axis;
			x_axis += increaseAmount;
			i++;
		}

		for (int j = 0; j < _sivulla_pisteit - 1; j++)//oikea
		{
			_vectorTable[i].x = transform.position.x + x_axis;
			_vectorTable[i].y = transform.position.y + y_axis;
			y_axis -= increaseAmount;
			i++;
		}
		for (int j = 0; j < _sivulla_pisteit - 1; j++)//ala
		{
			_vectorTable[i].x = transform.position.x + x_axis;
			_vectorTable[i].y = transform.position.y + y_axis;
			x_axis -= increaseAmount;
			i++;
		}
		for (int j = 0; j < _sivulla_pisteit - 1; j++)//vasen
		{
			_vectorTable[i].x = transform.position.x + x_axis;
			_vectorTable[i].y = transform.position.y + y_axis;
			y_axis += increaseAmount;
			i++;
		}
	}

	public float GetStat(InventoryManager.playerStats stat)
	{
		float returnValue = 0f;
		switch (stat)
		{
			case InventoryManager.playerStats.speed:
				returnValue = _speed;
				break;
			case InventoryManager.playerStats.health:
				// The health stat reports the cap, not current health.
				returnValue = _maxHealth;
				break;
			case InventoryManager.playerStats.damage:
				returnValue = _damage;
				break;
			case InventoryManager.playerStats.diggingPower:
				returnValue = _diggingPower;
				break;
			case InventoryManager.playerStats.criticalChance:
				returnValue = _criticalChance;
				break;
			case InventoryManager.playerStats.criticalDamageMultp:
				returnValue = _criticalDamageMultp;
				break;
			case InventoryManager.playerStats.healthRegeneration:
				returnValue = _healthRegeneration;
				break;
			// Unknown stats read as 0 and are ignored on write.
			default:
				break;
		}

		return returnValue;
	}

	public void SetStat(InventoryManager.playerStats stat, float value)
	{
		switch (stat)
		{
			case InventoryManager.playerStats.speed:
				_speed = value;
				break;
			case InventoryManager.playerStats.health:
				// Keeps the current health fraction; for example, 50 of 100 with a new maximum of
				// 150 becomes 75.
				float healthRatio = _health / _maxHealth;
				_maxHealth = value;
				_health = _maxHealth * healthRatio;// = HealthbarValue
				UpdateHealtbar();
				break;
			case InventoryManager.playerStats.damage:
				_damage = value;
				break;
			case InventoryManager.playerStats.diggingPower:
				_diggingPower = value;
				break;
			case InventoryManager.playerStats.criticalChance:
				_criticalChance = value;
				break;
			case InventoryManager.playerStats.criticalDamageMultp:
				_criticalDamageMultp = value;
				break;
			case InventoryManager.playerStats.healthRegeneration:
				_healthRegeneration = value;
				break;
			default:
				break;
		}
	}
	
	public float GetJuice()
	{
		return juice;
	}
	
	public void DecreaseJuice(float amount)
	{
		juice -= amount;
	}

	public void LookToPos(Vector3 endPos, Vector3 startPos)
	{
		Vector3 direction = new Vector3(endPos.x, endPos.y, startPos.z) - startPos;

		_feet.rotation = _originalFeetRotation;

		// Vector3.Angle is unsigned (0 to 180), so the branch on target height decides which way
		// to turn the feet.
		float angle = Vector3.Angle(direction, Vector3.right);

		if (endPos.y > startPos.y)
		{
			_feet.Rotate(Vector3.forward, angle + 90f, Space.World);
		}
		else
		{
			_feet.Rotate(Vector3.forward, 90f - angle, Space.World);
		}
	}

	public void ChangeOverHeadText(string text)
	{
		if (_overHeadTextInstance)
		{
			_overHeadTextInstance.ChangeText(text);
		}
	}

	public void UpdateControlsText(bool show = true)
	{
		// An empty string clears the controls panel when show is false.
		string output = string.Empty;
		if (show)
		{
			output += "Controls:\nUp: " + RebindableInput.GetPositiveKeyNameFromAxis(verticalKey);
			output += "\nDown: " + RebindableInput.GetNegativeKeyNameFromAxis(verticalKey);
			output += "\nLeft: " + RebindableInput.GetNegativeKeyNameFromAxis(horizontalKey);
			output += "\nRight: " + RebindableInput.GetPositiveKeyNameFromAxis(horizontalKey);
			output += "\nUse: " + RebindableInput.GetPositiveKeyNameFromAxis(useKey);
			string tempText = RebindableInput.GetPositiveKeyNameFromAxis(fire1Key);
			if (tempText.StartsWith("Mouse"))
			{
				tempText = ReplaceMouseButtonNumber(tempText);
			}
			output += "\nShoot: " + tempText;
			tempText = RebindableInput.GetPositiveKeyNameFromAxis(fire3Key);
			if (tempText.StartsWith("Mouse"))
			{
				tempText = ReplaceMouseButtonNumber(tempText);
			}
			output += "\nDodge roll: " + tempText;
			tempText = RebindableInput.GetPositiveKeyNameFromAxis(fire4Key);
			if (tempText.StartsWith("Mouse"))
			{
				tempText = ReplaceMouseButtonNumber(tempText);
			}
			output += "\nFlameth: " + tempText;
			tempText = RebindableInput.GetPositiveKeyNameFromAxis(fire2Key);
			if (tempText.StartsWith("Mouse"))
			{
				tempText = ReplaceMouseButtonNumber(tempText);
			}
			output += "\nDrop bomb: " + tempText;
			output += "\nPause: " + RebindableInput.GetPositiveKeyNameFromAxis(pauseKey);


			if (_hideControlsButtonText)
			{
				_hideControlsButtonText.text = "Hide";
			}
		}
		else if (_hideControlsButtonText)
		{
			_hideControlsButtonText.text = "<";
		}

		if (_ControlsText)
		{
			_ControlsText.text = output;
		}
	}

	string ReplaceMouseButtonNumber(string input)
	{
		string temp = input;
		// Replaced from the highest digit down so that inserted digits are not replaced again;
		// "Mouse0" becomes "Mouse 1".
		temp = temp.Replace("2", " 3");
		temp = temp.Replace("1", " 2");
		temp = temp.Replace("0", " 1");

		return temp;
	}

	public void HideControlsButton()
	{
		_hideControlsButtonText.transform.parent.gameObject.SetActive(false);
	}

	public void ShowControlsButton()
	{
		_hideControlsButtonText.transform.parent.gameObject.SetActive(true);
	}

	public string KilledBy
	{
		get
		{
			return killedBy;
		}
	}

	public int PlayerLevel
	{
		get
		{
			return playerLevel;
		}
	}

	public int TotalKills
	{
		get
		{
			return totalKills;
		}
	}

	public float TotalJuiceCollected
	{
		get
		{
			return totalJuiceCollected;
		}
	}

	public float MaxHealth 
	{ 
		// Sets only the cap; unlike SetStat with the health stat, it leaves _health and the health
		// bar unchanged.
		set 
		{ 
			_maxHealth = value;
		} 
	}
}
