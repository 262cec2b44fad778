using UnityEngine;

/// <summary>
/// A road work, police trap or oil patch: holds the colliders OverTake checks for near misses and
/// the spots TrafficGenerator puts coins beside. Removed once it is behind the player.
/// </summary>
public class RoadTrap : MonoBehaviour {

	public TrafficGenerator.TrafficType trafficType;
	public Collider[] collider;
	public Transform[] coinSpotF;
	public Transform[] coinSpotB;
	public bool canNearMiss = true;
	/// <summary>
	/// Set by TrafficGenerator.AddRoadTrap; -1 while the trap is not counted (not yet dispatched, or
	/// a copy such as a barrier-row entrance).
	/// </summary>
	public int key = -1;

	void Awake() {
		if(collider == null || collider.Length == 0) {
			collider = GetComponentsInChildren<Collider>();
		}
	}

	public void AddCollider(Collider c) {
		System.Array.Resize(ref collider, collider.Length + 1);
		collider[collider.Length - 1] = c;
	}

	public int CoinFNum() {
		return coinSpotF.Length;
	}

	public int CoinBNum() {
		return coinSpotB.Length;
	}

	/// <summary>
	/// Picks a random spot at the front or back; the chosen array must not be empty.
	/// </summary>
	public Transform GetCoinSpot(bool front) {
		if(front) {
			return coinSpotF[Random.Range(0, coinSpotF.Length)];
		}
		return coinSpotB[Random.Range(0, coinSpotB.Length)];
	}

	public void DestroyTrap() {
		Destroy(gameObject);
	}

	void Update() {
		if(GameController.instance == null || GameController.instance.playerObj == null) {
			return;
		}
		// Like TrafficCar: gone once its farthest collider is more than 16 units behind the car.
		float back = transform.position.x;
		for(int i = 0; i < collider.Length; i++) {
			if(collider[i] != null && collider[i].bounds.max.x > back) {
				back = collider[i].bounds.max.x;
			}
		}
		if(GameController.instance.playerObj.carCollider.bounds.min.x - back > 16f) {
			DestroyTrap();
		}
	}

	void OnDestroy() {
		// A counted trap frees its place in carCount and leaves OverTake's list.
		if(key >= 0 && GameController.instance != null) {
			GameController.instance.CarDestroyed();
			if(OverTake.instance != null) {
				OverTake.instance.EraseRoadTrap(key);
			}
		}
	}
}
