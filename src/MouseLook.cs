/*
 * Turns the object from camera input, on either the yaw or the pitch axis as set by axes. It
 * averages recent rotation values over several frames to smooth the motion. Input comes from
 * GameManager's input actions, scaled by sensitivity and by deltaTime divided by timeScale. Look
 * is applied only in first person while walking or indoors with no intro card showing, or during
 * cinematics. Outside first person, the current rotation is taken as the new base.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseLook : MonoBehaviour {
	public enum RotationAxes { MouseX = 1, MouseY = 2}
	public RotationAxes axes = RotationAxes.MouseX;
    public bool invertY;

    public float xRotOffset;

	public float minimumX = -360F;
	public float maximumX = 360F;

    public float gamepadSensitivity;
	
	public float minimumY = -85F;
	public float maximumY = 85F;

    /// <summary>
    /// Holds recent accumulated yaw values, averaged each frame; Rotate clears it.
    /// </summary>
    public List<float> rotArrayX = new List<float>();
    List<float> rotArrayY = new List<float>();

    [Range(1, 30)]
    public float framesOfSmoothing = 5;
    public float sensitivityX;
    public float sensitivityY;
    float smoothSpeed = 5;

    float rotationX;
    float rotationY;

    float rotAverageX;
    float rotAverageY;
	
	Quaternion originalRotation;

    void Start ()
	{
		if(GetComponent<Rigidbody>())
        {
			GetComponent<Rigidbody>().freezeRotation = true;
        }
		// Every look rotation is multiplied onto this base rotation.
		originalRotation = transform.localRotation;
	}

    /// <summary>
    /// Adds the turn directly and clears the yaw history, so the next average starts from the new
    /// angle instead of blending in older values.
    /// </summary>
    public void Rotate(float degrees)
    {
        rotArrayX.Clear();
        rotationX += degrees;
        transform.Rotate(0, degrees, 0);
    }
    
    void Update ()
	{
        if (GameManager.Instance.cinematic)
        {
            smoothSpeed = 1.6f;
        }
        else
        {
            smoothSpeed = 5;
        }
        if (!GameManager.Instance.firstPerson && !GameManager.Instance.cinematic)
        {
            // Taking the base each frame here means look resumes relative to whatever rotation the
            // object has at that moment.
            originalRotation = transform.localRotation;
        }
        else if ((!GameManager.Instance.cMan.introCard && (GameManager.Instance.curState == GameManager.GameState.walking || GameManager.Instance.curState == GameManager.GameState.indoors) && GameManager.Instance.firstPerson) || GameManager.Instance.cinematic)
        {

            if (axes == RotationAxes.MouseX)
            {
                rotAverageX = 0f;
                if (GameManager.Instance.usingGamepad)
                {
                    // Dividing deltaTime by timeScale turns it back into real time; for example,
                    // at timeScale 0.5 a 0.02-second step counts as 0.04 seconds.
                    rotationX += GameManager.Instance.ia.CamHorizontal.Value * sensitivityX * gamepadSensitivity * (Time.deltaTime / Time.timeScale);
                }
                else
                {
                    rotationX += GameManager.Instance.ia.CamHorizontal.Value * sensitivityX * (Time.deltaTime / Time.timeScale);
                }

                rotArrayX.Add(rotationX);
                
                // With framesOfSmoothing set to 5, the list is trimmed as soon as it reaches 5, so
                // at most 4 values are averaged.
                if (rotArrayX.Count >= framesOfSmoothing)
                {
                    rotArrayX.RemoveAt(0);
                }
                for (int i = 0; i < rotArrayX.Count; i++)
                {
                    rotAverageX += rotArrayX[i];
                }
                rotAverageX /= rotArrayX.Count;
                // Yaw is clamped only after averaging; rotationX itself keeps accumulating without
                // limit.
                rotAverageX = ClampAngle(rotAverageX, minimumX, maximumX);
                // The offset is added after clamping, so the final angle can go beyond minimumX
                // and maximumX.
                rotAverageX += xRotOffset;

                Quaternion xQuaternion = Quaternion.AngleAxis(rotAverageX, Vector3.up);
                transform.localRotation = originalRotation * xQuaternion;
            }
            else
            {
                rotAverageY = 0f;
                float temp = 1f;
                if (invertY)
                {
                    temp = -1f;
                }
                if (GameManager.Instance.usingGamepad)
                {
                    rotationY += GameManager.Instance.ia.CamVertical.Value * gamepadSensitivity * sensitivityY * temp * (Time.deltaTime / Time.timeScale);
                }
                else
                {
                    rotationY += GameManager.Instance.ia.CamVertical.Value * sensitivityY * temp * (Time.deltaTime / Time.timeScale);
                }

                // Pitch is clamped before it is stored, so rotationY never winds past the limits,
                // which are ±85 by default.
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                rotArrayY.Add(rotationY);

                if (rotArrayY.Count >= framesOfSmoothing)
                {
                    rotArrayY.RemoveAt(0);
                }
                for (int j = 0; j < rotArrayY.Count; j++)
                {
                    rotAverageY += rotArrayY[j];
                }
                rotAverageY /= rotArrayY.Count;

                Quaternion yQuaternion = Quaternion.AngleAxis(rotAverageY, Vector3.left);
                // Pitch also slerps toward its target at smoothSpeed, which drops to 1.6 in
                // cinematics, so the view follows more slowly there.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, originalRotation * yQuaternion, smoothSpeed * (Time.deltaTime / Time.timeScale));
            }
        }
	}

    /// <summary>
    /// Both axes share one value; gamepad input is scaled further by gamepadSensitivity.
    /// </summary>
    public void SetSensitivity(float s)
    {
        sensitivityX = s;
        sensitivityY = s;
    }
    
    /// <summary>
    /// The remainder by 360 keeps the sign of the angle, so -370 becomes -10 and 725 becomes 5, and
    /// the result is then clamped to the min to max range.
    /// </summary>
    public static float ClampAngle (float angle, float min, float max)
	{
        angle = angle % 360;
        if ((angle >= -360F) && (angle <= 360F))
        {
            if (angle < -360F)
            {
                angle += 360F;
            }
            if (angle > 360F)
            {
                angle -= 360F;
            }
        }
        return Mathf.Clamp (angle, min, max);
	}
}
