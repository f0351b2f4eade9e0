/*
 * Plays a staged run of deep notes: stage 0 starts note 01 after note 00 ends, stage 1 loops note
 * 00, stage 2 starts note 02, and stage 3 slowly brightens the door light and crossfades the
 * volumes.
 */
using UnityEngine;

public class SkullPlinth : MonoBehaviour {

	public Animator skullAnim;
	public AudioSource deepNote00, deepNote01, deepNote02, doorSound, skullBwa;
	public Light doorLight;
	public int deepStage;
	
	public void SkullGet() {
		skullBwa.Play();
		skullAnim.Play("SkullBwa");
	}
	
	public void Update() {
		if(deepStage == 0 && !deepNote00.isPlaying) {
			deepStage++;
			deepNote01.Play();
		} else if(deepStage == 1 && !deepNote01.isPlaying && !deepNote00.isPlaying) {
			deepNote00.loop = true;
			deepNote00.Play();
		} else if(deepStage == 2) {
			deepNote02.Play();
			deepStage++;
		} else if(deepStage == 3) {
			doorLight.intensity = Mathf.Lerp(doorLight.intensity, 5, Time.deltaTime/30);
			deepNote00.volume = Mathf.Lerp(deepNote00.volume, 0, Time.deltaTime/20);
			deepNote01.volume = Mathf.Lerp(deepNote01.volume, 0, Time.deltaTime/38);
			deepNote02.volume = Mathf.Lerp(deepNote02.volume, 1.0f, Time.deltaTime/20);
		}
	}
}
