using UnityEngine;

/// <summary>
/// Marks the object that holds a scene's NPCs.
/// </summary>
public class NPCmanager : MonoBehaviour
{
}
