/*
 * Lets the player spin the garage camera by dragging across this object's collider. While the
 * mouse is held, Update rotates the camera by the horizontal movement since the previous frame. On
 * release, FinishMove continues that last flick as a decaying spin and then hands control back to
 * RotateGarageCam's automatic rotation.
 */
using UnityEngine;
using System.Collections;

public class GarageSlider : MonoBehaviour {
	public Camera cam;
	public RotateGarageCam rotateGarageCam;

	private Vector3 touchVec;
	public bool move;
	private float startX;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnMouseDown()
	{
		Debug.Log("++Garagename=="+name);
		Debug.Log("++Garageparentname=="+transform.parent.name);

		// Stops a spin still running from the previous release so it does not fight the new drag.
		// The string form matches the string StartCoroutine call.
		StopCoroutine("FinishMove");
		touchVec=Input.mousePosition;
		move = true;
		rotateGarageCam.stopRotating();
		startX=Input.mousePosition.x;
	}

	void OnMouseUp()
	{
		touchVec=Input.mousePosition;
		move = false;
		StartCoroutine("FinishMove");

	}
	
	IEnumerator FinishMove()
	{
		// Update resets startX every frame, so this is only the last frame's movement before
		// release (a flick speed), not the whole drag. For example, 60 px gives 10, which is
		// clamped to 5.
		float rotation=(touchVec.x-startX)/6;
		if(rotation>5)
		{
			rotation=5;
		}
		if(rotation<-5)
		{
			rotation=-5;
		}
		// The stop threshold is 1/50 of the clamped start, so any nonzero flick decays by 0.9 per
		// step for about 38 steps before auto-rotation resumes.
		float speed=rotation/50;
		
		if(rotation>0)
		{
			while(rotation>speed)
			{
				rotateGarageCam.cameraRotator.transform.Rotate(0,rotation,0);
				rotation*=0.9f;
				if(rotation<0)
				{
					rotation=0;
				}
				yield return new WaitForSeconds(0.001f);
			}
		}
		else if(rotation<0)
		{
			while(rotation<speed)
			{
				rotateGarageCam.cameraRotator.transform.Rotate(0,rotation,0);
				rotation*=0.9f;
				if(rotation>0)
				{
					rotation=0;
				}
				yield return new WaitForSeconds(0.001f);
			}
		}
		
		rotateGarageCam.startRotating();
	}
	
	void Update()
	{
		if(move)
		{
			touchVec=Input.mousePosition;
			// Rotates by the per-frame mouse movement divided by 6; for example, a 12 px move
			// turns the camera 2 degrees about Y.
			rotateGarageCam.cameraRotator.transform.Rotate(0,(Input.mousePosition.x-startX)/6,0);
			startX=Input.mousePosition.x;
		}
	}
}
