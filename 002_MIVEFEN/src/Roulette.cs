/*
 * Animates an idle reward screen. Start launches four looping coroutines by name on this
 * component, plus WoR_Anim on the letters component. Update calls the wheel's LED methods once per
 * frame in a fixed order, passing the wheel's own ledPercent back into ToOneHundred.
 */
using UnityEngine;
using System.Collections;

public class Roulette : MonoBehaviour {
	public Reward_display reward_display;
	public WheelOfRewards_Letters wheel_of_rewards_letters;
	public WheelOfRewards wheel_of_rewards;
	public GameObject dailyRewards;
	public GameObject raysWheel;
	public GameObject raysWheel2;
	public GameObject buttonFreeSpin;
	public GameObject buttonFreeSpinSilver;
	private float shineProgress;
	/// <summary>
	/// Sine speed of the free spin pulse in radians per second; at the default 15 one pulse takes
	/// about 0.42 s.
	/// </summary>
	[Range(10f, 20f)]
	public float koko = 15f;

	void Start() {
		StartCoroutine("RaysRotation");
		StartCoroutine("FreeSpinBtnSine");
		StartCoroutine("DailyRewardsShine");
		StartCoroutine("FreeSpinBtnColor");
		wheel_of_rewards_letters.StartCoroutine("WoR_Anim");
	}

	void Update() {
		wheel_of_rewards.ledPercentAdd();
		wheel_of_rewards.RangePercent(100);
		wheel_of_rewards.LedLoop();
		wheel_of_rewards.ToOneHundred(wheel_of_rewards.ledPercent);
	}

	IEnumerator FreeSpinBtnSine() {
		yield return null;
		float waveAngle = 0.0f;
		float freeSpinScale = 1.0f;

		while(this.gameObject.activeSelf) {
			yield return null;
			waveAngle+=(koko*Time.deltaTime);
			// Scale swings between 1.07 and 1.13 around a base of 1.1.
			freeSpinScale = 1.1f + 0.03f*Mathf.Sin(waveAngle);
			buttonFreeSpin.transform.localScale = new Vector3(freeSpinScale, freeSpinScale, 1.0f);
		}
	}

	IEnumerator RaysRotation() {
		yield return null;
		float rotationAngleRays = 0.0f;

		while(this.gameObject.activeSelf) {
			yield return null;
			// Rays turn at -6 degrees per second, and the second layer turns the other way 1.5
			// times as fast, at 9 degrees per second.
			rotationAngleRays-=(6.0f*Time.deltaTime);
			raysWheel.transform.eulerAngles = new Vector3(0.0f, 0.0f, rotationAngleRays);
			raysWheel2.transform.eulerAngles = new Vector3(0.0f, 0.0f, -1.5f*rotationAngleRays);
		}
	}

	IEnumerator DailyRewardsShine() {
		yield return null;
		float _progress = 0.0f;
		
		while(this.gameObject.activeSelf) {
			yield return null;
			_progress+=(5.0f*Time.deltaTime);
			// The shader receives the value from before this frame's increase. At 0.05 per second,
			// _Progress reaches 1 after 20 s.
			dailyRewards.GetComponent<Renderer>().material.SetFloat("_Progress", shineProgress);
			shineProgress = shineProgress + (0.05f) * Time.deltaTime;
		}
	}

	IEnumerator FreeSpinBtnColor() {
		yield return null;
		buttonFreeSpinSilver.GetComponent<SpriteRenderer>().color = new Color(0.7f, 1f, 0.2f, 1f);
 	    yield return new WaitForSeconds(0.35f);
 	    buttonFreeSpinSilver.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
 	    yield return new WaitForSeconds(0.35f);
 	    // Restarting itself by name turns the 0.35 s tint and 0.35 s white steps into an endless
 	    // 0.7 s blink.
 	    StartCoroutine("FreeSpinBtnColor");
  	}
}
