/*
 * Fills the game-over scene's stat panels from the persistent GameManager on Start and handles
 * that scene's buttons. It writes text by child position, so the UI hierarchy order is part of the
 * contract. Restart and back-to-menu zero the teleport count and play time before loading scene 1
 * or 0. The alpha statistics button sets GameManager.alphaEnded and reloads this scene, which
 * skips the killed-by row. The last two buttons leave fullscreen and open an external web page.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour {

	private Transform statPanel1;
	private Transform statPanel2;

	private Text _gameOverText;
	private GameOverStats _gameOverStats;

	// Use this for initialization
	void Start () {
		// Layout is fixed by child order: the root's first child holds the title text at 0 and the
		// two stat panels at 1 and 2, and each stat row keeps its Text on its own first child.
		statPanel1 = transform.GetChild(0).GetChild(1).transform;
		statPanel2 = transform.GetChild(0).GetChild(2).transform;
		_gameOverText = transform.GetChild(0).GetChild(0).GetComponent<Text>();

		if(GameManager.instance) {
			_gameOverStats = GameManager.instance.GetGameOverStats();
			SetStatsOnScreen();
		}

	}

	private void SetStatsOnScreen() {

		// When alphaEnded is set, the killed-by row keeps whatever text the scene already has.
		if(GameManager.alphaEnded == false)
			statPanel1.GetChild(1).GetChild(0).GetComponent<Text>().text = _gameOverStats.killedBy;

		statPanel1.GetChild(2).GetChild(0).GetComponent<Text>().text = FormatWorldText(_gameOverStats.world);
		statPanel1.GetChild(3).GetChild(0).GetComponent<Text>().text = FormatTimeText(_gameOverStats.time);
		statPanel2.GetChild(0).GetChild(0).GetComponent<Text>().text = _gameOverStats.level.ToString();

		statPanel2.GetChild(1).GetChild(0).GetComponent<Text>().text = _gameOverStats.kills.ToString();
		statPanel2.GetChild(2).GetChild(0).GetComponent<Text>().text = _gameOverStats.juiceCollected.ToString();
		statPanel2.GetChild(3).GetChild(0).GetComponent<Text>().text = _gameOverStats.itemsCollected.ToString();
	}

	private string FormatWorldText(int level) {
		// Four stages per world, counted from the raw teleport count: 0 gives "1 - 1", 3 gives "1
		// - 4" and 5 gives row 2, col 5 - 4 + 1 = 2, so "2 - 2".
		int row = Mathf.FloorToInt(level/4) + 1; // Add one extra, to enable it to start on world 1 - 1
		int col = level;
		if(row > 1)
			col = level - (row-1)*4;
		col ++;

		return row + " - " + col;
	}

	private string FormatTimeText(float time) {
		// Example: 125.7 seconds gives minutes 2 and seconds floor(5.7) = 5, shown as "02:05".
		int minutes = Mathf.FloorToInt(time/60);
		int seconds;
		if(minutes < 0)
			seconds = Mathf.FloorToInt(time);
		else
			seconds = Mathf.FloorToInt(time-minutes*60);
		return minutes.ToString("00") + ":" + seconds.ToString("00");
	}
	
	public void RestartGame() {
		// Zeroed so the new run starts at world "1 - 1" with a fresh play time.
		GameManager.timesTeleported = 0;
		GameManager.instance.gameTimePassed = 0;
		Application.LoadLevel(1);
	}

	public void BackToMainMenu() {

		// Restores normal speed in case the game was paused.
		Time.timeScale = 1;

		// Sett antall teleports til 0
		GameManager.timesTeleported = 0;
		GameManager.instance.gameTimePassed = 0;
		// Load level
		Application.LoadLevel(0);
	}

	public void ShowAlphaStatistics() {
		GameManager.alphaEnded = true;
		Application.LoadLevel(2);
	}

	public void OpenIndieGOGOPage() {

		Screen.fullScreen = false;
		// Leaves fullscreen first, then asks the hosting web page to open a new browser window
		// through ExternalEval.
		Application.ExternalEval("window.open('https://crowdfunding.example/projects/game-campaign','Gerty IndieGOGO')");
	}

	public void OpenGreenlightPage() {

		Screen.fullScreen = false;
		Application.ExternalEval("window.open('https://store.example/greenlight/game-page','Gerty Greenlight')");
	}

}
