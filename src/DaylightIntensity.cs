/*
 * Sets the light's intensity from a curve sampled at the manager's timeNum, fixed at 0.45 while
 * questProgress is 3.
 */
using UnityEngine;

public class DaylightIntensity : MonoBehaviour
{
    public AnimationCurve ac;
    Light lt;

    private void Start()
    {
        lt = GetComponent<Light>();
    }

    private void Update()
    {
        if(UnitySingletonPersistent<GameManager>.Instance.questProgress != 3)
        lt.intensity = ac.Evaluate(UnitySingletonPersistent<GameManager>.Instance.timeNum);
        else
            lt.intensity = 0.45f;
    }
}
