/*
 * Moves the object's local height along a sine wave around midpoint while movement input is held,
 * with the size of the bob scaled by how far the input axes are pushed.
 */
using UnityEngine;

public class HeadBob : MonoBehaviour
{
    float timer = 0.0f;
    float bobbingSpeed = 0.25f;
    public float bobbingAmount = 0.05f;
    public float midpoint = 0.6f;

    void Update()
    {
        float waveslice = 0.0f;
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        if (Mathf.Abs(horizontal) == 0 && Mathf.Abs(vertical) == 0)
        {
            timer = 0.0f;
        }
        else
        {
            waveslice = Mathf.Sin(timer);
            // The phase advances a fixed 0.25 radians per frame, so the bob rate follows the frame
            // rate; it wraps after 2π.
            timer = timer + bobbingSpeed;
            if (timer > Mathf.PI * 2)
            {
                timer = timer - (Mathf.PI * 2);
            }
        }
        // waveslice is zero both when idle and at sin(0), and in both cases the height resets to
        // midpoint.
        if (waveslice != 0)
        {
            float translateChange = waveslice * bobbingAmount;
            float totalAxes = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
            // Clamping keeps diagonal input from doubling the bob: 1 plus 1 gives 1.
            totalAxes = Mathf.Clamp(totalAxes, 0.0f, 1.0f);
            translateChange = totalAxes * translateChange;

            Vector3 v = transform.localPosition;
            // Scaling by timeScale flattens the bob while time is stopped.
            v.y = midpoint + translateChange * Time.timeScale;
            transform.localPosition = v;
        }
        else
        {
            Vector3 v = transform.localPosition;
            v.y = midpoint;
            transform.localPosition = v;
        }
    }
}
