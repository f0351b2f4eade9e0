using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// world01, the city: the shared rig at the city spawn, the city's own references, zones, doors,
// people, shops and a few items within reach of the spawn point.
public static partial class Scenes
{
    public static readonly Vector3 CitySpawn = new Vector3(10f, 0f, 10f);

    static void City()
    {
        ReferenceManager r = Rig(CitySpawn);
        Transform world = r.rotateWithPlayer = Obj("world", null).transform;
        r.musicMan = Music(null);
        r.moonLight = Obj("moon", null, typeof(Light)).GetComponent<Light>();
        r.moonLight.color = new Color(0.7f, 0.75f, 0.9f);
        r.clearObjects = Obj("clearObjects", world).transform;
        r.stormObjects = Obj("stormObjects", world).transform;
        r.clearGround = Obj("clearGround", world, typeof(MeshRenderer)).transform;
        r.stormGround = Obj("stormGround", world, typeof(MeshRenderer)).transform;
        r.clearBridge0 = Box("bridge0", "Walkway", new Vector3(-20f, 0.5f, 20f), new Vector3(4f, 0.2f, 16f), world).transform;
        r.clearBridge1 = Box("bridge1", "Walkway", new Vector3(20f, 0.5f, -20f), new Vector3(16f, 0.2f, 4f), world).transform;
        Obj("deck", r.clearBridge0, typeof(MeshRenderer));
        Obj("deck", r.clearBridge1, typeof(MeshRenderer));
        r.pathMan = Obj("A*", null, typeof(AstarPath)).GetComponent<AstarPath>();
        r.zigDoor = Obj("zigDoor", world, new Vector3(-45f, 12f, -45f)).transform;
        r.zigDoorSound = r.zigDoor.gameObject.AddComponent<AudioSource>();

        // zones: districts ("<number><name>"), a walk-in door to the sewer, luck, a gate, the maze,
        // the ziggurat
        Zone("2Pink Market", "districtZone", CitySpawn, new Vector3(30f, 6f, 30f));
        Zone("0Old Quarter", "districtZone", new Vector3(-30f, 0f, -30f), new Vector3(40f, 6f, 40f));
        Zone("sewerDungeon", "homeZone", new Vector3(30f, 0f, -35f), new Vector3(2f, 2f, 2f)).AddComponent<DoorZone>().spawnConnect = 1;
        Zone("goddess shrine", "luckIncrease", new Vector3(-10f, 0f, 30f), new Vector3(4f, 4f, 4f));
        Zone("3", "gateZone", new Vector3(0f, 0f, -20f), new Vector3(6f, 4f, 2f));
        Zone("maze", "mazeZone", new Vector3(-40f, 0f, 40f), new Vector3(10f, 4f, 10f));
        Zone("ziggurat", "zigguratZone", new Vector3(-45f, 0f, -38f), new Vector3(8f, 6f, 8f));

        // the way home: a door that asks before it changes the scene
        Transform doors = Obj("doors", world).transform;
        NPCdialogue home = Talker("Door", doors, CitySpawn + new Vector3(6f, 0.5f, 0f), 1, "doors");
        home.tag = "homeZone";
        DoorZone dz = home.gameObject.AddComponent<DoorZone>();
        dz.n = home;
        dz.levelName = "world02";
        dz.spawnConnect = 1;

        // people: rumor talkers, shopkeepers (a junk shop, and a fish stall selling food), traders
        Transform npcs = r.NPCman.transform;
        DynamicRumors rumors = Obj("DynamicRumors", npcs, typeof(DynamicRumors)).GetComponent<DynamicRumors>();
        rumors.convLists = new List<RumorCategory> { Rumors("rumors", "rumors01"), Rumors("rumors02", "rumors03") };
        for (int i = 0; i < 4; i++)
        {
            // each has a voice for talking, and a body on the NPC layer that barks when pressed
            NPCdialogue citizen = Talker("Citizen " + i, rumors.transform, new Vector3(-8f + 4f * i, 0.5f, 2f), 1, "rumors");
            citizen.gameObject.AddComponent<PlayAudioRandomly>().sounds = Sounds(citizen.transform, 2);
            GameObject body = Obj("body", citizen.transform, typeof(SphereCollider), typeof(PlayAudioRandomly));
            body.layer = LayerMask.NameToLayer("NPC");
            body.tag = "NPC";
            body.GetComponent<PlayAudioRandomly>().sounds = Sounds(body.transform, 2);
        }
        DynamicShopkeepers shops = Obj("DynamicShopkeepers", npcs, typeof(DynamicShopkeepers)).GetComponent<DynamicShopkeepers>();
        shops.waresLists = Wares();
        Talker("Merchant Orla", shops.transform, new Vector3(16f, 0.5f, 6f), 2).GetComponentInChildren<DialogueScript>().shop = true;
        DialogueScript fish = Talker("Fishmonger", Obj("Fish Stall", shops.transform).transform, new Vector3(16f, 0.5f, 14f), 1).GetComponentInChildren<DialogueScript>();
        fish.shop = true;
        fish.autoShopNum = 15;
        Trader("Swatch Trader", npcs, new Vector3(4f, 0.5f, 16f), "merchantGeneric00", "item_spellswatch356", "item_spellswatch361", "item_spellswatch366", "item_blueGem");
        Trader("Shifty Sallamot", npcs, new Vector3(-14f, 0.5f, -6f), "shiftySallamot", "item_goldCoin", "item_crystalFish", "item_silverShell").gameObject.AddComponent<ShiftySallamot>();
        Trader("Dirt Girl", npcs, new Vector3(-4f, 0.5f, -12f), "dirtGirl", "item_pebble", "item_brokenBottle").gameObject.AddComponent<DirtGirl>();
        Talker("Pay Office", npcs, new Vector3(10f, 0.5f, 16f), 1, "paycheck");
        Talker("Mugger", npcs, new Vector3(-16f, 0.5f, 8f), 1, "mugger");
        // a passer-by with no conversation, who barks when pressed
        GameObject passer = Obj("Passer-by", npcs, new Vector3(8.5f, 0.5f, 3f), typeof(SphereCollider), typeof(PlayAudioRandomly));
        passer.layer = LayerMask.NameToLayer("NPC");
        passer.tag = "NPC";
        passer.GetComponent<PlayAudioRandomly>().sounds = Sounds(passer.transform, 2);

        // a lotto shrine with its prize on show and its sign
        NPCdialogue shrine = Talker("Lotto Shrine", npcs, new Vector3(-10f, 0.5f, 26f), 1, "shrine");
        LottoShrine lotto = shrine.gameObject.AddComponent<LottoShrine>();
        lotto.n = shrine;
        lotto.c = shrine.GetComponentInChildren<DialogueScript>();
        lotto.c.shop = true;
        lotto.c.wares.Add("item_0");
        Label("signText", Obj("LottoSign", shrine.transform, typeof(MeshRenderer)).transform, "LOTTO").gameObject.AddComponent<SignFontGlitch>().gender = true;
        Stall stall = Obj("Bun Stall", world, new Vector3(22f, 0.3f, 2f), typeof(SpriteRenderer), typeof(Stall)).GetComponent<Stall>();
        stall.wares = "item_saltBun";
        stall.curCost = 5f;

        // the quest: an adventurer who may carry the skull (in the hand, child 1's first child), and
        // the zig door's handle in the ziggurat
        NPCdialogue adventurer = Talker("Adventurer", npcs, new Vector3(4f, 0.5f, 8f), 1, "skull");
        Obj("skullHold", Obj("hand", adventurer.transform).transform, new Vector3(4.3f, 1.4f, 8f));
        // Orloqq, who reads the quest tablet, and two of its pieces (the third lies in the sewer)
        Talker("Orloqq", npcs, new Vector3(-4f, 0.5f, 16f), 1, "orloqq");
        Item(222, new Vector3(-20f, 0f, 20f)).destroy = true;
        Item(223, new Vector3(20f, 0f, -20f)).destroy = true;
        Talker("Zig Door", world, new Vector3(-45f, 0.5f, -41f), 1, "zigDoor");
        // a seller of the sweets that grant (or wipe) achievements
        DialogueScript sweets = Talker("Sweet Seller", npcs, new Vector3(13f, 0.5f, 17f), 1, "merchantGeneric01").GetComponentInChildren<DialogueScript>();
        sweets.shop = true;
        sweets.costMultiplier = 0.2f;
        sweets.wares.AddRange(new[] { "item_cheapThrill", "item_cheatersCandy", "item_worthwhileSweet", "item_mysteryMorsel" });

        // the sky and the festival: clouds tinted by the clock, the festival's mix and its band
        // (Theday only), and the force field that closes gate 2 late in the day
        CloudsColor clouds = Obj("clouds", world, new Vector3(0f, 30f, 0f), typeof(MeshRenderer), typeof(CloudsColor)).GetComponent<CloudsColor>();
        clouds.colors = Grad(new Color(1f, 0.8f, 0.7f), new Color(0.3f, 0.2f, 0.5f));
        FestivalMusicMix mix = Obj("festivalMusic", null, typeof(FestivalMusicMix)).GetComponent<FestivalMusicMix>();
        mix.festivalMixer = new AudioMixer();
        new AudioMixerSnapshot(mix.festivalMixer, "festival_morning");
        new AudioMixerSnapshot(mix.festivalMixer, "festival_evening");
        SyncFestivalAudio band = Obj("festivalBand", world, typeof(AudioSource), typeof(AudioSource), typeof(SyncFestivalAudio)).GetComponent<SyncFestivalAudio>();
        band.lead = band.GetComponent<AudioSource>();
        Obj("gateField", world, new Vector3(0f, 0f, -22f), typeof(ForceField)).GetComponent<ForceField>().gateNum = 2;

        // effects: the lotto sign glitches as the gender fades; a flickering lamp and a spinning
        // prize at the shrine, screens merged into one mesh, a banner bent by its bones, a walker
        // drawn from a random sheet, a puddle decal
        ColorFlicker lamp = Img("lottoLamp", shrine.transform).gameObject.AddComponent<ColorFlicker>();
        lamp.UIimage = true;
        lamp.color1 = Color.yellow;
        lamp.color2 = Color.red;
        Obj("prize", shrine.transform, typeof(SpriteRenderer), typeof(ContinuousRotate)).GetComponent<ContinuousRotate>().rotateSpeed = new Vector3(0f, 90f, 0f);
        CombineScreens screens = Obj("screens", world, typeof(MeshFilter), typeof(CombineScreens)).GetComponent<CombineScreens>();
        screens.pinkMeshes = Screens("pinkScreens", screens.transform, 2);
        screens.yellowMeshes = Screens("yellowScreens", screens.transform, 3);
        screens.yellowTransform = Obj("yellowScreen", screens.transform, typeof(MeshFilter)).transform;
        SkinnedMeshRenderer banner = Obj("banner", world, new Vector3(14f, 3f, 14f), typeof(SkinnedMeshRenderer), typeof(MB2_UpdateSkinnedMeshBoundsFromBones)).GetComponent<SkinnedMeshRenderer>();
        banner.bones = new[] { Obj("bone0", banner.transform, new Vector3(14f, 4f, 14f)).transform, Obj("bone1", banner.transform, new Vector3(15f, 2f, 14.5f)).transform };
        for (int i = 100; i < 118; i++)
        {
            if (Resources.Load<Sprite>("Characters/char_" + i) == null) Resources.Add("Characters/char_" + i, Blank("char_" + i + "_walk_1"));
        }
        CharacterSprites walker = Obj("Walker", npcs, new Vector3(6f, 0.5f, 12f), typeof(CharacterSprites)).GetComponent<CharacterSprites>();
        walker.cameraManager = r.cMan.transform;
        Obj("sprite", walker.transform, typeof(SpriteRenderer), typeof(Animator), typeof(SpriteLayerChange)).GetComponent<SpriteRenderer>().sprite = Blank("char_000_walk_1");
        Obj("puddle", world, new Vector3(12f, 0f, 8f), typeof(SpriteRenderer), typeof(Decal)).GetComponent<Decal>().decalLayer = 1;

        // the guards who come for a gem hoard
        LootScript loot = Obj("gemVault", world, new Vector3(-30f, 0f, 10f), typeof(SphereCollider), typeof(LootScript)).GetComponent<LootScript>();
        loot.GetComponent<SphereCollider>().radius = 4f;
        loot.lootObjects = Obj("lootObjects", loot.transform).transform;
        loot.lootObjects.gameObject.SetActive(false);
        loot.lootGuard = Talker("Loot Guard", loot.lootObjects, new Vector3(-28f, 0.5f, 10f), 1, "lootGuard").transform;
        // and a hoard of ten Blue Gems by the west walkway, enough to bring them
        for (int i = 0; i < 10; i++) Item(208, new Vector3(-16f, 0f, 16.5f + 0.1f * i));

        // wild trash lands around the path nodes; three items lie by the spawn point
        foreach (Vector3 v in new[] { new Vector3(-25f, 0f, -25f), new Vector3(25f, 0f, -25f), new Vector3(-25f, 0f, 25f), new Vector3(30f, 0f, 30f) })
        {
            Obj("pathNode", world, v, typeof(PathNodeScript));
        }
        Item(12, CitySpawn + new Vector3(-0.4f, 0f, -2.6f));
        Item(19, CitySpawn + new Vector3(1.5f, 0f, 1f));
        Item(31, CitySpawn + new Vector3(-1.8f, 0f, 1.2f));
        // and one lies in the goddess shrine, to be offered
        Item(10, new Vector3(-9f, 0f, 31f));
    }

    // a group of screen quads, each with its own mesh
    static Transform Screens(string name, Transform parent, int count)
    {
        Transform group = Obj(name, parent).transform;
        for (int i = 0; i < count; i++)
        {
            Mesh quad = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(1f, 1f, 0f) }, triangles = new[] { 0, 2, 1, 2, 3, 1 } };
            Obj("screen" + i, group, new Vector3(i * 2f, 2f, 0f), typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = quad;
        }
        return group;
    }

    static RumorCategory Rumors(params string[] convs)
    {
        RumorCategory c = new RumorCategory();
        c.cRumors.AddRange(convs);
        return c;
    }

    static NPCdialogue Trader(string name, Transform parent, Vector3 position, string conv, params string[] wares)
    {
        NPCdialogue n = Talker(name, parent, position, 1, conv);
        DialogueScript d = n.GetComponentInChildren<DialogueScript>();
        d.shop = d.trader = true;
        d.wares.AddRange(wares);
        return n;
    }

    // the shopkeepers' ware categories by number: 0-13 junk and curios, 14 fetishes (the
    // festival's), 15-18 food, 19 special food
    static List<WaresCategory> Wares()
    {
        string[] curios = { "item_luckyCoin", "item_crackedMirror", "item_cursedDoll", "item_tradingCard1", "item_tradingCard2", "item_tradingCard3", "item_tradingCard4", "item_tradingCard5", "item_goldCoin" };
        string[] fetishes = { "item_fetishOfOn", "item_fetishOfSpren", "item_fetishOfDelvine", "item_fetishOfVala", "item_fetishOfBeb", "item_fetishOfLauster", "item_fetishOfAggra", "item_fetishOfHavalana", "item_fetishOfJudith" };
        string[] food = { "item_breadCrust", "item_bruisedApple", "item_meatPie", "item_saltBun", "item_smokedEel", "item_spicedSkewer", "item_honeyCake", "item_shrimpTails" };
        string[] special = { "item_goldenPear", "item_honeyCake", "item_clearTonic" };
        List<WaresCategory> lists = new List<WaresCategory>();
        for (int i = 0; i < 20; i++)
        {
            WaresCategory c = new WaresCategory();
            if (i == 14) c.cWares.AddRange(fetishes);
            else if (i == 19) c.cWares.AddRange(special);
            else if (i >= 15) c.cWares.AddRange(food);
            else if (i % 2 == 1) c.cWares.AddRange(curios);
            else for (int j = 0; j < 10; j++) c.cWares.Add("item_" + j);
            lists.Add(c);
        }
        return lists;
    }
}
