// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects): the camera
// effect components as plain holders of the settings the game sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        public int iterations;
    }

    public class Bloom : MonoBehaviour { }

    public class NoiseAndGrain : MonoBehaviour
    {
        public float intensityMultiplier;
    }

    public class ContrastEnhance : MonoBehaviour
    {
        public float intensity;
        public float threshold;
    }

    public class Vortex : MonoBehaviour
    {
        public float angle;
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float chromaticAberration;
    }

    public class ColorCorrectionCurves : MonoBehaviour
    {
        public Color selectiveFromColor;
        public Color selectiveToColor;
    }
}
