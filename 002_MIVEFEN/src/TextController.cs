/*
 * Puts the localized string for the chosen id into this object's TextMesh, waits until TextsData
 * is initialized, and refreshes on every languageChangedEvent.
 */
using UnityEngine;
using System.Collections;

public class TextController : MonoBehaviour {
	public TextsData.textId id;
	string textId;
	TextMesh text;
	string textS;

	void Start() {
		TextsData.languageChangedEvent += SetText;

		textId = id.ToString();

		text = gameObject.GetComponent<TextMesh>();
		if(TextsData.initialized){
			SetText();
		} else {
			StartCoroutine("WaitForData");
		}
    }

	void OnDestroy() {
		TextsData.languageChangedEvent -= SetText;
    }

	IEnumerator WaitForData() {
		while(!TextsData.initialized) {
			yield return null;
		}
		
		SetText();
    }
	
	public void SetText() {
		if(text!=null && textId != string.Empty) {
			textS = TextsData.GetText(textId);
			// Turns literal backslash-n sequences in the text data into real line breaks.
			textS = textS.Replace("\\n","\n");
			text.text = textS;
		}
	}
}
