/*
 * Every few seconds, puts the object on layer 10 when any camera in cMan.cameras is within 19
 * units, and on layer 0 otherwise. The timer grows at 0.8 per second up to 2, so a reset to -4
 * waits 7.5 seconds.
 */
using UnityEngine;

public class SpriteLayerChange : MonoBehaviour {

	private float timer;
	public int farLayer;
	
	void Update () {
		timer += Time.deltaTime * 0.8f;
		if(timer > 2) {
			float dist = 3000.0f;
			foreach(Transform t in GameManager.Instance.cMan.cameras) {
				float thisDist = Vector3.Distance(t.position, transform.position);
				if(thisDist < dist) {
					dist = thisDist;
				}
			}
			if(dist < 19) {
				gameObject.layer = 10;
			} else {
				gameObject.layer = 0;
			}
			if(dist > 30) {
				timer = Random.Range(-5.0f, -3.0f);
			} else {
				timer = Random.Range(-2.0f, 0.0f);
			}
		}
	}
}
