/*
 * Drives one track pin on the main map. SetTrackNr reads saved scores and star flags to decide
 * which stars the pin has earned and whether it can be reached, and it queues stars that were
 * newly earned. CheckState then shows one of three things: the idle pin, the unlock animation for
 * a freshly reached track, or the selected pin with the queued stars flying in. The unlock
 * animation is a chain of iTween oncomplete callbacks that ends with the pin selected and input
 * released. Navigation callbacks route focus and accept input into SelectTrack, and move focus
 * along MainMap.instance.track.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.ExtendedInput.Navigation;
using MIVEFEN.Rater;
using MIVEFEN.Rater.Example;
using MIVEFEN.Rater.Standard;
using UnityEngine;

public class TrackPin : MonoBehaviour, INavigatable
{
	/// <summary>
	/// Child that bobs while selected; its resting local height is kept in startPosY.
	/// </summary>
	public GameObject pin;

	public TextMesh trackNrText;

	public GameObject avatar;

	public SpriteRenderer avatarSprite;

	/// <summary>
	/// Filled stars for indices 0 to 2; boss pins only ever light index 1.
	/// </summary>
	public GameObject[] star;

	public GameObject starsEmpty;

	public GameObject trackLock;

	public SpriteRenderer trackScreen;

	/// <summary>
	/// Ring around the pin, spun in Update while selected and scaled 0.65 when idle or 0.8 when
	/// selected.
	/// </summary>
	public GameObject seletCircle;

	public GameObject raceBtn;

	/// <summary>
	/// Stars earned on this track, counted in SetTrackNr; the following pin reads it to decide
	/// whether it is reachable.
	/// </summary>
	public int starsCollected;

	/// <summary>
	/// Zero-based track index. The label shows trackNr + 1, and each 15 consecutive indices form
	/// one tier.
	/// </summary>
	public int trackNr;

	/// <summary>
	/// Which of the three star thresholds have been reached, filled by SetTrackNr.
	/// </summary>
	public bool[] starUnlocked = new bool[3];

	/// <summary>
	/// Cleared by SetTrackNr once the track is reachable; SelectTrack ignores taps while it is
	/// true.
	/// </summary>
	public bool locked = true;

	public bool selected;

	/// <summary>
	/// When set, CheckState pops the avatar in 0.1 s after restoring the selected look.
	/// </summary>
	public bool avatarActive;

	public GameObject lock_g;

	public GameObject lockSmall;

	public GameObject lockSmallOpen;

	public GameObject pinPlate;

	public GameObject pinPlateBoss;

	public GameObject particleUnlock;

	public GameObject starEmpty1;

	public GameObject starEmpty2;

	public GameObject starEmpty3;

	public GameObject[] starParticle;

	public GameObject[] trackObjects;

	public GameObject[] bossObjects;

	public SpriteRenderer[] bossSprites;

	public bool isBossRace;

	/// <summary>
	/// One-based tier: trackNr 0 to 14 is tier 1, 15 to 29 is tier 2, and so on.
	/// </summary>
	private int tier;

	/// <summary>
	/// Star indices earned since the last save. SetTrackNr fills it and CheckState drains it to
	/// animate the stars.
	/// </summary>
	private Queue<int> newStarQueue = new Queue<int>();

	/// <summary>
	/// Resting local y of pin, the centre that PinWave oscillates around and that ResetPosition
	/// returns to.
	/// </summary>
	private float startPosY;

	/// <summary>
	/// Per-star score thresholds. Boss races read them from saved prefs, other tracks from
	/// TracksData.
	/// </summary>
	private int[] scoreToBeat = new int[3];

	private int[] bestScoreNum = new int[3];

	private Color starColor;

	/// <summary>
	/// Navigation priority, raised to 15 in OnEnable for the first track of each tier.
	/// </summary>
	public int priority = 1;

	private void Start()
	{
		startPosY = pin.transform.localPosition.y;
	}

	private void OnEnable()
	{
		// The state refresh is skipped only while a level-up flag is set and the player level
		// still differs from the last recorded level.
		if (PrefsManager.prefsContainer.levelUp != 1 || Global.playerLevel == PlayerLevelController.instance.lastLvl)
		{
			CheckState();
		}
		NavigationManager.RegisterItem(this);
		// Indices 0, 15, 30 and so on start a tier, so navigation favours them.
		if (trackNr % 15 == 0)
		{
			priority = 15;
		}
	}

	/// <summary>
	/// Three outcomes. An unselected pin gets the idle look. A selected pin not yet marked unlocked
	/// in the save runs the unlock animation. An already unlocked selected pin gets the enlarged
	/// look and plays any queued stars.
	/// </summary>
	public void CheckState()
	{
		if (!selected)
		{
			// Idle look is applied instantly (iTween time 0), so a pin re-enabled mid-animation
			// does not keep a half-scaled race button.
			base.transform.localScale = new Vector3(1f, 1f, 1f);
			seletCircle.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
			iTween.ScaleTo(raceBtn, iTween.Hash("x", 0f, "y", 0f, "z", 0f, "time", 0f));
			iTween.ColorTo(raceBtn, iTween.Hash("a", 0f, "delay", 0f, "time", 0f, "easetype", "linear"));
			raceBtn.SetActive(value: false);
			for (int i = 0; i < 3; i++)
			{
				// Stars live in one flat save array at trackNr * 3 + i; for example, track 4, star
				// 2 is index 14.
				if (starUnlocked[i] && PrefsManager.prefsContainer.star[trackNr * 3 + i] != 0)
				{
					if (!isBossRace)
					{
						star[i].SetActive(value: true);
					}
					else
					{
						// Boss pins have a single centre star, so any earned star lights index 1.
						star[1].SetActive(value: true);
					}
				}
			}
		}
		else if (PrefsManager.prefsContainer.trackUnlocked[trackNr] == 0)
		{
			// The unlock is saved first, and the animation starts 0.1 s later. The selected look
			// is set up at the end of that animation chain rather than here.
			PrefsManager.prefsContainer.trackUnlocked[trackNr] = 1;
			PrefsManager.instance.SavePrefs();
			Invoke("PinUnlock", 0.1f);
		}
		else
		{
			// Selected and already unlocked: show the enlarged state at once and start the
			// bobbing.
			base.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			seletCircle.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			StartCoroutine("PinWave");
			raceBtn.SetActive(value: true);
			iTween.ScaleTo(raceBtn, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 0f));
			iTween.ColorTo(raceBtn, iTween.Hash("a", 1f, "delay", 0f, "time", 0f, "easetype", "linear"));
			if (avatarActive)
			{
				Invoke("AvatarOn", 0.1f);
			}
			if (newStarQueue.Count > 0)
			{
				// Input stays locked while stars fly in. The parameterless LateStarIn releases it
				// or advances the map after count * 0.7 + 0.7 s; for example, two queued stars
				// give 2.1 s.
				ButtonController.instance.TrackPinLock();
				Invoke("LateStarIn", (float)newStarQueue.Count * 0.7f + 0.7f);
			}
			// Queued stars start 0.7 s, 1.1 s, 1.5 s from now, one per entry, and the queue ends
			// empty. The pin star sound pitch is reset before the run.
			float delay = 0.7f;
			SoundManager.instance.ResetPinStarPitch();
			while (newStarQueue.Count > 0)
			{
				StartCoroutine(LateStarIn(newStarQueue.Peek(), delay));
				newStarQueue.Dequeue();
				delay += 0.4f;
			}
		}
	}

	/// <summary>
	/// Waits the given delay, then plays StarIn for one star index.
	/// </summary>
	private IEnumerator LateStarIn(int starNum, float delay)
	{
		yield return new WaitForSeconds(delay);
		StarIn(starNum);
	}

	private void Update()
	{
		if (selected)
		{
			// Spins the ring at 92 degrees per second while selected.
			seletCircle.transform.Rotate(0f, 0f, 92f * Time.deltaTime);
		}
	}

	public void SetPinObjects()
	{
		// Boss pins hide the regular track visuals, show the boss ones and shift the avatar by a
		// fixed offset; other pins do the reverse without moving the avatar.
		if (isBossRace)
		{
			avatar.transform.Translate(-60f, -130f, 0f);
			for (int i = 0; i < trackObjects.Length; i++)
			{
				trackObjects[i].SetActive(value: false);
			}
			for (int j = 0; j < bossObjects.Length; j++)
			{
				bossObjects[j].SetActive(value: true);
			}
			return;
		}
		for (int k = 0; k < trackObjects.Length; k++)
		{
			trackObjects[k].SetActive(value: true);
		}
		for (int l = 0; l < bossObjects.Length; l++)
		{
			bossObjects[l].SetActive(value: false);
		}
	}

	/// <summary>
	/// Needs trackNr set first, and the previous pin's SetTrackNr done before it, because
	/// reachability reads that pin's starsCollected. Every call adds this pin's earned stars to the
	/// global star totals again.
	/// </summary>
	public void SetTrackNr()
	{
		trackNrText.text = (trackNr + 1).ToString();
		// For example, trackNr 14 gives 14 / 15 = 0.93, truncated to 0, plus 1 = tier 1; trackNr
		// 15 gives tier 2.
		tier = (int)((float)trackNr / 15f) + 1;
		if (TracksData.instance.stage[trackNr].bossRace)
		{
			isBossRace = true;
			// Boss sprite slot 2 shows the boss avatar for this tier.
			bossSprites[2].sprite = MenuController2.instance.bossAvatar[tier - 1];
		}
		else
		{
			isBossRace = false;
		}
		SetPinObjects();
		for (int i = 0; i < 3; i++)
		{
			// Stars are tinted with the tier colour at full alpha. StarIn reuses starColor for its
			// fade.
			starColor = new Color(TiersData.instance.colors[tier - 1].r, TiersData.instance.colors[tier - 1].g, TiersData.instance.colors[tier - 1].b, 1f);
			star[i].GetComponent<SpriteRenderer>().color = starColor;
			if (isBossRace)
			{
				scoreToBeat[i] = PrefsManager.prefsContainer.scoreReq[trackNr * 3 + i];
			}
			else
			{
				scoreToBeat[i] = TracksData.instance.stage[trackNr].scoreToBeat[i];
			}
			bestScoreNum[i] = PrefsManager.prefsContainer.bestScore[trackNr * 3 + i];
			// A star counts when the best score reaches a positive threshold, or when the save
			// already marks it. A threshold of 0 never earns by score. For example, with a
			// threshold of 5000, a best of 5200 earns the star.
			if ((bestScoreNum[i] >= scoreToBeat[i] && scoreToBeat[i] > 0) || PrefsManager.prefsContainer.star[trackNr * 3 + i] != 0)
			{
				starUnlocked[i] = true;
				starsCollected++;
				Global.starsCollected++;
				AchievementsManager.instance.SetAllStars(Global.starsCollected);
				Global.TierStarAdd(tier - 1);
			}
		}
		// Reachable when debug tracks are enabled, or when the tier is unlocked and this is the
		// first track or the previous track has at least one star.
		bool flag = false;
		if (Global.debugTracksEnabled)
		{
			flag = true;
		}
		else if (Convert.ToSingle(trackNr) == 0f || MainMap.instance.track[trackNr - 1].starsCollected > 0)
		{
			if (Global.TierUnlocked(tier))
			{
				flag = true;
			}
		}
		if (flag)
		{
			if (PrefsManager.prefsContainer.trackUnlocked[trackNr] != 0)
			{
				// The empty-star frame shows and the lock hides only once the save records the
				// unlock; otherwise the unlock animation reveals them later.
				starsEmpty.SetActive(value: true);
				trackLock.SetActive(value: false);
			}
			locked = false;
			// Grind lock. This applies when the stage has lockGrindRace set and its suggested car
			// (a one-based index) is above the best car owned and costs more than the current
			// money. The car's price and id and the stage's lock number are then stored and saved.
			// Boss races store tier and other races store tier - 1 as grindTier.
			if (TracksData.instance.stage[trackNr].lockGrindRace && PrefsManager.prefsContainer.highestCarBought < TracksData.instance.stage[trackNr].suggestedCar - 1 && ShopManager.instance.GetMoney() < (decimal)CarsData.instance.cars[TracksData.instance.stage[trackNr].suggestedCar - 1].price)
			{
				PrefsManager.prefsContainer.bossGrind = true;
				PrefsManager.prefsContainer.lockStage = TracksData.instance.stage[trackNr].lockNum;
				PrefsManager.prefsContainer.lockCarPrice = CarsData.instance.cars[TracksData.instance.stage[trackNr].suggestedCar - 1].price;
				PrefsManager.prefsContainer.lockSwrveId = CarsData.instance.cars[TracksData.instance.stage[trackNr].suggestedCar - 1].swrveId;
				if (isBossRace)
				{
					PrefsManager.prefsContainer.grindTier = tier;
				}
				else
				{
					PrefsManager.prefsContainer.grindTier = tier - 1;
				}
				PrefsManager.instance.SavePrefs();
			}
			else if (TracksData.instance.stage[trackNr].lockGrindRace && (PrefsManager.prefsContainer.highestCarBought >= TracksData.instance.stage[trackNr].suggestedCar - 1 || ShopManager.instance.GetMoney() >= (decimal)CarsData.instance.cars[TracksData.instance.stage[trackNr].suggestedCar - 1].price) && PrefsManager.prefsContainer.lockSwrveId != CarsData.instance.cars[TracksData.instance.stage[trackNr].suggestedCar - 1].swrveId)
			{
				// The suggested car is owned or affordable, so only the stored id is refreshed
				// when it differs.
				PrefsManager.prefsContainer.lockSwrveId = CarsData.instance.cars[TracksData.instance.stage[trackNr].suggestedCar - 1].swrveId;
			}
			// Counts reachable tracks per tier in a zero-based slot.
			Global.tracksUnlocked[tier - 1]++;
			// A track above the saved highest level is recorded and flagged as new, and LateStarIn
			// later uses that flag to advance the map.
			if (trackNr > PrefsManager.prefsContainer.highestLevel)
			{
				PrefsManager.prefsContainer.highestLevel = trackNr;
				PrefsManager.instance.SavePrefs();
				Global.newTrack = true;
			}
			else
			{
				Global.newTrack = false;
			}
		}
		if (isBossRace)
		{
			// Boss races keep their single result in save slot 0 but show and animate it as star
			// index 1.
			if (starUnlocked[0])
			{
				// Stars already in the save are shown directly. New ones are written to the save
				// at once and queued for CheckState to animate.
				if (PrefsManager.prefsContainer.star[trackNr * 3] != 0)
				{
					star[1].SetActive(value: true);
				}
				else
				{
					PrefsManager.prefsContainer.star[trackNr * 3] = 1;
					PrefsManager.instance.SavePrefs();
					newStarQueue.Enqueue(1);
				}
			}
		}
		else
		{
			for (int j = 0; j < 3; j++)
			{
				if (!starUnlocked[j])
				{
					continue;
				}
				if (PrefsManager.prefsContainer.star[trackNr * 3 + j] != 0)
				{
					star[j].SetActive(value: true);
					continue;
				}
				PrefsManager.prefsContainer.star[trackNr * 3 + j] = 1;
				PrefsManager.instance.SavePrefs();
				newStarQueue.Enqueue(j);
			}
		}
		// mapNr is one-based, hence the - 1.
		trackScreen.sprite = MainMap.instance.trackSprite[TracksData.instance.stage[trackNr].mapNr - 1];
		// _EffectAmount is 0 for reachable, saved-unlocked pins and 1 otherwise; during the
		// unlock, OnColor animates it from 1 to 0.
		if (!locked && PrefsManager.prefsContainer.trackUnlocked[trackNr] != 0)
		{
			trackScreen.GetComponent<Renderer>().material.SetFloat("_EffectAmount", 0f);
			for (int k = 0; k < bossObjects.Length; k++)
			{
				bossSprites[k].GetComponent<Renderer>().material.SetFloat("_EffectAmount", 0f);
			}
		}
		else
		{
			trackScreen.GetComponent<Renderer>().material.SetFloat("_EffectAmount", 1f);
			for (int l = 0; l < bossObjects.Length; l++)
			{
				bossSprites[l].GetComponent<Renderer>().material.SetFloat("_EffectAmount", 1f);
			}
		}
	}

	/// <summary>
	/// The first tap on an unlocked pin selects it. A tap on a pin already selected either shows
	/// the rater prompt, opens the stage info, or opens a no-car popup.
	/// </summary>
	public void SelectTrack()
	{
		Debug.Log("TrackPin_SelectTrack");
		if (locked || !ButtonController.instance.btnEnabled)
		{
			return;
		}
		SoundManager.instance.PlayButtonSound();
		if (!selected)
		{
			MainMap.instance.SetActivePin(trackNr);
			MainMap.instance.isBonus = false;
			selected = true;
			AvatarOn();
			PinScaleUp();
			StartCoroutine("PinWave");
			raceBtn.SetActive(value: true);
			iTween.ScaleTo(raceBtn, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 1f));
			iTween.ColorTo(raceBtn, iTween.Hash("a", 1f, "delay", 0f, "time", 1f, "easetype", "linear"));
		}
		else if (StandardRaterBase<RaterController>.Instance.Show("show_apprater_3"))
		{
			// When the rater prompt shows, the rater gets back-window 3 and this track number, and
			// no stage info opens on this tap.
			InstantVideo.instance.SetCanShow(false);
			Rater.instance.backWindow = 3;
			Rater.instance.track = trackNr;
		}
		else
		{
			MainMap.instance.isBonus = false;
			bool flag = false;
			// A car's tier array holds one tier or a [min, max] range; for example, [2, 4] accepts
			// tiers 2, 3 and 4. Boss races accept any car.
			int num = Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr);
			if (isBossRace)
			{
				flag = true;
			}
			else if (CarsData.instance.cars[num].tier.Length == 1)
			{
				if (CarsData.instance.cars[num].tier[0] == tier)
				{
					flag = true;
				}
			}
			else if (tier >= CarsData.instance.cars[num].tier[0] && tier <= CarsData.instance.cars[num].tier[1])
			{
				flag = true;
			}
			if (flag)
			{
				if (isBossRace)
				{
					MenuController2.instance.ShowBossStageInfo();
				}
				else
				{
					MenuController2.instance.ShowStageInfo();
				}
			}
			else
			{
				// suggestedCar is one-based and is handed on zero-based.
				MenuController2.instance.recommendetCar = TracksData.instance.stage[trackNr].suggestedCar - 1;
				MenuController2.instance.ShowNoCarPopup(tier);
			}
		}
	}

	/// <summary>
	/// Starts the unlock chain. It fades _EffectAmount from 1 to 0 through OnColor and pops the
	/// lock to scale 1.9; on completion that calls LockScaleDown.
	/// </summary>
	public void PinUnlock()
	{
		SoundManager.instance.PlayUnlockPinSound();
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "delay", 0.3f, "onupdate", "OnColor", "easetype", "linear"));
		lockSmall.SetActive(value: true);
		lockSmallOpen.SetActive(value: false);
		iTween.ScaleTo(lock_g, iTween.Hash("time", 0.2f, "easetype", "easeOutBack", "scale", new Vector3(1.9f, 1.9f, 1.9f), "oncomplete", "LockScaleDown", "oncompletetarget", base.gameObject));
	}

	/// <summary>
	/// iTween onupdate target. Boss pins fade their boss sprites and other pins fade the track
	/// screen.
	/// </summary>
	private void OnColor(float value)
	{
		if (isBossRace)
		{
			for (int i = 0; i < bossObjects.Length; i++)
			{
				bossSprites[i].GetComponent<Renderer>().material.SetFloat("_EffectAmount", value);
			}
		}
		else
		{
			trackScreen.GetComponent<Renderer>().material.SetFloat("_EffectAmount", value);
		}
	}

	/// <summary>
	/// Settles the lock back to scale 1, then continues with BoomStarParticle.
	/// </summary>
	private void LockScaleDown()
	{
		iTween.ScaleTo(lock_g, iTween.Hash("time", 0.1f, "easetype", "easeOutBack", "scale", new Vector3(1f, 1f, 1f), "oncomplete", "BoomStarParticle", "oncompletetarget", base.gameObject));
	}

	/// <summary>
	/// Swaps to the open-lock sprite, bumps the plate and continues with LockAndPinPlate, while the
	/// unlock particles fire.
	/// </summary>
	private void BoomStarParticle()
	{
		lockSmall.SetActive(value: false);
		lockSmallOpen.SetActive(value: true);
		if (isBossRace)
		{
			iTween.ScaleTo(pinPlateBoss, iTween.Hash("time", 0.15f, "easetype", "easeOutBack", "scale", new Vector3(1.1777931f, 1.1777931f, 1.1777931f), "oncomplete", "LockAndPinPlate", "oncompletetarget", base.gameObject));
		}
		else
		{
			iTween.ScaleTo(pinPlate, iTween.Hash("time", 0.15f, "easetype", "easeOutBack", "scale", new Vector3(0.9f, 0.9f, 0.9f), "oncomplete", "LockAndPinPlate", "oncompletetarget", base.gameObject));
		}
		StartCoroutine("BoomParticles");
	}

	/// <summary>
	/// Restarts the particle object by toggling it off and on, then emits at 350 per second for
	/// about 0.1 s of frame time before stopping emission.
	/// </summary>
	private IEnumerator BoomParticles()
	{
		yield return null;
		particleUnlock.SetActive(value: false);
		particleUnlock.SetActive(value: true);
		float counterTemp = 0f;
		while (counterTemp < 0.1f)
		{
			yield return null;
			counterTemp += 1f * Time.deltaTime;
			particleUnlock.GetComponent<ParticleSystem>().emissionRate = 350f;
		}
		particleUnlock.GetComponent<ParticleSystem>().emissionRate = 0f;
	}

	/// <summary>
	/// Starts the lock fade-out and eases the plate back to its resting scale, 1.308659 for the
	/// boss plate and 1 otherwise.
	/// </summary>
	private void LockAndPinPlate()
	{
		LockScaleFadeOut();
		if (isBossRace)
		{
			iTween.ScaleTo(pinPlateBoss, iTween.Hash("time", 0.25f, "easetype", "easeOutBack", "scale", new Vector3(1.308659f, 1.308659f, 1.308659f)));
		}
		else
		{
			iTween.ScaleTo(pinPlate, iTween.Hash("time", 0.25f, "easetype", "easeOutBack", "scale", new Vector3(1f, 1f, 1f)));
		}
	}

	/// <summary>
	/// Grows the lock to 3 and fades the open lock's alpha to 0 after 0.2 s, then reveals the empty
	/// stars.
	/// </summary>
	private void LockScaleFadeOut()
	{
		iTween.ScaleTo(lock_g, iTween.Hash("time", 0.9f, "easetype", "easeOutBack", "scale", new Vector3(3f, 3f, 3f)));
		lockSmallOpen.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1f, 1f, 1f, 1f));
		iTween.ColorTo(lockSmallOpen, iTween.Hash("a", 0f, "delay", 0.2f, "time", 0.3f, "easetype", "linear"));
		StarsEmptyOn();
	}

	/// <summary>
	/// Last step of the unlock. It runs the delayed selection, pops the race button in from scale
	/// 0, and fades the empty-star outlines in 0.1 s apart. Boss pins activate only the middle
	/// outline.
	/// </summary>
	private void StarsEmptyOn()
	{
		LateSelect();
		raceBtn.transform.localScale = new Vector3(0f, 0f, 0f);
		raceBtn.SetActive(value: true);
		iTween.ScaleTo(raceBtn, iTween.Hash("time", 0.7f, "delay", 0.7f, "easetype", "easeOutElastic", "scale", new Vector3(1f, 1f, 1f)));
		iTween.ColorTo(raceBtn, iTween.Hash("a", 1f, "delay", 0f, "time", 1f, "easetype", "linear"));
		starEmpty1.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		starEmpty2.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		starEmpty3.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		if (!isBossRace)
		{
			starEmpty1.SetActive(value: true);
			starEmpty2.SetActive(value: true);
			starEmpty3.SetActive(value: true);
		}
		else
		{
			starEmpty2.SetActive(value: true);
		}
		starsEmpty.SetActive(value: true);
		iTween.ValueTo(base.gameObject, iTween.Hash("from", new Color(1f, 1f, 1f, 0f), "to", new Color(1f, 1f, 1f, 1f), "time", 0.3f, "delay", 0.5f, "onupdate", "OnColorUpdatedStar1", "easetype", "linear"));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", new Color(1f, 1f, 1f, 0f), "to", new Color(1f, 1f, 1f, 1f), "time", 0.3f, "delay", 0.6f, "onupdate", "OnColorUpdatedStar2", "easetype", "linear"));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", new Color(1f, 1f, 1f, 0f), "to", new Color(1f, 1f, 1f, 1f), "time", 0.3f, "delay", 0.7f, "onupdate", "OnColorUpdatedStar3", "easetype", "linear"));
	}

	private void LateSelect()
	{
		StartCoroutine("LateSelectCor");
	}

	/// <summary>
	/// Scales up now, then brings the avatar in and starts the bobbing after 0.3 s, and releases
	/// pin input 1 s after the start.
	/// </summary>
	private IEnumerator LateSelectCor()
	{
		PinScaleUp();
		yield return new WaitForSeconds(0.3f);
		AvatarOn();
		StartCoroutine("PinWave");
		yield return new WaitForSeconds(0.7f);
		ButtonController.instance.TrackPinUnlock();
	}

	/// <summary>
	/// iTween onupdate targets for the three empty-star fades.
	/// </summary>
	private void OnColorUpdatedStar1(Color color)
	{
		starEmpty1.GetComponent<SpriteRenderer>().color = color;
	}

	private void OnColorUpdatedStar2(Color color)
	{
		starEmpty2.GetComponent<SpriteRenderer>().color = color;
	}

	private void OnColorUpdatedStar3(Color color)
	{
		starEmpty3.GetComponent<SpriteRenderer>().color = color;
	}

	/// <summary>
	/// Reverses selection: it stops the bobbing, shrinks the pin and ring, eases the pin back to
	/// startPosY, shrinks and fades the race button over 1 s, and hides the avatar.
	/// </summary>
	public void UnselectTrack()
	{
		selected = false;
		StopCoroutine("PinWave");
		PinScaleDown();
		StartCoroutine("ResetPosition");
		iTween.ScaleTo(raceBtn, iTween.Hash("x", 0f, "y", 0f, "z", 0f, "time", 1f));
		iTween.ColorTo(raceBtn, iTween.Hash("a", 0f, "delay", 0f, "time", 1f, "easetype", "linear"));
		AvatarOff();
	}

	/// <summary>
	/// Waits 0.5 s, then loops until StopCoroutine. Height is startPosY + sin(t) / 2 * 15, with t
	/// advancing 5 per second, so the pin swings 7.5 units each way with a period of about 1.26 s.
	/// </summary>
	private IEnumerator PinWave()
	{
		float tempPinTime = 0f;
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			yield return null;
			tempPinTime += 5f * Time.deltaTime;
			float num = Mathf.Sin(tempPinTime) / 2f;
			Vector3 localPosition = pin.transform.localPosition;
			localPosition.y = startPosY + num * 15f;
			pin.transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// Steps the pin 1 unit every 0.01 s toward startPosY, then snaps exactly onto it. The snap
	/// removes both the last step's overshoot and fractional offsets left by PinWave.
	/// </summary>
	private IEnumerator ResetPosition()
	{
		if (pin.transform.localPosition.y > startPosY)
		{
			while (pin.transform.localPosition.y > startPosY)
			{
				pin.transform.localPosition = new Vector3(pin.transform.localPosition.x, pin.transform.localPosition.y - 1f, pin.transform.localPosition.z);
				yield return new WaitForSeconds(0.01f);
			}
		}
		else if (pin.transform.localPosition.y < startPosY)
		{
			while (pin.transform.localPosition.y < startPosY)
			{
				pin.transform.localPosition = new Vector3(pin.transform.localPosition.x, pin.transform.localPosition.y + 1f, pin.transform.localPosition.z);
				yield return new WaitForSeconds(0.01f);
			}
		}
		pin.transform.localPosition = new Vector3(pin.transform.localPosition.x, startPosY, pin.transform.localPosition.z);
		yield return null;
	}

	/// <summary>
	/// Animates to the same selected scales, 1.2 and 0.8, that CheckState sets instantly.
	/// </summary>
	private void PinScaleUp()
	{
		iTween.ScaleTo(base.gameObject, iTween.Hash("time", 1.4f, "delay", 0f, "easetype", "easeOutElastic", "scale", new Vector3(1.2f, 1.2f, 1.2f)));
		iTween.ScaleTo(seletCircle, iTween.Hash("time", 0.3f, "easetype", "easeInBack", "islocal", true, "scale", new Vector3(0.8f, 0.8f, 0.8f)));
	}

	/// <summary>
	/// Returns to the idle scales 1 and 0.65 that CheckState uses.
	/// </summary>
	private void PinScaleDown()
	{
		iTween.ScaleTo(base.gameObject, iTween.Hash("time", 0.5f, "easetype", "easeOutBack", "scale", new Vector3(1f, 1f, 1f)));
		iTween.ScaleTo(seletCircle, iTween.Hash("time", 0.3f, "easetype", "easeInBack", "islocal", true, "scale", new Vector3(0.65f, 0.65f, 0.65f)));
	}

	/// <summary>
	/// Grows the avatar to 0.45; AvatarOff shrinks it to 0.
	/// </summary>
	private void AvatarOn()
	{
		iTween.ScaleTo(avatar, iTween.Hash("time", 0.7f, "easetype", "easeOutElastic", "delay", 0f, "scale", new Vector3(0.45f, 0.45f, 0.45f)));
	}

	private void AvatarOff()
	{
		iTween.ScaleTo(avatar, iTween.Hash("time", 0.5f, "easetype", "easeInElastic", "delay", 0f, "scale", new Vector3(0f, 0f, 0f)));
	}

	/// <summary>
	/// The star starts at scale 50 and zero alpha, shrinks to 1 and fades in over 0.15 s. When the
	/// fade completes, the matching particle burst fires.
	/// </summary>
	public void StarIn(int starNum)
	{
		star[starNum].GetComponent<SpriteRenderer>().color = new Color(starColor.r, starColor.g, starColor.b, 0f);
		star[starNum].transform.localScale = new Vector3(50f, 50f, 50f);
		star[starNum].SetActive(value: true);
		iTween.ScaleTo(star[starNum], iTween.Hash("time", 0.45f, "easetype", "easeOutElastic", "scale", new Vector3(1f, 1f, 1f)));
		// Gives the whole pin a small bounce with each star.
		PinStarInBackOut();
		if (starNum == 0)
		{
			iTween.ValueTo(base.gameObject, iTween.Hash("from", new Color(starColor.r, starColor.g, starColor.b, 0f), "to", new Color(starColor.r, starColor.g, starColor.b, 1f), "time", 0.15f, "easetype", "linear", "onupdate", "StarAlphaUpdate1", "oncomplete", "BoomStarParticles1", "oncompletetarget", base.gameObject));
		}
		else if (starNum == 1)
		{
			iTween.ValueTo(base.gameObject, iTween.Hash("from", new Color(starColor.r, starColor.g, starColor.b, 0f), "to", new Color(starColor.r, starColor.g, starColor.b, 1f), "time", 0.15f, "easetype", "linear", "onupdate", "StarAlphaUpdate2", "oncomplete", "BoomStarParticles2", "oncompletetarget", base.gameObject));
		}
		else if (starNum == 2)
		{
			iTween.ValueTo(base.gameObject, iTween.Hash("from", new Color(starColor.r, starColor.g, starColor.b, 0f), "to", new Color(starColor.r, starColor.g, starColor.b, 1f), "time", 0.15f, "easetype", "linear", "onupdate", "StarAlphaUpdate3", "oncomplete", "BoomStarParticles3", "oncompletetarget", base.gameObject));
		}
	}

	/// <summary>
	/// Runs after the queued stars finish. If the stars just unlocked the next tier (one-based tier
	/// + 1, saved at zero-based index tier), that is saved and the map swipes to it. The map then
	/// either moves to the new track 3.5 s later or releases input. Otherwise a new track opens at
	/// once, or input is released.
	/// </summary>
	public void LateStarIn()
	{
		if (Global.TierUnlocked(tier + 1) && PrefsManager.prefsContainer.tierUnlocked[tier] == 0)
		{
			PrefsManager.prefsContainer.tierUnlocked[tier] = 1;
			PrefsManager.instance.SavePrefs();
			MainMap.instance.tierSwipe.MoveToTier(tier);
			if (Global.newTrack)
			{
				Invoke("LateNewTrack", 3.5f);
			}
			else
			{
				ButtonController.instance.TrackPinUnlock();
			}
		}
		else if (Global.newTrack)
		{
			NewTrack(late: false);
		}
		else
		{
			ButtonController.instance.TrackPinUnlock();
		}
	}

	public void LateNewTrack()
	{
		NewTrack(late: true);
	}

	/// <summary>
	/// Focuses the map on this pin, clears the new-star flag and has the map check its new pins.
	/// Then it refreshes trackNr + 1 at once, or, when late, refreshes the saved highest-level
	/// track 1 s later.
	/// </summary>
	public void NewTrack(bool late)
	{
		MainMap.instance.SetActivePin(trackNr);
		Global.newStar = false;
		MainMap.instance.CheckNewPin();
		if (late)
		{
			Invoke("MainMapCheckState", 1f);
		}
		else
		{
			MainMap.instance.track[trackNr + 1].CheckState();
		}
	}

	public void MainMapCheckState()
	{
		// highestLevel is set by SetTrackNr to the newest reachable track index.
		MainMap.instance.track[PrefsManager.prefsContainer.highestLevel].CheckState();
	}

	/// <summary>
	/// Same burst as BoomParticles for star 0, followed by the pin star sound. The next two methods
	/// mirror it for stars 1 and 2.
	/// </summary>
	private IEnumerator BoomStarParticles1()
	{
		yield return null;
		starParticle[0].SetActive(value: false);
		starParticle[0].SetActive(value: true);
		float counterTemp = 0f;
		while (counterTemp < 0.1f)
		{
			yield return null;
			counterTemp += 1f * Time.deltaTime;
			starParticle[0].GetComponent<ParticleSystem>().emissionRate = 350f;
		}
		starParticle[0].GetComponent<ParticleSystem>().emissionRate = 0f;
		SoundManager.instance.PlayPinStar();
	}

	private IEnumerator BoomStarParticles2()
	{
		yield return null;
		starParticle[1].SetActive(value: false);
		starParticle[1].SetActive(value: true);
		float counterTemp = 0f;
		while (counterTemp < 0.1f)
		{
			yield return null;
			counterTemp += 1f * Time.deltaTime;
			starParticle[1].GetComponent<ParticleSystem>().emissionRate = 350f;
		}
		starParticle[1].GetComponent<ParticleSystem>().emissionRate = 0f;
		SoundManager.instance.PlayPinStar();
	}

	private IEnumerator BoomStarParticles3()
	{
		yield return null;
		starParticle[2].SetActive(value: false);
		starParticle[2].SetActive(value: true);
		float counterTemp = 0f;
		while (counterTemp < 0.1f)
		{
			yield return null;
			counterTemp += 1f * Time.deltaTime;
			starParticle[2].GetComponent<ParticleSystem>().emissionRate = 350f;
		}
		starParticle[2].GetComponent<ParticleSystem>().emissionRate = 0f;
		SoundManager.instance.PlayPinStar();
	}

	/// <summary>
	/// onupdate targets for the fades in StarIn, one per star index.
	/// </summary>
	private void StarAlphaUpdate1(Color color)
	{
		star[0].GetComponent<SpriteRenderer>().color = color;
	}

	private void StarAlphaUpdate2(Color color)
	{
		star[1].GetComponent<SpriteRenderer>().color = color;
	}

	private void StarAlphaUpdate3(Color color)
	{
		star[2].GetComponent<SpriteRenderer>().color = color;
	}

	/// <summary>
	/// Bounces the pin to 1.05 after 0.2 s, then PinStarInBackIn eases it back to the selected
	/// scale 1.2.
	/// </summary>
	private void PinStarInBackOut()
	{
		iTween.ScaleTo(base.gameObject, iTween.Hash("time", 0.05f, "easetype", "easeOutQuad", "scale", new Vector3(1.05f, 1.05f, 1.05f), "delay", 0.2f, "oncomplete", "PinStarInBackIn", "oncompletetarget", base.gameObject));
	}

	private void PinStarInBackIn()
	{
		iTween.ScaleTo(base.gameObject, iTween.Hash("time", 1.65f, "easetype", "easeOutElastic", "scale", new Vector3(1.2f, 1.2f, 1.2f)));
	}

	private void OnDisable()
	{
		// Pairs with the registration in OnEnable.
		NavigationManager.DeregisterItem(this);
	}

	/// <summary>
	/// Gaining focus selects the pin if needed and scrolls the tier view. The scroll target is the
	/// previous track, except for the first track of a tier; for example, trackNr 17 scrolls to 16
	/// and trackNr 15 scrolls to 15.
	/// </summary>
	public void NaviSelect()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (!selected)
		{
			SelectTrack();
			int num = ((trackNr % 15 < 1) ? trackNr : (trackNr - 1));
			MainMap.instance.tierSwipe.MoveToTrack(Mathf.Max(num, 0), true);
		}
		MainMap.instance.SetSelectedTrackPin(trackNr);
	}

	/// <summary>
	/// Only mostly horizontal input (absolute y below 0.1) is redirected. Left moves focus to the
	/// previous pin and right to the next, within the bounds of MainMap.instance.track.
	/// </summary>
	public void NaviDeselect()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		Vector2 lastInputDirection = NavigationManager.LastInputDirection;
		if (!(Mathf.Abs(lastInputDirection.y) < 0.1f))
		{
			return;
		}
		if (lastInputDirection.x < 0f)
		{
			if (trackNr >= 1)
			{
				NavigationManager.ForceNavigateTo(MainMap.instance.track[trackNr - 1], true);
			}
		}
		else if (lastInputDirection.x > 0f && trackNr < MainMap.instance.track.Length - 1)
		{
			NavigationManager.ForceNavigateTo(MainMap.instance.track[trackNr + 1], true);
		}
	}

	public void NaviAccept()
	{
		SelectTrack();
	}

	/// <summary>
	/// Pins are focusable only while the shared button input is enabled.
	/// </summary>
	public bool IsNaviSelectable()
	{
		return ButtonController.instance.btnEnabled;
	}

	public Vector2 GetNaviPosition()
	{
		return base.transform.position;
	}

	public int GetNaviPriority()
	{
		return priority;
	}
}
