/*
 * Tints this object's material every frame. In clear weather the color comes from a gradient
 * sampled at the game manager's time value, and in storms from the shared sky color shifted by an
 * offset.
 */
using UnityEngine;

public class CloudsColor : MonoBehaviour
{
    public Vector3 offset;
    public Vector3 nightOff;
    public bool fadeIn;
    HSBColor targetCol;
    Vector3 offCol;
    float alpha;
    public Gradient colors;

    // Start is called before the first frame update
    void Start()
    {
        alpha = GetComponent<Renderer>().material.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        targetCol = GameManager.Instance.skyHSB;
        // Hue and saturation wrap around rather than clamp, so 0.9 + 0.2 becomes 0.1. Brightness
        // is clamped to 0–1 instead.
        targetCol.h = (targetCol.h + offset.x) % 1.0f;
        targetCol.s = (targetCol.s + offset.y) % 1.0f;
        targetCol.b = Mathf.Clamp01(targetCol.b + offset.z);

        Color temp;
        if (!GameManager.Instance.stormy)
        {
            temp = colors.Evaluate(GameManager.Instance.timeNum);
        }
        else
        {
            temp = targetCol.ToColor();
        }

        // Reapplies the alpha read in Start, so neither color source changes the clouds'
        // transparency.
        temp.a = alpha;

        GetComponent<Renderer>().material.color = temp;


    }
}
