/*
 * Stores a storm fog density curve and color gradients for storm lighting.
 */
using UnityEngine;

public class FogColorDensity : MonoBehaviour
{
    public AnimationCurve stormFogDensity;
    public Gradient stormAmbientLight;
    public Gradient stormFogColor;
    public Gradient moonColor;
}
