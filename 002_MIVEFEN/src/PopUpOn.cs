using UnityEngine;

/// <summary>
/// Pop-up panel: swings in from 40 degrees and half scale; PopUpOut shrinks it to zero while
/// turning back to 40 degrees.
/// </summary>
public class PopUpOn : MonoBehaviour {

	void OnEnable() {
		// Runs once Time.time has reached 1 while the game is not paused, so enables during the
		// first second or a pause skip the intro.
		if (Time.time >= 1f && Time.timeScale > 0f){
			PopUpIn();
		}
	}

	void PopUpIn(){
		gameObject.transform.eulerAngles = new Vector3(0f,0f,40f);
		gameObject.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		iTween.RotateTo(gameObject, iTween.Hash("time",0.2f,"easetype","easeOutQuad","rotation",(new Vector3(0f, 0f, 0f))));
		iTween.ScaleTo(gameObject, iTween.Hash("time",0.7f,"easetype","easeOutElastic","scale",(new Vector3(1f, 1f, 1f))));
	}

	void PopUpOut(){
		iTween.ScaleTo(gameObject, iTween.Hash("time",0.25f,"easetype","easeInSine","scale",(new Vector3(0f, 0f, 0f))));
		iTween.RotateTo(gameObject, iTween.Hash("time",0.25f,"easetype","easeInSine","rotation",(new Vector3(0f, 0f, 40f))));
	}

}
