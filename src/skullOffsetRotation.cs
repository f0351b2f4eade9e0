using UnityEngine;

/// <summary>
/// Turns the skull's children by angle degrees about the up axis. The object itself is left to
/// LookAtTarget, so the offset keeps its turn while the skull faces its target.
/// </summary>
public class skullOffsetRotation : MonoBehaviour
{
    public float angle;

    void LateUpdate()
    {
        foreach (Transform child in transform)
        {
            child.localRotation = Quaternion.Euler(0f, angle, 0f);
        }
    }
}
