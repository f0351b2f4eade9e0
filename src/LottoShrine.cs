/*
 * Runs a shrine dialogue that offers one random prize per shrine. Its used state persists in
 * GameManager. After two seconds it reloads the dialogue prototype until AddProto succeeds, then
 * chooses a prize once and writes it into the first ware slot. BuyAction marks the shrine spent,
 * adds luck for a super-rare prize, and forces a reload. While spent, the sign is hidden and node
 * 1 jumps to node 2.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LottoShrine : ScriptableDialogue
{
    public NPCdialogue n;
    public DialogueScript c;
    float timer;
    bool spent;
    bool itemLoaded;
    bool prizeChosen;
    bool superRare;
    string filename = string.Empty;
    public int lottoShrineNum;

    Renderer sign;
    Text signEx;
    private void Start()
    {
        // lottoShrineNum indexes the shared GameManager array, so the spent flag survives scene
        // reloads.
        spent = GameManager.Instance.lottoShrinesUsed[lottoShrineNum];
        sign = transform.FindChild("LottoSign").GetComponent<Renderer>();
        signEx = sign.GetComponentInChildren<Text>();
    }
    // Update is called once per frame
    void Update ()
    {
        
        sign.enabled = !spent;
        signEx.enabled = !spent;

        if(TrashManager.Instance != null && !GameManager.Instance.cinematic)
        {
            if (itemLoaded && !prizeChosen)
            {
                timer = 0;
                // A draw above 0.22 picks a random item, about 78% of the time; otherwise the
                // fixed fetish is the prize.
                if (UnityEngine.Random.Range(0f,1f) > 0.22f)
                {
                    List<int> itemsInUse = new List<int>(); int index = 0; float value = 21;
                    // About 7% of draws are super rare, moving the accepted value band from 0.3–20
                    // to 25–70.
                    superRare = UnityEngine.Random.Range(0f, 1f) > 0.93f;
                    // Value 21 and quest true make the loop draw at least once.
                    bool quest = true;
                    while ((!superRare && (value > 20 || value < 0.3f)) || (superRare && (value < 25 || value > 70)) || quest)
                    {
                        do
                        {
                            index = UnityEngine.Random.Range(0, TrashManager.Instance.items.Count);
                        } while (itemsInUse.Contains(index));

                        filename = ((ItemManager.ItemProperties)GameManager.Instance.itemManager.itemPropertiesList[GameManager.Instance.itemManager.itemTableKeys[index]]).filename;

                        ItemManager.ItemProperties ip = (ItemManager.ItemProperties)GameManager.Instance.itemManager.itemPropertiesList[filename];
                        value = ip.value;
                        quest = ip.quest;
                        // Items that can never qualify are added to itemsInUse so the do-while
                        // skips them. Values below the band are rejected but not excluded, so they
                        // can be drawn again.
                        if ((!superRare && value > 20) || value > 70 || quest)
                        {

                            itemsInUse.Add(index);
                        }
                    }
                }
                else
                {
                    filename = "item_fetishOfBeb";
                }

                if (filename != string.Empty)
                {
                    c.wares[0] = filename;
                }
                else
                {
                    Debug.Log("Lottoshrine broke");
                }
                    
                
                prizeChosen = true;

            }
            else if(!itemLoaded && timer > 2)
            {
                c.ClearProto();

                if (c.AddProto())
                {
                    itemLoaded = true;
                }

            }
            else if(timer <= 2)
            {
                timer += Time.deltaTime;
            }
            // Once spent, node 1 is redirected to node 2 and the first dialogue button gets focus.
            if(n.currentNode == 1 && spent)
            {
                n.GoToNode(2);
                EventSystem.current.SetSelectedGameObject(GameManager.Instance.dialButton1.gameObject);
            }
        }
    }
    public override void BuyAction(int num)
    {
        if (superRare)
        {
            Debug.Log("YOU GOT LUCKY");
            GameManager.Instance.luck += 30;
        }
        spent = true;
        GameManager.Instance.lottoShrinesUsed[lottoShrineNum] = true;
        // prizeChosen stays true, so Update reloads the prototype with the same ware instead of
        // choosing again.
        itemLoaded = false;
    }
}
