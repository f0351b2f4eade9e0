/*
 * Links a slider to the manager's sfx or music volume and converts both ways, with a slider value
 * of 0.5 meaning a volume of zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlVolume : MonoBehaviour
{
    private Slider s;
    public bool sfx;

    private void Start()
    {
        s = GetComponent<Slider>();

        float v;
        if (sfx)
            v = UnitySingletonPersistent<GameManager>.Instance.sfxVol;
        else
            v = UnitySingletonPersistent<GameManager>.Instance.musicVol;

        if (v > 0)
            s.value = (v / 5f) + 0.5f;
        else
            s.value = (v / 50f) + 0.5f;
    }

    private void Update()
    {
        var input = s.value - .5f;

        // Above the midpoint each slider unit is worth 5 and below it 50, so slider 0.9 gives 2
        // and slider 0.1 gives -20; Start applies the inverse.
        if (input > 0)
            input *= 5f;
        else
            input *= 50f;

        if (sfx)
            UnitySingletonPersistent<GameManager>.Instance.sfxVol = input;
        else
            UnitySingletonPersistent<GameManager>.Instance.musicVol = input;
    }
}
