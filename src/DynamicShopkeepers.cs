/*
 * Builds stock and prices for the shopkeepers under this object, keyed in the manager by each
 * shopkeeper's grandparent name. Possible wares are chosen during the intro or when the manager's
 * dictionary is empty. Today's wares and cost multipliers are rolled then, and again whenever
 * timeNum is under 0.05. SetUpWares runs on every start and gives each shopkeeper today's list and
 * a conversation name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WaresCategory
{
    public List<string> cWares = new List<string>();
}

public class DynamicShopkeepers : MonoBehaviour
{
    public List<WaresCategory> waresLists;

    DialogueScript[] shopkeepers;
    GameManager gMan;
    /// <summary>
    /// One market-wide factor per roll; it scales every price tier except the outrageous one.
    /// </summary>
    float dailyPrice;

    void Start()
    {
        gMan = UnitySingletonPersistent<GameManager>.Instance;
        shopkeepers = GetComponentsInChildren<DialogueScript>();

        // Dictionary.Add rejects a key that is already present, so each grandparent name must be
        // new to shopkeeperPossibleWares when this runs.
        if (gMan.intro || gMan.shopkeeperPossibleWares.Count == 0)
        {
            InitializeShopkeeperLists();
            ChangeDailyWares();
        }

        // ChangeDailyWares clears today's wares first, so a second call in the same start simply
        // replaces the first roll.
        if (gMan.timeNum < 0.05f)
        {
            ChangeDailyWares();
        }

        SetUpWares();
    }

    void InitializeShopkeeperLists()
    {
        for (int i = 0; i < shopkeepers.Length; i++)
        {
            int r;

            // autoShopNum -1 picks a random category; any other value is used as the category
            // index.
            if (shopkeepers[i].autoShopNum == -1)
                r = Random.Range(0, waresLists.Count);
            else
                r = shopkeepers[i].autoShopNum;

            int n;
            // Base stock size is 6 for junk and for ids above 14, 7 for toys, 8 for 2 and 12, and
            // 9 otherwise. It is then moved by -1, 0 or 1, so category 3 ends with 6 to 8.
            if (r == 1 || r == 6 || r == 5 || r == 0 || r == 11) //Junk category
                n = 6;
            else if (r == 7 || r == 3 || r == 10) //Toy category
                n = 7;
            else if (r == 2 || r == 12)
                n = 8;
            else if (r > 14)
                n = 6;
            else
                n = 9;

            n += Random.Range(-1, 2);

            // When the target reaches the category size, the category list itself is stored, so
            // later in-place shuffles of either one reorder both.
            if (n >= waresLists[r].cWares.Count)
            {
                gMan.shopkeeperPossibleWares.Add(shopkeepers[i].transform.parent.parent.name, waresLists[r].cWares);
            }
            else
            {
                for (int j = 0; j < waresLists[r].cWares.Count; j++)
                {
                    //This shuffles the scores
                    string t = waresLists[r].cWares[j];
                    // Fisher–Yates shuffle of the category; the first n entries then become this
                    // shop's possible wares.
                    int l = Random.Range(j, waresLists[r].cWares.Count);
                    waresLists[r].cWares[j] = waresLists[r].cWares[l];
                    waresLists[r].cWares[l] = t;
                }

                //This forms this shopkeeper's current score list
                List<string> cst = new List<string>();
                for (int h = 0; h < n; h++)
                {
                    cst.Add(waresLists[r].cWares[h]);
                }

                // For food shops with specialFood set, each of the first n slots has a 25% chance
                // to take the same-index entry of shuffled category 19.
                if (shopkeepers[i].autoShopNum >= 15) //Food shops
                {
                    if (shopkeepers[i].specialFood)
                    {
                        for (int j = 0; j < waresLists[19].cWares.Count; j++)
                        {
                            //This shuffles the special food
                            string t = waresLists[19].cWares[j];
                            int l = Random.Range(j, waresLists[19].cWares.Count);
                            waresLists[19].cWares[j] = waresLists[19].cWares[l];
                            waresLists[19].cWares[l] = t;
                        }

                        for (int j = 0; j < n; j++)
                        {
                            // The j bound keeps the index inside category 19 when that list is
                            // shorter than n.
                            if (Random.Range(0f, 1f) > 0.75f && j < waresLists[19].cWares.Count)
                                cst[j] = waresLists[19].cWares[j];
                        }
                    }
                }

                //Adds this shopkeeper entry to the main dictionary
                gMan.shopkeeperPossibleWares.Add(shopkeepers[i].transform.parent.parent.name, cst);
            }
        }
    }

    void ChangeDailyWares()
    {
        // Daily factor between 0.8 and 1.9, pinned at 0.7 under 40 municipalCredits.
        dailyPrice = Random.Range(0.8f, 1.9f);

        if (gMan.municipalCredits < 40) //Merchants aren't stupid
            dailyPrice = 0.7f;

        gMan.shopkeeperTodayWares.Clear();
        for (int i = 0; i < shopkeepers.Length; i++)
        {
            string s = shopkeepers[i].transform.parent.parent.name;

            //Advanced list of all possible Scores the individual NPC has in total
            gMan.shopkeeperTodayWares.Add(s, new List<string>());
            // Shuffles the stored possible list in place, so the first wareCount entries differ
            // from roll to roll; the list must hold at least that many.
            for (int j = 0; j < gMan.shopkeeperPossibleWares[s].Count; j++)
            {
                //This shuffles the scores
                string t = gMan.shopkeeperPossibleWares[s][j];
                int l = Random.Range(j, gMan.shopkeeperPossibleWares[s].Count);
                gMan.shopkeeperPossibleWares[s][j] = gMan.shopkeeperPossibleWares[s][l];
                gMan.shopkeeperPossibleWares[s][l] = t;
            }
            //And this cuts it down to the final list of Wares they actually have
            int wareCount = Random.Range(3, 7);
            if (wareCount > 4) wareCount = 4;
            if (shopkeepers[i].autoShopNum > 14) wareCount = 3;
            for (int j = 0; j < wareCount; j++)
            {
                gMan.shopkeeperTodayWares[s].Add(gMan.shopkeeperPossibleWares[s][j]);
            }

            // On weekDay 8, non-food shops have a 45% chance to replace their first slot with a
            // random category 14 entry.
            if (gMan.weekDay == 8 && shopkeepers[i].autoShopNum < 15 && Random.Range(0f, 1f) > 0.55f) //Add the Judith fetish to the first slot during the Festival
            {
                int r = Random.Range(0, waresLists[14].cWares.Count);
                gMan.shopkeeperTodayWares[s][0] = waresLists[14].cWares[r];
            }

            //Prices for juicier scores are higher. Also filthy rich people are immune to outrageous prices
            if (gMan.intro)
            {
                shopkeepers[i].costMultiplier = 2.5f;
            }
            else
            {
                //Check the highest priced item they have for today and compare it to the economy
                float highestValue = -100;
                // The price tier comes from the highest value among today's wares; the -100 start
                // lets any real value replace it.
                foreach (var item in gMan.shopkeeperTodayWares[s])
                {
                    float thisValue = ((ItemManager.ItemProperties)gMan.itemManager.itemPropertiesList[item]).value;

                    if (thisValue > highestValue)
                        highestValue = thisValue;
                }

                // specialFood or a top value over 40 gives 4.5 to 6.5 with no daily factor. For
                // example, a top value of 25 with dailyPrice 1.2 gives 3.0 to 5.4.
                if (highestValue > 40 || shopkeepers[i].specialFood) //Outrageous prices
                    shopkeepers[i].costMultiplier = Random.Range(4.5f, 6.5f);
                else if (highestValue > 30) //High prices
                    shopkeepers[i].costMultiplier = Random.Range(3.5f, 5.5f) * dailyPrice;
                else if (highestValue > 20) //Mid prices
                    shopkeepers[i].costMultiplier = Random.Range(2.5f, 4.5f) * dailyPrice;
                else if (highestValue > 7) //Mid/low prices
                    shopkeepers[i].costMultiplier = Random.Range(1f, 3f) * dailyPrice;
                else //Low prices
                    shopkeepers[i].costMultiplier = Random.Range(0.8f, 1.25f) * dailyPrice;

                // Food shops gain 15% when credits exceed 40 and the top value exceeds 3.6, so a
                // 5.0 roll becomes 5.75. At exactly 40 credits, neither this bonus nor the 0.7 pin
                // applies.
                if (gMan.municipalCredits > 40 && shopkeepers[i].autoShopNum > 14) //Approved shops are allowed to charge closer to the outrageous prices
                {
                    if (highestValue > 3.6f)
                        shopkeepers[i].costMultiplier *= 1.15f;
                }
            }
        }
    }

    void SetUpWares()
    {
        for (int i = 0; i < shopkeepers.Length; i++)
        {
            // shopkeeperTodayWares must already hold this grandparent name, from ChangeDailyWares
            // on this start or an earlier one.
            shopkeepers[i].wares = gMan.shopkeeperTodayWares[shopkeepers[i].transform.parent.parent.name];

            if (shopkeepers[i].npcd == null)
            {
                // Non-food shopkeepers take their dialogue from the grandparent, and food ones, 15
                // and up, from the parent.
                if (shopkeepers[i].autoShopNum < 15)
                {
                    shopkeepers[i].npcd = shopkeepers[i].transform.parent.parent.GetComponent<NPCdialogue>();
                }
                else
                    shopkeepers[i].npcd = shopkeepers[i].transform.parent.GetComponent<NPCdialogue>();
            }

            shopkeepers[i].npcd.convNames.Clear();
            // One conversation slot is kept; ids with no case below, such as 14 or -1, leave it
            // empty.
            shopkeepers[i].npcd.convNames.Add(string.Empty);

            // A 20% roll picks a generic line instead: merchantGeneric00 to 07 for non-food, or
            // merchantFood07 to 11 for food, because the int Range excludes its maximum.
            if (Random.Range(0f, 1f) > 0.8f)
            {
                if (shopkeepers[i].autoShopNum < 15) //Garbage trifecta/purge
                    shopkeepers[i].npcd.convNames[0] = "merchantGeneric0" + Random.Range(0, 8);
                else
                    shopkeepers[i].npcd.convNames[0] = "merchantFood" + Random.Range(7, 12).ToString("00");
            }
            else
            {
                switch (shopkeepers[i].autoShopNum)
                {
                    //Autoshop nums go back and forth between garbage and food. This is handled by navigation
                    //Also there are two unused categories
                    case 0:
                        shopkeepers[i].npcd.convNames[0] = "merchantJunk";
                        break;
                    case 1:
                        shopkeepers[i].npcd.convNames[0] = "merchantLoot";
                        break;
                    case 2:
                        shopkeepers[i].npcd.convNames[0] = "merchantLoot";
                        break;
                    case 3:
                        shopkeepers[i].npcd.convNames[0] = "merchantTech";
                        break;
                    case 4:
                        shopkeepers[i].npcd.convNames[0] = "merchantWeapons";
                        break;
                    case 5:
                        shopkeepers[i].npcd.convNames[0] = "merchantPoison";
                        break;
                    case 6:
                        shopkeepers[i].npcd.convNames[0] = "merchantApothecary";
                        break;
                    case 7:
                        shopkeepers[i].npcd.convNames[0] = "merchantFetishes";
                        break;
                    case 8:
                        shopkeepers[i].npcd.convNames[0] = "merchantCurses";
                        break;
                    case 9:
                        shopkeepers[i].npcd.convNames[0] = "merchantCloth";
                        break;
                    case 10:
                        shopkeepers[i].npcd.convNames[0] = "merchantClothes";
                        break;
                    case 11:
                        shopkeepers[i].npcd.convNames[0] = "merchantBones";
                        break;
                    case 12:
                        shopkeepers[i].npcd.convNames[0] = "merchantToys";
                        break;
                    case 13:
                        shopkeepers[i].npcd.convNames[0] = "merchantJewelry";
                        break;
                    case 15:
                        // The first roll gives Food01 30% of the time. The second roll over 0 to 2
                        // passes 0.6 70% of the time, so Food02 comes about 49% and Food12 about
                        // 21% overall.
                        if (Random.Range(0f, 1f) > 0.7f)
                            shopkeepers[i].npcd.convNames[0] = "merchantFood01";
                        else if (Random.Range(0f, 2f) > 0.6f)
                            shopkeepers[i].npcd.convNames[0] = "merchantFood02";
                        else
                            shopkeepers[i].npcd.convNames[0] = "merchantFood12";
                        break;
                    case 16:
                        shopkeepers[i].npcd.convNames[0] = "merchantFood03";
                        break;
                    case 17:
                        if (Random.Range(0f, 1f) > 0.5f)
                            shopkeepers[i].npcd.convNames[0] = "merchantFood04";
                        else
                            shopkeepers[i].npcd.convNames[0] = "merchantFood06";
                        break;
                    case 18:
                        shopkeepers[i].npcd.convNames[0] = "merchantFood05";
                        break; //Dog food "approved" shop gets no custom dialogue
                }
            }

            shopkeepers[i].npcd.LoadConversation();
        }
    }
}
