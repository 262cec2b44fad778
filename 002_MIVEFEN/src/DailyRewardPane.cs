/*
 * Runs the daily reward wheel. Open reads the saved day, and SetRewards fills six 60-degree slices
 * and a seven-day strip from DailyRewardData. Spin picks a weighted slice with GetReward, tweens
 * the wheel onto it and schedules the rest with Invoke: the wheel sound at 1.5 s, the reward card
 * at 5.7 s, ShowParticles at 8 s and the buy and continue buttons at 10 s. ShowParticles grants
 * the prize through GetRewardParticleMat, which also saves the next day and the time through
 * DailyFinish, and then clears spinning. rewardNum, dailyDay and spinCount are the state that
 * these timed steps share.
 */
using UnityEngine;
using System;

public class DailyRewardPane : MonoBehaviour {
	/// <summary>
	/// Static handle, set in Start and cleared in OnDestroy.
	/// </summary>
	public static DailyRewardPane instance;
	/// <summary>
	/// Tag of the form "Type.amount" written by SetCurrentReward; a coins slice with value 500
	/// gives "Coins.500".
	/// </summary>
	string lastReward = string.Empty;
	
	public GameObject pane;
	public GameObject wheel;
	public WheelOfRewards wheelOfRewards;
	public Reward_display reward_display;
	
	public GameObject freeSpinBtn, buyBtn;
	public TextMesh buyBtnText, buyBtn2Text;
	
	public Transform[] divider;
	public SpriteRenderer[] rewardSprite;
	public Transform[] rewardTr;
	
	public GameObject[] dayOrange, dayGray;
	public SpriteRenderer[] dayRewards;
	public TextMesh[] rewardText;

	public SpriteRenderer currentReward;
	public TextMesh currentRewardText;

	public GameObject[] dayCheck;
	public TextMesh[] dayText;
	/// <summary>
	/// Saved 0-based day index; the strip shows it as day currentDay + 1.
	/// </summary>
	private int currentDay;
	/// <summary>
	/// currentDay clamped to the last entry of DailyRewardData.daily, and used for every table
	/// lookup.
	/// </summary>
	private int dailyDay;
	
	public Sprite coins, premium, freeUpgrade, coinMagnet, turbo, fasterNitroRefill, cashMultiplier, coinsBag, premiumBag;
	public Material coinsMat, premiumMat, freeUpgradeMat, coinMagnetMat, turboMat, fasterNitroRefillMat, cashMultiplierMat, coinsBagMat, premiumBagMat;
	
	public GameObject btnFreeSpinDark, btnPremiumSpinDark, btnContinue, btnContinueDark;
	/// <summary>
	/// Slice chosen by the latest Spin. ShowReward and ShowParticles read it seconds later, so it
	/// must stay unchanged until they have run.
	/// </summary>
	int rewardNum;
	/// <summary>
	/// True from Spin until ShowParticles; while set, it blocks new spins and closing.
	/// </summary>
	bool spinning = false;
	/// <summary>
	/// Divider angle in degrees at the far edge of each slice, filled by SetRewards and used by
	/// Spin to aim the landing.
	/// </summary>
	float[] angles = new float[6];
	/// <summary>
	/// Landing offset of the previous spin, in turns; Spin adds it back so each landing is measured
	/// from the wheel's base orientation.
	/// </summary>
	float lastRewardAngle = 0f;
	/// <summary>
	/// Spins started since this component was created; Open does not reset it, and SetBuyBtn and
	/// CanClose depend on it.
	/// </summary>
	int spinCount = 0;
	int currentPrice;
	/// <summary>
	/// Strip slot that holds today, set by SetRewards and ticked by DailyFinish.
	/// </summary>
	int currentCheckNum;
	
	void Start() {
		instance = this;
		// The pane stays hidden until Open is called.
		pane.SetActive(false);
	}

	void OnDestroy() {
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	} 

	/// <summary>
	/// During a spin, each frame sets every slice icon back to world rotation zero, so the icons
	/// stay upright while the wheel turns under them.
	/// </summary>
	void Update()	{
		if (spinning) {
			for (int ID = 0; ID < 6; ID++) {
				rewardSprite[ID].transform.rotation = Quaternion.Euler(0, 0, 0);
			}
		}
	}
	
	public void Open()	{
		currentDay = PrefsManager.prefsContainer.dailyDay;
		pane.SetActive(true);
		MenuController2.instance.HideUpperBelt();
		
		SetRewards();
		
		btnFreeSpinDark.SetActive(false);
		btnPremiumSpinDark.SetActive(false);
		
		btnContinue.SetActive(false);
		btnContinueDark.SetActive(true);
	}
	
	/// <summary>
	/// Called from GetRewardParticleMat after each granted prize. It writes currentDay + 1 and does
	/// not increment the stored value, so several spins in one opening all save the same next day.
	/// The timestamp is DateTime.Now in the current culture's default format.
	/// </summary>
	public void DailyFinish()	{
		dayCheck[currentCheckNum].SetActive(true);
		
		//Save and Close
		PrefsManager.prefsContainer.dailyDay = currentDay + 1;
		string dateNow = DateTime.Now.ToString();
		PrefsManager.prefsContainer.dailyReward = dateNow;
		PrefsManager.instance.SavePrefs();
	}
	
	public void Close()	{
		pane.SetActive(false);
	    MenuController2.instance.HideUpperBelt();
	}
	
	public bool CanClose() {
		// spinning is only cleared in ShowParticles, so this allows closing once at least one spin
		// has fully finished and none is running.
		return !spinning && spinCount > 0;
	}
	
	public void SetRewards()	{
		float test = 0f;
		
		//Day text
		int week = Mathf.CeilToInt((currentDay + 1f) / 7f);
		
		//Sprites
		dailyDay = currentDay;
		// Days past the end of the table keep reusing the last entry's rewards.
		if (dailyDay >= DailyRewardData.instance.daily.Length) {
			dailyDay = DailyRewardData.instance.daily.Length - 1;
		}
		currentRewardText.text = "???";
		// Each slice spans 60 degrees, going clockwise. ID 0 gets its icon at -30 and its divider
		// at -60, and ID 5 gets its icon at -330 and its divider at -360.
		for (int ID = 0; ID < 6; ID++) {
			float currentdiff = 60f;
			rewardTr[ID].localRotation = Quaternion.Euler(0, 0, test - (currentdiff / 2f));
			test -= currentdiff;
			
			divider[ID].localRotation = Quaternion.Euler(0, 0, test);
			angles[ID] = test;
			
			SetRewrdSprite(ID, DailyRewardData.instance.daily[dailyDay].rewardType[ID]);
			
			dayRewards[ID].sprite = rewardSprite[ID].sprite;
			rewardText[ID].text = DailyRewardData.instance.daily[dailyDay].rewardValue[ID] + "";
			
			currentReward.gameObject.SetActive(false);
			rewardSprite[ID].transform.rotation = Quaternion.Euler(0, 0, 0);
		}
		
		for (int iDay = 0; iDay < 7; iDay++) {
			
			// Absolute 1-based day number for this slot; week 2 with iDay 0 gives 8.
			int currentDayID = (week - 1) * 7 + iDay + 1;
			
			dayText[iDay].text = TextsData.GetText("daily_day") + " " + currentDayID;
			
			//If today
			if (currentDayID == (currentDay + 1)) {
				dayOrange[iDay].SetActive(true);
				dayGray[iDay].SetActive(false);
				dayCheck[iDay].SetActive(false);
				currentCheckNum = iDay;
			} else {
				// Past days are ticked and future days are left blank; both are shown gray.
				if (currentDayID < (currentDay + 1)) {
					dayCheck[iDay].SetActive(true);
				} else {
					dayCheck[iDay].SetActive(false);
				}
				dayOrange[iDay].SetActive(false);
				dayGray[iDay].SetActive(true);
			}
			
			
			
			
		}
	}
	
	public int GetReward() {
        // Rolls 0..99 and walks the running total of the six rewardChance values. With chances 40,
        // 30, … a roll of 55 passes slice 0 (total 40) and stops at slice 1 (total 70). Setting
        // iReward to 6 ends the loop at the first match, and if the chances add up to no more than
        // the roll, the result stays 0.
        int rewardNum = UnityEngine.Random.Range(0, 100);
        int unluckyCount = 0;
		int resultNum = 0;
		for (int iReward = 0; iReward < 6; iReward++) {
			unluckyCount += DailyRewardData.instance.daily[dailyDay].rewardChance[iReward];
			if (rewardNum < unluckyCount) {
				resultNum = iReward;
				iReward = 6;
			}
		}
		return resultNum;
	}
	
	public void StartWheelAnims()	{
		SoundManager.instance.PlayDailyRewardSound();
		wheelOfRewards.SpinStart(0f);
	}
	
	public void ShowReward()	{
		// Copies the landed slice's icon to the reward card, then starts reward_display's
		// animations, some as coroutines started by name.
		currentReward.sprite = rewardSprite[rewardNum].sprite;
		currentReward.gameObject.SetActive(true);
		
		SetCurrentReward(rewardNum);
		reward_display.StartCoroutine("CirclesRotation");
		reward_display.GlowBrushMoveLeft();
		reward_display.StartCoroutine("GlowBrushFadeInOut");
		
		reward_display.BoostElementScaleUp();
		reward_display.RewardBoardToRight();
		reward_display.CyclesScaleUp();
		reward_display.BoostTextColorToWhite();
	}
	
	public void ShowParticles()	{
		// The prize is credited inside GetRewardParticleMat, so it lands 8 s after Spin. spinning
		// is cleared only after that, which is when another spin can start.
		reward_display.SetParticleMaterial(GetRewardParticleMat(rewardNum));
		reward_display.StartCoroutine("CoinsRain");
		spinning = false;
	}
	
	public void SetBuyBtn()	{
		buyBtn.SetActive(true);
		
		// After the first spin it offers a second at SpinPrice2, and after the second a third at
		// SpinPrice3. From the third spin on, the buy button stays hidden.
		if (spinCount == 1) {
			currentPrice = DailyRewardData.instance.daily[dailyDay].SpinPrice2;
			buyBtnText.text = "ADS SPIN";
			buyBtn2Text.text = buyBtnText.text;
		} else if (spinCount == 2) {
			currentPrice = DailyRewardData.instance.daily[dailyDay].SpinPrice3;
			buyBtnText.text = "ADS SPIN";
			buyBtn2Text.text = buyBtnText.text;
		} else {
			buyBtn.SetActive(false);
		}
		
		btnFreeSpinDark.SetActive(false);
		btnPremiumSpinDark.SetActive(false);
		
		btnContinueDark.SetActive(false);
		btnContinue.SetActive(true);
	}

	public void Spin() {
		// Ignored while the wheel is still turning.
		if (spinning) {return;}
		spinCount++;
		
		freeSpinBtn.SetActive(false);
		buyBtn.SetActive(false);
		freeSpinBtn.SetActive(false);
		// The dark free-spin button marks the first spin, and the dark premium button marks later
		// ones.
		if (spinCount == 1) {
			btnFreeSpinDark.SetActive(true);
			btnPremiumSpinDark.SetActive(false);
		} else {
			btnFreeSpinDark.SetActive(false);
			btnPremiumSpinDark.SetActive(true);
		}
		
		btnContinueDark.SetActive(true);
		btnContinue.SetActive(false);
		
		// All the timers start now. The tween below runs 6 s, so the wheel settles about when
		// ShowReward fires at 5.7 s and before the prize is granted at 8 s.
		Invoke("SetBuyBtn", 10f);
		
		currentRewardText.text = "???";
		currentReward.gameObject.SetActive(false);
		reward_display.HideCycles();
		
		spinning = true;
		
		Invoke("StartWheelAnims", 1.5f);
		Invoke("ShowReward", 5.7f);
		Invoke("ShowParticles", 8f);
		
		// Aims inside the chosen slice, keeping 3 degrees from each divider. rewardNum 2 gives
		// currentAngle -180 and previousAngle -123, so a random -177..-123, which divided by 360
		// is about -0.49..-0.34 turns; slice 0 measures from 0.
		rewardNum = GetReward();
		float currentAngle = angles[rewardNum];
		float previousAngle;
		if (rewardNum > 0) {
			previousAngle = angles[rewardNum - 1];
		} else {
			previousAngle = 0f;
		}
		previousAngle -= 3f;
		float rng = UnityEngine.Random.Range(currentAngle + 3 , previousAngle) / 360f;
		// RotateBy amounts are in full turns: -10 gives ten clockwise turns, -rng adds the new
		// landing, and + lastRewardAngle undoes the last one. After any number of spins, the wheel
		// therefore rests at -rng turns from its start.
		iTween.RotateBy(wheel, iTween.Hash("z", -10f - rng + lastRewardAngle,
			"time", 6f, "easetype", "easeInOutQuint"));
		lastRewardAngle = rng;
	}

	public void TryBuySpin() {
		// Outside a spin, it shows a video ad and registers Spin as the ad callback, so the extra
		// spin runs when that callback fires and not here.
		if (!spinning) {
			Debug.Log("++DailyRewardPane__TryBuySpin");
			Adunion4Unity.Instance.ShowVideoAd("18");
			AdVedioCallBack.Instance.SetCallback(() => {
				Spin();
			});
			if (GaragePane.instance != null) {
				GaragePane.instance.CanAffordNextCar();
			}
		}
	}
	
	public void SetCurrentReward(int rewardNum) {
		// Sets the card caption and lastReward for each type. coinsBag and premiumBag reuse the
		// coins and gold captions and tags, and rewards without an amount use 1 in their tag.
		DailyRewardData.RewardType rewardType = DailyRewardData.instance.daily[dailyDay].rewardType[rewardNum];
		if (rewardType == DailyRewardData.RewardType.cashMultiplier) {
			currentRewardText.text = TextsData.GetText("daily_cashMulti");
			lastReward = "Cash_Multiplier.1";
		} else if (rewardType == DailyRewardData.RewardType.coinMagnet) {
			currentRewardText.text = TextsData.GetText("daily_magnet");
			lastReward = "Coin_Magnet.1";
		} else if (rewardType == DailyRewardData.RewardType.coins) {
			currentRewardText.text = string.Format(TextsData.GetText("daily_cash"), DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum].ToString());
			lastReward = "Coins." + DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum];
		} else if (rewardType == DailyRewardData.RewardType.fasterNitroRefill) {
			currentRewardText.text = TextsData.GetText("daily_nitro");
			lastReward = "Faster_Nitro_Refill.1";
		} else if (rewardType == DailyRewardData.RewardType.freeUpgrade) {
			currentRewardText.text = TextsData.GetText("daily_upgrade");
			lastReward = "Free_Upgrade.1";
		} else if (rewardType == DailyRewardData.RewardType.premium) {
			currentRewardText.text = string.Format(TextsData.GetText("daily_gold"), DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum].ToString());
			lastReward = "Premium." + DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum];
		} else if (rewardType == DailyRewardData.RewardType.turbo) {
			currentRewardText.text = TextsData.GetText("daily_turbo");
			lastReward = "Turbo.1";
		} else if (rewardType == DailyRewardData.RewardType.coinsBag) {
			currentRewardText.text = string.Format(TextsData.GetText("daily_cash"), DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum]);
			lastReward = "Coins." + DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum];
		} else if (rewardType == DailyRewardData.RewardType.premiumBag) {
			currentRewardText.text = string.Format(TextsData.GetText("daily_gold"), DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum]);
			lastReward = "Premium." + DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum];
		}
	}
	
	public void SetRewrdSprite(int spriteNum, DailyRewardData.RewardType rewardType) {
		// A type with no match leaves the slice's sprite as it was.
		if (rewardType == DailyRewardData.RewardType.cashMultiplier) {
			rewardSprite[spriteNum].sprite = cashMultiplier;
		} else if (rewardType == DailyRewardData.RewardType.coinMagnet) {
			rewardSprite[spriteNum].sprite = coinMagnet;
		} else if (rewardType == DailyRewardData.RewardType.coins) {
			rewardSprite[spriteNum].sprite = coins;
		} else if (rewardType == DailyRewardData.RewardType.fasterNitroRefill) {
			rewardSprite[spriteNum].sprite = fasterNitroRefill;
		} else if (rewardType == DailyRewardData.RewardType.freeUpgrade) {
			rewardSprite[spriteNum].sprite = freeUpgrade;
		} else if (rewardType == DailyRewardData.RewardType.premium) {
			rewardSprite[spriteNum].sprite = premium;
		} else if (rewardType == DailyRewardData.RewardType.turbo) {
			rewardSprite[spriteNum].sprite = turbo;
		} else if (rewardType == DailyRewardData.RewardType.coinsBag) {
			rewardSprite[spriteNum].sprite = coinsBag;
		} else if (rewardType == DailyRewardData.RewardType.premiumBag) {
			rewardSprite[spriteNum].sprite = premiumBag;
		}
	}
	
	public Material GetRewardParticleMat(int rewardNum) {
		// Besides picking the particle material (coinsMat by default), this is where the prize is
		// actually granted. Balances are credited with rewardValue, and boosts call their
		// DailyRewardData Increase method. It then refreshes garage affordability and saves the
		// day, so each call grants the prize again.
		DailyRewardData.RewardType rewardType = DailyRewardData.instance.daily[dailyDay].rewardType[rewardNum];
		int count = DailyRewardData.instance.daily[dailyDay].rewardValue[rewardNum];
		Material mat = coinsMat;
		if (rewardType == DailyRewardData.RewardType.cashMultiplier) {
			mat = cashMultiplierMat;
			DailyRewardData.instance.IncreaseCashMultiplier();
		} else if (rewardType == DailyRewardData.RewardType.coinMagnet) {
			mat = coinMagnetMat;
			DailyRewardData.instance.IncreaseCoinMagnet();
		} else if (rewardType == DailyRewardData.RewardType.coins) {
			mat = coinsMat;
			ShopManager.instance.CreditBalance(count);
		} else if (rewardType == DailyRewardData.RewardType.fasterNitroRefill) {
			mat = fasterNitroRefillMat;
			DailyRewardData.instance.IncreaseFasterNitroRefill();
		} else if (rewardType == DailyRewardData.RewardType.freeUpgrade) {
			mat = freeUpgradeMat;
			DailyRewardData.instance.IncreaseFreeUpgrade();
		} else if (rewardType == DailyRewardData.RewardType.premium) {
			mat = premiumMat;
			ShopManager.instance.CreditPremiumBalance(count);
		} else if (rewardType == DailyRewardData.RewardType.turbo) {
			mat = turboMat;
			DailyRewardData.instance.IncreaseTurbo();
		} else if (rewardType == DailyRewardData.RewardType.coinsBag) {
			mat = coinsBagMat;
			ShopManager.instance.CreditBalance(count);
		} else if (rewardType == DailyRewardData.RewardType.premiumBag) {
			mat = premiumBagMat;
			ShopManager.instance.CreditPremiumBalance(count);
		}
		if (GaragePane.instance != null) {
			GaragePane.instance.CanAffordNextCar();
		}
		DailyFinish();
		return mat;
	}
}
