/*
 * Spins the garage camera rig around its vertical axis, and restarts the spin once it is seen to
 * have stopped.
 */
using UnityEngine;
using System.Collections;

public class RotateGarageCam : MonoBehaviour 
{
	public GameObject cameraRotator;
	public float speed = 10f;

	private float startTime;
	private float startY;
	public GarageSlider garageSlider;
	void Start()
	{
		StartCoroutine("RotateCam");
		startY = cameraRotator.transform.rotation.y;
	}

	public void startRotating(){
		StartCoroutine("RotateCam");
	}

	public void stopRotating(){
		StopCoroutine("RotateCam");
	}
	/// <summary>
	/// Unless the slider is moving, this samples the rotation's y component every 0.1 s and starts
	/// RotateCam again when the value has not changed since the last sample.
	/// </summary>
	void Update(){
		if(garageSlider.move){
			return;
		}
		startTime += Time.deltaTime;
		if(startTime > 0.1f){
			startTime = 0f;
			if(startY == cameraRotator.transform.rotation.y){
				StartCoroutine("RotateCam");
			}else{
				startY = cameraRotator.transform.rotation.y;
			}
		}

	}
	
	/// <summary>
	/// Each step turns the rig by speed degrees, at most once per frame, so the rate depends on
	/// frame rate.
	/// </summary>
	IEnumerator RotateCam()
	{
		while(true)
		{
			this.cameraRotator.transform.Rotate(0f, speed, 0f);
			yield return new WaitForSeconds(0.001f);
		}
	}
}
