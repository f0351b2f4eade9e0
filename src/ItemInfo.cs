using System.Collections.Generic;
using UnityEngine;
using System.Xml.Schema;

/*The ItemInfo script is responsible for providing items with multiple vital properties. 
 * These properties include: name, rarity, sprite, flavor text, whether or not they can be eaten,
 * whether or not they are poisonous, how much they are worth in the market, and how likely they are to
 * spawn in the world.
 * 
 * */
public class ItemInfo : MonoBehaviour //MonoBehavior is Unity's default script class.
{
	public enum ItemType{commonTrash, rareTrash, commonShop, rareShop, special};

	public ItemType rarity;
	public Sprite sp; //the sprite associated with this item, set in editor. 
	public string flavorText; //description/story/information about the item, set in editor.
	public bool introOnly; //This item only exists within the context of scenarios in this level.
	public bool edible; //Does eating it get rid of it?
	public bool held; //Is the character holding it?
	public bool quest; //Is it necessary for quest progression?
	
	public int poison; //Is it poison if eaten?
	
	public float value; //monetary value, in credits used everywhere in game.
	public float spawnFreq; //Lower to make rarer.
	
	public float luck; //Luck and food luck values played with in GameManager.cs. 
	public float foodLuck;

	private float lifetime;//time left before this item may despawn.
	public int homeLevel;//where this item bears normal properties.

	public bool wild = true;//if the item isn't wild it can't spawn randomly. 

	public bool destroy;//determines if an instance of an item will despawn when an item with the same name exists.
	private bool initialized;

	private GameManager gMan;

	
	/// <summary>
	/// The item shows only in its home level or while held. The follow target is looked up by name
	/// on every load.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if(level == homeLevel || held)
		{
			//in the item's home level or while held, show the item.
			GetComponent<Renderer>().enabled = true;
			GetComponent<Collider>().enabled=true;
			if(GetComponent<FollowTarget>() != null && !held)
			{
				GetComponent<FollowTarget>().enabled=true;
				GetComponent<FollowTarget>().target = GameObject.Find("tabletTarget").transform;
			}
		}
		else //Turn off unnecessary renderers.
		{
			GetComponent<Renderer>().enabled = false;
			GetComponent<Collider>().enabled=false;
			if(GetComponent<FollowTarget>() != null)
			{
				GetComponent<FollowTarget>().enabled=false;
			}
		}
	}

	/// <summary>
	/// True if any inventory or chest item shares this sprite name.
	/// </summary>
	private bool CheckItem(string name)
	{
		bool foundCopy=false;
		foreach(Transform item in UnitySingletonPersistent<GameManager>.Instance.invItems)
		{
			if(item.GetComponent<ItemInfo>().sp.name==name)
			{
				foundCopy=true;
			}
		}
		foreach(Transform item in UnitySingletonPersistent<GameManager>.Instance.chestItems)
		{
			if(item.GetComponent<ItemInfo>().sp.name==name)
			{
				foundCopy=true;
			}
		}
		return foundCopy;
	}

	//OnLoad, or when the item is spawned in. This is where the item
	//uses its name to figure out what its exact properties are out of
	//the item Table. If these exist, it applies the types.
	//If the item is intro-only and this is not the intro, it is destroyed.
	public void InitializeTrashInfo()
	{
		gMan = UnitySingletonPersistent<GameManager>.Instance;
		// Equivalent to keeping the item unless it is intro-only outside the intro.
		if((introOnly && gMan.intro) || !introOnly)//if intro only and we're in intro, or if we're just another item
		{
			sp = GetComponent<SpriteRenderer>().sprite;
			initialized = true;
			this.gameObject.name = "Trash";
			this.gameObject.tag = "item";
			homeLevel = Application.loadedLevel;
			// Seconds before a despawn check, 90 to 630.
			lifetime = UnityEngine.Random.Range(90f,630f);
			if(wild)
			{
				this.transform.position = gMan.GetGroundPosition(new Vector2(this.transform.position.x,this.transform.position.z)) + new Vector3(0f,0.07f,0f);
			}

			// Drops the 10-character "itemSheet_" prefix, so "itemSheet_42" yields 42 as an index
			// into itemTableKeys. int.Parse throws if the rest is not a number.
			string s = sp.name.Remove(0,10);
			
			ItemManager.ItemProperties IP = (ItemManager.ItemProperties)(gMan.itemManager.itemPropertiesList[gMan.itemManager.itemTableKeys[int.Parse(s)]]);
			if(IP != null)
			{
				gameObject.name = IP.name;
				flavorText = IP.flavorText;
				edible = IP.edible;
				poison = IP.poison;
				value = IP.value;
				spawnFreq = IP.spawnFreq;
				luck = IP.luck;
				foodLuck = IP.foodLuck;
				quest = IP.quest;
			}
			else Debug.Log("failed to create item named: " + sp.name);
		}
		else//if the item shouldn't exist, get rid of it. 
		{
			// Destroy takes effect at the end of the frame, so the code below still runs.
			Destroy(this.gameObject);
		}
		if(!destroy)
		{
			DontDestroyOnLoad(this.gameObject);
		}
		else if(UnitySingletonPersistent<GameManager>.Instance.questProgress>=1||CheckItem(sp.name))
		{
			Debug.Log("destroy tablet");
			Destroy(gameObject);
		}
	}

	void Update(){
		if(!initialized)
		{
			InitializeTrashInfo();
		}
		if(!held && wild)//if the item is not wild, don't try to get rid of it. This helps save significant resources.
		{
			// In level 1 the timer drains only while walking, at 2.3x speed when weekDay is 8. In
			// level 2 it drains only when timeNum is above 0.7, at 2.3x. Other levels never drain
			// it.
			if(gMan.currentLevel == 1)
			{
				if(gMan.curState == GameManager.GameState.walking)//itemsdespawn more quickly in the dump, more quickly with special dates.
				{
					lifetime -= Time.deltaTime;
					
					if(gMan.weekDay==8)
					{
						lifetime -= Time.deltaTime * 1.3f;
					}
				}
			}
			else if(gMan.currentLevel == 2)
			{
				if(gMan.timeNum > 0.7f)
				{
					lifetime -= Time.deltaTime * 2.3f;
				}
			}
		}
		else//if it's held, longer field lifetiem
		{
			// Reset every frame, so held or non-wild items never expire.
			lifetime = 400f;
		}
		if(held)//if it's held, make sure it doesn't follow.
		{
			if(GetComponent<FollowTarget>() != null)
			{
				GetComponent<FollowTarget>().enabled = false;
			}
		}
		// Items marked destroy survive a level load only once held.
		if(destroy && held)
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}

	void FixedUpdate()
	{
		if(initialized)
		{
			// Rechecks every 3 to 15 seconds after expiry. The 3000 start means that with no
			// cameras the item always despawns.
			if(lifetime <= 0f && gMan.curState == GameManager.GameState.walking)//if the lifetime is expired, check how close the cameras are.
			{
				lifetime = UnityEngine.Random.Range(3f,15f);
				float closestDistance = 3000f;
				foreach(Transform cam in gMan.cMan.cameras)
				{
					if(Vector3.Distance(cam.position,this.transform.position)<closestDistance)
					{
						closestDistance = Vector3.Distance(cam.position, this.transform.position);
					}
				}
				if(closestDistance > 25f){//if there are no cameras within 25 units, despawn. 
					
					// Keeps TrashManager's count matching the items left in the scene.
					UnitySingletonPersistent<TrashManager>.Instance.trashCount--;
					Destroy(this.gameObject);
				}
			}
		}
	}
}
