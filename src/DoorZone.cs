/*
 * Turns a door's dialogue into a level change. While interacting, when the linked dialogue reaches
 * node 1, it may warn once about too little food before world02, or wait for the intro card during
 * the intro. Otherwise it sets the spawn point, starts the level change and returns to walking.
 * The open flag keeps the change from starting twice. Without a gamepad, Interact closes the
 * dialogue, but not on the first frame this door is the closest item.
 */
using UnityEngine;

public class DoorZone : MonoBehaviour
{
    public NPCdialogue n;
    GameManager gMan;
    bool warned;

    public int spawnConnect;
    public string levelName;
    public bool underground;
    public bool open;

    bool wasInteract;

    private void Start()
    {
        gMan = UnitySingletonPersistent<GameManager>.Instance;
    }

    private void Update()
    {
        if (n != null && gMan.curState == GameManager.GameState.interacting)
        {
            // Underground doors work only in first person or when a switch to it is pending, and
            // level 3 never changes level from here.
            if (UnitySingletonPersistent<GameManager>.Instance.currentLevel != 3 && n.currentNode == 1 && (gMan.firstPerson || gMan.willSwitchToFP || !underground))
            {
                if (levelName == "world02" && gMan.hasEatenToday < gMan.minDailyFood && warned == false)
                {
                    n.GoToNode(2);
                    warned = true;
                }
                else if (open == false)
                {
                    if (gMan.intro)
                    {
                        if (gMan.cMan.introCard == false)
                        {
                            // Setting introCard hands control to the coroutine, which checks every
                            // frame until it is false and then changes level.
                            gMan.cMan.introCard = true;
                            n.dialoguer.Leave();
                            StartCoroutine(WaitForIntroCard());
                        }
                    }
                    else
                    {
                        gMan.whereToSpawn = spawnConnect;
                        StartCoroutine(gMan.ChangeLevel(levelName));
                        gMan.curState = GameManager.GameState.walking;
                        gMan.closestItem = null;
                        open = true;
                    }
                }
            }

            if (gMan.closestItem == transform)
            {
                if (!wasInteract)
                    wasInteract = true;
                else
                {
                    if (!gMan.usingGamepad)
                    {
                        if (gMan.ia.Interact.WasPressed)
                        {
                            n.dialoguer.Leave();
                        }
                    }
                }
            }
            else
            {
                wasInteract = false;
            }
        }
        else
        {
            // Leaving the interacting state resets both the warning and the close guard.
            warned = false;
            wasInteract = false;
        }
    }

    System.Collections.IEnumerator WaitForIntroCard()
    {
        while (gMan.cMan.introCard)
            yield return new WaitForEndOfFrame();

        gMan.whereToSpawn = spawnConnect;
        StartCoroutine(gMan.ChangeLevel(levelName));
        gMan.curState = GameManager.GameState.walking;
        gMan.closestItem = null;
        open = true;
    }
}
