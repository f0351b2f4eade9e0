/*
 * Raises a gate barrier up from ten units below its start position when game state says it should
 * be closed, and keeps it lowered otherwise. Update sets the closed flag from the time, weekday,
 * storm and quest values and the player's gate zone. FixedUpdate reads that flag and either eases
 * the object up to its start position or snaps it back down.
 */
using UnityEngine;

public class ForceField : MonoBehaviour {
    public int gateNum;
    bool closed;
    Vector3 startPos;
	
	void Start () {
        startPos = transform.position;
        transform.position = startPos + new Vector3(0f, -10f, 0f);
    }
	
	void Update ()
    {
        // Closing is considered only if every condition holds; if any one fails, for example
        // timeNum 1.2, the gate opens.
        if (GameManager.Instance.timeNum > 1.35f && GameManager.Instance.weekDay != 8 && !GameManager.Instance.stormy && GameManager.Instance.questProgress <2 && GameManager.Instance.questConvs[0] < 2) {
            int playerZone = GameManager.Instance.gateZone;
            if (playerZone < 10)
            {
                // Gate 3 closes only for zones below 3; any other gate closes once the player's
                // zone is higher than its own number, for example gate 2 with zone 4.
                switch (gateNum)
                {
                    case 3:
                        if (playerZone < 3)
                        {
                            closed = true;
                        }
                        break;
                    default:
                        if (playerZone > gateNum)
                        {
                            closed = true;
                        }
                        break;
                }
            } else
            {
                // For zones 10 and above, the gate number does not matter; whereToSpawn alone
                // decides.
                if (GameManager.Instance.whereToSpawn == 0) {
                closed = true;
                }
                else
                {
                    closed = false;
                }
            }
            
        } else
        {
            closed = false;
        }
	}
    private void FixedUpdate()
    {
        if (closed && !GameManager.Instance.intro)
        {
            // Each physics step moves the gate a fixed fraction of the remaining gap, so it rises
            // quickly and then settles at startPos.
            transform.position = Vector3.Lerp(transform.position, startPos, Time.deltaTime * 15);
        } else
        {
            transform.position = startPos + new Vector3(0f, -10f, 0f);
        }
    }
}
