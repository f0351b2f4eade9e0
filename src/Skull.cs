/*
 * Runs a yell timer while quest progress is below 2 outside intro and cinematic, restarting it at
 * 10 to 100 seconds. Once progress reaches 2, trans latches, and off level 1 or past progress 3
 * the skull is parked far off-screen.
 */
using UnityEngine;

public class Skull : MonoBehaviour {

	float yellTimer;
	GameManager gMan;
	bool trans;
	
	void OnLevelWasLoaded(int l) {
		if(UnitySingletonPersistent<GameManager>.Instance.questProgress >= 2) {
			trans = true;
		}
	}

	void Start () {
		gMan = GameManager.Instance;
		yellTimer = 1.0f;
		
	}
	
	void Update () {
		if(!trans && UnitySingletonPersistent<GameManager>.Instance.questProgress >= 2) {
			trans = true;
		}
		if(!gMan.intro && !gMan.cinematic && UnitySingletonPersistent<GameManager>.Instance.questProgress < 2) {
			yellTimer -= Time.deltaTime;
			if(yellTimer <= 0) {
				yellTimer = Random.Range(10.0f, 100.0f);
			}
		} else if((UnitySingletonPersistent<GameManager>.Instance.currentLevel != 1 || UnitySingletonPersistent<GameManager>.Instance.questProgress > 3) && (trans || UnitySingletonPersistent<GameManager>.Instance.intro)) {
			transform.position = new Vector3(9999, -9999, -9999);
		}
	}
}
