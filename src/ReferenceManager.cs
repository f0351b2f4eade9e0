using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Pathfinding;

/// <summary>
/// Holds the references of one scene (object "referenceManager"). GameManager.Initialize reads
/// them after each scene load, since its own object survives the scenes they belong to.
/// </summary>
public class ReferenceManager : MonoBehaviour
{
    public AudioMixer allMusic;
    public AudioMixer allSFX;
    public CameraManager cMan;
    public Transform player;
    public Player playerScript;
    public DialogueManager dialogueManager;
    public ItemManager itemManager;
    public NPCmanager NPCman;
    public Transform skullPausePos;

    // Data.
    public TextAsset statusAsset;
    public TextAsset hintAsset;

    // Dialogue and shop screens.
    public RectTransform dialogueUI;
    public Text dialText;
    public Text dialName;
    public Text dialLeaveText;
    public Button dialButton1;
    public Button dialButton2;
    public Button dialButton3;
    public Image dialPortrait;
    public BuyItemUI buyItemUI;
    public RectTransform shopUI;
    public RectTransform sellUI;

    // Item panel and cursors.
    public Image itemPreview;
    public Image itemHandHeld;
    public Image inventoryHandheld;
    public Transform inventoryCursor;
    public Transform itemCursor;
    public Text itemText;
    public Text itemName;
    public Text incinerateButtonText;
    public Text keepButtonText;
    public Text eatButtonText;
    public Slider batteryIndicator;
    public Button burnButton;
    public Button keepButton;
    public Button eatButton;
    public Button dropButton;

    // City and apartment.
    public Transform stormObjects;
    public Transform clearObjects;
    public Light moonLight;

    // Apartment.
    public Transform windowCameraTarget;
    public Canvas greetingCanvas;
    public Image chestBackground;

    // City.
    public MusicManager musicMan;
    public Transform stormGround;
    public Transform clearGround;
    public Transform clearBridge0;
    public Transform clearBridge1;
    public Transform rotateWithPlayer;
    public AstarPath pathMan;
    public Transform zigDoor;
    public AudioSource zigDoorSound;
}
