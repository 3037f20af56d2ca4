/*
 * Each pickup adds increaseAmount to the player's base health regeneration; kills do nothing.
 */
using UnityEngine;

public class BaseRegenerationItem : InventoryItem{
    public float increaseAmount;

	public override void OnPickUp()
	{
        player.GetComponent<InventoryManager>().IncreaseBaseStats(InventoryManager.playerStats.healthRegeneration, increaseAmount);
	}
	
	public override void OnKill()
	{}
}
