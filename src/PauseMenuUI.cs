/*
 * Drives the pause screen from the shared GameManager: while it reports paused, the main panel,
 * options panel, to-do list and credits page slide toward their targets each frame. Public methods
 * flip the menu flags or GameManager settings, and the per-frame loop reads those flags to choose
 * each slide target. Saved settings are pushed onto the toggles once, on the first Update. The
 * to-do text is rebuilt from quest flags and stored items on each frame it is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using InControl;

public class PauseMenuUI : MonoBehaviour {
    public GameObject resumeButton;
    public RectTransform holder;
    public RectTransform optionsHolder;
    public RectTransform toDoList;
    public RectTransform creditsPage;
    /// <summary>
    /// Holds whether the previous frame was paused, so the moment of entering pause can be caught
    /// once.
    /// </summary>
    bool wasPaused;
    public bool optionMenu;
    public Scrollbar creditScroll;

    public Slider camSens;
    public Slider sfxVol;

    public List<Transform> hideColorsensitive;
    public Toggle ghosts;
    public Toggle colorSens;
    public Toggle invert;
    public Toggle mode2007;
    public Text creditsButtonText;
    public Text toDoListText;

    bool initialized;
    bool credits;


    /// <summary>
    /// Copies stored settings onto the controls. For each flag that is on, the toggle is checked
    /// and the matching Toggle method is then called; that method flips the GameManager flag and,
    /// for color-sensitive mode, also sets the listed objects' active state.
    /// </summary>
    void Initialize() {
        camSens.value = UnitySingletonPersistent<GameManager>.Instance.camSensitivity;

        if (UnitySingletonPersistent<GameManager>.Instance.ghosts) {
            ghosts.isOn = true;
            ToggleGhosts();
        }

        if (UnitySingletonPersistent<GameManager>.Instance.colorSensitiveMode) {
            colorSens.isOn = true;
            ToggleColorSensitive();
        }

        if (UnitySingletonPersistent<GameManager>.Instance.invertY) {
            invert.isOn = true;
            ToggleInvert();
        }

        if (UnitySingletonPersistent<GameManager>.Instance.mode2007) {
            mode2007.isOn = true;
            Toggle2007();
        }

        initialized = true;        
    }

    void OnLevelWasLoaded(int l) {
    }

    /// <summary>
    /// Returns true if any item in either the inventory or the chest has an ItemInfo sprite with
    /// this name; both lists are scanned in full with no early exit, and empty lists give false.
    /// </summary>
    bool CheckItem(string name) {
        bool containsItem = false;

        foreach (Transform t in UnitySingletonPersistent<GameManager>.Instance.invItems) {
            if (t.GetComponent<ItemInfo>().sp.name == name) {
                containsItem = true;
            }
        }
        foreach (Transform t in UnitySingletonPersistent<GameManager>.Instance.chestItems) {
            if (t.GetComponent<ItemInfo>().sp.name == name) {
                containsItem = true;
            }
        }

        return containsItem;
    }

    void ListText() {
        // Plain assignment resets the text first, so the lines appended below are rebuilt each
        // call instead of piling up across frames.
        toDoListText.text = "-pick up & incinerate trash";
        // During the intro only the dungeon line is added, and only past stage 2; at stage 2 or
        // below just the trash line shows.
        if (UnitySingletonPersistent<GameManager>.Instance.intro && UnitySingletonPersistent<GameManager>.Instance.introStage > 2) {
            toDoListText.text += "\n-enter the dungeon, find the treasure";
        }
        else if(UnitySingletonPersistent<GameManager>.Instance.intro == false) {

            if (UnitySingletonPersistent<GameManager>.Instance.questProgress == 0) {

                toDoListText.text += "\n-break the skull's curse:";

                // Without qAata only the header is shown. Otherwise the else-if chain shows just
                // the first unfinished step; e.g. with qOrloqq and qSlimy set, itemSheet_223 held
                // but itemSheet_222 not, and qRhiande unset, the list shows the tablet line and
                // the Rhiande line.
                if (UnitySingletonPersistent<GameManager>.Instance.qAata) {
                    if (!UnitySingletonPersistent<GameManager>.Instance.qOrloqq)
                    {
                        toDoListText.text += "\n-speak to Orloqq in the pink market district";
                    }

                    else if (!UnitySingletonPersistent<GameManager>.Instance.qSlimy)
                    {
                        toDoListText.text += "\n-assemble the quest tablet";
                        toDoListText.text += "\n-find Vyorba Toxx in the red adventurer's quarter";

                    }

                    else if (!CheckItem("itemSheet_223"))
                    {
                        toDoListText.text += "\n-assemble the quest tablet";
                        toDoListText.text += "\n-get smut for Vyorba Toxx";
                    }

                    else if (!CheckItem("itemSheet_222"))
                    {
                        toDoListText.text += "\n-assemble the quest tablet";


                        if (!UnitySingletonPersistent<GameManager>.Instance.qRhiande)
                        {
                            toDoListText.text += "\n-speak to Rhiande in the green district";

                        }
                        else {
                            toDoListText.text += "\n-collect all 9 fetishes for Rhiande in the green district";
                        }
                    }
                    else if (!CheckItem("itemSheet_224"))
                    {
                        toDoListText.text += "\n-assemble the quest tablet";
                        toDoListText.text += "\n-return to the sewerdungeon";
                    }
                    else
                    {
                        toDoListText.text += "\n-return to Orloqq in the pink market district";
                    }
                }

                

            }


            else if (UnitySingletonPersistent<GameManager>.Instance.questProgress == 1) {

                toDoListText.text += "\n-break the skull's curse:";
                toDoListText.text += "\n-hire an adventurer to help you";

            }

        }

        
    }

    void Update () {
        if (!initialized) {
            Initialize();
        }

        // While paused, the slider value is written back every frame, so GameManager always holds
        // the current slider setting.
        if (UnitySingletonPersistent<GameManager>.Instance.paused) {
            UnitySingletonPersistent<GameManager>.Instance.camSensitivity = camSens.value;

            // Runs on the first paused frame only: it reopens on the main panel and puts the
            // resume button in focus for keyboard or gamepad navigation.
            if (!wasPaused) {
                optionMenu = false;
                wasPaused = true;

                if (EventSystem.current != null) {
                    EventSystem.current.SetSelectedGameObject(resumeButton);
                }
            }

            if (!optionMenu) {

                if (!credits) {
                    // The to-do text is only refreshed while it is the visible page.
                    ListText();
                    creditsButtonText.text = "credits";
                    // Each Lerp moves a frame-time-scaled fraction of the remaining distance; at
                    // 60 fps, 6.5/60 is about 0.11, so the panel covers roughly 11% of the gap per
                    // frame and eases in.
                    toDoList.localPosition = Vector3.Lerp(toDoList.localPosition, new Vector3(120f, 0, 0), Time.deltaTime * 6.5f);
                    creditsPage.localPosition = Vector3.Lerp(creditsPage.localPosition, new Vector3(900f, 0, 0), Time.deltaTime * 6.5f);
                }
                else {
                    creditsButtonText.text = "back";
                    toDoList.localPosition = Vector3.Lerp(toDoList.localPosition, new Vector3(900, 0, 0), Time.deltaTime * 6.5f);
                    creditsPage.localPosition = Vector3.Lerp(creditsPage.localPosition, new Vector3(120f, 0, 0), Time.deltaTime * 6.5f);
                }

                holder.localPosition = Vector3.Lerp(holder.localPosition, Vector3.zero, Time.deltaTime * 5);
                optionsHolder.localPosition = Vector3.Lerp(optionsHolder.localPosition, new Vector3(0, 900, 0), Time.deltaTime * 6.5f);
            }
            else {
                holder.localPosition = Vector3.Lerp(holder.localPosition, new Vector3(0, 900, 0), Time.deltaTime * 6.5f);
                optionsHolder.localPosition = Vector3.Lerp(optionsHolder.localPosition, Vector3.zero, Time.deltaTime * 5);
            }

            if (UnitySingletonPersistent<GameManager>.Instance.usingGamepad) {
                // The gamepad's vertical camera axis scrolls the credits, scaled by frame time.
                creditScroll.value += UnitySingletonPersistent<GameManager>.Instance.ia.CamVertical * Time.deltaTime;
            }

            

        }
        else {
            // Unpausing clears credits and wasPaused, so the next pause starts on the to-do list
            // and reruns the entry step above; both panels slide to 900 on y.
            credits = false;
            holder.localPosition = Vector3.Lerp(holder.localPosition, new Vector3(0, 900, 0), Time.deltaTime * 6.5f);
            optionsHolder.localPosition = Vector3.Lerp(optionsHolder.localPosition, new Vector3(0, 900, 0), Time.deltaTime * 6.5f);
            wasPaused = false;
        }
    }

    /// <summary>
    /// Flips between main and options panels and moves focus to the SFX slider or the resume button
    /// to match.
    /// </summary>
    public void Options() {
        optionMenu = !optionMenu;

        if (EventSystem.current != null) {
            if (optionMenu) {
                EventSystem.current.SetSelectedGameObject(sfxVol.gameObject);
            }
            else {
                EventSystem.current.SetSelectedGameObject(resumeButton);
            }
        }
    }

    public void ToggleCredits() {
        credits = !credits;
    }

    public void Resume() {
        UnitySingletonPersistent<GameManager>.Instance.paused = false;
    }

    public void Quit() {
        Application.Quit();
    }

    public void Toggle2007() {
        UnitySingletonPersistent<GameManager>.Instance.mode2007 = !UnitySingletonPersistent<GameManager>.Instance.mode2007;
    }

    public void ToggleInvert() {
        UnitySingletonPersistent<GameManager>.Instance.invertY = !UnitySingletonPersistent<GameManager>.Instance.invertY;
    }

    public void ToggleGhosts() {
        UnitySingletonPersistent<GameManager>.Instance.ghosts = !UnitySingletonPersistent<GameManager>.Instance.ghosts;
    }

    public void ToggleColorSensitive() {
        UnitySingletonPersistent<GameManager>.Instance.colorSensitiveMode = !UnitySingletonPersistent<GameManager>.Instance.colorSensitiveMode;

        // Listed objects are active only while color-sensitive mode is off.
        foreach (Transform t in hideColorsensitive) {
            t.gameObject.SetActive(!UnitySingletonPersistent<GameManager>.Instance.colorSensitiveMode);
        }
    }

}
