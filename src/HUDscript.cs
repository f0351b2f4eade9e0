/*
 * Refreshes the money, status, backpack and district HUD each frame from GameManager state. The
 * whole canvas is hidden while loading, while changing scenes or while a pause camera is shown.
 * The status and backpack panels slide by easing toward targetHUDposX and targetHUDposY. Those
 * targets are set as offsets from the start positions recorded in Start.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class HUDscript : MonoBehaviour
{
    public Text moneyHUD, foodHUD, packHUD, districtName;
    public Image foodHUDbg, packHUDbg, districtIcon0, districtIcon1;
    private Canvas c;
    private float money;
    /// <summary>
    /// Cached status text, so the status label is only rewritten when the status changes.
    /// </summary>
    private string prevStat = "zzz";
    public List<Sprite> districtSprites;
    public List<Color> districtColors;
    public float targetHUDposX, startHUDposX,
                 targetHUDposY, startHUDposY;

    void Start()
    {
        startHUDposY = packHUDbg.rectTransform.position.y;
        targetHUDposY = startHUDposY;
        startHUDposX = foodHUDbg.rectTransform.position.x;
        targetHUDposX = startHUDposX;

        c = moneyHUD.canvas;
        moneyHUD.text = string.Empty;
    }

    void Update()
    {
        if (GameManager.Instance.curState != GameManager.GameState.loading && !GameManager.Instance.changingScenes
            && GameManager.Instance.cMan.pauseCam == 0)
        {
            c.enabled = true;
            // The text is rebuilt only when the credits change, and not during the intro card. F1
            // shows one decimal, so 12.34 becomes "MC.12.3".
            if(GameManager.Instance.municipalCredits != money && GameManager.Instance.cMan.introCard == false)
            {
                money = GameManager.Instance.municipalCredits;
                moneyHUD.text = "MC." + GameManager.Instance.municipalCredits.ToString("F1");
            }

            if (foodHUD != null)
            {
                if (GameManager.Instance.curState == GameManager.GameState.walking && GameManager.Instance.cMan.introCard == false)
                {
                    if(GameManager.Instance.usingGamepad)
                        packHUD.text = "BACKPACK press Y";
                    else
                        packHUD.text = "BACKPACK press tab";

                    targetHUDposY = startHUDposY;
                    foodHUD.transform.localScale = Vector3.Lerp(foodHUD.transform.localScale, Vector3.one, Time.deltaTime * 4.3f);
                    if (prevStat != GameManager.Instance.status)
                    {
                        prevStat = GameManager.Instance.status;
                        foodHUD.text = prevStat;
                        // During the intro a new status pops to 1.5 scale, and the line above
                        // eases it back to 1.
                        if(GameManager.Instance.intro)
                            foodHUD.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
                    }
                    if (foodHUD.text != string.Empty)
                    {
                        foodHUD.gameObject.SetActive(true);

                        // The panel shifts right as the label grows; at scale 1.5 it sits 2 units
                        // past its start.
                        targetHUDposX = startHUDposX + (foodHUD.transform.localScale.x - 1) * 4;
                    }
                    else
                    {
                        // With no status text the panel slides 10 units left.
                        targetHUDposX = startHUDposX - 10;
                    }
                }
                else
                {
                    packHUD.text = string.Empty;
                    // Outside walking, the backpack panel slides up 10 and the status panel left
                    // 10. Clearing prevStat makes the status text get rewritten on return.
                    targetHUDposY = startHUDposY + 10;
                    foodHUD.text = string.Empty;
                    prevStat = string.Empty;
					targetHUDposX = startHUDposX - 10;
				}
            }
            // Both panels ease at a rate of 20 per second, so a change of target animates rather
            // than jumps.
            foodHUDbg.rectTransform.position = 
                Vector3.Lerp(foodHUDbg.rectTransform.position, 
                             new Vector3(targetHUDposX, foodHUDbg.rectTransform.position.y, foodHUDbg.rectTransform.position.z), Time.deltaTime * 20);

            packHUDbg.rectTransform.position =
             Vector3.Lerp(packHUDbg.rectTransform.position,
                  new Vector3(packHUDbg.rectTransform.position.x, targetHUDposY, packHUDbg.rectTransform.position.z), Time.deltaTime * 20);
            if (districtName != null)
            {
                // districtNum indexes both districtColors and districtSprites, and -1 means no
                // district.
                if (GameManager.Instance.districtNum != -1 && GameManager.Instance.curState == GameManager.GameState.walking)
                {
                    districtName.text = GameManager.Instance.districtName;
                    districtName.color = districtColors[GameManager.Instance.districtNum];
                    districtIcon0.sprite = districtSprites[GameManager.Instance.districtNum];
                    districtIcon1.sprite = districtSprites[GameManager.Instance.districtNum];
                }
                else
                {
                    districtName.text = string.Empty;
                    districtIcon0.sprite = null;
                    districtIcon1.sprite = districtSprites[5];
                    districtIcon0.sprite = districtSprites[5];
                }
            }

        }
        else
        {
            c.enabled = false;
        }
    }
}
