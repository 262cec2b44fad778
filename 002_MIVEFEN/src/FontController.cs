/*
 * Keeps a TextMesh's font matched to the current language: on start and on every language change
 * it swaps the font, or with keepFont only the renderer's material.
 */
using UnityEngine;
using System.Collections;

public class FontController : MonoBehaviour {
	public bool keepFont;

	private MeshRenderer mr;
	private TextMesh text;

	void Awake(){
		TextsData.languageChangedEvent += Refresh;
		mr = gameObject.GetComponent<MeshRenderer>();
		text = gameObject.GetComponent<TextMesh>();
		// Until TextsData is ready, the coroutine polls each frame, so Refresh never reads
		// uninitialized data.
		if(TextsData.initialized)
			Refresh();
		else
			StartCoroutine("WaitForData");
	}
	void OnDestroy(){
		TextsData.languageChangedEvent -= Refresh;
	}

	IEnumerator WaitForData(){
		while(!TextsData.initialized)
			yield return null;
		 
		Refresh();
	}

	public void Refresh(){
		if(!keepFont){
			text.font = TextsData.instance.GetFont();
		}
		else{
			mr.material = TextsData.instance.basicFontMat;
		}
	}

}
