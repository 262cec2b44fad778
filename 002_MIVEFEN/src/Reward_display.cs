/*
 * Stages the fortune reward reveal with iTween tweens, coroutines and particle toggles on assigned
 * scene objects. GlowBrushMoveLeft starts the main chain: its glow tween calls GlowBrushMoveRight
 * on completion, which names GlowBrushFadeInOut as its start callback and RewardBack as its end
 * callback, while the flare tween fires BoomParticleOn. RewardBack calls the counterparts of the
 * circle, board, boost and colour methods to return the display to rest. iTween finds every
 * callback by method name on this GameObject, so renaming one of these methods breaks the chain.
 */
using System.Collections;
using UnityEngine;

public class Reward_display : MonoBehaviour {
	public GameObject boostElements;
	public GameObject boostsReward;
	public GameObject select_circle1;
	public GameObject select_circle2;
	public GameObject glowBrush;
	public GameObject glowBrush1;
	public GameObject glowBrush2;
	public GameObject glowBrushFlare;
	public GameObject fortuneRewardBoard;
	public GameObject rewardText;
	public GameObject particleSpeedStar;
	public GameObject particleSlowStar;
	public GameObject particleCoinRain;
	public GameObject particleStarBlink;

	void Start () {}

	/// <summary>
	/// Star blink emission steps down to 150, 80 and 35 at half-second intervals. 0.7 s later the
	/// coin rain stops and blink emission drops to zero. The blink object stays on 2 s more so
	/// particles already emitted can finish, about 4.2 s in all.
	/// </summary>
	IEnumerator CoinsRain() {
		yield return null;
		particleCoinRain.SetActive(true);
		particleStarBlink.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		particleStarBlink.GetComponent<ParticleSystem>().emissionRate = 150.0f;
		yield return new WaitForSeconds(0.5f);
		particleStarBlink.GetComponent<ParticleSystem>().emissionRate = 80.0f;
		yield return new WaitForSeconds(0.5f);
		particleStarBlink.GetComponent<ParticleSystem>().emissionRate = 35.0f;
		yield return new WaitForSeconds(0.7f);
		particleCoinRain.SetActive(false);
		particleStarBlink.GetComponent<ParticleSystem>().emissionRate = 0.0f;
		yield return new WaitForSeconds(2.0f);
		particleStarBlink.SetActive(false);
		StopCoroutine("CoinsRain");
	}

	public void SetParticleMaterial(Material newMaterial) {
		particleCoinRain.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = newMaterial;
	}

	/// <summary>
	/// All four sprites start transparent. Alpha rises at 4 per second until it reaches 0.55, holds
	/// for 0.2 s, then falls at 1 per second until it is no longer positive.
	/// </summary>
	public IEnumerator GlowBrushFadeInOut() {
		yield return null;
		glowBrush.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		glowBrush1.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		glowBrush2.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		glowBrushFlare.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		glowBrush.SetActive(true);
		float fadeAlfa = 0.0f;

		// At 60 fps each frame adds about 0.067, so the ninth frame reaches about 0.6 and ends the
		// rise. Likewise the last fade step can leave alpha slightly negative.
		while (fadeAlfa<0.55f)
		{
			yield return null;
			fadeAlfa+=(Time.deltaTime*4);
			glowBrush.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
			glowBrush1.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
			glowBrush2.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
			glowBrushFlare.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
		}
		yield return new WaitForSeconds(0.2f);
		while (fadeAlfa>0)
		{
			yield return null;
			fadeAlfa-=(1.0f*Time.deltaTime);
			glowBrush.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
			glowBrush1.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
			glowBrush2.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
			glowBrushFlare.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, fadeAlfa);
		}
	}

	/// <summary>
	/// The glow reaches x 0 in 0.7 s and then calls GlowBrushMoveRight. The flare reaches x 571 in
	/// 0.6 s and calls BoomParticleOn, so the burst fires 0.1 s before the return sweep is set up.
	/// </summary>
	public void GlowBrushMoveLeft() {
		glowBrushFlare.SetActive(true);
		iTween.MoveTo(glowBrush, iTween.Hash("islocal", true, "easetype", "easeInOutQuad", "oncomplete", "GlowBrushMoveRight", "oncompletetarget", this.gameObject, "time", 0.7f, "position", new Vector3(0.0f, -8.0f, 8.0f)));
		iTween.MoveTo(glowBrushFlare, iTween.Hash("islocal", true, "easetype", "easeInOutQuad", "time", 0.6f, "position", new Vector3(571.0f, -8.0f, 8.0f), "oncomplete", "BoomParticleOn", "oncompletetarget", this.gameObject));
	}

	public void GlowBrushMoveRight() {
		glowBrushFlare.SetActive(false);
		// After 0.3 s the glow sweeps back to x 571 over 1 s, while the now hidden flare returns
		// to x 19, ready for the next GlowBrushMoveLeft.
		iTween.MoveTo(glowBrush, iTween.Hash("islocal", true, "delay", 0.3f, "oncomplete","RewardBack", "oncompletetarget", this.gameObject, "onstart","GlowBrushFadeInOut", "onstarttarget", this.gameObject, "easetype", "easeInOutQuad", "time", 1.0f, "position", new Vector3(571.0f, -8.0f, 8.0f)));
		iTween.MoveTo(glowBrushFlare, iTween.Hash("islocal", true, "delay", 0.3f, "easetype", "easeInOutQuad", "time", 1.0f, "position", new Vector3(19.0f, -8.0f, 8.0f)));
	}

	/// <summary>
	/// The elastic ease makes the 3x scale overshoot before settling. BoostElementScaleDown undoes
	/// both tweens with no delay.
	/// </summary>
	public void BoostElementScaleUp() {
		iTween.MoveTo(boostElements, iTween.Hash("islocal", true, "delay", 0.5f, "easetype", "easeInOutSine", "time", 0.4f, "position", new Vector3(-160.0f, 0.0f, -160.0f)));
		iTween.ScaleTo(boostElements, iTween.Hash("islocal", true, "delay", 0.5f, "easetype", "easeOutElastic", "time", 1.2f, "scale", new Vector3(3.0f, 3.0f, 1.0f)));
	}

	public void BoostElementScaleDown() {
		iTween.MoveTo(boostElements, iTween.Hash("islocal", true, "delay", 0f, "easetype", "easeInOutQuad", "time", 0.4f, "position", new Vector3(-184.9f, 0.0f, -160.0f)));
		iTween.ScaleTo(boostElements, iTween.Hash("islocal", true, "delay", 0f, "easetype", "easeInOutQuart", "time", 0.8f, "scale", new Vector3(1f, 1f, 1.0f)));
	}

	public void RewardBoardToRight() {
		iTween.MoveTo(fortuneRewardBoard, iTween.Hash("islocal", true, "delay", 0.5f, "easetype", "easeOutElastic", "time", 0.7f, "position", new Vector3(100.0f, 0.0f, -134.0f)));
	}

	public void RewardBoardToLeft() {
		iTween.MoveTo(fortuneRewardBoard, iTween.Hash("islocal", true, "delay", 0.1f, "easetype", "easeOutQuad", "time", 0.4f, "position", new Vector3(40.0f, 0.0f, -134.0f)));
	}

	/// <summary>
	/// The first ring turns at 100 degrees per second and the second at -50. The loop never ends by
	/// itself, so RewardBack stops it by name.
	/// </summary>
	public IEnumerator CirclesRotation() {
		yield return null;
		float rotationAngle = 0.0f;

		while(true) {
			yield return null;
			rotationAngle+=(50.0f*Time.deltaTime);
			select_circle1.transform.eulerAngles = new Vector3(0.0f, 0.0f, rotationAngle*2);
			select_circle2.transform.eulerAngles = new Vector3(0.0f, 0.0f, -rotationAngle);
		}
	}

	public void CyclesScaleUp() {
		select_circle1.SetActive(true);
		select_circle2.SetActive(true);
		iTween.ScaleTo(select_circle1, iTween.Hash("islocal", true, "delay", 0.5f, "easetype", "easeOutElastic", "time", 1.2f, "scale", new Vector3(0.27f, 0.27f, 0.27f)));
		iTween.ScaleTo(select_circle2, iTween.Hash("islocal", true, "delay", 0.5f, "easetype", "easeOutElastic", "time", 1.2f, "scale", new Vector3(0.4f, 0.4f, 1.0f)));
	}

	public void HideCycles () {
		select_circle1.SetActive(false);
		select_circle2.SetActive(false);
	}

	/// <summary>
	/// Shrinks the rings to 0.1 but leaves them active; HideCycles is what switches them off.
	/// </summary>
	public void CyclesScaleDown() {
		iTween.ScaleTo(select_circle1, iTween.Hash("islocal", true, "delay", 0.2f, "easetype", "easeInQuad", "time", 0.8f, "scale", new Vector3(0.1f, 0.1f, 0.1f)));
		iTween.ScaleTo(select_circle2, iTween.Hash("islocal", true, "delay", 0.2f, "easetype", "easeInQuad", "time", 0.8f, "scale", new Vector3(0.1f, 0.1f, 1.0f)));
	}

	/// <summary>
	/// After 1.4 s the text goes from orange to white in 0.1 s, with each interpolated value passed
	/// to ColorUpdate. On completion BoostTextColorToFFA400 waits another 0.5 s and fades it back
	/// to orange over 1 s.
	/// </summary>
	public void BoostTextColorToWhite() {
		iTween.ValueTo(this.gameObject, iTween.Hash("from", new Color(1.0f, 0.643f, 0.0f, 1.0f), "to", new Color(1.0f, 1.0f, 1.0f, 1.0f), "delay", 1.4f, "onupdate", "ColorUpdate", "oncomplete", "BoostTextColorToFFA400", "oncompletetarget", this.gameObject, "time", 0.1f));
	}

	public void BoostTextColorToFFA400() {
		iTween.ValueTo(this.gameObject, iTween.Hash("from", new Color(1.0f, 1.0f, 1.0f, 1.0f), "to", new Color(1.0f, 0.643f, 0.0f, 1.0f), "delay", 0.5f, "onupdate", "ColorUpdate", "time", 1.0f));
	}

	public void ColorUpdate(Color color) {
		
		rewardText.GetComponent<TextMesh>().color = color;
	}

	/// <summary>
	/// Invoke switches the speed-star burst off by name after 0.7 s.
	/// </summary>
	public void BoomParticleOn() {
		particleSpeedStar.SetActive(true);
		Invoke("BoomParticleOff",0.7f);
	}

	public void BoomParticleOff() {
		particleSpeedStar.SetActive(false);
	}

	/// <summary>
	/// Runs when the glow's return sweep completes. The rings shrink here but stay active.
	/// </summary>
	public void RewardBack() {
		CyclesScaleDown();
		RewardBoardToLeft();
		BoostElementScaleDown();
		BoostTextColorToFFA400();
		StopCoroutine("CirclesRotation");
	}
}
