/*
 * Checks item generation, crystals, experience, chests, shops, the inventory and item stats
 * against a running game. Most tests call StartGame from the HostTest base, put prefabs at offsets
 * from the player with Place, drive input with command strings passed to Run, and read the scene
 * text back with Take after a "show" command. A bare Take() empties what has been collected so
 * far, so the next Take holds only the output of the steps under test. The helpers at the top read
 * what the asserts need: the player's inventory, one stat, the overhead prompt and the newest item
 * message. KillAMonster is shared by the experience and digging-boost tests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue: juice, XP, chests, shops, inventory and items work from the host.
public class LootTests : HostTest
{
    /// <summary>
    /// Looked up on each access rather than cached, so it always reads the InventoryManager of
    /// whatever player object the base currently holds.
    /// </summary>
    InventoryManager inventory
    {
        get { return player.GetComponent<InventoryManager>(); }
    }

    // A monster two units right of the player, shot with the pistol until it dies.
    void KillAMonster(float experienceReward = 0f)
    {
        // Placed two units right of the player, which is also where the aim below points.
        EnemyBasicSkills monster = Place<EnemyBasicSkills>(Prefabs.BasicMelee, 2f, 0f);
        Run("1");
        // The default of 0 leaves the monster's own reward as it is. Only a positive value
        // replaces it, and only after the first Run.
        if (experienceReward > 0f)
            monster.experienceReward = experienceReward;
        // WorldToScreenPoint turns the monster's world position into screen pixels, which the
        // "mouse" command takes as x and y.
        Vector3 aim = Camera.main.WorldToScreenPoint(monster.transform.position);
        Run("mouse " + aim.x + " " + aim.y);
        // At most 30 bursts of fire, and the loop stops as soon as hit points reach 0. A monster
        // that is never hit ends in the assert below failing, not in an endless loop.
        for (int i = 0; i < 30 && monster._hitPoints > 0f; i++)
            Run("10 Mouse0");
        Assert.True(monster._hitPoints <= 0f);
    }

    /// <summary>
    /// A thin wrapper over player.GetStat, so the asserts read as Stat(...) with the stat enum.
    /// </summary>
    float Stat(InventoryManager.playerStats stat)
    {
        return player.GetStat(stat);
    }

    static string OverHeadText()
    {
        // Returns the Text of the first child of the overhead canvas clone. The chest and shop
        // tests expect it to be empty once a purchase is made.
        return GameObject.Find("OverHeadTextCanvas(Clone)").transform.GetChild(0).GetComponent<Text>().text;
    }

    static GameObject LastItemMessage()
    {
        // FindLast takes the last matching object in the array Unity returns, which the inventory
        // test uses as the newest item message.
        return System.Array.FindLast(GameObject.FindGameObjectsWithTag("Untagged"), go => go.name == "ItemMessage(Clone)");
    }

    static Color NameColour(GameObject message)
    {
        // The item name is the Text on the message's second child, and its colour shows the item's
        // rarity.
        return message.transform.GetChild(1).GetComponent<Text>().color;
    }

    [Fact]
    public void B4_GetItem_PicksByCategoryAndRarityFromAllItems()
    {
        // One Run lets the GameManager start, so GameManager.instance and allItems exist before
        // the lookups.
        Run("1");
        GameObject[] all = GameManager.instance.allItems;
        // Covers every pair of the first three categories and rarities, nine requests in all. Each
        // returned item must come from allItems, and its first child's InventoryItem must carry
        // the category and rarity that were asked for.
        for (int c = 0; c < 3; c++)
        {
            for (int r = 0; r < 3; r++)
            {
                GameObject item = GameManager.GetItem((InventoryItem.ItemCategory)c, (InventoryItem.ItemRarity)r, true);
                InventoryItem inner = item.transform.GetChild(0).GetComponent<InventoryItem>();
                Assert.Contains(item, all);
                Assert.Equal((InventoryItem.ItemCategory)c, inner.category);
                Assert.Equal((InventoryItem.ItemRarity)r, inner.rarity);
            }
        }

        // A random rarity: 10 % rare, 30 % uncommon, the rest common.
        int[] counts = new int[3];
        // A thousand draws with no arguments, counted by rarity index: 0 common, 1 uncommon, 2
        // rare.
        for (int i = 0; i < 1000; i++)
            counts[(int)GameManager.GetItem().transform.GetChild(0).GetComponent<InventoryItem>().rarity]++;
        // The windows sit around the expected counts: rare 100 ± 30, uncommon 300 ± 40, common 600
        // ± 50.
        Assert.InRange(counts[2], 70, 130);
        Assert.InRange(counts[1], 260, 340);
        Assert.InRange(counts[0], 550, 650);
    }

    [Fact]
    public void C10_Crystal_WalkingOntoOneAddsJuiceThatFliesToTheCounterAndDrains()
    {
        StartGame();
        // Placed 1.5 units right of the player, so the walk of "30 D" below reaches it. The Take()
        // that follows discards earlier output.
        Transform crystal = Place<Transform>(Prefabs.Crystal, 1.5f, 0f);
        Take();
        Run("30 D", "show");
        string shown = Take();
        Assert.Contains("/PopUpCanvas(Clone)/Text: +25 J", shown);
        // The juice is shown already raised by the crystal's +25, and the box collider is off, so
        // the crystal cannot be picked up a second time.
        Assert.Contains("/PlayerInfoCanvas/Juice/Text: <color=magenta>124.9</color> JUICE", shown);
        Assert.False(crystal.GetComponent<BoxCollider>().enabled);

        // It flies to the counter, goes, and the counter pulses.
        for (int i = 0; i < 300 && crystal != null; i++)
            Run("1");
        Assert.True(crystal == null);
        Run("1");
        // The scale of the juice icon's parent above 1 is the pulse.
        Assert.True(player._crystalImageTR.parent.localScale.x > 1f);

        Run("30", "show");
        // After 30 more steps the counter has gone down from 124.9 to 124.7, which is the drain.
        Assert.Contains("/PlayerInfoCanvas/Juice/Text: <color=magenta>124.7</color> JUICE", Take());
    }

    [Fact]
    public void C12_Kill_FillsTheXpBarAndLevelsUpCarryingTheOverflow()
    {
        StartGame();
        // Level 1 needs 100 XP, level 2 then 111: a kill worth 150 levels up once and carries 50.
        KillAMonster(150f);
        Run("1", "show");
        string shown = Take();
        Assert.Contains("/PlayerInfoCanvas/PlayerLevel: 2", shown);
        Assert.Contains("/PopUpCanvas(Clone)/Text: LEVEL UP", shown);
        Assert.Equal(50f, player.xp);
        Assert.Equal(50f / 111f, player.experienceImage.fillAmount, 4);
        // The level-up also raises health to 107 and damage to 10.3, and the kill is counted once.
        Assert.Equal(107f, Stat(InventoryManager.playerStats.health), 3);
        Assert.Equal(10.3f, Stat(InventoryManager.playerStats.damage), 3);
        Assert.Equal(1, player.TotalKills);
    }

    [Fact]
    public void C13_Chest_TheUseKeyWithEnoughJuiceBuysIt()
    {
        StartGame();
        // The chest sits where the walk of "30 D" ends, so its prompt shows in the overhead text.
        Transform chest = Place<Transform>(Prefabs.Chest, 1.5f, 0f);
        Run("30 D", "show");
        // The price is read from the chest itself, so these asserts hold for any price the chest
        // has rolled.
        float price = chest.GetComponent<ItemChest>().GetItemPrice();
        GameObject item = chest.GetComponent<ItemChest>()._item;
        Assert.Contains("/OverHeadTextCanvas(Clone)/Text: Press 'E' to unlock container (<color=magenta>" + price + " J</color>)", Take());
        float juice = player.GetJuice();

        // Pressing E destroys the chest and spends its price, compared to one decimal place. The
        // bought item's sprite appears in the first inventory slot.
        Run("1 E", "1");
        Assert.True(chest == null);
        Assert.Equal(juice - price, player.GetJuice(), 1);
        Assert.Equal(1, inventory.TotalNbrOfItems);
        Assert.Same(item.GetComponent<SpriteRenderer>().sprite, inventory.itemPanel.GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal("", OverHeadText());
    }

    [Fact]
    public void C13_Chest_WithoutEnoughJuiceSaysSoAndTheUseKeyBuysNothing()
    {
        StartGame();
        // Removing 95 juice first leaves too little for the chest, so the prompt shows the red
        // warning line.
        player.DecreaseJuice(95f);
        Transform chest = Place<Transform>(Prefabs.Chest, 1.5f, 0f);
        Run("30 D", "show");
        float price = chest.GetComponent<ItemChest>().GetItemPrice();
        Assert.Contains("/OverHeadTextCanvas(Clone)/Text: <color=#ff3030>Not enough Juice</color>\\n(<color=magenta>" + price + " J</color>)", Take());
        float juice = player.GetJuice();

        // E changes nothing here: the chest survives, juice is unchanged and the inventory stays
        // empty.
        Run("1 E", "1");
        Assert.True(chest != null);
        Assert.Equal(juice, player.GetJuice(), 1);
        Assert.Equal(0, inventory.TotalNbrOfItems);
    }

    [Fact]
    public void C14_Shop_BuyingFromAStandSpendsJuiceAddsTheItemAndClosesTheShop()
    {
        StartGame();
        // Placed six units up, so the walk of "30 D" below does not reach the shop until it is
        // moved.
        ItemShop shop = Place<ItemShop>(Prefabs.Shop, 0f, 6f);
        Run("1");
        InventoryItem.ItemCategory[] categories = { shop.category1, shop.category2, shop.category3 };
        // The stand price indexed by rarity: common 30, uncommon 50, rare 120.
        float[] prices = { 30f, 50f, 120f };
        ShopItem cheapest = null;
        for (int i = 0; i < 3; i++)
        {
            ShopItem stand = shop.transform.GetChild(i).GetComponent<ShopItem>();
            InventoryItem offered = stand._item.transform.GetChild(0).GetComponent<InventoryItem>();
            Assert.Equal(categories[i], offered.category);
            Assert.Equal(prices[(int)offered.rarity], stand.GetItemPrice());
            // Each stand shows the sprite of the item it offers.
            Assert.Same(stand._item.GetComponent<SpriteRenderer>().sprite, stand.GetComponent<SpriteRenderer>().sprite);
            // !cheapest uses UnityEngine.Object's bool conversion, so the first stand is always
            // taken. After that, only a strictly lower price replaces it, and a tie keeps the
            // earlier stand.
            if (!cheapest || stand.GetItemPrice() < cheapest.GetItemPrice())
                cheapest = stand;
        }

        // The shop moved so that its cheapest stand lies 1.5 units right of the player, then walked onto.
        shop.transform.position += player.transform.position + new Vector3(1.5f, 0f, 0f) - cheapest.transform.position;
        Take();
        Run("30 D", "show");
        float price = cheapest.GetItemPrice();
        GameObject item = cheapest._item;
        Assert.Contains("/OverHeadTextCanvas(Clone)/Text: Press 'E' to purchase item (<color=magenta>" + price + " J</color>)", Take());
        float juice = player.GetJuice();

        // The purchase removes every stand, so childCount is 0, and it switches the shop to its
        // deactivated sprite.
        Run("1 E", "1");
        Assert.Equal(juice - price, player.GetJuice(), 1);
        Assert.Same(item.GetComponent<SpriteRenderer>().sprite, inventory.itemPanel.GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal(0, shop.transform.childCount);
        Assert.Same(shop.deactivatedSprite, shop.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("", OverHeadText());
    }

    [Fact]
    public void C14_Shop_ItsThreeStandsOfferThreeCategories()
    {
        StartGame();
        // Twenty shops, each drawing its own categories. If a shop could repeat a category, a draw
        // with fewer than three distinct ones would be likely to turn up here.
        ItemShop[] shops = new ItemShop[20];
        for (int i = 0; i < shops.Length; i++)
            shops[i] = Place<ItemShop>(Prefabs.Shop, 0f, 6f);
        Run("1");
        foreach (ItemShop shop in shops)
            Assert.Equal(3, new HashSet<InventoryItem.ItemCategory> { shop.category1, shop.category2, shop.category3 }.Count);
    }

    [Fact]
    public void C15_Inventory_NewItemTakesASlotAndTheSameItemRaisesItsCount()
    {
        StartGame();
        // Elements 0 and 5 of Prefabs.AllItems are the boots and the rounds.
        GameObject boots = Prefabs.AllItems[0], rounds = Prefabs.AllItems[5];
        inventory.AddToInventory(boots);
        Run("1", "show");
        string shown = Take();
        Assert.Contains("/ItemMessage(Clone)/Name: Light boots", shown);
        Assert.Contains("/ItemMessage(Clone)/Description: +0.5 speed", shown);
        // The boots' message name is drawn in (220, 255, 220) in this test. The rare rounds
        // further down use (255, 128, 128).
        Assert.Equal((Color)new Color32(220, 255, 220, 255), NameColour(LastItemMessage()));
        Assert.Equal(1, inventory.itemPanel.childCount);
        Assert.Same(boots.GetComponent<SpriteRenderer>().sprite, inventory.itemPanel.GetChild(0).GetComponent<Image>().sprite);

        // A second pair of boots raises the first slot's count to 2 and adds no slot.
        inventory.AddToInventory(boots);
        Run("1", "show");
        Assert.Contains("/ItemCanvas/ItemPanel/InventorySlot(Clone)/Amount: 2", Take());
        Assert.Equal(1, inventory.itemPanel.childCount);

        // Another item takes a second slot; its message is in the rare colour.
        inventory.AddToInventory(rounds);
        Run("1");
        Assert.Equal(2, inventory.itemPanel.childCount);
        Assert.Same(rounds.GetComponent<SpriteRenderer>().sprite, inventory.itemPanel.GetChild(1).GetComponent<Image>().sprite);
        Assert.Equal((Color)new Color32(255, 128, 128, 255), NameColour(LastItemMessage()));
        // The total is three: two boots and one rounds.
        Assert.Equal(3, inventory.TotalNbrOfItems);
    }

    [Fact]
    public void C16_C17_EachItemChangesItsStat()
    {
        StartGame();
        GameObject[] items = Prefabs.AllItems;
        inventory.AddToInventory(items[0]);
        // The boots' +0.5 takes speed to 3.5, and the same value reaches the player's own _speed
        // field.
        Assert.Equal(3.5f, Stat(InventoryManager.playerStats.speed), 3);
        Assert.Equal(3.5f, player._speed, 3);
        inventory.AddToInventory(items[1]);
        Assert.Equal(5f, Stat(InventoryManager.playerStats.diggingPower), 3);
        inventory.AddToInventory(items[3]);
        Assert.Equal(12f, Stat(InventoryManager.playerStats.damage), 3);
        inventory.AddToInventory(items[5]);
        Assert.Equal(3f, Stat(InventoryManager.playerStats.criticalDamageMultp), 3);

        // Crit chance follows 1 + atan(n / 10) * 102 of the stack count n, replacing the base 5.
        inventory.AddToInventory(items[4]);
        // With one copy, 1 + atan(0.1) × 102 ≈ 1 + 0.0997 × 102 ≈ 11.17. With two copies, 1 +
        // atan(0.2) × 102 ≈ 21.13.
        Assert.Equal(1f + Mathf.Atan(0.1f) * 102f, Stat(InventoryManager.playerStats.criticalChance), 3);
        inventory.AddToInventory(items[4]);
        Assert.Equal(1f + Mathf.Atan(0.2f) * 102f, Stat(InventoryManager.playerStats.criticalChance), 3);

        // Max health rises and health keeps its ratio: 60 of 100 becomes 66 of 110.
        player.HitPlayer(40f, "test");
        inventory.AddToInventory(items[6]);
        Assert.Equal(110f, Stat(InventoryManager.playerStats.health), 3);
        // The ratio is kept: 60 / 100 × 110 = 66, and the bar stays at 0.6.
        Assert.Equal(66f, player._health, 3);
        Assert.Equal(0.6f, player._healthImage.fillAmount, 3);

        // After a reset the stats start again from the player's own: boots give 3.5 speed, a level 107 health.
        inventory.ResetInventory();
        inventory.AddToInventory(items[0]);
        inventory.LevelUp();
        Assert.Equal(3.5f, Stat(InventoryManager.playerStats.speed), 3);
        Assert.Equal(107f, Stat(InventoryManager.playerStats.health), 3);
    }

    [Fact]
    public void C17_RegenerationItem_RaisesTheRegenerationRate()
    {
        StartGame();
        // The player is damaged first, so regeneration has room to add health without reaching the
        // maximum.
        player.HitPlayer(50f, "test");
        float health = player._health;
        inventory.AddToInventory(Prefabs.AllItems[7]);
        Assert.Equal(1.83333f, Stat(InventoryManager.playerStats.healthRegeneration), 3);
        Run("30");
        // The assert expects 30 steps to add half of the rate: 0.5 × 1.83333 ≈ 0.917 health,
        // checked to two decimals.
        Assert.Equal(health + 0.5f * 1.83333f, player._health, 2);
    }

    [Fact]
    public void C17_DiggingBoost_AKillBoostsDiggingForAWhileAndTakesAwayWhatItAdded()
    {
        StartGame();
        GameObject drill = Prefabs.AllItems[2];
        inventory.AddToInventory(drill);
        // One drill and one kill: digging power reads 8 during the boost. The end of the test
        // shows the power without the boost to be 4.
        KillAMonster();
        Assert.Equal(8f, Stat(InventoryManager.playerStats.diggingPower), 3);

        // A second copy picked up during the boost makes the next boost bigger, not this one's end.
        inventory.AddToInventory(drill);
        // After 300 steps the boost has ended and only the 4 it added is taken away. The second
        // drill, picked up mid-boost, leaves the result at 4 instead of lowering it.
        Run("300");
        Assert.Equal(4f, Stat(InventoryManager.playerStats.diggingPower), 3);
    }
}
