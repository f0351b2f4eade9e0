using UnityEngine;

/// <summary>
/// A person in the city. Goons run their shops themselves, so those shops are never self-service.
/// wakeTime and sleepTime are times of day; -1 means no window has been given yet, and a
/// wakeTime of 1000 means the person stays asleep all day.
/// </summary>
public class Character : MonoBehaviour
{
    public bool goon;
    public float wakeTime = -1f;
    public float sleepTime = -1f;
}
