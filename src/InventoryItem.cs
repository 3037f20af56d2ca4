using UnityEngine;

/// <summary>
/// Base for pickup items, holding their category, rarity, text and stack count. Subclasses react to
/// pickups and kills. InventoryManager sets Player on its own copy of the item, then calls OnPickUp
/// after each count change and OnKill on each kill.
/// </summary>
public abstract class InventoryItem : MonoBehaviour
{
    public enum ItemCategory
    {
		movement,
        damage,
        health,
        random
    }
     
    public enum ItemRarity
    {
		common,
		uncommon,
		rare,
        random
    }

    public ItemCategory category;
    public ItemRarity rarity;
    public string itemName;
    public string itemDescription;

    /// <summary>
    /// Starts at 1 because the first copy counts itself; stacking raises it before OnPickUp runs.
    /// </summary>
    protected int amountInInventory = 1;
    /// <summary>
    /// Must be assigned through Player before OnPickUp, since subclasses read it there.
    /// </summary>
    protected GameObject player;

    public abstract void OnPickUp();
    public abstract void OnKill();

    public void IncreaseAmountInInventory()
    {
        amountInInventory++;
    }

    public int GetAmountInInventory()
    {
        return amountInInventory;
    }

    public ItemCategory GetCategory()
    {
        return category;
    }

    public ItemRarity GetRarity()
    {
        return rarity;
    }

    public Sprite GetItemSprite()
    {
        // The item component lives on a child of the object carrying the SpriteRenderer.
        return transform.parent.GetComponent<SpriteRenderer>().sprite;
    }

    public string GetItemName()
    {
        return itemName;
    }

    public string GetItemDescription()
    {
        return itemDescription;
    }

    public GameObject Player
    {
        set
        {
            player = value;
        }
    }
}
