/*
 * Spins the object at rotateSpeed degrees per second on each local axis.
 */
using UnityEngine;

public class ContinuousRotate : MonoBehaviour
{
    public Vector3 rotateSpeed;
    void Update()
    {
        transform.Rotate(rotateSpeed * Time.deltaTime);
    }
}
