using UnityEngine;

/// <summary>
/// Camera shake, added to the car camera at runtime (a new one per crash, one kept for nitro).
/// Each frame the previous offset is taken back and a new random one put on, so the shake never
/// drifts whether or not CarCamera has moved the camera in between.
/// </summary>
public class Shake : MonoBehaviour {

	public float shakeTime = 0.3f;

	Vector3 range;
	bool local;
	float time;
	Vector3 offset;

	/// <summary>
	/// The camera's present place is the rest place: an offset still on it is forgotten.
	/// </summary>
	public void SaveStartPos() {
		offset = Vector3.zero;
	}

	/// <summary>
	/// Shakes up to x, y and z units on each axis (world axes, or the object's own when local),
	/// fading to nothing over shakeTime; a new call starts the fade again.
	/// </summary>
	public void StartShake(float x, float y, float z, bool local) {
		range = new Vector3(x, y, z);
		this.local = local;
		time = shakeTime;
	}

	void LateUpdate() {
		if(time <= 0 && offset == Vector3.zero) {
			return;
		}
		transform.position -= offset;
		time -= Time.deltaTime;
		if(time <= 0) {
			offset = Vector3.zero;
			return;
		}
		float fade = time / shakeTime;
		offset = new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), Random.Range(-range.z, range.z)) * fade;
		if(local) {
			offset = transform.TransformDirection(offset);
		}
		transform.position += offset;
	}
}
