using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PsychedelicHueShift : MonoBehaviour {

	public ColorCorrectionCurves cc;
	private float s;
	HSBColor c;
	HSBColor start;

	// Use this for initialization
	void Start () {
		c = new HSBColor (cc.selectiveToColor);
		start = c;
	}
	
	// Update is called once per frame
	void Update () {

		if (!GameManager.Instance.colorSensitiveMode) {
			if (GameManager.Instance.firstPerson) {
			if (GameManager.Instance.currentLevel == 3) {
				
					cc.enabled = true;

					s = Mathf.Sin (Time.time * 0.06f) + 0.4f;
					// Hue moves at a speed that swings with a slow sine, below zero too, and
					// Repeat keeps it within 0 to 1.
					c.h += Time.deltaTime * s * 0.2f;
					c.h = Mathf.Repeat (c.h, 1);
					c.b = 0.3f;
					c.s = 0.6f;
					cc.selectiveToColor = c.ToColor ();
					HSBColor tempC = c;
					tempC.h += 0.3f;
					if (tempC.h > 1) {
						tempC.h -= 1;
					}
					// s - 2 is negative here, so the source colour is less saturated than the
					// target.
					tempC.s += s - 2;
					tempC.b = Mathf.Clamp (tempC.b, 0f, 0.6f);
					cc.selectiveFromColor = tempC.ToColor ();

				} else {
					
					cc.enabled = true;
					
					s = Mathf.Sin (Time.time * 0.05f) + 1;
					c.h += Time.deltaTime * s * 0.2f;
					c.h %= 1;
					cc.selectiveToColor = c.ToColor ();
					HSBColor tempC = c;
					tempC.h += 0.3f;
					if (tempC.h > 1) {
						tempC.h -= 1;
					}
					tempC.s += s - 2;
					cc.selectiveFromColor = tempC.ToColor ();

				}
		}else{
				// Outside first person the effect is turned off and the starting colour put back.
				cc.enabled = false;
				cc.selectiveToColor = start.ToColor ();
			}
		}
		
	}
}
