/*
 * On start, hides itself during the intro; otherwise it hides the optional hideAfterIntro object
 * instead.
 */
using UnityEngine;

public class DungeonBridge : MonoBehaviour
{
    public Transform hideAfterIntro;

    void Start()
    {
        if (UnitySingletonPersistent<GameManager>.Instance.intro)
            gameObject.SetActive(false);
        else if (hideAfterIntro != null)
            hideAfterIntro.gameObject.SetActive(false);
    }
}
