/*
 * Each pickup adds increaseAmount to the player's base damage; kills do nothing.
 */
using UnityEngine;

public class BaseDamageItem : InventoryItem {

    public float increaseAmount;

    public override void OnPickUp()
	{
		player.GetComponent<InventoryManager>().IncreaseBaseStats(InventoryManager.playerStats.damage, increaseAmount);
	}

	public override void OnKill()
	{}
}
