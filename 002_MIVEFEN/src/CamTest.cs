/*
 * Tracks which of three camera views is active, as three flags that only this class sets, and
 * passes each change on to CarCamera and the game interface. Start reads the view from saved
 * prefs, or uses 0 in bonus mode. ChangeCam cycles the view and saves it. ForceChangeCam
 * re-applies camNum without saving, and RefreshCam only re-sends the flags to the camera.
 * PoliceCam and StopPoliceCam bracket a police sequence, and StopPoliceCam restores the view held
 * in saveCam.
 */
using UnityEngine;

public class CamTest : MonoBehaviour
{
	
	/// <summary>
	/// Set in Start and cleared in OnDestroy; CarCamera reads the flags and camNum through it every
	/// frame.
	/// </summary>
	public static CamTest instance; // Une Instance //
	
	/// <summary>
	/// The true default is the fallback when camNum matches none of 1 to 3; bonus mode's 0
	/// therefore starts in view 1.
	/// </summary>
	public bool cam1 = true;
	public bool cam2;
	public bool cam3;
	
	public CarCamera carCamera;
	
	/// <summary>
	/// Kept in step with the flags as 1, 2 or 3; the bonus-mode 0 matches no branch, so the flags
	/// keep their defaults.
	/// </summary>
	public int camNum;
	
	/// <summary>
	/// View that StopPoliceCam restores; any value outside 1 to 3 makes that method do nothing.
	/// </summary>
	public int saveCam;
	
	void Start ()
	{
		instance = this;

		if (Global.playModeType==Global.PlayModeType.bonus)
		{
			camNum = 0;
		}
		else
		{
			camNum = PrefsManager.prefsContainer.camNum;
		}

		if (camNum == 1)
		{
			cam1 = true;
			cam2 = false;
			cam3 = false;
		}
		else if (camNum == 2)
		{
			cam1 = false;
			cam2 = true;
			cam3 = false;
		}
		else if (camNum == 3)
		{
			cam1 = false;
			cam2 = false;
			cam3 = true;
		}
	}
	
	void OnDestroy ()
	{
		instance = null;
		Destroy (gameObject.GetComponent<Rigidbody>());
		Destroy (gameObject.GetComponent<Collider>());
		Destroy (gameObject);
		Destroy (this);
	}
	
	public void ChangeCam ()
	{
		// Switching is ignored until the game is ready, and while paused, starting or in police
		// mode.
		if (!GameController.instance.gameReady || GameController.instance.isPaused || GameController.instance.starting || GameController.instance.policeMode)
		{
			return;	
		}
		
		// Cycles 1 → 2 → 3 → 1, updating the flags, camera, interface, camNum and saved preference
		// together on each step.
		if (cam1 == true)
		{
			cam1 = false;
			cam2 = true;
			cam3 = false;
			carCamera.SetCam(2);
			GameInterface.instance.setCam (2);
			camNum = 2;
			PrefsManager.prefsContainer.camNum = 2;
			PrefsManager.instance.SavePrefs ();
		}
		else if (cam2 == true)
		{
			cam1 = false;
			cam2 = false;
			cam3 = true;
			carCamera.SetCam(3);
			GameInterface.instance.setCam (3);
			camNum = 3;
			PrefsManager.prefsContainer.camNum = 3;
			PrefsManager.instance.SavePrefs ();
		}
		else if (cam3 == true)
		{
			cam1 = true;
			cam2 = false;
			cam3 = false;
			carCamera.SetCam(1);
			GameInterface.instance.setCam (1);
			camNum = 1;
			PrefsManager.prefsContainer.camNum = 1;
			PrefsManager.instance.SavePrefs ();
		}
	}
	
	/// <summary>
	/// Does nothing when camNum is outside 1 to 3, and never writes prefs.
	/// </summary>
	public void ForceChangeCam ()
	{
		if (camNum == 1)
		{
			cam1 = true;
			cam2 = false;
			cam3 = false;
			carCamera.SetCam (1);
			GameInterface.instance.setCam (1);
		}
		else if (camNum == 2)
		{
			cam1 = false;
			cam2 = true;
			cam3 = false;
			carCamera.SetCam (2);
			GameInterface.instance.setCam (2);
		}
		else if (camNum == 3)
		{
			cam1 = false;
			cam2 = false;
			cam3 = true;
			carCamera.SetCam (3);
			GameInterface.instance.setCam (3);
		}
	}
	
	/// <summary>
	/// Only CarCamera is updated; the interface and prefs stay as they are.
	/// </summary>
	public void RefreshCam ()
	{
		if (cam1 == true)
		{
			carCamera.SetCam (1);
		}
		else if (cam2 == true)
		{
			carCamera.SetCam (2);
		}
		else if (cam3 == true)
		{
			carCamera.SetCam (3);
		}
	}
	
	/// <summary>
	/// Only the interface switches to view 1; CarCamera blends toward its police pose on its own
	/// using PoliceCar's lerpVal.
	/// </summary>
	public void PoliceCam ()
	{
		GameInterface.instance.setCam (1);
	}
	
	public void StopPoliceCam()
	{
		// Saves the restored view to prefs, but camNum keeps its previous value.
		if (saveCam == 1)
		{
			cam1 = true;
			cam2 = false;
			cam3 = false;
			carCamera.SetCam (1);
			GameInterface.instance.setCam (1);
			PrefsManager.prefsContainer.camNum = 1;
			PrefsManager.instance.SavePrefs ();
		}
		else if (saveCam == 2)
		{
			cam1 = false;
			cam2 = true;
			cam3 = false;
			carCamera.SetCam (2);
			GameInterface.instance.setCam (2);
			PrefsManager.prefsContainer.camNum = 2;
			PrefsManager.instance.SavePrefs ();
		}
		else if (saveCam == 3)
		{
			cam1 = false;
			cam2 = false;
			cam3 = true;
			carCamera.SetCam (3);
			GameInterface.instance.setCam (3);
			PrefsManager.prefsContainer.camNum = 3;
			PrefsManager.instance.SavePrefs ();
		}
	}
}
