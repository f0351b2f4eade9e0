using UnityEngine;
using Steamworks;

/// <summary>
/// Starts the Steam client connection once and delivers its callbacks each frame. Initialized stays
/// false without Steam, and the scripts that use Steam then do nothing.
/// </summary>
public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }
    private static SteamManager instance;

    void Awake()
    {
        // The client object is made once and kept for the whole run. A copy that a later scene
        // brings is switched off, with its SteamScript, and removed.
        if (instance != null) {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Initialized = SteamAPI.Init();
    }

    void Update()
    {
        if (Initialized) SteamAPI.RunCallbacks();
    }
}
