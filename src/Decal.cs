/*
 * On start, sets this object to a low fixed height offset by layer, with a tiny random height and
 * tilt jitter.
 */
using UnityEngine;

public class Decal : MonoBehaviour
{
    public int decalLayer;

    private void Start()
    {
        Vector3 n = transform.position;
        n.y = 0.004f;
        // For example, layer 2 ends between 0.034 and 0.045.
        n.y += Random.Range(0f, 0.011f) + (decalLayer * 0.015f);
        transform.position = n;
        transform.localRotation = Quaternion.Euler(
            new Vector3(transform.localRotation.eulerAngles.x + Random.Range(-0.001f, 0.001f),
            transform.localRotation.eulerAngles.y,
            transform.localRotation.eulerAngles.z + Random.Range(-0.001f, 0.001f)));
    }
}
