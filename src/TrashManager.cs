using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the level stocked with wild trash. Initialize, run on every level load, tops the wild
/// items up to maxTrash, drawing table rows by spawnFreq and dropping them around the level's
/// path nodes. trashCount falls as wild items are burnt, eaten or despawn.
/// </summary>
public class TrashManager : UnitySingletonPersistent<TrashManager>
{
    public bool initialized;
    public int trashCount;
    public int maxTrash = 40;
    public float spread = 2.5f;//how far from a path node trash may land.
    public List<ItemManager.ItemProperties> items = new List<ItemManager.ItemProperties>();//one entry per table row.

    public void Initialize()
    {
        GameManager gMan = GameManager.Instance;
        initialized = true;
        items.Clear();
        float totalFreq = 0f;
        foreach(string key in gMan.itemManager.itemTableKeys)
        {
            ItemManager.ItemProperties ip = (ItemManager.ItemProperties)gMan.itemManager.itemPropertiesList[key];
            items.Add(ip);
            totalFreq += ip.spawnFreq;
        }
        //levels without path nodes get no wild trash.
        while(gMan.pathNodeScripts.Count > 0 && trashCount < maxTrash)
        {
            float pick = Random.Range(0f, totalFreq);
            string file = null;
            foreach(ItemManager.ItemProperties ip in items)
            {
                if(ip.spawnFreq > 0f)
                    file = ip.filename;
                if(pick < ip.spawnFreq)
                    break;
                pick -= ip.spawnFreq;
            }
            Vector3 node = gMan.pathNodeScripts[Random.Range(0, gMan.pathNodeScripts.Count)].transform.position;
            Vector2 offset = Random.insideUnitCircle * spread;
            gMan.itemManager.SpawnItem(file, node + new Vector3(offset.x, 0f, offset.y), false, false, true);
            trashCount++;
        }
    }
}
