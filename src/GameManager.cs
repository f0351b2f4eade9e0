/*
 * Runs the game's central loop, kept alive across scene loads. Each level load either resets the
 * run for the main menu or calls Initialize, which pulls UI and world references from the scene's
 * ReferenceManager. Each frame, Update calls CheckCursorInput, then ItemCursor,
 * HandleInteractions, DayNightCycle and PlayerStatus in that order. The item actions (PickUpItem,
 * then KeepItem, DropItem, EatItem or BurnItem) all work on the shared closestItem and return
 * curState to walking. Sleep, Dreaming and ApartmentMorning roll over the nine-day week, and
 * SaveGame and LoadGame keep progress in two binary files under the persistent data path.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Water;
using Pathfinding;
using System.Xml;
using InControl;

/// <summary>
/// Most public fields are shared state that other scripts read and write through this single
/// instance. The scene-object fields are reassigned by Initialize on each level load, so references
/// from the previous scene are replaced.
/// </summary>
public class GameManager : UnitySingletonPersistent<GameManager>
{
    /// <summary>
    /// Looked up by the object name GAv4 on the first Update where it is null. It then logs keep,
    /// interact, dialogue, quest and sleep events.
    /// </summary>
    public GoogleAnalyticsV4 goog;
    /// <summary>
    /// Rebuilt by BindControls whenever controlsBound is false. Initialize clears that flag, so
    /// every level load destroys the old action set and builds a new one.
    /// </summary>
    public GameActions ia;
    /// <summary>
    /// True while Dreaming runs; during that time Update ignores the pause input.
    /// </summary>
    public bool hasSlept;
    public bool usingGamepad;
    /// <summary>
    /// Cleared by the first ApartmentMorning. A return to level 0 after initialization sets it
    /// back, which restarts the tutorial.
    /// </summary>
    public bool intro = true;
    public GameState curState;
    private GameState prevState;
    /// <summary>
    /// Counts down on item pickups in intro stages 1 and 2. Starting from 4, the fifth such pickup
    /// finds it at 0, spawns the treasure note and sets it to -1.
    /// </summary>
    private int noteItemCountdown = 4;
    /// <summary>
    /// -1 means no dream is playing. Dreaming sets it to 0, and Update advances it one step per key
    /// press until it wraps back to -1.
    /// </summary>
    public int dreamStage = -1;
    public bool paused;
    /// <summary>
    /// Lets HandleInteractions tell the first paused frame apart from the later ones.
    /// </summary>
    public bool wasPaused;
    public Transform skullPausePos;
    public bool cinematic;
    private bool useTimeLimit;
    public ReferenceManager r;
    /// <summary>
    /// Set by Initialize. WaitForLoadedGame polls it, and Update skips all per-level work until it
    /// is true.
    /// </summary>
    private bool initialized;
    public CameraManager cMan;
    public Player playerScript;
    public ItemManager itemManager;
    public DialogueManager dialogueManager;
    public Transform player;
    public TrashManager tMan;
    public NPCmanager NPCman;
    public AstarPath pathMan;
    public MusicManager musicMan;
    /// <summary>
    /// Fraction of the current day. ApartmentMorning sets it to 0, and Update only advances it on
    /// level 1. It is tested against 0.5 for lunch, 0.55 for bedtime, 0.67 for battery drain and
    /// 0.9 for sleepiness.
    /// </summary>
    public float timeNum;
    public float camSensitivity = 0.5f;
    /// <summary>
    /// Working colors that DayNightCycle recomputes from the current render settings on each call.
    /// </summary>
    public HSBColor ambientHSB;
    public HSBColor skyHSB;
    public HSBColor fogHSB;
    /// <summary>
    /// ItemCursor searches this radius for items. Anything farther than interactDistance but inside
    /// it gets the red cursor and cannot be picked up.
    /// </summary>
    private float cursorDistance = 3.4f;
    private float interactDistance = 2.1f;
    /// <summary>
    /// Children of the shop's itemScreens object in hierarchy order. SelectBuyButton indexes it
    /// with buyItemUI.currentItem.
    /// </summary>
    public List<RectTransform> wareScreens = new List<RectTransform>();
    public bool stormy;
    /// <summary>
    /// Target values for the mixers' exposed "vol" parameter. Update eases toward them each frame
    /// unless an intro card or a scene change is muting audio.
    /// </summary>
    public float sfxVol = 2.5f;
    public float musicVol = 2.5f;
    /// <summary>
    /// Chest contents as item transforms. They are saved by sprite name and respawned from those
    /// names on load.
    /// </summary>
    public List<Transform> chestItems = new List<Transform>();
    /// <summary>
    /// Carried items, capped at 9 by the checks in KeepItem and HandleInteractions. Every frame
    /// they are parked 15 units below the player, except the one being inspected.
    /// </summary>
    public List<Transform> invItems = new List<Transform>();
    /// <summary>
    /// Tutorial step: 0 to 4 during the intro on level 1, 5 to 9 on the first day after it. After a
    /// load it is -10, which is the only state where storms, random sickness and random daily food
    /// needs occur.
    /// </summary>
    public int introStage;
    public int whereToSpawn = 1;
    private float introStageTimer;
    private bool openedInventory;
    /// <summary>
    /// One flag per shrine, six in all. Initialize creates them once and ApartmentMorning clears
    /// them.
    /// </summary>
    public List<bool> lottoShrinesUsed = new List<bool>();
    /// <summary>
    /// Maps status keys to texts from the status XML. Filled once and kept across scene loads.
    /// </summary>
    private Hashtable statusText = new Hashtable();
    /// <summary>
    /// Hint texts, each inserted at the index given by its id; hintNum selects one of them.
    /// </summary>
    public List<string> hints = new List<string>();
    /// <summary>
    /// Moon light colors captured from the scene when levels 1 and 2 are initialized. DayNightCycle
    /// restores them on clear days after storm or lightning colors were applied.
    /// </summary>
    private Color moonColor;
    private Color moonAptColor;
    public Light moonLight;
    public Transform stormObjects;
    public Transform clearObjects;
    public Transform stormGround;
    public Transform clearGround;
    public Transform clearBridge0;
    public Transform clearBridge1;
    /// <summary>
    /// Number of further DayNightCycle calls that keep the lightning flash color.
    /// </summary>
    private int lightningCountdown;
    public bool invertY;
    private bool controlsBound;
    public bool mode2007;
    public bool colorSensitiveMode;
    public bool ghosts;
    /// <summary>
    /// Object currently targeted or inspected. ItemCursor changes it only in the walking state, so
    /// it stays fixed while a menu is open, and every item action works on it.
    /// </summary>
    public Transform closestItem;
    public Transform itemCursor;
    /// <summary>
    /// Stays at 1000 when nothing is in range or the state is not walking, which keeps the pick-up
    /// check from firing.
    /// </summary>
    private float distToClosestItem;
    public float municipalCredits;
    public bool hasLeftHomeToday = true;
    /// <summary>
    /// Cleared each morning and set only by Paycheck2.
    /// </summary>
    private bool hasBeenPaidToday = true;
    public float minDailyFood = 1f;
    /// <summary>
    /// Burns left today. Each burn uses one, and after timeNum 0.67 one more drains every 2.5 s of
    /// walking; ApartmentMorning refills it to maxIncineratorCharges.
    /// </summary>
    public int incineratorCharges = 69;
    /// <summary>
    /// Runs from 0 to 8 and wraps each morning; days 7 and 8 turn on festival scenery. It starts at
    /// 6, so the first ApartmentMorning makes it 7.
    /// </summary>
    public int weekDay = 6;
    private int maxIncineratorCharges = 69;
    /// <summary>
    /// Real minutes for timeNum to go from 0 to 1 on level 1. ApartmentMorning resets it to 4.15
    /// plus weekDay / 7.
    /// </summary>
    public float dayLengthInMinutes = 3.35f;
    /// <summary>
    /// Rebuilt by PlayerStatus every frame; it stays empty when no condition applies.
    /// </summary>
    public string status = string.Empty;
    private Transform inventoryCursor;
    public Image itemPreview;
    public Image itemHandHeld;
    public Image inventoryHandheld;
    public Image chestBackground;
    public Text itemText;
    public Text itemName;
    public Text incinerateButtonText;
    public Text keepButtonText;
    public Text eatButtonText;
    public Slider batteryIndicator;
    /// <summary>
    /// Seconds of qualifying walking before random sickness can strike. It only counts down in a
    /// loaded game with more than 20 credits.
    /// </summary>
    private float randomSickTimer = 80f;
    public bool hideSalePrice;
    private RectTransform dialogueUI;
    public string goddessName = string.Empty;
    private RectTransform shopUI;
    private RectTransform sellUI;
    public Text dialText;
    public Text dialName;
    public Button dialButton1;
    public Button dialButton2;
    public Button dialButton3;
    public Button dropButton;
    public Button keepButton;
    public Button eatButton;
    public Button burnButton;
    public Image dialPortrait;
    public BuyItemUI buyItemUI;
    /// <summary>
    /// Seconds since the last horizontal shop step; a new step needs more than 0.21.
    /// </summary>
    private float arrowButtonInputDelay;
    private XmlDocument statusXml;
    /// <summary>
    /// Stays true until the first initialized Update on level 1. There, intro values are rolled and
    /// the sky is drawn once.
    /// </summary>
    private bool start = true;
    private XmlDocument hintXml;
    private AudioMixer allSFX;
    private AudioMixer allMusic;
    public int currentLevel;
    public List<string> diaryEntries = new List<string>();
    public int gateZone;
    /// <summary>
    /// False on the frame the inventory screen opens, so the press that opened it cannot also close
    /// it.
    /// </summary>
    private bool wasInv;
    public Transform rotateWithPlayer;
    public bool[] tempGoals = new bool[10];
    public int hintNum;
    public float crystalFish;
    public float goldCoins;
    /// <summary>
    /// Food eaten today. Lunch subtracts from it, so it can go negative.
    /// </summary>
    public int hasEatenToday;
    private bool lunchTime;
    public float lastPaycheck;
    /// <summary>
    /// Weighted burn score that Paycheck turns into pay; low-value trash adds more per item.
    /// </summary>
    public float trashBurnedToday;
    public int trashBurnedNum;
    /// <summary>
    /// 0 means healthy, and positive values drive the sick statuses and blur. EatItem copies an
    /// item's poison value into it, so negative codes can remain after eating.
    /// </summary>
    public int sick;
    public List<PathNodeScript> pathNodeScripts = new List<PathNodeScript>();
    private float incineratorDepletionTimer;
    public float luck;
    /// <summary>
    /// Luck at bedtime. PlayerStatus shows the luck or curse status when luck moves more than 25
    /// above or below it.
    /// </summary>
    private float dailyStartingLuck;
    public bool firstPerson;
    /// <summary>
    /// True only during SwitchToFP's opening random delay.
    /// </summary>
    public bool willSwitchToFP;
    /// <summary>
    /// Eased blend from 0 toward 1 for first person. It drives chromatic aberration, and above 0.9
    /// it hides the player sprite.
    /// </summary>
    public float fpNum;
    private bool demo;
    /// <summary>
    /// Shared raycast result written by GetGroundPosition.
    /// </summary>
    private RaycastHit hitInfo;
    private float demoCamTimer;
    private Blur cameraBlur;
    /// <summary>
    /// Quest stages seen here: 1 lets SkullTransfer advance to 2, and at 2 Sleep loads world04 and
    /// sets 3. At 3 the bed sets 4, and at 4 loading level 2 shows the morning window view.
    /// </summary>
    public int questProgress;
    private Transform windowCameraTarget;
    private Canvas greetingCanvas;
    /// <summary>
    /// True only on frames where the bed allows writing the diary. HandleInteractions clears it at
    /// the start of each call, so Update's pause check reads the previous frame's value.
    /// </summary>
    public bool editDiary;
    /// <summary>
    /// While true, Update fades music and effects down, as it does during an intro card.
    /// </summary>
    public bool changingScenes;
    private Texture2D mouseCursorTexture;
    public int[] questConvs = new int[7];
    public bool qAata;
    public bool qOrloqq;
    public bool qHeather;
    public bool qSlimy;
    public bool qRhiande;
    public float mugRisk;
    public int chosenAdventurer = -1;
    public float muggedTimer = 80f;
    public int districtNum;
    public string districtName;
    public Dictionary<string, List<string>> shopkeeperPossibleWares = new Dictionary<string, List<string>>();
    public Dictionary<string, List<string>> shopkeeperTodayWares = new Dictionary<string, List<string>>();
    public SteamScript steamSc;
    /// <summary>
    /// Day-of-year numbers for a run of consecutive days, each with more than 600 s of play in a
    /// session; a skipped day restarts the list.
    /// </summary>
    private List<int> daysPlayed = new List<int>();
    public List<string> shrinesPrayedToday = new List<string>();
    /// <summary>
    /// Distinct sprite names of the four currency items that have been burned.
    /// </summary>
    public List<string> currencyBurned = new List<string>();
    public List<string> areasExplored = new List<string>();
    public List<string> rumorsUsed = new List<string>();
    /// <summary>
    /// Seconds until luckTrend is rerolled in the walking state.
    /// </summary>
    private float luckTrendTimer;
    /// <summary>
    /// Random drift applied to luck while walking; DropItem also sets it directly.
    /// </summary>
    private float luckTrend;
    /// <summary>
    /// Falls while walking after the intro, by 10 for each vomit pile and by 30% each morning.
    /// Below 110 it ramps up screen noise, swirl and contrast, and below 40 and 20 it changes the
    /// status. GenderChange resets it to 827.
    /// </summary>
    public float genderDeath;
    private int genderNum;
    private NoiseAndGrain genderNoise;
    private Vortex genderVortex;
    private ContrastEnhance genderContrast;
    /// <summary>
    /// Offering budget for DropItem in a luck zone. Each offering halves it, it grows while
    /// luckTrend is positive, and each morning it is cut to 30%.
    /// </summary>
    public float favorOfTheGoddesses;
    private int testItemIndex;
    public int daysCompleted;
    public int sickBurned;
    /// <summary>
    /// Credits at the start of the day; Update and CloseDiary compare current credits against it.
    /// </summary>
    private float startCredits;
    private float timePlayedToday;
    private int muggedToday;
    /// <summary>
    /// Total seconds spent viewing a ware the player cannot afford, counted once a view passes 0.9
    /// s; it is saved in the aux file.
    /// </summary>
    public float windowShopTime;
    public float windowShopThreshold;
    public int dirtFriend;
    public int trashBurnedTotal;
    public int containersSold;
    public ulong steamUser;
    /// <summary>
    /// Holds the id read from the aux save, or is copied from steamUser on a new game's first
    /// level-1 frame. The aux save stores steamUser only when daysCompleted is exactly 1.
    /// </summary>
    public ulong origSteamUser;

    /// <summary>
    /// Modes of the HandleInteractions state machine. indoors lasts one frame before becoming
    /// walking, and mainMenu lets KeepItem act without changing the state.
    /// </summary>
    public enum GameState
    {
        mainMenu,
        walking,
        interacting,
        inventoryScreen,
        indoors,
        loading
    }

    /// <summary>
    /// Unity calls this after each scene load. When the index changes, it either resets the run
    /// (level 0 after initialization) or rebinds scene references through Initialize. It then
    /// always refetches the post-effect components from the first camera.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if ( level != currentLevel ) {
            // Uses the level being left, so leaving level 2 or 3 ends first person before the new
            // index is stored.
            if ( currentLevel == 3 || currentLevel == 2 ) firstPerson = false;
            currentLevel = level;
            // Scene 4 is treated as level 2 from here on, so every later check for level 2 also
            // covers it.
            if (currentLevel == 4) currentLevel = 2;
            if (currentLevel == 6) timeNum = 0.865f;
            // Picks a hint for the loading screen only after the intro.
            if (!intro) hintNum = UnityEngine.Random.Range (0, hints.Count);
            // Returning to level 0 after a run puts back the values a fresh run needs, including
            // the intro flag and new starting credits. Clearing initialized makes the next level
            // load call Initialize again.
            if (currentLevel == 0 && initialized) {
                Debug.Log("RESET BC DEMO ?");
                weekDay = 6;
                intro = true;
                invItems.Clear();
                chestItems.Clear();
                municipalCredits = UnityEngine.Random.Range(80f,110f);
                initialized = false;
                start = true;
                stormy = false;
                introStage = 0;
                introStageTimer = 0f;
                noteItemCountdown = 4;
                openedInventory = false;
                dreamStage = -1;
                curState = GameState.mainMenu;
                EventSystem.current.SetSelectedGameObject (GameObject.Find ("Button start"));
                firstPerson = false;
                fpNum = 0f;
                whereToSpawn = 1;
            } else {
                Initialize ();
            }
            // A level 2 load at quest stage 4 starts a new morning and parks the camera at the
            // window view.
            if (currentLevel == 2 && questProgress == 4) {
                ApartmentMorning();
                cMan.cameras[0].position = windowCameraTarget.position;
                cMan.SetPauseCam(1);
            }
            if (currentLevel == 2) {
                fpNum = 0f;
                firstPerson = false;
            }
        }
        // Runs even when the index did not change. cMan must already be set by an earlier
        // Initialize.
        genderVortex = cMan.cameras[0].GetComponentInChildren<Vortex>();
        genderNoise = cMan.cameras[0].GetComponent<NoiseAndGrain>();
        genderContrast = cMan.cameras[0].GetComponentInChildren<ContrastEnhance>();
        // At the lowest quality level, noise and contrast are switched off; Update skips contrast
        // changes there as well.
        if (QualitySettings.GetQualityLevel() == 0) {
            genderNoise.enabled = false;
            genderContrast.enabled = false;
        }
    }

    /// <summary>
    /// Destroys any previous action set and builds a new one with keyboard, mouse and gamepad
    /// defaults. It then sets controlsBound so Update does not rebuild it until Initialize clears
    /// the flag.
    /// </summary>
    void BindControls()
    {
        if (ia != null) ia.Destroy();
        ia = new GameActions();
        ia.Left.AddDefaultBinding(Key.A);
        ia.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        ia.Right.AddDefaultBinding(Key.D);
        ia.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        ia.Up.AddDefaultBinding(Key.W);
        ia.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        ia.Down.AddDefaultBinding(Key.S);
        ia.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        ia.CamLeft.AddDefaultBinding(Mouse.NegativeX );
        ia.CamLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        ia.CamRight.AddDefaultBinding(Mouse.PositiveX );
        ia.CamRight.AddDefaultBinding(InputControlType.RightStickRight);
        ia.CamUp.AddDefaultBinding(Mouse.PositiveY );
        ia.CamUp.AddDefaultBinding(InputControlType.RightStickUp);
        ia.CamDown.AddDefaultBinding(Mouse.NegativeY );
        ia.CamDown.AddDefaultBinding(InputControlType.RightStickDown);
        ia.Interact.AddDefaultBinding(Key.E );
        ia.Interact.AddDefaultBinding(InputControlType.Action3 );
        ia.Jump.AddDefaultBinding(InputControlType.Action1);
        ia.Jump.AddDefaultBinding(Key.Space);
        ia.Inventory.AddDefaultBinding(Key.Tab);
        ia.Inventory.AddDefaultBinding(Key.I);
        ia.Inventory.AddDefaultBinding(InputControlType.Action4);
        ia.Special.AddDefaultBinding(InputControlType.Action2 );
        ia.Pause.AddDefaultBinding(Key.P );
        ia.Pause.AddDefaultBinding(Key.Escape );
        ia.Pause.AddDefaultBinding(InputControlType.Command );
        ia.CamRise.AddDefaultBinding(Key.Q);
        // E is bound to both Interact and CamSink, so a single press drives both actions.
        ia.CamSink.AddDefaultBinding(Key.E);
        ia.Delete.AddDefaultBinding(InputControlType.LeftBumper );
        ia.SubmitEntry.AddDefaultBinding(InputControlType.RightBumper );

        // These actions are device-specific. CheckCursorInput uses them to tell gamepad use from
        // mouse use, apart from the shared actions above.
        ia.GamepadLeft.AddDefaultBinding(InputControlType.LeftStickLeft);//gamepad
        ia.GamepadRight.AddDefaultBinding(InputControlType.LeftStickRight);
        ia.GamepadUp.AddDefaultBinding(InputControlType.LeftStickUp);
        ia.GamepadDown.AddDefaultBinding(InputControlType.LeftStickDown);
        ia.GamepadCamLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        ia.GamepadCamRight.AddDefaultBinding(InputControlType.RightStickRight);
        ia.GamepadCamUp.AddDefaultBinding(InputControlType.RightStickUp);
        ia.GamepadCamDown.AddDefaultBinding(InputControlType.RightStickDown);
        ia.GamepadAction0.AddDefaultBinding(InputControlType.Action1);
        ia.GamepadAction1.AddDefaultBinding(InputControlType.Action2);
        ia.GamepadAction2.AddDefaultBinding(InputControlType.Action3);
        ia.GamepadAction3.AddDefaultBinding(InputControlType.Action4);
        ia.MouseUp.AddDefaultBinding(Mouse.PositiveY);//mouse
        ia.MouseDown.AddDefaultBinding(Mouse.NegativeY);
        ia.MouseLeft.AddDefaultBinding(Mouse.NegativeX);
        ia.MouseRight.AddDefaultBinding(Mouse.PositiveX);
        ia.CamZoomIn.AddDefaultBinding(Mouse.PositiveScrollWheel);
        ia.CamZoomOut.AddDefaultBinding(Mouse.NegativeScrollWheel);

        Debug.Log("controls bound");
        controlsBound = true;
    }

    /// <summary>
    /// InControl action set that groups single actions into axes. Each game action is bound twice,
    /// once in a shared form and once per device, so device switching can be detected.
    /// </summary>
    public class GameActions : PlayerActionSet
    {
        public PlayerAction Left, Right, Up, Down;
        public PlayerOneAxisAction MoveHorizontal;
        public PlayerOneAxisAction MoveVertical;
        public PlayerAction CamLeft, CamRight, CamUp, CamDown;
        public PlayerOneAxisAction CamHorizontal;
        public PlayerOneAxisAction CamVertical;
        public PlayerAction CamRise, CamSink;
        public PlayerOneAxisAction CamZ;
        public PlayerAction Interact;
        public PlayerAction Jump;
        public PlayerAction Inventory;
        public PlayerAction Pause;
        public PlayerAction Special;
        public PlayerAction Delete;
        public PlayerAction SubmitEntry;

        public PlayerAction GamepadUp;//gamepad
        public PlayerAction GamepadDown;
        public PlayerAction GamepadLeft;
        public PlayerAction GamepadRight;
        public PlayerAction GamepadCamUp;
        public PlayerAction GamepadCamDown;
        public PlayerAction GamepadCamLeft;
        public PlayerAction GamepadCamRight;
        public PlayerAction GamepadAction0;
        public PlayerAction GamepadAction1;
        public PlayerAction GamepadAction2;
        public PlayerAction GamepadAction3;
        public PlayerAction MouseUp;
        public PlayerAction MouseDown;
        public PlayerAction MouseLeft;
        public PlayerAction MouseRight;
        public PlayerTwoAxisAction GamepadMove;
        public PlayerTwoAxisAction GamepadCam;
        public PlayerTwoAxisAction GamepadAction;
        public PlayerTwoAxisAction MouseInput;
        public PlayerAction CamZoomIn;
        public PlayerAction CamZoomOut;
        public PlayerOneAxisAction CamZoom;
        

        public GameActions() : base()
        {
            Left = CreatePlayerAction("Move Left");
            Right = CreatePlayerAction("Move Right");
            Up = CreatePlayerAction("Move Up");
            Down = CreatePlayerAction("Move Down");
            // One-axis actions take the negative side first. MoveHorizontal reads -1 for Left and
            // +1 for Right, and MoveVertical reads +1 for Up.
            MoveHorizontal = CreateOneAxisPlayerAction(Left, Right);
            MoveVertical = CreateOneAxisPlayerAction(Down, Up);

            CamLeft = CreatePlayerAction("Cam Left");
            CamRight = CreatePlayerAction("Cam Right");
            CamUp = CreatePlayerAction("Cam Up");
            CamDown = CreatePlayerAction("Cam Down");
            CamHorizontal = CreateOneAxisPlayerAction(CamLeft, CamRight);
            CamVertical = CreateOneAxisPlayerAction(CamDown, CamUp);

            Interact = CreatePlayerAction("Interact");
            Jump = CreatePlayerAction("Jump");
            Inventory = CreatePlayerAction("Inventory");

            Pause = CreatePlayerAction("Pause");

            CamRise = CreatePlayerAction("Cam Rise");
            CamSink = CreatePlayerAction("Cam Sink");
            // Negative while CamRise is held and positive while CamSink is held.
            CamZ = CreateOneAxisPlayerAction( CamRise, CamSink );

            Special = CreatePlayerAction("Special");

            Delete = CreatePlayerAction("Delete");
            SubmitEntry = CreatePlayerAction("Submit Entry");

            GamepadUp = CreatePlayerAction("Gamepad Up");//gamepad
            GamepadDown = CreatePlayerAction("Gamepad Down");
            GamepadLeft = CreatePlayerAction("Gamepad Left");
            GamepadRight = CreatePlayerAction("Gamepad Right");
            GamepadCamDown = CreatePlayerAction("Gamepad CamDown");
            GamepadCamUp = CreatePlayerAction("Gamepad CamUp");
            GamepadCamLeft = CreatePlayerAction("Gamepad CamLeft");
            GamepadCamRight = CreatePlayerAction("Gamepad CamRight");
            GamepadAction0 = CreatePlayerAction("Gamepad Action0");
            GamepadAction1 = CreatePlayerAction("Gamepad Action1");
            GamepadAction2 = CreatePlayerAction("Gamepad Action2");
            GamepadAction3 = CreatePlayerAction("Gamepad Action3");
            // Two-axis actions take the negative X, positive X, negative Y and positive Y sides in
            // that order. Holding any face button therefore gives a nonzero magnitude, which is
            // what CheckCursorInput tests.
            GamepadAction = CreateTwoAxisPlayerAction(GamepadAction0, GamepadAction1, GamepadAction2, GamepadAction3 );
            GamepadCam = CreateTwoAxisPlayerAction(GamepadCamLeft, GamepadCamRight, GamepadCamUp, GamepadCamDown);
            GamepadMove = CreateTwoAxisPlayerAction(GamepadLeft, GamepadRight, GamepadUp, GamepadDown);

            MouseDown = CreatePlayerAction("Mouse Down");
            MouseUp = CreatePlayerAction("Mouse Up");
            MouseLeft = CreatePlayerAction("Mouse Left");
            MouseRight = CreatePlayerAction("Mouse Right");
            // Only the magnitude and HasChanged of this pair are read here, so which mouse
            // direction feeds which axis does not affect those reads.
            MouseInput = CreateTwoAxisPlayerAction( MouseUp, MouseDown, MouseLeft, MouseRight );
            CamZoomIn = CreatePlayerAction("Mouse Scroll Up");//mouse
            CamZoomOut = CreatePlayerAction("Mouse Scroll Down");
            // Negative on scroll up and positive on scroll down.
            CamZoom = CreateOneAxisPlayerAction( CamZoomIn, CamZoomOut);
        }
    }

    /// <summary>
    /// Main save record written to havalana.dat. BinaryFormatter maps stored fields by name, so
    /// renaming or retyping a field changes how existing save files load.
    /// </summary>
    [Serializable]
    class SaveData
    {
        public int weekDay;
        public int trashBurnedNum;
        public int questProgress;
        public float municipalCredits;
        public float luck;
        public float lastPaycheck;
        public float trashBurnedToday;
        public string[] diaryEntries;
        public string[] chestItems;
        public string[] invItems;
        public string goddessName;
        public bool stormy;
        public bool qAata;
        public bool qOrloqq;
        public bool qHeather;
        public bool qSlimy;
        public bool qRhiande;
        public int[] questConvs;
        public float genderDeath;
    }

    /// <summary>
    /// Secondary record in sprense.dat for cross-day statistics. Its lists start non-null so
    /// SaveGame can append to them directly.
    /// </summary>
    [Serializable]
    class AuxSaveData
    {
        public int daysCompleted;
        public int sickBurned;
        public int containersSold;
        public List<int> daysPlayed = new List<int>();
        public float windowShopTime;
        public int dirtFriend;
        public List<string> currencyBurned = new List<string>();
        public List<string> areasExplored = new List<string>();
        public int trashBurnedTotal;
        public ulong steamUser;
    }

    /// <summary>
    /// Limits what BinaryFormatter may create while loading saves.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // Only the two save classes and the two list types resolve; any other type name makes
            // Deserialize throw SerializationException, and the load fails.
            if (type != null && (type == typeof(SaveData) || type == typeof(AuxSaveData) || type == typeof(List<int>) || type == typeof(List<string>))) {
                return type;
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// Writes two files in sequence: the main progress file, then the statistics file. Each one
    /// overwrites its previous copy through File.Create.
    /// </summary>
    public void SaveGame()
    {
        Debug.Log("begin save");
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/havalana.dat");
        SaveData save = new SaveData();
        save.chestItems = new string[chestItems.Count];
        Debug.Log("save 0");
        int i = 0;
        foreach(Transform item in chestItems) {
            // Items are stored by sprite name only; WaitForLoadedGame hands those names back to
            // SpawnItem to rebuild them.
            save.chestItems[i] = item.GetComponent<ItemInfo>().sp.name;
            i++;
        }

        save.invItems = new string[invItems.Count];
        i = 0;
        Debug.Log("save 1");
        foreach(Transform item in invItems) {
            save.invItems[i] = item.GetComponent<ItemInfo>().sp.name;
            i++;
        }

        save.luck = luck;
        save.municipalCredits = municipalCredits;
        save.stormy = stormy;
        save.questConvs = questConvs;
        save.questProgress = questProgress;
        save.qAata = qAata;
        save.qHeather = qHeather;
        save.qOrloqq = qOrloqq;
        save.qRhiande = qRhiande;
        save.qSlimy = qSlimy;

        save.diaryEntries = new string[diaryEntries.Count];
        Debug.Log("save 2");
        for( i=0; i<diaryEntries.Count; i++) {
            save.diaryEntries[i] = diaryEntries[i];
        }
        save.lastPaycheck = lastPaycheck;
        save.trashBurnedNum = trashBurnedNum;
        save.trashBurnedToday = trashBurnedToday;
        save.weekDay = weekDay;
        save.goddessName = goddessName;
        save.genderDeath = genderDeath;

        bf.Serialize(file, save);
        file.Close();

        Debug.Log("begin aux save");
        bf = new BinaryFormatter();
        file = File.Create(Application.persistentDataPath + "/sprense.dat");
        AuxSaveData saveAux = new AuxSaveData();
        saveAux.containersSold = containersSold;
        saveAux.daysCompleted = daysCompleted;
        saveAux.sickBurned = sickBurned;
        Debug.Log("aux 0");
        foreach(int num in daysPlayed) {
            saveAux.daysPlayed.Add(num);
        }
        saveAux.windowShopTime = windowShopTime;
        saveAux.dirtFriend = dirtFriend;
        Debug.Log("aux 1");
        foreach(string str in currencyBurned) {
            saveAux.currencyBurned.Add(str);
        }
        Debug.Log("aux 2");
        foreach(string str in areasExplored) {
            saveAux.areasExplored.Add(str);
        }
        saveAux.trashBurnedTotal = trashBurnedTotal;
        Debug.Log("aux 3");
        // On any other daysCompleted value, the field keeps its default of 0 in the file.
        if (daysCompleted == 1) saveAux.steamUser = steamUser;

        bf.Serialize(file, saveAux);
        file.Close();
        Debug.Log("saved game");
    }

    /// <summary>
    /// Takes a random cut of credits, resets the mug timer and lowers the mug risk by 30%.
    /// </summary>
    public void GetMugged()
    {
        muggedToday++;
        // The achievement needs a third mugging on the same day, since muggedToday resets each
        // morning.
        if (muggedToday > 2 && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 23 ] );
        muggedTimer = UnityEngine.Random.Range(0f,11f);
        // The lower bound rises as credits fall. With 100 credits the factor is 0.45 to 0.6,
        // leaving 45 to 60 credits.
        municipalCredits *= UnityEngine.Random.Range(0.2f + (25f / municipalCredits), 0.6f);
        mugRisk *= 0.7f;
    }

    /// <summary>
    /// Can be called before the scene is ready, because the coroutine waits for Initialize first.
    /// </summary>
    public void LoadGame() {
        StartCoroutine(WaitForLoadedGame());
    }

    /// <summary>
    /// At quest stage 1 this hands the skull follower to a grandchild of t, adds 50 luck and moves
    /// to stage 2; otherwise the follower simply targets t.
    /// </summary>
    public void SkullTransfer(Transform t) {
        if (questProgress == 1) {
            // Assumes t has at least two children and that the second has a child.
            playerScript.skullFollow.target = t.GetChild(1).GetChild(0);
            luck += 50f;
            questProgress = 2;
        } else {
            playerScript.skullFollow.enabled = true;
            playerScript.skullFollow.target = t;
        }
    }

    /// <summary>
    /// Slides the door down and sideways in its own local space, with its sound playing, until its
    /// world height reaches 6.
    /// </summary>
    public IEnumerator OpenZigDoor() {
        Debug.Log("tried to open zig door");
        r.zigDoorSound.Play();
        // Each frame's step scales with deltaTime, so the speed does not depend on frame rate.
        while(r.zigDoor.position.y > 6f) {
            r.zigDoor.Translate(new Vector3(Time.deltaTime * -0.2f, Time.deltaTime * -1f, Time.deltaTime * -0.2f),Space.Self);
            yield return new WaitForEndOfFrame();
        }
        r.zigDoorSound.Stop();
    }

    /// <summary>
    /// Waits for Initialize, backs up and reads the main save, then the optional aux save, and
    /// finally starts a new morning whether or not any file existed.
    /// </summary>
    private IEnumerator WaitForLoadedGame()
    {
        // Initialize sets up the ItemManager and UI used below, so loading has to wait for it.
        while(!initialized) {
            yield return new WaitForEndOfFrame();
        }
        if (File.Exists(Application.persistentDataPath + "/havalana.dat")) { //loads main save file
            // A timestamped copy is made before reading, so every load keeps the file as it was.
            File.Copy(Application.persistentDataPath + "/havalana.dat", Application.persistentDataPath + "/havalana_backup_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".dat",true);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/havalana.dat", FileMode.Open);
            // A file that fails to load is closed all the same, so a later save can replace it.
            SaveData save;
            try {
                save = (SaveData) bf.Deserialize(file);
            } finally {
                file.Close();
            }
            // Items respawn far out of view at (999, -999, 999) from their sprite names. The chest
            // and inventory calls differ only in their flag arguments.
            foreach( string itemName in save.chestItems) {
                itemManager.SpawnItem( itemName, new Vector3(999f,-999f,999f), false, false, false, true);
            }
            goddessName = save.goddessName;
            foreach(string itemName in save.invItems) {
                itemManager.SpawnItem( itemName, new Vector3(999f,-999f,999f), false, true, false);
            }
            luck = save.luck;
            municipalCredits = save.municipalCredits;
            stormy = save.stormy;
            questConvs = save.questConvs;
            questProgress = save.questProgress;
            qAata = save.qAata;
            qHeather = save.qHeather;
            qOrloqq = save.qOrloqq;
            qRhiande = save.qRhiande;
            qSlimy = save.qSlimy;
            // Entries are added to the existing list, not put in place of it.
            foreach(string str in save.diaryEntries) {
                diaryEntries.Add(str);
            }
            lastPaycheck = save.lastPaycheck;
            trashBurnedNum = save.trashBurnedNum;
            trashBurnedToday = save.trashBurnedToday;
            weekDay = save.weekDay;
            genderDeath = save.genderDeath;
            if (File.Exists(Application.persistentDataPath + "/sprense.dat")) { //loads supplementary save file
                bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                file = File.Open(Application.persistentDataPath + "/sprense.dat", FileMode.Open);
                AuxSaveData saveAux;
                try {
                    saveAux = (AuxSaveData) bf.Deserialize(file);
                } finally {
                    file.Close();
                }
                containersSold = saveAux.containersSold;
                // The rest of the aux fields are read only when the stored daysPlayed list came
                // back non-null.
                if (saveAux.daysPlayed != null) {
                    foreach(int num in saveAux.daysPlayed) daysPlayed.Add(num);
                    windowShopTime = saveAux.windowShopTime;
                    dirtFriend = saveAux.dirtFriend;
                    foreach(string str in saveAux.currencyBurned) currencyBurned.Add(str);
                    foreach(string str in saveAux.areasExplored) areasExplored.Add(str);
                    trashBurnedTotal = saveAux.trashBurnedTotal;
                    origSteamUser = saveAux.steamUser;
                }
            }
        }
        // Advances weekDay one past the saved value, so a loaded game always begins on the next
        // morning.
        ApartmentMorning();
        cMan.SetPauseCam(1);
        // -10 marks a loaded game, which switches on storms, random sickness and random food
        // needs.
        introStage = -10;
    }

    /// <summary>
    /// Names the nine week days 0 to 8; any other value returns an empty string.
    /// </summary>
    public string GetWeekdayName()
    {
        string weekday = string.Empty;
        switch(weekDay) {
            case 0: weekday += "ONDAY"; break;
            case 1: weekday += "SPRENDAY"; break;
            case 2: weekday += "DELVIDAY"; break;
            case 3: weekday += "VALDAY"; break;
            case 4: weekday += "BEBDAY"; break;
            case 5: weekday += "LAUSTERDAY"; break;
            case 6: weekday += "AGGRADAY"; break;
            case 7: weekday += "HAVALANA"; break;
            case 8: weekday += "THEDAY"; break;
        }
        return weekday;
    }

    /// <summary>
    /// Runs once for this kept-alive object. It caps the frame rate at 60 and rolls starting
    /// credits between 80 and 110, as the level 0 reset does.
    /// </summary>
    private void Start()
    {
        Application.targetFrameRate = 60;
        currentLevel = 0;
        municipalCredits = UnityEngine.Random.Range(80f, 110f);
        // The object is renamed with a leading space; any lookup by name has to include it.
        gameObject.name = " GameManager";
        Debug.Log("started fixed game!");
    }

    /// <summary>
    /// Spins rotateWithPlayer around the world Y axis. It does nothing on levels where Initialize
    /// did not set it.
    /// </summary>
    public void RotateWorld(float degrees)
    {
        if (rotateWithPlayer != null) {
            rotateWithPlayer.Rotate(new Vector3(0f, degrees, 0f));
        }
    }

    /// <summary>
    /// Caches scene references from the ReferenceManager, parses the hint and status XML and
    /// initializes the item and trash managers. Each level then gets its own setup. It must run
    /// before Update's per-level work, which is gated on initialized.
    /// </summary>
    private void Initialize()
    {
        initialized = true;
        controlsBound = false;
        r = GameObject.Find("referenceManager").GetComponent<ReferenceManager>();
        // Shrine flags are created only once; ApartmentMorning clears them each day.
        if ( lottoShrinesUsed.Count <= 0) {
            lottoShrinesUsed.Clear();
            for(int i=0; i<6; i++) {
                lottoShrinesUsed.Add(false);
            }
        }
        allMusic = r.allMusic;
        allSFX = r.allSFX;
        cMan = r.cMan;
        player = r.player;
        playerScript = r.playerScript;
        dialogueManager = r.dialogueManager;
        dialText = r.dialText;
        dialName = r.dialName;
        dialButton1 = r.dialButton1;
        dialButton2 = r.dialButton2;
        dialButton3 = r.dialButton3;
        dialPortrait = r.dialPortrait;
        dialogueUI = r.dialogueUI;

        buyItemUI = r.buyItemUI;
        shopUI = r.shopUI;
        // Rebuilt each load, because the previous scene's screens are gone.
        wareScreens.Clear();
        foreach( RectTransform rt in shopUI.Find("itemPreview").Find("itemScreens") ) {
            wareScreens.Add(rt);
        }
        sellUI = r.sellUI;

        itemManager = r.itemManager;
        itemPreview = r.itemPreview;
        itemHandHeld = r.itemHandHeld;
        inventoryHandheld = r.inventoryHandheld;
        inventoryCursor = r.inventoryCursor;
        itemText = r.itemText;
        itemName = r.itemName;
        incinerateButtonText = r.incinerateButtonText;
        batteryIndicator = r.batteryIndicator;
        keepButtonText = r.keepButtonText;
        eatButtonText = r.eatButtonText;
        burnButton = r.burnButton;
        keepButton = r.keepButton;
        eatButton = r.eatButton;
        dropButton = r.dropButton;
        itemCursor = r.itemCursor;
        skullPausePos = r.skullPausePos;

        hintXml = new XmlDocument();
        hintXml.LoadXml(r.hintAsset.text);
        statusXml = new XmlDocument();
        statusXml.LoadXml(r.statusAsset.text);
        tMan = TrashManager.Instance;
        NPCman = r.NPCman;

        // Levels 3 and 5 keep the preview where the scene put it; everywhere else it starts off
        // screen at -900.
        if (currentLevel != 3 && currentLevel != 5) {
            itemPreview.rectTransform.localPosition = new Vector3(itemPreview.rectTransform.localPosition.x,-900f,0f); //-900
        }

        pathNodeScripts.Clear();
        foreach(PathNodeScript pathNode in FindObjectsOfType<PathNodeScript>()) {
            pathNodeScripts.Add(pathNode);
        }

        // Path nodes are collected before the managers initialize, so they can use
        // pathNodeScripts.
        itemManager.Initialize();
        tMan.Initialize();

        // Level 3 is always first person; during the intro it also plays the plinth's deep note.
        if (currentLevel == 3) {
            firstPerson = true;
            if (intro) itemManager.skullPlinth.deepNote01.Play();
        } else if (currentLevel == 2) {
            // Day 7 shows only the scaffolds and day 8 adds the lights; every other day hides
            // both. ApartmentMorning repeats this choice.
            switch (weekDay) {
                case 7:
                    itemManager.festivalScaffolds.gameObject.SetActive(true);
                    itemManager.festivalLights.gameObject.SetActive(false);
                    break;
                case 8:
                    itemManager.festivalScaffolds.gameObject.SetActive(true);
                    itemManager.festivalLights.gameObject.SetActive(true);
                    break;
                default:
                    itemManager.festivalScaffolds.gameObject.SetActive(false);
                    itemManager.festivalLights.gameObject.SetActive(false);
                    break;
            }
            //Sets up lighting transition.
            stormObjects = r.stormObjects;
            clearObjects = r.clearObjects;
            moonLight = r.moonLight;
            moonAptColor = moonLight.color;
            windowCameraTarget = r.windowCameraTarget;
            greetingCanvas = r.greetingCanvas;
            chestBackground = r.chestBackground;
            greetingCanvas.enabled = false;
            // During the intro, arriving on level 2 goes straight to sleep; Sleep dreams
            // regardless of time or food while intro is set.
            if (intro) Sleep();
        }
        else if (currentLevel == 1) {
            Debug.Log( "initialize world01");
            hasLeftHomeToday = true;
            musicMan = r.musicMan;
            stormGround = r.stormGround;
            clearGround = r.clearGround;
            clearBridge0 = r.clearBridge0;
            clearBridge1 = r.clearBridge1;
            stormObjects = r.stormObjects;
            clearObjects = r.clearObjects;
            moonLight = r.moonLight;
            moonColor = moonLight.color;
            rotateWithPlayer = r.rotateWithPlayer;
            pathMan = r.pathMan;
            // Turns off the pathfinder's distance heuristic for this level.
            pathMan.heuristic = Heuristic.None;
            switch (weekDay) {
                case 7:
                    itemManager.festivalScaffolds.gameObject.SetActive(true);
                    itemManager.festivalLights.gameObject.SetActive(false);
                    break;
                case 8:
                    itemManager.festivalScaffolds.gameObject.SetActive(true);
                    itemManager.festivalLights.gameObject.SetActive(true);
                    break;
                default:
                    itemManager.festivalScaffolds.gameObject.SetActive(false);
                    itemManager.festivalLights.gameObject.SetActive(false);
                    break;
            }
            // The intro walk on level 1 starts at timeNum 0.4.
            if (intro) timeNum = 0.4f;
            curState = GameState.walking;
        }

        cameraBlur = Camera.main.transform.parent.GetComponent<Blur>();

        // Filled only once per run. Hashtable.Add throws on a duplicate key, so every status key
        // in the XML must be unique.
        if ( statusText.Count == 0 ) {
            string key = string.Empty;
            XmlNodeList statusNodes = statusXml.GetElementsByTagName("status");
            foreach(XmlNode node in statusNodes) {
                key = node.SelectSingleNode("key").InnerText;
                string value = node.SelectSingleNode("statusText").InnerText;
                statusText.Add(key,value);
            }
        }

        if ( hints.Count == 0 ) {
            XmlNodeList hintNodes = hintXml.GetElementsByTagName("hint");
            foreach(XmlNode node in hintNodes) {
                // List.Insert needs each id to be no larger than the count so far, so hint ids
                // must run 0, 1, 2 and so on in file order.
                int hintId = int.Parse(node.SelectSingleNode("id").InnerText);
                hints.Insert( hintId, node.SelectSingleNode("hintText").InnerText );
            }
        }
    }

    /// <summary>
    /// Switches between gamepad and mouse mode depending on which device last moved past a 0.08
    /// deadzone. Gamepad input is checked first, so it wins when both move in the same frame.
    /// </summary>
    void CheckCursorInput()
    {
        if (ia.GamepadAction.Value.magnitude > 0.08f
        || ia.GamepadCam.Value.magnitude > 0.08f
        || ia.GamepadMove.Value.magnitude > 0.08f) {
            if (!usingGamepad) {
                usingGamepad = true;
                SetCursorLocked( false );
            }
        } else if(ia.MouseInput.Value.magnitude > 0.08f) {
            if ( usingGamepad ) {
                // The UI selection is cleared, so no gamepad highlight stays on screen for the
                // mouse user.
                EventSystem.current.SetSelectedGameObject(null);
            }
            usingGamepad = false;
            if ( curState == GameState.walking) {
                SetCursorLocked( true );
            } else {
                SetCursorLocked( false );
            }
        }
    }

    /// <summary>
    /// Per-frame driver. It tracks play streaks, binds input, eases audio, handles pause, runs the
    /// cursor and interaction logic, advances the day on level 1, drains the battery, eases first
    /// person and finally updates the status text.
    /// </summary>
    private void Update()
    {
        timePlayedToday += Time.deltaTime;
        // After 600 s in a session this runs every frame, yet adds at most one entry per day. With
        // today at 46, a last entry of 45 appends 46, while a last entry of 44 restarts the list
        // as [46].
        if (timePlayedToday > 600f) {
            int dateNow = DateTime.Now.DayOfYear;
            if (daysPlayed.Count > 0) {
                // Bridges the year change: on day 1, a last entry equal to yesterday's day of year
                // (365 or 366) still counts as consecutive.
                if (daysPlayed[daysPlayed.Count - 1] == dateNow - 1 || (daysPlayed[daysPlayed.Count - 1] == DateTime.Now.AddDays(-1).DayOfYear && dateNow == 1) ) {
                    daysPlayed.Add(dateNow);
                } else if (daysPlayed[daysPlayed.Count - 1] != dateNow) {
                    daysPlayed.Clear();
                    daysPlayed.Add(dateNow);
                }
            } else {
                daysPlayed.Add(dateNow);
            }
            // More than 8 entries means nine consecutive days.
            if (daysPlayed.Count > 8 && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[19] );
        }
        // Requires an object named GAv4 in the scene.
        if (goog == null) {
            goog = GameObject.Find("GAv4").GetComponent<GoogleAnalyticsV4>();
            goog.StartSession();
        }
        if ( !controlsBound ) {
            BindControls();
        }
        CheckCursorInput();
        if ( initialized )
        {
            float curMusicVol;
            allMusic.GetFloat("vol" , out curMusicVol );
            float curSfxVol;
            allSFX.GetFloat("vol", out curSfxVol );
            // Each frame closes about 2.5 × deltaTime of the gap to the target, around 4% at 60
            // fps. Intro cards and scene changes fade music toward -80 and effects toward -10
            // instead.
            if ( !cMan.introCard && !changingScenes) {
                allMusic.SetFloat("vol", Mathf.Lerp(curMusicVol, musicVol, Time.deltaTime * 2.5f));
                allSFX.SetFloat("vol", Mathf.Lerp(curSfxVol, sfxVol, Time.deltaTime * 2.5f));
            } else {
                allMusic.SetFloat("vol", Mathf.Lerp(curMusicVol, -80f, Time.deltaTime * 5f));
                allSFX.SetFloat("vol", Mathf.Lerp(curSfxVol, -10f, Time.deltaTime * 5f));
            }
            if (demo)
            {
                demoCamTimer += Time.deltaTime;
                if (Input.anyKey || ia.MouseInput.HasChanged || ia.GamepadCam.HasChanged || ia.GamepadMove.HasChanged) demoCamTimer = 0f;
                if (demoCamTimer > 30f) {
                    demoCamTimer = 0f;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("mainMenu");
                }
            }
            // Special only unpauses, while Pause toggles. Both are ignored while writing the diary
            // or sleeping.
            if ((ia.Special.WasPressed && paused) || ia.Pause.WasPressed)
            {
                if (!editDiary && !hasSlept) {
                    // Outside the pause menu, a pause press while inspecting drops the item and
                    // returns to walking rather than pausing.
                    if (curState == GameState.interacting && !paused) {
                        if (closestItem != null && closestItem.tag == "item") DropItem();
                        curState = GameState.walking;
                    } else {
                        // Called before the toggle: unpausing locks the cursor and pausing frees
                        // it.
                        SetCursorLocked(paused);
                        paused = !paused;
                    }
                }
            }
            if (!tMan.initialized) tMan.Initialize();
            // On a new game, the first level-1 frame rolls favor between 100 and 300, luck between
            // 0 and 20 and genderDeath at 900, and silences audio so it fades in.
            if ( start && currentLevel == 1 )
            {
                if (intro) {
                    origSteamUser = steamUser;
                    favorOfTheGoddesses = UnityEngine.Random.Range(100f, 300f);
                    luck = 10f + UnityEngine.Random.Range(-10f, 10f);
                    allMusic.SetFloat("vol", -80f);
                    allSFX.SetFloat("vol", -10f);
                    genderDeath = 900f;
                }
                // Draws the sky once here, because the intro skips the per-frame DayNightCycle
                // call below.
                DayNightCycle();
                start = false;
            }
            if (curState != GameState.indoors) ItemCursor();
            if (genderNoise != null) {
                // Below 110 the effects scale with how low the value is. At 55 the noise eases
                // toward 0.47 and the swirl swings by ±7.5 degrees; at 15 contrast eases toward
                // 1.25.
                if (genderDeath < 110f) {
                    genderNoise.intensityMultiplier = Mathf.Clamp(Mathf.Lerp(genderNoise.intensityMultiplier,1.2f * (1f - (genderDeath / 90f)),Time.deltaTime), 0.02f, 0.9f);
                    // Clamped to 11, so the swirl stops growing below about 37.
                    float swirlAmplitude = Mathf.Clamp( 15f * (1f - (genderDeath / 110f)), 0f, 11f);
                    genderVortex.angle = Mathf.Sin(Time.time * 0.3f) * swirlAmplitude;
                    if (!firstPerson && QualitySettings.GetQualityLevel() != 0) {
                        genderContrast.threshold = Mathf.Lerp(genderContrast.threshold, 0.13f, Time.deltaTime);
                        genderContrast.intensity = Mathf.Clamp(Mathf.Lerp(genderContrast.intensity, 2.5f * (1f - (genderDeath / 30f)),Time.deltaTime), 0.1f, 1.9f);
                    }
                } else {
                    // Above 110, third person eases noise, swirl and contrast back to rest.
                    if (!firstPerson) {
                        genderNoise.intensityMultiplier = Mathf.Lerp(genderNoise.intensityMultiplier,0f,Time.deltaTime * 2.5f);
                        genderVortex.angle = Mathf.Lerp(genderVortex.angle, 0f, Time.deltaTime * 6f);
                        if (QualitySettings.GetQualityLevel() != 0) {
                            genderContrast.intensity = Mathf.Lerp(genderContrast.intensity, 0.05f, Time.deltaTime);
                            genderContrast.threshold = Mathf.Lerp(genderContrast.threshold, 0.13f, Time.deltaTime);
                        }
                    }
                }
                // First person overrides the contrast targets: 2 and 0.065 on level 3, otherwise 6
                // and 0.055.
                if (firstPerson) {
                    if (genderDeath > 110f) genderVortex.angle = Mathf.Lerp(genderVortex.angle, 0f, Time.deltaTime * 6f);
                    if (currentLevel == 3 && QualitySettings.GetQualityLevel() != 0) {
                        genderContrast.intensity = Mathf.Lerp(genderContrast.intensity, 2f, Time.deltaTime);
                        genderContrast.threshold = Mathf.Lerp(genderContrast.threshold, 0.065f, Time.deltaTime);
                    } else if (QualitySettings.GetQualityLevel() != 0) {
                        genderContrast.intensity = Mathf.Lerp(genderContrast.intensity,6f,Time.deltaTime);
                        genderContrast.threshold = Mathf.Lerp(genderContrast.threshold, 0.055f, Time.deltaTime);
                    }
                }
            }
            // Runs every frame, even when the state is not walking, because it also drives the
            // menus and the pause screen.
            HandleInteractions();
            if (curState == GameState.walking)
            {
                if (currentLevel == 1 || currentLevel == 2)
                {
                    if (!intro) { //after intro
                        if (currentLevel == 1) {
                            // With a 4.15-minute day, timeNum goes from 0 to 1 in 249 s. It stands
                            // still inside the zig zone.
                            if (!playerScript.zigZone) timeNum += Time.deltaTime / (60f * dayLengthInMinutes);
                            // Drops about 0.9 per second on average. A new game never reaches this
                            // before a load, because introStage stays above 0 after the intro.
                            if (introStage <= 0) genderDeath -= Time.deltaTime * UnityEngine.Random.Range(0.4f,1.4f);
                            if (timeNum > 0.9f && weekDay == 8 && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[21] );
                        }
                        DayNightCycle();
                        // Credit swings of 200 are measured from the morning's startCredits.
                        if (municipalCredits < (startCredits - 200f) && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[15] );
                        if (municipalCredits > (startCredits + 200f) && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[16] );
                    }
                }
            }
            // These timers stand still while paused.
            if (!paused) {
                muggedTimer += Time.deltaTime;
                incineratorDepletionTimer += Time.deltaTime;
            }
            //mandatory incinerator usage
            if (incineratorDepletionTimer > 2.5f && timeNum > 0.67f && curState == GameState.walking &&incineratorCharges > 0) {
                incineratorDepletionTimer = 0f;
                incineratorCharges--;
            }
            if ( curState == GameState.walking && currentLevel != 2 && currentLevel != 6 && !colorSensitiveMode) {
                // Aberration rises from 1.55 in third person to 80 in full first person.
                Camera.main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration = Mathf.Lerp(1.55f, 80f, fpNum);
            }
            if (firstPerson) {
                // Each frame closes 1.6 × deltaTime of the gap, so the sprite hides once the blend
                // passes 0.9.
                fpNum = Mathf.Lerp(fpNum, 1f ,Time.deltaTime * 1.6f);
                if (fpNum > 0.9f && playerScript.sprite.GetComponent<SpriteRenderer>().enabled) playerScript.sprite.GetComponent<SpriteRenderer>().enabled = false;
            } else {
                fpNum = Mathf.Lerp(fpNum,0f,Time.deltaTime * 1.6f);
                if (!playerScript.sprite.GetComponent<SpriteRenderer>().enabled) playerScript.sprite.GetComponent<SpriteRenderer>().enabled = true;
            }
            // Intro stage 3 moves to stage 4 after 35 s.
            if (intro && currentLevel == 1 && introStage == 3) {
                introStageTimer += Time.deltaTime;
                if (introStageTimer > 35f) introStage = 4;
            }
            // Six key presses end a dream: stages 1 to 5, then the sixth press wraps to -1, which
            // ends Dreaming's wait.
            if (Input.anyKeyDown && dreamStage >= 0) {
                Debug.Log("dreaming");
                dreamStage++;
                if (dreamStage > 5) dreamStage = -1;
            }
            PlayerStatus();
        }
    }

    /// <summary>
    /// Gamepad mode always hides the cursor and leaves it unlocked, whatever is asked. Otherwise
    /// locked hides and captures the cursor, and unlocked frees it.
    /// </summary>
    public void SetCursorLocked(bool locked) {
        if ( usingGamepad ) {
            Cursor.visible = false;
            Cursor.lockState =  CursorLockMode.None;
        }
        else if ( locked ) {
            Cursor.visible = false;
            Cursor.lockState =  CursorLockMode.Locked;
        }
        else {
            Cursor.visible = true;
            Cursor.lockState =  CursorLockMode.None;
        }
    }

    /// <summary>
    /// Applies the midday food deduction, sets the item button labels, then builds the status by
    /// overwriting it in priority order; later checks win. It also moves the post-intro tutorial
    /// stages forward.
    /// </summary>
    private void PlayerStatus()
    {
        if (timeNum > 0.5f && !lunchTime) {
            lunchTime = true;
            // Example: a minDailyFood of 2.1 subtracts ceil(1.4) = 2, and 0.7 subtracts 1.
            hasEatenToday -= Mathf.CeilToInt(minDailyFood / 1.5f);
        }
        // Button labels change only while an item is being inspected.
        if (closestItem != null && curState == GameState.interacting && closestItem.gameObject.tag == "item") {
            if (incineratorCharges <= 0) {
                incinerateButtonText.text = "low battery";
            } else if (closestItem != null && !closestItem.GetComponent<ItemInfo>().quest) {
                incinerateButtonText.text = "incinerate";
            } else {
                incinerateButtonText.text = "probably shouldn't burn ..";
            }
            if (invItems.Count < 9) {
                keepButtonText.text = "keep";
            } else {
                keepButtonText.text = "no room";
            }
        } 
        // Late in the day, a player with under 10 credits who has not eaten enough is credited
        // with 5 food.
        if (municipalCredits < 10f && hasEatenToday < minDailyFood && timeNum > 0.8f) hasEatenToday += 5;
        status = string.Empty;
        // Tutorial texts cover the intro and stages 5 to 9 afterwards; a loaded game (-10) takes
        // the normal branch.
        if (intro || introStage > 4) {
            switch(introStage) {
                case 0:
                    if ( usingGamepad) status = (string)statusText["intro2"];
                    else status = (string)statusText["intro1"];
                    break;
                case 1: status = string.Empty; break;
                case 2:
                    if ( usingGamepad) status = (string)statusText["intro9"] ;
                    else status = (string)statusText["intro8"] ;
                    break;
                case 3: status = (string)statusText["intro3"]; break;
                case 4:
                    if ( usingGamepad) status = (string)statusText["intro12"];
                    else status = (string)statusText["intro4"];
                    break;
                case 5:
                    if ( currentLevel == 1 ) {
                        status = (string)statusText["intro5"];
                    } else {
                        status = string.Empty;
                    }
                    break;
                case 6: status = (string)statusText["intro6"]; break;
                case 7: status = (string)statusText["intro7"]; break;
                case 8:
                    if ( hasEatenToday > minDailyFood ) {
                        status = (string)statusText["intro10"];
                    } else {
                        status = (string)statusText["intro13"];
                    }
                    break;
                case 9:
                    if (currentLevel == 2 && timeNum < 0.2f) {
                        status = (string)statusText["intro11"];
                    } else {
                        status = string.Empty;
                    }
                    break;
            }
        }
        else {
            // Luck and curse are measured against the luck recorded at bedtime, with a margin of
            // 25.
            if ( luck > (dailyStartingLuck + 25f) ) status = (string)statusText["luck"];
            if ( luck < (dailyStartingLuck - 25f) ) status = (string)statusText["curse"];
            if (timeNum > 0.9f && weekDay != 8) status = (string)statusText["sleepy"];
            if (introStage == 6) status = string.Empty;
            // Example: minDailyFood 1.3 rounds up to 2. Eating 0 gives hunger 2 and "hungry", and
            // eating 1 gives hunger 1 and "thirst".
            int hunger = Mathf.CeilToInt(minDailyFood) - hasEatenToday;
            if (hunger > 2) {
                status = (string)statusText["veryHungry"];
            } else if (genderDeath < 20f) {
                status = (string)statusText["genderDead"];
            } else if (hunger > 1) {
                status = (string)statusText["hungry"];
            } else if (hunger == 1 || hasEatenToday < minDailyFood) {
                status = (string)statusText["thirst"];
            }
            // Inside the zig zone its status replaces every status above.
            if (playerScript.zigZone) {
                status = (string)statusText["zig"];
            }
        }
        // Post-intro steps: stage 5 ends after timeNum 0.45, stage 6 ends after eating enough, and
        // stage 7 moves to stage 8 once the player is on level 2 after timeNum 0.9.
        if (introStage == 5 && timeNum > 0.45f) introStage = 6;
        if (introStage == 6 && hasEatenToday >= minDailyFood) introStage = 7;
        if (introStage == 7 && timeNum < 0.9f) {
            status = string.Empty;
        } else if (introStage == 7 && currentLevel == 2) {
            introStage = 8;
        }
        // These final overrides run in order, so the ghost maze status beats all the others.
        if (sick > 0) status = (string)statusText["sick1"];
        if (sick > 1) status = (string)statusText["sick2"];
        if (firstPerson) status = (string)statusText["strange"];
        if (genderDeath < 40f && genderDeath > 19.5f) status = (string)statusText["genderDying"];
        // Shown just after GenderChange, while the value falls from 827 to 810. The status XML
        // needs keys gender0 to gender20.
        if (genderDeath > 810f && !intro) status = (string)statusText["gender" + genderNum];
        if (playerScript.mazeZone) status = (string)statusText["ghost"];
    }

    /// <summary>
    /// Only acts outside the walking state. It puts the inspected item back on the ground near
    /// where it floated, removes it from the inventory and, in a luck zone, treats it as an
    /// offering.
    /// </summary>
    public void DropItem()
    {
        if (curState != GameState.walking) {
            itemManager.PlayUISound(0);
            curState = GameState.walking;
            // The drop point sits exactly 0.8 from the item in a random direction. The Vector2
            // carries world x and z, which GetGroundPosition expects.
            Vector2 dropPosition = UnityEngine.Random.insideUnitCircle.normalized * 0.8f;
            dropPosition.x += closestItem.position.x;
            dropPosition.y += closestItem.position.z;
            closestItem.position = GetGroundPosition( dropPosition ) + new Vector3(0f,0.07f,0f);
            // Back on the Item layer, ItemCursor can find it again.
            closestItem.gameObject.layer = LayerMask.NameToLayer("Item");
            if (invItems.Contains(closestItem)) invItems.Remove(closestItem);
            itemText.text = string.Empty;
            itemName.text = string.Empty;
            if (playerScript.luckZone)
            {
                ItemInfo info = closestItem.GetComponent<ItemInfo>();
                float itemLuck = info.luck;
                // Each offering halves favor. Starting at 30, the drops leave 15, then 7.5, then
                // 3.75, so the fourth offering takes the curse branch.
                if (favorOfTheGoddesses > 4f) {
                    // Lucky or safely edible items may raise luck by up to their luck, clamped to
                    // 1 to 5, though the roll starts at -2.
                    if (itemLuck > 0.5f || (info.edible && info.poison <= 0)) {
                        luck += UnityEngine.Random.Range(-2f,Mathf.Clamp(itemLuck,1f,5f));
                        luckTrend = -0.9f;
                        luckTrendTimer = UnityEngine.Random.Range(5f,14f);
                        musicMan.luckAudio.PlayRandomSound(false);
                    } else if (itemLuck < -10f || info.value < 0.2f ) {
                        luckTrend = 0.2f;
                        luck -= UnityEngine.Random.Range(2f,19f);
                        if (itemLuck < -50f) {
                            musicMan.curseAudio.PlayRandomSound(false);
                        }
                        favorOfTheGoddesses *= 0.2f;
                    }
                    favorOfTheGoddesses *= 0.5f;
                } else {
                    // Without favor, any offering is cursed: it costs 10 to 40 luck and pushes
                    // luck downward for 15 to 84 s.
                    musicMan.curseAudio.PlayRandomSound(false);
                    luck -= UnityEngine.Random.Range(10f,40f);
                    luckTrend = 0.4f;
                    luckTrendTimer = UnityEngine.Random.Range(15f,84f);
                }
            }
        }
    }

    /// <summary>
    /// Reports whether any carried item, and unless invOnly is set any chest item, has the given
    /// sprite name. It scans the whole list each time.
    /// </summary>
    public bool CheckItem(string name, bool invOnly = false)
    {
        bool result = false;
        foreach(Transform item in invItems )
        {
            if (item.GetComponent<ItemInfo>().sp.name == name) result = true;
        }
        if (!invOnly) {
            foreach(Transform item in chestItems)
            {
                if (item.GetComponent<ItemInfo>().sp.name == name) result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Moves the inspected item into the inventory and parks it out of sight, then returns to
    /// walking.
    /// </summary>
    public void KeepItem()
    {
        // Allowed when there is room (under 9) or the item is already held, and the state is not
        // walking. In the mainMenu state it always proceeds.
        if (((invItems.Count < 9 || invItems.Contains(closestItem)) && curState != GameState.walking) || curState == GameState.mainMenu)
        {
            itemManager.PlayUISound(6);
            goog.LogEvent("interact","keep item",closestItem.name,0);
            itemText.text = string.Empty;
            itemName.text = string.Empty;
            // Luck is only gained when the item first enters the inventory. An item luck of 9 adds
            // 2.
            if (!invItems.Contains(closestItem))
            {
                if (closestItem.GetComponent<ItemInfo>().luck > 5f && musicMan != null)
                {
                    musicMan.luckAudio.PlayRandomSound(false);
                }
                luck += closestItem.GetComponent<ItemInfo>().luck / 4.5f;
                invItems.Add(closestItem);
            }
            // Parked 15 units under the player; HandleInteractions keeps it there each frame.
            closestItem.position = player.position - new Vector3(0f,15f,0f);
            closestItem.gameObject.layer = LayerMask.NameToLayer("Item");
            closestItem.GetComponent<ItemInfo>().held = true;

            if (closestItem.GetComponent<ItemInfo>().sp != null) {
                string str = closestItem.GetComponent<ItemInfo>().sp.name;
                // Keeping any of these five items unlocks the achievement once all five are held
                // between the inventory and the chest.
                if ( str == "itemSheet_268" ||
                    str == "itemSheet_269" ||
                    str == "itemSheet_270" ||
                    str == "itemSheet_385" ||
                    str == "itemSheet_386") {
                        if (CheckItem ( "itemSheet_268" ) && steamSc != null) {
                            if (CheckItem ( "itemSheet_269" ) && CheckItem ( "itemSheet_270" ) && CheckItem ( "itemSheet_385" ) && CheckItem ( "itemSheet_386" ) ) {
                                steamSc.UnlockAchievement( steamSc.achievements[ 9 ] );
                            }
                        }
                    }
            }

            closestItem = null;
            // In the mainMenu state the state is left unchanged.
            if (curState != GameState.mainMenu) curState = GameState.walking;
        }
    }

    /// <summary>
    /// After a random 3 to 12 s, it switches to first person and holds it for 200 to 500 s, ending
    /// early if first person is turned off or the player leaves levels 1 and 3.
    /// </summary>
    private IEnumerator SwitchToFP()
    {
        willSwitchToFP = true;
        yield return new WaitForSeconds(UnityEngine.Random.Range(3f,12f));
        firstPerson = true;
        float fpTime = UnityEngine.Random.Range(200f,500f);
        willSwitchToFP = false;
        // During the intro the timer is skipped, so first person simply stays on.
        if (!intro) {
            while (fpTime > 0f) {
                fpTime -= Time.deltaTime;
                if (firstPerson == false || (currentLevel != 1 && currentLevel != 3)) fpTime = 0f;
                yield return new WaitForEndOfFrame();
            }
            // Level 3 keeps first person after the timer ends.
            if (currentLevel != 3) firstPerson = false;
        }
    }

    /// <summary>
    /// After a 3 to 25 s delay it sets sick to sickLevel, then at random intervals plays a sound
    /// and drops vomit piles near the player. It stops when severity runs out or something else
    /// clears sick.
    /// </summary>
    public IEnumerator Vomit(float severity, int sickLevel)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(3f,25f));
        sick = sickLevel;
        float t = 0.2f;
        // Severity falls 0.025 per second, so a severity of 2 lasts 80 s.
        while (severity > 0f && sick != 0) {
            severity -= Time.deltaTime * 0.025f;
            t -= Time.deltaTime;
            if (t <= 0f) {
                t = UnityEngine.Random.Range(1.5f,12f);
                player.GetComponent<PlayAudioRandomly>().PlayRandomSound(false);
                // Range with int bounds excludes the maximum, so each bout drops 1 or 2 piles, and
                // each pile costs 10 genderDeath.
                int count = UnityEngine.Random.Range(1,3);
                while (count > 0) {
                    Vector2 dropPosition = UnityEngine.Random.insideUnitCircle.normalized * 0.7f;
                    dropPosition.x += player.position.x;
                    dropPosition.y += player.position.z;
                    itemManager.SpawnItem("itemSheet_279", GetGroundPosition(dropPosition) + new Vector3(0f,0.09f,0f), false, false, false, false);
                    genderDeath -= 10f;
                    count--;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        // Clears sick when the episode ends, even if it was already cleared.
        sick = 0;
    }

    /// <summary>
    /// Resets the genderDeath countdown to 827, cures sickness and picks a different genderNum from
    /// 0 to 20. That number selects the "gender" status text.
    /// </summary>
    private void GenderChange()
    {
        genderDeath = 827f;
        sick = 0;
        int newGender = UnityEngine.Random.Range(0,21);
        while (newGender == genderNum) newGender = UnityEngine.Random.Range(0,21);
        genderNum = newGender;
    }

    /// <summary>
    /// Consumes the inspected item: it checks for special items and achievements, applies the
    /// item's poison value as food, sickness, first person or cure, adds its food luck and destroys
    /// it. closestItem must be set.
    /// </summary>
    public void EatItem()
    {
        ItemInfo info = closestItem.GetComponent<ItemInfo>();
        if (info.edible && curState != GameState.walking)
        {
            if ( info.wild && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 20 ] );
            if (info.sp.name == "itemSheet_93" || 
                info.sp.name == "itemSheet_421" ||
                info.sp.name == "itemSheet_420" ||
                info.sp.name == "itemSheet_419") 
            { GenderChange(); }
            if (steamSc != null) {
                if ( info.sp.name == "itemSheet_353" || info.sp.name == "itemSheet_376" || info.sp.name == "itemSheet_377") {
                    steamSc.UnlockAchievement( steamSc.achievements[36] );
                }
            }
            if ( info.sp.name == "itemSheet_381" && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 38 ] );
            if ( info.sp.name == "itemSheet_382" && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 39 ] );
            if ( info.sp.name == "itemSheet_383" && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 40 ] );
            if ( info.sp.name == "itemSheet_384" && steamSc != null) {
                // Luck widens the roll. At luck 0 the chance is 70%, and at luck 200 the roll
                // spans 0 to 1.2, giving 75%.
                if (UnityEngine.Random.Range(0f,1f + ( luck * 0.001f)) > 0.3f) {
                    int achievementIndex = UnityEngine.Random.Range(0,steamSc.achievements.Length);
                    // If the picked achievement is already earned, nothing happens.
                    if ( steamSc != null && !steamSc.achievements[ achievementIndex ].m_bAchieved ) {
                        steamSc.UnlockAchievement( steamSc.achievements[ achievementIndex ] );
                        steamSc.UnlockAchievement( steamSc.achievements[ 41 ] );
                    }
                } else {
                    if ( steamSc != null ) {
                        steamSc.WipeAchievements();
                        steamSc.UnlockAchievement( steamSc.achievements[ 42 ] );
                    }
                }
            }
            itemManager.PlayUISound(4);
            if (invItems.Contains(closestItem)) invItems.Remove(closestItem);
            // The poison value picks the outcome; lastSickness is kept so ongoing sickness can be
            // restored afterwards.
            int lastSickness = sick;
            sick = info.poison;
            // Eating while already sick brings a heavy bout, unless the item's poison value is -2.
            if ( (lastSickness > 0) && sick != -2) {
                StartCoroutine(Vomit(UnityEngine.Random.Range(0.4f,4.5f), 2));
                sick = lastSickness;
            } else if (sick == 0) {
                // Poor players get a flat 5; otherwise food is the item value rounded up, so 1.2
                // counts as 2.
                if (municipalCredits < 20f) {
                    hasEatenToday += 5;
                } else {
                    hasEatenToday += Mathf.CeilToInt(info.value);
                }
            } else if (sick == -1 && !firstPerson) {
                StartCoroutine(SwitchToFP());
            } else if (sick == 1) {
                // About two times in three this brings a mild bout; otherwise the item feeds 2.
                if (UnityEngine.Random.Range(0f,3f) > 1f) {
                    StartCoroutine(Vomit(UnityEngine.Random.Range(0f,0.4f),1));
                } else {
                    hasEatenToday += 2;
                    sick = 0;
                }
                // Sick goes back to its pre-meal value; any bout just started sets sickness itself
                // when it begins.
                sick = lastSickness;
            } else if (sick == -2) {
                sick = 0;
            } else if (sick != -3 && municipalCredits > 10f) {
                StartCoroutine(Vomit(UnityEngine.Random.Range(0.4f,2f),2));
                sick = lastSickness;
            }
            luck += info.foodLuck;
            if (musicMan == null) musicMan = r.musicMan;
            if ( info.foodLuck > 5f) {
                musicMan.luckAudio.PlayRandomSound(false);
            } else if ( info.foodLuck < -0.5f ) {
                musicMan.curseAudio.PlayRandomSound(false);
            }
            if (info.sp.name == "itemSheet_68" && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 33 ] );
            Destroy(closestItem.gameObject);
            // The trash count falls for every eaten item, wild or not.
            TrashManager.Instance.trashCount--;
            curState = GameState.walking;
        }
    }

    /// <summary>
    /// Removes and destroys at most one matching item from the inventory and at most one from the
    /// chest.
    /// </summary>
    public void RemoveFromInvChest(string filename) {
        int i = 0;
        foreach(Transform item in invItems) {
            if ( item.GetComponent<ItemInfo>().sp.name == filename) {
                // The loop breaks right after RemoveAt, so the foreach never continues over the
                // changed list.
                invItems.RemoveAt(i);
                Destroy(item.gameObject);
                break;
            }
            i++;
        }
        i = 0;
        foreach(Transform item in chestItems) {
            if ( item.GetComponent<ItemInfo>().sp.name == filename) {
                chestItems.RemoveAt(i);
                Destroy(item.gameObject);
                break;
            }
            i++;
        }
    }

    /// <summary>
    /// num must be a valid inventory index.
    /// </summary>
    public void DestroyInvItem(int num) {
        Transform item = invItems[num];
        invItems.RemoveAt(num);
        Destroy(item.gameObject);
    }

    /// <summary>
    /// Destroys the inspected item for one battery charge and updates burn statistics. Quest items
    /// are refused, and so is any burn with an empty battery or while walking.
    /// </summary>
    public void BurnItem()
    {
        if (incineratorCharges > 0 && !closestItem.GetComponent<ItemInfo>().quest && curState != GameState.walking) {
            ItemInfo info = closestItem.GetComponent<ItemInfo>();
            // This is the item Vomit drops; burning it counts toward the 50-burn achievement.
            if ( info.sp.name == "itemSheet_279") {
                sickBurned++;
            }
            // Each of the four currency items is recorded once, and the achievement fires when the
            // fourth distinct one is burned.
            if (info.sp.name == "itemSheet_70" ||
                info.sp.name == "itemSheet_74" ||
                info.sp.name == "itemSheet_75" ||
                info.sp.name == "itemSheet_76" ) { if (!currencyBurned.Contains(info.sp.name)) {
                    currencyBurned.Add(info.sp.name);
                    if (currencyBurned.Count == 4 && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[34] );
                } }
            if (sickBurned >= 50 && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[18] );
            if (info.wild) {
                trashBurnedTotal++;
                if (trashBurnedTotal > 100 && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[10] );
                trashBurnedNum++;
                // Cheaper trash adds more: value 0 or below adds 0.3 + 1/0.3 ≈ 3.63, and value 0.7
                // or above adds 1.3.
                trashBurnedToday += 0.3f + (1f / Mathf.Clamp(info.value + 0.3f,0.3f,1f));
                TrashManager.Instance.trashCount--;
            }
            if (invItems.Contains(closestItem)) invItems.Remove(closestItem);
            itemManager.PlayUISound(3);
            Destroy(closestItem.gameObject);
            incineratorCharges--;
            curState = GameState.walking;
        }
    }

    /// <summary>
    /// Plays the skull pickup, waits 0.48 s, drops luck to between -99 and -91, removes one quest
    /// item and loads world02.
    /// </summary>
    private IEnumerator Bwah()
    {
        itemManager.skullPlinth.SkullGet();
        yield return new WaitForSeconds(0.48f);
        luck = UnityEngine.Random.Range(-99f,-91f);
        whereToSpawn = 1;
        foreach(Transform t in invItems) {
            if (t.GetComponent<ItemInfo>().quest) {
                // The loop breaks right after Remove, so the foreach never continues over the
                // changed list.
                invItems.Remove(t);
                Destroy(t.gameObject);
                break;
            }
        }
        Application.LoadLevel("world02");
    }

    /// <summary>
    /// Loads scene index 4, which OnLevelWasLoaded treats as level 2, and aims the camera at the
    /// window view.
    /// </summary>
    public void EndGame()
    {
        if (steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 8 ] );
        whereToSpawn = 1;
        closestItem = null;
        firstPerson = false;
        fpNum = 0f;
        Application.LoadLevel(4);
        cMan.pauseCam = 1;
        cMan.cameras[0].position = r.windowCameraTarget.position;
        if (greetingCanvas != null) greetingCanvas.enabled = true;
    }

    /// <summary>
    /// Begins an interaction with closestItem depending on its tag: item inspection, skull plinth,
    /// skull door, or by default NPC dialogue. It also advances the intro's pickup countdown.
    /// </summary>
    public void PickUpItem()
    {
        // Battery bar fill; for example 34 of 69 charges shows about 0.49.
        batteryIndicator.value = (float) incineratorCharges / (float) maxIncineratorCharges;
        if (closestItem.tag == "item") { //if item is denoted by "item" tag
            if (closestItem.GetComponent<ItemInfo>().sp.name == "itemSheet_222" && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 5 ] );
            if (closestItem.GetComponent<ItemInfo>().sp.name == "itemSheet_224" && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 6 ] );
            // Trace from stage 0 with a countdown of 4: the first pickup sets stage 1, the third
            // moves to stage 2 at a countdown of 2, and the fifth finds it at 0 and spawns the
            // note instead of opening the item.
            if (introStage == 0 && intro) introStage = 1;
            if (introStage == 1 && !openedInventory && intro && noteItemCountdown <= 2) introStage = 2;
            if (intro && noteItemCountdown == 0) {
                noteItemCountdown = -1;
                itemManager.SpawnItem( "item_treasureNote", player.position, true);
                introStage = 3;
            } else {
                if (intro && (introStage == 1 || introStage == 2)) noteItemCountdown--;
                curState = GameState.interacting;
                itemManager.PlayUISound(5);
                itemPreview.sprite = closestItem.GetComponent<SpriteRenderer>().sprite;
                itemText.text = closestItem.GetComponent<ItemInfo>().flavorText;
                itemName.text = closestItem.name;
                EventSystem.current.SetSelectedGameObject(dropButton.gameObject);
                goog.LogEvent("interact","item",closestItem.name,0);
            }
        } else if (closestItem.tag == "skullPlinth") { //if skull plinth is pressed
            // Layer 0 takes the object out of the Item layer, so it cannot be targeted twice.
            closestItem.gameObject.layer = 0;
            StartCoroutine("Bwah");
            cMan.pauseCam = 1;
            playerScript.sprite.GetComponent<SpriteRenderer>().enabled = false;
        } else if (closestItem.tag == "skullDoor") {
            closestItem.gameObject.layer = 0;
            StartCoroutine(OpenSkullDoor( closestItem ));
        } else { //else if is NPC
            if (introStage == 0 && intro) introStage = 1;
            curState = GameState.interacting;
            NPCdialogue npcd = closestItem.GetComponent<NPCdialogue>();
            if (npcd != null)
            {
                npcd.UpdateText();
                // Listeners are cleared before adding, so each button calls only the current NPC.
                dialButton1.onClick.RemoveAllListeners();
				dialButton1.onClick.AddListener(() => {
					npcd.Talk(0);
				});
				dialButton2.onClick.RemoveAllListeners();
				dialButton2.onClick.AddListener(() => {
					npcd.Talk(1);
				});
				dialButton3.onClick.RemoveAllListeners();
				dialButton3.onClick.AddListener(() => {
					npcd.Talk(2);
				});
                dialName.text = closestItem.name;
                dialPortrait.sprite = npcd.portrait;
                if (dialPortrait.sprite == null) {
                    dialPortrait.enabled = false;
                } else {
                    dialPortrait.enabled = true;
                }
                goog.LogEvent("interact","dialogue",closestItem.name,0);
                EventSystem.current.SetSelectedGameObject(dialButton1.gameObject);
            }
        }
    }

    /// <summary>
    /// Lowers the door 0.16 units per second for 34 s, 5.44 units in all, with its sound playing.
    /// Its child's collider shrinks during the move and is zeroed afterwards.
    /// </summary>
    private IEnumerator OpenSkullDoor( Transform skullDoor )
    {
        float timer = 34f;
        itemManager.skullPlinth.deepStage = 2;
        skullDoor.GetComponent<AudioSource>().Play();
        skullDoor.GetChild(0).GetComponent<SphereCollider>().radius = 0.3f;
        while(timer > 0f) {
            skullDoor.Translate(new Vector3(0f, Time.deltaTime * -0.16f, 0f), Space.World);
            yield return new WaitForEndOfFrame();
            timer -= Time.deltaTime;
        }
        skullDoor.GetComponent<AudioSource>().Stop();
        skullDoor.GetChild(0).GetComponent<SphereCollider>().radius = 0f;
        Debug.Log("open");
    }

    /// <summary>
    /// Ends the day from the diary: it updates day statistics and achievements, sleeps, then saves.
    /// </summary>
    public void CloseDiary()
    {
        if (steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 2 ] );
        daysCompleted++;
        if (daysCompleted > 8 && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 3 ] );
        if (startCredits < 200f && municipalCredits < 30f && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 17 ] );
        if (!hasLeftHomeToday && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[ 31 ] );
        editDiary = false;
        Sleep();
        // Sleep may have just moved questProgress from 2 to 3, so no save is made on the night the
        // ending begins.
        if (questProgress != 3) SaveGame();
        curState = GameState.walking;
    }

    private void MoveMenuSmoothly(Transform t, Vector3 pos) {
        t.position = pos;
    }

    /// <summary>
    /// Selects the current ware's purchase button when using a gamepad, or when the mouse-driven
    /// camera axes are still, so mouse hovering is not overridden while it moves.
    /// </summary>
    public void SelectBuyButton()
    {
        GameObject buyButton = wareScreens[buyItemUI.currentItem].Find("purchase").gameObject;
        if ( usingGamepad || ( (Mathf.Abs(ia.CamVertical.Value) < 0.1f) && (Mathf.Abs(ia.CamHorizontal.Value) < 0.1f) ) ) {
            EventSystem.current.SetSelectedGameObject( buyButton );
        }
    }

    /// <summary>
    /// Per-frame UI state machine. It reads the current heights of the preview, inventory and chest
    /// panels, eases them toward the targets for curState, and writes them back once at the end. It
    /// also handles pausing, luck drift, shop navigation and background blur.
    /// </summary>
    private void HandleInteractions()
    {
        float targetAmbientIntensity = 0.97f;
        float previewY = 0f;
        float inventoryPanelY = 0f;
        float chestBlurY = -1500f;
        bool blurredBG = false;
        // Intro cards and heavy sickness blur the background in every state.
        if (cMan.introCard || sick > 1) blurredBG = true;
        editDiary = false;

        // Heights are read first, so the branches below only change local targets and the writes
        // at the end apply them.
        previewY = itemPreview.rectTransform.localPosition.y;
        inventoryPanelY = inventoryHandheld.transform.parent.GetComponent<Image>().rectTransform.localPosition.y;
        if (chestBackground != null ) chestBlurY = chestBackground.rectTransform.localPosition.y;
        bool pressed = false;
        // Pausing drops any inspected item on its first frame and forces the interacting state
        // with no target, so the null-target branch hides the panels.
        if (paused) {
            if (!wasPaused) {
                pressed = true;
                wasPaused = true;
                if (closestItem != null && closestItem.tag == "item") DropItem();
            }
            SetCursorLocked(false);
            closestItem = null; 
            curState = GameState.interacting;
            blurredBG=true;
        } else {
            wasPaused = false;
        }

        switch(curState)
        {
            case GameState.walking:

                windowShopThreshold = 0f;
                // Every 2 to 13 s a new trend is drawn from -0.265 to 0.33. Strong positive trends
                // have a one-in-five chance to last twice as long and grow 1.1 to 3.1 times.
                luckTrendTimer -= Time.deltaTime;
                if (luckTrendTimer < 0f) {
                    luckTrendTimer += UnityEngine.Random.Range(2f,13f);
                    luckTrend = UnityEngine.Random.Range(-0.265f,0.33f);
                    if (luckTrend > 0.27f && UnityEngine.Random.Range(0f,1f) > 0.8f) {
                        luckTrendTimer *= 2f;
                        luckTrend *= UnityEngine.Random.Range(1.1f,3.1f);
                    }
                }
                // Luck falls by the trend, so a negative trend raises it at any hour. A positive
                // trend lowers it only before 0.4 or after 0.9; for example 0.3 at timeNum 0.95
                // costs 0.3 luck per second.
                if (timeNum < 0.4f || timeNum > 0.9f || luckTrend < 0f) luck -= luckTrend * Time.deltaTime;
                // Favor grows one point per second while the trend is positive.
                if (luckTrend > 0f) favorOfTheGoddesses += Time.deltaTime;
                if (timeNum > 0.5f) {
                    mugRisk += Time.deltaTime * 0.02f;
                }
                hideSalePrice = false;
                
                buyItemUI.sellCursor.position = new Vector3(-100f, -100f, -100f);
                // Once the timer runs out, each frame has a 0.00002 chance of sickness. At 60 fps
                // that averages one bout every 14 minutes or so.
                if (municipalCredits > 20f && introStage == -10) randomSickTimer -= Time.deltaTime;
                if (municipalCredits > 50f && UnityEngine.Random.Range(0f,1f) > 0.99998f && sick == 0 && randomSickTimer <= 0f && questProgress < 2) {
                    StartCoroutine(Vomit(UnityEngine.Random.Range( 0.4f,0.7f ),2));
                }
                // Runs once on entering walking, restoring the locked cursor and clearing the
                // gamepad selection.
                if (prevState != GameState.walking) {
                    if ( usingGamepad ) EventSystem.current.SetSelectedGameObject(null);
                    SetCursorLocked( true );
                    prevState = GameState.walking;
                }
                sellUI.localPosition = Vector3.Lerp(sellUI.localPosition, new Vector3(sellUI.localPosition.x, 999f, sellUI.localPosition.z), Time.deltaTime * 9.8f);
                shopUI.localPosition = Vector3.Lerp(shopUI.localPosition, new Vector3(shopUI.localPosition.x, 999f, shopUI.localPosition.z), Time.deltaTime * 9.8f);
                dialogueUI.localPosition = Vector3.Lerp(dialogueUI.localPosition, new Vector3(dialogueUI.localPosition.x, -999f, dialogueUI.localPosition.z), Time.deltaTime * 9.8f);
                previewY = Mathf.Lerp(previewY, -1500f, Time.deltaTime * 5.00f);
                inventoryPanelY = Mathf.Lerp(inventoryPanelY, 980f, Time.deltaTime * 5.00f);
                chestBlurY = Mathf.Lerp(chestBlurY, -1500f, Time.deltaTime * 5.00f);
                // Pressing interact with nothing in reach makes a nearby NPC (within 0.8) play a
                // sound; the last NPC found is used.
                if (ia.Interact.WasPressed && distToClosestItem > interactDistance) {
                    Collider[] nearbyColliders = Physics.OverlapSphere(player.position,0.8f,1 << LayerMask.NameToLayer("NPC"));
                    PlayAudioRandomly npcAudio = null;
                    foreach(Collider npcC in nearbyColliders) {
                        if (npcC.CompareTag("NPC")) {
                            npcAudio = npcC.GetComponent<PlayAudioRandomly>();
                        }
                    }
                    if (npcAudio != null) npcAudio.PlayRandomSound(true);
                }
                //interact with closest item
                if (ia.Interact.WasPressed && distToClosestItem < interactDistance && !editDiary && !cinematic && !cMan.introCard) {
                    PickUpItem();
                } else if (ia.Inventory.WasPressed && currentLevel != 3 && currentLevel != 5 && currentLevel != 6 && !cinematic && !cMan.introCard) {
                    // Opening the inventory completes tutorial stage 2. openedInventory stops
                    // PickUpItem from asking again.
                    if (introStage == 2){
                        introStage = 1;
                        openedInventory = true;
                    }
                    closestItem = null;
                    curState = GameState.inventoryScreen;
                }
                wasInv = false;
                break;

            case GameState.interacting:
                if (closestItem != null)
                {
                    // Chest view: it raises the inventory and chest panels and fills their slots
                    // with item sprites.
                    if(closestItem.tag == "chest") {
                        if (prevState != GameState.interacting) {
                            SetCursorLocked(false);
                            EventSystem.current.SetSelectedGameObject(inventoryHandheld.transform.Find("invItem01").gameObject );
                            prevState = GameState.interacting;
                        }
                        sellUI.localPosition = Vector3.Lerp(sellUI.localPosition, new Vector3(sellUI.localPosition.x, 999f, sellUI.localPosition.z), Time.deltaTime * 9.8f);
                        shopUI.localPosition = Vector3.Lerp(shopUI.localPosition, new Vector3(shopUI.localPosition.x, 999f, shopUI.localPosition.z), Time.deltaTime * 9.8f);
                        dialogueUI.localPosition = Vector3.Lerp(dialogueUI.localPosition, new Vector3(dialogueUI.localPosition.x, -999f, dialogueUI.localPosition.z), Time.deltaTime * 9.8f);
                        inventoryPanelY = Mathf.Lerp(inventoryPanelY, -242f, Time.deltaTime * 10.00f);
                        chestBlurY = Mathf.Lerp(chestBlurY, 171f, Time.deltaTime * 5.00f);

                        if (usingGamepad) {
                            inventoryCursor.position = Vector3.Lerp(inventoryCursor.transform.position, EventSystem.current.currentSelectedGameObject.transform.position, Time.deltaTime * 6.5f);
                        }

                        // Slots beyond the item count show the panel's own background sprite,
                        // which makes them look empty.
                        int i = 0;
                        foreach(Transform child in inventoryHandheld.transform) {
                            if (invItems.Count > i) {
                                if (invItems[i] != null) child.GetComponent<Image>().sprite = invItems[i].GetComponent<SpriteRenderer>().sprite;
                            } else {
                                child.GetComponent<Image>().sprite = child.parent.parent.GetComponent<Image>().sprite;
                            }
                            i++;
                        }

                        i = 0;
                        foreach(Transform child in chestBackground.transform.GetChild(0).transform.GetChild(1).transform) {
                            if (chestItems.Count > i) {
                                if (chestItems[i] != null) child.GetComponent<Image>().sprite = chestItems[i].GetComponent<SpriteRenderer>().sprite;
                            } else {
                                child.GetComponent<Image>().sprite = chestBackground.GetComponent<Image>().sprite;
                            }
                            i++;
                        }
                        // With a mouse, interact also closes the chest; on a gamepad that button
                        // activates the selected slot.
                        if (ia.Inventory.WasPressed || ia.Special.WasPressed || (ia.Interact.WasPressed && !usingGamepad) ) curState = GameState.walking;
                    } else if (closestItem.tag == "bed") {
                        // The diary opens only before quest stage 3, after timeNum 0.55 and once
                        // the player has eaten enough.
                        if ( questProgress < 3 && timeNum > 0.55f && hasEatenToday >= minDailyFood) {
                            EventSystem.current.SetSelectedGameObject(GameObject.Find("SubmitDiaryEntry"));
                            editDiary = true;
                            if (prevState != GameState.interacting) {
                                SetCursorLocked(false);
                                prevState = GameState.interacting;
                            }
                        } else if (questProgress == 3) {
                            cMan.pauseCam = 1;
                            cMan.cameras[0].position = r.windowCameraTarget.position;
                            questProgress = 4;
                        }
                    } else {
                        inventoryPanelY = Mathf.Lerp(inventoryPanelY, 980f, Time.deltaTime * 5.00f);
                    }
                    if (closestItem.tag == "item") {
                        blurredBG = true;
                        if (prevState != GameState.interacting) {
                            EventSystem.current.SetSelectedGameObject(dropButton.gameObject);
                            SetCursorLocked(false);
                            prevState = GameState.interacting;
                        }
                        // Stick directions jump to the four action buttons: down burns, up drops,
                        // left keeps, right eats.
                        if (ia.MoveVertical < -0.5f) {
                            EventSystem.current.SetSelectedGameObject(burnButton.gameObject);
                        } else if (ia.MoveVertical > 0.5f) {
                            EventSystem.current.SetSelectedGameObject(dropButton.gameObject);
                        } else if (ia.MoveHorizontal < -0.5f) {
                            EventSystem.current.SetSelectedGameObject(keepButton.gameObject);
                        } else if (ia.MoveHorizontal > 0.5f) {
                            EventSystem.current.SetSelectedGameObject(eatButton.gameObject);
                        }
                        sellUI.localPosition = Vector3.Lerp(sellUI.localPosition, new Vector3(sellUI.localPosition.x, 999f, sellUI.localPosition.z), Time.deltaTime * 9.8f);
                        shopUI.localPosition = Vector3.Lerp(shopUI.localPosition, new Vector3(shopUI.localPosition.x, 999f, shopUI.localPosition.z), Time.deltaTime * 9.8f);
                        dialogueUI.localPosition = Vector3.Lerp(dialogueUI.localPosition, new Vector3(dialogueUI.localPosition.x, -999f, dialogueUI.localPosition.z), Time.deltaTime * 9.8f);
                        if (currentLevel == 1) {
                            targetAmbientIntensity = 0.6f;
                        } else if (currentLevel == 5) {
                            targetAmbientIntensity = 0.3f;
                        }
                        // The item floats to the player's wallCheck point and renders on the
                        // HighRes layer; keeping or dropping puts it back on Item.
                        closestItem.position = Vector3.Lerp(closestItem.position, playerScript.wallCheck.position, Time.deltaTime * 13f);
                        closestItem.gameObject.layer = LayerMask.NameToLayer("HighRes");
                        previewY = Mathf.Lerp(previewY, 27f, Time.deltaTime * 5.00f);

                        // Pressing inventory while inspecting keeps the item when there is room,
                        // drops it otherwise, then opens the inventory. Level 3 ignores this.
                        if (ia.Inventory.WasPressed && currentLevel != 3) {
                            if (invItems.Contains(closestItem) || invItems.Count < 9) {
                                KeepItem();
                            } else {
                                DropItem();
                            }
                            closestItem = null;
                            curState = GameState.inventoryScreen;
                        }
                        if (ia.Special.WasPressed || (ia.Interact.WasPressed && !usingGamepad)) {
                            if ( currentLevel != 3) {
                                DropItem();
                                closestItem = null;
                                curState = GameState.walking;
                            }
                        }
                    }
                    else if (closestItem.tag == "dialogue" || closestItem.tag == "homeZone") {
                        if (prevState != GameState.interacting) {
                            EventSystem.current.SetSelectedGameObject(dialButton1.gameObject);
                            prevState = GameState.interacting;
                            SetCursorLocked(false);
                            if (r.dialLeaveText != null) {
                                if (usingGamepad) {
                                    r.dialLeaveText.text = "B";
                                } else {
                                    r.dialLeaveText.text = "E";
                                }
                            }
                        }
                        dialogueUI.localPosition = Vector3.Lerp(dialogueUI.localPosition, new Vector3(dialogueUI.localPosition.x, 0f, dialogueUI.localPosition.z), Time.deltaTime * 9.8f);
                        // When the dialogue shows wares, non-trader NPCs open the buy panel and
                        // traders open the sell panel.
                        if ( closestItem.GetComponent<NPCdialogue>().dialoguer.wareDisplay ) {
                            blurredBG = true;
                            if (!buyItemUI.curDS.trader) {
                                // Horizontal steps through the wares are spaced at least 0.21 s
                                // apart and only apply when no dialogue button is selected.
                                arrowButtonInputDelay += Time.deltaTime;
                                if (ia.MoveVertical.Value > 0.2f) {
                                    SelectBuyButton();
                                } else if (arrowButtonInputDelay > 0.21f && EventSystem.current.currentSelectedGameObject != dialButton1.gameObject && EventSystem.current.currentSelectedGameObject != dialButton2.gameObject && EventSystem.current.currentSelectedGameObject != dialButton3.gameObject) {
                                    if (ia.MoveHorizontal.Value > 0.2f) {
                                        arrowButtonInputDelay = 0f;
                                        buyItemUI.Arrow(false);
                                        SelectBuyButton();
                                    } else if (ia.MoveHorizontal.Value < -0.2f) {
                                        arrowButtonInputDelay = 0f;
                                        buyItemUI.Arrow(true);
                                        SelectBuyButton();
                                    }
                                }
                                shopUI.localPosition = Vector3.Lerp(shopUI.localPosition, new Vector3(shopUI.localPosition.x, 0f, shopUI.localPosition.z), Time.deltaTime * 9.8f);
                            } else {
                                if ( EventSystem.current.currentSelectedGameObject != null) {
                                    if ( !( EventSystem.current.currentSelectedGameObject.Equals( dialButton1.gameObject) || EventSystem.current.currentSelectedGameObject.Equals( dialButton2.gameObject) || EventSystem.current.currentSelectedGameObject.Equals( dialButton3.gameObject) )) {
                                        buyItemUI.sellCursor.position = Vector3.Lerp(buyItemUI.sellCursor.transform.position, EventSystem.current.currentSelectedGameObject.transform.position, Time.deltaTime * 19.5f);
                                    }
                                    if (ia.MoveVertical.Value > 0.2f) {
                                        if (EventSystem.current.currentSelectedGameObject == dialButton1.gameObject || EventSystem.current.currentSelectedGameObject == dialButton2.gameObject || EventSystem.current.currentSelectedGameObject == dialButton3.gameObject) {
                                            EventSystem.current.SetSelectedGameObject( buyItemUI.sellInvItems[0].gameObject );
                                        }
                                    }
                                }
                                sellUI.localPosition = Vector3.Lerp(sellUI.localPosition, new Vector3(sellUI.localPosition.x, 0f, sellUI.localPosition.z), Time.deltaTime * 9.8f);
                            }
                            // A view counts as window shopping once an unaffordable ware has been
                            // on screen for 0.9 s, and the time then adds to windowShopTime.
                            if (buyItemUI.curDS.curCosts[buyItemUI.currentItem] > municipalCredits) {
                                windowShopThreshold += Time.deltaTime;
                                if (windowShopThreshold > 0.9f) {
                                    windowShopTime += Time.deltaTime;
                                    if (windowShopTime > 440f && steamSc != null) steamSc.UnlockAchievement( steamSc.achievements[29] );
                                }
                            } else {
                                windowShopThreshold = 0f;
                            }
                        } else {
                            sellUI.localPosition = Vector3.Lerp(sellUI.localPosition, new Vector3(sellUI.localPosition.x, 999f, sellUI.localPosition.z), Time.deltaTime * 9.8f);
                            shopUI.localPosition = Vector3.Lerp(shopUI.localPosition, new Vector3(shopUI.localPosition.x, 999f, shopUI.localPosition.z), Time.deltaTime * 9.8f);
                        }
                    }
                }
                else {
                    // With no target, interacting ends unless paused; while paused all panels
                    // slide out of view.
                    if (!paused) {
                        inventoryPanelY = Mathf.Lerp(inventoryPanelY, 980f, Time.deltaTime * 5.00f);
                        curState = GameState.walking;
                    } else {
                        inventoryPanelY = Mathf.Lerp(inventoryPanelY, 980f, Time.deltaTime * 5.00f);

                        sellUI.localPosition = Vector3.Lerp(sellUI.localPosition, new Vector3(sellUI.localPosition.x, 999f, sellUI.localPosition.z), Time.deltaTime * 9.8f);
                        shopUI.localPosition = Vector3.Lerp(shopUI.localPosition, new Vector3(shopUI.localPosition.x, 999f, shopUI.localPosition.z), Time.deltaTime * 9.8f);
                        dialogueUI.localPosition = Vector3.Lerp(dialogueUI.localPosition, new Vector3(dialogueUI.localPosition.x, -999f, dialogueUI.localPosition.z), Time.deltaTime * 9.8f);
                        previewY = Mathf.Lerp(previewY, -1500f, Time.deltaTime * 5.00f);
                        inventoryPanelY = Mathf.Lerp(inventoryPanelY, 980f, Time.deltaTime * 5.00f);
                        chestBlurY = Mathf.Lerp(chestBlurY, -1500f, Time.deltaTime * 5.00f);
                    }
                }
                wasInv = false;
                break;

            // Inventory view: the panel rises to -380 and the cursor follows the selected slot.
            case GameState.inventoryScreen:
                sellUI.localPosition = Vector3.Lerp(sellUI.localPosition, new Vector3(sellUI.localPosition.x, 999f, sellUI.localPosition.z), Time.deltaTime * 9.8f);
                shopUI.localPosition = Vector3.Lerp(shopUI.localPosition, new Vector3(shopUI.localPosition.x, 999f, shopUI.localPosition.z), Time.deltaTime * 9.8f);
                dialogueUI.localPosition = Vector3.Lerp(dialogueUI.localPosition, new Vector3(dialogueUI.localPosition.x, -999f, dialogueUI.localPosition.z), Time.deltaTime * 9.8f);
                inventoryPanelY = Mathf.Lerp(inventoryPanelY, -380f, Time.deltaTime * 10.00f);
                previewY = Mathf.Lerp(previewY, -1500f, Time.deltaTime * 5.00f);

                if (EventSystem.current.currentSelectedGameObject != null) inventoryCursor.position = Vector3.Lerp(inventoryCursor.transform.position, EventSystem.current.currentSelectedGameObject.transform.position, Time.deltaTime * 6.5f);
                if (prevState != GameState.inventoryScreen) {
                    EventSystem.current.SetSelectedGameObject(inventoryHandheld.transform.Find("invItem01").gameObject );
                    prevState = GameState.inventoryScreen;
                    SetCursorLocked(false);
                }
                int j = 0;
                foreach(Transform child in inventoryHandheld.transform) {
                    if (invItems.Count > j) {
                        if (invItems[j] != null) child.GetComponent<Image>().sprite = invItems[j].GetComponent<SpriteRenderer>().sprite;
                    } else {
                        child.GetComponent<Image>().sprite = child.parent.parent.GetComponent<Image>().sprite;
                    }
                    j++;
                }
                // Closing is checked only from the second frame, after wasInv has been set.
                if (wasInv) {
                    if (ia.Special.WasPressed || ia.Inventory.WasPressed || ia.Interact.WasPressed && !usingGamepad) if (invItems.Count >= 0) curState = GameState.walking;
                }
                wasInv = true;
                break;
            // indoors lasts one frame, used after ApartmentMorning.
            case GameState.indoors:
                curState = GameState.walking;
                wasInv = false;
                break;
        }
        // On the first paused frame, the resume button is selected after the state branch has run.
        if (pressed) EventSystem.current.SetSelectedGameObject(GameObject.Find("resumeButton"));
        // Ambient light eases toward 0.97, or toward the dimmed value while an item is inspected
        // on levels 1 and 5. Level 5 is left alone.
        if (currentLevel != 5) RenderSettings.ambientIntensity = Mathf.Lerp(RenderSettings.ambientIntensity, targetAmbientIntensity, Time.deltaTime * 6.4f);

        // Keeps carried items out of sight under the player, except the one being inspected.
        foreach(Transform invItem in invItems) {
            if (invItem != closestItem && invItem != null) {
                invItem.position = player.position - new Vector3(0f,15f,0f);
            }
        }
        itemPreview.rectTransform.localPosition = new Vector3(itemPreview.rectTransform.localPosition.x,previewY,0f);
        // The handheld image slides horizontally as the mirror of the preview's height. At
        // previewY 27 it sits at 300, and at −1500 it sits at 1827.
        itemHandHeld.rectTransform.localPosition = new Vector3(327f - previewY,itemHandHeld.rectTransform.localPosition.y,0f);
        inventoryHandheld.transform.parent.GetComponent<Image>().rectTransform.localPosition = new Vector3(inventoryHandheld.transform.parent.GetComponent<Image>().rectTransform.localPosition.x,inventoryPanelY,0f);
        if (chestBackground != null) chestBackground.rectTransform.localPosition = new Vector3(chestBackground.rectTransform.localPosition.x,chestBlurY,0f);

        // Blur turns on while any blurring condition holds. Heavy sickness makes it surge at
        // random, and otherwise iterations ease down until the blur is switched off.
        if (blurredBG && cameraBlur != null) {
            cameraBlur.enabled = true;
            if (sick > 1) {
                if (UnityEngine.Random.Range(0f,1f) > 0.95f) {
                    cameraBlur.iterations = Mathf.FloorToInt(Mathf.Lerp(cameraBlur.iterations,10,Time.deltaTime * 7f));
                } else {
                    cameraBlur.iterations = Mathf.FloorToInt(Mathf.Lerp(cameraBlur.iterations,0,Time.deltaTime * 0.1f));
                }
            } else {
                cameraBlur.iterations = Mathf.FloorToInt(Mathf.Lerp(cameraBlur.iterations,4,Time.deltaTime * 7f));
            }
        } else if (cameraBlur != null) {
            if (cameraBlur.iterations > 0) {
                cameraBlur.iterations = Mathf.FloorToInt(Mathf.Lerp(cameraBlur.iterations,0,Time.deltaTime * 4f));
            } else {
                cameraBlur.enabled = false;
            }
        }
    }

    /// <summary>
    /// While walking, it finds the nearest Item-layer collider within cursorDistance, sets
    /// closestItem and distToClosestItem, and tints the cursor: red when out of reach, green for
    /// dialogue in reach, yellow for items in reach. The cursor then eases toward the chosen point.
    /// </summary>
    private void ItemCursor()
    {
        // Default target is 10 units below the player, so the cursor sinks away when nothing is
        // found or the state is not walking.
        Vector3 itemCursorPos = new Vector3(player.position.x,-10f,player.position.z);
        distToClosestItem = 1000f;
        switch(curState) {
            case GameState.walking:
                // When several colliders are in range, the nearest by straight-line distance wins.
                Collider[] colliders = Physics.OverlapSphere(player.position, cursorDistance, 1 << LayerMask.NameToLayer("Item"));
                if (colliders.Length > 0) {
                    float closestDistance = 1000f;
                    foreach(Collider collider in colliders) {
                        float tempDistance = Vector3.Distance(collider.transform.position,player.position);
                        if (tempDistance < closestDistance) {
                            closestDistance = tempDistance;
                            closestItem = collider.transform;
                        }
                    }
                    distToClosestItem = closestDistance;
                    itemCursorPos = closestItem.position;
                    // Out of reach, the cursor sits 0.3 below the item.
                    if (closestDistance > interactDistance) {
                        if (itemManager.itemArrow != null && closestItem.tag != "dialogue") itemManager.itemArrow.enabled = true;
                        itemCursorPos.y -= 0.3f;
                        itemManager.keyPrompt.enabled = false;
                        itemCursor.GetComponent<Renderer> ().material.SetColor("_Color", Color.Lerp(itemCursor.GetComponent<Renderer>().material.color, itemManager.cursorColorRed, Time.deltaTime * 4f));
                    } else if (closestItem.tag == "dialogue") {
                        if (itemManager.itemArrow != null) itemManager.itemArrow.enabled = false;
                        itemManager.keyPrompt.enabled = true;
                        itemCursor.GetComponent<Renderer> ().material.SetColor("_Color", Color.Lerp(itemCursor.GetComponent<Renderer>().material.color, itemManager.cursorColorGreen, Time.deltaTime * 4f));
                    } else {
                        if (itemManager.itemArrow != null) itemManager.itemArrow.enabled = true;
                        itemManager.keyPrompt.enabled = false;
                        itemCursor.GetComponent<Renderer> ().material.SetColor("_Color", Color.Lerp(itemCursor.GetComponent<Renderer>().material.color, itemManager.cursorColorYellow, Time.deltaTime * 4f));
                    }
                } else {
                    closestItem = null;
                }
                break;
        }
        if (itemCursor != null) itemCursor.position = Vector3.Lerp(itemCursor.position, itemCursorPos, Time.deltaTime * 17f);
    }

    /// <summary>
    /// Pays for the day's burns unless today's pay was already taken. It must run before Paycheck2,
    /// which zeroes the burn score and marks the day paid.
    /// </summary>
    public string Paycheck()
    {
        if (!hasBeenPaidToday) {
            // Example: with trashBurnedToday 10 and a rolled pay of 7, luck changes by (7 - 10) /
            // 5.5 = -0.55. A base roll of 9 then gives 9 + 7/2.1 ≈ 12.3, returned as "12.3
            // municipal credits".
            float thePay = UnityEngine.Random.Range((trashBurnedToday * 0.3f),(trashBurnedToday * 1.1f));
            // Above a random threshold of 200 to 499 credits, pay shrinks to 40% to 80%.
            if (municipalCredits > UnityEngine.Random.Range(200,500)) thePay *= UnityEngine.Random.Range(0.4f, 0.8f);
            luck += (thePay - trashBurnedToday) / 5.5f;
            lastPaycheck = UnityEngine.Random.Range(6f,12f) + (thePay / 2.1f);
            municipalCredits += lastPaycheck;
            return lastPaycheck.ToString("F1") + " municipal credits";
        }
        return "You have already been paid today";
    }

    /// <summary>
    /// Returns how many wild items were burned since the last pay. On the first call each day it
    /// zeroes the counts and marks the day paid.
    /// </summary>
    public string Paycheck2()
    {
        int burnedCount = trashBurnedNum;
        if (!hasBeenPaidToday) {
            trashBurnedNum = 0;
            trashBurnedToday = 0f;
        }
        hasBeenPaidToday = true;
        return burnedCount.ToString();
    }

    /// <summary>
    /// Sleep sequence. On even weekdays before quest stage 2 (outside the intro) it plays a
    /// key-driven dream, otherwise it waits 4.5 s, then starts the next morning.
    /// </summary>
    IEnumerator Dreaming()
    {
        cMan.SetPauseCam(1);
        hasSlept = true;
        // weekDay here is still the day just ending; ApartmentMorning advances it afterwards.
        if (questProgress < 2 && weekDay % 2 == 0 && !intro) {
            dreamStage = 0;
            while(dreamStage < 6 && dreamStage >= 0) {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(2.5f);
        } else {
            yield return new WaitForSeconds(4.5f);
        }
        hasSlept = false;
        ApartmentMorning();
    }

    /// <summary>
    /// Starts a new day: it resets daily counters and flags, advances and wraps the week, sets
    /// scenery, day length and food needs, rolls the weather, spoils some food and ends the intro.
    /// </summary>
    private void ApartmentMorning()
    {
        // Favor at or near zero is rerolled between 20 and 100, then every morning keeps 30%; 50
        // becomes 15.
        if (favorOfTheGoddesses <= 0.01f) favorOfTheGoddesses = UnityEngine.Random.Range(20f,100f);
        favorOfTheGoddesses *= 0.3f;
        muggedToday = 0;
        for(int i=0; i<6; i++) {
            lottoShrinesUsed[i] = false;
        }
        genderDeath *= 0.7f;
        hasLeftHomeToday = false;
        hasBeenPaidToday = false;
        // Luck is pulled up to 5% of the way toward -80. Luck 20 at the full 5% becomes 15.
        luck = Mathf.Lerp(luck, -80f, UnityEngine.Random.Range(0f,0.05f));
        weekDay++;
        startCredits = municipalCredits;
        // Nine days, 0 to 8, then back to 0.
        if (weekDay > 8) weekDay = 0;
        // Same festival choice as in Initialize.
        switch (weekDay) {
            case 7:
                itemManager.festivalScaffolds.gameObject.SetActive(true);
                itemManager.festivalLights.gameObject.SetActive(false);
                break;
            case 8:
                itemManager.festivalScaffolds.gameObject.SetActive(true);
                itemManager.festivalLights.gameObject.SetActive(true);
                break;
            default:
                itemManager.festivalScaffolds.gameObject.SetActive(false);
                itemManager.festivalLights.gameObject.SetActive(false);
                break;
        }
        // weekDay / 7f is a float, so day 7 gives 5.15 minutes, or 309 s per day.
        dayLengthInMinutes = 4.15f + (weekDay / 7f);
        hasEatenToday = 0;
        minDailyFood = UnityEngine.Random.Range(0.7f,2.1f);
        lunchTime = false;
        incineratorCharges = maxIncineratorCharges;
        timeNum = 0f;
        // Outside a loaded game, the daily need is fixed at 1.
        if (introStage != -10) minDailyFood = 1f;
        //manage stormy weather depending on days of the week, how many days in sequence, &c.
        if (introStage == -10 && (weekDay < 7 && !stormy && UnityEngine.Random.Range(0f,9f) < 3.9f || stormy && UnityEngine.Random.Range(0f,9f) < 1.9f)) {
            // In a loaded game, clear weather on days 0 to 6 turns stormy with a 3.9 in 9 chance,
            // and a storm continues on any day with a 1.9 in 9 chance.
            stormy = true;
        } else {
            stormy = false;
        }
        // Unspoiled food spoils overnight with a 70% chance when carried and 15% in the chest.
        for (int i=0; i<invItems.Count; i++) {
            ItemInfo info = invItems[i].GetComponent<ItemInfo>();
            if ( info.edible && info.poison == 0 && UnityEngine.Random.Range(0f,1f) < 0.7f ) {
                itemManager.Replace( info, "itemSheet_133" );
            }
        }
        for (int i=0;i<chestItems.Count;i++) {
            ItemInfo info = chestItems[i].GetComponent<ItemInfo>();
            if ( info.edible && info.poison == 0 && UnityEngine.Random.Range(0f,1f) < 0.15f ) {
                itemManager.Replace( info, "itemSheet_133" );
            }
        }
        // greetingCanvas must already be set; Initialize assigns it on level 2.
        greetingCanvas.enabled = true;
        curState = GameState.indoors;
        // The first morning after the intro ends it, clears the storm, fixes the need at 1 and
        // skips the lunch deduction.
        if (intro) {
            introStage = 5;
            intro = false;
            stormy = false;
            minDailyFood = 1f;
            lunchTime = true;
        }
        hasSlept = false;
    }

    /// <summary>
    /// Ends the day. Quest stage 2 moves to the ending level, stage 3 only dreams, and otherwise it
    /// records bedtime luck, dreams if it is late enough and the player has eaten (or during the
    /// intro), and picks a hint.
    /// </summary>
    public void Sleep()
    {
        shrinesPrayedToday.Clear();
        if (questProgress == 2) {
            goog.LogEvent("quest","ending","made it to the end",0);
            questProgress++;
            StartCoroutine(ChangeLevel("world04"));
        } else if (questProgress == 3) {
            StartCoroutine(Dreaming());
        } else {
            dailyStartingLuck = luck;
            if (!hasSlept && (timeNum > 0.55f && hasEatenToday >= minDailyFood || intro)) {
                StartCoroutine(Dreaming());
                goog.LogEvent("slept","money","",(long)municipalCredits);
            }
            hintNum = UnityEngine.Random.Range(0,hints.Count);
            // Tutorial stage 8 always shows the first hint and moves to stage 9.
            if (introStage == 8) {
                hintNum = 0;
                introStage = 9;
            }
        }
    }

    /// <summary>
    /// Derives ambient, fog and sky colors from timeNum, or from the storm gradients when stormy,
    /// and swaps clear and storm scenery. Storms also get random lightning flashes.
    /// </summary>
    private void DayNightCycle()
    {
        if (currentLevel != 5) {
            // On level 5 ambientHSB is not recomputed, so the last stored color is used.
            ambientHSB = new HSBColor(RenderSettings.ambientLight);
            if (timeNum < 0.2f) {
                // During the first fifth of the day the light blends from dawn. At timeNum 0.1,
                // hue is 0.57, brightness 0.8 and saturation 0.25.
                ambientHSB.h = Mathf.Lerp(0.68f, 0.46f, timeNum / 0.2f);
                ambientHSB.b = Mathf.Lerp(0.6f, 1f, timeNum / 0.2f);
                ambientHSB.s = Mathf.Lerp(0.5f, 0f, timeNum / 0.2f);
            } else {
                // Afterwards hue follows timeNum squared; at 0.5 it is 1 - 0.35 × 0.25 ≈ 0.91.
                ambientHSB.h = Mathf.Lerp(1f,0.65f,timeNum * timeNum);
                ambientHSB.s = Mathf.Lerp(0f,0.35f,timeNum * timeNum * timeNum);
                ambientHSB.b = Mathf.Lerp(1f,0.5f,timeNum * timeNum * timeNum);
            }
        }
        if (!stormy) {
            RenderSettings.ambientLight = ambientHSB.ToColor();
            fogHSB = new HSBColor(RenderSettings.fogColor);
            if (currentLevel != 5) {
                if (timeNum < 0.2f) {
                    fogHSB.h = Mathf.Lerp(0.14f, 0f, timeNum / 0.2f);
                } else {
                    // The fog hue uses the shifted value timeNum - 0.2 × (1 - timeNum), cubed. At
                    // 0.5 that is 0.4³ = 0.064, giving a hue near 0.98.
                    fogHSB.h = Mathf.Lerp(1f,0.67f,(timeNum - (0.2f * (1f - timeNum))) * (timeNum - (0.2f * (1f - timeNum))) * (timeNum - (0.2f * (1f - timeNum))) );
                }
                fogHSB.b = Mathf.Lerp(1f,0.32f,timeNum * timeNum);
                fogHSB.s = Mathf.Lerp(0.12f,0.56f,timeNum);
                RenderSettings.fogColor = fogHSB.ToColor();
                RenderSettings.fogDensity = Mathf.Lerp(0.021f,0.01f,timeNum * timeNum);
            }
        } else {
            if (currentLevel != 5) {
                RenderSettings.fogColor = cMan.GetComponent<FogColorDensity>().stormFogColor.Evaluate(timeNum);
                RenderSettings.fogDensity = cMan.GetComponent<FogColorDensity>().stormFogDensity.Evaluate(timeNum);
                RenderSettings.ambientLight = cMan.GetComponent<FogColorDensity>().stormAmbientLight.Evaluate(timeNum);
            }
        }
        // The sky is read from the third camera's background but written to skyCam, so a stormy
        // level 5 keeps that camera's color.
        skyHSB = new HSBColor(cMan.cameras[2].GetComponent<Camera>().backgroundColor);
        if (!stormy && currentLevel != 5) {
            if (currentLevel == 2) {
                moonLight.color = moonAptColor;
            } else {
                moonLight.color = moonColor;
            }
            if (clearObjects != null) {
                clearObjects.gameObject.SetActive(true);
                stormObjects.gameObject.SetActive(false);
                if (clearGround != null) {
                    stormGround.gameObject.SetActive(false);
                    clearGround.gameObject.SetActive(true);
                }
            }
            // Morning sky: at timeNum 0.15, hue 0.43, saturation 0.37, brightness 0.8.
            if (timeNum < 0.3f) {
                skyHSB.h = Mathf.Lerp(0.5f,0.36f,timeNum / 0.3f);
                skyHSB.s = Mathf.Lerp(0.24f,0.5f,timeNum / 0.3f);
                skyHSB.b = Mathf.Lerp(0.6f,1f,timeNum / 0.3f);
            } else {
                // After morning, hue uses the shifted value squared. At 0.5, (0.5 - 0.15)² =
                // 0.1225 gives a hue near 0.39, while the fifth power keeps brightness near 1.
                skyHSB.h = Mathf.Lerp(0.36f,0.64f,(timeNum - (0.3f * (1f - timeNum))) * (timeNum - (0.3f * (1f - timeNum))) );
                skyHSB.b = Mathf.Lerp(1f,0.4f,(timeNum - (0.3f * (1f - timeNum))) * (timeNum - (0.3f * (1f - timeNum))) * (timeNum - (0.3f * (1f - timeNum))) * (timeNum - (0.3f * (1f - timeNum))) * (timeNum - (0.3f * (1f - timeNum))));
                if (timeNum < 0.8f) {
                    skyHSB.s = Mathf.Lerp(0.5f,0.88f,(timeNum - (0.8f * (1f - timeNum))) * (timeNum - (0.8f * (1f - timeNum))));
                } else {
                    skyHSB.s = Mathf.Lerp(0.88f,0.44f,(timeNum - (0.8f * (1f - timeNum))) * (timeNum - (0.8f * (1f - timeNum))));
                }
            }
            // The ground and both bridges glow from grey 0.19 at dawn down to 0.06 at day's end.
            if (clearGround != null) {
                clearGround.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.Lerp(new Color(0.19f,0.19f,0.19f),new Color(0.06f,0.06f,0.06f),timeNum));
                foreach(Renderer rend in clearBridge0.GetComponentsInChildren<Renderer>()) {
                    rend.material.SetColor("_EmissionColor", Color.Lerp(new Color(0.19f,0.19f,0.19f),new Color(0.06f,0.06f,0.06f),timeNum));
                }
                foreach(Renderer rend in clearBridge1.GetComponentsInChildren<Renderer>()) {
                    rend.material.SetColor("_EmissionColor", Color.Lerp(new Color(0.19f,0.19f,0.19f),new Color(0.06f,0.06f,0.06f),timeNum));
                }
            }
        } else {
            if (currentLevel != 5) {
                if (clearObjects != null) {
                    clearObjects.gameObject.SetActive(false);
                    stormObjects.gameObject.SetActive(true);
                    if (clearGround != null) {
                        stormGround.gameObject.SetActive(true);
                        clearGround.gameObject.SetActive(false);
                    }
                }
                skyHSB = HSBColor.FromColor(cMan.skyColorStormy.Evaluate(timeNum));
                // Each call has a 0.28% chance to start a flash held for 4 to 9 further calls;
                // Range with int bounds excludes 10.
                if (UnityEngine.Random.Range(0f,1f) > 0.9972f) {
                    lightningCountdown = UnityEngine.Random.Range(4,10);
                    moonLight.color = new Color(0.75f,0.8f,0.8f);
                    RenderSettings.fogColor = moonLight.color;
                    RenderSettings.ambientLight = moonLight.color;
                } else if (lightningCountdown > 0) {
                    lightningCountdown--;
                    moonLight.color = new Color(0.75f,0.8f,0.8f);
                    RenderSettings.fogColor = moonLight.color;
                    RenderSettings.ambientLight = moonLight.color;
                } else {
                    moonLight.color = cMan.GetComponent<FogColorDensity>().moonColor.Evaluate(timeNum);
                }
            }
        }
        cMan.skyCam.GetComponent<Camera>().backgroundColor = skyHSB.ToColor(); 
    }

    /// <summary>
    /// Drops an x/z point onto the world by casting 20 units down, first against Walkway, then
    /// against Ground.
    /// </summary>
    public Vector3 GetGroundPosition(Vector2 input)
    {
        Vector3 outputVector;
        // The region past -53 on both axes starts its ray at height 18 instead of 4.
        if (input.x < -53f && input.y < -53f) {
            outputVector = new Vector3(input.x, 18, input.y);
        } else {
            outputVector = new Vector3(input.x, 4, input.y);
        }
        if (Physics.Raycast(outputVector, new Vector3(0, -1, 0), out hitInfo, 20f, 1 << LayerMask.NameToLayer("Walkway")))
        {
            outputVector = hitInfo.point;
        } else {
            Physics.Raycast(outputVector, new Vector3(0, -1, 0), out hitInfo, 20f, 1 << LayerMask.NameToLayer("Ground"));
            outputVector = hitInfo.point;
        }
        return outputVector;
    }

    /// <summary>
    /// Marks a scene change, which fades audio out, waits 0.8 s, then loads the named scene.
    /// </summary>
    public IEnumerator ChangeLevel(string levelName)
    {
        changingScenes = true;
        yield return new WaitForSeconds(0.8f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
        changingScenes = false;
    }
}
