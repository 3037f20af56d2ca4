/*
 * Persistent singleton that holds game-wide static state: audio sources and clips, saved options,
 * skill slots, player handlers, monster multipliers and the loot table. Awake keeps only the first
 * instance across scene loads and copies inspector values into statics. It also loads clips from
 * Resources, seeds PlayerPrefs defaults before applying them, and groups allItems by category and
 * rarity into one index list. ReturnRandomItem and GetItem draw from those groups, and
 * OnLevelWasLoaded switches music per scene. SetGameOverStats captures player 1's run figures
 * before scene 2 loads, where GameOverScreen reads them back through instance.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	#region Static announce methods
	public const string FIND_END_TELEPORTER = "Find the teleporter!";
	#endregion

	// Singleton, so we cleanly nab all other GameManager variables from this instance
	public static  GameManager instance;

	// Save the current state of the level
	public static bool levelBeingPlayed;
	// Save the current level played
	public static int currentLevel;
	// Save the current state of options
	public static  bool optionsOpen;
	/// <summary>
	/// Mirrors the "DiggingHighlight" PlayerPrefs key; set by LoadOptionsValues and
	/// ToggleDiggingHighlight.
	/// </summary>
	public static bool diggingHighlight;

	// Save audiosources
	public static AudioSource[] AudioSources;

	// Music audiosource
	public static AudioSource musicAudioSource;
	
	// Sound effects audiosource
	public static AudioSource effectsAudioSource;

	// Save skillslotitems so we can have easier access in PlayerController and pause menu
	public static  SkillSlotItem player1SkillSlot1;
	public static  SkillSlotItem player1SkillSlot2;
	public static  SkillSlotItem player1SkillSlot3;
	public static  SkillSlotItem player1SkillSlot4;
	public static  SkillSlotItem player2SkillSlot1;
	public static  SkillSlotItem player2SkillSlot2;
	public static  SkillSlotItem player2SkillSlot3;
	public static  SkillSlotItem player2SkillSlot4;
	public static  SkillSlotItem player3SkillSlot1;
	public static  SkillSlotItem player3SkillSlot2;
	public static  SkillSlotItem player3SkillSlot3;
	public static  SkillSlotItem player3SkillSlot4;
	public static  SkillSlotItem player4SkillSlot1;
	public static  SkillSlotItem player4SkillSlot2;
	public static  SkillSlotItem player4SkillSlot3;
	public static  SkillSlotItem player4SkillSlot4;

	// Arrays and variables for sound effects
	public static  AudioClip[] effectSounds;
	/// <summary>
	/// OnLevelWasLoaded plays entry 0 in scene 0 and entry 1 in scene 1.
	/// </summary>
	public static  AudioClip[] musics;

	/// <summary>
	/// Item prefabs; SortItems reads the InventoryItem on each one's first child, so every entry
	/// needs that child and component.
	/// </summary>
	public GameObject[] allItems;
	
	/// <summary>
	/// Can be null; PlayerAttackedEnemy checks before touching it.
	/// </summary>
	public static EnemySpawnerTimer enemySpawnerTimer;

	public SmoothCamera2D camScript;
	
	// REFERENCES TO PLAYER SCRIPTS //
	public static PlayerHandler _playerHandler1;
	public static PlayerHandler _playerHandler2;
	public static PlayerHandler _playerHandler3;
	public static PlayerHandler _playerHandler4;

	public GameUIScripts gameMenu;

	/// <summary>
	/// Indexes into allItems, laid out as nine contiguous groups in the order movement, damage,
	/// health, each split common, uncommon, rare. The Start/End pairs below are inclusive bounds
	/// into this list, and an empty group has End equal to Start - 1.
	/// </summary>
	private static System.Collections.Generic.List<int> sortedItems;
	private static int commonMoveStart = 0;
	private static int commonMoveEnd = 0;
	private static int commonDamageStart = 0;
	private static int commonDamageEnd = 0;
	private static int commonHealthStart = 0;
	private static int commonHealthEnd = 0;
	
	private static int uncommonMoveStart = 0;
	private static int uncommonMoveEnd = 0;
	private static int uncommonDamageStart = 0;
	private static int uncommonDamageEnd = 0;
	private static int uncommonHealthStart = 0;
	private static int uncommonHealthEnd = 0;
	
	private static int rareMoveStart = 0;
	private static int rareMoveEnd = 0;
	private static int rareDamageStart = 0;
	private static int rareDamageEnd = 0;
	private static int rareHealthStart = 0;
	private static int rareHealthEnd = 0;

	// Save the amount of times player has teleported, to increase difficulty/farming, and give time for the player
	public static int timesTeleported = 0;
	
	/// <summary>
	/// Only ever increased by GetDeathMonsterLayerId, so each call gets a new value.
	/// </summary>
	private static int deathMonsterLayerId = 0;
	
	// Timer so "hit" sounds doesn't play too often
	public static float monsterHitAudioInterval = 0.4f;
	/// <summary>
	/// Count down in Update and start at their full interval in Awake; they are never clamped, so
	/// they can sit below zero.
	/// </summary>
	public static float monsterHitAudioTimer;
	
	// Timer so "attack" sounds doesn't play to often
	public static float monsterAttackAudioInterval = 0.1f;
	public static float monsterAttackAudioTimer;
	
	// Timer so "dig" sounds doesn't play too often
	public static float monsterDigAudioInterval = 0.4f;
	public static float monsterDigAudioTimer;

	public static bool _controlsTextVisible = true;

	// Monster multipliers, easier access, less dependency
	public static float monsterHpMult;
	/// <summary>
	/// These statics take their values from the inspector fields in Awake, so instance values
	/// changed later are not seen through them.
	/// </summary>
	public static float monsterDmgMult;
	public static float monsterDigMult;
	public static float monsterExpMult;

	// Save difficulty
	public static int gameDifficulty;
	/// <summary>
	/// Copied into the static gameDifficulty by the surviving instance's Awake.
	/// </summary>
	public int gameDifficultyLevel;

	// Have heroes died yet?
	public static bool alphaEnded;

	/// <summary>
	/// Summed from scaled Time.deltaTime, so time with timeScale at 0 is not counted;
	/// GameOverScreen zeroes it on restart or return to menu.
	/// </summary>
	public float gameTimePassed;	//measured in seconds

	public float monsterHpMultiplier = 1;
	public float monsterDamageMultiplier = 1;
	public float monsterDiggingMultiplier = 1;
	public float monsterExperienceMultiplier = 1;
	/// <summary>
	/// One object reused for every run; SetGameOverStats overwrites its fields in place.
	/// </summary>
	private GameOverStats _gameOverStats = new GameOverStats();

	/************************************** AWAKE ***************************************/

	private void AwakeStuff() {
		// Runs on first Awake and again whenever scene 1 loads, so each game starts with the
		// killed-by row enabled.
		alphaEnded = false;
		}

	/// <summary>
	/// A later copy destroys itself, leaving the first instance's statics and audio sources in
	/// place.
	/// </summary>
	private void Awake() {

		// Only allow ONE gamemanager
		
		
		if (instance == null){ 
			// Keeps this object, its audio sources and its CursorController alive through every
			// Application.LoadLevel call.
			DontDestroyOnLoad(transform.gameObject);
			instance = this;
			AwakeStuff();
			monsterHpMult = monsterHpMultiplier;
			monsterDmgMult = monsterDamageMultiplier;
			monsterDigMult = monsterDiggingMultiplier;
			monsterExpMult = monsterExperienceMultiplier;
			gameDifficulty = gameDifficultyLevel;

			// Timers begin at a full interval rather than at zero.
			monsterHitAudioTimer = monsterHitAudioInterval;
			monsterAttackAudioTimer = monsterAttackAudioInterval;
			monsterDigAudioTimer = monsterDigAudioInterval;

			// Created before SortItems, which appends to it and expects it empty because
			// commonMoveStart is fixed at 0.
			sortedItems = new System.Collections.Generic.List<int>();

			// Load sound effects
			effectSounds = Resources.LoadAll<AudioClip>("Sounds");
			musics = Resources.LoadAll<AudioClip>("Musics");

			// Save audiosources for later usage, mute/volume control (otherwise it breaks playing corresponding sounds/music)
			AudioSources = GameObject.Find("GameManager").GetComponents<AudioSource>();
			musicAudioSource = AudioSources[0];
			effectsAudioSource = AudioSources[1];

			// Load the saved option values
			PopulateSaveData();
			LoadOptionsValues();

			SortItems();
			// Set the custom cursor
			if(Application.loadedLevelName != "mainmenu") {
				CursorController cursor = GetComponent<CursorController>();
				// See if the cursor component existed
				if(cursor) {
					cursor.SetCursor();
				}
			}	
		}
		else{
			// Redundant instance destroyed, as it is not needed
			Destroy(gameObject);
		}
		
	}


	/************************************** UPDATE ***************************************/


	void Update(){
		// Decrease all audio timers
		monsterHitAudioTimer -= Time.deltaTime;
		monsterAttackAudioTimer -= Time.deltaTime;
		monsterDigAudioTimer -= Time.deltaTime;
	
		gameTimePassed += Time.deltaTime;
	}
	
	/// <summary>
	/// Applies the stored options to diggingHighlight and both audio sources, so the sources must
	/// already be assigned. Any stored flag other than 1 counts as off.
	/// </summary>
	public static void LoadOptionsValues() {
		/****************** Digging highlight loading ******************/
		if(PlayerPrefs.GetInt ("DiggingHighlight") == 1) {
			diggingHighlight = true;
		}
		else {
			diggingHighlight = false;
		}

		/****************** Music on/off loading ******************/
		if(PlayerPrefs.GetInt("MusicOn") == 1) {
			musicAudioSource.mute = false;
		}
		else {
			musicAudioSource.mute = true;
		}

		/****************** Effects on/off loading ******************/
		if(PlayerPrefs.GetInt("EffectsOn") == 1) {
			effectsAudioSource.mute = false;
		}
		else {
			effectsAudioSource.mute = true;
		}

		/****************** Music volume loading ******************/
		musicAudioSource.volume = PlayerPrefs.GetFloat("MusicVolume");

		/****************** Effects volume loading ******************/
		effectsAudioSource.volume = PlayerPrefs.GetFloat("EffectsVolume");
		
	}

	/// <summary>
	/// Each toggle writes 1 or 0 to the key that LoadOptionsValues reads and applies the change at
	/// once, so it survives a restart.
	/// </summary>
	public static void ToggleDiggingHighlight(bool value) {
		if(value) {
			PlayerPrefs.SetInt("DiggingHighlight", 1);
			diggingHighlight = true;
		}
		else {
			PlayerPrefs.SetInt("DiggingHighlight", 0);
			diggingHighlight = false;
		}
	}
	 
	public static void ToggleEffects(bool value) {
		if(value) {
			PlayerPrefs.SetInt("EffectsOn", 1);
			effectsAudioSource.mute = false;
		}
		else {
			PlayerPrefs.SetInt("EffectsOn", 0);
			effectsAudioSource.mute = true;
		}
	}


	/// <summary>
	/// Same effect as ToggleEffects(true).
	/// </summary>
	public static void EnableEffects() {
		PlayerPrefs.SetInt("EffectsOn", 1);
		effectsAudioSource.mute = false;
	}

	/// <summary>
	/// The value is stored as given; AudioSource volume works in the 0 to 1 range.
	/// </summary>
	public static void ChangeEffectsVolume(float value) {
		PlayerPrefs.SetFloat("EffectsVolume", value);
		effectsAudioSource.volume = value;
	}

	public static void ToggleMusic(bool value) {
		if(value) {
			PlayerPrefs.SetInt("MusicOn", 1);
			musicAudioSource.mute = false;
		}
		else {
			PlayerPrefs.SetInt("MusicOn", 0);
			musicAudioSource.mute = true;
		}
	}

	/// <summary>
	/// Same effect as ToggleMusic(true).
	/// </summary>
	public static void EnableMusic() {
		PlayerPrefs.SetInt("MusicOn", 1);
		musicAudioSource.mute = false;
	}

	public static void ChangeMusicVolume(float value) {
		PlayerPrefs.SetFloat("MusicVolume", value);
		musicAudioSource.volume = value;
	}

	 
	/// <summary>
	/// Writes defaults only for missing keys, with everything on and volumes at 1; existing choices
	/// are left untouched.
	/// </summary>
	public static void PopulateSaveData() {

		if(!PlayerPrefs.HasKey("DiggingHighlight")) {
			PlayerPrefs.SetInt("DiggingHighlight", 1);
		}
		if(!PlayerPrefs.HasKey("MusicOn")) {
			PlayerPrefs.SetInt("MusicOn", 1);
		}
		if(!PlayerPrefs.HasKey("EffectsOn")) {
			PlayerPrefs.SetInt("EffectsOn", 1);
		}
		if(!PlayerPrefs.HasKey("MusicVolume")) {
			PlayerPrefs.SetFloat("MusicVolume", 1);
		}
		if(!PlayerPrefs.HasKey("EffectsVolume")) {
			PlayerPrefs.SetFloat("EffectsVolume", 1);
		}
	}

	public static void RestartLevel() {
		// Reloads the current scene by index. This object survives, so statics such as
		// timesTeleported keep their values.
		Application.LoadLevel(Application.loadedLevel);
	}

	// Method for pausing the game, called from SkillSlotManager
	public static void PauseGame() {
		// Needs instance and its gameMenu to be set.
		instance.gameMenu.PauseGame();
	}

	// Called when a level is loaded
	void OnLevelWasLoaded(int level) {

		// Scene 0 is the main menu and scene 1 the game. Scene 2, loaded by ShowGameOverScreen,
		// falls through both branches and changes nothing here.
		if (level == 1) {	//level #1 = actual game

			 
			AwakeStuff();

			// If the music played is not the main game music, start it
			if(musicAudioSource.clip != musics[1]) {
				musicAudioSource.clip = musics[1];
				musicAudioSource.Play();
				CursorController cursor = GetComponent<CursorController>();
				// See if the cursor component existed
				if(cursor) {
					cursor.SetCursor();
				}
			}

			// See if game was paused, if so, it will resume/unpause
			Time.timeScale = 1;


		}
		else if(level == 0) {
			if(musicAudioSource.clip != musics[0]) {
				musicAudioSource.clip = musics[0];
				musicAudioSource.Play();
				// A null texture restores the system default cursor for the menu.
				Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			}
		}
	}


	/*********************************************************************************************/
	// Anouncement method, forward text to gameMenu method to print in top (not monster generated text)

	public static void Announce(string text, float popUpShowTime = 2) {
		// Needs instance and its gameMenu; the text is also written to the log.
		instance.gameMenu.ShowPopUpText(text, popUpShowTime);
		Debug.Log (text);
	}

	/*********************************************************************************************/



	public static GameObject GetItem(InventoryItem.ItemCategory itemCat = InventoryItem.ItemCategory.random, InventoryItem.ItemRarity itemRarity = InventoryItem.ItemRarity.random, bool isChest = true) {
		// ReturnRandomItem gives an allItems index, and this maps it to the prefab.
		int i = ReturnRandomItem(itemCat, itemRarity, isChest);
		return instance.allItems[i];
	}

	/// <summary>
	/// Resolves a random category or rarity first, then picks uniformly inside the matching
	/// sortedItems group and returns the allItems index stored there. It returns -1 when that group
	/// is empty or the category is none of the three.
	/// </summary>
	public static int ReturnRandomItem(InventoryItem.ItemCategory itemCat = InventoryItem.ItemCategory.random, InventoryItem.ItemRarity itemRarity = InventoryItem.ItemRarity.random, bool isChest = true) {
		// See if we need to generate a random category
		if(itemCat == InventoryItem.ItemCategory.random) {
			// The integer overload excludes the maximum, so the roll is 0, 1 or 2, one per
			// category.
			int itemCatRoll = Random.Range(0, 3);
			switch(itemCatRoll) {
				case 0:
					itemCat = InventoryItem.ItemCategory.movement;
					break;
				case 1:
					itemCat = InventoryItem.ItemCategory.damage;
					break;
				case 2:
					itemCat = InventoryItem.ItemCategory.health;
					break;
			}
		}

		// See if we need to generate a random rarity
		if(itemRarity == InventoryItem.ItemRarity.random) {
			// Integer roll from 1 to 99. In both branches 1-10 gives rare (10 of 99), 11-40
			// uncommon (30) and 41-99 common (59).
			int itemRarityRoll = Random.Range(1, 100);
			if(isChest) {			// Chance to get rarer loot from chests
				if(itemRarityRoll <= 10) {
					itemRarity = InventoryItem.ItemRarity.rare;
				}
				else if(itemRarityRoll <= 40) {
					itemRarity = InventoryItem.ItemRarity.uncommon;
				}
				else {
					itemRarity = InventoryItem.ItemRarity.common;
				}
			}
			else {		// No rarity increase if item was not from chest
				if(itemRarityRoll <= 10) {
					itemRarity = InventoryItem.ItemRarity.rare;
				}
				else if(itemRarityRoll <= 40) {
					itemRarity = InventoryItem.ItemRarity.uncommon;
				}
				else {
					itemRarity = InventoryItem.ItemRarity.common;
				}
			}
		}

		// Generate actual index that is to be returned
		// The movement items is between (and including) commonMoveStart and rareMoveEnd
		if(itemCat == InventoryItem.ItemCategory.movement) {
			if(itemRarity == InventoryItem.ItemRarity.common) {
				// Start greater than End means SortItems found no item of this kind. The +1 on End
				// is needed because the integer Random.Range excludes its maximum.
				if(commonMoveStart <= commonMoveEnd)
					return sortedItems[Random.Range(commonMoveStart, commonMoveEnd + 1)];
				else {
					Debug.Log("No common movement items");
					return -1;
				}
			}
			else if(itemRarity == InventoryItem.ItemRarity.uncommon) {
				if(uncommonMoveStart <= uncommonMoveEnd) {
					return sortedItems[Random.Range(uncommonMoveStart, uncommonMoveEnd + 1)];
				}
				else {
					Debug.Log("No uncommon movement items");
					return -1;
				}
			}
			else if(itemRarity == InventoryItem.ItemRarity.rare) {
				if(rareMoveStart <= rareMoveEnd) {
					return sortedItems[Random.Range(rareMoveStart, rareMoveEnd + 1)];
                }
				else {
					Debug.Log("No rare movement items");
					return -1;
				}
			}
			else {
				// Any rarity value other than the three named ones draws across all three groups
				// of the category, which sit next to each other from commonMoveStart to
				// rareMoveEnd.
				if(commonMoveStart <= rareMoveEnd) {
					return sortedItems[Random.Range(commonMoveStart, rareMoveEnd + 1)];
				}
				else {
					Debug.Log("No movement items");
					return -1;
				}
			}
		}
		else if(itemCat == InventoryItem.ItemCategory.damage) {
			if(itemRarity == InventoryItem.ItemRarity.common) {
				if(commonDamageStart <= commonDamageEnd)
					return sortedItems[Random.Range(commonDamageStart, commonDamageEnd + 1)];
				else {
					Debug.Log("No common damage items");
					return -1;
				}
			}
			else if(itemRarity == InventoryItem.ItemRarity.uncommon) {
				if(uncommonDamageStart <= uncommonDamageEnd) {
					return sortedItems[Random.Range(uncommonDamageStart, uncommonDamageEnd + 1)];
				}
				else {
					Debug.Log("No uncommon damage items");
					return -1;
				}
			}
			else if(itemRarity == InventoryItem.ItemRarity.rare) {
				if(rareDamageStart <= rareDamageEnd) {
					return sortedItems[Random.Range(rareDamageStart, rareDamageEnd + 1)];
				}
				else {
					Debug.Log("No rare damage items");
					return -1;
				}
			}
			else {
				// Same full-category draw as for movement, spanning commonDamageStart to
				// rareDamageEnd.
				if(commonDamageStart <= rareDamageEnd) {
					return sortedItems[Random.Range(commonDamageStart, rareDamageEnd + 1)];
				}
				else {
					Debug.Log("No damage items");
					return -1;
				}
			}
		}
		else if(itemCat == InventoryItem.ItemCategory.health) {
			if(itemRarity == InventoryItem.ItemRarity.common) {
				if(commonHealthStart <= commonHealthEnd)
					return sortedItems[Random.Range(commonHealthStart, commonHealthEnd + 1)];
				else {
					Debug.Log("No common health items");
					return -1;
				}
			}
			
			else if(itemRarity == InventoryItem.ItemRarity.uncommon) {
				if(uncommonHealthStart <= uncommonHealthEnd) {
					return sortedItems[Random.Range(uncommonHealthStart, uncommonHealthEnd + 1)];
				}
				else {
					Debug.Log("No uncommon health items");
					return -1;
				}
			}
			else if(itemRarity == InventoryItem.ItemRarity.rare) {
				if(rareHealthStart <= rareHealthEnd) {
					return sortedItems[Random.Range(rareHealthStart, rareHealthEnd + 1)];
				}
				else {
					Debug.Log("No rare health items");
					return -1;
				}
			}
			else {
				// Same full-category draw, spanning commonHealthStart to rareHealthEnd.
				if(commonHealthStart <= rareHealthEnd) {
					return sortedItems[Random.Range(commonHealthStart, rareHealthEnd + 1)];
				}
				else {
					Debug.Log("No health items");
					return -1;
				}
			}
		}

		// Reached only when itemCat is none of movement, damage or health after the random roll.
		Debug.Log ("item not found");
		return -1;
	}

	// This methods sorts the items so we easily can get a random item from our category+rarity+DLC packs
	private void SortItems() {
		
		// MOVEMENT
		// Common
		commonMoveStart = 0;
		// Each of the nine passes scans all of allItems and appends matching indexes. Example:
		// movement-common items at 2 and 5 and a movement-uncommon item at 0 give sortedItems [2,
		// 5, 0, …], commonMove 0..1 and uncommonMove 2..2.
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.movement && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.common) {
				sortedItems.Add(i);
			}
		}
		// If the pass added nothing, End becomes Start - 1, which ReturnRandomItem treats as an
		// empty group.
		commonMoveEnd = sortedItems.Count - 1;

		// Uncommon
		uncommonMoveStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.movement && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.uncommon) {
				sortedItems.Add(i);
			}
		}
		uncommonMoveEnd = sortedItems.Count - 1;

		// Rare
		rareMoveStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.movement && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.rare) {
				sortedItems.Add(i);
			}
		}
		rareMoveEnd = sortedItems.Count - 1;

		// DAMAGE
		// Common
		commonDamageStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.damage && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.common) {
				sortedItems.Add(i);
			}
		}
		commonDamageEnd = sortedItems.Count - 1;

		// Uncommon
		uncommonDamageStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.damage && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.uncommon) {
				sortedItems.Add(i);
			}
		}
		uncommonDamageEnd = sortedItems.Count - 1;

		// Rare
		rareDamageStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.damage && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.rare) {
				sortedItems.Add(i);
			}
		}
		rareDamageEnd = sortedItems.Count - 1;


		// HEALTH
		// Common
		commonHealthStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.health && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.common) {
				sortedItems.Add(i);
			}
		}
		commonHealthEnd = sortedItems.Count - 1;

		// Uncommon
		uncommonHealthStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.health && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.uncommon) {
				sortedItems.Add(i);
			}
		}
		uncommonHealthEnd = sortedItems.Count - 1;

		// Rare
		rareHealthStart = sortedItems.Count;
		for(int i = 0; i < this.allItems.Length; i++) {
			if(allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().category == InventoryItem.ItemCategory.health && allItems[i].transform.GetChild(0).GetComponent<InventoryItem>().rarity == InventoryItem.ItemRarity.rare) {
				sortedItems.Add(i);
			}
		}
		rareHealthEnd = sortedItems.Count - 1;

	}

	/// <summary>
	/// Logs the allItems index of every entry in each group; empty groups log nothing because End +
	/// 1 equals Start.
	/// </summary>
	public void DebugItems() {
		for(int i = commonMoveStart; i < commonMoveEnd+1; i++) {
			Debug.Log ("Common movement items: " + sortedItems[i]);
		}
		
		for(int i = uncommonMoveStart; i < uncommonMoveEnd+1; i++) {
			Debug.Log ("Uncommon movement items: " + sortedItems[i]);
		}
		
		for(int i = rareMoveStart; i < rareMoveEnd+1; i++) {
			Debug.Log ("Rare movement items: " + sortedItems[i]);
		}


		for(int i = commonDamageStart; i < commonDamageEnd+1; i++) {
			Debug.Log ("Common damage items: " + sortedItems[i]);
		}

		for(int i = uncommonDamageStart; i < uncommonDamageEnd+1; i++) {
			Debug.Log ("Uncommon damage items: " + sortedItems[i]);
		}

		for(int i = rareDamageStart; i < rareDamageEnd+1; i++) {
			Debug.Log ("Rare damage items: " + sortedItems[i]);
		}


		for(int i = commonHealthStart; i < commonHealthEnd+1; i++) {
			Debug.Log ("Common health items: " + sortedItems[i]);
		}

		for(int i = uncommonHealthStart; i < uncommonHealthEnd+1; i++) {
			Debug.Log ("Uncommon health items: " + sortedItems[i]);
		}

		for(int i = rareHealthStart; i < rareHealthEnd+1; i++) {
			Debug.Log ("Rare health items: " + sortedItems[i]);
		}


	}

	public static void PlayerAttackedEnemy() {
		// Resets the spawner's idle counter whenever a player hits an enemy.
		if(enemySpawnerTimer != null)
			enemySpawnerTimer._timeSinceLastAttack = 0;
	}

	public static int GetDeathMonsterLayerId() {
		// Increments before returning, so the first call gives 1 and the counter is never reset.
		deathMonsterLayerId ++;
		return deathMonsterLayerId;
	}

	public void ShowGameOverScreen() {
		// Stats are captured before the scene change; this object persists, so GameOverScreen can
		// read them in scene 2.
		SetGameOverStats();
		Application.LoadLevel(2);
	}

	public static int ReturnWorldNumber() {
		// Integer division, four teleports per world: 0-3 teleports give world 1, and 5 gives 1 +
		// 1 = 2.
		int lastWorld = 1 + Mathf.FloorToInt(timesTeleported/4);
		return lastWorld;
	}

	public void SetGameOverStats() {

		// Reads only player 1, and that handler must carry an InventoryManager. world stores the
		// raw teleport count, which GameOverScreen formats into world and stage.
		_gameOverStats.killedBy = _playerHandler1.KilledBy;
		_gameOverStats.world = timesTeleported;
		_gameOverStats.time = gameTimePassed;
		_gameOverStats.level = _playerHandler1.PlayerLevel;
		_gameOverStats.kills = _playerHandler1.TotalKills;
		_gameOverStats.itemsCollected = _playerHandler1.GetComponent<InventoryManager>().TotalNbrOfItems;
		_gameOverStats.juiceCollected = _playerHandler1.TotalJuiceCollected;
		
	}

	public GameOverStats GetGameOverStats() {
		// Returns the same shared object on every call, not a copy.
		return _gameOverStats;
	}

}
