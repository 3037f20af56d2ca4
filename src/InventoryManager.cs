/*
 * Holds the player's stats and collected items and handles buying from chests and shops. Four
 * arrays indexed by playerStats keep base, multiplier, total and starting values; every base or
 * multiplier change recomputes the total as base times multiplier and pushes it to PlayerHandler.
 * Entering a chest or shop trigger remembers the object and shows its price, Update buys it when
 * the use axis is pressed with enough juice, and leaving clears it. Bought items stack into an
 * existing slot by sprite or get a new slot holding a copy of the item, whose OnPickUp applies the
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InventoryManager : MonoBehaviour {

	public RectTransform itemPanel;
	private PlayerHandler playerScript;
	public GameObject itemPrefab;
    public GameObject itemMessageObject;
	private GameObject chest;
	private bool onTopOfChest;
	private GameObject shopItem;
	private bool onTopOfShop;

    public float healtIncrease = 7f;
    public float damageIncrease = 0.3f;

	/// <summary>
	/// Chosen per player number in Awake.
	/// </summary>
	private RebindableAxis.AxisName useKey;
		
	public enum playerStats
	{
		speed,
		health,
		damage,
		diggingPower,
		criticalChance,
		criticalDamageMultp,
        healthRegeneration
	}

	/// <summary>
	/// Sized from the enum count, but Awake fills the base values by naming each stat, so a new
	/// enum value also needs a line there.
	/// </summary>
	private float[] baseStats;
	private float[] multpStats;
	private float[] totalStats;
	/// <summary>
	/// Copy of the base values taken in Awake, restored by ResetInventory.
	/// </summary>
	private float[] startingStats;

	/// <summary>
	/// One slot object per distinct item sprite; each slot's item copy is read back as child 1,
	/// after the prefab's amount text at child 0.
	/// </summary>
	public List<GameObject> inventoryItemSprites;

	/// <summary>
	/// Counts every pickup, duplicates included.
	/// </summary>
	private int totalNbrOfItems;
	public int TotalNbrOfItems {
		get
		{
			return totalNbrOfItems;
		}
	}

	private void Awake()
	{
		baseStats = new float[Enum.GetValues(typeof(playerStats)).Length];
		multpStats = new float[Enum.GetValues(typeof(playerStats)).Length];
		totalStats = new float[Enum.GetValues(typeof(playerStats)).Length];
		startingStats = new float[Enum.GetValues(typeof(playerStats)).Length];

		//grab and save starting stat values
		playerScript = GetComponent<PlayerHandler>();
		// Without a PlayerHandler every array stays zero, multipliers included.
		if(playerScript != null)
		{
			baseStats[(int)playerStats.speed] = playerScript.GetStat(playerStats.speed);
			baseStats[(int)playerStats.health] = playerScript.GetStat(playerStats.health);
			baseStats[(int)playerStats.damage] = playerScript.GetStat(playerStats.damage);
			baseStats[(int)playerStats.diggingPower] = playerScript.GetStat(playerStats.diggingPower);
			baseStats[(int)playerStats.criticalChance] = playerScript.GetStat(playerStats.criticalChance);
			baseStats[(int)playerStats.criticalDamageMultp] = playerScript.GetStat(playerStats.criticalDamageMultp);
            baseStats[(int)playerStats.healthRegeneration] = playerScript.GetStat(playerStats.healthRegeneration);
			
			// Multipliers start at 1, so each total begins equal to its base.
			for(int i = 0; i < totalStats.Length; i++)
			{
				multpStats[i] = 1f;
				totalStats[i] = baseStats[i] * multpStats[i];
                startingStats[i] = baseStats[i];
			}

            // Each player number steps four entries further in AxisName: player "1" gives 24,
            // player "2" gives 28. A non-numeric number makes int.Parse throw.
            useKey = (RebindableAxis.AxisName) ((int.Parse(playerScript._player_number) - 1) * 4  + 24 ) ;
        }
		else
		{
			Debug.Log("PlayerHandler not set in InventoryManagery");
		}

        if (itemMessageObject == null)
        {
            Debug.Log("ItemMessageObject not set in InventoryManager");
        }
	}

    private void Update()
    {
        // Any non-zero axis value counts as pressed, and juice is checked against the price on
        // every frame.
        if (onTopOfChest && RebindableInput.GetAxisRaw(useKey) != 0 &&
            GetComponent<PlayerHandler>().GetJuice() >= chest.GetComponent<BuyableItem>().GetItemPrice())
        {
            // The flag is cleared first so a held key cannot buy the same chest on the next frame.
            onTopOfChest = false;
            chest.GetComponent<ItemChest>().BuyChest(this.gameObject);
            GetComponent<PlayerHandler>().DecreaseJuice(chest.GetComponent<BuyableItem>().GetItemPrice());
            Destroy(chest);
            chest = null;
            playerScript.ChangeOverHeadText(string.Empty);
        }
        if (onTopOfShop && RebindableInput.GetAxisRaw(useKey) != 0 &&
            GetComponent<PlayerHandler>().GetJuice() >= shopItem.GetComponent<BuyableItem>().GetItemPrice())
        {
            onTopOfShop = false;
            shopItem.GetComponent<ShopItem>().BuyItem(this.gameObject);
            GetComponent<PlayerHandler>().DecreaseJuice(shopItem.GetComponent<BuyableItem>().GetItemPrice());
            // Deactivating destroys all of the shop's items, so each shop sells once.
            shopItem.transform.parent.GetComponent<ItemShop>().DeactivateShop();
            shopItem = null;
            playerScript.ChangeOverHeadText(string.Empty);
        }
    }

	public void AddToInventory(GameObject newItem)
	{
		bool isNewItem = true;
		// Slot index kept alongside the loop, relying on the panel's children being in the same
		// order as inventoryItemSprites.
		int i = 0;

		totalNbrOfItems++;

        GameObject itemMessage = Instantiate(itemMessageObject, transform.position + new Vector3(0, 0, -7), Quaternion.identity) as GameObject;
        // The item component sits on child 0 of the bought object.
        itemMessage.GetComponent<ItemMessage>().SetItemSprite(newItem.transform.GetChild(0).GetComponent<InventoryItem>().GetItemSprite());
        itemMessage.GetComponent<ItemMessage>().SetItemName(newItem.transform.GetChild(0).GetComponent<InventoryItem>().GetItemName(), newItem.transform.GetChild(0).GetComponent<InventoryItem>().GetRarity());
        itemMessage.GetComponent<ItemMessage>().SetItemDescription(newItem.transform.GetChild(0).GetComponent<InventoryItem>().GetItemDescription());

		foreach(GameObject sprite in inventoryItemSprites)
		{
			// Items are matched by sprite, so two items sharing a sprite stack as one.
			if(newItem.GetComponent<SpriteRenderer>().sprite == sprite.GetComponent<UnityEngine.UI.Image>().sprite)
			{
				sprite.transform.GetChild(1).GetComponent<InventoryItem>().IncreaseAmountInInventory();
				
				int amount = sprite.transform.GetChild(1).GetComponent<InventoryItem>().GetAmountInInventory();
				string itemAmount = string.Empty;
				itemAmount = amount.ToString();
				
				itemPanel.transform.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = itemAmount;
				
				isNewItem = false;

                // Called after the count is raised, so the item computes its effect from the new
                // stack size.
                sprite.transform.GetChild(1).GetComponent<InventoryItem>().OnPickUp();

                break;
			}
			i++;
		}

		if(isNewItem == true)
		{
			GameObject itemSlot = Instantiate(itemPrefab, itemPanel.position, Quaternion.identity) as GameObject;
			itemSlot.GetComponent<UnityEngine.UI.Image>().sprite = newItem.GetComponent<SpriteRenderer>().sprite;
			inventoryItemSprites.Add(itemSlot);
			itemSlot.transform.SetParent(itemPanel.transform);
			itemSlot.transform.position = itemPanel.transform.position;
			itemSlot.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

            // The slot keeps its own copy, so per-item state survives after the chest or shop
            // object is destroyed.
            GameObject itemSprite = Instantiate(newItem.transform.GetChild(0).gameObject, itemSlot.transform.position, Quaternion.identity) as GameObject;
			itemSprite.transform.parent = itemSlot.transform;
            // Player must be set before OnPickUp, which reads it.
            itemSlot.transform.GetChild(1).GetComponent<InventoryItem>().Player = this.gameObject;
			itemSlot.transform.GetChild(1).GetComponent<InventoryItem>().OnPickUp();
		}
    }

	private void OnTriggerEnter(Collider collider)
	{
		// The price text is decided on entry only; juice gained while standing inside does not
		// refresh it.
		if(collider.tag == "Chest")
		{
			onTopOfChest = true;
			chest = collider.gameObject;
			float price = chest.GetComponent<BuyableItem>().GetItemPrice();
			if(price > playerScript.GetJuice())
			{
				playerScript.ChangeOverHeadText("<color=#ff3030>Not enough Juice</color>\n(<color=magenta>" + price + " J</color>)");
			}
			else
			{
				playerScript.ChangeOverHeadText("Press use to unlock container (<color=magenta>" + price + " J</color>)");
			}
		}
		if(collider.tag == "Shop")
		{
			onTopOfShop = true;
			shopItem = collider.gameObject;
			float price = shopItem.GetComponent<BuyableItem>().GetItemPrice();
			if(price > playerScript.GetJuice())
			{
				playerScript.ChangeOverHeadText("<color=#ff3030>Not enough Juice</color>\n(<color=magenta>" + price + " J</color>)");
			}
			else
			{
				playerScript.ChangeOverHeadText("Press use to purchase item (<color=magenta>" + price + " J</color>)");
			}
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if(collider.tag == "Chest")
		{
			onTopOfChest = false;
			chest = null;
			playerScript.ChangeOverHeadText(string.Empty);
		}
		if(collider.tag == "Shop")
		{
			onTopOfShop = false;
			shopItem = null;
			playerScript.ChangeOverHeadText(string.Empty);
		}
	}

	public void IncreaseBaseStats(playerStats stat, float value)
	{
		// Example: base 10, multiplier 1.5, adding 2 gives a total of 18.
		baseStats[(int)stat] += value;
		CalculateTotalStat(stat);
	}

	public void IncreaseMultpStats(playerStats stat, float value)
	{
		// Multipliers add rather than multiply: +0.5 on 1 gives 1.5, and a later -0.5 returns
		// exactly to 1.
		multpStats[(int)stat] += value;
		CalculateTotalStat(stat);
	}

	private void CalculateTotalStat(playerStats stat)
	{
		totalStats[(int)stat] = baseStats[(int)stat] * multpStats[(int)stat];
		playerScript.SetStat(stat, totalStats[(int)stat]);
	}


	public float GetBaseStat(playerStats stat)
	{
		return baseStats[(int)stat];
	}

    public void LevelUp()
    {
        // Each level-up adds fixed base amounts, 7 health and 0.3 damage by default.
        IncreaseBaseStats(playerStats.health, healtIncrease);
        IncreaseBaseStats(playerStats.damage, damageIncrease);
    }

    /// <summary>
    /// Restores player stats, and the base and multiplier values that the next item builds on.
    /// </summary>
    public void ResetInventory()
    {
        // The slot objects themselves are destroyed by ItemCanvas below, taking their item copies
        // and stack counts with them.
        inventoryItemSprites.Clear();
        totalNbrOfItems = 0;

        for (int i = 0; i < totalStats.Length; i++)
        {
            baseStats[i] = startingStats[i];
            multpStats[i] = 1f;
            totalStats[i] = startingStats[i];
        }

        itemPanel.transform.parent.GetComponent<ItemCanvas>().ResetItemPanel();

        // Stats are pushed directly because CalculateTotalStat is not called during the reset.
        playerScript.SetStat(playerStats.speed, startingStats[(int)playerStats.speed]);
        playerScript.SetStat(playerStats.health, startingStats[(int)playerStats.health]);
        playerScript.SetStat(playerStats.damage, startingStats[(int)playerStats.damage]);
        playerScript.SetStat(playerStats.diggingPower, startingStats[(int)playerStats.diggingPower]);
        playerScript.SetStat(playerStats.criticalChance, startingStats[(int)playerStats.criticalChance]);
        playerScript.SetStat(playerStats.criticalDamageMultp, startingStats[(int)playerStats.criticalDamageMultp]);
        playerScript.SetStat(playerStats.healthRegeneration, startingStats[(int)playerStats.healthRegeneration]);
    }

	public void OnBasicAttack()
	{}

	public void OnAttack()
	{}

	public void OnHit()
	{}

	public void OnCrit()
	{}

	public void OnKill()
	{
		// Forwards the kill to each slot's item copy.
		foreach(GameObject sprite in inventoryItemSprites)
		{
			sprite.transform.GetChild(1).GetComponent<InventoryItem>().OnKill();
		}
	}

	public void OnDamage()
	{}
}
