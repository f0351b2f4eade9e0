using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text in the world that shows while the player stands in its zone. The player sets isInside
/// every frame it is inside, so it is cleared again after each frame.
/// </summary>
public class IntroTextFade : MonoBehaviour
{
    public bool isInside;
    private Text[] texts;
    private float alpha;

    void Start()
    {
        texts = GetComponentsInChildren<Text>();
        SetAlpha();
    }

    void LateUpdate()
    {
        alpha = Mathf.MoveTowards(alpha, isInside ? 1f : 0f, Time.deltaTime);
        SetAlpha();
        isInside = false;
    }

    void SetAlpha()
    {
        foreach (Text t in texts)
        {
            Color c = t.color;
            c.a = alpha;
            t.color = c;
        }
    }
}
