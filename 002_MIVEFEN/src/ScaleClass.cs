/*
 * Plays short three-step squash-and-settle scale effects on any passed GameObject through chained
 * iTween calls. Each step names the next as its completion callback.
 */
using UnityEngine;

public class ScaleClass : MonoBehaviour {
	
	void Start () {}
	
	public void ScaleDownPartA(GameObject gameObj) {
		// Squashes to 0.6, overshoots to 1.25, then settles at 1, taking 0.36 s in total.
		// oncompleteparams passes the same object on, and oncompletetarget sends the private
		// callbacks to this component. The z scale is forced to 1 at every step.
		iTween.ScaleTo(gameObj, iTween.Hash("time", 0.15f, "scale", new Vector3(0.6f, 0.6f, 1.0f), "easetype", "easeOutSine", "oncomplete", "ScaleDownPartB", "oncompleteparams", gameObj, "oncompletetarget", this.gameObject));
	}
	private void ScaleDownPartB(GameObject gameObj) {
		iTween.ScaleTo(gameObj, iTween.Hash("time", 0.12f, "scale", new Vector3(1.25f, 1.25f, 1.0f), "easetype", "easeInOutSine", "oncomplete", "ScaleDownPartC", "oncompleteparams", gameObj, "oncompletetarget", this.gameObject));
	} 
	private void ScaleDownPartC(GameObject gameObj) {
		iTween.ScaleTo(gameObj, iTween.Hash("time", 0.09f, "scale", new Vector3(1.0f, 1.0f, 1.0f), "easetype", "easeInOutSine"));
	}
	
	/// <summary>
	/// A milder version of the same chain, going to 0.9, then 1.05, then 1, with the same timings.
	/// </summary>
	public void ScaleWavePartA(GameObject gameObj) {
		iTween.ScaleTo(gameObj, iTween.Hash("time", 0.15f, "scale", new Vector3(0.9f, 0.9f, 1.0f), "easetype", "easeOutSine", "oncomplete", "ScaleWavePartB", "oncompleteparams", gameObj, "oncompletetarget", this.gameObject));
	}
	private void ScaleWavePartB(GameObject gameObj) {
		iTween.ScaleTo(gameObj, iTween.Hash("time", 0.12f, "scale", new Vector3(1.05f, 1.05f, 1.0f), "easetype", "easeInOutSine", "oncomplete", "ScaleWavePartC", "oncompleteparams", gameObj, "oncompletetarget", this.gameObject));
	} 
	private void ScaleWavePartC(GameObject gameObj) {
		iTween.ScaleTo(gameObj, iTween.Hash("time", 0.09f, "scale", new Vector3(1.0f, 1.0f, 1.0f), "easetype", "easeInOutSine"));
	}
}
