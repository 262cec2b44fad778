/*
 * Blinks the letter objects. It hides them all, lights each in turn for 0.2 s with 0.2 s gaps,
 * then flashes all of them together three times and restarts itself by name, looping until
 * stopped. The coroutine is private, so the first run has to be started by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelOfRewards_Letters : MonoBehaviour {

	[Range(0,300)]public float lettersPercent;
	public GameObject[] letter = new GameObject[5];

	void Start () {
		
	}

	IEnumerator WoR_Anim() {
		int i = 0;
		for (i = 0; i < letter.Length; i++) {
			letter[i].SetActive(false);
		}
		
		yield return new WaitForSeconds(0.2f);
		for (i = 0; i < letter.Length; i++) {
			letter[i].SetActive(true);
			yield return new WaitForSeconds(0.2f);
			letter[i].SetActive(false);
			yield return new WaitForSeconds(0.2f);
		}

		int j = 0;
		for (j = 0; j < letter.Length; j++) {
			letter[j].SetActive(false);
		}
		yield return new WaitForSeconds(0.2f);
		for (j = 0; j < letter.Length; j++) {
			letter[j].SetActive(true);
		}
		yield return new WaitForSeconds(0.2f);
		for (j = 0; j < letter.Length; j++) {
			letter[j].SetActive(false);
		}
		yield return new WaitForSeconds(0.2f);
		for (j = 0; j < letter.Length; j++) {
			letter[j].SetActive(true);
		}
		yield return new WaitForSeconds(0.2f);
		for (j = 0; j < letter.Length; j++) {
			letter[j].SetActive(false);
		}
		yield return new WaitForSeconds(0.2f);
		for (j = 0; j < letter.Length; j++) {
			letter[j].SetActive(true);
		}
		yield return new WaitForSeconds(0.2f);
		// Starts a fresh run before this one ends. With five letters, one pass takes 0.2 + 5 × 0.4
		// + 6 × 0.2 = 3.4 s.
		StartCoroutine("WoR_Anim");
		yield break;
	}


}
