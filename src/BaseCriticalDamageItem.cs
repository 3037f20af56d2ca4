/*
 * Each pickup adds increaseAmount to the player's base critical damage multiplier; kills do
 * nothing.
 */
using UnityEngine;

public class BaseCriticalDamageItem : InventoryItem
{
    public float increaseAmount;

    public override void OnPickUp()
    {
        player.GetComponent<InventoryManager>().IncreaseBaseStats(InventoryManager.playerStats.criticalDamageMultp, increaseAmount);
    }

    public override void OnKill()
    { }
}
