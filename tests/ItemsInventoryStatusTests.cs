/*
 * Checks what becomes of an item once the player holds it: eating, burning, keeping and dropping.
 * It also covers the backpack and chest screens, overnight spoiling, wild-item despawn, the HUD
 * lines and the status line. Held spawns an item at the player, makes it closestItem and sets the
 * interacting state, which is how a pickup leaves things. Eat, Burn and Drop then call
 * GameManager's item methods directly rather than clicking buttons. The other tests drive the game
 * with Play.Run and Play.More and read GameManager fields, TrashManager's count and the sprite
 * names in the slots.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Items, the backpack and the home chest, the status line and the HUD.
public class ItemsInventoryStatusTests
{
    /// <summary>
    /// Re-read on each use, so a new Play.Run is seen through the current instance.
    /// </summary>
    static GameManager G { get { return GameManager.Instance; } }
    /// <summary>
    /// A spawn point far from the player, used for items sent straight into the backpack or chest
    /// so nothing lands where the player stands.
    /// </summary>
    static readonly Vector3 Away = new Vector3(999f, -999f, 999f);

    // an item of the table held up in the item panel, as a pickup leaves it
    static ItemInfo Held(string file, bool wild = false)
    {
        // The fifth argument marks the item as wild.
        Transform t = G.itemManager.SpawnItem(file, G.player.position, false, false, wild);
        G.closestItem = t;
        // The item methods act on closestItem while the game is interacting, so both are set as a
        // pickup would set them.
        G.curState = GameManager.GameState.interacting;
        return t.GetComponent<ItemInfo>();
    }

    static void Eat(string file) { Held(file); G.EatItem(); }

    static void Burn(string file, bool wild = false) { Held(file, wild); G.BurnItem(); }

    // the change in luck a drop makes
    static float Drop(string file)
    {
        // Only the luck change across DropItem itself is measured; Held adds none.
        Held(file);
        float luck = G.luck;
        G.DropItem();
        return G.luck - luck;
    }

    /// <summary>
    /// Reads the sprite name of the i-th slot's Image; a slot without an Image throws.
    /// </summary>
    static string Slot(Transform slots, int i) { return slots.GetChild(i).GetComponent<Image>().sprite.name; }

    [Fact]
    public void PickUpShowsTheItemThenBurnKeepAndEatWorkFromTheButtons()
    {
        // The show command's output holds the panel's text for the item just picked up.
        Assert.Contains("item: Broken Bottle - Mind the edges.", Play.Run("click Button start", "wait 5", "press E", "show"));
        Transform bottle = G.closestItem;
        int trash = TrashManager.Instance.trashCount;
        Play.More("click burnButton");
        // Unity's == reports a destroyed object as null, so this confirms the bottle was removed.
        Assert.True(bottle == null);
        Assert.Equal(68, G.incineratorCharges);
        // One burn of the bottle adds 0.3 + 1 / 0.4 = 2.8.
        Assert.Equal(0.3f + 1f / 0.4f, G.trashBurnedToday, 3);
        Assert.Equal(trash - 1, TrashManager.Instance.trashCount);
        // The coin to the right is kept, and the next item ahead is eaten from the panel.
        Play.More("hold D 0.2", "press E", "click keepButton", "hold W 1", "press E", "click eatButton");
        Assert.Equal(new[] { "Lucky Coin" }, G.invItems.Select(i => i.name));
        Assert.Equal(1, G.hasEatenToday);
    }

    [Fact]
    public void EatingFeedsCuresOrDoesNothingByThePoisonValue()
    {
        Play.Run("click Button start", "wait 5");
        Eat("item_meatPie");
        Assert.Equal(2, G.hasEatenToday); // clean food counts its value rounded up
        G.municipalCredits = 15f;
        Eat("item_breadCrust");
        Assert.Equal(7, G.hasEatenToday); // under 20 credits a meal counts 5
        G.municipalCredits = 80f;
        G.sick = 2;
        Eat("item_clearTonic");
        Assert.Equal(0, G.sick); // -2 cures
        Eat("item_pebble");
        Assert.Equal(7, G.hasEatenToday); // -3 nothing
        G.sick = 1;
        Eat("item_breadCrust");
        Assert.Equal(1, G.sick); // eating while sick feeds nothing
        Assert.Equal(7, G.hasEatenToday);
        // Twelve tries let both outcomes of the fish bones appear.
        for (int i = 0; i < 12; i++)
        {
            // Sickness is reset each time, because eating while sick feeds nothing and would hide
            // the result.
            G.sick = 0;
            int before = G.hasEatenToday;
            Eat("item_fishBones");
            Assert.Equal(0, G.sick);
            Assert.Contains(G.hasEatenToday - before, new[] { 0, 2 }); // 1 may upset the stomach, or counts 2
        }
    }

    [Fact]
    public void PoisonVomitsLaterAndAGlowingMushroomSwitchesToFirstPerson()
    {
        Play.Run("click Button start", "wait 5");
        float gender = G.genderDeath;
        // Rat poison does not make the player sick at once.
        Eat("item_ratPoison");
        Assert.Equal(0, G.sick);
        Eat("item_glowingMushroom");
        Assert.True(G.willSwitchToFP);
        // After 26 seconds the switch has happened, and vomit pools lie in the world.
        Play.More("wait 26");
        Assert.True(G.firstPerson);
        int pools = Object.FindObjectsOfType<ItemInfo>().Count(i => i.name == "Pool of Vomit");
        Assert.True(pools > 0);
        Assert.True(G.genderDeath <= gender - 10f * pools); // each drop costs 10
    }

    [Fact]
    public void BurnPaysMoreForCheapWildTrashAndIsRefusedForQuestItemsAndAFlatBattery()
    {
        Play.Run("click Button start", "wait 5");
        int trash = TrashManager.Instance.trashCount;
        Burn("item_vomit", true);
        // Wild vomit adds 0.3 + 1 / 0.3 ≈ 3.63.
        Assert.Equal(0.3f + 1f / 0.3f, G.trashBurnedToday, 3);
        Burn("item_meatPie", true);
        Burn("item_meatPie");
        // The two pies, one wild and one not, add 1.3 between them.
        Assert.Equal(0.3f + 1f / 0.3f + 1.3f, G.trashBurnedToday, 3);
        // Three burns lower the trash count by two, so only the wild items count against it.
        Assert.Equal(trash - 2, TrashManager.Instance.trashCount);
        // Three burns leave 66 charges where one left 68.
        Assert.Equal(66, G.incineratorCharges);

        ItemInfo note = Held("item_treasureNote");
        // The short wait lets the burn button's text update before it is read.
        Play.More("wait 0.1");
        G.BurnItem();
        Assert.Equal("probably shouldn't burn ..", G.incinerateButtonText.text);
        Assert.True(note != null);
        // A refused burn leaves the item in place and uses no charge.
        Assert.Equal(66, G.incineratorCharges);
        G.incineratorCharges = 0;
        ItemInfo pie = Held("item_meatPie");
        Play.More("wait 0.1");
        G.BurnItem();
        Assert.Equal("low battery", G.incinerateButtonText.text);
        Assert.True(pie != null);

        G.incineratorCharges = 10;
        // Two gold coins are among the four burns, so only three kinds of currency are burned so
        // far.
        foreach (string money in new[] { "item_goldCoin", "item_crystalFish", "item_silverShell", "item_goldCoin" }) Burn(money);
        Assert.False(G.steamSc.achievements[34].m_bAchieved);
        Burn("item_municipalScrip");
        // Scrip is the fourth distinct kind. The repeated coin is not counted again, and the
        // achievement unlocks at four kinds.
        Assert.Equal(4, G.currencyBurned.Count);
        Assert.True(G.steamSc.achievements[34].m_bAchieved);
    }

    [Fact]
    public void KeepAddsTheLuckOnceAndAFullBackpackTakesNoTenth()
    {
        Play.Run("click Button start", "wait 5");
        float luck = G.luck;
        ItemInfo coin = Held("item_luckyCoin");
        G.KeepItem();
        // The same coin is offered again, so the luck check below also shows a second keep adds
        // nothing.
        G.closestItem = coin.transform;
        G.curState = GameManager.GameState.interacting;
        G.KeepItem();
        // The coin's luck is added once, 15 / 4.5 ≈ 3.33.
        Assert.Equal(luck + 15f / 4.5f, G.luck, 3);
        Assert.Single(G.invItems);
        // Eight pebbles fill the backpack to nine.
        for (int i = 0; i < 8; i++) G.itemManager.SpawnItem("item_pebble", Away, false, true);
        ItemInfo bottle = Held("item_brokenBottle");
        Play.More("wait 0.1");
        Assert.Equal("no room", G.keepButtonText.text);
        G.KeepItem();
        Assert.Equal(9, G.invItems.Count);
        // The refused bottle is not held, and the panel stays open.
        Assert.False(bottle.held);
        Assert.Equal(GameManager.GameState.interacting, G.curState);
        // an item taken out of the full backpack goes back in
        G.closestItem = coin.transform;
        G.KeepItem();
        Assert.Equal(9, G.invItems.Count);
        // The coin already counts among the nine, so keeping it succeeds and the panel closes.
        Assert.Equal(GameManager.GameState.walking, G.curState);
    }

    [Fact]
    public void DropLandsNearAndInALuckZoneIsAnOfferingJudgedByFavour()
    {
        Play.Run("click Button start", "wait 5");
        Vector3 hung = G.player.position;
        // Outside a luck zone a drop leaves luck alone.
        Assert.Equal(0f, Drop("item_brokenBottle"));
        Vector3 landed = G.closestItem.position - hung;
        // The item lands 0.8 units from where the player stood, measured across x and z.
        Assert.InRange(new Vector2(landed.x, landed.z).magnitude, 0.79f, 0.81f);

        G.player.position = new Vector3(-10f, 0f, 30f);
        Play.More("wait 0.1");
        Assert.True(G.playerScript.luckZone);
        G.favorOfTheGoddesses = 10f;
        // A coin offered at favour 10 moves luck by -2 to 5 and halves favour to 5.
        Assert.InRange(Drop("item_luckyCoin"), -2f, 5f); // a good offering
        Assert.Equal(5f, G.favorOfTheGoddesses, 3);
        G.favorOfTheGoddesses = 10f;
        // A bottle offered costs 2 to 19 luck and drops favour from 10 to 1.
        Assert.InRange(Drop("item_brokenBottle"), -19f, -2f); // a worthless one
        Assert.Equal(1f, G.favorOfTheGoddesses, 3);
        // At favour 1 even the coin costs 10 to 40 luck, and favour stays at 1.
        Assert.InRange(Drop("item_luckyCoin"), -40f, -10f); // out of favour
        Assert.Equal(1f, G.favorOfTheGoddesses, 3);
    }

    [Fact]
    public void FoodSpoilsOvernightMoreInTheBackpackThanInTheChestAndAHintIsDrawn()
    {
        Play.Run("click Button continue", "wait 3");
        // Thirty apples go to the backpack (fourth flag) and thirty to the chest (sixth flag).
        for (int i = 0; i < 30; i++)
        {
            G.itemManager.SpawnItem("item_bruisedApple", Away, false, true);
            G.itemManager.SpawnItem("item_bruisedApple", Away, false, false, false, true);
        }
        G.itemManager.SpawnItem("item_fishBones", Away, false, true);
        G.itemManager.SpawnItem("item_luckyCoin", Away, false, true);
        // The time of day, today's meals and intro stage 8 are all set before Sleep reads them.
        G.timeNum = 0.6f;
        G.hasEatenToday = 5;
        G.introStage = 8;
        G.Sleep();
        Assert.Equal(0, G.hintNum);
        // Sleeping moves intro stage 8 to 9 and leaves the hint at 0.
        Assert.Equal(9, G.introStage);
        Play.More("wait 5");
        int inv = G.invItems.Count(i => i.name == "Spoiled Food");
        int chest = G.chestItems.Count(i => i.name == "Spoiled Food");
        Assert.True(inv > chest, inv + " spoiled in the backpack, " + chest + " in the chest");
        // The chest spoils some apples but never all 30.
        Assert.InRange(chest, 1, 29);
        // The fish bones and coin after the thirty apple places are unchanged and still in order,
        // so spoiled food keeps its place in the list.
        Assert.Equal(new[] { "Fish Bones", "Lucky Coin" }, G.invItems.Skip(30).Select(i => i.name));
    }

    [Fact]
    public void AnUnheldWildItemDespawnsWhenItsTimeIsUpAndNoCameraIsNear()
    {
        Play.Run("click Button start", "wait 5");
        ItemInfo near = G.itemManager.SpawnItem("item_pebble", G.player.position, false, false, true).GetComponent<ItemInfo>();
        ItemInfo far = G.itemManager.SpawnItem("item_pebble", new Vector3(60f, 0f, 60f), false, false, true).GetComponent<ItemInfo>();
        int trash = TrashManager.Instance.trashCount;
        // the lifetime runs 90 to 630 s of walking; it is cut short here
        FieldInfo lifetime = typeof(ItemInfo).GetField("lifetime", BindingFlags.NonPublic | BindingFlags.Instance);
        lifetime.SetValue(near, 0f);
        lifetime.SetValue(far, 0f);
        Play.More("wait 0.2");
        // Only the pebble far from the player goes, and the trash count drops by one for it.
        Assert.True(far == null);
        Assert.True(near != null);
        Assert.Equal(trash - 1, TrashManager.Instance.trashCount);
    }

    [Fact]
    public void TabOrIOpensTheBackpackAndTheHomeChestShowsBackpackAndChest()
    {
        Play.Run("click Button start", "wait 5", "hold D 0.2", "press E", "click keepButton", "press Tab");
        Transform pack = G.inventoryHandheld.transform;
        Assert.Equal(GameManager.GameState.inventoryScreen, G.curState);
        // The kept coin fills the first slot, and the rest show the empty sprite.
        Assert.Equal(new[] { "itemSheet_31", "emptySlot" }, new[] { Slot(pack, 0), Slot(pack, 1) });
        Play.More("press Tab");
        Assert.Equal(GameManager.GameState.walking, G.curState);
        Play.More("press I");
        Assert.Equal(GameManager.GameState.inventoryScreen, G.curState);
        Play.More("press I");
        Assert.Equal(GameManager.GameState.walking, G.curState);

        Play.Run("click Button continue", "wait 3", "click Button greeting");
        // A gold coin goes to the chest and a pebble to the backpack, both spawned far off.
        G.itemManager.SpawnItem("item_goldCoin", Away, false, false, false, true);
        G.itemManager.SpawnItem("item_pebble", Away, false, true);
        Play.More("hold W 1.2", "press E", "wait 0.1");
        pack = G.inventoryHandheld.transform;
        // The chest's slots sit under the second child of its first child.
        Transform chest = G.chestBackground.transform.GetChild(0).GetChild(1);
        Assert.Equal("chest", G.closestItem.tag);
        Assert.Equal(new[] { "itemSheet_70", "emptyChestSlot" }, new[] { Slot(chest, 0), Slot(chest, 1) });
        Assert.Equal(new[] { "itemSheet_18", "emptySlot" }, new[] { Slot(pack, 0), Slot(pack, 1) });
        // E closes the chest screen again.
        Play.More("press E");
        Assert.Equal(GameManager.GameState.walking, G.curState);
    }

    [Fact]
    public void ABackpackSlotTakesItsItemIntoTheHandAndAtTheChestMovesItBetweenBackpackAndChest()
    {
        // The second backpack slot puts the apple into the hand.
        Play.Run("click Button start", "wait 5", "hold D 0.2", "press E", "click keepButton", "hold W 1", "press E", "click keepButton", "press Tab", "click invItem02");
        Assert.Contains("item: Bruised Apple - Only a little brown on one side.", Play.More("show"));
        Play.More("click eatButton", "press Tab", "click invItem01");
        Assert.Equal(1, G.hasEatenToday);
        Assert.Equal("Lucky Coin", G.closestItem.name);
        float luck = G.luck;
        Play.More("click keepButton");
        Assert.InRange(G.luck - luck, -0.1f, 0.1f); // no second gain (the coin's is 3.3)
        Assert.Equal(new[] { "Lucky Coin" }, G.invItems.Select(i => i.name));

        Play.Run("click Button continue", "wait 3", "click Button greeting");
        Transform pebble = G.itemManager.SpawnItem("item_pebble", Away, false, true);
        // At the chest, clicking a backpack slot moves the pebble into the chest, and clicking the
        // chest slot brings it back.
        Play.More("hold W 1.2", "press E", "click invItem01");
        Assert.Empty(G.invItems);
        Assert.Equal(new[] { pebble }, G.chestItems);
        Play.More("click chestItem01");
        Assert.Equal(new[] { pebble }, G.invItems);
        Assert.Empty(G.chestItems);
    }

    [Fact]
    public void AnEmptySlotDoesNothingAndAFullBackpackRefusesAChestItem()
    {
        Play.Run("click Button continue", "wait 3", "click Button greeting");
        Transform coin = G.itemManager.SpawnItem("item_goldCoin", Away, false, false, false, true);
        G.itemManager.SpawnItem("item_pebble", Away, false, true);
        // The second slot is empty, so clicking it leaves the backpack open and changes nothing.
        Play.More("press Tab", "click invItem02");
        Assert.Equal(GameManager.GameState.inventoryScreen, G.curState);
        // The empty second slots do nothing; the coin stays in the chest and the pebble in the
        // backpack.
        Play.More("press Tab", "hold W 1.2", "press E", "click invItem02", "click chestItem02");
        Assert.Equal(new[] { coin }, G.chestItems);
        Assert.Single(G.invItems);
        for (int i = 0; i < 8; i++) G.itemManager.SpawnItem("item_pebble", Away, false, true);
        // With nine in the backpack the coin stays in the chest.
        Play.More("click chestItem01");
        Assert.Equal(new[] { coin }, G.chestItems);
        Assert.Equal(9, G.invItems.Count);
    }

    [Fact]
    public void TheHudAndTheIntroLinesShowAsThePlayerGoes()
    {
        Play.Run("click Button start", "wait 5");
        HUDscript hud = Object.FindObjectOfType<HUDscript>();
        Assert.Equal("Walk with W A S D. Press E next to trash to pick it up.", hud.foodHUD.text);
        Assert.Equal("MC." + G.municipalCredits.ToString("F1"), hud.moneyHUD.text);
        Assert.Equal("BACKPACK press tab", hud.packHUD.text);
        Assert.Equal("Pink Market", hud.districtName.text);
        // Three pickups, each dropped, move the intro line on to the backpack hint.
        for (int i = 0; i < 3; i++) Play.More("press E", "wait 0.5", "click dropButton");
        Assert.Equal("Press Tab to open your backpack.", hud.foodHUD.text);
        Play.More("press Tab");
        // Opening the backpack clears its hint, and closing it clears the intro line.
        Assert.Equal("", hud.packHUD.text);
        Play.More("press Tab");
        Assert.Equal("", hud.foodHUD.text);
    }

    [Fact]
    public void TheStatusLineFollowsItsPriorityOrder()
    {
        Play.Run("click Button start", "wait 5");
        // The intro is switched off and the stage set low, so no intro line covers the status.
        G.intro = false;
        G.introStage = -10;
        G.genderDeath = 500f;
        G.timeNum = 0.6f; // lunch takes a portion
        Play.More("wait 0.05");
        // The lines are paired by index with the steps below, and each one expected is the
        // highest-priority condition set so far.
        string[] expected =
        {
            "", "You feel lucky.", "You feel cursed.", "You are getting sleepy.", "You could eat something.",
            "You are hungry.", "You are fading away.", "You are starving.", "The ziggurat towers over you.",
            "You feel sick.", "You feel very sick.", "Everything looks strange.", "You feel yourself fading.",
            "You feel like a man.", "Something cold is following you."
        };
        // No step undoes an earlier condition except a new luck value or genderDeath, so each
        // later line has to outrank the ones before it.
        System.Action[] steps =
        {
            () => { G.hasEatenToday = 1; G.luck = 0f; }, () => G.luck = 30f, () => G.luck = -30f, () => G.timeNum = 0.95f,
            () => G.minDailyFood = 1.2f, () => G.minDailyFood = 2.1f, () => G.genderDeath = 10f, () => G.hasEatenToday = 0,
            () => G.player.position = new Vector3(-45f, 0f, -38f), () => G.sick = 1, () => G.sick = 2, () => G.firstPerson = true,
            () => G.genderDeath = 30f, () => G.genderDeath = 820f, () => G.player.position = new Vector3(-40f, 0f, 40f)
        };
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i]();
            // The short wait lets the status be worked out again before it is read.
            Play.More("wait 0.05");
            Assert.Equal(expected[i], G.status);
        }
    }
}
