/*
 * Pixelates the camera image by choosing a downscale factor from the screen width each frame, then
 * rendering through the shader into a smaller point-filtered texture and stretching it back out.
 * ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelateScript : MonoBehaviour {
	private int scale;
    public Shader s;
    /// <summary>
    /// The value -99 means pick the factor from the width alone. Any other value is added to the
    /// factor for that width, so width 1920 gives 4, or 5 with an override of 1.
    /// </summary>
    public int overrideScale = -99;
    Material mat;

	void Update(){
		if (overrideScale == -99) {
			if (Screen.width < 800) {
				scale = 2;
			} else if (Screen.width < 1650) {
				scale = 3;
			} else if (Screen.width < 2500) {
				scale = 4;
			} else {
				scale = 5;
			}
		} else {
			
			if (Screen.width < 800) {
				scale = 2 + overrideScale;
			} else if (Screen.width < 1650) {
				scale = 3 + overrideScale;
			} else if (Screen.width < 2500) {
				scale = 4 + overrideScale;
			} else {
				scale = 5 + overrideScale;
			}
		}
	}

	public void OnRenderImage(RenderTexture src, RenderTexture dest) {
        if (mat == null) mat = new Material(s);
        // At factor 4, a 1920x1080 screen is drawn into a 480x270 texture.
        RenderTexture r = RenderTexture.GetTemporary(Mathf.CeilToInt (Screen.width/scale), Mathf.CeilToInt(Screen.height/scale));
		// Point filtering keeps the stretched pixels as hard blocks instead of blending them.
		r.filterMode = FilterMode.Point;
		src.filterMode = FilterMode.Point;
        Graphics.Blit(src, r, mat);
        Graphics.Blit(r, dest);
        RenderTexture.ReleaseTemporary(r);
    }
}
