/*
 * Chases the player while the player is in the maze zone, and sends the ghost back home at other
 * times. Staying close builds up backOffTimer. When the timer passes a threshold, the ghost
 * retreats until the timer drains, and the threshold grows after each retreat. Touching the player
 * reloads world01 with spawn point 5. Getting near the player raises a flickering white overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ghost : MonoBehaviour {
    float speed = 1.46f;
    public Transform look;
    public Transform player;
    Player p;
    public Image overlay;
    float overlayOpacity;

    float backOffTimer;
    bool gotcha;
    bool backOff;

    int backedOffTimes;

    public Transform home;

    void Start()
    {
        p = player.GetComponent<Player>();
    }

    void Update () {
        if (!GameManager.Instance.paused)
        {
            if (p.mazeZone)
            {
                if (!backOff)
                {
                    transform.position = Vector3.MoveTowards(transform.position, player.position, Time.deltaTime * speed);
                }
                else
                {
                    // A negative step makes MoveTowards push the ghost away from the player at 1.5
                    // times its speed.
                    transform.position = Vector3.MoveTowards(transform.position, player.position, Time.deltaTime * -1.5f * speed);
                }

                if (Vector3.Distance(transform.position, player.position) < (3f + 1.35f))
                {
                    backOffTimer += Time.deltaTime;
                    // Thresholds run 9, 13, 17 seconds and so on for each later retreat.
                    if (backOffTimer > 9 + (backedOffTimes * 4)) {
                        backOff = true;
                        backedOffTimes++;
                    }
                }
                else
                {
                    // Away from the player the timer drains 1.5 times faster than it fills, and
                    // backOff clears only when it reaches zero.
                    backOffTimer -= Time.deltaTime * 1.5f;
                    if (backOffTimer <= 0) {
                        backOff = false;
                        backOffTimer = 0f;
                    }
                }

                if (Vector3.Distance(transform.position, player.position) < 0.35f && !gotcha)
                {
                    // The gotcha flag keeps the level change coroutine from starting again on
                    // every frame of contact.
                    gotcha = true;
                    GameManager.Instance.whereToSpawn = 5;
                    StartCoroutine(GameManager.Instance.ChangeLevel("world01"));
                }
                
                if (Vector3.Distance(transform.position, player.position) < 2.4f)
                {
                    // The target opacity is 1.1 divided by the distance, for example 0.55 at 2
                    // units and above 1 inside 1.1 units. The slow lerp and the clamp keep the
                    // result in the 0 to 1 range.
                    overlayOpacity = Mathf.Clamp01(Mathf.Lerp(overlayOpacity, 1.1f / Vector3.Distance(transform.position, player.position), Time.deltaTime * 0.1f));
                }
                else
                {

                    overlayOpacity = Mathf.Lerp(overlayOpacity, 0f, Time.deltaTime * 0.2f);
                }
            }
            else
            {
                // Outside the maze the timer builds up to about 22, so after the player re-enters
                // the maze the ghost keeps retreating for a while.
                if (backOffTimer < 22f) {
                    backOffTimer += Time.deltaTime * 2;
                }
                backOff = true;
                overlayOpacity = Mathf.Lerp(overlayOpacity, 0f, Time.deltaTime * 0.6f);
                transform.position = Vector3.MoveTowards(transform.position, home.position, Time.deltaTime * 1.5f * speed);
            }
            
            transform.LookAt(look);
            // The alpha is picked at random each frame, between 0 and 1.3 times the opacity, which
            // makes the flicker.
            overlay.color = new Color(1, 1, 1, Mathf.Clamp01(Random.Range(0f, overlayOpacity * 1.3f)));
        }
        else
        {
            // While paused, only the stored opacity decays; the overlay keeps its last color.
            overlayOpacity = Mathf.Lerp(overlayOpacity, 0f, Time.deltaTime * 1.6f);
        }
    }
}
