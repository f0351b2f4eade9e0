using UnityEngine;

/// <summary>
/// The city's music cues: a chime when luck rises and a sting when a curse falls.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public PlayAudioRandomly luckAudio;
    public PlayAudioRandomly curseAudio;
}
