/*
 * Each pickup adds increaseAmount to the player's base speed; kills do nothing.
 */
using UnityEngine;

public class BaseSpeedItem : InventoryItem {

    public float increaseAmount;

	public override void OnPickUp()
	{
        player.GetComponent<InventoryManager>().IncreaseBaseStats(InventoryManager.playerStats.speed, increaseAmount);
	}

	public override void OnKill()
	{}
}
