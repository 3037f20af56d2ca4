using UnityEngine;

/// <summary>
/// Shop slot that picks a random-rarity item of a given category and sets its price, tint and
/// displayed sprite. Base prices of 30, 50 and 120 are scaled by a progression factor from
/// GameManager.timesTeleported and rounded. Buying hands the item to the player's inventory;
/// InventoryManager charges the price and closes the shop.
/// </summary>
public class ShopItem : BuyableItem {

	private float commonPrice = 30;
	private float unCommonPrice = 50;
	private float rarePrice = 120;
    private float priceProgress;

    public float progressionAmount = 0.1f;
    public float priceProgressionMultiplier = 1f;
    public bool exponentialPriceProgression = true;

	public void SetShopItem(InventoryItem.ItemCategory category)
	{
        if (exponentialPriceProgression)
        {
            // Example: defaults with two teleports give 1 + 0.2*0.2 + 0.08 = 1.12, so prices
            // become 33.6, 56 and 134.4, rounded to 34, 56 and 134.
            priceProgress = 1 + progressionAmount * GameManager.timesTeleported * (progressionAmount * GameManager.timesTeleported) * priceProgressionMultiplier + (0.04f * GameManager.timesTeleported);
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

		_item = GameManager.GetItem(category, InventoryItem.ItemRarity.random,true);
		_rarity = _item.transform.GetChild(0).GetComponent<InventoryItem>().GetRarity();

		if(_rarity == InventoryItem.ItemRarity.common)
		{
			itemPrice = commonPrice;
			// The tints match the rarity colors used for item names in ItemMessage.
			transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(220,255,220,255);
		}
		else if(_rarity == InventoryItem.ItemRarity.uncommon)
		{
			itemPrice = unCommonPrice;
			transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(128,128,255,255);
		}
		else if(_rarity == InventoryItem.ItemRarity.rare)
		{
			itemPrice = rarePrice;
			transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255,128,128,255);
		}

		// The slot displays the chosen item's own sprite.
		GetComponent<SpriteRenderer>().sprite = _item.GetComponent<SpriteRenderer>().sprite;
	}

	public void BuyItem(GameObject player)
	{
		player.GetComponent<InventoryManager>().AddToInventory(_item);
	}
}
