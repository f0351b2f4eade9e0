/*
 * Runs a gem check on each scene load and again whenever GameManager's week day differs from the
 * last day checked. The check counts Blue Gem items across inventory and chest. At ten or more, it
 * shows the loot objects and unlocks an achievement. It then strips the chest and respawns part of
 * its contents, cuts luck and credits, and after a short delay hands the guard to PickUpItem. With
 * fewer gems it hides the loot objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tayx.Graphy;
using UnityEngine.SceneManagement;

public class LootScript : MonoBehaviour
{
    public Transform lootObjects;
    public Transform lootGuard;
    /// <summary>
    /// Scans both inventory and chest in full, with no early exit, and returns true if any item's
    /// sp name equals the given name.
    /// </summary>
    private bool CheckItem(string name)
    {
        bool itemInInventory = false;
        foreach (Transform i in GameManager.Instance.invItems)
        {
           
            if (i.GetComponent<ItemInfo>().sp.name == name)
            {
                itemInInventory = true;
            }
        }
        foreach (Transform i in GameManager.Instance.chestItems)
        {
            if (i.GetComponent<ItemInfo>().sp.name == name)
            {
                itemInInventory = true;
            }
        }
		return itemInInventory;
    }
    /// <summary>
    /// Week day recorded at the last gem check; Update compares it with GameManager's value, so the
    /// check reruns once per change of day.
    /// </summary>
    int weekDay;
    private void CheckGems()
    {
        weekDay = GameManager.Instance.weekDay; 
        int gems = 0;
        foreach (Transform i in GameManager.Instance.chestItems)
        {
            if (i.gameObject.GetComponent<ItemInfo>().name == "Blue Gem")
            {
                gems++;
            }
        }
        foreach (Transform i in GameManager.Instance.invItems)
        {
            if (i.gameObject.GetComponent<ItemInfo>().name == "Blue Gem")
            {
                gems++;
            }
        }
        // Needs at least ten gems: nine leaves the loot hidden.
        if (gems > 9)
        {
            if (GameManager.Instance.steamSc != null)
            {
                GameManager.Instance.steamSc.UnlockAchievement(GameManager.Instance.steamSc.achievements[43]);
            }
            lootObjects.gameObject.SetActive(true);

            GameManager.Instance.mugRisk = 5;

            // Calls removal repeatedly until CheckItem finds no copy, so every copy in inventory
            // and chest goes.
            while (CheckItem("itemSheet_208"))
            {
                GameManager.Instance.RemoveFromInvChest("itemSheet_208");
            }

            List<string> questItems = new List<string>();
            List<string> normItems = new List<string>();

            foreach (Transform i in GameManager.Instance.chestItems)
            {
                ItemInfo item = i.GetComponent<ItemInfo>();
                // Quest items are always kept. The three fetishes and items worth under 8 are
                // always dropped. Any other item survives with 30% chance. Every chest object is
                // destroyed either way.
                if (item.quest)
                {
                    questItems.Add(item.sp.name);
                }
                else if (item.name == "Fetish of Lauster" || item.name == "Fetish of Delvine" || item.name == "Fetish of Vala"
                    || item.value < 8 || UnityEngine.Random.Range(0f, 1f) < 0.3f)
                {
                    normItems.Add(item.sp.name);
                }
                Destroy(i.gameObject);
            }
            // Cleared after the loop because its entries now refer to destroyed objects.
            GameManager.Instance.chestItems.Clear();
            foreach (string i in questItems)
            {
                // Quest items respawn at a far-off fixed position, with the last flag set unlike
                // the dropped items.
                GameManager.Instance.itemManager.SpawnItem(i, new Vector3(999, -999, 999), false, false, false, true);
            }
            foreach (string i in normItems)
            {
                // x and z come from two separate insideUnitSphere samples scaled by the collider
                // radius times the x scale; ground height is looked up there, then raised 0.15.
                Vector3 position = GameManager.Instance.GetGroundPosition(new Vector2((transform.position + Random.insideUnitSphere * 
                transform.localScale.x * GetComponent<SphereCollider>().radius).x, (transform.position + Random.insideUnitSphere * 
                transform.localScale.x * GetComponent<SphereCollider>().radius).z));
                position.y += 0.15f;
                GameManager.Instance.itemManager.SpawnItem(i, position, false, false, false, false);
            }
            GameManager.Instance.luck -= 66;
            if (GameManager.Instance.municipalCredits > 50f)
            {
                // Only balances above 50 are cut, to 60–80% of their value: 100 becomes 60 to 80.
                GameManager.Instance.municipalCredits *= Random.Range(0.6f, 0.8f);
            }
            StartCoroutine(DelayedTalk());

        }
        else
        {
            lootObjects.gameObject.SetActive(false);
        }
    }
    IEnumerator DelayedTalk()
    {
        // Waits 0.1 s before making the guard the closest item and picking it up.
        yield return new WaitForSeconds(0.1f);
        GameManager.Instance.closestItem = lootGuard;
        GameManager.Instance.PickUpItem();
    }
    private void OnLevelWasLoaded(int n)
    {
        CheckGems();
    }
    private void Update()
    {
        if(weekDay != GameManager.Instance.weekDay)
        {
            CheckGems();
        }
    }
}
