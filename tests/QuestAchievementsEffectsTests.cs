/*
 * Scripts whole play sessions through Play and then checks GameManager.Instance, Steam's stored
 * achievements and stats, and the GoogleAnalyticsV4.LoggedEvents list. Steam's record outlives a
 * run, so the constructor and Dispose both reset it, and the constructor also empties the event
 * list; Play.Run then boots a fresh game in a new save folder, and Play.More carries on with that
 * same game. Where reaching a state by play would take too long, tests set GameManager fields,
 * positions or spawned items directly and then let a short wait pass, so the game reacts on its
 * next frames. The Unlocked and Near helpers are shared by every test that checks achievements or
 * talks to a character.
 */
using System;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

// The quest, achievements and analytics, and the effects. Steam keeps its account between runs,
// so each test starts and leaves it fresh.
public class QuestAchievementsEffectsTests : IDisposable
{
    /// <summary>
    /// Reads GameManager.Instance on every access instead of caching it, so it always follows the
    /// instance that is current after Play.Run boots.
    /// </summary>
    static GameManager G { get { return GameManager.Instance; } }

    public QuestAchievementsEffectsTests()
    {
        // The true argument clears achievements as well as stats, which Unlocked depends on.
        SteamUserStats.ResetAllStats(true);
        // Emptied here so the StartsWith check on the joined events sees only this test's events,
        // starting from the first interaction.
        GoogleAnalyticsV4.LoggedEvents.Clear();
    }

    public void Dispose()
    {
        // Reset again on the way out, so no unlock reaches whatever test runs next.
        SteamUserStats.ResetAllStats(true);
    }

    /// <summary>
    /// True only when Steam reports the achievement and the game's own entry with that id is
    /// flagged as well. Single throws if the id appears zero times or more than once in the game's
    /// list. Checking both sides is what lets the wipe check tell Steam's record apart from the
    /// game's flag.
    /// </summary>
    static bool Unlocked(string id)
    {
        bool achieved;
        SteamUserStats.GetAchievement(id, out achieved);
        return achieved && G.steamSc.achievements.Single(a => a.m_eAchievementID.ToString() == id).m_bAchieved;
    }

    static void Near(string talker)
    {
        // Places the player half a unit below the talker and 1.2 units toward +z. The 0.1 s wait
        // lets the game see the new position before the next key press.
        G.player.position = Host.Find<NPCdialogue>(talker).transform.position + new Vector3(0f, -0.5f, 1.2f);
        Play.More("wait 0.1");
    }

    [Fact]
    public void IntroPickupsLeadToTheNoteAndTheSkullCurses()
    {
        // Five seconds lets the intro card release the player. A second of W reaches the first
        // trash, and E then opens stage 1.
        Play.Run("click Button start", "wait 5", "hold W 1", "press E");
        Assert.Equal(1, G.introStage);
        // pick up, drop, again: two pickups before the note, the backpack is asked for
        Play.More("press E", "press E", "press E", "press E");
        Assert.Equal(2, G.introStage);
        // Opening the backpack when the game asks for it puts the stage back to 1, as the next
        // assert shows. The following cycle then ends at stage 3.
        Play.More("press E", "press Tab");
        Assert.Equal(1, G.introStage);
        // the last pickup shows nothing: the note falls out instead
        Play.More("press Tab", "press E", "press E", "press E");
        Assert.Equal(3, G.introStage);
        Assert.Equal(GameManager.GameState.walking, G.curState);
        // Keeps the note, then waits long enough for stage 4 to begin.
        Play.More("press E", "click keepButton", "wait 35");
        Assert.Equal("Treasure Note", G.invItems.Single().name);
        Assert.Equal(4, G.introStage);
        // down the sewer, the skull door, the skull: Bwah, and the apartment
        G.player.position = new Vector3(30f, 0f, -35f);
        Play.More("wait 13");
        SkullPlinth plinth = G.itemManager.skullPlinth;
        Assert.True(plinth.deepNote00.loop && plinth.deepNote00.isPlaying && !plinth.deepNote01.isPlaying); // note 01 ended, 00 loops
        Play.More("hold W 1", "press E", "hold W 1", "press E", "wait 1");
        Assert.Equal("world02", Application.loadedLevelName);
        // The skull leaves luck between -100 and -90 and empties the backpack on the way to
        // world02.
        Assert.InRange(G.luck, -100f, -90f);
        Assert.Empty(G.invItems);
        Play.More("wait 5");
        Assert.False(G.intro);
        Assert.Equal(5, G.introStage);
        // The achievement is checked after the 5 s wait, once the intro has ended at stage 5.
        Assert.True(Unlocked("ACH_GET_CURSED"));
    }

    [Fact]
    public void SkullTransferHandsTheSkullOnOnlyOnTheFirstCall()
    {
        Play.Run("click Button start", "wait 5");
        Transform adventurer = Host.Find<NPCdialogue>("Adventurer").transform;
        // Orloqq reads the tablet: two pieces are not enough, the third lifts the quest to 1
        G.intro = false;
        // The first two pieces use the same flags as the carried fetish in the ending test, and
        // the third uses those of the fetish placed in the chest.
        G.itemManager.SpawnItem("itemSheet_222", Vector3.zero, false, true);
        G.itemManager.SpawnItem("itemSheet_223", Vector3.zero, false, true);
        Near("Orloqq");
        Play.More("press E", "click dialButton1");
        // The tuple asserts the quest step and the dialogue line together, so a mismatch in either
        // shows both values.
        Assert.Equal((0, "The tablet is not whole yet."), (G.questProgress, G.dialText.text));
        G.itemManager.SpawnItem("itemSheet_224", Vector3.zero, false, false, false, true);
        // Closes the dialogue, waits, then talks to Orloqq again so the tablet is read once more
        // with all three pieces present.
        Play.More("click dialButton1", "wait 0.5", "press E", "click dialButton1");
        Assert.Equal((1, "The tablet is whole. Hire an adventurer to carry that skull."), (G.questProgress, G.dialText.text));
        Play.More("click dialButton1");
        Near("Adventurer");
        float luck = G.luck;
        Play.More("press E", "click dialButton1");
        // On the first transfer the skull's follow target is child 0 of the adventurer's child 1,
        // luck rises by 50 (compared to one decimal place) and the quest moves to 2.
        Assert.Same(adventurer.GetChild(1).GetChild(0), G.playerScript.skullFollow.target);
        Assert.Equal(luck + 50f, G.luck, 1);
        Assert.Equal(2, G.questProgress);
        // later calls: the skull only follows the talker itself
        G.SkullTransfer(adventurer);
        Assert.Same(adventurer, G.playerScript.skullFollow.target);
        // Luck has not moved again, so the 50 is granted only once.
        Assert.Equal(luck + 50f, G.luck, 1);
    }

    [Fact]
    public void TheEndingSleepsIntoWorld04TurnsToTheWindowAndEnds()
    {
        // out to the city and back; the diary's night leads to the last night
        Play.Run("click Button continue", "wait 6", "click Button greeting");
        // Two trips through the Door, each confirmed with dialButton1, take the player out to the
        // city and back before the ending is set up.
        G.hasEatenToday = 1;
        Near("Door");
        Play.More("press E", "wait 0.5", "click dialButton1", "wait 2");
        Near("Door");
        Play.More("press E", "wait 0.5", "click dialButton1", "wait 2");
        // the statues: a goddess for a fetish in the chest, a candle for one carried
        G.itemManager.SpawnItem("item_fetishOfOn", Vector3.zero, false, false, false, true);
        G.itemManager.SpawnItem("item_fetishOfSpren", Vector3.zero, false, true);
        Play.More("wait 0.1");
        // The first three shrine statues read, in order, the goddess for the chest fetish, the
        // candle for the carried one and an empty statue.
        Assert.Equal("goddess0 candle1 emptyStatue", string.Join(" ", Host.Find<ShelfScript>("shrineShelf").statues.Take(3).Select(r => r.sprite.name)));
        // Sets the quest, the time of day and the meal count directly. The player is then put back
        // at the apartment spawn, where E opens the diary that the script types into.
        G.questProgress = 2;
        G.timeNum = 0.6f;
        G.hasEatenToday = 5; // fed, after lunch's share
        G.player.position = Scenes.AptSpawn;
        Play.More("wait 0.1", "press E", "wait 0.5", "type diaryEntry the end is near", "click SubmitDiaryEntry", "wait 2");
        Assert.False(Unlocked("ACH_STAY_INSIDE"));
        Assert.Equal("world04", Application.loadedLevelName);
        Assert.Equal(3, G.questProgress);
        // Analytics events are stored as category/action/label/value strings.
        Assert.Contains("quest/ending/made it to the end/0", GoogleAnalyticsV4.LoggedEvents);
        Play.More("press E", "wait 0.2");
        Assert.Equal(4, G.questProgress);
        // After E at quest 4 the camera manager holds pauseCam at 1 until Escape.
        Assert.Equal(1, G.cMan.pauseCam);
        int day = G.weekDay;
        Play.More("press Escape");
        Near("Havalana");
        Play.More("press E", "click dialButton1", "wait 1");
        Assert.True(Unlocked("ACH_END"));
        // The week wraps at 9 days. For example, ending on day 8 gives (8 + 1) % 9 = 0.
        Assert.Equal((day + 1) % 9, G.weekDay);
    }

    [Fact]
    public void TheMazeGhostCatchesThePlayerAndSendsThemToTheCity()
    {
        Play.Run("click Button start", "wait 5");
        G.player.position = new Vector3(30f, 0f, -35f);
        // From the door spot, 2.5 s of A reaches an item, which is picked up and kept inside the
        // maze.
        Play.More("wait 2", "hold A 2.5", "press E", "click keepButton");
        Assert.True(G.playerScript.mazeZone);
        Assert.Equal("Something cold is following you.", G.status);
        Assert.True(Unlocked("ACH_MAZE"));
        // Polls in 1 s steps for at most 40 s and stops as soon as scene index 1 is loaded, so a
        // quick catch does not wait out the full time.
        for (int i = 0; i < 40 && Application.loadedLevel != 1; i++) Play.More("wait 1");
        Assert.Equal("world01", Application.loadedLevelName);
        Assert.Equal(5, G.whereToSpawn);
    }

    [Fact]
    public void NineBlueGemsAcrossBackpackAndChestBringNoGuards()
    {
        Play.Run("click Button start", "wait 5");
        // The flags put i = 0..4 (five gems) in the backpack and i = 5..8 (four gems) in the
        // chest, the same pairing as in the ending test.
        for (int i = 0; i < 9; i++) G.itemManager.SpawnItem("item_blueGem", new Vector3(999f, -999f, 999f), false, i < 5, false, i >= 5);
        G.weekDay = 0;
        Play.More("wait 0.2");
        // On weekDay 0 the loot objects stay inactive, with nine blue gems held in total.
        Assert.False(Object.FindObjectOfType<LootScript>().lootObjects.gameObject.activeSelf);
    }

    [Fact]
    public void UnlocksAreGatedByUserLuckThresholdsAreStrictAndStatsAreStored()
    {
        Play.Run("click Button start", "wait 5");
        SteamScript s = G.steamSc;
        // another user's save keeps it locked; no recorded user, or the same, unlocks
        G.origSteamUser = G.steamUser + 1;
        // Index 9 is the entry that the check below names ACH_TRADING_CARDS, and index 1 is
        // ACH_TEST.
        s.UnlockAchievement(s.achievements[9]);
        Assert.False(s.achievements[9].m_bAchieved);
        // An origSteamUser of 0 counts as no recorded user. Here the unlock shows in Steam only
        // after a 0.1 s wait, while the same-user unlock of ACH_TEST is seen at once.
        G.origSteamUser = 0;
        G.daysCompleted = 3;
        s.UnlockAchievement(s.achievements[9]);
        Play.More("wait 0.1");
        Assert.True(Unlocked("ACH_TRADING_CARDS"));
        G.origSteamUser = G.steamUser;
        s.UnlockAchievement(s.achievements[1]);
        Assert.True(Unlocked("ACH_TEST"));

        // polled luck achievements need luck past the threshold (paused: luck holds)
        G.paused = true;
        // Luck equal to a threshold unlocks nothing, and 0.1% past it does. For example, 100 stays
        // locked and 100.1 unlocks, while -100 stays locked and -100.1 unlocks.
        float[] at = { 100f, 500f, -100f, -666f };
        string[] ids = { "ACH_LUCK_100", "ACH_LUCK_500", "ACH_LUCK_NEG100", "ACH_LUCK_666" };
        for (int i = 0; i < 4; i++)
        {
            G.luck = at[i];
            Play.More("wait 0.1");
            Assert.False(Unlocked(ids[i]));
            G.luck = at[i] * 1.001f;
            Play.More("wait 0.1");
            Assert.True(Unlocked(ids[i]));
        }
        // the wipe clears Steam's record; the game's own flags stay
        s.WipeAchievements();
        Assert.False(Unlocked("ACH_LUCK_100"));
        Assert.True(s.achievements[11].m_bAchieved);
    }

    [Fact]
    public void PlayedUnlocksAndEventsReachSteamAndAnalytics()
    {
        // the account's stats reach the game once received
        SteamUserStats.SetStat("DirtGirl", 4);
        Play.Run("click Button start", "wait 5", "press E", "click keepButton", "hold W 1", "press E", "click eatButton", "wait 0.1");
        Assert.Equal(4, G.dirtFriend);
        Assert.True(Unlocked("ACH_GROUND_FOOD"));
        Near("Sweet Seller");
        Play.More("press E", "wait 0.5", "click dialButton1", "click purchase", "press E", "click eatButton", "wait 0.1");
        Assert.True(Unlocked("ACH_MERCHANT_CHEAP"));
        Near("Dirt Girl");
        // the fifth dirt sale makes a friend, and the stat goes back to Steam
        Play.More("press E", "wait 0.5", "click dialButton1", "click sellSlot0", "click dialButton2", "wait 0.1");
        Assert.True(Unlocked("ACH_DIRT_FRIEND"));
        Assert.Equal(5, G.dirtFriend);
        Near("Door");
        Play.More("press E", "wait 0.5", "click dialButton1", "wait 11");
        string events = string.Join(", ", GoogleAnalyticsV4.LoggedEvents);
        // The buy entry is matched only up to its label, leaving out its value.
        Assert.StartsWith("interact/item/Broken Bottle/0, interact/keep item/Broken Bottle/0, interact/item/Bruised Apple/0, interact/dialogue/Sweet Seller/0, interact/buy item/item_cheapThrill/", events);
        // Sleeping through the Door logs a money event under slept with an empty label, somewhere
        // after the bottle's sale.
        Assert.Matches("sell item/item_brokenBottle/.*slept/money//", events);
    }

    [Fact]
    public void EffectsFollowTheCameraTheItemPanelAndTheScreen()
    {
        Play.Run("click Button start", "wait 5");
        Text plainSign = new GameObject("shopSign", typeof(Text), typeof(SignFontGlitch)).GetComponent<Text>();
        Transform main = G.cMan.pixelateScr.transform;
        Blur blur = G.cMan.cameras[0].GetComponent<Blur>();
        // The pixelation scale is a private instance field, so it is read through reflection.
        FieldInfo scale = typeof(PixelateScript).GetField("scale", BindingFlags.NonPublic | BindingFlags.Instance);
        PixelQuad quad = Object.FindObjectOfType<PixelQuad>();
        // These are the starting values checked before any input: aberration 1.55 to two places,
        // scale 3, and a low target 426 pixels wide.
        Assert.Equal(1.55f, main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration, 2);
        Assert.Equal(3, scale.GetValue(G.cMan.pixelateScr));
        Assert.Equal(426, quad.low[0].targetTexture.width);
        Assert.False(blur.enabled);
        // Picking up trash turns blur on for the first camera. Pressing E again and waiting 2 s
        // turns it back off.
        Play.More("hold W 1", "press E", "wait 0.3");
        Assert.True(blur.enabled);
        Play.More("press E", "wait 2");
        Assert.False(blur.enabled);
        // A single frame at 1920×1080 is enough for the resize. The screen is set back to 1280×720
        // before the asserts, yet scale and the low texture keep the values from the larger
        // screen.
        Screen.width = 1920;
        Screen.height = 1080;
        Play.More("wait 0.1");
        Screen.width = 1280;
        Screen.height = 720;
        Assert.Equal(4, scale.GetValue(G.cMan.pixelateScr));
        Assert.Equal(640, quad.low[0].targetTexture.width);
        Assert.Equal(360, quad.low[0].targetTexture.height);
        // The player sprite must be walk frame 1 of one of char_100 to char_117.
        Assert.Matches("^char_1(0[0-9]|1[0-7])_walk_1$", Object.FindObjectOfType<CharacterSprites>().GetComponentInChildren<SpriteRenderer>().sprite.name);
        // first person: aberration climbs, the hue shifts; a fading gender glitches the sign
        G.firstPerson = true;
        G.genderDeath = 5f;
        Play.More("wait 12");
        // Twelve seconds in first person lift the aberration from 1.55 to between 70 and 80, and
        // switch on colour curves.
        Assert.InRange(main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration, 70f, 80f);
        Assert.True(main.GetComponent<ColorCorrectionCurves>().enabled);
        Assert.Equal(Mathf.Sin(Time.time * 0.3f) * 11f, main.GetComponent<Vortex>().angle, 3); // the swirl's cap below 29
        Assert.Equal(0.9f, G.cMan.cameras[0].GetComponent<NoiseAndGrain>().intensityMultiplier, 2);
        Assert.InRange(main.GetComponent<ContrastEnhance>().intensity, 5f, 6f);
        // The scene's own signText is already offset by the fading gender, before the plain sign
        // is checked.
        Assert.NotEqual(Vector2.zero, Host.Find<Text>("signText").material.GetTextureOffset("_MainTex"));
        Play.More("wait 6"); // a plain sign glitches once in 9 to 21 s
        Assert.NotEqual(Vector2.zero, plainSign.material.GetTextureOffset("_MainTex"));
    }
}
