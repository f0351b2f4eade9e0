/*
 * Moves this object after a target, easing toward target plus offset each frame, or snapping in
 * LateUpdate when the follow speed is zero. As the skull follower, it snaps near the target in the
 * edge zone and drifts to a pause pose while paused. Flip also turns a sibling angle by 90
 * degrees.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Vector3 offset;
    public Vector3 followSpeed;
    public bool useStartOffset;
    public bool skullTarget;
    public Transform target;

    // Start is called before the first frame update
    void Start()
    {
        if (useStartOffset)
        {
            // Replaces the inspector offset with the gap the object was placed at.
            offset = transform.position - target.position;
        }
    }

    void SmoothFollow()
    {
        if (!skullTarget || !GameManager.Instance.playerScript.edgeZone)
        {
            // The lerp factor is deltaTime times speed. For example, speed 5 at 60 fps gives about
            // 0.083 per frame. Lerp clamps the factor at 1, so very high speeds snap.
            transform.position =
                new Vector3(Mathf.Lerp(transform.position.x, target.position.x + offset.x, Time.deltaTime * followSpeed.x),
                Mathf.Lerp(transform.position.y, target.position.y + offset.y, Time.deltaTime * followSpeed.y),
                Mathf.Lerp(transform.position.z, target.position.z + offset.z, Time.deltaTime * followSpeed.z));
        }
        else if (Vector3.Distance(transform.position, target.position) < 5f)
        {
            // In the edge zone the skull jumps to target plus offset, but only within 5 units.
            // Beyond that it stays put.
            transform.position =
                new Vector3(target.position.x + offset.x,
                target.position.y + offset.y, 
                target.position.z + offset.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if ((followSpeed.magnitude > 0) && (!GameManager.Instance.paused || !skullTarget))
        {
            // Following re-enables the look-at that the pause branch turns off.
            SmoothFollow();
            if (skullTarget)
                GetComponent<LookAtTarget>().enabled = true;
            
        }

        else if (GameManager.Instance.paused && skullTarget && !GameManager.Instance.playerScript.zigZone && GameManager.Instance.questProgress < 2)
        {
            // Position and rotation ease toward the pause pose at the same factor of 3.
            transform.position = Vector3.Lerp(transform.position, GameManager.Instance.skullPausePos.position, Time.deltaTime * 3.0f);
            GetComponent<LookAtTarget>().enabled = false;
            transform.rotation = Quaternion.Slerp(transform.rotation, GameManager.Instance.skullPausePos.rotation, Time.deltaTime * 3.0f);
        }
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so the snap uses the target's final position for
        // this frame.
        if ((followSpeed.magnitude <= 0) && (!GameManager.Instance.playerScript.zigZone))
        {
            transform.position = target.position + offset;
        }
    }

    public void Flip(bool left)
    {
        if (!GameManager.Instance.playerScript.zigZone)
        {
            transform.position = target.position + offset;
            if (left)
            {
                // The C# remainder keeps the sign, so 0 - 90 gives -90 rather than 270.
                GetComponent<skullOffsetRotation>().angle = (GetComponent<skullOffsetRotation>().angle - 90f) % 360;
            }
            else
            {
                GetComponent<skullOffsetRotation>().angle = (GetComponent<skullOffsetRotation>().angle + 90f) % 360;
            }
        }
    }
}
