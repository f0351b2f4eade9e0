/*
 * Drives the game through scripted commands and checks talk, shops and trade, the lotto shrine,
 * the pay office and the mugger against the GameManager singleton. Each test opens with Play.Run
 * and its list of clicks, waits, held keys and presses, then goes on with Play.More. Fields set on
 * G between those calls are what the game reads on the following frames. TalkTo and Shop are the
 * shared helpers: one places the player beside a talker found by Host.Find and presses E, the
 * other returns the DialogueScript under that talker. Asserts read the dialog text fields,
 * curState, municipalCredits and the item lists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Conversations, shops and trade, the paycheck and the other calls conversations reach.
public class DialogueShopsTests
{
    /// <summary>
    /// Re-read from GameManager.Instance on every use and never cached, so each assert sees
    /// whatever instance is current after the last Play.Run.
    /// </summary>
    static GameManager G { get { return GameManager.Instance; } }
    /// <summary>
    /// A conversation or shop puts the game in this state, and a finished one returns it to
    /// walking; asserts use that to tell an open dialog from a closed one.
    /// </summary>
    const GameManager.GameState Talking = GameManager.GameState.interacting;

    // walks up beside the talker (a unit off its side) and presses E
    static void TalkTo(string name)
    {
        // The offset is one unit along x and half a unit down from the talker. The tenth of a
        // second passes before E is pressed, so the press comes after the move has had a frame.
        G.player.position = Host.Find<NPCdialogue>(name).transform.position + new Vector3(1f, -0.5f, 0f);
        Play.More("wait 0.1", "press E");
    }

    static DialogueScript Shop(string name)
    {
        // GetComponentInChildren searches the talker's own object as well as its children, and it
        // gives null when neither holds a DialogueScript.
        return Host.Find<NPCdialogue>(name).GetComponentInChildren<DialogueScript>();
    }

    [Fact]
    public void TalkFollowsRepliesLeavesRecordsTheRumorAndBarks()
    {
        // Pressing E by the Passer-by plays one of its sounds but leaves the game walking: a bark
        // opens no dialog.
        Play.Run("click Button start", "wait 5", "hold W 2.2", "press E");
        Assert.Contains(Host.Find<PlayAudioRandomly>("Passer-by").sounds, s => s.isPlaying);
        Assert.Equal(GameManager.GameState.walking, G.curState);

        NPCdialogue citizen = Host.Find<NPCdialogue>("Citizen 2");
        // LoadConversation is called after the first name is overwritten, so the next talk runs
        // the rumors conversation.
        citizen.convNames[0] = "rumors";
        citizen.LoadConversation();
        TalkTo("Citizen 2");
        Assert.Equal(Talking, G.curState);
        Assert.Equal("Citizen 2", G.dialName.text);
        Assert.False(G.dialPortrait.enabled);
        Assert.Equal("They say the gates close on storm nights.", G.dialText.text);
        Assert.Equal("Huh.", G.dialButton2.GetComponentInChildren<UnityEngine.UI.Text>().text);
        // The rumor is recorded as soon as the conversation opens, before any reply is clicked.
        Assert.Contains("rumors", G.rumorsUsed);
        Play.More("click dialButton1");
        // Node 1 offers a single reply. Clicking it ends the talk and puts currentNode back to 0,
        // so the next talk starts from the beginning.
        Assert.Equal(1, citizen.currentNode);
        Assert.False(G.dialButton2.gameObject.activeSelf);
        Play.More("click dialButton1");
        Assert.Equal(GameManager.GameState.walking, G.curState);
        Assert.Equal(0, citizen.currentNode);
    }

    [Fact]
    public void TenGemsFromTheHoardInBackpackAndChestBringTheLootGuardOnTheCitysNextLoad()
    {
        Play.Run("click Button start", "wait 5");
        G.intro = false;
        G.player.position = new Vector3(-15.6f, 0f, 17.1f);
        // Each of nine presses at the hoard's spot is followed by keep, which leaves nine Blue
        // Gems in the backpack.
        for (int i = 0; i < 9; i++) Play.More("press E", "click keepButton");
        Assert.Equal(9, G.invItems.Count(t => t.name == "Blue Gem"));
        // The last flag sends the tenth gem and a tablet piece to the chest, giving ten gems
        // across backpack and chest.
        G.itemManager.SpawnItem("item_blueGem", Vector3.zero, false, false, false, true);
        G.itemManager.SpawnItem("item_tabletPiece1", Vector3.zero, false, false, false, true);
        TalkTo("Door");
        // This goes out through the door, confirms, walks, presses E and answers once, which ends
        // on the world01 load where the guard speaks.
        Play.More("click dialButton1", "click dialButton1", "wait 2", "hold W 2.5", "press E", "wait 0.5", "click dialButton1", "wait 2");
        Assert.Equal("world01", Application.loadedLevelName);
        Assert.Equal(Talking, G.curState);
        Assert.Equal("Loot Guard", G.dialName.text);
        // Everything has left the backpack by the time the guard speaks.
        Assert.Empty(G.invItems);
        Assert.Equal("Tablet Piece", G.chestItems.Single().name); // quest items come back
    }

    [Fact]
    public void DoorsWarnOfHungerPlayTheIntroCardAndTheHatchLeavesOnMinusFive()
    {
        Play.Run("click Button start", "wait 5");
        TalkTo("Door");
        Play.More("click dialButton1");
        // The player has not eaten today, so the door asks first, and the second click answers
        // yes.
        Assert.Equal("You have not eaten enough today. Go anyway?", G.dialText.text);
        Play.More("click dialButton1");
        // The intro card shows first, and world02 has loaded six seconds later.
        Assert.True(G.cMan.introCard);
        Play.More("wait 6");
        Assert.Equal("world02", Application.loadedLevelName);

        Play.Run("click Button continue", "wait 3");
        // ChangeLevel is an iterator, so it only runs through StartCoroutine; calling it alone
        // would just build the enumerator.
        G.StartCoroutine(G.ChangeLevel("sewerDungeon"));
        Play.More("wait 1.5");
        TalkTo("Hatch");
        Play.More("click dialButton1", "wait 1.5");
        Assert.Equal("world01", Application.loadedLevelName);
    }

    [Fact]
    public void BuyPagesWaresPaysThePriceAndDropsTheWareUnderThePlayer()
    {
        Play.Run("click Button start", "wait 5");
        DialogueScript orla = Shop("Merchant Orla");
        // The shop holds three or four wares, and the arrow wrap below depends on that count.
        Assert.InRange(orla.wares.Count, 3, 4);
        Assert.Equal(2.5f, orla.costMultiplier); // intro prices
        TalkTo("Merchant Orla");
        // Left from ware 0 wraps to the last ware, Count - 1.
        Play.More("click dialButton1", "click arrowLeft");
        Assert.Equal(orla.wares.Count - 1, G.buyItemUI.currentItem);
        // From the last ware, right wraps to 0 and a second right gives 1.
        Play.More("click arrowRight", "click arrowRight");
        Assert.Equal(1, G.buyItemUI.currentItem);
        // Only the current ware's screen is active.
        Assert.True(G.wareScreens[1].gameObject.activeSelf && !G.wareScreens[0].gameObject.activeSelf);
        // Credits and price are read before the purchase so the change can be checked exactly.
        float credits = G.municipalCredits, price = orla.curCosts[1];
        // itemPropertiesList is keyed by the ware's file name and holds untyped entries, hence the
        // cast.
        string ware = ((ItemManager.ItemProperties)G.itemManager.itemPropertiesList[orla.wares[1]]).name;
        Play.More("click purchase");
        // Compared to three decimals, since credits are floats.
        Assert.Equal(credits - price, G.municipalCredits, 3);
        Assert.Equal(GameManager.GameState.walking, G.curState);
        // The bought item appears within half a unit of the player and the shop closes.
        Assert.Contains(Object.FindObjectsOfType<ItemInfo>(), i => i.name == ware && Vector3.Distance(i.transform.position, G.player.position) < 0.5f);

        // another shop starts at its first ware; its intro raise puts a price under the credits above them
        DialogueScript fish = Shop("Fishmonger");
        TalkTo("Fishmonger");
        Play.More("click dialButton1");
        // The ware index starts at 0 again in a second shop, even though the last shop ended on
        // ware 1.
        Assert.Equal(0, G.buyItemUI.currentItem);
        // Only the first wares.Count costs are checked, since curCosts can be longer than the ware
        // list.
        Assert.True(fish.curCosts.Take(fish.wares.Count).All(c => c >= G.municipalCredits));
        Play.More("wait 2");
        Assert.InRange(G.windowShopTime, 0.9f, 1.2f);

        // Buy takes exactly enough credits, and nothing with too little
        G.municipalCredits = fish.curCosts[0] - 0.01f;
        fish.Buy(0);
        Assert.Equal(Talking, G.curState);
        // Exactly the price is enough; it leaves zero credits and closes the shop.
        G.municipalCredits = fish.curCosts[0];
        fish.Buy(0);
        Assert.Equal(0f, G.municipalCredits);
        Assert.Equal(GameManager.GameState.walking, G.curState);
    }

    [Fact]
    public void PricesFollowTheShopTraderAndIntroRules()
    {
        Play.Run("click Button start", "wait 5");
        DialogueScript orla = Shop("Merchant Orla"), fish = Shop("Fishmonger"), swatch = Shop("Swatch Trader");
        // The ware's value is read from a freshly spawned copy of it.
        float v = G.itemManager.SpawnItem(orla.wares[0], Vector3.zero, false).GetComponent<ItemInfo>().value;
        orla.ChangeCost();
        // With multiplier 2.5 the price lies between 9 and 12 times the value, times 2.5; a value
        // of 1 gives 22.5 to 30.
        Assert.InRange(orla.curCosts[0], v * 9f * 2.5f - 0.01f, v * 12f * 2.5f + 0.01f);
        G.municipalCredits = 1000f; // the raise only lifts prices under the credits
        fish.ChangeCost();
        // At 1000 credits the intro raise puts the fish price at 1.2 to 1.5 times the credits.
        Assert.InRange(fish.curCosts[0], 1200f, 1500f);
        G.intro = false;
        // With the intro over, no raise is applied and the price falls under the credits.
        fish.ChangeCost();
        Assert.True(fish.curCosts[0] < 1000f);

        // the trader's ware 3 is a Blue Gem, value 30
        swatch.costMultiplier = 1f;
        swatch.ChangeCost();
        // At multiplier 1 the range is 3.1 × 0.95 × 30 = 88.35 to 3.1 × 1.45 × 30 = 134.85.
        Assert.InRange(swatch.curCosts[3], 3.1f * 0.95f * 30f - 0.01f, 3.1f * 1.45f * 30f + 0.01f);
        swatch.costMultiplier = 2f;
        swatch.ChangeCost();
        // At multiplier 2 the check uses half the value, 15, giving 4.1 × 0.25 × 15 = 15.375 to
        // 4.1 × 0.75 × 15 = 46.125.
        Assert.InRange(swatch.curCosts[3], 4.1f * 0.25f * 15f - 0.01f, 4.1f * 0.75f * 15f + 0.01f);
    }

    [Fact]
    public void SellingPaysTheTraderPriceAndRemovesTheRightItem()
    {
        Play.Run("click Button start", "wait 5");
        // The fourth flag puts each item straight into the backpack, in this order.
        foreach (string f in new[] { "item_pebble", "item_bruisedApple", "item_brokenBottle" }) G.itemManager.SpawnItem(f, Vector3.zero, false, true);
        DialogueScript dirt = Shop("Dirt Girl");
        dirt.wares.Add(string.Empty); // an empty entry gets no prototype and no row
        TalkTo("Dirt Girl");
        Play.More("click dialButton1");
        // The pebble is the first item for sale, so its price is at index 0.
        float credits = G.municipalCredits, pebble = dirt.curCosts[0];
        Play.More("click sellSlot0");
        Assert.Equal(credits + pebble, G.municipalCredits, 3);
        // The pebble is gone, and the two left keep their order.
        Assert.Equal(new[] { "Bruised Apple", "Broken Bottle" }, G.invItems.Select(i => i.name));
        Play.More("click sellSlot0"); // the rebuilt list points at the bottle, now second
        Assert.Equal(new[] { "Bruised Apple" }, G.invItems.Select(i => i.name));
        // Two sales to her leave dirtFriend at 2.
        Assert.Equal(2, G.dirtFriend);
        Assert.Equal(GameManager.GameState.walking, G.curState); // the sell screen refreshed, nothing left to sell

        // A gold coin sold to Shifty Sallamot unlocks the ACH_SHIFTY achievement.
        G.itemManager.SpawnItem("item_goldCoin", Vector3.zero, false, true);
        TalkTo("Shifty Sallamot");
        Play.More("click dialButton1", "click sellSlot0");
        Assert.Contains(G.steamSc.achievements, a => a.m_bAchieved && a.m_eAchievementID.ToString() == "ACH_SHIFTY");

        // the stall sells on P within 2 units only
        Stall stall = Object.FindObjectOfType<Stall>();
        credits = G.municipalCredits;
        // At 2.5 units P does nothing, and Escape closes whatever it opened.
        G.player.position = stall.transform.position + new Vector3(2.5f, -0.3f, 0f);
        Play.More("press P", "press Escape");
        Assert.Equal(credits, G.municipalCredits);
        // At 1.5 units P goes through and costs 5 credits.
        G.player.position = stall.transform.position + new Vector3(1.5f, -0.3f, 0f);
        Play.More("press P", "press Escape");
        Assert.Equal(credits - 5f, G.municipalCredits);
    }

    [Fact]
    public void TheLottoDrawsAPrizeInItsLimitsAndIsSpentOnceBought()
    {
        Play.Run("click Button start", "wait 5");
        DialogueScript c = Shop("Lotto Shrine");
        // The prize is the shrine's first ware, looked up by its file name.
        ItemManager.ItemProperties prize = (ItemManager.ItemProperties)G.itemManager.itemPropertiesList[c.wares[0]];
        Assert.False(prize.quest);
        // a plain prize (the fetish of Beb, 12, among them) is worth 0.3 to 20; a super rare one
        // 25 to 70, and it brings 30 luck
        bool superRare = prize.value >= 25f;
        Assert.True(superRare ? prize.value <= 70f : prize.value >= 0.3f && prize.value <= 20f);
        TalkTo("Lotto Shrine");
        float luck = G.luck;
        Play.More("click dialButton1", "click purchase");
        // Luck moves only by the 30 a super rare prize brings, with a tenth's tolerance.
        Assert.InRange(G.luck - luck - (superRare ? 30f : 0f), -0.1f, 0.1f);
        // Buying marks the first shrine as used.
        Assert.True(G.lottoShrinesUsed[0]);
        Assert.Contains(Object.FindObjectsOfType<ItemInfo>(), i => i.name == prize.name && Vector3.Distance(i.transform.position, G.player.position) < 0.5f);
        // Talking to the shrine a second time gives the spent line instead of the shop.
        TalkTo("Lotto Shrine");
        Play.More("click dialButton1");
        Assert.Equal("The shrine is spent. Come back tomorrow.", G.dialText.text);
    }

    [Fact]
    public void PayOnceADayAndMuggingKeepsAShareByThePurse()
    {
        // Starts from the continue save. The door's first reply leads out before the pay office is
        // reached.
        Play.Run("click Button continue", "wait 3");
        TalkTo("Door");
        Play.More("click dialButton1", "wait 1.5");
        // Three items and 10 burned today are set just before the pay office reads them.
        G.trashBurnedNum = 3;
        G.trashBurnedToday = 10f;
        float credits = G.municipalCredits;
        TalkTo("Pay Office");
        Play.More("click dialButton1");
        // The message prints the pay to one decimal, then the item count as it stood before the
        // reset.
        Assert.Equal(G.lastPaycheck.ToString("F1") + " municipal credits. Items burned: 3.", G.dialText.text);
        // The range runs from 6 + 3 / 2.1 ≈ 7.43 to 12 + 11 / 2.1 ≈ 17.24.
        Assert.InRange(G.lastPaycheck, 6f + 3f / 2.1f, 12f + 11f / 2.1f);
        Assert.Equal(credits + G.lastPaycheck, G.municipalCredits, 3);
        // The item count is cleared by the payment, which is why the second visit reports 0.
        Assert.Equal(0, G.trashBurnedNum);
        Play.More("click dialButton1");
        TalkTo("Pay Office");
        Play.More("click dialButton1");
        Assert.Equal("You have already been paid today. Items burned: 0.", G.dialText.text);
        Play.More("click dialButton1");

        G.municipalCredits = 100f;
        // At mugRisk 1 the mugger's second reply always ends in a mugging.
        G.mugRisk = 1f;
        TalkTo("Mugger");
        Play.More("click dialButton2");
        // From 100 credits the player keeps 45 to 60, and mugRisk falls to 0.7.
        Assert.InRange(G.municipalCredits, 45f, 60f);
        Assert.Equal(0.7f, G.mugRisk, 3);
        G.municipalCredits = 250f;
        G.GetMugged();
        // From a larger purse of 250 the share kept is 30 to 60 percent, 75 to 150 credits.
        Assert.InRange(G.municipalCredits, 75f, 150f);
    }
}
