using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A slot of the backpack or of the home chest; its button calls Choose. In the backpack screen
/// the slot's item is taken into the hand, as a pickup shows it. At the chest the item moves to
/// the other side while that side has room. An empty slot does nothing.
/// </summary>
public class InventorySlot : MonoBehaviour
{
    public bool chestSlot;

    public void Choose()
    {
        GameManager g = UnitySingletonPersistent<GameManager>.Instance;
        List<Transform> items = chestSlot ? g.chestItems : g.invItems;
        // The slots show the list in order, so the slot's place is the item's index.
        int i = transform.GetSiblingIndex();
        if (i >= items.Count || items[i] == null) return;
        Transform item = items[i];
        if (g.curState == GameManager.GameState.inventoryScreen && !chestSlot) {
            g.closestItem = item;
            g.curState = GameManager.GameState.interacting;
            g.itemManager.PlayUISound(5);
            g.itemPreview.sprite = item.GetComponent<SpriteRenderer>().sprite;
            g.itemText.text = item.GetComponent<ItemInfo>().flavorText;
            g.itemName.text = item.name;
            EventSystem.current.SetSelectedGameObject(g.dropButton.gameObject);
        } else if (g.curState == GameManager.GameState.interacting && g.closestItem != null && g.closestItem.tag == "chest") {
            // The backpack takes an item back by KeepItem's rule; the chest while a slot is free.
            bool room = chestSlot ? g.invItems.Count < 9 : g.chestItems.Count < g.chestBackground.transform.GetChild(0).GetChild(1).childCount;
            if (room) {
                items.RemoveAt(i);
                (chestSlot ? g.invItems : g.chestItems).Add(item);
            }
        }
    }
}
