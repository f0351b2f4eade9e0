/*
 * Sets the sprites of a row of statue renderers from GameManager's chest and inventory items. With
 * fet true it re-evaluates every slot on every frame; with fet false it shows a shuffled pick of
 * chest sprites once per weekday, latched by chosed, which is cleared whenever weekDay changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShelfScript : MonoBehaviour {

	public bool chosed;
	public List<SpriteRenderer> statues;
	public List<Sprite> goddesses;
	public List<Sprite> candles;
	public Sprite empty;
	public bool fet = true;
	private int weekday = -1;
	private List<int> used = new List<int>();
	
	bool CheckItem(string name) {
		bool hit = false;
		foreach(Transform t in GameManager.Instance.invItems) {
			if(t.GetComponent<ItemInfo>().sp != null && t.GetComponent<ItemInfo>().sp.name == name) {
				hit = true;
			}
		}
		return hit;
	}
	
	bool CheckChest(string name) {
		bool hit = false;
		foreach(Transform t in GameManager.Instance.chestItems) {
			if(t.GetComponent<ItemInfo>().sp != null && t.GetComponent<ItemInfo>().sp.name == name) {
				hit = true;
			}
		}
		return hit;
	}
	
	/// <summary>
	/// Matches exactly the names the fet branch builds for slots 0 to 8, so those sprites are never
	/// used in the random shelf pick.
	/// </summary>
	bool IsFetish(string n) {
		return n == "itemSheet_102" || n == "itemSheet_103" || n == "itemSheet_104" || n == "itemSheet_105" || n == "itemSheet_106" || n == "itemSheet_107" || n == "itemSheet_108" || n == "itemSheet_109" || n == "itemSheet_110";
	}

	void Update () {
		if(weekday != GameManager.Instance.weekDay) {
			chosed = false;
			weekday = GameManager.Instance.weekDay;
		}
		if(!fet && !chosed) {
			used.Clear();
			for(int i = 0; i < GameManager.Instance.chestItems.Count; i++) {
				if(GameManager.Instance.chestItems[i].GetComponent<ItemInfo>().sp != null && !IsFetish(GameManager.Instance.chestItems[i].GetComponent<ItemInfo>().sp.name)) {
					used.Add(i);
				}
			}
			// Fisher-Yates shuffle: the int Random.Range excludes its maximum, so r runs from i to
			// Count-1; for example, with 3 entries and i=0, r is 0, 1 or 2.
			for (int i = 0; i < used.Count; i++) {
				int tmp = used[i];
				int r = Random.Range(i, used.Count);
				used[i] = used[r];
				used[r] = tmp;
			}
			int n = 0;
			foreach(SpriteRenderer s in statues) {
				s.sprite = empty;
				if(n < used.Count) {
					s.sprite = GameManager.Instance.chestItems[used[n]].GetComponent<ItemInfo>().sp;
				}
				n++;
			}
			chosed = true;
		} else if(fet) {
			int i = 0;
			foreach(SpriteRenderer s in statues) {
				// Slot 0 looks up "itemSheet_102" and slot 8 looks up "itemSheet_110". If the
				// chest has the sprite, it wins over the inventory.
				if(CheckChest("itemSheet_1" + (2 + i).ToString("00"))) {
					s.sprite = goddesses[i];
				} else if(CheckItem("itemSheet_1" + (2 + i).ToString("00"))) {
					s.sprite = candles[i];
				} else {
					s.sprite = empty;
				}
				i++;
			}
		}
	}
}
