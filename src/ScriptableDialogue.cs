using UnityEngine;

//SCRIPTABLE DIALOGUE
//BASE OF THE SCRIPTS THAT REACT WHEN THE PLAYER BUYS, SELLS OR LEAVES A TALKER'S CONVERSATION.
public class ScriptableDialogue : MonoBehaviour
{
    //called by DialogueScript.Buy with the ware's index.
    public virtual void BuyAction(int num)
    {
    }

    //called by DialogueScript.Sell.
    public virtual void SellAction()
    {
    }

    //called by NPCdialogue.Talk with the negative link that ended the conversation.
    public virtual void LeaveAction(int num)
    {
    }
}
