/*
 * Drives a prize-wheel display. WheelSpinStart turns rWheel to a random angle over seven seconds
 * while a value tween raises the blur sprites' alpha to 0.5 and then lowers it. SpinStart and
 * SpinStop instead feed a rise-and-fall speed curve into MotionUpdate. ToOneHundred, RangePercent
 * and LedLoop form a chain: a number is wrapped into 0–100, scaled into activeRange, and the
 * brightness of 24 LED sprites in three groups of eight comes from offsets on that range.
 */
using UnityEngine;

public class WheelOfRewards : MonoBehaviour {

	public GameObject wheelBlur;
	public SpriteRenderer wheelBlurSR;
	private float rotTarget;

	public GameObject[] reward = new GameObject[2];
	public GameObject[] dividerBlur = new GameObject[2];

	public GameObject rWheel;
	private float activeRange;
	private float newNumber;
	private float speed;
	private float rSpeed;
	private float internalProgress;
	public float ledProg;
	[Range(0,300)]public float ledPercent = 1;
	public GameObject[] led = new GameObject[24];

	public void WheelSpinStart() {
		// The target lies between -2000 and -3000 degrees, about 5.6 to 8.3 full turns.
		rotTarget = Random.Range(-2000f, -3000f);
		iTween.RotateTo(rWheel, iTween.Hash("time", 7.0f, "easetype", "easeInOutQuart", "isLocal", true, "rotation", new Vector3(0, 0, rotTarget)));

		// A 3.5 s rise plus the 3.5 s fade in MotionBlurAlphaFadeOut spans the 7 s rotation.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.5f, "time", 3.5f, "easetype", "easeInQuart", "onupdate", "MotionBlurAlphaUpdate", "onupdatetarget", gameObject, "oncomplete", "MotionBlurAlphaFadeOut", "oncompletetarget", gameObject));
	}


	public void SpinStart(float targetValue) {
		// The speed rises from 0 to 7 in 0.7 s; SpinStop then brings it back to 0 over 4.5 s.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 7.0f, "time", 0.7f, "onupdate", "MotionUpdate", "easetype", "easeInOutQuint", "oncomplete", "SpinStop", "oncompletetarget", gameObject, "oncompleteparams", targetValue));
	}

	void SpinStop(float targetValue) {
		iTween.ValueTo(gameObject, iTween.Hash("from", 7.0f, "to", 0f, "time", 4.5f, "onupdate", "MotionUpdate", "easetype", "easeInOutQuint"));
	}

	public void MotionUpdate(float value) {
		speed = value;
		// rSpeed sums the speed of every tween update. Alpha is value / 14, so the peak speed of 7
		// gives 0.5, the same peak as WheelSpinStart.
		rSpeed += 1.0f * speed * 1.0f;

		for (int i = 0; i < dividerBlur.Length; i++) {
			dividerBlur[i].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, value / 14);
		}
		wheelBlurSR.color = new Vector4(1, 1, 1, value / 14);

	}

	public void MotionBlurAlphaUpdate(float value) {
		for (int i = 0; i < dividerBlur.Length; i++) {
			dividerBlur[i].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, value);
		}
		wheelBlurSR.color = new Vector4(1, 1, 1, value);
	}

	public void RangePercent(float rangePercent) {
		// Example: after ToOneHundred(250), newNumber is 50; RangePercent(50) gives 100 and keeps
		// it, while RangePercent(25) gives 200 and resets to 0.
		activeRange = newNumber * (100 / rangePercent);
		if (activeRange > 100) { activeRange = 0; }
	} 

	public void ledPercentAdd() {
		ledPercent += Time.deltaTime * -50f;
	}

	public void ToOneHundred(float someNumber) { //to convert any number into range of <0; 100>
		float dump = 0;
		// Wraps into [0, 100). For 250: floor(2.5) = 2, 2.5 − 2 = 0.5, × 100 = 50. For −30:
		// floor(−0.3) = −1, −0.3 + 1 = 0.7, giving 70.
		dump = Mathf.Floor(someNumber/100);
		newNumber = someNumber/100 - dump;
		newNumber *= 100;
	}

	void LedsGlow(GameObject led, float fromPercent, float toPercent, float progressIn) {
		float progress;
		float dump = 0;
		dump = Mathf.Floor(progressIn/100f);
		progress = progressIn/100f - dump;
		progress *= 100f;
		// The progress value is wrapped like ToOneHundred, then rescaled to the from–to span. With
		// 0 and 100 it equals progress: below 10 the LED fades in, from 10 to 50 it is full, and
		// above 50 it is off.
		internalProgress = (progress - fromPercent) * (100f / (toPercent - fromPercent));
		if (progress > fromPercent && progress < toPercent) {
			if (internalProgress < 10) { 
				led.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, internalProgress / 10f);
			}
			else if (internalProgress > 50) {
				led.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0);
			}
			else {
				led.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
			} 
		}
		else {
			// Progress exactly at the bounds, such as 0, falls outside the open interval and
			// blanks the LED.
			led.GetComponent<SpriteRenderer>().color = new Vector4(0, 0, 0, 0);
		}
	}

	public void LedLoop() {
		for (int i = 0; i < 8; i++) {
			// Each group adds offsets 0, 12.5, … 87.5. With activeRange 0, LEDs 1–4 of each group
			// are lit (12.5 to 50), and the three groups show identical patterns.
			LedsGlow(led[i], 0f, 100f, activeRange + i * (100f / 8));
		}
		for (int i = 8; i < 16; i++) {
			LedsGlow(led[i], 0f, 100f, activeRange + (i - 8f) * (100f / 8));
		}
		for (int i = 16; i < 24; i++) {
			LedsGlow(led[i], 0f, 100f, activeRange + (i - 16f) * (100f / 8));
		}
	}

	public void LedTest(float liczba) {
		led[1].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,0,1,liczba));
		led[5].GetComponent<SpriteRenderer>().color = new Vector4(1,1,1,liczba);
	}

	public void MotionBlurAlphaFadeOut() {
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0.0f, "time", 3.5f, "easetype", "easeOutQuart", "onupdate", "MotionBlurAlphaUpdate", "onupdatetarget", gameObject));
	}
}
