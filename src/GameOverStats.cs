using UnityEngine;

/// <summary>
/// Plain holder for end-of-run figures that the game-over screen shows.
/// </summary>
public class GameOverStats {
	public string character;
	public string killedBy;
	public int world;
	public float time;
	public int level;
	public int kills;
	public float juiceCollected;
	public int itemsCollected;
}
