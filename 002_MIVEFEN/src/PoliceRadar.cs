/*
 * Acts as a speed radar on the road. Enabling it removes any road traps that rays find ahead of it
 * on the four tracks. A player collision above startSpeed starts police mode. Either way, the
 * collision clears the late radar tutorial flag. Once the player has passed, it clears
 * isRadarOnTrack, notifies the interface and deactivates itself.
 */
using UnityEngine;
using QuaroMexPlugin;
using System;

public class PoliceRadar : MonoBehaviour 
{
	private float xDelta;

	private float startSpeed = 60f;

	void Start () 
	{
		startSpeed = Global.policeStartSpeed;
	}

	void OnEnable () 
	{
		ClearSpot();
	}

	public void ClearSpot()
	{
		
		Vector3 direction;
		// Every branch yields Vector3.right, so the rays always point toward +x.
		if(transform.localScale.x > 0)
		{
			if(Global.sceneType == Global.SceneType.snowNight)
				direction = Vector3.right;
			else
				direction = Vector3.right;
		}
		else
		{
			if(Global.sceneType == Global.SceneType.snowNight)
				direction = Vector3.right;
			else
				direction = Vector3.right;
		}
		float damageRaySize = 10f;
		for (int i = 0; i < 4; i++)
		{
			// Casts one ray per track at height 0.5, with length 20 and layer mask 512.
			Vector3 raySource = new Vector3(transform.position.x,0.5f,GameController.instance.tracks[i].GetCenter());
			Ray ray = new Ray(raySource, direction);
			RaycastHit hit;
			if ( Physics.Raycast( ray, out hit, damageRaySize * 2f,  512) )
			{
			
				bool answer = false;
				GameObject hitted = hit.transform.gameObject;
				RoadTrap trap = hitted.GetComponent<RoadTrap>();

				// Walks up the parents until a RoadTrap is found or the root is reached, so a hit
				// on a child collider still finds its trap.
				while(trap == null && !answer)
				{
					if(hitted.transform.parent != null)
					{
						hitted = hitted.transform.parent.gameObject;
						trap = hitted.GetComponent<RoadTrap>();
					}
					else
					{
						answer = true;
					}
				}
				if(trap != null)
				{
					trap.DestroyTrap();
				}
				
			}
		}
	}


	void Update () 
	{
		if(GameController.instance.playerObj != null)
		{
			xDelta = GameController.instance.playerObj.carCollider.bounds.min.x - gameObject.transform.position.x;
			// The radar deactivates once the player's rear edge is more than 4 units past it; for
			// example, 105 − 100 − 4 = 1 > 0.
			if(xDelta - 4 > 0)
			{
				GameController.instance.isRadarOnTrack = false;
				GameInterface.instance.PoliceRadar();
				gameObject.SetActive(false);
			}
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "Player")
		{
			if(GameController.instance.policeMode == false)
			{
				// Convert.ToInt32 rounds: with startSpeed 60, a speed of 60.4 becomes 60 and does
				// not trigger, but 60.6 becomes 61 and does.
				if(Convert.ToInt32(GameController.instance.playerObj.currentSpeed) > Convert.ToInt32(startSpeed))
				{
					SoundManager.instance.PlaySpeedCamera();
					GameController.instance.StartPoliceMode();
					if(TutorialController.instance.lateRadarTutorial)
					{
						TutorialController.instance.lateRadarTutorial = false;
					}

				}
				else
				{
					if(TutorialController.instance.lateRadarTutorial)
					{
						TutorialController.instance.lateRadarTutorial = false;
						
					}
				}
			}
		}
	}	

}
