/*
 * Gates button input through one shared instance that is kept across scene loads. btnEnabled is
 * cleared by a timed lock, which Update counts down in unscaled time, or by a track-pin lock. The
 * track-pin lock holds until it is unlocked, and while it is set an expiring timed lock does not
 * re-enable buttons.
 */
using UnityEngine;

public class ButtonController:MonoBehaviour {

	public bool btnEnabled = true;
	public bool trackPinLock = false;
	private bool invoked;
	private float btnTime;
	public static ButtonController instance;

	void Start() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
		
	void OnDestroy() {
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}

	public void TrackPinLock() {
		btnEnabled = false;
		trackPinLock = true;
	}

	public void TrackPinUnlock() {
		btnEnabled = true;
		trackPinLock = false;
	}

	public void TrackPinUnlockLate() {
		// Calls TrackPinUnlock by name on this component 0.5 s later.
		Invoke("TrackPinUnlock", 0.5f);
	}

	public void BtnLock(float time) {
		btnEnabled = false;
		btnTime = time;
		invoked = true;
	}

	void Update() {
		if (invoked) {
			if (btnTime > 0.0f) {
				// The unscaled delta keeps the countdown running even when Time.timeScale is zero.
				btnTime -= Time.unscaledDeltaTime;
			}
			else {
				invoked = false;
				//We need this result in some cases, to anticipate game blocking
				if (trackPinLock == false) {
					btnEnabled = true;
				}
			}
		}
	}
}
