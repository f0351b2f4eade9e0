/*
 * Hides itself after W has been held for 6 seconds in total, or at once when a gamepad is in use.
 */
using UnityEngine;

public class TutorialHUD : MonoBehaviour {

	float countDown = 6.0f;

	void Start () {
		
	}
	
	void Update () {
		if(UnitySingletonPersistent<GameManager>.Instance.usingGamepad) {
			countDown = -1.0f;
		}
		if(Input.GetKey(KeyCode.W)) {
			countDown -= Time.deltaTime;
		}
		if(countDown < 0.0f) {
			gameObject.SetActive(false);
		}
	}
}
