/*
 * Drives the game without a window. Boot resets the engine, seeds Unity's random generator, points
 * persistent data at a save folder, fills the layer names, sets the quality level, then registers
 * the scenes and starts the engine. Run plays one script line: it turns input commands into
 * simulated key, pad or mouse state held across fixed frames, acts on UI widgets found by name, or
 * writes the Show report. Show reads GameManager and the scene's components into text, with
 * Weather, Quest and Effects adding sections. Boot has to run before any Run, and each command
 * except show ends with at least one frame so the game reacts to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// The engine's part: boots the scenes, runs frames at a fixed step and plays input script lines.
public static class Host
{
    /// <summary>
    /// The delta of every frame Host runs, so script timings come out as whole numbers of these
    /// 1/60 s frames.
    /// </summary>
    public const float Step = 1f / 60f;

    /// <summary>
    /// Engine.Reset comes first so nothing is left over from a previous boot, and the seed is set
    /// before any scene is built, so the same seed gives the same UnityEngine.Random draws.
    /// </summary>
    public static void Boot(int seed, string saveFolder)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        // CreateDirectory makes the folder if it is missing and leaves an existing one alone;
        // persistentDataPath is set next, so save code reads and writes there.
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        // Each line must be an index, a space and a name, split at the first space only, so a name
        // may contain spaces. A line "8 Item" sets layer 8 to "Item", which
        // LayerMask.NameToLayer("Item") in Thing then finds.
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "layers.txt")))
        {
            string[] parts = line.Split(new[] { ' ' }, 2);
            LayerMask.layerNames[int.Parse(parts[0])] = parts[1].Trim();
        }
        // the player's default quality level of a desktop build; the lowest (0) turns some effects off
        QualitySettings.SetQualityLevel(3);
        // Layer names and quality are in place before the scenes are registered and the engine
        // starts.
        Scenes.Register();
        Engine.Start();
    }

    public static void Wait(float seconds)
    {
        // Subtracting half a step rounds to the nearest whole frame and absorbs float drift from
        // repeated adding. For seconds = 0.1 the loop runs at t = 0, 1/60, 2/60, 3/60, 4/60 and
        // 5/60, all under 0.0917, which is 6 frames. For 0.01 it runs 1 frame, and for zero or
        // less it runs none.
        for (float t = 0f; t < seconds - Step / 2f; t += Step)
        {
            Engine.RunFrame(Step);
        }
    }

    public static void Hold(string keys, float seconds)
    {
        // Keys are joined by '+' and parsed case-insensitively as KeyCode names, so "leftshift+w"
        // holds both; an unknown name makes Enum.Parse throw before any key is set.
        KeyCode[] codes = keys.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
        foreach (KeyCode k in codes) Input.SetKey(k, true);
        // Clamped to one Step, so even a "press" gives the game one frame with the keys down.
        Wait(Mathf.Max(seconds, Step));
        foreach (KeyCode k in codes) Input.SetKey(k, false);
        // The extra frame after release lets the game see the keys go up before the next command.
        Engine.RunFrame(Step);
    }

    public static void Pad(string control, float value, float seconds)
    {
        // Works the same way as Hold for one InControl control. The value is held for the whole
        // duration, and 0 counts as the control at rest.
        InputControlType c = (InputControlType)Enum.Parse(typeof(InputControlType), control, true);
        InputManager.SetControl(c, value);
        Wait(Mathf.Max(seconds, Step));
        InputManager.SetControl(c, 0f);
        Engine.RunFrame(Step);
    }

    public static T Find<T>(string name) where T : Component
    {
        // Matches the GameObject name exactly. It returns null when no object matches, and the
        // first one found when several share the name.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    public static void Run(string line, TextWriter output)
    {
        // Words are split on spaces with empty entries dropped, so extra spaces do no harm. Blank
        // lines and lines whose first word starts with '#' are skipped without running a frame.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // The invariant culture makes "0.5" mean one half in any locale. A missing word throws an
        // index error.
        Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait": Wait(num(1)); break;
            case "hold": Hold(w[1], num(2)); break;
            case "press": Hold(w[1], Step); break;
            case "pad": Pad(w[1], num(2), num(3)); break;
            case "mouse":
                Input.MoveMouse(num(1), num(2));
                // The mouse move is only read by the game during this frame.
                Engine.RunFrame(Step);
                break;
            case "click":
                // The rest of the line is rejoined with single spaces, so "click Button greeting"
                // finds the button Apartment names "Button greeting".
                string name = string.Join(" ", w.Skip(1));
                // only a button the player can press: active, on a shown canvas; a handler's
                // exception is logged and the game plays on, as in the player
                Button b = Find<Button>(name);
                // The nearest Canvas above the button counts. The greeting button's handler
                // disables its own canvas, so clicking it a second time reports "no active
                // button".
                Canvas canvas = b == null ? null : b.GetComponentInParent<Canvas>();
                if (b == null || !b.interactable || !b.isActiveAndEnabled || (canvas != null && !canvas.enabled)) output.WriteLine("no active button " + name);
                else
                {
                    try { b.onClick.Invoke(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                // This frame runs whether or not the click happened, so the script's timing does
                // not depend on it.
                Engine.RunFrame(Step);
                break;
            case "set":
                // Sliders are looked up first, so if a slider and a toggle share a name, the
                // slider is set. Toggle values go through bool.Parse, which accepts "true" or
                // "false" in any case.
                Slider s = Find<Slider>(w[1]);
                Toggle t = Find<Toggle>(w[1]);
                if (s != null) s.value = num(2);
                else if (t != null) t.isOn = bool.Parse(w[2]);
                else output.WriteLine("no slider or toggle " + w[1]);
                Engine.RunFrame(Step);
                break;
            case "type":
                Text field = Find<Text>(w[1]);
                if (field == null) output.WriteLine("no text field " + w[1]);
                else field.text += string.Join(" ", w.Skip(2));
                Engine.RunFrame(Step);
                break;
            // No frame runs here, so a report never moves game time on.
            case "show": output.Write(Show()); break;
            default: output.WriteLine("unknown command: " + line); break;
        }
    }

    // the sprites in a panel's slots; a slot showing the empty sprite is empty
    private static string Slots(Transform slots, Sprite empty)
    {
        // Every child of slots must carry an Image. A sprite equal to the panel's empty sprite
        // counts as empty, and a null one is listed as "none". For example, sprites [a, empty,
        // null] give "a none (1 empty)".
        Sprite[] s = slots.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite).ToArray();
        return string.Join(" ", s.Where(x => x != empty).Select(x => x == null ? "none" : x.name)) + " (" + s.Count(x => x == empty) + " empty)";
    }

    private static string Names(IEnumerable<Transform> items)
    {
        // Null entries are left out of the list.
        return string.Join(", ", items.Where(i => i != null).Select(i => i.name));
    }

    private static string Texts(Transform t)
    {
        // Only non-empty Text children are included, with line breaks flattened to spaces; a null
        // transform gives "".
        return t == null ? "" : string.Join(" | ", t.GetComponentsInChildren<Text>().Where(x => x.text != "").Select(x => x.text.Replace("\n", " ")));
    }

    // what the player sees, and the game state
    public static string Show()
    {
        GameManager g = GameManager.Instance;
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("== scene " + Application.loadedLevel + " " + Application.loadedLevelName + ", frame " + Time.frameCount);
        // Without a GameManager the report is only the scene and frame header.
        if (g == null)
        {
            return sb.ToString();
        }
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "state {0}, paused {1}, intro {2} stage {3}, day {4} ({5}) time {6:F3}",
            g.curState, g.paused, g.intro, g.introStage, g.weekDay, g.GetWeekdayName(), g.timeNum) + (g.cMan != null && g.cMan.introCard ? ", intro card" : ""));
        sb.AppendLine("status: " + g.status);
        HUDscript hud = UnityEngine.Object.FindObjectOfType<HUDscript>();
        if (hud != null) sb.AppendLine("HUD: " + hud.moneyHUD.text + " | " + hud.packHUD.text + " | " + hud.districtName.text);
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "credits {0:F1}, luck {1:F1}, food {2}/{3:F1}, sick {4}, charges {5}",
            g.municipalCredits, g.luck, g.hasEatenToday, g.minDailyFood, g.sick, g.incineratorCharges));
        // The weather section appears only when currentLevel is 1 or 2.
        if (g.currentLevel == 1 || g.currentLevel == 2) sb.AppendLine(Weather(g));
        if (g.player != null) sb.AppendLine("player " + g.player.position + (g.firstPerson ? " first person" : ""));
        if (g.player != null) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "rig: facing {0:F0}, world {1:F0}, gate {2}, sprite y {3:F2}, view y {4:F2} pitch {8:F0}, skull {5}, camera {6} yaw {7:F0}",
            g.player.eulerAngles.y, g.rotateWithPlayer != null ? g.rotateWithPlayer.eulerAngles.y : 0f, g.gateZone, g.playerScript.sprite.localPosition.y, g.cMan.fpTarget.localPosition.y, g.playerScript.skull.position, g.cMan.cameras[0].position, g.cMan.cameras[0].eulerAngles.y, g.cMan.fpTarget.localEulerAngles.x));
        TutorialHUD hint = UnityEngine.Object.FindObjectOfType<TutorialHUD>();
        sb.AppendLine("input " + (g.usingGamepad ? "gamepad" : "mouse") + ", cursor " + Cursor.lockState + (Cursor.visible ? "" : " hidden") + (hint != null ? ", hint: " + hint.GetComponent<Text>().text : ""));
        if (g.itemName != null && g.curState == GameManager.GameState.interacting && g.closestItem != null && g.closestItem.tag == "item") sb.AppendLine("item: " + g.itemName.text + " - " + g.itemText.text);
        sb.AppendLine("inventory: " + Names(g.invItems));
        sb.AppendLine("chest: " + Names(g.chestItems));
        // File names are sorted so the listing comes out in the same order on every file system.
        if (Application.loadedLevel == 0 || Application.loadedLevel == 2) sb.AppendLine("save files: " + string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(f => f)));
        diaryUI diary = UnityEngine.Object.FindObjectOfType<diaryUI>();
        if (diary != null) sb.AppendLine("diary" + (g.editDiary ? " (open)" : "") + ": \"" + diary.inputFieldText.text + "\", entries: " + string.Join(" / ", g.diaryEntries));
        // "chest" is the tag Thing gives the apartment chest, so this is true while that chest is
        // the interaction target.
        bool chestOpen = g.curState == GameManager.GameState.interacting && g.closestItem != null && g.closestItem.tag == "chest";
        // The backpack's empty-slot sprite is the one on its parent's Image.
        if (g.curState == GameManager.GameState.inventoryScreen || chestOpen) sb.AppendLine("backpack shows: " + Slots(g.inventoryHandheld.transform, g.inventoryHandheld.transform.parent.GetComponent<Image>().sprite));
        // Child 0 of chestBackground is chestPanel, and child 1 of the panel is chestSlots, after
        // the chestTitle label, as Apartment builds them.
        if (chestOpen) sb.AppendLine("chest shows: " + Slots(g.chestBackground.transform.GetChild(0).GetChild(1), g.chestBackground.sprite));
        // homeZone is included because the doors are Talkers retagged homeZone, so their prompts
        // show here.
        if (g.dialText != null && g.curState == GameManager.GameState.interacting && !g.paused && g.dialText.text != "" && g.closestItem != null && (g.closestItem.tag == "dialogue" || g.closestItem.tag == "homeZone"))
        {
            sb.AppendLine("dialogue: " + g.dialName.text + ": " + g.dialText.text);
            foreach (Button b in new[] { g.dialButton1, g.dialButton2, g.dialButton3 })
            {
                Text label = b.GetComponentInChildren<Text>();
                // A choice is listed only if its button is active in the hierarchy and has a
                // non-empty label.
                if (b.gameObject.activeInHierarchy && label != null && label.text != "") sb.AppendLine("  [" + b.name + "] " + label.text);
            }
        }
        foreach (RectTransform screen in g.wareScreens)
        {
            // Shops that are not traders list their ware screens here; traders are reported below
            // as buys and to sell.
            if (screen.gameObject.activeInHierarchy && g.buyItemUI.curDS != null && g.buyItemUI.curDS.wareDisplay && !g.buyItemUI.curDS.trader) sb.AppendLine("ware: " + Texts(screen));
        }
        DialogueScript trader = g.buyItemUI != null ? g.buyItemUI.curDS : null;
        if (trader != null && trader.wareDisplay && trader.trader && g.curState == GameManager.GameState.interacting)
        {
            // Only as many sell slots as the trader has wares are read, so Dirt Girl with two
            // wares lists two.
            sb.AppendLine("buys: " + string.Join(", ", g.buyItemUI.sellItems.Take(trader.wares.Count).Select(Texts)));
            sb.AppendLine("to sell: " + string.Join(", ", g.buyItemUI.sellInvItems.Where(i => i.enabled).Select(i => i.sprite.name)) + (g.buyItemUI.noSale.enabled ? " (" + g.buyItemUI.noSale.text + ")" : ""));
        }
        PauseMenuUI pause = UnityEngine.Object.FindObjectOfType<PauseMenuUI>();
        // The menu counts as options when optionMenu is set, and as credits when the credits
        // button reads "back".
        if (pause != null && g.paused) sb.AppendLine("pause menu" + (pause.optionMenu ? " (options)" : pause.creditsButtonText.text == "back" ? " (credits)" : "") + ": " + pause.toDoListText.text.Replace("\n", " / "));
        // When GetFloat cannot read "vol", the mixer value prints as 0.
        if (pause != null && g.paused) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "options: sensitivity {0:F2}, sfx {1:F1} (mixer {10:F1}), music {2:F1} (mixer {11:F1}), invert Y {3}, 2007 mode {4} (bloom {5}, pixelate {6}), ghosts {7}, colour-sensitive {8} ({9} hidden)",
            g.camSensitivity, g.sfxVol, g.musicVol, g.invertY, g.mode2007, g.cMan.bloom2007.enabled, g.cMan.pixelateScr.enabled, g.ghosts, g.colorSensitiveMode, pause.hideColorsensitive.Count(t => !t.gameObject.activeSelf), g.r.allSFX.GetFloat("vol", out float sfx) ? sfx : 0f, g.r.allMusic.GetFloat("vol", out float music) ? music : 0f));
        if (g.playerScript != null) sb.AppendLine(Quest(g));
        if (g.cMan != null) sb.AppendLine(Effects(g));
        if (g.steamSc != null) sb.AppendLine("achievements: " + string.Join(", ", g.steamSc.achievements.Where(a => a.m_bAchieved).Select(a => a.m_strName)));
        // A voice is named only if at least one of its sources is playing.
        string voices = string.Join(", ", UnityEngine.Object.FindObjectsOfType<PlayAudioRandomly>().Where(v => v.sounds != null && v.sounds.Any(s => s.isPlaying)).Select(v => v.name));
        if (voices != "") sb.AppendLine("voices: " + voices);
        sb.AppendLine("events: " + string.Join(", ", GoogleAnalyticsV4.LoggedEvents));
        return sb.ToString();
    }

    // a mesh is there once its builder's Start has run
    private static string Vertices(MeshFilter f)
    {
        // Prints "-" until the mesh exists.
        return f.mesh == null ? "-" : f.mesh.vertices.Length.ToString();
    }

    private static string F(float v, string format = "F1")
    {
        // The invariant culture keeps the decimal point the same in every locale.
        return v.ToString(format, CultureInfo.InvariantCulture);
    }

    // the day's light and weather, and the scene's weather and festival objects
    private static string Weather(GameManager g)
    {
        List<string> w = new List<string>
        {
            g.stormy ? "stormy" : "clear", "ambient " + RenderSettings.ambientLight, "fog " + RenderSettings.fogColor + " " + F(RenderSettings.fogDensity, "F4"),
            "sky " + g.cMan.skyCam.GetComponent<Camera>().backgroundColor, "moon " + g.moonLight.color, "mug risk " + F(g.mugRisk, "F2"),
            (g.stormObjects.gameObject.activeSelf ? "storm" : "clear") + " scenery", "festival " + (g.itemManager.festivalScaffolds.gameObject.activeSelf ? "scaffolds" : "-") + (g.itemManager.festivalLights.gameObject.activeSelf ? " lights" : "")
        };
        // Each weather component in the scene adds one entry, so scenes without them add nothing.
        foreach (CloudsColor x in UnityEngine.Object.FindObjectsOfType<CloudsColor>()) w.Add("clouds " + x.GetComponent<Renderer>().material.color);
        foreach (DaylightIntensity x in UnityEngine.Object.FindObjectsOfType<DaylightIntensity>()) w.Add("daylight " + F(x.GetComponent<Light>().intensity, "F2"));
        foreach (FestivalMusicMix x in UnityEngine.Object.FindObjectsOfType<FestivalMusicMix>()) w.Add("mix " + (x.festivalMixer.activeSnapshot != null ? x.festivalMixer.activeSnapshot.name : "-"));
        foreach (SyncFestivalAudio x in UnityEngine.Object.FindObjectsOfType<SyncFestivalAudio>()) w.Add(x.name + (x.lead.isPlaying ? " playing" : " quiet"));
        foreach (ForceField x in UnityEngine.Object.FindObjectsOfType<ForceField>()) w.Add("force field y " + F(x.transform.position.y));
        return "weather: " + string.Join(", ", w);
    }

    // the quest's progress and the scene's quest objects
    private static string Quest(GameManager g)
    {
        List<string> q = new List<string> { "quest " + g.questProgress, "dream stage " + g.dreamStage };
        // Listed only while the skull has a follow target.
        if (g.playerScript.skullFollow != null && g.playerScript.skullFollow.target != null) q.Add("skull follows " + g.playerScript.skullFollow.target.name);
        if (g.r != null && g.r.zigDoor != null) q.Add("zig door y " + F(g.r.zigDoor.position.y));
        foreach (Ghost ghost in UnityEngine.Object.FindObjectsOfType<Ghost>()) q.Add("ghost " + F(Vector3.Distance(ghost.transform.position, g.player.position)) + " away");
        // The guards are "out" while lootObjects is active; City starts it inactive.
        foreach (LootScript loot in UnityEngine.Object.FindObjectsOfType<LootScript>()) q.Add("gem guards " + (loot.lootObjects.gameObject.activeSelf ? "out" : "away"));
        foreach (ShelfScript shelf in UnityEngine.Object.FindObjectsOfType<ShelfScript>()) q.Add(shelf.name + " " + string.Join(" ", shelf.statues.Select(s => s.sprite == null ? "-" : s.sprite.name)));
        // The alpha is how far each vision has faded in; Dream starts each at 0.
        foreach (DreamVision d in UnityEngine.Object.FindObjectsOfType<DreamVision>()) q.Add(d.name + " " + F(d.GetComponent<Image>().color.a, "F2"));
        return "quest: " + string.Join(", ", q);
    }

    // what the renderer would draw with: the camera effects, then the scene's own effects
    private static string Effects(GameManager g)
    {
        Transform cam = g.cMan.cameras[0];
        Transform main = g.cMan.pixelateScr.transform;
        Blur blur = cam.GetComponent<Blur>();
        ContrastEnhance contrast = main.GetComponent<ContrastEnhance>();
        ColorCorrectionCurves hue = main.GetComponent<ColorCorrectionCurves>();
        // the pixelate scale is read by its OnRenderImage only, which no renderer calls here
        object scale = typeof(PixelateScript).GetField("scale", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g.cMan.pixelateScr);
        List<string> e = new List<string>
        {
            "blur " + (blur.enabled ? "on " + blur.iterations : "off"), "noise " + (cam.GetComponent<NoiseAndGrain>().enabled ? "" : "off ") + F(cam.GetComponent<NoiseAndGrain>().intensityMultiplier, "F2"),
            "vortex " + F(main.GetComponent<Vortex>().angle), "contrast " + (contrast.enabled ? "" : "off ") + F(contrast.intensity, "F2") + "/" + F(contrast.threshold, "F3"),
            "aberration " + F(main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration, "F2"), "hue " + (hue.enabled ? hue.selectiveToColor.ToString() : "off"),
            "pixelate " + scale, "mirrors " + string.Concat(g.cMan.mirrorCams.Select(m => m.enabled ? "1" : "0"))
        };
        foreach (PixelQuad x in UnityEngine.Object.FindObjectsOfType<PixelQuad>()) e.Add("pixel quad " + (x.low[0].targetTexture == null ? "-" : x.low[0].targetTexture.width + "x" + x.low[0].targetTexture.height) + " scale " + x.transform.localScale);
        // The sign glitch shows as the texture offset of the Text's material.
        foreach (SignFontGlitch x in UnityEngine.Object.FindObjectsOfType<SignFontGlitch>()) { Vector2 o = x.GetComponent<Text>().material.GetTextureOffset("_MainTex"); e.Add("sign offset " + F(o.x, "F4") + "/" + F(o.y, "F4")); }
        foreach (ColorFlicker x in UnityEngine.Object.FindObjectsOfType<ColorFlicker>()) e.Add("flicker " + x.GetComponent<Image>().color);
        foreach (CombineScreens x in UnityEngine.Object.FindObjectsOfType<CombineScreens>()) e.Add("screens " + Vertices(x.GetComponent<MeshFilter>()) + "+" + Vertices(x.yellowTransform.GetComponent<MeshFilter>()) + " vertices");
        foreach (SkinnedMeshRenderer x in UnityEngine.Object.FindObjectsOfType<SkinnedMeshRenderer>()) e.Add("bone bounds " + x.localBounds.center + " " + x.localBounds.size);
        foreach (CharacterSprites x in UnityEngine.Object.FindObjectsOfType<CharacterSprites>()) e.Add("sheet " + x.GetComponentInChildren<SpriteRenderer>().sprite.name);
        foreach (SpriteLayerChange x in UnityEngine.Object.FindObjectsOfType<SpriteLayerChange>()) e.Add("sprite layer " + x.gameObject.layer);
        foreach (Decal x in UnityEngine.Object.FindObjectsOfType<Decal>()) e.Add("decal y " + F(x.transform.position.y, "F3"));
        foreach (ContinuousRotate x in UnityEngine.Object.FindObjectsOfType<ContinuousRotate>()) e.Add("spin " + F(x.transform.eulerAngles.y, "F0"));
        // The two hatch halves' x positions show how far SewerDoorScript has opened them.
        foreach (SewerDoorScript x in UnityEngine.Object.FindObjectsOfType<SewerDoorScript>()) e.Add("hatch " + F(x.doorL.position.x, "F2") + "/" + F(x.doorR.position.x, "F2"));
        return "effects: " + string.Join(", ", e);
    }
}
