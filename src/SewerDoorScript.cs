/*
 * Slides two door panels toward end markers during a scene change or intro card, and otherwise
 * back to where they started.
 */
using UnityEngine;

public class SewerDoorScript : MonoBehaviour {
	public Transform doorL, doorR, doorLend, doorRend;

	Vector3 doorLstartPos, doorRstartPos;
	float speed = .6f;
	// Use this for initialization
	void Start () {
		doorLstartPos = doorL.position;
		doorRstartPos = doorR.position;
	}
	
	// Update is called once per frame
	void Update () {
		if(UnitySingletonPersistent<GameManager>.Instance.changingScenes || UnitySingletonPersistent<GameManager>.Instance.cMan.introCard)
		{
			// Slerp with t of deltaTime*speed (0.01 at 60 fps) moves a small share toward the
			// target each frame, so the panels ease in.
			doorR.position = Vector3.Slerp(doorR.position, doorRend.position, Time.deltaTime * speed);
			doorL.position = Vector3.Slerp(doorL.position, doorLend.position, Time.deltaTime * speed);
		}
		else
		{
			doorR.position = Vector3.Slerp(doorR.position, doorRstartPos, Time.deltaTime * speed);
			doorL.position = Vector3.Slerp(doorL.position, doorLstartPos, Time.deltaTime * speed);
		}
	}
}
