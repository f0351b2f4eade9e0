using UnityEngine;
using Steamworks;

/// <summary>
/// Starts the Steam client connection and delivers its callbacks each frame. Initialized stays
/// false without Steam, and the scripts that use Steam then do nothing.
/// </summary>
public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Awake()
    {
        Initialized = SteamAPI.Init();
    }

    void Update()
    {
        if (Initialized) SteamAPI.RunCallbacks();
    }
}
