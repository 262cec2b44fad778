/*
 * Runs a timed reward animation with coroutines. GameCheckIn squashes the claim button, pops in
 * the check mark and sweeps its shader _Progress value. It then starts CoinsPremiumRain by name,
 * which turns on the coin and star particles and later switches them off.
 */
using UnityEngine;
using System.Collections;
using System;

public class AchievenentsAnims : MonoBehaviour {

	public GameObject particleCoinPremiumRain;
	public GameObject particleStarsBlink;
	public GameObject gameCheck;
	public GameObject claimButton;
	
	// Use this for initialization
	void Start () {
	}

	IEnumerator CoinsPremiumRain () {
		yield return null;
		particleCoinPremiumRain.SetActive (true);
		particleStarsBlink.SetActive (true);

		// Star emission steps down through 150, 80 and 35 at half-second intervals, then drops to
		// zero 0.7 s later along with the coin rain. The stars object stays active 2 s more so
		// particles already emitted can fade out.
		yield return new WaitForSeconds (0.5f);
		particleStarsBlink.GetComponent<ParticleSystem> ().emissionRate = 150f;
		yield return new WaitForSeconds (0.5f);
		particleStarsBlink.GetComponent<ParticleSystem> ().emissionRate = 80f;
		yield return new WaitForSeconds (0.5f);
		particleStarsBlink.GetComponent<ParticleSystem> ().emissionRate = 35;

		yield return new WaitForSeconds (0.7f);
		particleCoinPremiumRain.SetActive (false);
		particleStarsBlink.GetComponent<ParticleSystem> ().emissionRate = 0;

		yield return new WaitForSeconds (2f);
			particleStarsBlink.SetActive (false);
		StopCoroutine ("CoinsRain");
		
	}
	IEnumerator GameCheckIn()
	{
		yield return null;
		
		iTween.ScaleTo (claimButton, iTween.Hash (
			
			"time", 0.7f,
			"scale", new Vector3 (0f,1f,1f),
			"easetype","easeInElastic"));
		yield return new WaitForSeconds (0.8f);
		iTween.ScaleTo (gameCheck, iTween.Hash (
			
			"time", 0.7f,
			"scale", new Vector3 (0.9f,0.9f,1f),
			"easetype","easeOutElastic"));
		yield return new WaitForSeconds (0.3f);
		StartCoroutine (ValueMoverShine (0.6f, 0.12f, 0.4f, (float t) => {
			gameCheck.GetComponent<Renderer>().material.SetFloat ("_Progress", t);
		}));
		yield return new WaitForSeconds (0.5f);
		StartCoroutine ("CoinsPremiumRain");
	}
	
	
	/// <summary>
	/// Calls toMove once per frame with a value moving linearly from fromValue toward toValue over
	/// AnimDuration seconds. For 0.6 to 0.12 over 0.4 s: difference 0.48, step -1, rate 1.2 per
	/// second, so after 0.2 s the value passed is 0.36. The last value is not clamped to toValue.
	/// </summary>
	IEnumerator ValueMoverShine (float fromValue, float toValue, float AnimDuration, Action<float> toMove)
	{
		yield return null;

		float step = 1;
		float localStep = 0;
		float difference = Mathf.Abs (fromValue - toValue);
		float currentValue;
		
		if (fromValue < toValue) {
			step = 1;
		} else {
			step = -1;
		}
		
		while (localStep < difference) {
			yield return null;
			
			localStep += Time.deltaTime * (difference / AnimDuration);
			currentValue = localStep * step + fromValue;
			if(toMove != null)
			toMove (currentValue);
		}
	}
}
