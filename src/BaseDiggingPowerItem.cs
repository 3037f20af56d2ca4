/*
 * Each pickup adds increaseAmount to the player's base digging power; kills do nothing.
 */
using UnityEngine;

public class BaseDiggingPowerItem : InventoryItem {

    public float increaseAmount;

    public override void OnPickUp()
	{
		player.GetComponent<InventoryManager>().IncreaseBaseStats(InventoryManager.playerStats.diggingPower, increaseAmount);
	}

	public override void OnKill()
	{}
}
