/*
 * Item, rarity and price shared by chests and shop items.
 */
using UnityEngine;

public class BuyableItem : MonoBehaviour {

	public GameObject _item;
	public InventoryItem.ItemRarity _rarity;
	public float itemPrice;

	public float GetItemPrice()
	{
		return itemPrice;
	}
}
