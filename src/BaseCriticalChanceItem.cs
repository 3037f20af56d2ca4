/*
 * Sets the player's base critical chance from an arctangent curve of this item's stack count,
 * capped at 100.
 */
using UnityEngine;

public class BaseCriticalChanceItem : InventoryItem {
    public float valueIncreaseConstant;
    private float criticalChanceValue;

    public override void OnPickUp()
    {
        if (criticalChanceValue < 100)
        {
            // Example: with valueIncreaseConstant 10 and one copy, 1 + atan(0.1)*102 ≈ 11.2; the
            // curve nears 161, so the cap is needed.
            criticalChanceValue = 1 + Mathf.Atan(amountInInventory / valueIncreaseConstant) * 102;
            if (criticalChanceValue > 100)
            {
                criticalChanceValue = 100;
            }
            float currentValue = player.GetComponent<InventoryManager>().GetBaseStat(InventoryManager.playerStats.criticalChance);
            // Adding the difference leaves the base stat exactly at criticalChanceValue, replacing
            // the earlier base.
            float newvalue = criticalChanceValue - currentValue;
            player.GetComponent<InventoryManager>().IncreaseBaseStats(InventoryManager.playerStats.criticalChance, newvalue);
        }
    }

    public override void OnKill()
    {}
}
