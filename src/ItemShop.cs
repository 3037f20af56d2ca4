using UnityEngine;

/// <summary>
/// Fills three shop slots with items from three different categories. Start takes the category
/// values, drops the last, random, and shuffles the rest so each child ShopItem gets a distinct
/// category in random order. Buying one item deactivates the whole shop.
/// </summary>
public class ItemShop : MonoBehaviour {

	private InventoryItem.ItemCategory[] allCategories;

	public InventoryItem.ItemCategory category1;
	public InventoryItem.ItemCategory category2;
	public InventoryItem.ItemCategory category3;

    public Sprite deactivatedSprite;

	// Use this for initialization
	void Start () {
		allCategories = (InventoryItem.ItemCategory[])System.Enum.GetValues(typeof(InventoryItem.ItemCategory));
		// Keeping the first three removes random, the last enum value.
		System.Array.Resize<InventoryItem.ItemCategory>(ref allCategories, 3);

		SetUpShop();
	}

	private void SetUpShop()
	{
		RandomizeCategories();

		RandomizeCategories();
		category1 = allCategories[0];
		transform.GetChild(0).GetComponent<ShopItem>().SetShopItem(category1);
 
		category2 = allCategories[1];
		transform.GetChild(1).GetComponent<ShopItem>().SetShopItem(category2);
 
		category3 = allCategories[2];
		transform.GetChild(2).GetComponent<ShopItem>().SetShopItem(category3);
    }

	private void RandomizeCategories()
	{
		// Fisher–Yates shuffle; Random.Range with integers excludes the maximum, so i + 1 lets an
		// entry stay in place.
		for ( int i = allCategories.Length - 1; i > 0; i-- ) 
		{
			int r = Random.Range(0, i + 1);
			InventoryItem.ItemCategory tmp = allCategories[i];
			allCategories[i] = allCategories[r];
			allCategories[r] = tmp;
		}
	}

    public void DeactivateShop()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
            GetComponent<SpriteRenderer>().sprite = deactivatedSprite;
        }
    }
}
