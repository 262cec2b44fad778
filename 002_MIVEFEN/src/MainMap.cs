/*
 * Drives a level-select map of track pins laid out in seven tiers of fifteen. Start positions the
 * map backgrounds, hides the pane and waits until the global loader and achievements are ready;
 * only then are pins spawned, tier locks placed and the starting pin chosen from the current mode.
 * Open and Close show and hide the pane together with the ad, video and upper-belt calls. Update
 * steps the selection left or right with menu keys. activePin, avatarPin and currentSelectedPin
 * are shared state that the pin-setting methods keep in step.
 */
using UnityEngine;
using System;
using System.Collections;

using MIVEFEN.ExtendedInput;
using MIVEFEN.ExtendedInput.Navigation;

public class MainMap : MonoBehaviour {
	public static MainMap instance;
	public GameObject pane;
	public GameObject[] map;
	public GameObject[] tierLockObj;
	public GameObject swipeable;
	public GameObject pinPrefab;
	/// <summary>
	/// Holds 7 × 15 = 105 pins filled by SetPins; Update, UpdatePins and the selection methods
	/// index into it, so its slots are null until SetPins has run.
	/// </summary>
	public TrackPin[] track = new TrackPin[105];
	public TierLock[] tierLock;
	public TierLockAnims[] tierLockAnims;
	public Clouds_anims[] clouds_anims;
	public Sprite[] trackSprite;
	public TierSwipe tierSwipe;
	public GameObject achievIndicator;

	public int activePin;
	public int avatarPin;
	public bool isBonus;

	float startPosition = 1385;
	float pinStartX = -400;

	void Start()
	{
		instance = this;
		pane.SetActive(false);
		for(int i = 0; i < map.Length; i++)
		{
			// Each background sits 336.4 units left of the previous one; for example, the third (i
			// = 2) lands at 1385 − 672.8 = 712.2.
			map[i].transform.localPosition = new Vector3(startPosition-(i*336.4f), map[i].transform.position.y, map[i].transform.position.z);
		}
        
        StartCoroutine("WaitForLoader");   
	}

	void OnDestroy()
	{
		MainMap.instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}

	public void Open()
	{
		PlayerPrefs.SetInt("UPDATE", 0);
		Debug.Log("++MainMap_open++");
        Adunion4Unity.Instance.HiddenVideoIcon();
        Adunion4Unity.Instance.AndroidFullAd("10");
        InstantVideo.instance.SetCanShow(true);
        InstantVideo.instance.Show();
        pane.SetActive(true);
		iTween.MoveTo(MenuController2.instance.freeCar, iTween.Hash("time", 0.5f, "easetype", "easeOutElastic", "delay", 0.5f, "islocal", true, "position", new Vector3(420, -207f, -17.7f)));
	
		MenuController2.instance.ShowUpperBelt(true);
        if (MenuController2.instance.tempCamera != null && MenuController2.instance.tempCamera.activeSelf)
        {
            // Goes through Invoke with zero delay instead of calling directly while the temporary
            // camera is active.
            Invoke("SetCanShowPromo",0);
        }
        else
            SetCanShowPromo();

        if (AchievementsManager.instance.newAchiev)
			achievIndicator.SetActive (true);
		else
			achievIndicator.SetActive (false);

		GaragePane.instance.CheckIndicator ();
	}
	
	IEnumerator WaitForLoader()
	{
		while (!Global.loaderDone || !AchievementsManager.instance.achievLoaded)
		{
			yield return null;
		} 
		Invoke ("SetPins", 0);
	}

	public void Close()
	{
		Debug.Log("++MainMap_Close++");
        InstantVideo.instance.Hide(true);
        pane.SetActive(false);
		MenuController2.instance.HideUpperBelt();
		InstantVideo.instance.SetCanShow(false);
	}

	public void SetCanShowPromo()
	{
        InstantVideo.CanShowPromo(true);
	}

	void Update()
	{
		if(GameInput.IsKeyDown(GameKey.MenuLeft))
		{
			if (CanSwitchViaButtons ()) {
				// Moves left only when a pin exists to the left. If navigation already rests on a
				// TrackPin, the navigation manager moves; otherwise the neighbouring pin is
				// selected directly.
				if (currentSelectedPin >= 1) {
					if (NavigationManager.CurrentItem is TrackPin) {
						NavigationManager.ForceNavigateInDirection (new Vector2 (-1, 0));
					} else {
						track [currentSelectedPin - 1].NaviSelect ();
					}	
				}
			}
		}
		else
		if(GameInput.IsKeyDown(GameKey.MenuRight))
		{
			if (CanSwitchViaButtons ()) {
				if (currentSelectedPin < track.Length - 1) {
					if (NavigationManager.CurrentItem is TrackPin) {
						NavigationManager.ForceNavigateInDirection (new Vector2 (1, 0));
					} else {
						track [currentSelectedPin + 1].NaviSelect ();
					}
				}
			}
		}
	}

	private bool CanSwitchViaButtons()
	{
		// Pin switching by buttons is allowed only when no popup is open and the shop pane is
		// absent or inactive in the hierarchy.
		return (!MenuController2.instance.IsAnyPopupEnabled() && (ShopPaneController.instance == null || !ShopPaneController.instance.gameObject.activeInHierarchy));
	}

	public void UnlockTier(int tierNr)
	{
		SoundManager.instance.PlayUnlockTierSound();
		StartCoroutine(UnlockTierCor(tierNr));
	}

	IEnumerator UnlockTierCor(int tierNr)
	{		
		tierLockAnims[tierNr].StartCoroutine("TierUnlockSeq");
		// The tier lock animation starts first, and the clouds and particles follow half a second
		// later.
		yield return new WaitForSeconds(0.5f);
		clouds_anims[tierNr].StartCoroutine("ParticleAndClouds");
	}

	public void SetActivePin(int newActivePin)
	{
		// The old pin is deselected before its index is replaced; all three indices then point at
		// the new pin.
		track[activePin].UnselectTrack();
		activePin = newActivePin;
		avatarPin = activePin;

		currentSelectedPin = activePin;
	}

	int currentSelectedPin;
	public void SetPins()
	{
		for(int i = 0; i < 7; i++)
		{
			for(int j = 1; j < 16; j++)
			{				
				GameObject pin = (GameObject)Instantiate(pinPrefab);
				// Maps tier i and slot j (1–15) to indices 0–104; for example, i = 2 and j = 3
				// give 32.
				int pinNr = 15*i+j-1;
				track[pinNr] = pin.GetComponent<TrackPin>();
				track[pinNr].trackNr = pinNr;
				track[pinNr].SetTrackNr();
				
				pin.transform.parent = swipeable.transform;
				// Pins in a tier are 295 apart and tiers are 4810 apart; the first pin (i = 0, j =
				// 1) lands at x = −205.
				pin.transform.localPosition = new Vector3(i*4810-100+pinStartX+j*295, 100, 139);
				pin.gameObject.name = "Pin"+pinNr;				

				track[pinNr].avatarSprite.sprite = MenuController2.instance.playerAvatar[PrefsManager.prefsContainer.avatar];
			}
		}
		
		for(int i = 1; i < tierLockObj.Length+1; i++)
		{
			// The first lock sits at 1385 − 1910 = −525, and each further lock sits 4803 to the
			// right.
			tierLockObj[i-1].transform.localPosition = new Vector3(startPosition - 1910 + (i - 1) * 4803, tierLockObj[i-1].transform.localPosition.y, tierLockObj[i-1].transform.localPosition.z);
			tierLock[i-1].SetValues();
		}

		// Must run after every pin exists, because it reads their locked flags and positions.
		SetFirstActivePin();
	}

	public void UpdatePins()
	{
		for(int i = 0; i < 7; i++)
		{
			for(int j = 1; j < 16; j++)
			{
				int pinNr = 15*i+j-1;
				track[pinNr].CheckState();
			}
		}
	}

	public void SetFirstActivePin()
	{
		//CHECK WHERE WE ARE IN THE GAME
		if(Global.currentMode < 0 || Global.playModeType == Global.PlayModeType.bonus)
		{
			// Scans from the highest index down for the last unlocked pin; setting i to −1 ends
			// the loop at the first hit. If every pin is locked, activePin keeps its old value.
			for(int i = track.Length - 1; i >= 0; i--)
			{
				if(!track[i].locked)
				{
					track[i].selected = true;
					track[i].avatarActive = true;
					activePin = i;
					avatarPin = i;
					i = -1;
				}
			}
		}
		else
		{
			// Outside bonus mode, currentMode is used directly as the pin index.
			int nonBonusTrackNr = Convert.ToInt32(Global.currentMode);
			track[nonBonusTrackNr].selected = true;
			track[nonBonusTrackNr].avatarActive = true;
			activePin = nonBonusTrackNr;
			avatarPin = nonBonusTrackNr;
		}
		currentSelectedPin = activePin;
		// Hands the swipe the negated world x of the active pin.
		tierSwipe.SetStartPos(track[activePin].transform.position.x*-1);
	}

	public void CheckNewPin()
	{
		if(Global.newTrack)
		{
			for(int i = track.Length - 1; i >= 0; i--)
			{
				if(!track[i].locked)
				{
					track[i].selected = true;
					track[i].avatarActive = true;
					activePin = i;
					avatarPin = i;
					// The highest unlocked index is stored as highestLevel and saved right away.
					PrefsManager.prefsContainer.highestLevel = i;
					PrefsManager.instance.SavePrefs();
					i = -1;
				}
			}
		}
		else
		{
			int nonBonusTrackNr = Convert.ToInt32(Global.currentMode);
			track[nonBonusTrackNr].selected = true;
			track[nonBonusTrackNr].avatarActive = true;
			activePin = nonBonusTrackNr;
			avatarPin = nonBonusTrackNr;
		}
		
		currentSelectedPin = activePin;
		tierSwipe.MoveToNewTrack();
	}

	public void SetSelectedTrackPin(int selectedPin)
	{
		// Only records the index used by the left and right keys; no pin visuals change here.
		currentSelectedPin = selectedPin;
	}
}
