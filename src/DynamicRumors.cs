/*
 * Gives the civilians under this object random rumour conversations at start. Each category's
 * rumours are shuffled, and in the first category entries found in rumorsUsed are moved toward the
 * end. About a third of civilians become talkers with short random wake and sleep times, and the
 * rest get wakeTime 1000. Talkers whose randomConv is -1 get one rumour from a random category and
 * reload their conversation.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RumorCategory
{
    public List<string> cRumors = new List<string>();
}

public class DynamicRumors : MonoBehaviour
{
    public List<RumorCategory> convLists;

    NPCdialogue[] civilians;
    GameManager gMan;

    void Start()
    {
        gMan = UnitySingletonPersistent<GameManager>.Instance;
        civilians = GetComponentsInChildren<NPCdialogue>();
        LoadNewRumors();
    }

    void LoadNewRumors()
    {
        for (int i = 0; i < convLists.Count; i++)
        {
            for (int j = 0; j < convLists[i].cRumors.Count; j++)
            {
                string s = convLists[i].cRumors[j];
                // In-place Fisher–Yates shuffle: slot j swaps with a random index from j to the
                // end, since the int Range excludes its maximum.
                int l = Random.Range(j, convLists[i].cRumors.Count);
                convLists[i].cRumors[j] = convLists[i].cRumors[l];
                convLists[i].cRumors[l] = s;
            }

            if (i == 0)
            {
                int k = convLists[i].cRumors.Count - 1;

                for (int j = 0; j < k; j++)
                {
                    string s = convLists[i].cRumors[j];
                    if (gMan.rumorsUsed.Contains(s))
                    {
                        // Each used rumour swaps into slot k, and k then moves down one.
                        convLists[i].cRumors[j] = convLists[i].cRumors[k];
                        convLists[i].cRumors[k] = s;
                        k--;
                    }
                }
            }
        }

        List<NPCdialogue> talkers = new List<NPCdialogue>();

        //Now assign random rumors to the civilians
        for (int i = 0; i < civilians.Length; i++)
        {
            // At 65% a civilian gets wakeTime 1000; the other 35% become talkers.
            if (Random.Range(0f, 1f) < 0.65f)
            {
                civilians[i].GetComponent<Character>().wakeTime = 1000f;
            }
            else
            {
                talkers.Add(civilians[i]);
                civilians[i].GetComponent<Character>().wakeTime = Random.Range(0.0f, 0.3f);
                civilians[i].GetComponent<Character>().sleepTime = Random.Range(0.9f, 1.9f);
            }
        }

        for (var i = 0; i < talkers.Count; i++)
        {
            int ri = talkers[i].randomConv;
            if (ri == -1)
            {
                ri = Random.Range(0, convLists.Count);
                talkers[i].convNames.Clear();
                // i modulo the list size spreads rumours over the talkers, so talker 5 with a
                // 3-rumour list gets index 2.
                string s = convLists[ri].cRumors[i % convLists[ri].cRumors.Count];

                talkers[i].convNames.Add(s);
                talkers[i].Initialize();
                talkers[i].LoadConversation();
            }
        }
    }
}
