using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// world02, the apartment, and world04, the ending (GameManager runs level 4 as the apartment):
// the shared rig by the bed, the apartment's references, the bed, the home chest, the diary and
// its daisy wheel, the dreams, the shelves, the morning greeting and the door to the city.
public static partial class Scenes
{
    public static readonly Vector3 AptSpawn = new Vector3(2f, 0f, 2f);

    public static void Apartment()
    {
        Home();
    }

    // the last night: the apartment, and by the window the one who lifts the curse
    public static void Ending()
    {
        Home();
        Talker("Havalana", Obj("ending", null).transform, AptSpawn + new Vector3(0f, 0.5f, 6f), 1, "ending");
    }

    static ReferenceManager Home()
    {
        ReferenceManager r = Rig(AptSpawn);
        Transform room = Obj("apartment", null).transform;
        // eating at home may play the luck cues
        r.musicMan = Music(room);

        // the window: moonlight, daylight by the clock, clear or rainy panes, the camera's view out
        r.moonLight = Obj("moon", room, typeof(Light)).GetComponent<Light>();
        r.moonLight.color = new Color(0.55f, 0.6f, 0.85f);
        Obj("daylight", room, typeof(Light), typeof(DaylightIntensity)).GetComponent<DaylightIntensity>().ac = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(0.3f, 1f), new Keyframe(1f, 0.1f));
        r.clearObjects = Obj("clearWindow", room).transform;
        r.stormObjects = Obj("rainyWindow", room).transform;
        r.windowCameraTarget = Obj("windowCameraTarget", room, AptSpawn + new Vector3(0f, 1.6f, -9f)).transform;
        r.cMan.pauseCamPos[1].position = r.windowCameraTarget.position;

        // the bed (sleep and the diary), the chest, the door out
        Thing("bed", "bed", AptSpawn + new Vector3(0.8f, 0.3f, 1.2f), room);
        Thing("chest", "chest", AptSpawn + new Vector3(-0.5f, 0.3f, -3.5f), room);
        NPCdialogue door = Talker("Door", Obj("doors", room).transform, AptSpawn + new Vector3(-2.5f, 0.5f, -8f), 1, "doors");
        door.tag = "homeZone";
        DoorZone dz = door.gameObject.AddComponent<DoorZone>();
        dz.n = door;
        dz.levelName = "world01";
        dz.spawnConnect = 1;

        // shelves: the goddess statues light up for fetishes kept, the other shows chest items
        Shelf("shrineShelf", room, 9, true);
        Shelf("shelf", room, 4, false);

        // the chest's screen: background, then a panel whose second child holds the slots
        Transform ui = Obj("homeUI", null, typeof(RectTransform), typeof(Canvas)).transform;
        r.chestBackground = Img("chestBackground", ui);
        r.chestBackground.sprite = Blank("emptyChestSlot");
        RectTransform panel = UI("chestPanel", r.chestBackground.transform);
        Label("chestTitle", panel, "CHEST");
        RectTransform slots = UI("chestSlots", panel);
        for (int i = 1; i <= 20; i++) Slot("chestItem" + i.ToString("00"), slots, true);

        // the morning greeting; its button hands the camera back to the player
        Canvas greet = r.greetingCanvas = Obj("greetingCanvas", null, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        Label("greetingText", greet.transform, "Good morning.");
        Btn("Button greeting", greet.transform, () => { r.cMan.SetPauseCam(0); greet.enabled = false; }, "get up");

        // the diary: the typed entry, the submit button, and the daisy wheel for gamepads
        diaryUI diary = Obj("diary", ui, typeof(RectTransform), typeof(diaryUI)).GetComponent<diaryUI>();
        diary.inputFieldText = Label("diaryEntry", diary.transform);
        Btn("SubmitDiaryEntry", diary.transform, diary.AddEntry, "write");
        DaisyWheel wheel = Obj("daisyWheel", diary.transform, typeof(RectTransform), typeof(DaisyWheel)).GetComponent<DaisyWheel>();
        wheel.holder = UI("holder", wheel.transform);
        wheel.selector = UI("selector", wheel.holder);
        wheel.petals = new List<Transform>();
        for (int i = 0; i < 8; i++)
        {
            Image petal = Img("petal" + i, wheel.holder);
            for (int j = 0; j < 4; j++) Label("letter" + j, petal.transform);
            wheel.petals.Add(petal.transform);
        }
        wheel.col1 = Color.white;
        wheel.col2 = Color.yellow;
        wheel.inputFieldText = diary.inputFieldText;
        wheel.diaryScript = diary;

        // dreams: visions that fade in by dream stage; the fetish fades once Beb's fetish is kept
        Transform dreams = Obj("dreams", null, typeof(RectTransform), typeof(Canvas)).transform;
        Dream("dreamStreets", dreams, 0, 1);
        Dream("dreamSkull", dreams, 2, 3);
        Dream("dreamGoddess", dreams, 4, 5);
        DreamVision fetish = Dream("itemSheet_106", dreams, 1, 5);
        fetish.fetish = true;
        fetish.travelStage = 3;
        fetish.travelPos = UI("fetishTravel", dreams);
        return r;
    }

    // a fixture to press: tagged, on the Item layer
    static GameObject Thing(string name, string tag, Vector3 position, Transform parent)
    {
        GameObject go = Obj(name, parent, position, typeof(SphereCollider));
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("Item");
        go.GetComponent<SphereCollider>().radius = 0.5f;
        return go;
    }

    static void Shelf(string name, Transform parent, int count, bool fet)
    {
        ShelfScript s = Obj(name, parent, typeof(ShelfScript)).GetComponent<ShelfScript>();
        s.fet = fet;
        s.empty = Blank("emptyStatue");
        s.statues = new List<SpriteRenderer>();
        s.goddesses = new List<Sprite>();
        s.candles = new List<Sprite>();
        for (int i = 0; i < count; i++)
        {
            s.statues.Add(Obj("statue" + i, s.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            s.goddesses.Add(Blank("goddess" + i));
            s.candles.Add(Blank("candle" + i));
        }
    }

    // a vision with a sprite of its name, unseen until its stages come
    static DreamVision Dream(string name, Transform parent, int inStage, int outStage)
    {
        Image image = Img(name, parent);
        image.sprite = Blank(name);
        image.color = new Color(1f, 1f, 1f, 0f);
        DreamVision v = image.gameObject.AddComponent<DreamVision>();
        v.inStage = inStage;
        v.outStage = outStage;
        return v;
    }
}
