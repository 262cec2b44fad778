/*
 * Drives the garage screen: once the global loader has finished, it waits three seconds, filters
 * and reorders the scene car models to match CarsData's available list, and loads saved per-car
 * info. Two index spaces run through it. activeCarNr, cars, pagination and
 * CarsData.instance.availableCars use the available index, while carsInfo, the watch-time keys and
 * carSeen use the index returned by Global.AvailableCarToCar. Open and OpenCustomize pick a car
 * and call RefreshCarInfo, which applies paint, runs UpdateStats and SetAvailable, then reloads
 * carsInfo. NextCar and PreviousCar step through the cars, and the buy paths debit a currency,
 * mark the car owned and select it.
 */
using System;
using System.Collections;
using MIVEFEN.ExtendedInput;
using UnityEngine;

public class GaragePane : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy; the purchase and refresh paths call back through it
	/// after a null check.
	/// </summary>
	public static GaragePane instance;

	public GameObject pane;

	public GameObject customize;

	public GameObject upgrades;

	public GameObject changeCar;

	public GameObject carInfo;

	public GameObject stats;

	public GameObject lArrow;

	public GameObject rArrow;

	/// <summary>
	/// Scene car models, one per car, set in the inspector; LateStart replaces this with a filtered
	/// copy ordered like CarsData.instance.availableCars, so an available index picks the matching
	/// model.
	/// </summary>
	public GameObject[] cars;

	public TextMesh speedText;

	public TextMesh nitroText;

	public TextMesh tankText;

	public TextMesh price;

	public TextMesh premium;

	public GameObject speedBar;

	public GameObject nitroBar;

	public GameObject tankBar;

	public GameObject buyBtn;

	public GameObject buyPremiumBtn;

	public GameObject selectBtn;

	public GameObject selectedBtn;

	public GameObject upgradeBtn;

	public GameObject upgradeMaxBtn;

	public int tierNumber;

	/// <summary>
	/// Sprite slots as used by Open, NextCar and PreviousCar: 0 for the shown normal car, 1 for a
	/// normal car not shown, 2 for a premium car not shown, 3 for the shown premium car.
	/// </summary>
	public Sprite[] paginationSprite;

	/// <summary>
	/// One page dot per car, in available order; LateStart trims it to cars.Length.
	/// </summary>
	public SpriteRenderer[] pagination;

	public SpriteRenderer decalSkill;

	public TextMesh decalSkillText;

	/// <summary>
	/// Four icon slots for the car's built-in bonuses, filled in order by UpdateStats and padded
	/// with the empty icon.
	/// </summary>
	public SpriteRenderer[] carSkill;

	public SpriteRenderer upgradeSkill;

	public TextMesh tierShort;

	public TextMesh carTier;

	public TextMesh carName;

	public SpriteRenderer carTierSprite;

	public GameObject lockBelt;

	public TextMesh lockBeltText;

	/// <summary>
	/// GarageCar component of the model now shown; its renderer's material takes the paint, decal
	/// and decal colour.
	/// </summary>
	public GarageCar selectedCar;

	public int carDecal;

	public string carSpecial;

	/// <summary>
	/// Car on display, as an available index into cars, pagination and availableCars; it is not the
	/// saved selection, which lives in PrefsManager.prefsContainer.activeCarNr.
	/// </summary>
	public int activeCarNr;

	/// <summary>
	/// Saved state per car (owned flag, upgrade levels, colour, decal), indexed by
	/// Global.AvailableCarToCar(available index). It stays null until LateStart runs, and
	/// RefreshCarInfo reloads it after each refresh.
	/// </summary>
	private CarInfo[] carsInfo;

	/// <summary>
	/// Stops LateStart from filtering cars and pagination a second time when UpdateGarage,
	/// CancelUpgrade or a purchase calls it again.
	/// </summary>
	private bool carsDataSet;

	private bool carsReady;

	public GameObject indicator;

	/// <summary>
	/// Available index of the last car found by CheckIndicator that can be bought but has not been
	/// seen; 0 means none. Open jumps to it.
	/// </summary>
	public int indicatorCar;

	public bool eventPurchaseShowed;

	public int eventPurchaseID;

	public int eventMissingPremium;

	public int eventPremiumPrice;

	public bool isFreeUpgrade;

	/// <summary>
	/// Chooses which upgrade CancelUpgrade looks at: 1 speed, 2 nitro, 3 tank.
	/// </summary>
	public int upgradeType;
    

    private void Start()
	{
		// Other code reaches the pane only through this static field, so it has to be set before
		// anything calls Open or UpdateGarage.
		instance = this;
		pane.SetActive(value: false);
		// The coroutine is started by its name string, so renaming WaitForLoader breaks this call
		// without any compile error.
		StartCoroutine("WaitForLoader");
	}

	/// <summary>
	/// Yields one frame at a time until Global.loaderDone is set, then schedules LateStart three
	/// seconds later, again by name. Until that delay has passed, carsInfo is null and every method
	/// that reads it fails.
	/// </summary>
	private IEnumerator WaitForLoader()
	{
		while (!Global.loaderDone)
		{
			yield return null;
		}
		Invoke("LateStart", 3f);
	}

    /// <summary>
    /// Builds the filtered, reordered car list once, then reloads carsInfo on every call.
    /// CanAffordNextCar and CancelUpgrade call it as well, so the data they read is fresh.
    /// </summary>
    private void LateStart()
	{
		int num = 0;
		if (!carsDataSet)
		{
			Transform transform = pagination[0].transform.parent;
			carsDataSet = true;
			GameObject[] array = cars;
			cars = new GameObject[CarsData.instance.availableList.Count];
			// Keeps only the models whose original position is in availableList, packed to the
			// front; num counts how many have been kept.
			for (int i = 0; i < array.Length; i++)
			{
				if (CarsData.instance.availableList.Contains(i))
				{
					cars[num] = array[i];
					num++;
				}
			}
			if (!carsReady)
			{
				carsReady = true;
				array = cars;
				GameObject[] array2 = new GameObject[cars.Length];
				int num2 = 0;
				num = 0;
				// Puts the kept models in the same order as availableCars by matching names. For
				// each target slot num2, num scans the kept models from 0 until the names match.
				// Every availableCars entry must have a model with the same name, or the scan runs
				// off the end of the array.
				while (num2 < cars.Length)
				{
					while (array[num].name != CarsData.instance.availableCars[num2].name)
					{
						num++;
					}
					array2[num2] = array[num];
					num2++;
					num = 0;
				}
				cars = array2;
			}
			SpriteRenderer[] array3 = pagination;
			pagination = new SpriteRenderer[cars.Length];
			// Keeps one page dot per car. The loop below disables each dot from cars.Length up to
			// array.Length and moves the dot row 15.5 units along x for each one, which keeps the
			// remaining dots centred.
			for (int j = 0; j < cars.Length; j++)
			{
				pagination[j] = array3[j];
			}
			for (int k = cars.Length; k < array.Length; k++)
			{
				array3[k].gameObject.SetActive(value: false);
				transform.position = new Vector3(transform.position.x + 15.5f, transform.position.y, transform.position.z);
			}
		}
		// The last entry of CarsData.instance.cars gets no CarInfo, so carsInfo has one slot fewer
		// than cars.
		carsInfo = new CarInfo[CarsData.instance.cars.Length - 1];
		for (int l = 0; l < carsInfo.Length; l++)
		{
			carsInfo[l] = CarInfo.Load(CarsData.instance.cars[l]);
		}
	}

	private void Update()
	{

		// Counts viewing time only while the main garage view is open, not the upgrades panel. The
		// time is stored per car index under carWatchTime plus that index, and
		// CheckPopularCarPropertie reads it back.
		if (pane.activeSelf && !upgrades.activeSelf)
		{
			PlayerPrefs.SetFloat("carWatchTime" + Global.AvailableCarToCar(activeCarNr), PlayerPrefs.GetFloat("carWatchTime" + Global.AvailableCarToCar(activeCarNr), 0f) + Time.deltaTime);
			// Customisation mode turns off arrow-key car switching but still counts viewing time.
			if (customize.activeSelf)
			{
				return;
			}
			// Input is taken only while the matching arrow is visible. This keeps NextCar and
			// PreviousCar from stepping past either end of cars, because RefreshCarInfo and the
			// step methods hide the arrow at index 0 and at the last index.
			if (GameInput.IsKeyDown(GameKey.MenuLeft) && lArrow.activeSelf)
			{
				if (CanSwitchViaButtons())
				{
					PreviousCar();
				}
			}
			else if (GameInput.IsKeyDown(GameKey.MenuRight) && rArrow.activeSelf && CanSwitchViaButtons())
			{
				NextCar();
			}
		}
	}

	private bool CanSwitchViaButtons()
	{
		// Switching by keys is blocked while any menu popup or the free-car pane is open, so a key
		// press cannot change the car behind a dialog.
		return !MenuController2.instance.IsAnyPopupEnabled() && !FreeCarPane.instance.pane.activeSelf;
	}

	/// <summary>
	/// Lights the indicator if any car between available index 1 and Length-2 meets all four
	/// conditions: its first tier is unlocked, the player has enough stars in that tier, it is not
	/// a premium car, and it has not been seen. The loop keeps overwriting indicatorCar, so the
	/// last matching car wins. The first and last entries are never checked.
	/// </summary>
	public void CheckIndicator()
	{
		indicator.SetActive(value: false);
		indicatorCar = 0;
		// Global.stars is indexed by tier minus one, because tiers here are 1-based.
		for (int i = 1; i < CarsData.instance.availableCars.Length - 1; i++)
		{
			if (Global.TierUnlocked(CarsData.instance.availableCars[i].tier[0]) && Global.stars[CarsData.instance.availableCars[i].tier[0] - 1] >= CarsData.instance.availableCars[i].starsLock && CarsData.instance.availableCars[i].premiumCar == 0 && !PrefsManager.prefsContainer.carSeen[Global.AvailableCarToCar(i)])
			{
				indicator.SetActive(value: true);
				indicatorCar = i;
			}
		}
	}

    /// <summary>
    /// Reloads car data through LateStart, walks the purchasable range comparing the money balance
    /// with each car's price and premium cost, then finishes with MissingMoney.
    /// </summary>
    public void CanAffordNextCar()
    {
        LateStart();
        for (int i = 1; i < CarsData.instance.availableCars.Length - 1; i++)
        {
            if (CarsData.instance.availableCars[i].premiumCar != 0 || PrefsManager.prefsContainer.moneyBalance < CarsData.instance.availableCars[i].price || carsInfo[Global.AvailableCarToCar(i)].available)
            {
                if (CarsData.instance.availableCars[i].premiumCar == 1 && PrefsManager.prefsContainer.moneyBalance >= CarsData.instance.availableCars[i].premium)
                {
                    _ = carsInfo[Global.AvailableCarToCar(i)].available;
                }
            }
        }
        MissingMoney();
    }

    /// <summary>
    /// Works out, in local variables, how much premium currency is still missing. Each loop stops
    /// early by setting its counter to its end value. num becomes -1 when the highest premium car
    /// in the range is owned. Otherwise it becomes the shortfall for the first unowned premium car
    /// above the highest owned one, floored at 0. If neither case applies, it becomes the unfloored
    /// shortfall for the lowest unowned premium car.
    /// </summary>
    public void MissingMoney()
    {
        bool flag = false;
        int num = 0;
        for (int i = 1; i < CarsData.instance.availableCars.Length - 1; i++)
        {
            if (Global.TierUnlocked(CarsData.instance.availableCars[i].tier[0]) && Global.stars[CarsData.instance.availableCars[i].tier[0] - 1] >= CarsData.instance.availableCars[i].starsLock && CarsData.instance.availableCars[i].premiumCar == 0 && !carsInfo[Global.AvailableCarToCar(i)].available)
            {
                _ = CarsData.instance.availableCars[i].price;
                _ = PrefsManager.prefsContainer.moneyBalance;
                _ = CarsData.instance.availableCars[i].premium - PrefsManager.prefsContainer.premiumBalance;
                i = CarsData.instance.availableCars.Length - 1;
            }
        }
        // Walks down from Length-2 and stops at the first premium car it meets, so only the
        // highest premium car decides whether num becomes -1.
        for (int j = CarsData.instance.availableCars.Length - 2; j > 0; j--)
        {
            if (CarsData.instance.availableCars[j].premiumCar == 1)
            {
                if (carsInfo[Global.AvailableCarToCar(j)].available)
                {
                    num = -1;
                }
                j = 0;
            }
        }
        if (num != -1)
        {
            for (int k = CarsData.instance.availableCars.Length - 2; k > 0; k--)
            {
                if (CarsData.instance.availableCars[k].premiumCar == 1 && carsInfo[Global.AvailableCarToCar(k)].available)
                {
                    for (int l = k + 1; l < CarsData.instance.availableCars.Length - 1; l++)
                    {
                        if (CarsData.instance.availableCars[l].premiumCar == 1 && !carsInfo[Global.AvailableCarToCar(l)].available)
                        {
                            num = CarsData.instance.availableCars[l].premium - PrefsManager.prefsContainer.premiumBalance;
                            if (num < 0)
                            {
                                num = 0;
                            }
                            l = CarsData.instance.availableCars.Length - 1;
                            flag = true;
                        }
                    }
                    k = 0;
                }
            }
        }
        if (num == 0 && !flag)
        {
            for (int m = 1; m < CarsData.instance.availableCars.Length - 1; m++)
            {
                if (CarsData.instance.availableCars[m].premiumCar == 1 && !carsInfo[Global.AvailableCarToCar(m)].available)
                {
                    num = CarsData.instance.availableCars[m].premium - PrefsManager.prefsContainer.premiumBalance;
                    m = CarsData.instance.availableCars.Length - 1;
                }
            }
        }
    }

	/// <summary>
	/// Clears the static instance so callers that test it for null stop using a destroyed pane,
	/// then destroys any Rigidbody and Collider on this object, the object itself and this
	/// component.
	/// </summary>
	private void OnDestroy()
	{
		instance = null;
		UnityEngine.Object.Destroy(base.gameObject.GetComponent<Rigidbody>());
		UnityEngine.Object.Destroy(base.gameObject.GetComponent<Collider>());
		UnityEngine.Object.Destroy(base.gameObject);
		UnityEngine.Object.Destroy(this);
	}

	/// <summary>
	/// recommendedCar comes in as a car index and is converted to an available index below; a
	/// negative value means there is no recommendation.
	/// </summary>
	public void Open(int recommendedCar)
	{
        // Reads the stored garage ad key and takes its last character as a number; for "AdCar4"
        // the string has 6 characters, Remove(0, 5) leaves "4", and value is 4. The default
        // "AdCar1" gives 1.
        string text2 = PlayerPrefs.GetString("GarageAd", "AdCar1");
        int value = Convert.ToInt32(text2.Remove(0, text2.Length - 1));
        // Grants again any car recorded in AdCarSucess that is still not owned. AdCar writes its
        // own car number back into AdCarSucess. Trace with a stored 2 and neither car owned: the
        // second check grants car 2 and leaves 2, then the third grants car 1 and leaves 1.
        if (PlayerPrefs.GetInt("AdCarSucess", 0) == 1 && !carsInfo[Global.AvailableCarToCar(1)].available)
        {
            Debug.Log("GaragePane_AdCar_1=" + carsInfo[Global.AvailableCarToCar(1)].available.ToString());
            AdCar(1);
            Debug.Log("GaragePane_AdCar_1=" + carsInfo[Global.AvailableCarToCar(1)].available.ToString());
        }
        if (PlayerPrefs.GetInt("AdCarSucess", 0) == 2 && !carsInfo[Global.AvailableCarToCar(2)].available)
        {
            Debug.Log("GaragePane_AdCar_2=" + carsInfo[Global.AvailableCarToCar(2)].available.ToString());
            AdCar(2);
            Debug.Log("GaragePane_AdCar_2=" + carsInfo[Global.AvailableCarToCar(2)].available.ToString());
        }
        if (PlayerPrefs.GetInt("AdCarSucess", 0) == 2 && !carsInfo[Global.AvailableCarToCar(1)].available)
        {
            Debug.Log("GaragePane_AdCar_21=" + carsInfo[Global.AvailableCarToCar(1)].available.ToString());
            AdCar(1);
            Debug.Log("GaragePane_AdCar_21=" + carsInfo[Global.AvailableCarToCar(1)].available.ToString());
        }
        int num = value;
        // Chooses the next ad key from what the player owns after the grants above, using the
        // number read before them. When car 2 is owned, the last write wins over the car 1 case.
        if (!carsInfo[Global.AvailableCarToCar(1)].available && !carsInfo[Global.AvailableCarToCar(2)].available && num == 1)
        {
            Debug.Log("only car 0");
            PlayerPrefs.SetString("GarageAd", "AdCar1");
        }
        if (carsInfo[Global.AvailableCarToCar(1)].available && num <= 4)
        {
            Debug.Log("car1 true");
            PlayerPrefs.SetString("GarageAd", "AdCar4");
        }
        if (carsInfo[Global.AvailableCarToCar(2)].available)
        {
            Debug.Log("car2 true");
            PlayerPrefs.SetString("GarageAd", "Ad20003");
        }
        recommendedCar = Global.CarToAvailableCar(recommendedCar);
		MenuController2.instance.ShowUpperBelt(optionsBtn: false);
		pane.SetActive(value: true);
		customize.SetActive(value: false);
		upgrades.SetActive(value: false);
		changeCar.SetActive(value: true);
		carInfo.SetActive(value: true);
		stats.SetActive(value: true);
		// Picks the car to show. A recommendation comes first once the garage tutorial has been
		// done. Before that, the tutorial always starts at car 0. Otherwise the car flagged by
		// CheckIndicator is used, and failing that the saved selection.
		if (recommendedCar >= 0 && PrefsManager.prefsContainer.garageTutorial != 0)
		{
			activeCarNr = recommendedCar;
		}
		else if (PrefsManager.prefsContainer.garageTutorial == 0)
		{
			activeCarNr = 0;
		}
		else if (indicatorCar > 0)
		{
			activeCarNr = indicatorCar;
		}
		else
		{
			activeCarNr = PrefsManager.prefsContainer.activeCarNr;
		}
		selectedCar = cars[activeCarNr].GetComponent<GarageCar>();
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].SetActive(value: false);
		}
		cars[activeCarNr].SetActive(value: true);
		// Resets every dot to its not-shown sprite, premium or normal, then marks the shown car's
		// dot.
		for (int j = 0; j < pagination.Length; j++)
		{
			if (CarsData.instance.availableCars[j].premiumCar == 1)
			{
				pagination[j].sprite = paginationSprite[2];
			}
			else
			{
				pagination[j].sprite = paginationSprite[1];
			}
		}
		if (CarsData.instance.availableCars[activeCarNr].premiumCar == 1)
		{
			pagination[activeCarNr].sprite = paginationSprite[3];
		}
		else
		{
			pagination[activeCarNr].sprite = paginationSprite[0];
		}
        // RefreshCarInfo also sets the buy and select buttons and the arrows for the chosen car,
        // then reloads carsInfo.
        RefreshCarInfo();
		UpdateStats();
		GarageTutorial.instance.CheckTutorials();
	}

	/// <summary>
	/// Shows only the free-car model, with the stats, info panel, car switching and lock belt
	/// hidden. freeCarID is 1-based: freeCarID - 1 is the car index, which goes straight into
	/// carsInfo and is converted to an available index for cars.
	/// </summary>
	public void ShowFreeCar()
	{
		pane.SetActive(value: true);
		stats.SetActive(value: false);
		carInfo.SetActive(value: false);
		customize.SetActive(value: false);
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].SetActive(value: false);
		}
		cars[Global.CarToAvailableCar(GameParameters.instance.freeCarID - 1)].SetActive(value: true);
		changeCar.SetActive(value: false);
		lockBelt.SetActive(value: false);
		selectedCar = cars[Global.CarToAvailableCar(GameParameters.instance.freeCarID - 1)].GetComponent<GarageCar>();
		// Clears the decal and paints the body in the car's saved colour, so the free car is shown
		// without any saved decal.
		selectedCar.carRenderer.material.SetTexture("_Decal", null);
		selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[GameParameters.instance.freeCarID - 1].color]);
		selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[GameParameters.instance.freeCarID - 1].color]);
		GarageTutorial.instance.HideAllHints();
		GarageTutorial.instance.HideTutorialArrow();
	}

	public void HideFreeCar()
	{
		pane.SetActive(value: false);
	}

	/// <summary>
	/// Returns from a sub-panel to the main garage view, refreshes the shown car and then runs
	/// CanAffordNextCar through the singleton.
	/// </summary>
	public void UpdateGarage()
	{
		customize.SetActive(value: false);
		upgrades.SetActive(value: false);
		changeCar.SetActive(value: true);
		carInfo.SetActive(value: true);
		stats.SetActive(value: true);
		RefreshCarInfo();
		UpdateStats();
		if (instance != null)
		{
			instance.CanAffordNextCar();
		}
	}

	/// <summary>
	/// Always opens on the saved selected car, not on whichever car was last browsed. It shows the
	/// info panel but hides the stats and the car-switch controls.
	/// </summary>
	public void OpenCustomize()
	{
		MenuController2.instance.ShowUpperBelt(optionsBtn: false);
		pane.SetActive(value: true);
		customize.SetActive(value: true);
		upgrades.SetActive(value: false);
		changeCar.SetActive(value: false);
		carInfo.SetActive(value: true);
		stats.SetActive(value: false);
		activeCarNr = PrefsManager.prefsContainer.activeCarNr;
		selectedCar = cars[activeCarNr].GetComponent<GarageCar>();
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].SetActive(value: false);
		}
		cars[activeCarNr].SetActive(value: true);
		RefreshCarInfo();
		UpdateStats();
		GarageTutorial.instance.CheckTutorials();
	}

    /// <summary>
    /// Blocked for the whole garage tutorial. Otherwise it hides any video icon and shows one again
    /// with fixed placement arguments, sets the UPDATE pref to 1, and swaps the car-switch and
    /// stats panels for the upgrades panel.
    /// </summary>
    private void OpenUpgrades()
    {

        if (!GarageTutorial.instance.isGarageTutorial)
        {
			Debug.Log("+++GaragePane_OpenUpgrades");
            Adunion4Unity.Instance.HiddenVideoIcon();
            Adunion4Unity.Instance.ShowVideoIcon("1000CASH", "14", 75, 1, 325, 160, true);
           PlayerPrefs.SetInt("UPDATE", 1);
			upgrades.SetActive(value: true);
			changeCar.SetActive(value: false);
			stats.SetActive(value: false);
        }
	}

	/// <summary>
	/// Reloads car data, then uses upgradeType to pick the upgrade price list (speed, nitro or
	/// tank). It indexes that list by the car's current level and compares the price with the money
	/// balance.
	/// </summary>
	public void CancelUpgrade()
	{
		LateStart();
		switch (upgradeType)
		{
		case 1:
		{	
			_ = Convert.ToSingle(Convert.ToInt32(ShopManager.instance.GetMoney()) / Convert.ToSingle(CarsData.instance.availableCars[instance.activeCarNr].upgradeSpeedPrice[carsInfo[Global.AvailableCarToCar(instance.activeCarNr)].speed]));
			int num2 = instance.eventMissingPremium;
			int num3 = instance.eventPremiumPrice;
			break;
		}
		case 2:
		{
			_ = Convert.ToSingle(Convert.ToInt32(ShopManager.instance.GetMoney()) / Convert.ToSingle(CarsData.instance.availableCars[instance.activeCarNr].upgradeNitroPrice[carsInfo[Global.AvailableCarToCar(instance.activeCarNr)].nitro]));
			int num4 = instance.eventMissingPremium;
			int num5 = instance.eventPremiumPrice;
			break;
		}
		case 3:
		{
			_ = Convert.ToSingle(Convert.ToInt32(ShopManager.instance.GetMoney()) / Convert.ToSingle(CarsData.instance.availableCars[instance.activeCarNr].upgradeTankPrice[carsInfo[Global.AvailableCarToCar(instance.activeCarNr)].tankCapacity]));
			int num6 = instance.eventMissingPremium;
			int num7 = instance.eventPremiumPrice;
			break;
		}
		}
	}

	/// <summary>
	/// Returns true when the upgrades panel is closed, so the caller can go on and leave the
	/// garage. If the panel is open, it returns to the main garage view and returns false, so one
	/// back press only closes the panel.
	/// </summary>
	public bool Back()
	{
		if (!upgrades.activeSelf)
		{
			return true;
		}
		UpdateGarage();
		return false;
	}

	/// <summary>
	/// Scans cars in available order, keeping the longest watch time since the last owned car; an
	/// owned car resets both the maximum and the candidate. The candidate num2 is the first car
	/// that sets a new maximum and whose time is at least anomalyDetectingLevel times the previous
	/// car's time, where the previous car is not owned. Example: with a level of 2, times of 10 and
	/// 25 seconds make the second car the candidate, because 25 &gt;= 20.
	/// </summary>
	public void CheckPopularCarPropertie()
	{
		float num = 0f;
		int num2 = -1;
		for (int i = 0; i < CarsData.instance.availableCars.Length - 1; i++)
		{
			if (carsInfo[Global.AvailableCarToCar(i)].available)
			{
				num = 0f;
				num2 = -1;
				continue;
			}
			if (PlayerPrefs.GetFloat("carWatchTime" + Global.AvailableCarToCar(i), 0f) > num)
			{
				num = PlayerPrefs.GetFloat("carWatchTime" + Global.AvailableCarToCar(i), 0f);
				if (i > 0)
				{
					if (num2 == -1 && PlayerPrefs.GetFloat("carWatchTime" + Global.AvailableCarToCar(i), 0f) >= GameParameters.instance.anomalyDetectingLevel * PlayerPrefs.GetFloat("carWatchTime" + Global.AvailableCarToCar(i - 1), 0f) && !carsInfo[Global.AvailableCarToCar(i - 1)].available)
					{
						num2 = i;
					}
				}
			}
		}
		for (int j = 0; j < CarsData.instance.availableCars.Length; j++)
		{
			int index = Global.AvailableCarToCar(j);
			_ = carsInfo[index].available;
		}
	}

	/// <summary>
	/// Hides the top bar and the pane, then runs the watch-time scan over the time gathered in
	/// Update.
	/// </summary>
	public void Close()
	{
		MenuController2.instance.HideUpperBelt();
		pane.SetActive(value: false);
		CheckPopularCarPropertie();
	}

    /// <summary>
    /// During the garage tutorial this only works at step 4, where it also moves the tutorial on.
    /// Callers must keep activeCarNr below cars.Length - 1, because the index is incremented
    /// without any bounds check.
    /// </summary>
    public void NextCar()
    {
        Debug.Log((string)("GaragePane_NextCar+++测试车0，，1，2是否可买==" + activeCarNr + carsInfo[Global.AvailableCarToCar(0)].available.ToString() + carsInfo[Global.AvailableCarToCar(1)].available.ToString() + carsInfo[Global.AvailableCarToCar(2)].available.ToString()));
        if (!GarageTutorial.instance.isGarageTutorial || GarageTutorial.instance.step == 4)
        {
            if (GarageTutorial.instance.isGarageTutorial && GarageTutorial.instance.step == 4)
            {
                GarageTutorial.instance.ShowNextCar();
            }
            cars[activeCarNr].SetActive(value: false);
            // The dot being left gets the normal sprite if the car has a price or is car 0, and
            // the premium sprite otherwise. This rule checks the price, whereas Open checks
            // premiumCar.
            if (CarsData.instance.availableCars[activeCarNr].price > 0 || activeCarNr == 0)
            {
                pagination[activeCarNr].sprite = paginationSprite[1];
            }
            else
            {
                pagination[activeCarNr].sprite = paginationSprite[2];
            }
            cars[activeCarNr + 1].SetActive(value: true);
            activeCarNr++;
            selectedCar = cars[activeCarNr].GetComponent<GarageCar>();
            if (CarsData.instance.availableCars[activeCarNr].premiumCar == 1)
            {
                pagination[activeCarNr].sprite = paginationSprite[3];
            }
            else
            {
                pagination[activeCarNr].sprite = paginationSprite[0];
            }
            // A decal index of -1 or less means no decal, so the decal texture is cleared and the
            // decal colour is left as it was.
            if (carsInfo[Global.AvailableCarToCar(activeCarNr)].decal >= 0)
            {
                selectedCar.carRenderer.material.SetTexture("_Decal", CarsData.instance.decals[carsInfo[Global.AvailableCarToCar(activeCarNr)].decal]);
                selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
                selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
                selectedCar.carRenderer.material.SetColor("_DecalColor", CarsData.instance.decalColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].decalColor]);
            }
            else
            {
                selectedCar.carRenderer.material.SetTexture("_Decal", null);
                selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
                selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
            }
            // Hides the right arrow at the last car. The left arrow must be visible after any
            // forward step.
            if (activeCarNr == cars.Length - 1)
            {
                rArrow.SetActive(value: false);
            }
            lArrow.SetActive(value: true);
            UpdateStats();
            // Shows the buy, select or lock controls for the owned state of the new car.
            if (!carsInfo[Global.AvailableCarToCar(activeCarNr)].available)
            {
                SetAvailable(available: false);
            }
            else
            {
                SetAvailable(available: true);
            }
        }
    }

    /// <summary>
    /// Fully blocked during the garage tutorial. Callers must keep activeCarNr above 0, which the
    /// hidden left arrow ensures through Update.
    /// </summary>
    public void PreviousCar()
    {

		Debug.Log("+++Garagepane__PreviousCar++"+activeCarNr);
		if (!GarageTutorial.instance.isGarageTutorial)
		{
			cars[activeCarNr].SetActive(value: false);
			// The dot being left gets the normal sprite when the car has a price and the premium
			// sprite otherwise.
			if (CarsData.instance.availableCars[activeCarNr].price > 0)
			{
				pagination[activeCarNr].sprite = paginationSprite[1];
			}
			else
			{
				pagination[activeCarNr].sprite = paginationSprite[2];
			}
			cars[activeCarNr - 1].SetActive(value: true);
			activeCarNr--;
			selectedCar = cars[activeCarNr].GetComponent<GarageCar>();
			if (CarsData.instance.availableCars[activeCarNr].premiumCar == 1)
			{
				pagination[activeCarNr].sprite = paginationSprite[3];
			}
			else
			{
				pagination[activeCarNr].sprite = paginationSprite[0];
			}
			if (carsInfo[Global.AvailableCarToCar(activeCarNr)].decal >= 0)
			{
				selectedCar.carRenderer.material.SetTexture("_Decal", CarsData.instance.decals[carsInfo[Global.AvailableCarToCar(activeCarNr)].decal]);
				selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
				selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
				selectedCar.carRenderer.material.SetColor("_DecalColor", CarsData.instance.decalColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].decalColor]);
			}
			else
			{
				selectedCar.carRenderer.material.SetTexture("_Decal", null);
				selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
				selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
			}
			if (activeCarNr == 0)
			{
				lArrow.SetActive(value: false);
			}
			rArrow.SetActive(value: true);
			UpdateStats();
			if (!carsInfo[Global.AvailableCarToCar(activeCarNr)].available)
			{
				SetAvailable(available: false);
			}
			else
			{
				SetAvailable(available: true);
			}
		}
	}

	/// <summary>
	/// Adds up the per-level upgrade increments for each level bought and turns each stat into a
	/// whole percentage of a fixed reference. The increment arrays need at least as many entries as
	/// the saved levels.
	/// </summary>
	public void UpdateStats()
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		for (int i = 0; i < carsInfo[Global.AvailableCarToCar(activeCarNr)].speed; i++)
		{
			num += CarsData.instance.availableCars[activeCarNr].upgradeSpeedAdd[i];
		}
		for (int j = 0; j < carsInfo[Global.AvailableCarToCar(activeCarNr)].nitro; j++)
		{
			num2 += CarsData.instance.availableCars[activeCarNr].upgradeNitroAdd[j];
		}
		for (int k = 0; k < carsInfo[Global.AvailableCarToCar(activeCarNr)].tankCapacity; k++)
		{
			num3 += CarsData.instance.availableCars[activeCarNr].upgradeTankAdd[k];
		}
		// The speed percentage is floor(maxSpeed × (1 + sum) / 196 × 100). For example, maxSpeed
		// 150 with a 0.2 bonus gives 180 / 196, which is about 0.918, so the result is 91. Nitro
		// divides by 9.7, so nitroTime 5 with no upgrades gives 51. The tank adds the summed units
		// to the base capacity and divides by Global.maxTankCapacity.
		float num4 = Mathf.Floor((float)CarsData.instance.availableCars[activeCarNr].maxSpeed * (1f + num) / 196f * 100f);
		float num5 = Mathf.Floor((float)CarsData.instance.availableCars[activeCarNr].nitroTime * (1f + num2) / 9.7f * 100f);
		float num6 = Mathf.Floor((float)(CarsData.instance.availableCars[activeCarNr].tankCapacity + num3) / Global.maxTankCapacity * 100f);
		speedText.text = num4.ToString();
		nitroText.text = num5.ToString();
		tankText.text = num6.ToString();
		if (carsInfo[Global.AvailableCarToCar(activeCarNr)].decal >= 0)
		{
			selectedCar.carRenderer.material.SetTexture("_Decal", CarsData.instance.decals[carsInfo[Global.AvailableCarToCar(activeCarNr)].decal]);
			selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
			selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
			selectedCar.carRenderer.material.SetColor("_DecalColor", CarsData.instance.decalColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].decalColor]);
		}
		else
		{
			selectedCar.carRenderer.material.SetTexture("_Decal", null);
			selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
			selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
		}
		// Each bar's x scale is its percentage divided by 100, so 100% is full length. The nitro
		// and tank bars take their y and z from the speed bar.
		speedBar.transform.localScale = new Vector3(num4 / 100f, speedBar.transform.localScale.y, speedBar.transform.localScale.z);
		nitroBar.transform.localScale = new Vector3(num5 / 100f, speedBar.transform.localScale.y, speedBar.transform.localScale.z);
		tankBar.transform.localScale = new Vector3(num6 / 100f, speedBar.transform.localScale.y, speedBar.transform.localScale.z);
		price.text = Global.NumbersDivider(CarsData.instance.availableCars[activeCarNr].price);
		premium.text = Global.NumbersDivider(CarsData.instance.availableCars[activeCarNr].premium);
		carSpecial = CarsData.instance.availableCars[activeCarNr].specialType;
		// Fills the skill slots in a fixed order with each bonus the car has, skipping any bonus
		// that is also its special type, because that one is shown in upgradeSkill. A multiplier
		// counts as a bonus when it is not 1, and the other bonuses count when they are above 0.
		int num7 = 0;
		if (CarsData.instance.availableCars[activeCarNr].bonusLife > 0 && carSpecial != "Extra_Life")
		{
			carSkill[num7].sprite = SpritesContainer.instance.extraLife;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].cashModifier != 1f && carSpecial != "Cash_Multiplier")
		{
			carSkill[num7].sprite = SpritesContainer.instance.cashMultiplier;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].easyCombo > 0f && carSpecial != "Easy_Combo")
		{
			carSkill[num7].sprite = SpritesContainer.instance.easyCombo;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].easyNearMiss != 1f && carSpecial != "Easy_Near_Miss")
		{
			carSkill[num7].sprite = SpritesContainer.instance.easyNearMiss;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].headStart > 0f && carSpecial != "Head_Start")
		{
			carSkill[num7].sprite = SpritesContainer.instance.headStart;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].moreCoins > 0f && carSpecial != "More_Coins")
		{
			carSkill[num7].sprite = SpritesContainer.instance.moreCoins;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].moreStars > 0f && carSpecial != "More_Stars")
		{
			carSkill[num7].sprite = SpritesContainer.instance.moreStars;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].oilBraking > 0f && carSpecial != "Reduced_Slow_Down")
		{
			carSkill[num7].sprite = SpritesContainer.instance.reducedSlowDown;
			num7++;
		}
		if (CarsData.instance.availableCars[activeCarNr].pointsModifier != 1f && carSpecial != "Points_Multiplier")
		{
			carSkill[num7].sprite = SpritesContainer.instance.pointsMultiplier;
			num7++;
		}
		for (int l = num7; l < 4; l++)
		{
			carSkill[l].sprite = SpritesContainer.instance.emptySkill;
		}
		// The special skill stays shown as unknown until specialUnlocked is set. After that, the
		// string in specialType picks the icon, and an unrecognised string leaves the previous
		// sprite in place.
		if (!CarsData.instance.availableCars[activeCarNr].specialUnlocked)
		{
			upgradeSkill.sprite = SpritesContainer.instance.unknownSkill;
		}
		else
		{
			switch (carSpecial)
			{
			case "Reduced_Slow_Down":
				upgradeSkill.sprite = SpritesContainer.instance.reducedSlowDown;
				break;
			case "Cash_Multiplier":
				upgradeSkill.sprite = SpritesContainer.instance.cashMultiplier;
				break;
			case "Points_Multiplier":
				upgradeSkill.sprite = SpritesContainer.instance.pointsMultiplier;
				break;
			case "More_Coins":
				upgradeSkill.sprite = SpritesContainer.instance.moreCoins;
				break;
			case "More_Stars":
				upgradeSkill.sprite = SpritesContainer.instance.moreStars;
				break;
			case "Head_Start":
				upgradeSkill.sprite = SpritesContainer.instance.headStart;
				break;
			case "Easy_Near_Miss":
				upgradeSkill.sprite = SpritesContainer.instance.easyNearMiss;
				break;
			case "Easy_Combo":
				upgradeSkill.sprite = SpritesContainer.instance.easyCombo;
				break;
			case "Extra_Life":
				upgradeSkill.sprite = SpritesContainer.instance.extraLife;
				break;
			}
		}
		carDecal = carsInfo[Global.AvailableCarToCar(activeCarNr)].decal;
		// An extra-time decal takes priority over a cash decal. The cash bonus is shown as a whole
		// percentage above 1, so a modifier of 1.25 shows 25.
		if (carDecal >= 0)
		{
			if (DecalsData.instance.extraTime[carDecal] > 0f)
			{
				decalSkill.sprite = SpritesContainer.instance.extraTime;
				decalSkillText.text = string.Format(TextsData.GetText("car_skill_time"), DecalsData.instance.extraTime[carDecal]);
			}
			else if (DecalsData.instance.cashModifier[carDecal] > 0f)
			{
				decalSkill.sprite = SpritesContainer.instance.cashMultiplier;
				decalSkillText.text = string.Format(TextsData.GetText("car_skill_cash"), Convert.ToInt32((DecalsData.instance.cashModifier[carDecal] - 1f) * 100f));
			}
			else
			{
				decalSkill.sprite = SpritesContainer.instance.emptySkill;
				decalSkillText.text = TextsData.GetText("car_skill_decal_empty");
			}
		}
		else
		{
			decalSkill.sprite = SpritesContainer.instance.emptySkill;
			decalSkillText.text = TextsData.GetText("car_skill_decal_empty");
		}
		UpdateCarText();
		GarageSkillsHints.instance.CloseAllHints();
		GarageSkillsHints.instance.SetTexts();
	}

	/// <summary>
	/// Cars that span several tiers show both tiers in the text, an empty short label and tier
	/// sprite 7. A single-tier car shows its tier as a Roman numeral, with sprite tier - 1 because
	/// tiers are 1-based. The name key uses the available index plus one.
	/// </summary>
	public void UpdateCarText()
	{
		int num = CarsData.instance.availableCars[activeCarNr].tier[0];
		if (CarsData.instance.availableCars[activeCarNr].tier.Length > 1)
		{
			tierShort.text = string.Empty;
			carTier.text = string.Format(TextsData.GetText("garage_car_tiers"), num, CarsData.instance.availableCars[activeCarNr].tier[1]);
			carTierSprite.sprite = SpritesContainer.instance.tier[7];
		}
		else
		{
			tierShort.text = Global.IntToRom(num);
			carTier.text = string.Format(TextsData.GetText("garage_car_tier"), num);
			carTierSprite.sprite = SpritesContainer.instance.tier[num - 1];
		}
		carName.text = TextsData.GetText("car" + (activeCarNr + 1) + "_name");
	}

	/// <summary>
	/// Sets the buttons for three states. An owned car shows upgrade, or upgrade-max once the
	/// special is unlocked, plus either select or selected. A car that is locked but can be bought
	/// shows the buy buttons. A car still behind a tier or star requirement shows the lock belt.
	/// </summary>
	public void SetAvailable(bool available)
	{
		if (available)
		{
			buyPremiumBtn.SetActive(value: false);
			buyBtn.SetActive(value: false);
			if (!CarsData.instance.availableCars[activeCarNr].specialUnlocked)
			{
				upgradeBtn.SetActive(value: true);
				upgradeMaxBtn.SetActive(value: false);
			}
			else
			{
				upgradeBtn.SetActive(value: false);
				upgradeMaxBtn.SetActive(value: true);
			}
			lockBelt.SetActive(value: false);
			// Selected is shown only when this car is also the saved selection,
			// PrefsManager.prefsContainer.activeCarNr.
			if (PrefsManager.prefsContainer.activeCarNr == activeCarNr)
			{
				selectBtn.SetActive(value: false);
				selectedBtn.SetActive(value: true);
				return;
			}
			selectBtn.SetActive(value: true);
			selectedBtn.SetActive(value: false);
		}
		else if (Global.TierUnlocked(CarsData.instance.availableCars[activeCarNr].tier[0]) && Global.stars[CarsData.instance.availableCars[activeCarNr].tier[0] - 1] >= CarsData.instance.availableCars[activeCarNr].starsLock)
		{
			buyPremiumBtn.SetActive(value: true);
			lockBelt.SetActive(value: false);
			// The soft-currency buy button is hidden for cars priced at 0, so those can only be
			// bought with premium currency.
			if (CarsData.instance.availableCars[activeCarNr].price != 0)
			{
				buyBtn.SetActive(value: true);
			}
			else
			{
				buyBtn.SetActive(value: false);
			}
			selectBtn.SetActive(value: false);
			selectedBtn.SetActive(value: false);
			upgradeBtn.SetActive(value: false);
			upgradeMaxBtn.SetActive(value: false);
			// Showing a car that can be bought marks it seen and saves, which takes it out of
			// CheckIndicator's search next time.
			PrefsManager.prefsContainer.carSeen[Global.AvailableCarToCar(activeCarNr)] = true;
			PrefsManager.instance.SavePrefs();
		}
		else
		{
			lockBelt.SetActive(value: true);
			buyBtn.SetActive(value: false);
			buyPremiumBtn.SetActive(value: false);
			selectBtn.SetActive(value: false);
			selectedBtn.SetActive(value: false);
			upgradeBtn.SetActive(value: false);
			upgradeMaxBtn.SetActive(value: false);
			// A starsLock of 0 means only the tier blocks the car, so the lock text leaves out the
			// star count.
			if (CarsData.instance.availableCars[activeCarNr].starsLock == 0)
			{
				lockBeltText.text = string.Format(TextsData.GetText("car_tier_lock"), CarsData.instance.availableCars[activeCarNr].tier[0]);
			}
			else
			{
				lockBeltText.text = string.Format(TextsData.GetText("car_star_lock"), CarsData.instance.availableCars[activeCarNr].starsLock, CarsData.instance.availableCars[activeCarNr].tier[0]);
			}
		}
	}

	public void RefreshCarInfo()
	{
		// If the shown car's first tier differs from tempModeNr, the model is deactivated and
		// reactivated, which runs its OnDisable and OnEnable again.
		int num = PrefsManager.prefsContainer.tempModeNr;
		if (CarsData.instance.availableCars[activeCarNr].tier[0] != num)
		{
			cars[activeCarNr].SetActive(value: false);
			cars[activeCarNr].SetActive(value: true);
		}
		selectedCar = cars[activeCarNr].GetComponent<GarageCar>();
		if (carsInfo[Global.AvailableCarToCar(activeCarNr)].decal >= 0)
		{
			selectedCar.carRenderer.material.SetTexture("_Decal", CarsData.instance.decals[carsInfo[Global.AvailableCarToCar(activeCarNr)].decal]);
			selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
			selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
			selectedCar.carRenderer.material.SetColor("_DecalColor", CarsData.instance.decalColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].decalColor]);
		}
		else
		{
			selectedCar.carRenderer.material.SetTexture("_Decal", null);
			selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
			selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carsInfo[Global.AvailableCarToCar(activeCarNr)].color]);
		}
		UpdateStats();
		if (!carsInfo[Global.AvailableCarToCar(activeCarNr)].available)
		{
			SetAvailable(available: false);
		}
		else
		{
			SetAvailable(available: true);
			PrefsManager.instance.SavePrefs();
		}
		// Shows each arrow only when a neighbouring car exists, which also limits key input in
		// Update.
		if (activeCarNr == cars.Length - 1)
		{
			rArrow.SetActive(value: false);
		}
		else
		{
			rArrow.SetActive(value: true);
		}
		if (activeCarNr == 0)
		{
			lArrow.SetActive(value: false);
		}
		else
		{
			lArrow.SetActive(value: true);
		}
		// Reloads carsInfo from saved data after the refresh, so purchases or changes saved
		// elsewhere appear on the next read.
		carsInfo = new CarInfo[CarsData.instance.cars.Length - 1];
		for (int i = 0; i < carsInfo.Length; i++)
		{
			carsInfo[i] = CarInfo.Load(CarsData.instance.cars[i]);
		}
	}

	/// <summary>
	/// Saves the shown car as the active car and refreshes the top bar. It does nothing during the
	/// garage tutorial.
	/// </summary>
	public void SelectCar()
	{
		if (!GarageTutorial.instance.isGarageTutorial)
		{
			PrefsManager.prefsContainer.activeCarNr = activeCarNr;
			PrefsManager.instance.SavePrefs();
			selectBtn.SetActive(value: false);
			selectedBtn.SetActive(value: true);
			UpperBelt.instance.UpdateBelt();
		}
	}

    /// <summary>
    /// Checks the money balance against the car's price. With enough money it opens a confirm popup
    /// that calls BuyCar; otherwise it shows the shortfall, so a price of 5000 with 3200 money asks
    /// for 1800, and tags the shop visit.
    /// </summary>
    private void TryBuyCar()
    {
        Debug.Log((string)("+++Garagepane__TryBuyCar++" + activeCarNr));
        if (!GarageTutorial.instance.isGarageTutorial)
        {
            int num = CarsData.instance.availableCars[activeCarNr].price;
            if (ShopManager.instance.GetMoney() >= (decimal)num)
            {
                MenuController2.instance.ShowBuyPopup(TextsData.GetText("popupTitle_buy"), TextsData.GetText("insert_buy_car"), num, BuyCar);
            }
            else
            {
                MenuController2.instance.ShowNoMoneyPopup(Convert.ToInt32((decimal)num - ShopManager.instance.GetMoney()), num);
                Global.shopTrigger = "buyCarMissing";
            }
            _ = Convert.ToSingle(ShopManager.instance.GetMoney()) / Convert.ToSingle(num);
        }
    }

    /// <summary>
    /// Works like TryBuyCar but uses the premium balance and the premium price, and confirms
    /// through BuyCar2.
    /// </summary>
    private void TryBuyCarPremium()
    {
        Debug.Log((string)("+++Garagepane__TryBuyCar++" + activeCarNr));
        if (!GarageTutorial.instance.isGarageTutorial)
        {
            int num = CarsData.instance.availableCars[activeCarNr].premium;
            if (ShopManager.instance.GetPremium() >= (decimal)num)
            {
                MenuController2.instance.ShowBuyPopup2(TextsData.GetText("popupTitle_buy"), TextsData.GetText("insert_buy_car"), num, BuyCar2);
            }
            else
            {
                MenuController2.instance.ShowNoPremiumPopup(Convert.ToInt32((decimal)num - ShopManager.instance.GetPremium()));
                Global.shopTrigger = "buyCarMissing";
            }
            _ = Convert.ToSingle(ShopManager.instance.GetPremium()) / Convert.ToSingle(num);
        }
    }

    /// <summary>
    /// Clears the newPurchaseSoft flag, and the bossGrind flag when this car matches the locked id.
    /// Everything after that runs only if DebitBalance succeeds. On success it marks the car owned
    /// and saves it, raises the highest-bought records, selects the car and reruns
    /// CanAffordNextCar.
    /// </summary>
    private void BuyCar()
	{
		if (PlayerPrefs.GetInt("newPurchaseSoft", 0) != 0)
		{
			PlayerPrefs.SetInt("newPurchaseSoft", 0);
		}
		if (PrefsManager.prefsContainer.bossGrind && PrefsManager.prefsContainer.lockSwrveId == CarsData.instance.availableCars[activeCarNr].swrveId)
		{
			PrefsManager.prefsContainer.bossGrind = false;
			PrefsManager.instance.SavePrefs();
		}
		if (ShopManager.instance.DebitBalance(CarsData.instance.availableCars[activeCarNr].price))
		{
			UpperBelt.instance.UpdateBelt();
			carsInfo[Global.AvailableCarToCar(activeCarNr)].available = true;
			carsInfo[Global.AvailableCarToCar(activeCarNr)].Save();
			SetAvailable(available: true);
			// The records are compared in available order but stored as car indices, so each
			// comparison converts the stored value back first.
			if (activeCarNr > Global.CarToAvailableCar(PrefsManager.prefsContainer.highestCarBought))
			{
				PrefsManager.prefsContainer.highestCarBought = Global.AvailableCarToCar(activeCarNr);
				PrefsManager.instance.SavePrefs();			
			}
			if (activeCarNr > Global.CarToAvailableCar(PrefsManager.prefsContainer.highestCarBoughtGlobal))
			{
				PrefsManager.prefsContainer.highestCarBoughtGlobal = Global.AvailableCarToCar(activeCarNr);
				PrefsManager.instance.SavePrefs();			
			}
			SelectCar();
			SoundManager.instance.PlayBuyCarSound();
			int num = Convert.ToInt32(PlayerPrefs.GetInt("car_grind_time" + PrefsManager.prefsContainer.lockStage, 0) / 60f);
			int grindCount = PlayerPrefs.GetInt("car_grind_count" + PrefsManager.prefsContainer.lockStage, 0);
			_ = Convert.ToSingle(ShopManager.instance.GetMoney() + (decimal)CarsData.instance.availableCars[activeCarNr].price) / Convert.ToSingle(CarsData.instance.availableCars[activeCarNr].price);
			if (instance != null)
			{
				instance.CanAffordNextCar();
			}
		}
	}

	/// <summary>
	/// The premium-currency purchase. It follows BuyCar but debits the premium balance. For premium
	/// cars it also keeps the largest swrveId owned in highestPremiumCarOwned, which starts at -1.
	/// </summary>
	private void BuyCar2()
	{
		if (PlayerPrefs.GetInt("newPurchase", 0) != 0)
		{
			PlayerPrefs.SetInt("newPurchase", 0);
		}
		if (PrefsManager.prefsContainer.bossGrind && PrefsManager.prefsContainer.lockSwrveId == CarsData.instance.availableCars[activeCarNr].swrveId)
		{
			PrefsManager.prefsContainer.bossGrind = false;
			PrefsManager.instance.SavePrefs();
		}
		if (ShopManager.instance.DebitPremiumBalance(CarsData.instance.availableCars[activeCarNr].premium))
		{
			if (activeCarNr > Global.CarToAvailableCar(PrefsManager.prefsContainer.highestCarBoughtGlobal))
			{
				PrefsManager.prefsContainer.highestCarBoughtGlobal = Global.AvailableCarToCar(activeCarNr);
				PrefsManager.instance.SavePrefs();
			}
			UpperBelt.instance.UpdateBelt();
			carsInfo[Global.AvailableCarToCar(activeCarNr)].available = true;
			carsInfo[Global.AvailableCarToCar(activeCarNr)].Save();
			SetAvailable(available: true);
			if (activeCarNr > Global.CarToAvailableCar(PrefsManager.prefsContainer.highestCarBought))
			{
				PrefsManager.prefsContainer.highestCarBought = Global.AvailableCarToCar(activeCarNr);
				PrefsManager.instance.SavePrefs();			
			}
			SelectCar();
			SoundManager.instance.PlayBuyCarSound();
			if (CarsData.instance.availableCars[activeCarNr].premiumCar != 0)
			{
				int highestPremiumCar = PlayerPrefs.GetInt("highestPremiumCarOwned", -1);
				if (highestPremiumCar < CarsData.instance.availableCars[activeCarNr].swrveId)
				{
					PlayerPrefs.SetInt("highestPremiumCarOwned", CarsData.instance.availableCars[activeCarNr].swrveId);
				}
			}
			int num = Convert.ToInt32(PlayerPrefs.GetInt("car_grind_time" + PrefsManager.prefsContainer.lockStage, 0) / 60f);
			int grindCount = PlayerPrefs.GetInt("car_grind_count" + PrefsManager.prefsContainer.lockStage, 0);
			_ = Convert.ToSingle(ShopManager.instance.GetPremium() + (decimal)CarsData.instance.availableCars[activeCarNr].premium) / Convert.ToSingle(CarsData.instance.availableCars[activeCarNr].premium);
			if (instance != null)
			{
				instance.CanAffordNextCar();
			}
		}
	}
    /// <summary>
    /// Grants car CarNr, given as an available index, without any debit. It overwrites both
    /// highest-bought records with this car even when a higher car is owned. It records CarNr in
    /// AdCarSucess, which Open reads to grant the car again if it is not owned. SetAvailable
    /// refreshes the buttons for activeCarNr, the car on display.
    /// </summary>
    public void AdCar(int CarNr)
    {
        Debug.Log((string)("++GaragePanae_adCar==" +CarNr));
        UpperBelt.instance.UpdateBelt();
        carsInfo[Global.AvailableCarToCar(CarNr)].available = true;
        carsInfo[Global.AvailableCarToCar(CarNr)].Save(Global.AvailableCarToCar(CarNr));
        SetAvailable(available: true);
        SoundManager.instance.PlayBuyCarSound();
        PrefsManager.prefsContainer.highestCarBought = Global.AvailableCarToCar(CarNr);
        PrefsManager.instance.SavePrefs();
        PrefsManager.prefsContainer.highestCarBoughtGlobal = Global.AvailableCarToCar(CarNr);
        PrefsManager.instance.SavePrefs();
        PlayerPrefs.SetInt("AdCarSucess", CarNr);
    }
}
