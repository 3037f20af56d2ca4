/*
 * Each pickup adds increaseAmount to the player's base health; kills do nothing.
 */
using UnityEngine;

public class BaseHealthItem : InventoryItem
{
    public float increaseAmount;

    public override void OnPickUp()
    {
        player.GetComponent<InventoryManager>().IncreaseBaseStats(InventoryManager.playerStats.health, increaseAmount);
    }

    public override void OnKill()
    {}
}
