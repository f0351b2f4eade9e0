/*
 * Drives the player character on each non-cinematic frame. It snaps the body to the surface below,
 * scans the trigger colliders around it to set zone flags and shared GameManager state, and, when
 * input is allowed, pushes the rigidbody with a force. Update runs SlopePosition and CheckTriggers
 * before Move, so Move and the skull easing read zone flags from the same frame. The sprite and
 * shadow animators are given matching bools. Crossing the edge of the square world wraps the
 * player to the adjacent side, and the player, camera, velocity and world all turn by 90 degrees
 * together.
 */
using UnityEngine;

public class Player : MonoBehaviour {


	public float maxSpeed;
	/// <summary>
	/// Side length of the square play area. Move wraps the player once x or z passes half of it in
	/// either direction.
	/// </summary>
	public float worldSize;
	public Transform cameraManager;
	public Transform wallCheck;
	public Transform floorCheck;
	public Transform sprite;
	public Transform skull;
	public Transform skullTarget;
	public Transform crowdAudioSource;

	//area info
	public bool districtZone;
	/// <summary>
	/// CheckTriggers clears and sets these flags again on every non-cinematic frame, so they
	/// describe only the triggers overlapped right now.
	/// </summary>
	public bool mapRoom;
	public bool slopeZone;
	public bool muckZone;
	public bool doorZone;
	public bool edgeZone;
	public bool zigZone;
	public bool vistaZone;
	public bool luckZone;
	public bool mazeZone;
	public bool insideZone;
	public bool overlookZone;

	public Transform[] spawnPoints; 

	public bool flippedLeft;

	public FollowTarget skullFollow;

	private CameraManager cMan;

	private float speedForward = 4.2f;
	private Vector3 moveVector = Vector3.zero;
	private float turnSpeed = 270f;
	private bool facingLeft = true;
	/// <summary>
	/// Captured in Start. FixedUpdate eases the camera back to it outside slope zones.
	/// </summary>
	private float startMinCamAngle;

	private float sceneChangeTimer;

	private Animator anim;
	public Animator shadowAnim;
	/// <summary>
	/// This starts false while facingLeft starts true, so the sprite is mirrored on the first frame
	/// whose computed facing is left.
	/// </summary>
	private bool wasFacingLeft;

	private Rigidbody rb;

	void Start () {


		rb = GetComponent<Rigidbody>();
		skullFollow = skull.GetComponent<FollowTarget>();
		cMan = cameraManager.GetComponent<CameraManager>();
		startMinCamAngle = cMan.minCamAngle;
		anim = sprite.GetComponent<Animator>();

		// Any value set in the inspector is replaced with 4.2. Move scales every speed from
		// maxSpeed.
		maxSpeed = speedForward;

		if (spawnPoints != null) {

			// The index comes from whereToSpawn, which CheckTriggers copies from a door's
			// spawnConnect. If there are too few points, the position placed in the scene is kept.
			if (spawnPoints.Length >= GameManager.Instance.whereToSpawn + 1) {
				transform.position = spawnPoints [GameManager.Instance.whereToSpawn].position;
			}
		}
	}

	void Update () {

		if (GameManager.Instance.currentLevel == 2 || GameManager.Instance.questProgress == 3) {
			anim.SetBool("pj",true);
			shadowAnim.SetBool("pj",true);
		} else {
			anim.SetBool("pj",false);
			shadowAnim.SetBool("pj",false);
		}

		if (!GameManager.Instance.cinematic) {
			SlopePosition ();
			CheckTriggers ();

			// Input is ignored while paused, while the level 1 intro card is showing, and while
			// interacting or on the inventory screen. In those cases the velocity is zeroed so the
			// body stops at once.
			if (!GameManager.Instance.paused && !(GameManager.Instance.currentLevel == 1 && cMan.introCard) && GameManager.Instance.curState != GameManager.GameState.interacting && GameManager.Instance.curState != GameManager.GameState.inventoryScreen) {
				Move ();
			} else {
				rb.velocity = Vector3.zero;
				anim.SetBool ("walking", false);
				shadowAnim.SetBool("walking",false);
			}

			// Facing follows the sign of the angle from the player's yaw to the first camera's
			// yaw. For example, yaw 0 with camera 30 gives +30, which means facing left.
			if (Mathf.DeltaAngle (transform.rotation.eulerAngles.y, cMan.cameras [0].rotation.eulerAngles.y) > 0) {
				facingLeft = true;
			} else {
				facingLeft = false;
			}
			CheckFlip ();

			// The front pose is used when the two yaws differ by more than 90 degrees either way,
			// for example player 0 and camera 135.
			if (Mathf.DeltaAngle (transform.rotation.eulerAngles.y, cMan.cameras [0].rotation.eulerAngles.y) > 90 || Mathf.DeltaAngle (transform.rotation.eulerAngles.y, cMan.cameras [0].rotation.eulerAngles.y) < -90) {
				anim.SetBool ("front", true);
				shadowAnim.SetBool("front",true);
			} else {
				anim.SetBool ("front", false);
				shadowAnim.SetBool("front",false);
			}

			if (GameManager.Instance.incineratorCharges > 0) {
				anim.SetBool ("full", true);
				shadowAnim.SetBool("full",true);
			} else {
				anim.SetBool ("full", false);
				shadowAnim.SetBool("full",false);
			}

			// Each frame the follow speed moves a fraction of the way to its target. At 60 fps the
			// ziggurat case closes about 4% of the gap per frame toward 0, which freezes the
			// skull. Edge zones pull it quickly toward 15.
			if (zigZone) {
				skullFollow.followSpeed.x = Mathf.Lerp (skullFollow.followSpeed.x, 0f, Time.deltaTime * 2.5f);
				skullFollow.followSpeed.y = Mathf.Lerp (skullFollow.followSpeed.y, 0f, Time.deltaTime * 2.5f);
				skullFollow.followSpeed.z = Mathf.Lerp (skullFollow.followSpeed.z, 0f, Time.deltaTime * 2.5f);
			} else if(!zigZone && edgeZone) {
				skullFollow.followSpeed.x = Mathf.Lerp (skullFollow.followSpeed.x, 15f, Time.deltaTime * 1.5f);
				skullFollow.followSpeed.y = Mathf.Lerp (skullFollow.followSpeed.y, 15f, Time.deltaTime * 1.5f);
				skullFollow.followSpeed.z = Mathf.Lerp (skullFollow.followSpeed.z, 15f, Time.deltaTime * 1.5f);
			} else{
				skullFollow.followSpeed.x = Mathf.Lerp (skullFollow.followSpeed.x, 2.5f, Time.deltaTime * 0.5f);
				skullFollow.followSpeed.y = Mathf.Lerp (skullFollow.followSpeed.y, 2.3f, Time.deltaTime * 0.5f);
				skullFollow.followSpeed.z = Mathf.Lerp (skullFollow.followSpeed.z, 2.7f, Time.deltaTime * 0.5f);
			}
		}
	}

	void CheckFlip(){
		// The x scale is negated only when the facing changes, so repeated frames with the same
		// facing leave the sprite as it is.
		if (facingLeft != wasFacingLeft) {
			wasFacingLeft = facingLeft;
			sprite.transform.localScale = new Vector3(-sprite.transform.localScale.x,sprite.transform.localScale.y,sprite.transform.localScale.z);
		}
	}

	void SlopePosition(){
		RaycastHit hit;
		hit = new RaycastHit ();
		// A line from 1 unit above to 3 below is checked against Walkway first, then Ground, then
		// SingleCamBlock. The first layer hit sets the position to the hit point.
		if (Physics.Linecast (transform.position + new Vector3 (0, 1, 0), transform.position - new Vector3 (0, 3, 0), out hit, 1 << LayerMask.NameToLayer ("Walkway"))) {
		
			transform.position = hit.point;
				
		} else {
			if (Physics.Linecast (transform.position + new Vector3 (0, 1, 0), transform.position - new Vector3 (0, 3, 0), out hit, 1 << LayerMask.NameToLayer ("Ground"))) {

				transform.position = hit.point;

			}else{
				if (Physics.Linecast (transform.position + new Vector3 (0, 1, 0), transform.position - new Vector3 (0, 3, 0), out hit, 1 << LayerMask.NameToLayer ("SingleCamBlock"))) {
					transform.position = hit.point + new Vector3 (0, 0, 0);
				}else{	
						// When nothing is hit, the body sinks at 1.1 units per second until a
						// surface comes within the line's reach.
						transform.Translate (new Vector3 (0f, Time.deltaTime * -1.1f, 0f));
				}
			}
		}
	}

	void FixedUpdate(){
		if (!GameManager.Instance.cinematic) {
			// On slopes the camera's minimum angle eases toward -5. Elsewhere it returns to the
			// value captured in Start.
			if (slopeZone) {
				cMan.minCamAngle = Mathf.Lerp (cMan.minCamAngle, -5f, Time.deltaTime * 2.1f);
			} else {
				cMan.minCamAngle = Mathf.Lerp (cMan.minCamAngle, startMinCamAngle, Time.deltaTime * 3.1f);
			}
		}
	}

	void CheckTriggers(){
		// Only colliders on the PlayerTrigger layer within 0.8 units are considered. Each tag
		// below is checked against each one.
		Collider[] hitCheck = Physics.OverlapSphere (transform.position, 0.8f, 1 << LayerMask.NameToLayer ("PlayerTrigger"));
	
		slopeZone = false;
		muckZone = false;
		doorZone = false;
		edgeZone = false;
		zigZone = false;
		vistaZone = false;
		overlookZone = false;
		mapRoom = false;
		luckZone = false;

		bool wasInDistrict = districtZone;
		districtZone = false;
		// When district triggers overlap, the one with the smallest x scale wins, so a smaller
		// district nested inside a larger one takes priority.
		float distClosestDist = 9999f;

		bool foundSlow = false;
		insideZone = false;
		mazeZone = false;

		string levelName = string.Empty;

		// 10 acts as "no gate". Gate triggers lower it to the smallest number among their names.
		GameManager.Instance.gateZone = 10;

		foreach (Collider hc in hitCheck) {
			if (hc.tag == "districtZone") {
				if (hc.transform.localScale.x < distClosestDist) {
					distClosestDist = hc.transform.localScale.x;
					districtZone = true;
					// The first character of the object name is parsed as the district number and
					// the rest is the district name. For example, "3Market" gives 3 and "Market".
					// A new name is also added to the explored list.
					GameManager.Instance.districtName = hc.gameObject.name.Substring (1);
					GameManager.Instance.districtNum = int.Parse (hc.gameObject.name.Substring (0, 1));

					if (!GameManager.Instance.areasExplored.Contains (hc.gameObject.name.Substring (1))) {
						GameManager.Instance.areasExplored.Add (hc.gameObject.name.Substring (1));
						if (GameManager.Instance.areasExplored.Count == 31 && GameManager.Instance.steamSc != null) {
							GameManager.Instance.steamSc.UnlockAchievement (GameManager.Instance.steamSc.achievements [37]);
						}
					}
				}
			}
			if (hc.tag == "mapRoom") {
				mapRoom = true;
			}
			if (hc.tag == "slopeZone") {
				slopeZone = true;
			}
			if (hc.tag == "mazeZone") {
				mazeZone = true;
			}
			if (hc.tag == "zigguratZone") {
				zigZone = true;
			}
			if (hc.tag == "vistaZone") {
				vistaZone = true;
			}
			if (hc.tag == "overlookZone") {
				vistaZone = true;
				overlookZone = true;
			}
			if (hc.tag == "textZone") {
				hc.GetComponent<IntroTextFade> ().isInside = true;
			}
			if (hc.tag == "creditsZone") {
				GameManager.Instance.questProgress = 4;
			}
				
			if (hc.tag == "edgeZone") {
				edgeZone = true;
			}
			if (hc.tag == "homeZone") {
				if (hc.GetComponent<DoorZone> () != null) {
					GameManager.Instance.whereToSpawn = hc.GetComponent<DoorZone> ().spawnConnect;
				}
				doorZone = true;
				levelName = hc.gameObject.name;

				if (levelName == "world01") {
					GameManager.Instance.firstPerson = false;
				} else if (levelName == "sewerDungeon") {
					GameManager.Instance.firstPerson = true;
				}

			}
			if (hc.tag == "insideZone") {
				insideZone = true;
			}
			// Any slow trigger cancels muck whatever its place in the array. If it comes first,
			// foundSlow blocks later muck triggers. If it comes later, it clears muckZone again.
			if (hc.tag == "slowZone") {
				muckZone = false;
				foundSlow = true;
			}
			if (hc.tag == "muckZone" && !foundSlow) {
				muckZone = true;
			}
			if (hc.tag == "luckIncrease") {
				luckZone = true;
				// The increase drifts luck by a mean of +0.2 per second, and the decrease by a
				// mean of about -0.33.
				GameManager.Instance.luck += Time.deltaTime * Random.Range (-0.7f, 1.1f);
			}
			if (hc.tag == "luckDecrease") {
				GameManager.Instance.luck += Time.deltaTime * Random.Range (-0.75f, 0.1f);
			}
			// Gate numbers are read from the object names and ignored when weekDay is 8.
			if (GameManager.Instance.weekDay != 8 && hc.tag == "gateZone") {
				if (int.Parse (hc.gameObject.name) < GameManager.Instance.gateZone) {
					GameManager.Instance.gateZone = int.Parse (hc.gameObject.name);
				}
			}
				
			if (hc.tag == "parkour") {
				if (GameManager.Instance.steamSc != null) {
						GameManager.Instance.steamSc.UnlockAchievement (GameManager.Instance.steamSc.achievements [35]);
				}
			}
			
		}

		// After 0.3 seconds in a door zone, the level change starts. The timer then drops to
		// -10000, so it cannot start again while the player stays inside. Leaving the zone resets
		// the timer to 0. The level loaded is named after the last door trigger seen.
		if (doorZone) {
			sceneChangeTimer += Time.deltaTime;
			if (sceneChangeTimer > 0.3f) {
				
				sceneChangeTimer = -10000f;
				StartCoroutine(GameManager.Instance.ChangeLevel (levelName));
			}
		}else{
			sceneChangeTimer = 0;
		}

		// District info is cleared only on the frame the player leaves all district triggers, with
		// -1 marking no district.
		if (!districtZone && wasInDistrict) {
			GameManager.Instance.districtName = string.Empty;
			GameManager.Instance.districtNum = -1;
		}

	}

	void Move(){
		
		// With worldSize 100, passing x 50 at z 10 moves the player to (10, y, 50), where the old
		// z becomes the new x, and turns everything by +90 degrees. Unless the skull is in a
		// ziggurat or the quest has reached 2, it jumps to its target.
		if (transform.position.x > worldSize / 2) {
			transform.position = new Vector3 (transform.position.z, transform.position.y, worldSize/2);
			transform.Rotate (new Vector2 (0, 90));

			flippedLeft = false;
			skullTarget.parent.GetComponent<FollowTarget> ().Flip(flippedLeft);
			if (!zigZone && GameManager.Instance.questProgress < 2) {
				skull.position = skullTarget.position;
			}
			if (!GameManager.Instance.firstPerson) {
				cMan.yRotation += 90f;
			}
			cMan.tarRot.y += 90;
			this.GetComponent<MouseLook> ().xRotOffset += 90;
			rb.velocity = Quaternion.AngleAxis (90f, Vector3.up) * rb.velocity;

			GameManager.Instance.RotateWorld (90);
		}
		if (transform.position.x < -worldSize / 2) {
			transform.position = new Vector3 (transform.position.z, transform.position.y, -worldSize/2);
			transform.Rotate (new Vector2 (0, 90));
	
			flippedLeft = false;
			skullTarget.parent.GetComponent<FollowTarget> ().Flip(flippedLeft);
			if (!zigZone && GameManager.Instance.questProgress < 2) {
				skull.position = skullTarget.position;
			}
			if (!GameManager.Instance.firstPerson) {
				cMan.yRotation += 90f;
			}
			cMan.tarRot.y += 90;
			this.GetComponent<MouseLook> ().xRotOffset += 90;
			rb.velocity = Quaternion.AngleAxis (90f, Vector3.up) * rb.velocity;

			GameManager.Instance.RotateWorld (90);
		}
		// Passing the z edge is the mirror case. The old x becomes the new z, x is pinned to the
		// edge, and the turns are -90 degrees.
		if (transform.position.z > worldSize / 2) {
			transform.position = new Vector3 (worldSize/2, transform.position.y,  transform.position.x);
			transform.Rotate (new Vector2 (0, -90));

			flippedLeft = true;
			skullTarget.parent.GetComponent<FollowTarget> ().Flip(flippedLeft);
			if (!zigZone && GameManager.Instance.questProgress < 2) {
				skull.position = skullTarget.position;
			}
			if (!GameManager.Instance.firstPerson) {
				cMan.yRotation -= 90f;
			}
			cMan.tarRot.y -= 90;
			this.GetComponent<MouseLook> ().xRotOffset -= 90;
			rb.velocity = Quaternion.AngleAxis (-90f, Vector3.up) * rb.velocity;

			GameManager.Instance.RotateWorld (-90);
		}
		if (transform.position.z < -worldSize / 2) {
			transform.position = new Vector3 (-worldSize/2, transform.position.y,  transform.position.x);
			transform.Rotate (new Vector2 (0, -90));

			flippedLeft = true;
			skullTarget.parent.GetComponent<FollowTarget> ().Flip(flippedLeft);
			if (!zigZone && GameManager.Instance.questProgress < 2) {
				skull.position = skullTarget.position;
			}
			if (!GameManager.Instance.firstPerson) {
				cMan.yRotation -= 90f;
			}
			cMan.tarRot.y -= 90;
			this.GetComponent<MouseLook> ().xRotOffset -= 90;
			rb.velocity = Quaternion.AngleAxis (-90f, Vector3.up) * rb.velocity;

			GameManager.Instance.RotateWorld (-90);
		}

		// Sickness, mazes and map rooms pick a random speed each frame, from 20–70% of maxSpeed,
		// or 10–46% in a maze with muck. Outside these, muck gives 1.7 times maxSpeed.
		if (GameManager.Instance.sick > 0 || mazeZone || mapRoom) {
			speedForward = maxSpeed * Random.Range (0.2f,0.7f);
			if (mazeZone && muckZone) {
				speedForward = maxSpeed * Random.Range (0.1f,0.46f);
			}
		} else {
			if (!muckZone) {
				speedForward = maxSpeed;
			} else {
				speedForward = maxSpeed * 1.7f;
			}
		}

		// Movement is only forward in local space. The forward push is the full vertical input
		// plus the horizontal input scaled by |sin| of the angle between camera and player yaw.
		// Turning happens through the camera's playerRotOff.
		moveVector = new Vector3 (0f, moveVector.y, Mathf.Abs (GameManager.Instance.ia.MoveVertical.Value) * (speedForward) + Mathf.Abs (Mathf.Sin ((cMan.yRotation - transform.rotation.eulerAngles.y) * (Mathf.Deg2Rad))) * Mathf.Abs (GameManager.Instance.ia.MoveHorizontal.Value) * (speedForward));
		if (!muckZone) {
			// With a speed of 4.2 and full diagonal input at a 90 degree angle, the push is 8.4,
			// which is clamped to 4.5 except in muck.
			moveVector = Vector3.ClampMagnitude (moveVector, 4.5f);
		}
		if (moveVector.magnitude > 0.5f) {
			anim.SetBool ("walking", true);
			shadowAnim.SetBool ("walking",true);
		} else {
			anim.SetBool ("walking", false);
			shadowAnim.SetBool ("walking",false);
		}

		// Sign is -1 only for backward input below -0.01, which mirrors the turn offset when
		// moving backward.
		float sign = -1;

	
		if(GameManager.Instance.ia.MoveVertical.Value > -0.01f){
			sign = 1;
		}

		// The target offset is (90 − 45|v|) × sign × h. Sideways input (v 0, h 1) gives 90,
		// forward-right gives 45, and back-right gives -45. The lerp factor, about 4.2 × 0.016 ×
		// 270 ≈ 18, is clamped to 1, so the offset snaps at normal speeds.
		cMan.playerRotOff = Mathf.Lerp (cMan.playerRotOff, (90 - Mathf.Abs(45 * GameManager.Instance.ia.MoveVertical.Value)) * (sign * GameManager.Instance.ia.MoveHorizontal.Value), speedForward * Time.deltaTime * turnSpeed);

		// This is the first-person vector. Strafing uses the horizontal input at speed/1.3 and
		// forward uses the vertical input at full speed.
		Vector3 fpVec = new Vector3(GameManager.Instance.ia.MoveHorizontal.Value * (speedForward/1.3f), 0f, GameManager.Instance.ia.MoveVertical.Value *(speedForward));

		// fpNum blends from the third-person forward push toward the first-person vector.
		moveVector = Vector3.Lerp (moveVector, fpVec, GameManager.Instance.fpNum);

		// The force is applied in the player's local frame and scaled by frame time.
		rb.AddRelativeForce (moveVector * 880f * Time.deltaTime);
}
}
