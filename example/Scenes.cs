/*
 * Builds every scene in code: it creates GameObjects with the game's components and fills their
 * fields in place of loading scene files. Register hands each builder to Engine under its scene
 * name. Menu builds the title screen, and Rig builds the player, cameras and UI that a playable
 * scene then extends. Rig fills a ReferenceManager as it goes and returns it, so a scene builder
 * can keep wiring its own fields onto it. The small builders at the end all go through Obj; named
 * blank sprites and text read from the Data folder take the place of imported art and data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// The scenes in build order, each built from the game's real classes. This part holds the main
// menu, the rig every playable scene shares, and the small builders the scene files use.
public static partial class Scenes
{
    public const float WorldSize = 120f;

    public static void Register()
    {
        // Each scene name is paired with its builder, so loading "world01" runs City and
        // "sewerDungeon" runs Dungeon; the name and the method name do not match, so check this
        // table before renaming either.
        Engine.AddScene("mainMenu", Menu);
        Engine.AddScene("world01", City);
        Engine.AddScene("world02", Apartment);
        Engine.AddScene("sewerDungeon", Dungeon);
        Engine.AddScene("world04", Ending);
    }

    static void Menu()
    {
        // The menu scene creates the GameManager and TrashManager objects directly, without a Rig;
        // only the playable scenes get the shared rig.
        Obj("GameManager", null, typeof(GameManager));
        Obj("TrashManager", null, typeof(TrashManager));
        EventSystem events = Services();
        // the Steam client objects, made in the first scene and kept for the whole run
        SteamScript steam = Obj("Steam", null, typeof(SteamManager), typeof(SteamScript)).GetComponent<SteamScript>();
        // the app's achievement table, as the partner site holds it; defined once per process
        foreach (SteamScript.Achievement_t a in steam.achievements)
        {
            // The return of GetAchievement is the test: false leads to DefineAchievement with the
            // ID's text, its name and its description, and the out value is discarded. An ID that
            // is already defined is left as it is.
            if (!SteamUserStats.GetAchievement(a.m_eAchievementID.ToString(), out bool _)) SteamUserStats.DefineAchievement(a.m_eAchievementID.ToString(), a.m_strName, a.m_strDescription);
        }
        // The menu canvas is the parent of both buttons, so each button's click goes straight to
        // the MainMenu method it is given.
        MainMenu menu = Obj("mainMenu", null, typeof(RectTransform), typeof(Canvas), typeof(MainMenu)).GetComponent<MainMenu>();
        Button start = Btn("Button start", menu.transform, menu.StartGame, "start");
        Btn("Button continue", menu.transform, menu.Continue, "continue");
        // Making start the first selected object lets keyboard or gamepad navigation begin on it
        // without a mouse click.
        events.firstSelectedGameObject = start.gameObject;
    }

    // The event system and the analytics object of every scene.
    static EventSystem Services()
    {
        // Services runs at the top of Menu and of Rig, so each scene gets its own EventSystem and
        // analytics object.
        EventSystem events = Obj("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();
        Obj("GAv4", null, typeof(GoogleAnalyticsV4));
        return events;
    }

    // Everything a playable scene shares: the referenceManager with every field GameManager.Initialize
    // reads, the player, the camera rig, HUD, pause menu, dialogue, shop, sell and item UI, and the
    // ground. The player starts at spawn (spawn points 0 and 1); the scene adds its own objects and
    // the level's fields.
    public static ReferenceManager Rig(Vector3 spawn)
    {
        Services();
        // The fields are filled in the order the objects are made, and the finished object is
        // returned to the scene builder, which adds the level's own fields.
        ReferenceManager r = Obj("referenceManager", null, typeof(ReferenceManager)).GetComponent<ReferenceManager>();
        r.allMusic = new AudioMixer();
        r.allSFX = new AudioMixer();
        r.statusAsset = Asset("status.xml");
        r.hintAsset = Asset("hints.xml");
        r.dialogueManager = Obj("dialogueManager", null, typeof(DialogueManager)).GetComponent<DialogueManager>();
        r.dialogueManager.infoAsset = Asset("conversations.xml");
        // The chained assignment stores the ItemManager in the reference manager and keeps a local
        // alias for the lines that fill it.
        ItemManager im = r.itemManager = Obj("itemManager", null, typeof(ItemManager)).GetComponent<ItemManager>();
        im.itemTable = Asset("items.txt");
        im.uiSounds = Sounds(im.transform, 8);
        im.festivalScaffolds = Obj("festivalScaffolds", im.transform).transform;
        im.festivalLights = Obj("festivalLights", im.transform).transform;
        im.itemArrow = Obj("itemArrow", im.transform, typeof(MeshRenderer)).GetComponent<Renderer>();
        im.keyPrompt = Obj("keyPrompt", im.transform, typeof(MeshRenderer)).GetComponent<Renderer>();
        r.NPCman = Obj("NPCs", null, typeof(NPCmanager)).GetComponent<NPCmanager>();
        // The ground is centred half a unit down with height 1, so its top face lies at y = 0. It
        // is 2 × 120 = 240 units on each side, twice WorldSize.
        Box("ground", "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(WorldSize * 2f, 1f, WorldSize * 2f));
        // The walkway is raised by half its 0.1 height, so its bottom sits at spawn height and its
        // top 0.1 above it, in a 3 by 3 patch under the player.
        Box("walkway", "Walkway", spawn + new Vector3(0f, 0.05f, 0f), new Vector3(3f, 0.1f, 3f));

        // the player, its sprite and shadow, and the skull that follows it
        GameObject p = Obj("Player", null, typeof(Rigidbody), typeof(Player), typeof(MouseLook), typeof(PlayAudioRandomly));
        p.tag = "Player";
        p.transform.position = spawn;
        Rigidbody rb = p.GetComponent<Rigidbody>();
        // With gravity off and a heavy drag of 15, the body stops almost at once when no force
        // pushes it, so the movement code alone decides where the player goes.
        rb.useGravity = false;
        rb.drag = 15f;
        p.GetComponent<PlayAudioRandomly>().sounds = Sounds(p.transform, 2);
        Player ps = r.playerScript = p.GetComponent<Player>();
        r.player = p.transform;
        ps.worldSize = WorldSize;
        // Obj with a position sets the world position after parenting, and the player already
        // stands at spawn, so this places the check 0.9 up and 0.9 ahead of the player.
        ps.wallCheck = Obj("wallCheck", p.transform, spawn + new Vector3(0f, 0.9f, 0.9f)).transform;
        ps.floorCheck = Obj("floorCheck", p.transform).transform;
        ps.sprite = Obj("sprite", p.transform, typeof(Animator), typeof(SpriteRenderer), typeof(FuckinSylaroWantsAGoddamnJumpButton)).transform;
        ps.shadowAnim = Obj("shadow", p.transform, typeof(Animator)).GetComponent<Animator>();
        Transform fp = Obj("fpTarget", p.transform, spawn + new Vector3(0f, 0.6f, 0f), typeof(HeadBob), typeof(MouseLook)).transform;
        // Only the fpTarget's look is switched to the vertical axis here; the player's MouseLook
        // keeps whatever axis it starts with.
        fp.GetComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
        // the look's inspector values: degrees a second per unit of mouse or stick
        foreach (MouseLook look in new[] { p.GetComponent<MouseLook>(), fp.GetComponent<MouseLook>() })
        {
            look.SetSensitivity(120f);
            look.gamepadSensitivity = 1f;
        }
        // Both spawn points are unparented and stand at the same spot, the given spawn.
        ps.spawnPoints = new[] { Obj("spawn0", null, spawn).transform, Obj("spawn1", null, spawn).transform };
        ps.crowdAudioSource = Obj("crowdAudio", p.transform, typeof(AudioSource)).transform;
        // The pivot follows the player. The skull chases skullTarget, a child of the pivot, with a
        // speed set per axis, while looking back at the player.
        FollowTarget pivot = Obj("skullPivot", null, typeof(FollowTarget), typeof(skullOffsetRotation)).GetComponent<FollowTarget>();
        pivot.target = p.transform;
        ps.skullTarget = Obj("skullTarget", pivot.transform, new Vector3(0.4f, 1.3f, 0f)).transform;
        GameObject skull = Obj("skull", null, spawn + new Vector3(0.4f, 1.3f, 0f), typeof(FollowTarget), typeof(LookAtTarget), typeof(skullOffsetRotation), typeof(Skull));
        Obj("skullModel", skull.transform, typeof(SpriteRenderer));
        FollowTarget sf = skull.GetComponent<FollowTarget>();
        sf.target = ps.skullTarget;
        sf.skullTarget = true;
        sf.followSpeed = new Vector3(2.5f, 2.3f, 2.7f);
        skull.GetComponent<LookAtTarget>().target = p.transform;
        ps.skull = skull.transform;
        r.skullPausePos = Obj("skullPausePos", null, spawn + new Vector3(0f, 2f, 1f)).transform;

        // four cameras, one per quarter of the wrapping world; camera 0 carries the blur and the
        // gender effects, its second child is the main camera
        CameraManager c = r.cMan = Obj("cameraManager", null, typeof(CameraManager), typeof(FogColorDensity), typeof(LockMouse), typeof(IntroCardAnimation)).GetComponent<CameraManager>();
        ps.cameraManager = c.transform;
        c.player = ps;
        c.target = p.transform;
        c.fpTarget = fp;
        c.worldSize = WorldSize;
        c.skyColorStormy = Grad(new Color(0.45f, 0.5f, 0.55f), new Color(0.1f, 0.1f, 0.15f));
        c.cameras = new Transform[4];
        // Each of the four cameras gets one child made first, so GetChild(0) is pixelCamera on
        // camera 0 and layerCamera1 to layerCamera3 on the others. The + binds before the ?:, so
        // "layerCamera" + i is the else branch as a whole.
        for (int i = 0; i < 4; i++)
        {
            c.cameras[i] = Obj("camera" + i, c.transform, typeof(Camera)).transform;
            Obj(i == 0 ? "pixelCamera" : "layerCamera" + i, c.cameras[i], typeof(Camera));
        }
        c.cameras[0].gameObject.AddComponent<Blur>();
        c.cameras[0].gameObject.AddComponent<NoiseAndGrain>();
        // Main Camera is made after pixelCamera, which makes it camera 0's second child.
        GameObject main = Obj("Main Camera", c.cameras[0], typeof(Camera), typeof(VignetteAndChromaticAberration), typeof(Vortex), typeof(ContrastEnhance), typeof(Bloom), typeof(PixelateScript));
        main.tag = "MainCamera";
        c.bloom2007 = main.GetComponent<Bloom>();
        c.pixelateScr = main.GetComponent<PixelateScript>();
        // the first-person hue shift, and the pixel camera's quad showing the main camera's picture
        ColorCorrectionCurves cc = main.AddComponent<ColorCorrectionCurves>();
        cc.selectiveToColor = new Color(0.8f, 0.3f, 0.6f);
        main.AddComponent<PsychedelicHueShift>().cc = cc;
        // The quad lives under pixelCamera and is given the main camera as its only entry in the
        // low list.
        Obj("pixelQuad", c.cameras[0].GetChild(0), typeof(MeshRenderer), typeof(PixelQuad)).GetComponent<PixelQuad>().low = new List<Camera> { main.GetComponent<Camera>() };
        c.skyCam = Obj("skyCamera", c.transform, typeof(Camera)).transform;
        c.effectCam = Obj("effectCamera", c.transform, typeof(Camera)).GetComponent<Camera>();
        c.mirrorCams = new Camera[4];
        for (int i = 0; i < 4; i++) c.mirrorCams[i] = Obj("mirrorCamera" + i, c.transform, typeof(Camera)).GetComponent<Camera>();
        c.pauseCamPos = new[] { Obj("pauseCam0", c.transform, spawn + new Vector3(0f, 3f, -6f)).transform, Obj("pauseCam1", c.transform, spawn + new Vector3(0f, 8f, -8f)).transform };
        c.flyCam = Obj("flyCamera", c.transform).transform;
        FogColorDensity fog = c.GetComponent<FogColorDensity>();
        // The storm fog density rises in a straight line from 0.03 at 0 to 0.05 at 1, so a value
        // of 0.5 gives 0.04.
        fog.stormFogDensity = AnimationCurve.Linear(0f, 0.03f, 1f, 0.05f);
        fog.stormAmbientLight = Grad(new Color(0.5f, 0.5f, 0.55f), new Color(0.15f, 0.15f, 0.2f));
        fog.stormFogColor = Grad(new Color(0.55f, 0.55f, 0.6f), new Color(0.12f, 0.12f, 0.16f));
        fog.moonColor = Grad(new Color(0.5f, 0.55f, 0.6f), new Color(0.2f, 0.2f, 0.3f));
        c.GetComponent<IntroCardAnimation>().cMan = c;

        // HUD
        HUDscript h = Obj("HUD", null, typeof(RectTransform), typeof(Canvas), typeof(HUDscript)).GetComponent<HUDscript>();
        h.moneyHUD = Label("moneyHUD", h.transform);
        h.foodHUDbg = Img("statusHUDbg", h.transform);
        h.foodHUD = Label("statusHUD", h.foodHUDbg.transform);
        h.packHUDbg = Img("packHUDbg", h.transform);
        h.packHUD = Label("packHUD", h.packHUDbg.transform);
        h.districtName = Label("districtName", h.transform);
        h.districtIcon0 = Img("districtIcon0", h.transform);
        h.districtIcon1 = Img("districtIcon1", h.transform);
        h.districtSprites = new List<Sprite>();
        h.districtColors = new List<Color>();
        // Six districts get a blank sprite named district0 to district5 and a colour moving from
        // yellow to red in fifths. For example, i = 2 gives 2 / 5 = 0.4 of the way to red, and i =
        // 5 gives pure red.
        for (int i = 0; i < 6; i++)
        {
            h.districtSprites.Add(Blank("district" + i));
            h.districtColors.Add(Color.Lerp(Color.yellow, Color.red, i / 5f));
        }
        Label("tutorialHint", h.transform, "WASD to walk").gameObject.AddComponent<TutorialHUD>();

        // dialogue: the talker wires the three buttons to itself when the talk starts
        Transform ui = Obj("UI", null, typeof(RectTransform), typeof(Canvas)).transform;
        r.dialogueUI = UI("dialogueUI", ui);
        r.dialText = Label("dialText", r.dialogueUI);
        r.dialName = Label("dialName", r.dialogueUI);
        r.dialLeaveText = Label("dialLeaveText", r.dialogueUI);
        r.dialPortrait = Img("dialPortrait", r.dialogueUI);
        // These buttons are built with no listener, since a null onClick is skipped in Btn.
        r.dialButton1 = Btn("dialButton1", r.dialogueUI, null, "");
        r.dialButton2 = Btn("dialButton2", r.dialogueUI, null, "");
        r.dialButton3 = Btn("dialButton3", r.dialogueUI, null, "");

        // shop: one ware screen per ware (8 at most), paged by the arrows
        r.shopUI = UI("shopUI", ui);
        BuyItemUI buy = r.buyItemUI = r.shopUI.gameObject.AddComponent<BuyItemUI>();
        // The ware screens sit two levels down, under itemPreview and then itemScreens, while the
        // dock images are placed directly on shopUI.
        RectTransform screens = UI("itemScreens", UI("itemPreview", r.shopUI));
        for (int i = 0; i < 8; i++)
        {
            RectTransform s = UI("wareScreen" + i, screens);
            // Only the first ware screen starts active; the rest stay hidden until the arrows page
            // to them.
            s.gameObject.SetActive(i == 0);
            Label("saleItemName", s);
            Label("saleItemDescription", s);
            Img("saleItemShadow", s);
            Img("saleItemPreview", s);
            Label("price", s);
            Btn("purchase", s, buy.Purchase, "buy");
            buy.dockItems.Add(Img("dockItem" + i, r.shopUI).rectTransform);
        }
        Btn("arrowLeft", r.shopUI, () => buy.Arrow(true), "<");
        Btn("arrowRight", r.shopUI, () => buy.Arrow(false), ">");

        // sell: the player's sellable items and the trader's wares with prices
        r.sellUI = UI("sellUI", ui);
        for (int i = 0; i < 5; i++)
        {
            // The copy is needed because a for loop's variable is shared by every lambda made in
            // it. Without n, every slot's button would read i after the loop and call Sell(5).
            int n = i;
            Image slot = Img("sellSlot" + i, r.sellUI);
            slot.gameObject.AddComponent<Button>().onClick.AddListener(() => buy.Sell(n));
            buy.sellInvItems.Add(slot);
        }
        for (int i = 0; i < 8; i++)
        {
            RectTransform row = UI("sellRow" + i, r.sellUI);
            Img("saleItemShadow", row);
            Img("saleItem", row);
            Label("saleItemName", row);
            Label("sellPrice", row);
            buy.sellItems.Add(row);
        }
        buy.noSale = Label("noSale", r.sellUI, "nothing to sell");
        buy.sellCursor = UI("sellCursor", r.sellUI);

        // item panel: what is held, and what to do with it
        r.itemPreview = Img("itemPanel", ui);
        r.itemName = Label("itemName", r.itemPreview.transform);
        r.itemText = Label("itemText", r.itemPreview.transform);
        r.dropButton = Btn("dropButton", r.itemPreview.transform, () => GameManager.Instance.DropItem(), "drop");
        r.keepButton = Btn("keepButton", r.itemPreview.transform, () => GameManager.Instance.KeepItem(), "keep");
        r.eatButton = Btn("eatButton", r.itemPreview.transform, () => GameManager.Instance.EatItem(), "eat");
        r.burnButton = Btn("burnButton", r.itemPreview.transform, () => GameManager.Instance.BurnItem(), "incinerate");
        // Btn names its label child "Text" and the button itself carries an Image, not a Text, so
        // GetComponentInChildren finds that label.
        r.keepButtonText = r.keepButton.GetComponentInChildren<Text>();
        r.eatButtonText = r.eatButton.GetComponentInChildren<Text>();
        r.incinerateButtonText = r.burnButton.GetComponentInChildren<Text>();
        r.batteryIndicator = Obj("batteryIndicator", r.itemPreview.transform, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        r.itemHandHeld = Img("itemHandHeld", ui);

        // backpack: slot images under the handheld, the panel's own sprite shows an empty slot
        Image pack = Img("inventoryPanel", ui);
        pack.sprite = Blank("emptySlot");
        r.inventoryHandheld = Img("inventoryHandheld", pack.transform);
        // The "00" format gives two-digit names, invItem01 to invItem10, all made as backpack
        // slots rather than chest slots.
        for (int i = 1; i <= 10; i++) Slot("invItem" + i.ToString("00"), r.inventoryHandheld.transform, false);
        r.inventoryCursor = UI("inventoryCursor", ui);
        // Unlike the UI around it, the item cursor is a scene object with a mesh renderer, placed
        // at spawn.
        r.itemCursor = Obj("itemCursor", null, spawn, typeof(MeshRenderer)).transform;

        PauseMenu();
        return r;
    }

    static void PauseMenu()
    {
        // Rig calls this last, so the pause menu is created after the HUD and the other UI of the
        // scene.
        PauseMenuUI pm = Obj("pauseMenu", null, typeof(RectTransform), typeof(Canvas), typeof(PauseMenuUI)).GetComponent<PauseMenuUI>();
        pm.holder = UI("holder", pm.transform);
        pm.optionsHolder = UI("optionsHolder", pm.transform);
        pm.toDoList = UI("toDoList", pm.holder);
        pm.creditsPage = UI("creditsPage", pm.holder);
        pm.toDoListText = Label("toDoListText", pm.toDoList);
        Label("creditsText", pm.creditsPage, "credits");
        pm.creditScroll = Obj("creditScroll", pm.creditsPage, typeof(RectTransform), typeof(Scrollbar)).GetComponent<Scrollbar>();
        pm.resumeButton = Btn("resumeButton", pm.holder, pm.Resume, "resume").gameObject;
        Btn("optionsButton", pm.holder, pm.Options, "options");
        pm.creditsButtonText = Btn("creditsButton", pm.holder, pm.ToggleCredits, "credits").GetComponentInChildren<Text>();
        Btn("quitButton", pm.holder, pm.Quit, "quit");
        // The back button calls Options, the same method as the options button, so both buttons go
        // through one handler.
        Btn("optionsBackButton", pm.optionsHolder, pm.Options, "back");
        pm.camSens = Obj("cameraSensitivity", pm.optionsHolder, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        pm.sfxVol = Obj("sfxVolume", pm.optionsHolder, typeof(RectTransform), typeof(Slider), typeof(ControlVolume)).GetComponent<Slider>();
        // Only the SFX slider is marked sfx and stored on the menu; the music slider gets a
        // ControlVolume left as it starts.
        pm.sfxVol.GetComponent<ControlVolume>().sfx = true;
        Obj("musicVolume", pm.optionsHolder, typeof(RectTransform), typeof(Slider), typeof(ControlVolume));
        pm.invert = Tog("invertYToggle", pm.optionsHolder, pm.ToggleInvert);
        pm.mode2007 = Tog("mode2007Toggle", pm.optionsHolder, pm.Toggle2007);
        pm.ghosts = Tog("ghostsToggle", pm.optionsHolder, pm.ToggleGhosts);
        pm.colorSens = Tog("colorSensitiveToggle", pm.optionsHolder, pm.ToggleColorSensitive);
        pm.hideColorsensitive = new List<Transform> { Label("colorHint", pm.optionsHolder, "colours matter").transform };
    }

    // --- small builders ---

    static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        // The GameObject constructor adds the listed components in order, so a type that another
        // one needs should come earlier in the list.
        GameObject go = new GameObject(name, comps);
        // Passing false keeps the new object's local values, so a child starts at its parent's
        // origin; with a null parent it stays at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] comps)
    {
        GameObject go = Obj(name, parent, comps);
        go.transform.position = position;
        return go;
    }

    static RectTransform UI(string name, Transform parent)
    {
        // A RectTransform added at creation replaces the plain Transform, which is why the cast
        // cannot fail here.
        return (RectTransform)Obj(name, parent, typeof(RectTransform)).transform;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent)
    {
        return Obj(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
    }

    // a backpack or chest slot, its button wired to the slot's Choose
    static void Slot(string name, Transform parent, bool chest)
    {
        InventorySlot slot = Img(name, parent).gameObject.AddComponent<InventorySlot>();
        slot.chestSlot = chest;
        slot.gameObject.AddComponent<Button>().onClick.AddListener(slot.Choose);
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, string label)
    {
        Button b = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        // A null onClick leaves the button with no listener, for buttons whose handler is attached
        // later.
        if (onClick != null) b.onClick.AddListener(onClick);
        Label("Text", b.transform, label);
        return b;
    }

    // starts off, as the options do; the menu's change event flips the setting
    static Toggle Tog(string name, Transform parent, UnityAction onChange)
    {
        Toggle t = Obj(name, parent, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();
        // The value is set before the listener is added, so building the toggle never fires
        // onChange. The listener drops the new bool and only calls onChange.
        t.isOn = false;
        t.onValueChanged.AddListener(on => onChange());
        return t;
    }

    static BoxCollider Box(string name, string layer, Vector3 position, Vector3 size, Transform parent = null)
    {
        GameObject go = Obj(name, parent, position, typeof(BoxCollider));
        // The layer is looked up by its name, so the named layer must exist in the project's layer
        // settings.
        go.layer = LayerMask.NameToLayer(layer);
        go.GetComponent<BoxCollider>().size = size;
        return go.GetComponent<BoxCollider>();
    }

    // a zone the player stands in: tagged, on the PlayerTrigger layer, a unit box scaled to size
    static GameObject Zone(string name, string tag, Vector3 position, Vector3 size, Transform parent = null)
    {
        // The collider keeps a unit size and the transform scale supplies the size, so a size of
        // (4, 2, 4) gives a 4 × 2 × 4 trigger under an unscaled parent.
        GameObject go = Box(name, "PlayerTrigger", position, Vector3.one, parent).gameObject;
        go.tag = tag;
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.transform.localScale = size;
        return go;
    }

    // a colour over the day, from the morning's to the night's
    static Gradient Grad(Color morning, Color night)
    {
        Gradient g = new Gradient();
        // The two colour keys sit at 0 and 1, so halfway through gives an even mix. The single
        // alpha key holds the colour fully opaque across the whole range.
        g.SetKeys(new[] { new GradientColorKey(morning, 0f), new GradientColorKey(night, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
        return g;
    }

    static AudioSource[] Sounds(Transform parent, int count)
    {
        AudioSource[] s = new AudioSource[count];
        // The sources are named sound0 to sound(count−1) under the parent and returned in that
        // order.
        for (int i = 0; i < count; i++) s[i] = Obj("sound" + i, parent, typeof(AudioSource)).GetComponent<AudioSource>();
        return s;
    }

    static TextAsset Asset(string file)
    {
        // Files are read from the Data folder next to the program, and a missing file makes
        // File.ReadAllText throw. The asset's name drops the extension, so "status.xml" is named
        // "status".
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file))) { name = Path.GetFileNameWithoutExtension(file) };
    }

    // blank art carrying the name the code compares
    static Sprite Blank(string name)
    {
        // The texture and rect are a 1 by 1 placeholder with a centred pivot; only the name is
        // used afterwards.
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    // an item placed in the scene: its sprite names its table row, ItemInfo fills in the rest
    static ItemInfo Item(int sheetIndex, Vector3 position, Transform parent = null)
    {
        GameObject go = Obj("item", parent, position, typeof(SpriteRenderer), typeof(SphereCollider), typeof(ItemInfo));
        go.layer = LayerMask.NameToLayer("Item");
        go.GetComponent<SphereCollider>().radius = 0.25f;
        // The sheet index goes into the sprite's name, so index 3 gives "itemSheet_3".
        go.GetComponent<SpriteRenderer>().sprite = Blank("itemSheet_" + sheetIndex);
        // Application.loadedLevel is read at build time, so the item is tagged with the index of
        // the scene being built.
        go.GetComponent<ItemInfo>().homeLevel = Application.loadedLevel;
        return go.GetComponent<ItemInfo>();
    }

    // the music manager with its luck and curse cues
    static MusicManager Music(Transform parent)
    {
        MusicManager m = Obj("musicManager", parent, typeof(MusicManager)).GetComponent<MusicManager>();
        // The luck and curse cues each get two sources of their own, children of the cue objects.
        m.luckAudio = Obj("luckAudio", m.transform, typeof(PlayAudioRandomly)).GetComponent<PlayAudioRandomly>();
        m.luckAudio.sounds = Sounds(m.luckAudio.transform, 2);
        m.curseAudio = Obj("curseAudio", m.transform, typeof(PlayAudioRandomly)).GetComponent<PlayAudioRandomly>();
        m.curseAudio.sounds = Sounds(m.curseAudio.transform, 2);
        return m;
    }

    // someone (or something) to talk to: tagged "dialogue" on the Item layer, with its
    // conversation, and the DialogueScript `depth` levels below (1 or 2, as the callers climb)
    static NPCdialogue Talker(string name, Transform parent, Vector3 position, int depth, params string[] convs)
    {
        GameObject go = Obj(name, parent, position, typeof(SphereCollider), typeof(Character), typeof(NPCdialogue));
        go.tag = "dialogue";
        go.layer = LayerMask.NameToLayer("Item");
        go.GetComponent<SphereCollider>().radius = 0.4f;
        NPCdialogue n = go.GetComponent<NPCdialogue>();
        n.convNames.AddRange(convs);
        Transform t = go.transform;
        // The loop builds a chain of children under the talker: depth 1 gives one child, "talk",
        // and depth 2 gives "stand" with "talk" beneath it. The DialogueScript goes on the last
        // one.
        for (int i = 0; i < depth; i++) t = Obj(i == depth - 1 ? "talk" : "stand", t).transform;
        DialogueScript d = t.gameObject.AddComponent<DialogueScript>();
        // The button list starts empty; the dialogue UI buttons are added to it only when a talk
        // starts.
        d.buttons = new List<Button>();
        d.col1 = Color.red;
        d.col2 = Color.white;
        return n;
    }
}

// Stands in for the intro card's animation clip, which animates CameraManager.introCard back to
// false once the card has played; the card plays whenever introCard is set.
public class IntroCardAnimation : MonoBehaviour
{
    public CameraManager cMan;
    public float length = 4f;
    private float t;

    void Update()
    {
        // The timer only runs while introCard is set and drops to zero as soon as it is cleared,
        // so each new card counts from zero.
        t = cMan.introCard ? t + Time.deltaTime : 0f;
        // The test is strictly greater, so the flag clears on the first frame after more than
        // length seconds, just over 4 by default. The next frame then resets the timer.
        if (t > length) cMan.introCard = false;
    }
}
