/*
 * Places the follow camera every LateUpdate relative to targetTrans, using the offset and rotation
 * of the view chosen by CamTest's flags. While PoliceCar's lerpVal rises, the camera blends toward
 * a raised, pulled-back police pose, and once fully blended it adds smooth random shake that fades
 * in over about a second. StartCamera runs an intro that holds a starting offset for one second
 * and then eases along curve to the normal offset. When the game is over, the target is gone or
 * the car is resetting, the camera coasts forward, slows down and enables its box collider. A
 * background camera is moved up or down for each view and is slid down and back up by coroutines
 * during police sequences.
 */
using UnityEngine;
using System.Collections;

public class CarCamera : MonoBehaviour
{
	/// <summary>
	/// Followed transform. LateUpdate and SetStartValues check it for null; SetCam and StartCamera
	/// use it directly.
	/// </summary>
	[System.NonSerialized]
	public Transform targetTrans;
    
	/// <summary>
	/// Sampled from 0 to 1 during the intro's second second; its value scales startDelta.
	/// </summary>
	public AnimationCurve curve;
	
	/// <summary>
	/// Coasting speed used after following stops. Start sets 0.05 for view 1 and 0 for views 2 and
	/// 3, so those views stay still when the game ends.
	/// </summary>
	[System.NonSerialized]
	public float speed = 0.2f;
	
	/// <summary>
	/// View 1 offset in x and y; z is the pitch used when the intro finishes.
	/// </summary>
	public Vector3 cameraDelta;
	/// <summary>
	/// Intro offset in x and y; its z is the pitch for view 1 and for the police pose.
	/// </summary>
	public Vector3 cameraDeltaStarting;
	
	public Vector3 cameraDelta2;
	/// <summary>
	/// Replaced in Awake by the current car's entry from carCam.
	/// </summary>
	public Vector3 cameraDelta3;

	public Vector3 camera2Rot;
	public Vector3 camera3Rot;
	
	/// <summary>
	/// Set by StartCamera to cameraDelta − cameraDeltaStarting, so adding it at full weight lands
	/// on the normal offset.
	/// </summary>
	Vector3 startDelta;
	
	public BoxCollider boxCollider;
	
	/// <summary>
	/// Marks that coasting deceleration has been captured; cleared on every frame that follows the
	/// target.
	/// </summary>
	bool justOnce;
	
	float deceleration;
	
	public bool startCamera;
	
	float time;
    
    /// <summary>
    /// Extra backward pull in x while nitro is on, kept between 0 and 1.7; nitroTime tracks the
    /// ramp-up.
    /// </summary>
    public float nitroDelta;
    float nitroTime;
	
	/// <summary>
	/// Vertical shift applied to the background camera in view 2 only.
	/// </summary>
	public float bgCamSwitchPos = -40f;

	public Transform backgroundCam;

	public Transform tr;

	/// <summary>
	/// Resting height of the background camera. SetCam rewrites it and BackgroundCamOff returns to
	/// it.
	/// </summary>
	float bgCamStartY;

	/// <summary>
	/// Height read in Awake and never changed; SetCam measures its per-view heights from here.
	/// </summary>
	float currentStartY;

	Vector3 policeCamPos;
	
	Vector3 policeCamRot;
	
	Vector3 currentCamPos;
	
	Vector3 currentCamRot;
	
	public float positionShakeSpeed = 0.1f;
	public Vector3 positionShakeRange = new Vector3(0.1f, 0.1f, 0.1f);
	public float rotationShakeSpeed = 0.1f;
	public Vector3 rotationShakeRange = new Vector3(4f, 4f, 4f);
	
	/// <summary>
	/// The Camera on this object, set in Start and cleared in OnDestroy.
	/// </summary>
	public static Camera currentCamera;
	
	Quaternion initialRotation;
	
	/// <summary>
	/// Distance BackgroundCamOn has lowered the camera so far; BackgroundCamOff resets it to 0 once
	/// the camera is back up.
	/// </summary>
	float backgroundCamMove;

    /// <summary>
    /// Per-car offsets for view 3, used only for x and y; the z of 27 is never read.
    /// </summary>
    Vector3 car0 = new Vector3(0.5f, 1.1f, 27);
    Vector3 car1 = new Vector3(0.85f, 1.2f, 27f);
    Vector3 car2 = new Vector3(0.95f, 1.22f, 27);
    Vector3 car3 = new Vector3(0.65f, 1.125f, 27);
    Vector3 car4 = new Vector3(0.18f, 1.15f, 27);

    Vector3 car5 = new Vector3(1.05f, 1.25f, 27);
    Vector3 car6 = new Vector3(0.8f, 1.18f, 27);
    Vector3 car7 = new Vector3(0.95f, 1.16f, 27);
    Vector3 car8 = new Vector3(0.83f, 1.18f, 27);
    Vector3 car9 = new Vector3(0.5f, 1.15f, 27);

    Vector3 car10 = new Vector3(0.5f, 1.15f, 27);
    Vector3 car11 = new Vector3(0.43f, 1.2f, 27);
    Vector3 car12 = new Vector3(0.41f, 1.25f, 27);
    Vector3 car13 = new Vector3(0.45f, 1.15f, 27);
    Vector3 car14 = new Vector3(0.6f, 1f, 27);
    
    Vector3 car15 = new Vector3(0.65f, 1.11f, 27);
    Vector3 car16 = new Vector3(0.85f, 1.23f, 27);
    Vector3 car17 = new Vector3(0.21f, 1.1f, 27);
    Vector3 car18 = new Vector3(0.8f, 1.2f, 27);
    Vector3 car19 = new Vector3(1.26f, 0.928f, 27);

    Vector3 car20 = new Vector3(0.7f, 1.05f, 27);
    Vector3 car21 = new Vector3(1.2f, 1.025f, 27);
    Vector3 car22 = new Vector3(0.9f, 1.08f, 27);
    Vector3 car23 = new Vector3(0.8f, 1f, 27);
    Vector3 car24 = new Vector3(1.1f, 1.03f, 27);

    /// <summary>
    /// Holds 25 entries in car order, so carNum must be between 0 and 24.
    /// </summary>
    Vector3[] carCam;

    int carNum;
	
	/// <summary>
	/// View read in Awake for Start's initial pose; SetCam's parameter of the same name hides it.
	/// </summary>
	int camNum = 1;
	
	float shakeCamDelay = 0f;
	
	void Awake ()
	{
		tr = transform;
		
		// Low-memory devices render to 170 units instead of 220.
		if (Global.lowMemory)
		{
			GetComponent<Camera>().farClipPlane = 170;
		}
		else
		{
			GetComponent<Camera>().farClipPlane = 220;
		}

        carNum = Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr);
        carCam = new Vector3[] {car0, car1, car2, car3, car4, car5, car6, car7, car8, car9, car10, car11, car12, car13, car14, car15, car16, car17, car18, car19, car20, car21, car22, car23, car24 };
        cameraDelta3 = carCam[carNum];

		// Both start at the same height, but only bgCamStartY changes later.
		bgCamStartY = backgroundCam.transform.position.y;
		currentStartY = bgCamStartY;
		
		// Same bonus rule as CamTest; 0 makes Start skip every pose branch.
		if (Global.playModeType==Global.PlayModeType.bonus)
		{
			camNum = 0;
		}
		else
		{
			camNum = PrefsManager.prefsContainer.camNum;
		}
	}
	
	void OnDestroy ()
	{
		currentCamera = null;
		Destroy (gameObject.GetComponent<Rigidbody>());
		Destroy (gameObject.GetComponent<Collider>());
		Destroy (gameObject);
		Destroy (this);
	}
	
	void Start ()
	{
		currentCamera = gameObject.GetComponent<Camera>();
		// Starting pose sits at x = 10 plus the view's offset, z = 0, with no target yet.
		if (camNum == 1)
		{
			tr.eulerAngles = new Vector3 (cameraDeltaStarting.z, 90, 0);
			tr.position = new Vector3 (10+cameraDeltaStarting.x, cameraDeltaStarting.y, 0);
			speed = 0.05f;
		}
		else if (camNum == 2)
		{
			tr.eulerAngles = new Vector3 (camera2Rot.x, camera2Rot.y, camera2Rot.z);
			tr.position = new Vector3 (10+cameraDelta2.x, 0+cameraDelta2.y, 0);
			speed = 0f;
		}
		else if (camNum == 3)
		{
			tr.eulerAngles = new Vector3 (camera3Rot.x, camera3Rot.y, camera3Rot.z);
			tr.position = new Vector3 (10+cameraDelta3.x, 0+cameraDelta3.y, 0);
			speed = 0f;
		}
	}
	
	public void PoliceBackgroundOn ()
	{
		// In view 3 the background slides 68 units in steps of 1.5, ending at 69 after 46 steps;
		// in other views it slides 50 units in steps of 1.
		if (CamTest.instance.camNum == 3)
		{
			StartCoroutine (BackgroundCamOn (28+40, 1.5f));
		}
		else
		{
			StartCoroutine (BackgroundCamOn (50, 1));
		}

	}
	
	public void PoliceBackgroundOff ()
	{
		if (CamTest.instance.camNum == 3)
		{
			StartCoroutine (BackgroundCamOff (1.3f));
		}
		else
		{
			StartCoroutine (BackgroundCamOff (1f));
		}
	}

	/// <summary>
	/// The speed parameter hides the field. Each step waits 0.01 s, so the real slide rate depends
	/// on frame time.
	/// </summary>
	IEnumerator BackgroundCamOn (float moveBy, float speed)
	{
		while (backgroundCamMove < moveBy)
		{
			backgroundCamMove += speed;
			backgroundCam.position = new Vector3 (backgroundCam.position.x, backgroundCam.position.y-speed, backgroundCam.position.z);
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	IEnumerator BackgroundCamOff (float speed)
	{
		// Can end up to one step above bgCamStartY; resetting backgroundCamMove lets the next
		// slide-down cover its full distance.
		while (backgroundCam.position.y < bgCamStartY)
		{
			backgroundCam.position = new Vector3 (backgroundCam.position.x, backgroundCam.position.y+speed, backgroundCam.position.z);
			
			yield return new WaitForSeconds(0.01f);
		}
		backgroundCamMove = 0;
	}
	
	/// <summary>
	/// Any value other than 1 or 2 gets view 3's pose. Views 1 and 3 put the background camera at
	/// the Awake height, and view 2 lowers it by bgCamSwitchPos (−40 by default). The target is
	/// flattened to y 0, or 0.1 in view 3.
	/// </summary>
	public void SetCam (int camNum)
	{
		if (camNum == 1)
		{
			tr.eulerAngles = new Vector3 (cameraDeltaStarting.z, 90, 0);
			targetTrans.position = new Vector3 (targetTrans.position.x, 0, targetTrans.position.z);
			backgroundCam.position = new Vector3 (backgroundCam.position.x, currentStartY, backgroundCam.position.z);
		}
		else if (camNum == 2)
		{
			tr.eulerAngles = new Vector3 (camera2Rot.x, camera2Rot.y, camera2Rot.z);
			targetTrans.position = new Vector3 (targetTrans.position.x, 0, targetTrans.position.z);
			backgroundCam.position = new Vector3 (backgroundCam.position.x, (currentStartY+bgCamSwitchPos), backgroundCam.position.z);
		}
		else
		{
			tr.eulerAngles = new Vector3 (camera3Rot.x, camera3Rot.y, camera3Rot.z);
			targetTrans.position = new Vector3 (targetTrans.position.x, 0.1f, targetTrans.position.z);
			backgroundCam.position = new Vector3 (backgroundCam.position.x, currentStartY, backgroundCam.position.z);
		}
		// Called after the target is moved, so the player's shake reference uses the new height.
		GameController.instance.playerObj.SaveShakeStartPos ();
		// Recording the new height makes BackgroundCamOff return to this view's level.
		bgCamStartY = backgroundCam.transform.position.y;
	}
	
	public void SetStartValues ()
	{
		if (targetTrans != null)
		{
			tr.eulerAngles = new Vector3 (cameraDeltaStarting.z, 90, 0);
			tr.position = new Vector3 (targetTrans.position.x+cameraDeltaStarting.x, targetTrans.position.y+cameraDeltaStarting.y, 0);
		}
	}
	
	/// <summary>
	/// Runs after movement, so the camera follows the car's final position for the frame.
	/// </summary>
	void LateUpdate ()
	{
		if (!GameController.instance.gameOver && targetTrans != null && !GameController.instance.carResetting)
		{
			if (!startCamera)
			{
				float diff =0 ;
				
				// diff lifts and pulls back both view 1 and the police pose; it stays 0 when there
				// is no PoliceCar.
				if (PoliceCar.instance!= null)
				{
					diff = PoliceCar.instance.camDiff;
				}
				// Police pose, taking diff = 1: the camera sits 4 + nitroDelta behind
				// cameraDelta.x and 5 above cameraDelta.y, while view 1 sits 3 behind and 1 above.
				policeCamPos = new Vector3 (targetTrans.position.x+cameraDelta.x-nitroDelta-(diff*4), targetTrans.position.y+cameraDelta.y+diff+4, 0);
				policeCamRot = new Vector3 (cameraDeltaStarting.z, 90, 0);
                
                // Without nitro, the pull decays at 1 per second down to 0, and nitroTime follows
                // it so a new boost ramps from the current pull. With nitro, nitroTime rises by 6
                // × currentSpeed / 120 per second; at speed 120 it reaches 1.7 in about 0.28 s.
                // After that, nitroDelta eases back to 0.5 over 1.2 s.
                if (!GameController.instance.playerObj.nitro)
                {
                    if (nitroDelta > 0)
                    {
                        nitroDelta -= Time.deltaTime;
                        nitroTime = nitroDelta;
                    }
                    else if (nitroDelta < 0)
                    {
                        nitroDelta = 0;
                        nitroTime = 0;
                    }
                }
                else
                {
                    if (nitroTime < 1.7f)
                    {
                        nitroTime += Time.deltaTime*6*GameController.instance.playerObj.currentSpeed/120f;
                        nitroDelta = nitroTime;
                        if (nitroTime > 1.7f)
                        {
                            nitroTime = 1.7f;
                            nitroDelta = 1.7f;
                        }
                    }
                    else if (nitroTime == 1.7f)
                    {
                        if (nitroDelta > 0.5f)
                        {
                            nitroDelta -= Time.deltaTime;
                            if (nitroDelta < 0.5f)
                            {
                                nitroDelta = 0.5f;
                            }
                        }
                    }
                }
				
				// View 1 stays at z 0; views 2 and 3 follow the target's z and roll by 0.2 or 0.5
				// times its yaw away from 90. A yaw of 100 gives 2° or 5°. The background camera
				// copies the roll only while lerpVal is 0 or below.
				if (CamTest.instance.cam1)
				{
					currentCamPos = new Vector3 (targetTrans.position.x+cameraDelta.x-nitroDelta-(diff*3), targetTrans.position.y+cameraDelta.y+diff, 0);
					currentCamRot = new Vector3 (cameraDeltaStarting.z, 90, 0);
				}
				else if (CamTest.instance.cam2)
				{
					currentCamPos = new Vector3 (targetTrans.position.x+cameraDelta2.x-nitroDelta, targetTrans.position.y+cameraDelta2.y, targetTrans.position.z);
					currentCamRot = new Vector3 (camera2Rot.x, camera2Rot.y, (targetTrans.rotation.eulerAngles.y-90f)*0.2f);
					if (PoliceCar.instance.lerpVal <= 0)
					{
						backgroundCam.eulerAngles = new Vector3 (backgroundCam.eulerAngles.x, backgroundCam.eulerAngles.y, (targetTrans.rotation.eulerAngles.y-90f)*0.2f);
					}
				}
				else if (CamTest.instance.cam3)
				{	
					currentCamPos = new Vector3 (targetTrans.position.x+cameraDelta3.x, targetTrans.position.y+cameraDelta3.y, targetTrans.position.z);
					currentCamRot = new Vector3 (camera3Rot.x, camera3Rot.y, (targetTrans.rotation.eulerAngles.y-90f)*0.5f);
					if (PoliceCar.instance.lerpVal <= 0)
					{
						backgroundCam.eulerAngles = new Vector3 (backgroundCam.eulerAngles.x, backgroundCam.eulerAngles.y, (targetTrans.rotation.eulerAngles.y-90f)*0.5f);
					}
				}
				
				
				
				if (PoliceCar.instance.lerpVal < 1)
				{					
					// Zeroing the shake delay makes the shake fade in again after each full blend.
					tr.position = Vector3.Lerp (currentCamPos, policeCamPos , PoliceCar.instance.lerpVal);
					tr.rotation = Quaternion.Lerp (Quaternion.Euler(currentCamRot), Quaternion.Euler(policeCamRot), PoliceCar.instance.lerpVal);
					shakeCamDelay = 0f;
				}
				else
				{
					// Shake amplitude grows in step with shakeCamDelay and reaches full range
					// after about one second.
					if (shakeCamDelay < 1)
					{
						shakeCamDelay += Time.deltaTime;
					}
					
					tr.position = policeCamPos + Vector3.Scale (SmoothRandom.GetVector3(positionShakeSpeed), positionShakeRange*shakeCamDelay);
					tr.rotation = Quaternion.Euler(policeCamRot + Vector3.Scale (SmoothRandom.GetVector3(rotationShakeSpeed), rotationShakeRange*shakeCamDelay));
				}
			}
			else
			{			
				// For the first second the camera holds the intro offset. From 1 to 2 s it adds
				// startDelta scaled by curve(time − 1), so a curve value of 1 lands exactly on
				// cameraDelta's position and pitch.
				time += Time.deltaTime;
				
				if (time > 1)
				{
					float diff = curve.Evaluate(time-1);
					Vector3 aveTarget = targetTrans.position;
					Vector3 newPos = new Vector3 (aveTarget.x+cameraDeltaStarting.x, targetTrans.position.y+cameraDeltaStarting.y, 0);
					newPos.x += startDelta.x*diff;
					newPos.y += startDelta.y*diff;
					tr.position = newPos;
					Vector3 newRot = new Vector3 (cameraDeltaStarting.z, 90, 0);
					newRot.x += startDelta.z*diff;
					tr.eulerAngles = newRot;
					if (time >= 2)
					{
						startCamera = false;
						tr.eulerAngles = new Vector3 (cameraDelta.z, 90, 0);
					}
				}
				else
				{
					tr.position = new Vector3 (targetTrans.position.x+cameraDeltaStarting.x, targetTrans.position.y+cameraDeltaStarting.y, 0);
				}
			}
			
			// Following turns the collider off and clears justOnce, so the next stop captures
			// deceleration again.
			boxCollider.enabled = false;
			justOnce = false;
		}
		else
		{	
			if (!justOnce)
			{
				// Deceleration is half the current speed per second, so coasting stops after about
				// two seconds; speed 0.05 loses 0.025 each second.
				deceleration = 50*speed/100;
				justOnce = true;
				boxCollider.enabled = true;
			}
			else
			{
				speed -= Time.deltaTime*deceleration;

				if (speed < 0)
				{
					speed = 0;
				}
			}
			tr.position = new Vector3 (tr.position.x+Global.GetUnitySpeed (speed)*Time.deltaTime, tr.position.y, tr.position.z);
		}
	}
	
	/// <summary>
	/// Needs targetTrans to be set; LateUpdate then runs the intro described above.
	/// </summary>
	public void StartCamera ()
	{
		tr.eulerAngles = new Vector3 (cameraDeltaStarting.z, 90, 0);
		tr.position = new Vector3 (targetTrans.position.x+cameraDeltaStarting.x, targetTrans.position.y+cameraDeltaStarting.y, 0);
		startDelta = cameraDelta-cameraDeltaStarting;
		startCamera = true;
	}
}
