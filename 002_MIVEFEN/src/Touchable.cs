/*
 * Base class for buttons driven by TouchManager; touch down plays the button sound when a
 * SoundManager exists.
 */
using UnityEngine;

public class Touchable : MonoBehaviour {
	public virtual void OnTouchDown(Vector2 touchPosition) {
		if(SoundManager.instance!=null) {
			SoundManager.instance.PlayButtonSound();
		}
	}
	public virtual void OnTouchUp() {}
	public virtual void OnTouchDrag(Vector2 touchPosition) {}
}
