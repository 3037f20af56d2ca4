using UnityEngine;
using System.Collections;

/// <summary>
/// Temporarily raises the digging power multiplier after a kill. Pickups set or grow the boost's
/// size and duration; a kill starts a coroutine that adds the multiplier, counts the duration down
/// frame by frame and removes it again. Further kills during a boost only restart the timer.
/// </summary>
public class TempDiggingSpeedMultpItem : InventoryItem
{
    public float startBoostDuration;
    public float boostDurationIncrease;
    public float startBoostMultp;
    public float boostMultpIncrease;

    private float currentBoostDuration;
    private float currentBoostAmount;
    private bool boostActive;
    private float boostTimeRemaining;

    public override void OnPickUp()
    {
        // A count below 2 means the first copy, so the start values apply. Example: start duration
        // 3 with an increase of 1 gives 5 seconds at the third copy.
        if (amountInInventory < 2)
        {
            currentBoostDuration = startBoostDuration;
            currentBoostAmount = startBoostMultp;
        }
        else
        {
            currentBoostDuration += boostDurationIncrease;
            currentBoostAmount += boostMultpIncrease;
        }
    }

    public override void OnKill()
    {
        if (boostActive == false)
        {
            StartCoroutine(BoostRoutine());
        }
        else
        {
            // The timer is refilled to the full duration rather than stacking a second multiplier.
            boostTimeRemaining = currentBoostDuration;
        }
    }

    private IEnumerator BoostRoutine()
    {
        boostActive = true;
        // The amount added is kept and removed afterwards, so a pickup during the boost cannot
        // leave digging power changed.
        float addedBoostAmount = currentBoostAmount;
        player.GetComponent<InventoryManager>().IncreaseMultpStats(InventoryManager.playerStats.diggingPower, addedBoostAmount);
        boostTimeRemaining = currentBoostDuration;
        // yield return null waits one frame, so the countdown subtracts each frame's delta time.
        while (boostTimeRemaining > 0)
        {
            yield return null;
            boostTimeRemaining -= Time.deltaTime;
        }
        boostActive = false;
        player.GetComponent<InventoryManager>().IncreaseMultpStats(InventoryManager.playerStats.diggingPower, -addedBoostAmount);
    }
}
