using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//BUY ITEM UI
//THE SHOP AND SELL SCREENS OF THE DIALOGUE SCRIPT BEING TALKED TO. ITS BUTTONS HAND PURCHASES AND SALES ON TO curDS.
public class BuyItemUI : MonoBehaviour
{
    public DialogueScript curDS;//the shop or trader being talked to.
    public int currentItem;//index of the ware shown on the shop screen.
    public int itemCount;//number of wares of curDS.
    public List<RectTransform> dockItems = new List<RectTransform>();//small previews of the wares, each with an Image.
    public List<Image> sellInvItems = new List<Image>();//inventory slots of the sell screen, each with a Button.
    public List<RectTransform> sellItems = new List<RectTransform>();//rows of the trader's wares and prices.
    public Text noSale;//shown when the player has nothing the trader wants.
    public Transform sellCursor;
    private DialogueScript shownDS;//the shop whose wares the screens page through.

    //another shop starts at its first ware, so currentItem always indexes curDS's wares.
    void Update()
    {
        if (curDS != shownDS && itemCount > 0)
        {
            shownDS = curDS;
            currentItem = itemCount - 1;
            Arrow(false);
        }
    }

    //pages to the previous (left) or next ware, wrapping around, and shows only its screen.
    public void Arrow(bool left)
    {
        currentItem = (currentItem + (left ? itemCount - 1 : 1)) % itemCount;
        List<RectTransform> screens = UnitySingletonPersistent<GameManager>.Instance.wareScreens;
        for (int i = 0; i < screens.Count; i++)
        {
            screens[i].gameObject.SetActive(i == currentItem);
        }
    }

    //the purchase button of the shown ware screen.
    public void Purchase()
    {
        curDS.Buy(currentItem);
    }

    //the button of sell slot num.
    public void Sell(int num)
    {
        curDS.Sell(num);
    }
}
