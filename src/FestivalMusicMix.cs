/*
 * Every frame, on weekDay 8 before timeNum 0.6, moves the mixer to the morning snapshot over 2
 * seconds, and otherwise to the evening snapshot over 10.
 */
using UnityEngine;
using UnityEngine.Audio;

public class FestivalMusicMix : MonoBehaviour
{
    public AudioMixer festivalMixer;

    void Update()
    {
        if (UnitySingletonPersistent<GameManager>.Instance.timeNum < 0.6f && UnitySingletonPersistent<GameManager>.Instance.weekDay == 8)
            festivalMixer.FindSnapshot("festival_morning").TransitionTo(2);
        else
            festivalMixer.FindSnapshot("festival_evening").TransitionTo(10);
    }
}
