using UnityEngine;

// sewerDungeon, walked in first person: the way back up to the city behind the spawn, ahead the
// skull door and the skull on its plinth; after the intro a bridge leads to a hatch up instead.
// To the left lies the ghost maze.
public static partial class Scenes
{
    public static readonly Vector3 DungeonSpawn = new Vector3(20f, 0f, 20f);

    public static void Dungeon()
    {
        Vector3 s = DungeonSpawn;
        ReferenceManager r = Rig(s);
        Transform sewer = Obj("sewer", null).transform;
        Zone("world01", "homeZone", s + new Vector3(0f, 0f, -4f), new Vector3(2f, 2f, 1f), sewer).AddComponent<DoorZone>().spawnConnect = 1;

        // the skull door sinks when pressed; its child 0 is the passage's trigger
        GameObject door = Thing("skullDoor", "skullDoor", s + new Vector3(0f, 1f, 5f), sewer);
        door.AddComponent<AudioSource>();
        Obj("passage", door.transform, typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 0f;

        // the plinth: deep notes while the player comes near, the skull's cry when it is taken
        GameObject plinth = Thing("skullPlinth", "skullPlinth", s + new Vector3(0f, 0.5f, 8f), sewer);
        SkullPlinth sp = r.itemManager.skullPlinth = plinth.AddComponent<SkullPlinth>();
        sp.skullAnim = Obj("skull", plinth.transform, typeof(SpriteRenderer), typeof(Animator)).GetComponent<Animator>();
        AudioSource[] a = Sounds(plinth.transform, 5);
        sp.deepNote00 = a[0];
        sp.deepNote01 = a[1];
        sp.deepNote02 = a[2];
        sp.doorSound = a[3];
        sp.skullBwa = a[4];
        // blank notes with a length, so each ends and the next one begins
        sp.deepNote00.clip = new AudioClip("deepNote00", 8f);
        sp.deepNote01.clip = new AudioClip("deepNote01", 10f);
        sp.deepNote02.clip = new AudioClip("deepNote02", 20f);
        sp.doorLight = Obj("doorLight", sewer, s + new Vector3(0f, 2.5f, 5f), typeof(Light)).GetComponent<Light>();
        sp.doorLight.intensity = 0f;

        // hidden in the intro; afterwards it hides the emptied plinth and leads to the hatch
        DungeonBridge bridge = Box("bridge", "Walkway", s + new Vector3(4f, 0.3f, 4f), new Vector3(2f, 0.2f, 8f), sewer).gameObject.AddComponent<DungeonBridge>();
        bridge.hideAfterIntro = plinth.transform;
        NPCdialogue hatch = Talker("Hatch", bridge.transform, s + new Vector3(4f, 0.8f, 7.5f), 1, "sewerDoor");
        SewerDoor sd = hatch.gameObject.AddComponent<SewerDoor>();
        sd.levelName = "world01";
        sd.spawnConnect = 1;
        SewerDoorScript halves = hatch.gameObject.AddComponent<SewerDoorScript>();
        halves.doorL = Obj("doorL", hatch.transform, hatch.transform.position + new Vector3(-0.3f, 0f, 0f)).transform;
        halves.doorR = Obj("doorR", hatch.transform, hatch.transform.position + new Vector3(0.3f, 0f, 0f)).transform;
        halves.doorLend = Obj("doorLend", hatch.transform, hatch.transform.position + new Vector3(-0.9f, 0f, 0f)).transform;
        halves.doorRend = Obj("doorRend", hatch.transform, hatch.transform.position + new Vector3(0.9f, 0f, 0f)).transform;

        // to the left, the maze: a tablet piece lies in it, and its ghost chases the player and,
        // on catching them, sends them up to the city
        Zone("maze", "mazeZone", s + new Vector3(-8f, 0f, 2f), new Vector3(8f, 4f, 8f), sewer);
        Item(224, s + new Vector3(-6f, 0f, 1f)).destroy = true;
        Ghost ghost = Obj("ghost", sewer, s + new Vector3(-11f, 0.8f, 5f), typeof(SpriteRenderer), typeof(Ghost)).GetComponent<Ghost>();
        ghost.player = ghost.look = r.player;
        ghost.home = Obj("ghostHome", sewer, ghost.transform.position).transform;
        ghost.overlay = Img("ghostOverlay", Obj("ghostUI", null, typeof(RectTransform), typeof(Canvas)).transform);
    }
}
