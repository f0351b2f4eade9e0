using UnityEngine;
using UnityEngine.UI;

public class ColorFlicker : MonoBehaviour
{
    public Color color1, color2;
    public bool UIimage;
    Image thisImage;
    // Start is called before the first frame update
    void Start()
    {
        // The Image is fetched only when UIimage is set, and Update reads it only under the same
        // flag.
        if (UIimage)
        {
            thisImage = GetComponent<Image>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (UIimage)
        {
            // Each frame picks either colour with even odds, so the flicker rate follows the frame
            // rate.
            if (Random.Range(0f, 1f) > 0.5f)
            {
                thisImage.color = color1;
            }
            else
            {
                thisImage.color = color2;
            }
        }
    }
}
