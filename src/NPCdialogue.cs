using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

//NPC DIALOGUE
//A TALKER'S CONVERSATION: READS ITS <conv> FROM THE DIALOGUE MANAGER AND WALKS THE NODES AS THE PLAYER REPLIES.
//A <conv name=".."> holds <node> elements, numbered from 0 in file order. Each node has a <prompt> and up to three
//<reply link="n"> elements: a link of 0 or more goes to that node, a negative link leaves the conversation.
//A node's action attribute runs when the node is shown; "weekday" fills {0} and "paycheck" {0} and {1} in the prompt,
//and "tablet" shows the next node instead while the tablet is not whole.
public class NPCdialogue : MonoBehaviour
{
    public List<string> convNames = new List<string>();//names of the conversations this talker may have.
    public int randomConv = -1;//index into convNames, or -1 to pick one at random.
    public int currentNode;
    public Sprite portrait;
    public DialogueScript dialoguer;
    public ScriptableDialogue sd;

    private List<ConvNode> nodes = new List<ConvNode>();
    private List<string> actions = new List<string>();//the action of each node, empty for none.
    private string convName;
    private GameManager gMan;

    void Start()
    {
        Initialize();
        LoadConversation();
    }

    //finds the game manager and this talker's dialogue and scriptable dialogue scripts.
    public void Initialize()
    {
        gMan = UnitySingletonPersistent<GameManager>.Instance;
        dialoguer = GetComponentInChildren<DialogueScript>();
        dialoguer.npcd = this;
        sd = GetComponentInChildren<ScriptableDialogue>();
    }

    //reads the chosen conversation into nodes. The dialogue manager must have read the file already.
    public void LoadConversation()
    {
        convName = convNames[randomConv >= 0 ? randomConv : Random.Range(0, convNames.Count)];
        nodes.Clear();
        actions.Clear();
        currentNode = 0;
        foreach (XmlElement conv in UnitySingletonPersistent<GameManager>.Instance.dialogueManager.dialogueList)
        {
            if (conv.GetAttribute("name") != convName)
                continue;
            foreach (XmlElement node in conv.SelectNodes("node"))
            {
                XmlNodeList replies = node.SelectNodes("reply");
                ConvNode cn = new ConvNode();
                cn.prompt = node["prompt"].InnerText;
                cn.replies = new string[replies.Count];
                cn.nodeLinks = new int[replies.Count];
                for (int i = 0; i < replies.Count; i++)
                {
                    cn.replies[i] = replies[i].InnerText;
                    cn.nodeLinks[i] = int.Parse(((XmlElement)replies[i]).GetAttribute("link"));
                }
                nodes.Add(cn);
                actions.Add(node.GetAttribute("action"));
            }
        }
    }

    //runs the current node's action and shows its prompt and replies. Buttons without a reply are hidden.
    public void UpdateText()
    {
        ConvNode node = nodes[currentNode];
        string a = string.Empty;
        string b = string.Empty;
        dialoguer.wareDisplay = actions[currentNode] == "wares";
        switch (actions[currentNode])
        {
            case "weekday":
                a = gMan.GetWeekdayName();
                break;
            case "paycheck":
                a = gMan.Paycheck();
                b = gMan.Paycheck2();
                break;
            case "mugged":
                gMan.GetMugged();
                break;
            case "skull":
                gMan.SkullTransfer(transform);
                break;
            case "zigDoor":
                gMan.StartCoroutine(gMan.OpenZigDoor());
                break;
            case "endGame":
                gMan.EndGame();
                break;
            case "tablet":
                //the three pieces of the quest tablet lift the curse's quest to hiring an adventurer.
                if (gMan.questProgress == 0 && gMan.CheckItem("itemSheet_222") && gMan.CheckItem("itemSheet_223") && gMan.CheckItem("itemSheet_224"))
                    gMan.questProgress = 1;
                if (gMan.questProgress < 1)
                {
                    GoToNode(currentNode + 1);
                    return;
                }
                break;
        }
        gMan.dialText.text = string.Format(node.prompt, a, b);
        //a heard conversation counts as a used rumor when DynamicRumors deals them.
        if (!gMan.rumorsUsed.Contains(convName))
            gMan.rumorsUsed.Add(convName);
        Button[] buttons = { gMan.dialButton1, gMan.dialButton2, gMan.dialButton3 };
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(i < node.replies.Length);
            if (i < node.replies.Length)
                buttons[i].GetComponentInChildren<Text>().text = node.replies[i];
        }
    }

    //follows reply i. A negative link ends the conversation.
    public void Talk(int i)
    {
        int link = nodes[currentNode].nodeLinks[i];
        if (link < 0)
        {
            if (sd != null)
                sd.LeaveAction(link);
            dialoguer.Leave();
        }
        else
            GoToNode(link);
    }

    public void GoToNode(int n)
    {
        currentNode = n;
        UpdateText();
    }
}
