using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The item table and the items built from it. Each line of the table is one item kind, in
/// sprite index order from 0 without gaps, so sprite itemSheet_N is row N:
/// index|file name|name|value|spawnFreq|edible|poison|foodLuck|luck|quest|flavor text
/// Booleans are 0 or 1. The scene's ItemManager also holds the item cursor parts, the festival
/// decorations, the skull plinth and the UI sounds.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public class ItemProperties
    {
        public string filename;
        public int spriteIndex;
        public string name;
        public string flavorText;
        public float value;
        public float spawnFreq;
        public bool edible;
        public int poison;
        public float foodLuck;
        public float luck;
        public bool quest;
    }

    public TextAsset itemTable;
    public Hashtable itemPropertiesList = new Hashtable();//ItemProperties by file name.
    public List<string> itemTableKeys = new List<string>();//file name by sprite index.

    public SkullPlinth skullPlinth;
    public Transform festivalScaffolds;
    public Transform festivalLights;
    public Renderer itemArrow;
    public Renderer keyPrompt;
    public Color cursorColorRed = Color.red;
    public Color cursorColorGreen = Color.green;
    public Color cursorColorYellow = Color.yellow;
    public AudioSource[] uiSounds;//0 drop, 1 sell, 3 burn, 4 eat, 5 pick up, 6 keep, 7 buy.

    //reads the table once per scene.
    public void Initialize()
    {
        if(itemTableKeys.Count > 0)
            return;
        foreach(string line in itemTable.text.Split('\n'))
        {
            if(line.Trim() == string.Empty)
                continue;
            string[] f = line.TrimEnd('\r').Split('|');
            ItemProperties ip = new ItemProperties();
            ip.spriteIndex = int.Parse(f[0]);
            ip.filename = f[1];
            ip.name = f[2];
            ip.value = float.Parse(f[3], CultureInfo.InvariantCulture);
            ip.spawnFreq = float.Parse(f[4], CultureInfo.InvariantCulture);
            ip.edible = f[5] == "1";
            ip.poison = int.Parse(f[6]);
            ip.foodLuck = float.Parse(f[7], CultureInfo.InvariantCulture);
            ip.luck = float.Parse(f[8], CultureInfo.InvariantCulture);
            ip.quest = f[9] == "1";
            ip.flavorText = f[10];
            itemPropertiesList.Add(ip.filename, ip);
            itemTableKeys.Add(ip.filename);
        }
    }

    //"itemSheet_N" gives N when number is set, otherwise the file name of row N.
    public string GetFilename(string spriteName, bool number)
    {
        string index = spriteName.Remove(0, 10);
        return number ? index : itemTableKeys[int.Parse(index)];
    }

    //builds an item from its file name or its sprite name. An item set on the ground is lifted a
    //little so it doesn't sink; only wild items despawn and count as street trash. Inventory and
    //chest items are held and join those lists.
    public Transform SpawnItem(string name, Vector3 position, bool onGround, bool inventory = false, bool wild = false, bool chest = false)
    {
        ItemProperties ip = (ItemProperties)(itemPropertiesList[name] ?? itemPropertiesList[GetFilename(name, false)]);
        GameObject item = new GameObject(ip.name);
        item.layer = LayerMask.NameToLayer("Item");
        item.transform.position = onGround ? position + new Vector3(0f, 0.07f, 0f) : position;
        item.AddComponent<SpriteRenderer>().sprite = ItemSprite(ip.spriteIndex);
        item.AddComponent<SphereCollider>().radius = 0.25f;
        ItemInfo info = item.AddComponent<ItemInfo>();
        info.wild = wild;
        info.held = inventory || chest;
        info.InitializeTrashInfo();
        if(inventory)
            GameManager.Instance.invItems.Add(item.transform);
        if(chest)
            GameManager.Instance.chestItems.Add(item.transform);
        return item.transform;
    }

    //turns an existing item into another kind, keeping where it is and who holds it.
    public void Replace(ItemInfo info, string spriteName)
    {
        ItemProperties ip = (ItemProperties)itemPropertiesList[GetFilename(spriteName, false)];
        info.sp = ItemSprite(ip.spriteIndex);
        info.GetComponent<SpriteRenderer>().sprite = info.sp;
        info.gameObject.name = ip.name;
        info.flavorText = ip.flavorText;
        info.edible = ip.edible;
        info.poison = ip.poison;
        info.value = ip.value;
        info.spawnFreq = ip.spawnFreq;
        info.luck = ip.luck;
        info.foodLuck = ip.foodLuck;
        info.quest = ip.quest;
    }

    public void PlayUISound(int num)
    {
        uiSounds[num].Play();
    }

    //the item art is a blank placeholder carrying the sheet name the code compares.
    private Sprite ItemSprite(int index)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
        sprite.name = "itemSheet_" + index;
        return sprite;
    }
}
