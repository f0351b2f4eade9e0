/*
 * Each test drives the game through scripted input: Play.Run starts a run and Play.More continues
 * it with clicks, key presses, gamepad buttons and waits. The test then checks
 * GameManager.Instance for the clock, the weather colours, sleep and the diary, dreams, saving and
 * continuing, and the pause menu. Home and City first bring a test to a known morning, either in
 * the apartment or in the city. Tests then set the manager's fields directly and wait for the game
 * to react. Save tests copy the two save files from one run's Play.SaveFolder into the next run's
 * folder before continuing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Day, night and weather; sleep, diary and save; load; the pause menu.
public class DaySleepSaveTests
{
    static GameManager G { get { return GameManager.Instance; } }

    // continue with no save: the morning of HAVALANA (day 7) in the apartment, out of bed
    static void Home() { Play.Run("click Button continue", "wait 3", "click Button greeting"); }

    // the same morning, then through the door to the city
    static void City() { Home(); Play.More("hold W 2.5", "press E", "wait 0.5", "click dialButton1", "wait 2"); }

    /// <summary>
    /// Checks a float against the wanted value, which is passed first, with a tolerance of 0.01 on
    /// either side.
    /// </summary>
    static void Near(float want, float got) { Assert.InRange(got, want - 0.01f, want + 0.01f); }

    /// <summary>
    /// Compares a colour by the hue, saturation and brightness that HSBColor gives, each within
    /// 0.01.
    /// </summary>
    static void Hsb(Color c, float h, float s, float b)
    {
        HSBColor x = new HSBColor(c);
        Near(h, x.h); Near(s, x.s); Near(b, x.b);
    }

    [Fact]
    public void BedAfterEatingInTheEveningTakesTheDiaryEntryEndsTheDayAndSavesBothFiles()
    {
        Home();
        // An evening clock of 0.6 with food left makes the bed open the diary instead of refusing,
        // as the third test pins down.
        G.timeNum = 0.6f;
        G.hasEatenToday = 2; // lunch takes one
        Assert.Contains("diary (open)", Play.More("press E", "wait 0.5", "show"));
        Play.More("type diaryEntry a quiet day", "click SubmitDiaryEntry", "wait 1");
        Assert.Equal(new[] { "a quiet day" }, G.diaryEntries);
        Assert.Equal(1, G.daysCompleted);
        // Submitting the entry writes exactly these two files, which are compared by name in
        // sorted order.
        Assert.Equal(new[] { "havalana.dat", "sprense.dat" }, Directory.GetFiles(Play.SaveFolder).Select(Path.GetFileName).OrderBy(f => f));
        Assert.Equal(-1, G.dreamStage); // no dreams on an odd weekday
        // Four more seconds carry the game into the next morning, where day 7 becomes 8 and the
        // clock is back at zero.
        Play.More("wait 4");
        Assert.Equal(8, G.weekDay);
        Assert.Equal(0f, G.timeNum);
        Assert.True(G.itemManager.festivalLights.gameObject.activeSelf && G.itemManager.festivalScaffolds.gameObject.activeSelf);
        Assert.True(G.r.greetingCanvas.enabled);
    }

    [Fact]
    public void AwayFromTheBedTheGamepadWritesNoDiaryAndEndsNoDay()
    {
        Home();
        int days = G.daysCompleted;
        // These gamepad buttons are pressed away from the bed, and none of them may fill the diary
        // field, add an entry or end the day.
        Play.More("pad Action1 1 0", "pad Action1 1 0", "pad Action3 1 0", "pad Action1 1 0", "pad Action1 1 0", "pad Action1 1 0", "pad RightBumper 1 0");
        Assert.Equal("", Object.FindObjectOfType<diaryUI>().inputFieldText.text);
        Assert.Empty(G.diaryEntries);
        Assert.Equal(days, G.daysCompleted);
    }

    [Fact]
    public void BedOpensTheDiaryOnlyAfterPointFiftyFiveWithTheFoodEatenAndSleepTheSame()
    {
        Home();
        G.timeNum = 0.5f;
        G.hasEatenToday = 1;
        // A clock of 0.5 is too early even with food eaten, so pressing E at the bed leaves the
        // diary shut.
        Play.More("press E", "wait 0.2");
        Assert.False(G.editDiary);
        // Each refused case also calls Sleep directly, and Sleep must refuse the same way;
        // hasSlept after the second call shows it did.
        G.Sleep();
        G.timeNum = 0.6f;
        G.hasEatenToday = 0;
        Play.More("wait 0.2");
        Assert.False(G.editDiary);
        G.Sleep();
        Assert.False(G.hasSlept);
        G.hasEatenToday = 1;
        Play.More("wait 0.2");
        Assert.True(G.editDiary);
        int events = GoogleAnalyticsV4.LoggedEvents.Count;
        G.Sleep();
        G.Sleep();
        Assert.True(G.hasSlept);
        Assert.Equal(events + 1, GoogleAnalyticsV4.LoggedEvents.Count); // one sleep a night
    }

    [Fact]
    public void DreamsOfAnEvenWeekdayAdvanceOnKeysThenTheMorningTurnsTheWeek()
    {
        Home();
        // Day 8 is even, so unlike the first test this night has dreams.
        G.weekDay = 8;
        G.timeNum = 0.6f;
        G.hasEatenToday = 1;
        // Low charges and nine apples let the asserts see the morning's refill and overnight
        // spoiling.
        G.incineratorCharges = 3;
        for (int i = 0; i < 9; i++) G.itemManager.SpawnItem("item_bruisedApple", G.player.position, false, true);
        G.itemManager.SpawnItem("item_luckyCoin", G.player.position, false, true);
        G.Sleep();
        Play.More("wait 5");
        Assert.Equal(0, G.dreamStage); // waits for the keys
        Play.More("press K", "press K", "press K", "press K", "press K");
        Assert.Equal(5, G.dreamStage);
        // A sixth K closes the dreams, and three seconds later it is morning. Day 8 wraps to 0,
        // and both food and charges are reset.
        Play.More("press K", "wait 3");
        Assert.Equal(-1, G.dreamStage);
        Assert.Equal(0, G.weekDay);
        Assert.Equal((0, 69), (G.hasEatenToday, G.incineratorCharges));
        Assert.InRange(G.minDailyFood, 0.7f, 2.1f);
        Assert.False(G.itemManager.festivalScaffolds.gameObject.activeSelf);
        string[] names = G.invItems.Select(t => t.name).ToArray();
        Assert.Contains("Spoiled Food", names);
        // Some apples may turn into Spoiled Food, but all nine survive under one name or the
        // other.
        Assert.Equal(9, names.Count(n => n == "Spoiled Food" || n == "Bruised Apple"));
        Assert.Contains("Lucky Coin", names);
    }

    [Fact]
    public void ContinueRestoresTheSavedGameAndKeepsABackup()
    {
        Home();
        // The two spawns differ in their flags, and the asserts below expect the coin in the chest
        // and the bottle in the inventory.
        G.itemManager.SpawnItem("item_luckyCoin", Vector3.zero, false, false, false, true);
        G.itemManager.SpawnItem("item_brokenBottle", Vector3.zero, false, true);
        G.municipalCredits = 123f;
        G.luck = 42f;
        // The chained assignment sets all three counters to 2.
        G.questProgress = G.containersSold = G.questConvs[0] = 2;
        G.qAata = true;
        G.weekDay = 3;
        G.diaryEntries.Add("day one");
        G.areasExplored.Add("Pink Market");
        G.SaveGame();
        string saved = Play.SaveFolder;
        // This starts a new run, and the first run's files are copied into the new run's folder
        // before it continues.
        Play.Run();
        foreach (string f in new[] { "havalana.dat", "sprense.dat" }) File.Copy(Path.Combine(saved, f), Path.Combine(Play.SaveFolder, f));
        Play.More("click Button continue", "wait 3");
        Assert.Equal(("world02", false, 0f), (Application.loadedLevelName, G.intro, G.timeNum)); // the next morning
        Assert.Equal(new[] { "Broken Bottle" }, G.invItems.Select(t => t.name));
        Assert.Equal(new[] { "Lucky Coin" }, G.chestItems.Select(t => t.name));
        // The weekDay saved as 3 reads back as 4 because continuing starts the next morning.
        Assert.Equal((123f, 2, true, 2, 4, 2), (G.municipalCredits, G.questProgress, G.qAata, G.questConvs[0], G.weekDay, G.containersSold));
        Assert.InRange(G.luck, 35f, 43f); // the morning pulls it toward -80
        Assert.Equal(new[] { "day one", "Pink Market" }, G.diaryEntries.Concat(G.areasExplored));
        // Continuing must leave exactly one havalana backup file beside the save.
        Assert.Single(Directory.GetFiles(Play.SaveFolder, "havalana_backup_*.dat"));
    }

    [Fact]
    public void SteamStatsOfTheAuxSaveStandAfterAContinueAndAcrossADoor()
    {
        Home();
        // These values must read back both after a continue and after walking through the door to
        // the city.
        G.dirtFriend = 3;
        G.trashBurnedTotal = 42;
        G.SaveGame();
        string saved = Play.SaveFolder;
        Play.Run("wait 0.5");
        foreach (string f in new[] { "havalana.dat", "sprense.dat" }) File.Copy(Path.Combine(saved, f), Path.Combine(Play.SaveFolder, f));
        Play.More("click Button continue", "wait 3", "click Button greeting", "hold W 2.5", "press E", "wait 0.5", "click dialButton1", "wait 2");
        // Level 1 confirms the door was taken before the stats are read.
        Assert.Equal(1, G.currentLevel);
        Assert.Equal((3, 42), (G.dirtFriend, G.trashBurnedTotal));
    }

    [Fact]
    public void ASaveHoldingAnotherTypeIsRefusedAndNothingIsLoaded()
    {
        Play.Run();
        using (FileStream f = File.Create(Path.Combine(Play.SaveFolder, "havalana.dat")))
        {
            // A Dictionary is written here instead of the game's own save type, and the load must
            // reject it rather than take its credits.
            new BinaryFormatter().Serialize(f, new Dictionary<string, float> { { "municipalCredits", 9999f } });
        }
        // The error goes to Console.Out, so the output is captured, and the finally block restores
        // it even if a step throws.
        StringWriter log = new StringWriter();
        TextWriter was = System.Console.Out;
        System.Console.SetOut(log);
        try { Play.More("click Button continue", "wait 3"); } finally { System.Console.SetOut(was); }
        Assert.Contains("SerializationException: Unexpected type in save file", log.ToString());
        // A refused load leaves the game in its loading state. Home reaches day 7 from this same
        // start, so day 6 shows that no morning ran.
        Assert.Equal(GameManager.GameState.loading, G.curState);
        Assert.Equal(6, G.weekDay); // no morning
        Assert.NotEqual(9999f, G.municipalCredits);
        Assert.Single(Directory.GetFiles(Play.SaveFolder, "havalana_backup_*.dat"));
    }

    [Fact]
    public void TheClockRunsByTheDayLengthStopsInTheZigZoneAndDrivesLunchMuggingAndTheIncinerator()
    {
        City();
        float t = G.timeNum;
        Play.More("wait 1");
        // One second moves the clock by 1/309, that is 60 times 5.15 seconds per unit of timeNum.
        Near(1f / (60f * 5.15f), G.timeNum - t);
        // This position is in the zig zone. The 0.1 wait lets the player arrive before the clock
        // is sampled, and after that a whole second must pass with no change.
        G.player.position = new Vector3(-45f, 0f, -38f);
        Play.More("wait 0.1");
        t = G.timeNum;
        Play.More("wait 1");
        Assert.Equal(t, G.timeNum);
        // Back at the spawn the clock runs again. At 1/309 per second, 0.499 passes 0.5 within
        // half a second (about 0.5006), which is when lunch is taken.
        G.player.position = Scenes.CitySpawn;
        G.hasEatenToday = 1;
        G.timeNum = 0.499f;
        Play.More("wait 0.5");
        Assert.Equal(0, G.hasEatenToday); // lunch takes ceil(1 / 1.5), once
        // With the risk zeroed, three seconds later it must read 0.06, and lunch must not take
        // food a second time.
        G.mugRisk = 0f;
        Play.More("wait 3");
        Assert.Equal(0, G.hasEatenToday);
        Near(0.06f, G.mugRisk);
        Assert.Equal(69, G.incineratorCharges);
        G.timeNum = 0.7f;
        Play.More("wait 1");
        Assert.Equal(68, G.incineratorCharges);
        Play.More("wait 2.5");
        Assert.Equal(67, G.incineratorCharges);
    }

    [Fact]
    public void ColoursFollowTheClockAStormSwapsTheSceneryAndTheGateClosesLateButNotOnTheday()
    {
        City();
        G.timeNum = 0.1f;
        Play.More("wait 0.05");
        Hsb(RenderSettings.ambientLight, 0.57f, 0.25f, 0.8f);
        G.timeNum = 0.5f;
        Play.More("wait 0.05");
        Hsb(RenderSettings.ambientLight, 0.9125f, 0.044f, 0.9375f);
        Hsb(RenderSettings.fogColor, 0.979f, 0.34f, 0.83f);
        Hsb(G.cMan.skyCam.GetComponent<Camera>().backgroundColor, 0.394f, 0.504f, 0.997f);
        Near(0.01825f, RenderSettings.fogDensity);
        Assert.True(G.clearObjects.gameObject.activeSelf && G.clearGround.gameObject.activeSelf);
        ForceField field = Object.FindObjectOfType<ForceField>();
        G.player.position = new Vector3(0f, 0f, -20f); // in gate zone 3, beyond gate 2
        // The gate stays down at 1.3 and has risen by 1.4 for a player beyond it.
        G.timeNum = 1.3f;
        Play.More("wait 0.5");
        Assert.Equal(-10f, field.transform.position.y);
        G.timeNum = 1.4f;
        Play.More("wait 0.5");
        Assert.InRange(field.transform.position.y, -0.5f, 0f);
        // On weekday 8 the gate stays down even though it closes late on other days, and the
        // festival morning mix plays.
        G.weekDay = 8;
        G.timeNum = 0.3f;
        Play.More("wait 0.1");
        Assert.Equal(-10f, field.transform.position.y);
        Assert.Equal("festival_morning", Object.FindObjectOfType<FestivalMusicMix>().festivalMixer.activeSnapshot.name);
        // A storm swaps the clear scenery for the storm set, and the fog density then follows the
        // storm curve at the same clock value.
        G.stormy = true;
        Play.More("wait 0.05");
        Assert.False(G.clearObjects.gameObject.activeSelf || G.clearGround.gameObject.activeSelf);
        Assert.True(G.stormObjects.gameObject.activeSelf && G.stormGround.gameObject.activeSelf);
        Near(G.cMan.GetComponent<FogColorDensity>().stormFogDensity.Evaluate(0.3f), RenderSettings.fogDensity);
    }

    [Fact]
    public void PauseMenuPausesShowsCreditsAndOptionsResumesDropsTheHeldItemFirstAndQuits()
    {
        Play.Run("click Button start", "wait 5", "press P");
        Assert.True(G.paused && Cursor.lockState == CursorLockMode.None);
        PauseMenuUI pm = Object.FindObjectOfType<PauseMenuUI>();
        Play.More("click creditsButton", "wait 0.2");
        Assert.Equal("back", pm.creditsButtonText.text);
        Play.More("click creditsButton", "click optionsButton", "set sfxVolume 0.2", "set musicVolume 0.9", "set cameraSensitivity 0.8",
            "set invertYToggle true", "set mode2007Toggle true", "set ghostsToggle true", "set colorSensitiveToggle true", "wait 0.2");
        // Slider values 0.2 and 0.9 map to -15 and 2, and the next test checks the same mapping in
        // reverse.
        Assert.Equal(-15f, G.sfxVol, 3);
        Assert.Equal(2f, G.musicVol, 3);
        Assert.Equal(0.8f, G.camSensitivity);
        Assert.True(G.invertY && G.mode2007 && G.ghosts && G.colorSensitiveMode);
        Assert.True(G.cMan.bloom2007.enabled && !G.cMan.pixelateScr.enabled);
        Assert.False(pm.hideColorsensitive[0].gameObject.activeSelf);
        Play.More("click optionsBackButton", "click resumeButton", "wait 0.2");
        Assert.False(G.paused);
        Play.More("press E");
        Transform held = G.closestItem;
        // Pressing P while holding an item drops it instead of pausing, so the game stays unpaused
        // and walking, and the item returns to the Item layer.
        Play.More("press P");
        Assert.True(!G.paused && G.curState == GameManager.GameState.walking);
        Assert.Equal(LayerMask.NameToLayer("Item"), held.gameObject.layer); // dropped
        // Escape also pauses, and the quit button then requests a quit while the game stays
        // paused.
        Play.More("press Escape", "click quitButton");
        Assert.True(G.paused && Application.quitRequested);
    }

    [Fact]
    public void VolumesAndTogglesSetBeforeASceneSurviveItsPauseMenu()
    {
        // These settings are made before the scene starts, and the scene's pause menu must show
        // them in its controls without overwriting them.
        Play.Run();
        G.sfxVol = -15f;
        G.musicVol = 2f;
        G.ghosts = G.colorSensitiveMode = G.invertY = G.mode2007 = true;
        Play.More("click Button start", "wait 1");
        Assert.Equal(0.2f, Host.Find<Slider>("sfxVolume").value, 3);
        Assert.Equal(0.9f, Host.Find<Slider>("musicVolume").value, 3);
        Assert.Equal(-15f, G.sfxVol, 3);
        PauseMenuUI pm = Object.FindObjectOfType<PauseMenuUI>();
        Assert.True(G.ghosts && G.colorSensitiveMode && G.invertY && G.mode2007 && pm.ghosts.isOn && pm.colorSens.isOn && pm.invert.isOn && pm.mode2007.isOn);
        Assert.False(pm.hideColorsensitive[0].gameObject.activeSelf);
    }

    [Fact]
    public void ToDoListFollowsTheIntroAndTheQuest()
    {
        Play.Run("click Button start", "wait 5", "press P");
        Text text = Object.FindObjectOfType<PauseMenuUI>().toDoListText;
        // Waits briefly so the list can refresh, then returns its last line.
        System.Func<string> last = () => { Play.More("wait 0.05"); return text.text.Split('\n').Last(); };
        Assert.Equal("-pick up & incinerate trash", text.text);
        G.introStage = 3;
        Assert.Equal("-enter the dungeon, find the treasure", last());
        G.intro = false;
        Assert.Equal("-break the skull's curse:", last());
        G.qAata = true;
        Assert.Equal("-speak to Orloqq in the pink market district", last());
        G.qOrloqq = G.qSlimy = true;
        Assert.Equal("-get smut for Vyorba Toxx", last());
        // Spawning each quest sheet moves the list on by one step.
        G.itemManager.SpawnItem("itemSheet_223", Vector3.zero, false, false, false, true);
        Assert.Equal("-speak to Rhiande in the green district", last());
        G.qRhiande = true;
        Assert.Equal("-collect all 9 fetishes for Rhiande in the green district", last());
        G.itemManager.SpawnItem("itemSheet_222", Vector3.zero, false, true);
        G.itemManager.SpawnItem("itemSheet_224", Vector3.zero, false, true);
        Assert.Equal("-return to Orloqq in the pink market district", last());
        G.questProgress = 1;
        Assert.Equal("-hire an adventurer to help you", last());
        G.questProgress = 2;
        Assert.Equal("-pick up & incinerate trash", last());
    }
}
