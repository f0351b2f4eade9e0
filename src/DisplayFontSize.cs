using UnityEngine;
using UnityEngine.UI;

public class DisplayFontSize : MonoBehaviour
{
    Text display;
    int startSize;
    public Transform shop;
    GameManager gMan;

    // Start is called before the first frame update
    void Start()
    {
        gMan = UnitySingletonPersistent<GameManager>.Instance;
        display = GetComponent<Text>();
        startSize = display.fontSize;
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the original size only while this shop is being interacted with, and 47 otherwise.
        // The checks stop the size being rewritten every frame.
        if (gMan.curState == GameManager.GameState.interacting && gMan.closestItem == shop)
        {
            if (display.fontSize != startSize) display.fontSize = startSize;
        }
        else
        {
            if (display.fontSize != 47) display.fontSize = 47;
        }
    }
}
