using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Xml.Schema;
using UnityEngine.UI;

//DIALOGUE SCRIPT
//THIS SCRIPT RUNS EVERYWHERE THE PLAYER MIGHT BE ABLE TO INTERACT WITH OBJECTS. 
public class DialogueScript : MonoBehaviour 
{
	public Color col1;//color when player can't afford item
	public Color col2;//color when player CAN afford item

	public bool screen;//determines if this is a wall screen or something else
	public List<Button> buttons;//UI buttons for interactions.
	public float costMultiplier = 1f;//modifier for shop purchase and sale cost.

	public int autoShopNum = -1;//if set, this object is an autoshop that raises its prices during the intro.

	public List<string> wares = new List<string>();//list of items in shop by name. Shop items are set in the inspector.
	private List<Transform> warePrototypes = new List<Transform>();//items that have been created from "wares"
	public List<Transform> counterItems = new List<Transform>();//items that appear on the counter.
	public bool counterItemsHidden;//determines if counter items are active in the world.

	public bool shop;//determines if this object is a shop.
	public List<string> sellableItems = new List<string>();//list of items that can be properly purchased from this shop.
	private List<int> sellIndex = new List<int>();//indexes of items that have sold. 
	private bool noSale;

	public bool wareDisplay;//determines if this object is a display for shop items. 

	public bool trader;//determines what kind of operations when you purchase from this storefront.
	public bool specialFood;//determines if this is a shop that sells exclusively fresh food.

	private Transform parent;//the parent of this object. Used to determine if the player is interacting with it.
	private float[] values;
	public float[] curCosts;//the purchase costs of this items in the shop.
	public Character charScript;//if this object is on a character, this determines that character's script. 
	public bool wasTalking;
	public NPCdialogue npcd;
	private PlayAudioRandomly talkAudio;

	private GameManager gMan;//gamemanager singleton


	//gets the game manager and initializes.
	void Start()
	{
		gMan = GameManager.Instance;
		Init();
	}

	//initializes UI and components.
	public void Init()
	{
		// curCosts has room for 8 prices, and ChangeCost writes one per ware, so wares may hold at
		// most 8 entries.
		values = new float[4];
		curCosts = new float[8];
		parent = this.transform.parent;
		// The audio source is read from the direct parent before parent may be moved up a level
		// below.
		talkAudio = parent.GetComponent<PlayAudioRandomly>();
		// Climbs only one level, so the "dialogue" tag must be on the parent or the grandparent.
		if(parent.tag != "dialogue")
		{
			parent = parent.parent;
		}
		// Each Init call appends the three shared buttons again, in the order 3, 2, 1.
		buttons.Add(gMan.dialButton3);
		buttons.Add(gMan.dialButton2);
		buttons.Add(gMan.dialButton1);
		if(this.transform.parent.GetComponentInParent<Character>() != null)
		{
			charScript = this.transform.parent.GetComponentInParent<Character>();
			if(charScript.goon)//if the shop is run by waking characters DON'T allow autoshops.
				shop = false;
		}
		if(shop)
		{

			// Detaching keeps each counter item's world position but stops it following the shop's
			// transform.
			foreach(Transform item in counterItems)
			{
				item.parent = null;

			}
		}
		else if(charScript != null && charScript.wakeTime == -1f && UnityEngine.Random.Range(0f,1f) < 0.7f)
		{
			charScript.wakeTime = 1000f;
			charScript.sleepTime = 2000f;
		}
		counterItemsHidden = false;
	}

	//changes cost depending on player upgrades and item classification.
	public void ChangeCost()
	{
		int num = 0;//changes values in curCosts array.
		if(!trader)
		{
			//The values of sellable items is the item's value, multiplied by a random number between 9 and 12. The costMultiplier value can change either price.
			//this applies to shops
			//during the intro, autoshop items the player could afford are priced above the player's credits.
			for(int i = 0; i < wares.Count;i++)
			{
				if(warePrototypes.Count > num)
				{
					ItemInfo ii = warePrototypes[num].GetComponent<ItemInfo>();
					// Random.Range on floats includes both ends, so the factor is 9 to 12. For
					// example, value 5 with multiplier 1 gives 45 to 60.
					curCosts[num] = ii.value * (10f+UnityEngine.Random.Range(-1f,2f)) * costMultiplier;

					// With 40 credits, a 30 price becomes 48 to 60. A price exactly equal to the
					// credits is not raised.
					if(gMan.intro && curCosts[num] < gMan.municipalCredits && autoShopNum != -1)
					{
						curCosts[num] = gMan.municipalCredits * UnityEngine.Random.Range(1.2f,1.5f);
					}
				}
				num++;
			}
		}
		else
		{
			//The values of sellable items is the item's value, multiplied by a random factor. The costMultiplier value can change either price.
			//this is for traders.
			for(int i = 0; i < wares.Count;i++)
			{
				if(warePrototypes.Count > num)
				{
					ItemInfo ii = warePrototypes[num].GetComponent<ItemInfo>();
					// For example, value 10 with multiplier 1 gives 29.45 to 44.95.
					if(costMultiplier < 1.1f)
						curCosts[num] = 3.1f * UnityEngine.Random.Range(0.95f,1.45f) * ii.value * costMultiplier;
					else
						curCosts[num] = 4.1f * UnityEngine.Random.Range(0.25f,0.75f) * ii.value / costMultiplier;
				}
				num++;
			}
		}
		UpdateDisplayButtons();
	}

	//updates UI and shop interface.
	public void UpdateDisplayButtons()
	{
		gMan.buyItemUI.curDS = this.gameObject.GetComponent<DialogueScript>();
		gMan.buyItemUI.itemCount = wares.Count;

		//if this is a shop, display item names, flavor text, and appearance in the buy UI of shops. 
		if(!trader)
		{
			int num = 0;
			foreach(RectTransform rt in gMan.wareScreens)
			{
				if(wares.Count > num){
					if(warePrototypes.Count > num)
					{
						ItemInfo item = warePrototypes[num].GetComponent<ItemInfo>();
						rt.Find("saleItemName").GetComponent<Text>().text = item.name;
						rt.Find("saleItemDescription").GetComponent<Text>().text = item.flavorText;
						rt.Find("saleItemShadow").GetComponent<Image>().sprite = item.sp;
						rt.Find("saleItemPreview").GetComponent<Image>().sprite = item.sp;
						gMan.buyItemUI.dockItems[num].GetComponent<Image>().sprite = item.sp;
						

						Text cost = rt.Find("price").GetComponent<Text>();
						// Purchase is enabled only when the price is strictly below the credits,
						// while Buy also accepts an exact match.
						if(curCosts[num] < gMan.municipalCredits)
						{
							rt.Find("purchase").GetComponent<Button>().interactable = true;
							cost.color = col2;
						}
						else
						{
							rt.Find("purchase").GetComponent<Button>().interactable = false;
							cost.color = col1;
						}
						cost.text = "COST: MC." + curCosts[num].ToString("F1");
					}
				}
				num++;
			}
		}
		else
		{
			// sellIndex and sellableItems are rebuilt on every call.
			sellIndex.Clear();
			sellableItems.Clear();
			//if this is a trader store, display item names, flavor texts, appearances, and sell buttons in the BuyItem UI. 
			int num = 0;
			foreach (Transform i in gMan.invItems)
			{
				ItemInfo itemScript = i.GetComponent<ItemInfo>();
				// wares hold the names from GetFilename(..., false). sellableItems hold
				// "itemSheet_" plus the file name, which is the form compared to sprite names
				// below.
				if(wares.Contains(gMan.itemManager.GetFilename(itemScript.sp.name,false)))
				{
					sellableItems.Add("itemSheet_" + gMan.itemManager.GetFilename(itemScript.sp.name,true));
					// These are positions in gMan.invItems, in inventory order. Sell's argument
					// indexes this list.
					sellIndex.Add(num);
				}
				num++;
			}

			// Only the first five matches get a slot, so sellInvItems needs at least five entries.
			for(int i = 0; i < 5; i++)
			{
				gMan.buyItemUI.sellInvItems[i].enabled = i < sellIndex.Count;
				if(i < sellIndex.Count)
					gMan.buyItemUI.sellInvItems[i].sprite = gMan.invItems[sellIndex[i]].GetComponent<SpriteRenderer>().sprite;
			}

			num = 0;
			foreach(RectTransform rt in gMan.buyItemUI.sellItems)
			{
				if(wares.Count > num && warePrototypes.Count > num)
				{
					// Each sellItems row shares its index with wares, warePrototypes and curCosts.
					ItemInfo item = warePrototypes[num].GetComponent<ItemInfo>();
					gMan.buyItemUI.sellItems[num].Find("saleItemShadow").GetComponent<Image>().sprite = item.sp;
					gMan.buyItemUI.sellItems[num].Find("saleItem").GetComponent<Image>().sprite = item.sp;
					gMan.buyItemUI.sellItems[num].Find("saleItemName").GetComponent<Text>().text = item.name;
					gMan.buyItemUI.sellItems[num].Find("sellPrice").GetComponent<Text>().text = curCosts[num].ToString("F1") + ".MC";
				}
				num++;
			}

			gMan.buyItemUI.noSale.enabled = true;
			foreach(Image im in gMan.buyItemUI.sellInvItems)
			{
				if(im.sprite != null)
				{
					if(sellableItems.Contains(im.sprite.name))
					{
						gMan.buyItemUI.noSale.enabled = false;
						im.GetComponent<Button>().interactable = true;
					}
					else
						im.GetComponent<Button>().interactable = false;
				}
			}
		}
	}

	//deletes the item prototypes. (Prototypes are hidden on the counter and used as examples of purchasable items.)
	public void ClearProto()
	{
		// After clearing, AddProto respawns the prototypes on the next Update of a shop.
		for(int i = 0; i < warePrototypes.Count;i++){
			Destroy(warePrototypes[i].gameObject);
		}
		warePrototypes.Clear();
	}

	//spawns in the prototype items.
	public bool AddProto()
	{
		// Spawns only for shops, and only while no prototypes exist, so it runs again if a spawn
		// attempt produced none.
		if(shop && warePrototypes.Count == 0 && wares.Count > 0)
		{
			StartCoroutine(CreatePrototype());
			return warePrototypes.Count > 0;
		}
		return false;
	}

	//creates prototype items in idle time to be used as purchase examples. 
	private IEnumerator CreatePrototype()
	{
		if(gMan.itemManager != null)
		{
			int num = 0;
			for(int i = 0; i < wares.Count;i++)
			{
				string ws = wares[i];
				if(ws != string.Empty)
				{
					warePrototypes.Add(gMan.itemManager.SpawnItem(ws, Vector3.zero, false, false, false, false));
					// Placed far off so the prototypes stay out of view.
					warePrototypes[num].position = new Vector3(-5000f,-5000f,-5000f);
					num++;
				}
			}
		}
		else
		{
			// With no item manager nothing spawns, and AddProto tries again next frame.
			yield return null;
		}
	}

	//when update is called, update the points of interest for the interact UI, if the player is interacting with this object, display the necessary options.
	//if this object does not belong to the player character, hide the interface. 
	//otherwise, iterate the shop procedures for this script.
	void Update()
	{
		// True only in the frame the prototypes are spawned, so counter sprites are assigned once.
		if(AddProto())
		{
			int num = 0;
			foreach(Transform item in counterItems)
			{
				if(num < warePrototypes.Count)
				{
					item.GetComponent<SpriteRenderer>().sprite = warePrototypes[num].GetComponent<SpriteRenderer>().sprite;
				}
				else
				{

					// Counter items beyond the prototype count show a random ware 70% of the time
					// and are hidden otherwise. The integer Range excludes warePrototypes.Count.
					if(UnityEngine.Random.Range(0f,1f) > 0.3f)
						item.GetComponent<SpriteRenderer>().sprite = warePrototypes[UnityEngine.Random.Range(0,warePrototypes.Count)].GetComponent<SpriteRenderer>().sprite;
					else
						item.gameObject.SetActive(false);
				}
				num++;
			}
		}

		// wasTalking resets whenever this object stops being the interaction target, so the next
		// interaction replays the sound and rerolls prices.
		if(!gMan.paused && parent == gMan.closestItem && gMan.curState == GameManager.GameState.interacting)
		{
			if(!wasTalking)
			{
				wasTalking = true;
				if(talkAudio != null)
				{
					talkAudio.PlayRandomSound(false);//talking sound
				}
				ChangeCost();
				UpdateDisplayButtons();
			}
			else if (gMan.ia.Inventory.WasPressed || ((gMan.ia.Special.WasPressed && (charScript == null || !charScript.goon)) || (gMan.ia.Interact.WasPressed && !gMan.usingGamepad && (charScript == null || !charScript.goon))))
			{
				Leave();
			}
		}
		else
		{
			wasTalking = false;
		}
	}

	//handles purchases of items in the shop.
	public void Buy(int num)
	{
		// num indexes both wares and curCosts.
		if(shop && gMan.municipalCredits >= curCosts[num])
		{
			if(npcd != null && npcd.sd != null)
				npcd.sd.BuyAction(num);
			gMan.goog.LogEvent("interact","buy item",wares[num],(long)curCosts[num]);
			gMan.itemManager.PlayUISound(7);//buy item sound
			// The price is paid before ChangeCost rerolls every price.
			gMan.municipalCredits -= curCosts[num];
			ChangeCost();
			Leave();
			// The item lands on the ground under the player after the UI has closed.
			gMan.itemManager.SpawnItem(wares[num], gMan.GetGroundPosition(new Vector2(gMan.player.transform.position.x,gMan.player.transform.position.z)),true, false, false, false);

			if(UnitySingletonPersistent<GameManager>.Instance.steamSc != null && wares[num] == "item_shrimpTails")
				UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[1]);
		}
	}

	//handles selling new items to the shop. 
	public void Sell(int num)
	{
		for(int i = 0; i < wares.Count; i++)
		{
			// Pays the price of the first ware whose sprite index matches the sold item.
			ItemManager.ItemProperties IP = (ItemManager.ItemProperties)(gMan.itemManager.itemPropertiesList[wares[i]]);
			
			if("itemSheet_" + IP.spriteIndex == gMan.invItems[sellIndex[num]].GetComponent<ItemInfo>().sp.name)
			{
				if(npcd != null && npcd.sd != null)
					npcd.sd.SellAction();
				gMan.itemManager.PlayUISound(1);//sell item sound
				// num indexes sellIndex, not invItems.
				gMan.municipalCredits += curCosts[i];
				if(UnitySingletonPersistent<GameManager>.Instance.steamSc != null && curCosts[i] >= 50f && gMan.invItems[sellIndex[num]].GetComponent<ItemInfo>().wild)
					UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[22]);
				
				if(UnitySingletonPersistent<GameManager>.Instance.steamSc != null)
				{
					switch(gMan.invItems[sellIndex[num]].GetComponent<ItemInfo>().sp.name)
					{
					case "itemSheet_356":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[25]);
						break;
					case "itemSheet_357":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[25]);
						break;
					case "itemSheet_358":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[25]);
						break;
					case "itemSheet_359":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[25]);
						break;
					case "itemSheet_360":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[25]);
						break;
					case "itemSheet_361":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[26]);
						break;
					case "itemSheet_362":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[26]);
						break;
					case "itemSheet_363":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[26]);
						break;
					case "itemSheet_364":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[26]);
						break;
					case "itemSheet_365":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[26]);
						break;
					case "itemSheet_366":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[27]);
						break;
					case "itemSheet_367":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[27]);
						break;
					case "itemSheet_368":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[27]);
						break;
					case "itemSheet_369":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[27]);
						break;
					case "itemSheet_370":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[28]);
						break;
					case "itemSheet_371":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[28]);
						break;
					case "itemSheet_372":
						UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[28]);
						break;
					}
				}
				gMan.goog.LogEvent("interact","sell item",wares[i],(long)curCosts[i]);
				// Removing the item shifts inventory positions. UpdateDisplayButtons rebuilds
				// sellIndex after this so later sales point at the right items.
				gMan.DestroyInvItem(sellIndex[num]);
				ChangeCost();
				UpdateDisplayButtons();
				
				// Checked after the refresh above, so it counts the items still to sell.
				if(sellableItems.Count == 0)
				{
					Leave();
				}
				i = 10;
				break;
			}
		}
	}

	//Handles the close of UI, also applies luck zone effects. This handles walking on the luck zone. 
	public void Leave()
	{
		sellableItems.Clear();
		wareDisplay = false;
		// An Inventory press hands control to the inventory screen. While paused, the state is
		// left unchanged.
		if(gMan.ia.Inventory.WasPressed)
		{
			gMan.curState = GameManager.GameState.inventoryScreen;
		}
		else if(!gMan.paused)
			gMan.curState = GameManager.GameState.walking;

		if(gMan.playerScript.luckZone)
		{
			// Favor 20 drops to 8, so the next Leave takes the lower branch. High favor gives luck
			// -1.5 to 19, low favor gives -28.5 to 0.5.
			if(gMan.favorOfTheGoddesses > 10f)
			{
				gMan.favorOfTheGoddesses *= 0.4f;
				gMan.luck += UnityEngine.Random.Range(-1.5f, 19f);
			}
			else
			{
				gMan.favorOfTheGoddesses *= 0.5f;
				gMan.luck += UnityEngine.Random.Range(-28.5f, 0.5f);
			}
		}
		if(npcd != null){
			npcd.currentNode = 0;
		}
		// Clearing closestItem is what ends the interaction check in Update.
		gMan.closestItem = null;
		wasTalking = false;
	}
}
