using UnityEngine;
using System.Collections;

/// <summary>
/// A gear or logo pickup of the stage word (FloatingLetter adds the letters). PlayerCarControl
/// counts it once, by collected; like Coin it spins, goes once left behind, and shrinks away when
/// collected.
/// </summary>
public class Coin4 : MonoBehaviour {

	public bool collected;

	void Update() {
		if(collected) {
			return;
		}
		transform.Rotate(Vector3.up, 200 * Time.deltaTime);
		// Removed once more than 14 units behind the car's rear bound, as Coin is.
		if(GameController.instance.playerObj != null && GameController.instance.playerObj.carCollider.bounds.min.x - transform.position.x > 14) {
			Destroy(gameObject);
		}
	}

	public void LetterCollected() {
		collected = true;
		SoundManager.instance.PlayLetterSound();
		StartCoroutine(CollectLetter());
	}

	IEnumerator CollectLetter() {
		while(transform.localScale.x > 0.05f) {
			transform.Rotate(Vector3.up, 14);
			transform.Translate(Vector3.up*0.4f);
			transform.localScale = transform.localScale*0.9f;
			yield return new WaitForSeconds(0.01f);
		}
		Destroy(gameObject);
	}
}
