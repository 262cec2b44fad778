/*
 * Plays an intro comic: one sound starts at once and a second 10.5 seconds later, the animator
 * gets its "Start" trigger once Global.loaderDone is set, and every text bubble bobs on one shared
 * sine wave. Each click made outside an animator transition plays a click sound and turns a page;
 * after page 7 it loads the main menu through the loader scene.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;



public class IntroComixClick : MonoBehaviour {

	public AudioSource source1;
	public AudioSource source2;
	public AudioSource source3;

	public Animator animator;

	public GameObject[] textBubble;

	private float amplitudeBubble=5f;
	private float frequencyBubble=3f;
	
	private float sinY;
	private float tempDeltaTime;
	private float delaySnd=10.5f;

	int pageNumber=1;

	void Start () {
		StartCoroutine("SoundPlayDelay");
		source1.Play ();
		StartCoroutine("WaitForLoader");
	}

	IEnumerator WaitForLoader ()
	{
		while (!Global.loaderDone)
			yield return null;

		this.Invoke("StartAnim",0f);
	}

	void  StartAnim() {
		animator.SetTrigger ("Start");
	}
	
	void Update () {

		tempDeltaTime+=frequencyBubble*Time.deltaTime;
		sinY=(Mathf.Sin(tempDeltaTime))/1;

		for (int i = 0; i < textBubble.Length; i++) {
			Vector3 tempY = textBubble[i].transform.localPosition;
			tempY.y = sinY*amplitudeBubble;
			textBubble[i].transform.localPosition=tempY;
		}		

		if (Input.GetMouseButtonDown(0) && (!animator.IsInTransition(0))) {
			source3.Play ();
			if (pageNumber<8) {
				// pageNumber is below 8 here, so the modulo leaves it unchanged and clicks fire
				// ComicState01 through ComicState07 in turn.
				animator.SetTrigger("ComicState0"+(pageNumber%8));				
				pageNumber++;
			} else {
				Global.sceneToLoad = "NewMainMenu";
				Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
			}
		}
	}

	public void SetPageToTwo(){
		pageNumber=2;
	}

	IEnumerator SoundPlayDelay ()
	{
		while (true){
			yield return new WaitForSeconds(delaySnd);
			source2.Play(); 
			StopCoroutine("SoundPlayDelay");
		}
	}

}
