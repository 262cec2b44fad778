/*
 * Builds a centred row of icons under the letters object and animates each collection. The row
 * holds one prefab per letter of a word, or Global.wordSize gear or Tbulls icons. Start registers
 * the static instance and lifts the row to y=80. CollectLetter bounces the row down and back,
 * while ShowLetter runs the effect down to zero on the icon at index coin4Collected-1 and pulses
 * its scale. The no-argument SetLetters gives each Coin4-tagged FloatingLetter the word letter for
 * the next collection.
 */
using UnityEngine;
using System.Collections;

public class WordProgress : MonoBehaviour {

	public static WordProgress instance;

	public GameObject letterA;
	public GameObject letterC;
	public GameObject letterE;
	public GameObject letterG;
	public GameObject letterI;
	public GameObject letterN;
	public GameObject letterR;
	public GameObject letterW; 
	public GameObject letterD;
	
	public GameObject coin4Gear;
	public GameObject coin4Tbulls;

	public GameObject[] word;
	public GameObject letters;

	/// <summary>
	/// moveTime is the tween length and also the delay before ShowLetter starts. colorTime is the
	/// effect step per tick, and scaleSize is the scale change per tick.
	/// </summary>
	private float moveTime = 0.5f, colorTime = 0.1f, scaleSize = 5.0f;

	void Start () {
		instance = this;
		letters.transform.localPosition = new Vector3 (0, 80, 0);
	}

	/// <summary>
	/// Clearing instance keeps the static field from pointing at a destroyed object.
	/// </summary>
	void OnDestroy(){
		instance = null;
		Destroy (gameObject.GetComponent<Rigidbody> ());
		Destroy (gameObject.GetComponent<Collider> ());
		Destroy (gameObject);
		Destroy (this);
	}

	/// <summary>
	/// Icons sit 50 apart, centred on x=0. distance starts at -(n-1)/2*50, so a five-letter word
	/// lands at -100, -50, 0, 50, 100. The word may use only the nine uppercase letters that have
	/// prefabs here.
	/// </summary>
	public void SetLetters(string newWord){
		int wordSize = newWord.Length;
		word = new GameObject[wordSize];
		float distance = ((wordSize - 1) / 2.0f) * -50;
		for (int i=0; i < wordSize; i++) {
			switch (newWord.Substring(i, 1)){
				case "A": word[i] = (GameObject)GameObject.Instantiate(letterA); break;
				case "C": word[i] = (GameObject)GameObject.Instantiate(letterC); break;
				case "E": word[i] = (GameObject)GameObject.Instantiate(letterE); break;
				case "G": word[i] = (GameObject)GameObject.Instantiate(letterG); break;
				case "I": word[i] = (GameObject)GameObject.Instantiate(letterI); break;
				case "N": word[i] = (GameObject)GameObject.Instantiate(letterN); break;
				case "R": word[i] = (GameObject)GameObject.Instantiate(letterR); break;
				case "W": word[i] = (GameObject)GameObject.Instantiate(letterW); break;
				case "D": word[i] = (GameObject)GameObject.Instantiate(letterD); break;
			}
			word[i].transform.parent = letters.transform;
			word[i].transform.localPosition = new Vector3(distance, 0, 0);
			// Every icon starts at effect amount 1, which ShowLetter later runs down to 0 on
			// collection.
			word[i].GetComponent<Renderer>().material.SetFloat("_EffectAmount", 1);
			distance += 50;

		}
	}

	public void SetGears(){
		int wordSize = Global.wordSize;
		word = new GameObject[wordSize];
		// Same centring as the letter row, but with 60 spacing; Global.wordSize must already be
		// set.
		float distance = ((wordSize - 1) / 2.0f) * -60;
		for (int i=0; i < wordSize; i++) {
			word[i] = (GameObject)GameObject.Instantiate(coin4Gear);
			word[i].transform.parent = letters.transform;
			word[i].transform.localPosition = new Vector3(distance, 0, 0);
			word[i].GetComponent<Renderer>().material.SetFloat("_EffectAmount", 1);
			distance += 60;
			
		}
	}

	public void SetTbulls(){
		int wordSize = Global.wordSize;
		word = new GameObject[wordSize];
		float distance = ((wordSize - 1) / 2.0f) * -60;
		for (int i=0; i < wordSize; i++) {
			word[i] = (GameObject)GameObject.Instantiate(coin4Tbulls);
			word[i].transform.parent = letters.transform;
			word[i].transform.localPosition = new Vector3(distance, 0, 0);
			word[i].GetComponent<Renderer>().material.SetFloat("_EffectAmount", 1);
			distance += 60;
			
		}
	}

	/// <summary>
	/// The row moves down 80 over moveTime, waits, and returns at 2*moveTime. ShowLetter waits
	/// moveTime, so the icon effect plays once the row has arrived.
	/// </summary>
	public void CollectLetter(){
		StartCoroutine (ShowLetter());
		iTween.MoveBy(letters, iTween.Hash("y", -80.0f, "time", moveTime, "easetype", "easeInOutCirc"));
		iTween.MoveBy(letters, iTween.Hash("y", 80.0f, "time", moveTime, "easetype", "easeInOutCirc", "delay", moveTime * 2));
	}

	IEnumerator ShowLetter(){
		yield return new WaitForSeconds (moveTime);
		// Relies on coin4Collected already counting the letter just taken, which makes its icon
		// index count minus one.
		int letterNum = GameController.instance.coin4Collected - 1;
		float effectAmount = 1.0f;
		// About ten ticks of 0.1. While the amount is above 0.5 the icon grows by scaleSize each
		// tick, and afterwards it shrinks.
		while (effectAmount > 0) {
			word [letterNum].GetComponent<Renderer>().material.SetFloat("_EffectAmount", effectAmount);
			effectAmount -= colorTime;
			if (effectAmount > 0.5f){
				word [letterNum].transform.localScale = new Vector3 (word [letterNum].transform.localScale.x + scaleSize, 
				                                                   word [letterNum].transform.localScale.y + scaleSize, 
																word [letterNum].transform.localScale.z + scaleSize);
			} else {
				word [letterNum].transform.localScale = new Vector3 (word [letterNum].transform.localScale.x - scaleSize, 
				                                                     word [letterNum].transform.localScale.y - scaleSize, 
				                                                     word [letterNum].transform.localScale.z - scaleSize);
			}
			yield return new WaitForSeconds (0.01f);
		}
		// Snapping back to 50 removes any leftover from the uneven grow and shrink counts caused
		// by float steps.
		word [letterNum].transform.localScale = new Vector3 (50.0f, 50.0f, 50.0f);
	}

	public void SetLetters(){
		GameObject[] floatingLetters = GameObject.FindGameObjectsWithTag("Coin4");
		FloatingLetter floatingLetter;
		foreach (GameObject letter in floatingLetters){
			floatingLetter = letter.GetComponent<FloatingLetter>();
			if (floatingLetter != null){
				// The modulo wraps after a full word. With wordSize 4 and coin4Collected 5, the
				// letter at index 1 is shown next.
				floatingLetter.SetLetter(GameController.instance.wordArray[GameController.instance.coin4Collected % Global.wordSize]);
			}
		}
	}
}
