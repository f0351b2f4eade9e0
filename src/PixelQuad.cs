/*
 * Renders the listed cameras into a low-resolution, point-filtered texture shown on this object's
 * material, with the quad scaled to fill the parent orthographic camera's view; both are rebuilt
 * when the screen size changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using InControl;

public class PixelQuad : MonoBehaviour {
    Camera c;
    public float scale = 3;
    public List<Camera> low;
    Transform t;
    RenderTexture r;
    Vector2 oldSize;
    Material m;

    void Start() {
        m = GetComponent<Renderer>().material;
        c = GetComponentInParent<Camera>();
        t = transform;
        r = NewRendTexture();

        // Orthographic size is half the view height.
        float scaleSize = c.orthographicSize * 2;
        t.localScale = new Vector3(scaleSize * c.aspect, scaleSize, 1);
    }

    RenderTexture NewRendTexture() {
        RenderTexture r;
        // E.g. a 1080-pixel-high 16:9 screen at scale 3 gives a 640×360 texture.
        float h = Screen.height / scale;
        r = new RenderTexture(Mathf.FloorToInt(h * c.aspect), Mathf.FloorToInt(h), 24, RenderTextureFormat.ARGB32);
        foreach (Camera l in low) {
            l.targetTexture = r;
        }
        r.generateMips = false;
        r.antiAliasing = 1;
        r.filterMode = FilterMode.Point;
        r.Create();
        m.SetTexture("_MainTex", r);
        return r;
    }

    void LateUpdate() {
        // oldSize starts at zero, so the first LateUpdate also rebuilds, replacing the texture
        // made in Start.
        if (oldSize != new Vector2(Screen.width, Screen.height)) {
            Destroy(r);
            r = NewRendTexture();
            oldSize = new Vector2(Screen.width, Screen.height);

            float scaleSize = c.orthographicSize * 2;
            t.localScale = new Vector3(scaleSize * c.aspect, scaleSize, 1);
        }
    }
}
