/*
 * Chest that picks a random item when created and sets its price and sprite from that item's
 * rarity. The three inspector prices are scaled by a progression factor from
 * GameManager.timesTeleported and rounded. Buying hands the item to the player's inventory and
 * plays a sound; InventoryManager charges the price and destroys the chest.
 */
using UnityEngine;

public class ItemChest : BuyableItem {

	public Sprite[] chestSprites;

	public float commonPrice;
	public float unCommonPrice;
	public float rarePrice;

    private float priceProgress;
    public float progressionAmount = 0.1f;
    public float priceProgressionMultiplier = 1f;
    public bool exponentialPriceProgression = true;

	// Use this for initialization
	void Start () {

        if (exponentialPriceProgression)
        {
            // Example: progressionAmount 0.1, three teleports, multiplier 1 gives 1 + 0.3*0.3 +
            // 0.12 = 1.21, so a common price of 30 becomes 36.3 and rounds to 36; the linear
            // branch would give 1.3.
            priceProgress = 1f + progressionAmount * GameManager.timesTeleported * (progressionAmount * GameManager.timesTeleported) * priceProgressionMultiplier + (0.04f * GameManager.timesTeleported);
        }
        else
        {
            priceProgress = 1f + progressionAmount * GameManager.timesTeleported * priceProgressionMultiplier;
        }

        commonPrice *= priceProgress;
        unCommonPrice *= priceProgress;
        rarePrice *= priceProgress;

        commonPrice = Mathf.RoundToInt(commonPrice);
        unCommonPrice = Mathf.RoundToInt(unCommonPrice);
        rarePrice = Mathf.RoundToInt(rarePrice);

		_item = GameManager.GetItem(InventoryItem.ItemCategory.random, InventoryItem.ItemRarity.random,true);
		_rarity = _item.transform.GetChild(0).GetComponent<InventoryItem>().GetRarity();

		// chestSprites is indexed by rarity: 0 common, 1 uncommon, 2 rare.
		if(_rarity == InventoryItem.ItemRarity.common)
		{
			itemPrice = commonPrice;
			GetComponent<SpriteRenderer>().sprite = chestSprites[0];
		}
		else if(_rarity == InventoryItem.ItemRarity.uncommon)
		{
			itemPrice = unCommonPrice;
			GetComponent<SpriteRenderer>().sprite = chestSprites[1];
		}
		else if(_rarity == InventoryItem.ItemRarity.rare)
		{
			itemPrice = rarePrice;
			GetComponent<SpriteRenderer>().sprite = chestSprites[2];
		}
	}

	public void BuyChest(GameObject player)
	{
		player.GetComponent<InventoryManager>().AddToInventory(_item);
		// Volume 0.7 for the unlock sound.
		GameManager.effectsAudioSource.PlayOneShot(GameManager.effectSounds[22],0.7f);
	}

}
