/*
 * Plays a police-arrest cutscene and then returns to normal play. ShowPoliceCatch removes traffic
 * and traps, stops nitro and engine audio, and moves the player and police car under animated
 * holder objects. It then turns off the cameras in cams, plays three animations and blocks
 * navigation input. Four seconds later ShowCameras hides the oil, calls Reset to detach both cars
 * and rewind the clips, turns the cameras back on and lifts the input block.
 */
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;
using QuaroMexPlugin;

public class PoliceCatch : MonoBehaviour 
{	
	public GameObject anim, playerObj, policeObj;
	
	public Animation animation, animationCam, animationCar;

	public Camera[] cams;

	public MeshRenderer mr;

	void Start () 
	{
		GameObject background;
		// When a Background-tagged object exists, mr takes its material; otherwise mr keeps its
		// own.
		background = GameObject.FindGameObjectWithTag("Background");
		if(background != null)
		{
			mr.material = background.GetComponent<MeshRenderer>().material;
		}
	}

    public void LateStart()
	{
		// Sets animationCar from the player's car, which ShowPoliceCatch plays and Reset rewinds.
		animationCar = GameController.instance.playerObj.carAll.gameObject.GetComponent<Animation>();
	}
	
	public void ShowPoliceCatch()
	{
		// Destroy Traffic cars, traps
		GameObject[] gos;
		gos = GameObject.FindGameObjectsWithTag("TrafficCar");
		for (int i = 0; i < gos.Length; i++) 
		{
			// Objects named CoinCollider are kept even when they carry the tag.
			if(gos[i].name != "CoinCollider")
			{
				Destroy(gos[i]);
			}
		}

		gos = GameObject.FindGameObjectsWithTag("RoadTrap");
		for (int i = 0; i < gos.Length; i++) 
		{
			if(gos[i].name != "CoinCollider")
			{
				Destroy(gos[i]);
			}
		}
		// Stop nitro
		if(GameController.instance.nitro)
		{
			GameController.instance.playerObj.StopNitro();
		}
		// Stop sounds
		EngineSoundController.instance.StopEngine();
		SoundManager.instance.StopPoliceRadio();
		// Places the cutscene root 31 units ahead of the player in x, at the player's height, with
		// z at the center of track index 2.
		anim.transform.position = new Vector3(GameController.instance.playerObj.transform.position.x + 31f, GameController.instance.playerObj.transform.position.y, GameController.instance.tracks[2].GetCenter());
		// Both cars get a zero local position and a 90° x rotation under their holders, so the
		// animations move them.
		GameController.instance.playerObj.transform.parent = playerObj.transform;
		GameController.instance.playerObj.transform.localPosition = new Vector3(0,0,0);
		GameController.instance.playerObj.transform.localEulerAngles = new Vector3(90,0,0);

		PoliceCar.instance.transform.parent = policeObj.transform;
		PoliceCar.instance.transform.localPosition = new Vector3(0,0,0);
		PoliceCar.instance.transform.localEulerAngles = new Vector3(90,0,0);

		for(int i = 0; i < cams.Length; i ++)
		{
			cams[i].enabled = false;
		}

		anim.SetActive(true);
		animation.Play();
		animationCam.Play();
		animationCar.Play();
		SoundManager.instance.PlayPoliceChase();

		// Invoke finds the method by its name string, so renaming ShowCameras breaks the call
		// without a compile error.
		Invoke("ShowCameras",4f);

        NavigationManager.SuppressedByGame = true;
    }

	public void ShowCameras()
	{
		GameController.instance.playerObj.HideOil();
		Reset();

		for(int i = 0; i < cams.Length; i ++)
		{
			cams[i].enabled = true;
		}
		SoundManager.instance.StopPoliceSiren(false);

        NavigationManager.SuppressedByGame = false;
    }

	/// <summary>
	/// Jumps a clip to a fraction of its length and holds that pose; for example, length 2s and
	/// normalizedTime 0.5 give time 1s. Sample applies the pose before Stop halts playback.
	/// </summary>
	public void RewindTo(Animation animation1, string animName, float normalizedTime)
	{
        animation1.Play(animName);
		animation1[animName].wrapMode = WrapMode.Once;
		animation1[animName].time = animation1[animName].length * normalizedTime;
		animation1.Sample();
		animation1.Stop();
	}

	public void Reset()
	{
		// Moves the police car 100 units back in x; clearing parents afterwards keeps the cars'
		// world positions.
		PoliceCar.instance.transform.position = new Vector3(PoliceCar.instance.transform.position.x - 100f, PoliceCar.instance.transform.position.y, PoliceCar.instance.transform.position.z);
		GameController.instance.playerObj.transform.parent = null;
		PoliceCar.instance.transform.parent = null;
		anim.SetActive(false);
		RewindTo(animation,"police_arest",0f);
		RewindTo(animationCam,"Scene",0f);
		RewindTo(animationCar,"player_act",0f);
	}
		
}
