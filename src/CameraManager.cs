/*
 * Drives four cameras that view one scene from positions turned 90, 180 and 270 degrees about the
 * world and shifted by worldSize, together with a sky camera, mirror cameras and an effect camera.
 * Update eases the follow distance and sideways offset from input and game state. It then either
 * aims all four cameras through PositionCameras or snaps them to a pause view through
 * PositionPauseCam. PositionCameras turns tarRot into yaw and height, and casts against the Ground
 * layer to pull the camera in or swing it away from walls. It writes shortenedDist back, and
 * Update averages that value on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityStandardAssets.ImageEffects;

public class CameraManager : MonoBehaviour
{
    public Bloom bloom2007;
    public PixelateScript pixelateScr;
    public Transform[] pauseCamPos;
    public int pauseCam;
    public Transform[] cameras;
    public Camera[] mirrorCams;//bottom left, bottom right, top left, top right
    public Camera effectCam;

    private bool[] activeCameras = new bool[3];//also cams
    
    public Player player;

    public Transform target,
                     skyCam, fpTarget;
    /// <summary>
    /// worldSize offsets and wraps the mirrored camera positions, and minCamAngle is the upper
    /// clamp on tarRot.x.
    /// </summary>
    public float worldSize, minCamAngle = 1.3f, screenShakeIntens;
    /// <summary>
    /// minDist is the normal follow distance and maxDist is used in open zones and the intro;
    /// minFOV and maxFOV bound the field of view. distance is the eased target, while shortenedDist
    /// is the obstruction-limited value actually applied.
    /// </summary>
    private float minFOV = 27, maxFOV = 44, minDist = 5.9f, maxDist = 10.5f, 
                  distance = 3.5f;

    /// <summary>
    /// Counts seconds that camera 0 has been blocked, up to about 5, and drains twenty times faster
    /// when clear. Auto-turning only runs while it is low, so a wall nudges the view briefly
    /// instead of fighting the player for long.
    /// </summary>
    private float cameraCorrectionTimer;

    public Gradient skyColorStormy;
    /// <summary>
    /// y is the yaw that yRotation eases toward. x drives relativePos.y and is clamped to [-6,
    /// minCamAngle].
    /// </summary>
    public Vector2 tarRot = new Vector2(-2.2f, -165);
    private float rotateSpeed = 1.55f,
                  shortenedDist = 3.5f,
                  lookPosY;
    public float yRotation = 65;
    private float smoothStrength = 6;
    public bool obstructed;
    /// <summary>
    /// Holds the last 25 shortenedDist samples for a moving average.
    /// </summary>
    private List<float> distList = new List<float>();
    private Vector3 relativePos;
    /// <summary>
    /// Sideways camera offset, which drifts between -0.8 and 0.8 with horizontal input.
    /// </summary>
    private float relPosX = 0.1f;
    public float playerRotOff;

    public Transform flyCam;
    bool useFlyCam;
    public bool introCard;
    /// <summary>
    /// Remembers tarRot.x while inside a zone so it can be restored when the distance recovers.
    /// </summary>
    private float prevXRot = -2.2f;

    void Start()
    {
        // These values overwrite any inspector values.
        minCamAngle = 1.3f;
        tarRot.x = -0.9f;

        // On the level 1 intro the camera starts 15 units back and turned around. While introCard
        // is set, player rotation and camera input are skipped.
        if (GameManager.Instance.intro && GameManager.Instance.currentLevel == 1)
        {
            introCard = true;
            tarRot.y = -170;
            yRotation = -170;
            prevXRot = -1.5f;
            tarRot.x = -1.5f;
            distance = 15;
            shortenedDist = 15;
        }

        useFlyCam = GameManager.Instance.cinematic;

        // x is the sideways offset, y the height offset and z the distance behind the target, all
        // in camera space.
        relativePos = new Vector3(0.1f,0,distance);

        // Layers 8, 9 and 20 get their own cull distances; every other entry stays 0, which Unity
        // treats as the far clip plane.
        float[] layerCull = new float[32];
        layerCull[8] = 15;
        layerCull[9] = 160;
        layerCull[20] = 38;
        foreach (Transform t in cameras)
        {
            t.GetComponent<Camera>().layerCullDistances = layerCull;
        }
    }
    
    void Update () {
        float xRate = 0;
        if (GameManager.Instance.ia.MoveHorizontal.Value > 0.5f && GameManager.Instance.curState == GameManager.GameState.walking)
        {
            // The rate is fast (1.2) while the offset is still on the old side and slow (0.3) once
            // it has crossed, so the camera swings over quickly and then settles.
            if(relPosX > 0)
                xRate = 1.2f;
            else
                xRate = 0.3f;
            relPosX = Mathf.Lerp(relPosX, -0.8f, Time.deltaTime * xRate);
        }
        else if (GameManager.Instance.ia.MoveHorizontal.Value < -0.5f && GameManager.Instance.curState == GameManager.GameState.walking)
        {
            if (relPosX < 0)
                xRate = 1.2f;
            else
                xRate = 0.3f;
            relPosX = Mathf.Lerp(relPosX, 0.8f, Time.deltaTime * xRate);
        }
        relativePos.x = relPosX;

        // For example, a sensitivity of 0.5 gives a rotateSpeed of 1.8.
        rotateSpeed = 0.3f +  GameManager.Instance.camSensitivity * 3;
        if (GameManager.Instance.mode2007)
        {
            bloom2007.enabled = true;
            pixelateScr.enabled = false;
        }
        else
        {
            bloom2007.enabled = false;
            pixelateScr.enabled = true;
        }

        

        // Exactly one branch sets the distance target each frame: the intro card, interacting, or
        // one of the walking zone cases.
        if (introCard)
        {
            distance = Mathf.Lerp(distance, maxDist, Time.deltaTime * 0.01f);
        }
        else if (GameManager.Instance.curState == GameManager.GameState.interacting)
        {
            if (GameManager.Instance.closestItem != null)
            {
                if (GameManager.Instance.closestItem.tag == "dialogue")
                {
                    // The camera closes to about 3.47 units for dialogue and about 3.93 for other
                    // items.
                    distance = Mathf.Lerp(distance, minDist/1.7f, Time.deltaTime * 8.4f);
                }
                else
                {
                    distance = Mathf.Lerp(distance, minDist/1.5f, Time.deltaTime * 8.4f);
                }
            }
            else
            {
                distance = Mathf.Lerp(distance, minDist / 1.5f, Time.deltaTime * 8.4f);
            }
            
        }
        else
        {
            // Open zig or vista zones pull out to maxDist, but not while sick or on a slope.
            if((player.zigZone || player.vistaZone) && GameManager.Instance.sick <= 0 && !player.slopeZone)
            {
                distance = Mathf.Lerp(distance, maxDist, Time.deltaTime * 4.35f);
            }
            else if (player.insideZone)
            {
                // Inside zones pull in to about 2.68 units while tracking the current pitch.
                distance = Mathf.Lerp(distance, minDist / 2.2f, Time.deltaTime * 4.45f);
                prevXRot = tarRot.x;
            }
            else if (distance < minDist * 0.98f)
            {
                distance = Mathf.Lerp(distance, minDist, Time.deltaTime * 8.7f);
                tarRot.x = prevXRot;
            }
            else
            {
                distance = Mathf.Lerp(distance, minDist, Time.deltaTime * 3.7f);
                prevXRot = tarRot.x;
            }
        }
        
                    
        // Each frame the current shortenedDist is appended, the list is trimmed to 25 entries, and
        // shortenedDist is replaced by their mean. The list always holds at least one entry, so
        // the division never sees zero.
        distList.Add(shortenedDist);
        if(distList.Count > 25)
        {
            distList.RemoveAt(0);
        }

        float averageDistance = 0;
        foreach (float num in distList)
        {
            averageDistance += num;
        }
        averageDistance = averageDistance / distList.Count;
        shortenedDist = averageDistance;



        relativePos.z = shortenedDist;
        // The fly camera always positions itself. The follow camera moves only when the game is
        // unpaused and pauseCam is 0. When paused with pauseCam 0, the cameras stay where they
        // are.
        if (useFlyCam)
        {
            PositionCameras();
        }
        else if (GameManager.Instance.paused == false && pauseCam == 0)
        {

            if (GameManager.Instance.firstPerson == false)
            {
                if (GameManager.Instance.curState != GameManager.GameState.interacting && GameManager.Instance.curState != GameManager.GameState.inventoryScreen
                    && !introCard)
                    RotatePlayer();
            }
            PositionCameras();
        }
        else if(pauseCam != 0)
        {
            PositionPauseCam();
        }
    }



    /// <summary>
    /// Any nonzero index makes Update place the cameras with PositionPauseCam each frame; 0 returns
    /// to the follow camera.
    /// </summary>
    public void SetPauseCam(int s)
    {
        pauseCam = s;
    }

    private void PositionPauseCam()
    {
        // Indexes out of range are ignored. The loop writes cameras 0 to 3, so the array needs at
        // least four entries.
        if(pauseCamPos.Length > pauseCam)
        {

            for (int i = 0; i < 4; i++)
            {
                cameras[i].position = pauseCamPos[pauseCam].position;
                cameras[i].rotation = pauseCamPos[pauseCam].rotation;
            }
        }
    }





    /// <summary>
    /// Steps run in order: yaw, base positions, pitch offset, then per-camera wall tests. The wall
    /// tests change tarRot and shortenedDist for the next frame.
    /// </summary>
    private void PositionCameras()
    {
        obstructed = false;
        Vector3[] camPos;
        camPos = new Vector3[4];

        Quaternion[] rotations;
        rotations = new Quaternion[4];

        // The fly camera copies its yaw from pauseCamPos[1], while first person eases the yaw
        // toward 0.
        if (useFlyCam)
            yRotation = pauseCamPos[1].rotation.eulerAngles.y;
        else if (GameManager.Instance.firstPerson)
            yRotation = Mathf.Lerp(yRotation, 0, Time.deltaTime);
        else
        {
            if (GameManager.Instance.curState != GameManager.GameState.interacting && GameManager.Instance.curState != GameManager.GameState.inventoryScreen
                && !introCard)
            {
                // The gamepad gets a larger multiplier than the mouse, and each frame's change is
                // clamped to ±15 degrees.
                if (GameManager.Instance.usingGamepad)
                    tarRot.y += Mathf.Clamp(GameManager.Instance.ia.CamHorizontal.Value * rotateSpeed * 2.14f, -15,15);
                else
                    tarRot.y += Mathf.Clamp(GameManager.Instance.ia.CamHorizontal.Value * rotateSpeed * 0.74f, -15, 15);
            }
            yRotation = Mathf.Lerp(yRotation, tarRot.y, Time.deltaTime * smoothStrength);
            
        }
        float xRot = 0;
        if (useFlyCam)
        {
            xRot = pauseCamPos[1].rotation.eulerAngles.x;
        }

        // Each mirrored camera faces 90 degrees further round than the one before it.
        rotations[0] = Quaternion.Euler(xRot, yRotation, 0);
        rotations[1] = Quaternion.Euler(xRot, yRotation + 90, 0);
        rotations[2] = Quaternion.Euler(xRot, yRotation + 180, 0);
        rotations[3] = Quaternion.Euler(xRot, yRotation + 270, 0);
        // fpNum blends from the third-person target (0) to the first-person target (1).
        camPos[0] = Vector3.Lerp(target.position, fpTarget.position, GameManager.Instance.fpNum);
        if (useFlyCam)
        {
            camPos[0] = pauseCamPos[1].position;
        }
        // As a worked example, a base of (2, y, 3) with worldSize 100 gives (3, y, 98).
        camPos[1] = Quaternion.Euler(0.0f, -90.0f, 0.0f) * new Vector3(-camPos[0].x, camPos[0].y, -camPos[0].z) + new Vector3(0, 0, worldSize);
        // A half-turn plus (W, 0, W) gives (W − x, y, W − z); for example, (2, y, 3) becomes (98,
        // y, 97).
        camPos[2] = Quaternion.Euler(0.0f, -180.0f, 0.0f) * camPos[0] + new Vector3(worldSize, 0, worldSize);
        // The same base gives (97, y, 2) here.
        camPos[3] = Quaternion.Euler(0.0f, -270.0f, 0.0f) * new Vector3(-camPos[0].x, camPos[0].y, -camPos[0].z) + new Vector3(worldSize, 0, 0);


        float zMouse;

        if (GameManager.Instance.curState != GameManager.GameState.interacting && GameManager.Instance.curState != GameManager.GameState.inventoryScreen 
            && !introCard)
        {
            // The vertical input is scaled by frame time and negated, and invertY flips its sign.
            float invertY = 1;
            if (GameManager.Instance.invertY == true)
            {
                invertY = -1;
            }
            if (GameManager.Instance.usingGamepad)
                zMouse = GameManager.Instance.ia.CamVertical.Value * invertY * (rotateSpeed * 2.26f) * -Time.deltaTime;
            else
                zMouse = GameManager.Instance.ia.CamVertical.Value * invertY * (rotateSpeed * 1.53f) * -Time.deltaTime;
        }
        else
            zMouse = 0.0f;

        Vector3 relativeShake = Vector3.zero;
        if (useFlyCam)
        {
            zMouse = 0;
        }
        else if (GameManager.Instance.curState == GameManager.GameState.interacting)
        {
            if(GameManager.Instance.closestItem != null && GameManager.Instance.closestItem.tag == "dialogue")
            {
                tarRot.x = -0.9f;
            }
            // While interacting, camera input is ignored and the height eases to tarRot.x, which
            // dialogue forces to -0.9.
            relativePos.y = Mathf.Lerp(relativePos.y,tarRot.x, smoothStrength * 0.9f * Time.deltaTime);
            relativeShake = Vector3.Lerp(relativePos, Vector3.zero, GameManager.Instance.fpNum);
        }
        else
        {
            tarRot.x -= zMouse;
            tarRot.x = Mathf.Clamp(tarRot.x, -6, minCamAngle);

 
            // A negative pitch lowers relativePos.y to match it; otherwise the height rests at
            // 0.15.
            if (tarRot.x < 0)
            {
                relativePos.y = Mathf.Lerp(relativePos.y, tarRot.x, smoothStrength * 0.9f * Time.deltaTime);
            }
            else
            {
                relativePos.y = Mathf.Lerp(relativePos.y, 0.15f, smoothStrength * 0.9f * Time.deltaTime);
            }
            // The offset shrinks to zero as fpNum reaches 1, so first person sits on the target.
            relativeShake = Vector3.Lerp(relativePos, Vector3.zero, GameManager.Instance.fpNum);    
        }
        
        // Shakes below 0.03 are dropped. Above that, a random offset up to one twentieth of the
        // intensity is added, and the intensity decays at the end of the method.
        if (screenShakeIntens > 0.03f)
        {
            relativeShake += Random.insideUnitSphere * (screenShakeIntens/20);
        }

        for (int i = 0; i < 4; i++)
		{
            
            // The look point sits 0.4 units above the unshifted base position.
            Vector3 actualLookPos = camPos[i] + new Vector3(0,0.4f,0);
            RaycastHit hit;
            hit = new RaycastHit();

            // Subtracting the rotated offset places the camera behind the target along that
            // camera's own heading.
            camPos[i] = camPos[i] - rotations[i] * relativeShake;


            float lookPos = 0;
            // For example, tarRot.x = -3 gives 0.36, and tarRot.x = 0.35 gives about 1.91.
            // Mathf.Lerp clamps t, so 1.0 and above give 3.1.
            if (GameManager.Instance.curState != GameManager.GameState.interacting)
            {
                if(tarRot.x < -0.3f)
                {
                    lookPos = Mathf.Lerp(0.72f, 0f, tarRot.x / -6);
                }
                else
                {
                    lookPos = Mathf.Lerp(0.72f, 3.1f, (0.3f + tarRot.x) / 1.3f);
                }
            }

            // lookPosY is shared across the loop, so it eases four times per frame.
            lookPosY = Mathf.Lerp(lookPosY, lookPos, Time.deltaTime * 0.7f);

            // Only the upper bound is checked. The camera and the look point shift together so
            // their relation is kept.
            if (camPos[i].x > worldSize)
            {
                camPos[i] = new Vector3(camPos[i].x - worldSize * 2, camPos[i].y, camPos[i].z);
                actualLookPos = new Vector3(actualLookPos.x - worldSize * 2, actualLookPos.y, actualLookPos.z);
            }
            if (camPos[i].z > worldSize)
            {
                camPos[i] = new Vector3(camPos[i].x, camPos[i].y, camPos[i].z - worldSize * 2);
                actualLookPos = new Vector3(actualLookPos.x, actualLookPos.y, actualLookPos.z - worldSize * 2);
            }



            actualLookPos.y += lookPosY;
            if (useFlyCam == false)
            {
                // Two probes angled 17 degrees to each side detect walls within 4.8 units.
                bool rightWall = Physics.Linecast(actualLookPos, actualLookPos + (Quaternion.Euler(0, -17, 0) * (camPos[i] - actualLookPos)), out hit, 1 << LayerMask.NameToLayer("Ground"));
                if (rightWall)
                    rightWall = Vector3.Distance(actualLookPos, hit.point) < 4.8f;
                bool leftWall = Physics.Linecast(actualLookPos, actualLookPos + (Quaternion.Euler(0, 17, 0) * (camPos[i] - actualLookPos)), out hit, 1 << LayerMask.NameToLayer("Ground"));
                if (leftWall)
                    leftWall = Vector3.Distance(actualLookPos, hit.point) < 4.8f;


                bool raycast = Physics.Linecast(actualLookPos, camPos[i], out hit, 1 << LayerMask.NameToLayer("Ground"));
                // Only camera 0 drives the timer; the other cameras read it.
                if (i == 0 && (rightWall || leftWall || raycast))
                {
                    if (cameraCorrectionTimer < 5)
                    {
                        cameraCorrectionTimer += Time.deltaTime;
                    }
                }
                else if (i == 0)
                {
                    cameraCorrectionTimer -= Time.deltaTime * 20;
                    if (cameraCorrectionTimer < 0)
                    {
                        cameraCorrectionTimer = 0;
                    }
                }

                // When only one side is blocked and the direct line is clear, the yaw turns away
                // at 35 degrees per second and the pitch drifts toward -3.
                if (raycast == false && rightWall && !leftWall && cameraCorrectionTimer < 0.6f)
                {
                    tarRot.y += Time.deltaTime * 35f;
                    tarRot.x = Mathf.Lerp(tarRot.x, -3, Time.deltaTime * 0.3f);
                }
                else if (raycast == false && leftWall && !rightWall && cameraCorrectionTimer < 0.6f)
                {
                    tarRot.y -= Time.deltaTime * 35f;
                    tarRot.x = Mathf.Lerp(tarRot.x, -3, Time.deltaTime * 0.3f);
                }
                if (raycast)
                {
                    // Only camera 0, and only at low pitch, pulls shortenedDist to 90% of the hit
                    // distance.
                    if (i == 0 && tarRot.x < -0.3f)
                    {
                        shortenedDist = Mathf.Lerp(shortenedDist, Vector3.Distance(actualLookPos, hit.point) * 0.9f, Time.deltaTime * 12.2f);
                        obstructed = true;
                    }
                    // This change only affects cameras handled later in the loop, because this
                    // camera's position is already set.
                    relativeShake.z = shortenedDist;


                    // When the camera is squeezed under 2.5 units early in a block, the sign of
                    // the cross product picks which way to turn at 150 degrees per second.
                    if (relativeShake.z < 2.5f && cameraCorrectionTimer < 2)
                    {
                        Vector3 cross = Vector3.Cross(hit.normal, hit.point - actualLookPos);
                        float dotProd = Vector3.Dot(cross, Vector3.up);

                        if (dotProd > 0)
                        {
                            tarRot.y -= 150 * Time.deltaTime;
                        }
                        else
                        {
                            tarRot.y += 150 * Time.deltaTime;
                        }

                        tarRot.x = Mathf.Lerp(tarRot.x, -1f, Time.deltaTime * 1.5f);
                    }
                }
                else if (i == 0)
                {
                    obstructed = false;
                    shortenedDist = Mathf.Lerp(shortenedDist, distance, Time.deltaTime * 4.4f);
                }
            }
            // Pitches above -0.3 also raise the camera. At the 1.3 clamp the raise is 1.6/2.3 ×
            // 1.2, about 0.83 units.
            if (tarRot.x > -0.3f)
            {
                camPos[i].y += Mathf.Lerp(0, 1.2f, (0.3f + tarRot.x) / 2.3f);
            }

            cameras[i].position = camPos[i];
            if (useFlyCam == false)
                cameras[i].LookAt(actualLookPos);

            // After LookAt, fpNum blends toward the first-person rotation.
            cameras[i].rotation = Quaternion.Slerp(cameras[i].rotation, rotations[i] * fpTarget.rotation, GameManager.Instance.fpNum);
            if (useFlyCam)
                cameras[i].rotation = rotations[i];

            Camera thisCam = cameras[i].GetComponent<Camera>();

            // Camera 0 uses its second child and the others use their first.
            int childNum = 0;
            if (i == 0)
            {
                childNum = 1;
            }

            Camera thisCam2 = cameras[i].GetChild(childNum).GetComponent<Camera>();

            if (useFlyCam)
            {
                // Keys 5 and 6 zoom the fly camera. Dividing by timeScale keeps the zoom rate the
                // same in slow motion.
                if (Input.GetKey(KeyCode.Alpha6))
                {
                    thisCam.fieldOfView -= 1.8f * (Time.deltaTime / Time.timeScale);
                    thisCam2.fieldOfView -= 1.8f * (Time.deltaTime / Time.timeScale);
                    skyCam.GetComponent<Camera>().fieldOfView -= 0.2f * (Time.deltaTime / Time.timeScale);
                }
                if (Input.GetKey(KeyCode.Alpha5))
                {
                    thisCam.fieldOfView += 1.8f * (Time.deltaTime / Time.timeScale);
                    thisCam2.fieldOfView += 1.8f * (Time.deltaTime / Time.timeScale);
                    skyCam.GetComponent<Camera>().fieldOfView += 0.2f * (Time.deltaTime / Time.timeScale);
                }
            }
            else if (GameManager.Instance.sick > 0 && GameManager.Instance.currentLevel != 3)
            {
                thisCam.fieldOfView = Mathf.Lerp(thisCam.fieldOfView, minFOV, Time.deltaTime * 0.9f);
                thisCam2.fieldOfView = Mathf.Lerp(thisCam2.fieldOfView, minFOV, Time.deltaTime * 0.9f);
                effectCam.fieldOfView = Mathf.Lerp(effectCam.fieldOfView, minFOV, Time.deltaTime * 0.9f);
            }
            else if(GameManager.Instance.currentLevel != 3)
            {
                thisCam.fieldOfView = Mathf.Lerp(thisCam.fieldOfView, maxFOV, Time.deltaTime * 0.3f);
                effectCam.fieldOfView = Mathf.Lerp(effectCam.fieldOfView, maxFOV, Time.deltaTime * 0.3f);
                thisCam2.fieldOfView = Mathf.Lerp(thisCam2.fieldOfView, maxFOV, Time.deltaTime * 0.3f);
            }

        }
        // The sky camera follows camera 0's rotation.
        skyCam.rotation = cameras[0].rotation;
        screenShakeIntens = Mathf.Lerp(screenShakeIntens, 0, Time.deltaTime * 3);   
	}

    void FixedUpdate()
    {
        if(useFlyCam == false)
        {

            // The first three mirror cameras turn off when the angle between camera 0's forward
            // and the player's position vector exceeds 125 degrees outside edge and zig zones. The
            // enabled checks keep the cameras from being toggled every step.
            if (player.edgeZone == false && player.zigZone == false && Vector3.Angle(cameras[0].forward, player.transform.position) > 125 && mirrorCams[0].enabled == true)
            {
                mirrorCams[0].enabled = false;
                mirrorCams[1].enabled = false;
                mirrorCams[2].enabled = false;
            }
            else if (player.edgeZone || player.zigZone || Vector3.Angle(cameras[0].forward, player.transform.position) <= 125)
            {
                if (mirrorCams[0].enabled == false)
                {
                    mirrorCams[0].enabled = true;
                    mirrorCams[1].enabled = true;
                    mirrorCams[2].enabled = true;
                }
            }
        }
        else
        {
            mirrorCams[0].enabled = true;
            mirrorCams[1].enabled = true;
            mirrorCams[2].enabled = true;
        }
    }

    /// <summary>
    /// The player's stored mouse X history is cleared, and in third person the camera yaw turns by
    /// the given degrees.
    /// </summary>
    public void RotateOverSeam(float degrees)
    {
        player.GetComponent<MouseLook>().rotArrayX.Clear();
        if (GameManager.Instance.firstPerson == false)
            yRotation += degrees;
    }

    private void RotatePlayer()
    {
        // Backward input faces the target opposite the camera yaw. The turn speed scales with
        // stick magnitude, so there is no turning with no input.
        if (GameManager.Instance.ia.MoveVertical.Value > -0.01f)
        {
            target.rotation = Quaternion.Slerp(target.rotation, Quaternion.Euler(0, yRotation + playerRotOff, 0),
                Time.deltaTime * 15 * new Vector2(GameManager.Instance.ia.MoveHorizontal.Value, GameManager.Instance.ia.MoveVertical.Value).magnitude);
        }
        else
        {
            target.rotation = Quaternion.Slerp(target.rotation, Quaternion.Euler(0, yRotation + 180 + playerRotOff, 0),
                Time.deltaTime * 15 * new Vector2(GameManager.Instance.ia.MoveHorizontal.Value, GameManager.Instance.ia.MoveVertical.Value).magnitude);
        }
    }

}
