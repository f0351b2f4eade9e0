/*
 * On weekday 8 when fest is set, or on other days when it is not, plays every AudioSource on the
 * object. Then, every 5 to 9 seconds, it snaps each one to lead's sample position while on level 1
 * and lead is playing.
 */
using UnityEngine;
using System.Collections;

public class SyncFestivalAudio : MonoBehaviour {

	public AudioSource lead;
	AudioSource[] sounds;
	GameManager gMan;
	float syncDelay;
	public bool fest = true;

	IEnumerator Sync() {
		yield return new WaitForSeconds(0.4f);
		while(gMan.currentLevel == 1 && lead.isPlaying) {
			for(int i = 0; i < sounds.Length; i++) {
				sounds[i].timeSamples = lead.timeSamples;
			}
			yield return new WaitForSeconds(syncDelay);
		}
	}

	void Start () {
		gMan = UnitySingletonPersistent<GameManager>.Instance;
		if((fest && gMan.weekDay == 8) || (!fest && gMan.weekDay != 8)) {
			sounds = GetComponents<AudioSource>();
			syncDelay = Random.Range(5.0f, 9.0f);
			foreach(AudioSource a in sounds) {
				a.Play();
			}
			StartCoroutine(Sync());
		}
	}
}
