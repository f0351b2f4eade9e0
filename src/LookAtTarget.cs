using UnityEngine;

/// <summary>
/// Faces the target. Runs after the movement of the frame so it faces where the target ended up.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target != null) transform.LookAt(target);
    }
}
