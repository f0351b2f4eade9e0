using UnityEngine;
using UnityEngine.UI;

public class SignFontGlitch : MonoBehaviour {

	public bool gender = false;
	Text t;
	float offset;
	float tOff;
	float timer;
	float p;
	bool x;
	bool neg;
	public float glitchAmt = 1;
	
	void Start () {
		t = GetComponent<Text>();
		if(gender) {
			p = Random.Range(3.0f, 11.0f);
		} else {
			p = Random.Range(9.0f, 21.0f);
		}
	}
	
	void Update () {
		// Other signs always advance; gender signs only while genderDeath < 100. After that the
		// timer is pinned at p-0.1, which lands in the p/1.3 branch, so the offset eases back to 0
		// and stays there.
		if(!gender || GameManager.Instance.genderDeath < 100) {
			timer += Time.deltaTime;
		} else if(gender) {
			timer = p - 0.1f;
		}
		if(timer > p) {
			// After a glitch the timer goes negative, so the offset holds until it passes 0. It
			// then drifts slightly the other way, and returns to 0 once past p/1.3.
			timer = -4.0f * glitchAmt;
			if(Random.Range(0.0f, 1.0f) > 0.3f) {
				neg = false;
				// Strength is full while |genderDeath| is at most 10 and smaller beyond that.
				tOff = glitchAmt * 0.018f * Mathf.Clamp01(10 / Mathf.Abs(GameManager.Instance.genderDeath));
			} else {
				neg = true;
				tOff = glitchAmt * -0.018f * Mathf.Clamp01(10 / Mathf.Abs(GameManager.Instance.genderDeath));
			}
			// Values above 0.9 out of 1.5 occur 40% of the time and give a vertical shift. The
			// other 60% shift horizontally.
			if(Random.Range(0.0f, 1.5f) > 0.9f) {
				x = false;
			} else {
				x = true;
			}
		} else if(timer > p / 1.3f) {
			tOff = 0;
		} else if(timer > 0) {
			if(neg) {
				tOff = glitchAmt * 0.007f * Mathf.Clamp01(10 / Mathf.Abs(GameManager.Instance.genderDeath));
			} else {
				tOff = glitchAmt * -0.007f * Mathf.Clamp01(10 / Mathf.Abs(GameManager.Instance.genderDeath));
			}
		}
		offset = Mathf.Lerp(offset, tOff, Time.deltaTime * 1.9f);
		if(x) {
			t.material.SetTextureOffset("_MainTex", new Vector2(offset, 0.0f));
		} else {
			t.material.SetTextureOffset("_MainTex", new Vector2(0.0f, offset));
		}
	}
}
