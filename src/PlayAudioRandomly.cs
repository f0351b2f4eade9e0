using UnityEngine;

/// <summary>
/// A set of sounds (voice lines, retching, chimes) of which one is played at random.
/// </summary>
public class PlayAudioRandomly : MonoBehaviour
{
    public AudioSource[] sounds;

    // With interrupt, a sound of the set still playing is cut off; without it, that sound is
    // left to finish and nothing new starts.
    public void PlayRandomSound(bool interrupt)
    {
        if (sounds.Length == 0) return;
        foreach (AudioSource s in sounds)
        {
            if (s.isPlaying)
            {
                if (!interrupt) return;
                s.Stop();
            }
        }
        sounds[Random.Range(0, sounds.Length)].Play();
    }
}
