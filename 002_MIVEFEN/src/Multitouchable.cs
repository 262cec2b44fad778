using UnityEngine;

/// <summary>
/// Base class for the race buttons that several fingers can hold at once (steering, throttle,
/// brake, nitro, interface buttons). TouchManager only serves one Touchable, so each button checks
/// every touch itself.
/// </summary>
public class Multitouchable : MonoBehaviour {

	bool touched;

	public virtual void OnTouchDown(Vector3 touchPos) {}
	public virtual void OnTouchUp() {}

	// Driven per touch like TouchManager: a ray from the interface camera per finger; down when a
	// finger first lands on this collider, up when none is on it any more (lifted or slid off).
	// LateUpdate, because TurnButton has its own Update.
	void LateUpdate() {
		if(TouchManager.instance == null) {
			return;
		}
		bool onButton = false;
		Vector3 touchPos = Vector3.zero;
		RaycastHit hit;
		for(int i = 0; i < Input.touchCount; i++) {
			Ray ray = TouchManager.instance.interfaceCamera.ScreenPointToRay(Input.touches[i].position);
			if(Physics.Raycast(ray, out hit, 300f, 1<<gameObject.layer) && hit.collider.gameObject == gameObject) {
				onButton = true;
				touchPos = Input.touches[i].position;
			}
		}
		if(onButton && !touched) {
			touched = true;
			OnTouchDown(touchPos);
		} else if(!onButton && touched) {
			touched = false;
			OnTouchUp();
		}
	}
}
