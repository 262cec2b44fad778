/*
 * Resolves the player car's contacts with traffic and road obstacles, reached through the static
 * instance. CarCollision handles a survivable bump: it stops steering, removes the traffic car and
 * schedules the player's recovery through delayed Invoke calls. The two CarCrash overloads end the
 * run on the first fatal hit, choosing a crash type, counting deaths in PlayerPrefs, spawning an
 * explosion and shaking the camera; later road-trap hits during game over only schedule a restart.
 * The state they change lives on GameController and its playerObj.
 */
using UnityEngine;
using InputPack;
using InControl;

public class PlayerCarCollision : MonoBehaviour {

	public static PlayerCarCollision instance;


	void Start () {
    	instance = this;
	}

    void OnDestroy()
    {
    	instance = null;
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

	public void CarCollision (TrafficCar trafficCar){

		if (trafficCar == null){
			return;
		}

		// Drops the overtake target if it is this car, so OverTake stops pointing at a car being
		// removed.
		if (OverTake.instance.overTakingCar == trafficCar){
			OverTake.instance.overTakingCar = null;
		}

		bool removeCar = true;

		GameController.instance.playerObj.canTurn = false;
		GameController.instance.playerObj.turnToZero = true;

		// removeCar is true, so this branch runs unless a removal is already in progress;
		// otherwise the hit only cuts speed to 70% (100 becomes 70) and updates the gear.
		if (removeCar && !GameController.instance.playerObj.removingTrafficCar) {
			GameController.instance.playerObj.removingTrafficCar = true;
			// Invoke calls methods by name: CarResetting after 0.2 s sets carResetting, and
			// playerObj.RestartCar runs after 1.8 s; renaming either method silently drops the
			// call.
			Invoke ("CarResetting", 0.2f);
			// dist is the traffic car's x offset from the player, e.g. 12 minus 10 gives 2.
			GameController.instance.playerObj.dist = trafficCar.transform.position.x - GameController.instance.playerObj.playerTr.position.x;
			GameController.instance.playerObj.removingCar = trafficCar;
			GameController.instance.playerObj.Invoke ("RestartCar", 1.8f);
			trafficCar.RemoveCar (true);
		} else {
			GameController.instance.playerObj.currentSpeed *= 0.7f;
			GameController.instance.playerObj.UpdateGear (); 
			trafficCar.RemoveCar (true);
		}

	}


	public void CarCrash(TrafficCar trafficCar, Vector3 contactPosition){

		if (OverTake.instance.overTakingCar == trafficCar){
			OverTake.instance.overTakingCar = null;
		}

		// Only the first fatal hit sets gameOver, counts a death and spawns the explosion; the
		// speed, sound and nitro steps after this block run on every call.
		if (!GameController.instance.gameOver){

			if (GameController.instance.policeMode){
				GameController.instance.crashType = "police_traffic";
			}
			else{
				GameController.instance.crashType = "traffic";
			}

			GameController.instance.gameOver = true;
			SoundManager.instance.StopHornSound();
			PlayerPrefs.SetInt ("deadCount", PlayerPrefs.GetInt ("deadCount", 0) + 1);
			GameObject explosion = Instantiate (GameController.instance.playerObj.explosive);

			Vector3 explosivePos = GameController.instance.playerObj.playerTr.position;
			// The explosion sits at 75% of the collider's top y and 40% of its width ahead in x:
			// with max.y 2, size.x 4 and player x 10 it lands at y 1.5, x 11.6.
			explosivePos.y = GameController.instance.playerObj.carCollider.bounds.max.y * 0.75f;
			explosivePos.x += GameController.instance.playerObj.carCollider.bounds.size.x * 0.4f;

			explosion.transform.position = explosivePos;
	    	trafficCar.BlackOut();
	    	trafficCar.Jump(3);

	        Shake shake = GameController.instance.carCamera.gameObject.AddComponent<Shake>();
	        shake.StartShake(0.013f, 0, 0, false);
	        GameController.instance.carCamera.speed = 30;
    	}

		GameController.instance.playerObj.turnValue = 0;
		GameController.instance.playerObj.currentSpeed = 0;

		SoundManager.instance.PlayCrashSound();
		EngineSoundController.instance.StopEngine();

		if (GameController.instance.playerObj.nitro){
            GameController.instance.nitro = false;
            GameController.instance.nitroReady = false;
            GameController.instance.NitroOff();
		}
	}


	public void CarCrash(GameObject roadtrap){

		// The police camera is set before the game-over check, on every road-trap hit.
		PoliceCar.instance.SetCam();

		if (!GameController.instance.gameOver){
			GameController.instance.playerObj.repairing = true;
			GameController.instance.gameOver = true;

			if (GameController.instance.policeMode){
				PoliceCar.instance.StartCoroutine("PoliceCamera");
			}

			SoundManager.instance.StopHornSound();
			PlayerPrefs.SetInt ("deadCount", PlayerPrefs.GetInt ("deadCount", 0) + 1);
			GameObject explosion = Instantiate (GameController.instance.playerObj.explosive);

			Vector3 explosivePos = GameController.instance.playerObj.playerTr.position;
			explosivePos.y = GameController.instance.playerObj.carCollider.bounds.max.y * 0.75f;
			explosivePos.x += GameController.instance.playerObj.carCollider.bounds.size.x * 0.4f;

			explosion.transform.position = explosivePos;
			

	        Shake shake = GameController.instance.carCamera.gameObject.AddComponent<Shake>();
	        shake.StartShake(0.013f, 0, 0, false);

	        GameController.instance.carCamera.speed = 30;

			// A part named Police_car gives police_blockade even outside police mode; other traps
			// give the police or plain roadwork type.
			if (roadtrap.name == "Police_car"){
				GameController.instance.crashType = "police_blockade";
			}
			else if (GameController.instance.policeMode){
				GameController.instance.crashType = "police_roadwork";
			}
			else {
				GameController.instance.crashType = "roadwork";
			}

			// Walks up to the root so the whole obstacle is destroyed a second later; a Rocket is
			// kept as is and reset instead of destroyed.
			if (roadtrap.name != "Rocket") {
				while (roadtrap.transform.parent != null) {
					roadtrap = roadtrap.transform.parent.gameObject;
				}
			}

			if (roadtrap.name == "Rocket")
				Rocket.instance.ResetRocket();
			else if (roadtrap != gameObject)
				Destroy (roadtrap.gameObject, 1);
        			
    	}
    	else if (!GameController.instance.carResetting)
    	{	
			GameController.instance.carResetting = true;
			GameController.instance.playerObj.Invoke("RestartCar", 1f);

	        if (roadtrap.name != "Rocket") {
	            while (roadtrap.transform.parent != null) {
	                roadtrap = roadtrap.transform.parent.gameObject;
	            }
	        }

	        if (roadtrap.name == "Rocket")
	            Rocket.instance.ResetRocket();
	        else
	            Destroy (roadtrap.gameObject, 1);

	        // The camera takes the player's speed before the zeroing below runs.
	        GameController.instance.carCamera.speed = GameController.instance.playerObj.currentSpeed;
    	}

    	GameController.instance.playerObj.turnValue = 0;
    	GameController.instance.playerObj.currentSpeed = 0;

		SoundManager.instance.PlayCrashSound();
		EngineSoundController.instance.StopEngine();

		if (GameController.instance.playerObj.nitro){
            GameController.instance.nitro = false;
            GameController.instance.nitroReady = false;
            GameController.instance.NitroOff();
		}
	}

	void CarResetting (){
	    GameController.instance.carResetting = true;
	}

}
