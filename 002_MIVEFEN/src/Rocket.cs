using UnityEngine;

/// <summary>
/// The police helicopter's EMP rocket. It waits hidden (its object inactive) until PoliceCar's
/// shot: FlyToPlayer homes on the player car and stops it with an EMP hit, FlyMiss flies to the
/// spot the helicopter light was on. ResetRocket hides it again.
/// </summary>
public class Rocket : MonoBehaviour {

	public static Rocket instance;

	public float flyTime = 0.5f;

	bool toPlayer;
	float time;
	Vector3 startPos;
	Vector3 target;

	void Awake() {
		instance = this;
	}

	void Start() {
		gameObject.SetActive(false);
	}

	void OnDestroy() {
		instance = null;
	}

	public void FlyToPlayer() {
		Fly(true);
	}

	public void FlyMiss() {
		Fly(false);
	}

	void Fly(bool hit) {
		toPlayer = hit;
		startPos = PoliceCar.instance.helicopter.position;
		target = PoliceCar.instance.helicopterLight.position;
		transform.position = startPos;
		time = 0;
		gameObject.SetActive(true);
	}

	public void ResetRocket() {
		gameObject.SetActive(false);
	}

	void Update() {
		if(GameController.instance.isPaused) {
			return;
		}
		time += Time.deltaTime;
		if(toPlayer) {
			target = GameController.instance.playerObj.transform.position;
		}
		transform.position = Vector3.Lerp(startPos, target, time / flyTime);
		if(time >= flyTime) {
			// A hit stops the car like an empty tank (EmpHitCor), so the police can catch it.
			if(toPlayer) {
				GameController.instance.playerObj.EmpHit();
				SoundManager.instance.PlayEmpHit();
			}
			ResetRocket();
		}
	}
}
