/*
 * Shows and sells three upgrade tracks (speed, nitro and tank) for the car picked by
 * Global.AvailableCarToCar(GaragePane.instance.activeCarNr). UpdateStats reloads every car's saved
 * levels into carsInfo and turns them into percentages, bars, level sprites, stars and price
 * labels. Each TryUpgrade method chooses one of three outcomes: a free upgrade, a buy popup, or a
 * no-money popup. The matching Upgrade method then charges, raises the level, saves, and animates
 * through a Show method, which schedules UpdateStats. carsInfo and freeUpgradeCount are filled
 * only by UpdateStats, so it must run (OnEnable does this) before any Try or Show method.
 */
using UnityEngine;
using System;

/// <summary>
/// The active car index is read again at every lookup rather than stored once. If
/// GaragePane.instance.activeCarNr changes between two calls, the later call acts on the newly
/// active car.
/// </summary>
public class UpgradesController : MonoBehaviour
{
    //стрелочки
    public TextMesh speedText;
    public TextMesh nitroText;
    public TextMesh tankText;
    //набавка (синим)
    public TextMesh speedUpgrade;
    public TextMesh nitroUpgrade;
    public TextMesh tankUpgrade;
    // стоимость
    public TextMesh speedUpgradePrice;
    public TextMesh nitroUpgradePrice;
    public TextMesh tankUpgradePrice;
    //после (серым)
    public TextMesh speedWithUpgrade;
    public TextMesh nitroWithUpgrade;
    public TextMesh tankWithUpgrade;
    //полоска уровня
    public GameObject speedBar;
    public GameObject nitroBar;
    public GameObject tankBar;
    //картинки полоски
    public GameObject[] speedSprites;
    public GameObject[] nitroSprites;
    public GameObject[] tankSprites;
    //UI UPGRADE
    public GameObject[] speedUIUpgrade;
    public GameObject[] speedUIUpgraded;
    public GameObject[] nitroUIUpgrade;
    public GameObject[] nitroUIUpgraded;
    public GameObject[] tankUIUpgrade;
    public GameObject[] tankUIUpgraded;
    /// <summary>
    /// The Show methods hide these once a level reaches 3, and the code here never reactivates
    /// them.
    /// </summary>
    public GameObject buySpeedBtn;
    public GameObject buyNitroBtn;
    public GameObject buyTankBtn;
    //заполненные старс
    public GameObject[] speedStar;
    public GameObject[] nitroStar;
    public GameObject[] tankStar;
    public SpriteRenderer decalSkill;
    public SpriteRenderer[] carSkill;
    public SpriteRenderer upgradeSkill;
    /// <summary>
    /// Hidden while free upgrades remain and shown otherwise, by CheckFreeUpgrades.
    /// </summary>
    public GameObject[] btnCashIcon;
    /// <summary>
    /// A copy of DailyRewardData.instance.freeUpgradeCount taken by CheckFreeUpgrades. The Try
    /// methods decide between free and paid from this copy, so it is only as current as the last
    /// UpdateStats call.
    /// </summary>
    int freeUpgradeCount;
    void Start()
    {
    }

    /// <summary>
    /// Saved upgrade levels for each car, indexed by the AvailableCarToCar result. It stays null
    /// until UpdateStats first runs, and each UpdateStats call replaces it with freshly loaded
    /// objects.
    /// </summary>
    CarInfo[] carsInfo;
    /// <summary>
    /// Stops any tween still running on the first four sprites of each track. It restores them to
    /// full scale and full opacity before UpdateStats decides which one stays visible.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < 4; i++)
        {
            iTween.Stop(speedSprites[i]);
            iTween.Stop(nitroSprites[i]);
            iTween.Stop(tankSprites[i]);
            speedSprites[i].transform.localScale = new Vector3(1f, 1f, 1f);
            iTween.FadeTo(speedSprites[i], iTween.Hash("alpha", 1f, "time", 0f));
            nitroSprites[i].transform.localScale = new Vector3(1f, 1f, 1f);
            iTween.FadeTo(nitroSprites[i], iTween.Hash("alpha", 1f, "time", 0f));
            tankSprites[i].transform.localScale = new Vector3(1f, 1f, 1f);
            iTween.FadeTo(tankSprites[i], iTween.Hash("alpha", 1f, "time", 0f));
        }
        // Must come before the checks below, because they read carsInfo, which UpdateStats builds.
        UpdateCarInfo();

        if (!(carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed < 3 && CarsData.instance.cars[Global.AvailableCarToCar(Global.AvailableCarToCar(GaragePane.instance.activeCarNr))].upgradeSpeedPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed] <= ShopManager.instance.GetMoney() && speedUIUpgrade[0].activeSelf))
        {
            if (!(carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro < 3 && CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeNitroPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro] <= ShopManager.instance.GetMoney() && nitroUIUpgrade[0].activeSelf))
            {
                if (!(carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity < 3 && CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeTankPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity] <= ShopManager.instance.GetMoney() && tankUIUpgrade[0].activeSelf)) { }
            }
        }
    }
    /// <summary>
    /// Syncs the cached count with DailyRewardData and toggles every cash icon together: all hidden
    /// when the count is above zero, all shown at zero or below.
    /// </summary>
    public void CheckFreeUpgrades() 
    {
        freeUpgradeCount = DailyRewardData.instance.freeUpgradeCount;
        if (freeUpgradeCount > 0)
        {
            for (int i = 0; i < btnCashIcon.Length; i++)
            {
                btnCashIcon[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < btnCashIcon.Length; i++)
            {
                btnCashIcon[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Public entry that only forwards to UpdateStats.
    /// </summary>
    public void UpdateCarInfo()
    {
        UpdateStats();
    }

    /// <summary>
    /// Does nothing once the speed level has reached upgradeCounts. Otherwise it sets up
    /// GaragePane's purchase fields and then applies a free upgrade, offers a buy popup, or reports
    /// the shortfall. For example, with a price of 500 and 320 money, the no-money popup receives
    /// 180 and 500.
    /// </summary>
    private void TryUpgradeSpeed()
    {
        Debug.Log("++UpgradesController_TryUpdateCarInfo");
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed < CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeCounts)
        {
            // The shared GaragePane fields are reset for every attempt; upgradeType is 1 here, 2
            // for nitro and 3 for tank.
            GaragePane.instance.eventPurchaseShowed = false;
            GaragePane.instance.eventPremiumPrice = 0;
            GaragePane.instance.upgradeType = 1;
            // isFreeUpgrade is set before UpgradeSpeed runs so that it skips the debit. The cached
            // freeUpgradeCount is not lowered here; it is refreshed when the UpdateStats scheduled
            // by ShowSpeedUpgrade runs.
            if (freeUpgradeCount > 0)
            {
                GaragePane.instance.isFreeUpgrade = true;
                DailyRewardData.instance.DecreaseFreeUpgrade();
                UpgradeSpeed();
            }
            else
            {
                // The price is indexed by the current level, so a car at level 0 pays element 0,
                // the price of its first upgrade.
                int upgradePrice = CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeSpeedPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed];
                if (ShopManager.instance.GetMoney() >= upgradePrice)
                {
                    // Nothing is charged here. UpgradeSpeed is passed to the popup as its
                    // callback, and the debit happens only inside it.
                    MenuController2.instance.ShowBuyPopup(TextsData.GetText("popupTitle_buy"), TextsData.GetText("insert_upgrade_speed"), upgradePrice, UpgradeSpeed);
                }
                else
                {
                    MenuController2.instance.ShowNoMoneyPopup(Convert.ToInt32(upgradePrice - ShopManager.instance.GetMoney()), upgradePrice);
                    Global.shopTrigger = "buyUpgradeMissing";
                }
            }
        }
    }
    /// <summary>
    /// Performs a speed upgrade that was already approved, either free or confirmed in the popup.
    /// It reads the active car again, so it applies to whichever car is active at the time it runs.
    /// </summary>
    private void UpgradeSpeed()
    {
        if (!GaragePane.instance.isFreeUpgrade)
        {
            // A paid purchase also clears the "newPurchaseSoft" preference whenever it holds a
            // nonzero value.
            if (PlayerPrefs.GetInt("newPurchaseSoft", 0) != 0)
            {
                PlayerPrefs.SetInt("newPurchaseSoft", 0);
            }
            // The debit has to happen before the level is raised, because the price is indexed by
            // the current level. At level 1, price[1] is charged and then the level becomes 2;
            // reversing the order would charge price[2].
            ShopManager.instance.DebitBalance(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeSpeedPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed]);
        }
        UpperBelt.instance.UpdateBelt();
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed++;
        // The new level is saved right away, because the next UpdateStats rebuilds carsInfo from
        // saved data and would otherwise lose the increment.
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
        ShowSpeedUpgrade();
        // The flag is cleared so the next attempt is charged unless its Try method sets the flag
        // again.
        GaragePane.instance.isFreeUpgrade = false;
    }

    /// <summary>
    /// Same flow as TryUpgradeSpeed for the nitro level, with upgradeType 2 and the nitro price
    /// table and popup text.
    /// </summary>
    private void TryUpgradeNitro()
    {
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro < CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeCounts)
        {
            GaragePane.instance.eventPurchaseShowed = false;
            GaragePane.instance.eventPremiumPrice = 0;
            GaragePane.instance.upgradeType = 2;
            if (freeUpgradeCount > 0)
            {
                GaragePane.instance.isFreeUpgrade = true;
                DailyRewardData.instance.DecreaseFreeUpgrade();
                UpgradeNitro();
            }
            else
            {
                int upgradePrice = CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeNitroPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro];
                if (ShopManager.instance.GetMoney() >= upgradePrice)
                {
                    MenuController2.instance.ShowBuyPopup(TextsData.GetText("popupTitle_buy"), TextsData.GetText("insert_upgrade_nitro"), upgradePrice, UpgradeNitro);
                }
                else
                {
                    MenuController2.instance.ShowNoMoneyPopup(Convert.ToInt32(upgradePrice - ShopManager.instance.GetMoney()), upgradePrice);
                    Global.shopTrigger = "buyUpgradeMissing";
                }
            }
        }
    }
    /// <summary>
    /// Mirrors UpgradeSpeed for nitro: any debit uses the price at the pre-increment level, then
    /// the level rises, is saved and animated, and the free flag is cleared.
    /// </summary>
    private void UpgradeNitro()
    {
        if (!GaragePane.instance.isFreeUpgrade)
        {
            if (PlayerPrefs.GetInt("newPurchaseSoft", 0) != 0)
            {
                PlayerPrefs.SetInt("newPurchaseSoft", 0);
            }
            ShopManager.instance.DebitBalance(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeNitroPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro]);
        }
        UpperBelt.instance.UpdateBelt();
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro++;
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
        ShowNitroUpgrade();
        GaragePane.instance.isFreeUpgrade = false;
    }

    /// <summary>
    /// Same flow as TryUpgradeSpeed for the tank, with upgradeType 3. Here carsInfo's tankCapacity
    /// is the upgrade level, compared with upgradeCounts and used as an index, not a capacity.
    /// </summary>
    private void TryUpgradeTank()
    {
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity < CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeCounts)
        {
            GaragePane.instance.eventPurchaseShowed = false;
            GaragePane.instance.eventPremiumPrice = 0;
            GaragePane.instance.upgradeType = 3;
            if (freeUpgradeCount > 0)
            {
                GaragePane.instance.isFreeUpgrade = true;
                DailyRewardData.instance.DecreaseFreeUpgrade();
                UpgradeTank();
            }
            else
            {
                int upgradePrice = CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeTankPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity];
                if (ShopManager.instance.GetMoney() >= upgradePrice)
                {
                    MenuController2.instance.ShowBuyPopup(TextsData.GetText("popupTitle_buy"), TextsData.GetText("insert_upgrade_gas_tank"), upgradePrice, UpgradeTank);
                }
                else
                {
                    MenuController2.instance.ShowNoMoneyPopup(Convert.ToInt32(upgradePrice - ShopManager.instance.GetMoney()), upgradePrice);
                    Global.shopTrigger = "buyUpgradeMissing";
                }
            }
        }
    }
    /// <summary>
    /// Mirrors UpgradeSpeed for the tank level, again charging the price at the level held before
    /// the increment.
    /// </summary>
    private void UpgradeTank()
    {
        if (!GaragePane.instance.isFreeUpgrade)
        {
            if (PlayerPrefs.GetInt("newPurchaseSoft", 0) != 0)
            {
                PlayerPrefs.SetInt("newPurchaseSoft", 0);
            }
            ShopManager.instance.DebitBalance(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeTankPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity]);
        }
        UpperBelt.instance.UpdateBelt();
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity++;
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
        ShowTankUpgrade();
        GaragePane.instance.isFreeUpgrade = false;
    }
    /// <summary>
    /// Animates the step from the old level sprite to the new one. It needs a level of at least 1,
    /// which holds right after UpgradeSpeed, and speedSprites longer than the level. At level 2,
    /// sprite 1 grows to double size over 1 s while fading out over 0.6 s, and sprite 2 jumps to
    /// 0.01 scale, turns fully opaque and grows to full size over 1 s.
    /// </summary>
    public void ShowSpeedUpgrade()
    {
        // The cutoff is a fixed 3, not upgradeCounts.
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed >= 3)
        {
            buySpeedBtn.SetActive(false);
        }
        GameObject last = speedSprites[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed - 1];
        GameObject current = speedSprites[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed];
        iTween.ScaleTo(last, iTween.Hash("x", 2f, "y", 2f, "z", last.transform.localScale.z, "time", 1f));
        iTween.FadeTo(last, iTween.Hash("alpha", 0f, "time", 0.6f));
        current.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        iTween.FadeTo(current, iTween.Hash("alpha", 1f, "time", 0f));
        iTween.ScaleTo(current, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 1f));
        // Invoke finds the method by its name string, so renaming UpdateStats would silently stop
        // this refresh. When UpdateStats runs, it resets the sprite scales and alphas to the
        // settled state for the new level.
        Invoke("UpdateStats", 0.5f);
    }
    /// <summary>
    /// Nitro version of ShowSpeedUpgrade, with the same sprite indexing requirements.
    /// </summary>
    public void ShowNitroUpgrade()
    {
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro >= 3)
        {
            buyNitroBtn.SetActive(false);
        }
        GameObject last = nitroSprites[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro - 1];
        GameObject current = nitroSprites[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro];
        iTween.ScaleTo(last, iTween.Hash("x", 2f, "y", 2f, "z", last.transform.localScale.z, "time", 1f));
        iTween.FadeTo(last, iTween.Hash("alpha", 0f, "time", 0.6f));
        current.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        iTween.FadeTo(current, iTween.Hash("alpha", 1f, "time", 0f));
        iTween.ScaleTo(current, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 1f));
        Invoke("UpdateStats", 0.5f);
    }
    /// <summary>
    /// Tank version of ShowSpeedUpgrade; the delay before UpdateStats is 0.6 s instead of 0.5 s.
    /// </summary>
    public void ShowTankUpgrade()
    {
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity >= 3)
        {
            buyTankBtn.SetActive(false);
        }
        GameObject last = tankSprites[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity - 1];
        GameObject current = tankSprites[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity];
        iTween.ScaleTo(last, iTween.Hash("x", 2f, "y", 2f, "z", last.transform.localScale.z, "time", 1f));
        iTween.FadeTo(last, iTween.Hash("alpha", 0f, "time", 0.6f));
        current.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        iTween.FadeTo(current, iTween.Hash("alpha", 1f, "time", 0f));
        iTween.ScaleTo(current, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 1f));
        Invoke("UpdateStats", 0.6f);
    }

    /// <summary>
    /// Rebuilds every display of the active car from saved data. The steps are: refresh the free
    /// count, reload carsInfo, sum the upgrade fractions, compute the percentages, then set the
    /// bars, sprites, labels, stars and skill sprites.
    /// </summary>
    public void UpdateStats()
    {
        // Must run first, because the price labels below read freeUpgradeCount.
        CheckFreeUpgrades();
        // The array is one shorter than CarsData.instance.cars, so the last car entry is never
        // loaded. AvailableCarToCar therefore has to return an index below cars.Length - 1.
        carsInfo = new CarInfo[CarsData.instance.cars.Length - 1];
        for (int j = 0; j < carsInfo.Length; j++)
        {
            carsInfo[j] = CarInfo.Load(CarsData.instance.cars[j]);
        }
        // Sums the per-level fractions already bought. With upgradeSpeedAdd {0.1, 0.15, 0.2} and a
        // speed level of 2, speedAdd becomes 0.25.
        float speedAdd = 0;
        float nitroAdd = 0;
        float tankAdd = 0;
        for (int i = 0; i < carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed; i++)
        {
            speedAdd += CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeSpeedAdd[i];
        }
        for (int i = 0; i < carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro; i++)
        {
            nitroAdd += CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeNitroAdd[i];
        }
        for (int i = 0; i < carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity; i++)
        {
            tankAdd += CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeTankAdd[i];
        }

        // Speed and nitro scale their base value by (1 + total fraction), then divide by a fixed
        // constant and floor. With maxSpeed 150 and speedAdd 0.25: 187.5 / 196 * 100 = 95.66,
        // which gives 95.
        float speedValue = Mathf.Floor(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].maxSpeed * (1 + speedAdd) / 196f * 100f);
        float nitroValue = Mathf.Floor(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitroTime * (1 + nitroAdd) / 9.7f * 100f);
        // The tank adds its summed amounts to the base capacity instead of multiplying. Here
        // cars[...].tankCapacity is the base value from CarsData, not the saved level.
        float tankValue = Mathf.Floor((CarsData.instance.cars[ Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity + tankAdd) / Global.maxTankCapacity * 100f);


        speedText.text = speedValue.ToString();
        nitroText.text = nitroValue.ToString();
        tankText.text = tankValue.ToString();
        // nitroBar and tankBar take their y and z scale from speedBar, not from themselves.
        speedBar.transform.localScale = new Vector3(speedValue / 100f, speedBar.transform.localScale.y, speedBar.transform.localScale.z);
        nitroBar.transform.localScale = new Vector3(nitroValue / 100f, speedBar.transform.localScale.y, speedBar.transform.localScale.z);
        tankBar.transform.localScale = new Vector3(tankValue / 100f, speedBar.transform.localScale.y, speedBar.transform.localScale.z);
        // Restores the x and y scale left over from a Show animation, and leaves only the sprite
        // whose index equals the level visible.
        for (int i = 0; i < speedSprites.Length; i++)
        {
            speedSprites[i].transform.localScale = new Vector3(1f, 1f, speedSprites[i].transform.localScale.z);
            if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed == i)
                iTween.FadeTo(speedSprites[i], iTween.Hash("alpha", 1f, "time", 0f));
            else
                iTween.FadeTo(speedSprites[i], iTween.Hash("alpha", 0f, "time", 0f));
        }
        // When the level is at or beyond the sprite count, only the last sprite is shown.
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed >= speedSprites.Length)
        {
            for (int i = 0; i < speedSprites.Length; i++)
            {
                iTween.FadeTo(speedSprites[i], iTween.Hash("alpha", 0f, "time", 0f));
            }
            iTween.FadeTo(speedSprites[speedSprites.Length - 1], iTween.Hash("alpha", 1f, "time", 0f));
        }
        // Maxed branch: the upgrade UI is hidden, the upgraded UI is shown, and the "with upgrade"
        // text repeats the current value.
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed >= CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeCounts)
        {
            iTween.FadeTo(speedSprites[speedSprites.Length - 1], iTween.Hash("alpha", 1f, "time", 0f));
            for (int i = 0; i < speedUIUpgrade.Length; i++)
            {
                speedUIUpgrade[i].SetActive(false);
            }
            for (int i = 0; i < speedUIUpgraded.Length; i++)
            {
                speedUIUpgraded[i].SetActive(true);
            }
            speedWithUpgrade.text = speedValue.ToString();
        }
        else
        {
            // Both counts were copied from DailyRewardData at the top of this method, so they
            // agree here. A value above 1 uses the plural formatted text, and exactly 1 uses the
            // singular text.
            if (freeUpgradeCount > 0)
            {
                if(DailyRewardData.instance.freeUpgradeCount > 1)
                {
                    speedUpgradePrice.text = string.Format(TextsData.GetText("free_upgrades"), freeUpgradeCount);
                }
                else
                {
                    speedUpgradePrice.text = TextsData.GetText("free_upgrade");
                }
            }
            else
            {
                speedUpgradePrice.text = Global.NumbersDivider(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeSpeedPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed]);
            }
            // The increment applies the next level's fraction to the base maxSpeed only. With
            // maxSpeed 150 and a next fraction of 0.2: 30 / 196 * 100 = 15.3, which rounds to 15.
            speedUpgrade.text = "+ " + Mathf.Round(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].maxSpeed * CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeSpeedAdd[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed] / 196f * 100f);


            for (int i = 0; i < speedUIUpgrade.Length; i++)
            {
                speedUIUpgrade[i].SetActive(true);
            }
            for (int i = 0; i < speedUIUpgraded.Length; i++)
            {
                speedUIUpgraded[i].SetActive(false);
            }
            // This is the floored current value plus the separately rounded increment; it is not
            // recomputed from the new total. In the example: 95 + 15 = 110.
            speedWithUpgrade.text = (speedValue + Mathf.Round(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].maxSpeed * CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeSpeedAdd[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed] / 196f * 100f)).ToString();
        }
        // Same sprite, label and UI logic as speed, applied to nitro and using nitroTime with the
        // constant 9.7 in place of maxSpeed and 196.
        for (int i = 0; i < nitroSprites.Length; i++)
        {
            nitroSprites[i].transform.localScale = new Vector3(1f, 1f, nitroSprites[i].transform.localScale.z);
            if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro == i)
                iTween.FadeTo(nitroSprites[i], iTween.Hash("alpha", 1f, "time", 0f));
            else
                iTween.FadeTo(nitroSprites[i], iTween.Hash("alpha", 0f, "time", 0f));
        }
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro >= nitroSprites.Length)
        {
            for (int i = 0; i < nitroSprites.Length; i++)
            {
                iTween.FadeTo(nitroSprites[i], iTween.Hash("alpha", 0f, "time", 0f));
            }
            iTween.FadeTo(nitroSprites[nitroSprites.Length - 1], iTween.Hash("alpha", 1f, "time", 0f));
        }
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro >= CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeCounts)
        {
            // Unlike the other two tracks, the maxed nitro branch also activates the last sprite's
            // GameObject.
            nitroSprites[nitroSprites.Length - 1].SetActive(true);
            iTween.FadeTo(nitroSprites[nitroSprites.Length - 1], iTween.Hash("alpha", 1f, "time", 0f));
            for (int i = 0; i < nitroUIUpgrade.Length; i++)
            {
                nitroUIUpgrade[i].SetActive(false);
            }
            for (int i = 0; i < nitroUIUpgraded.Length; i++)
            {
                nitroUIUpgraded[i].SetActive(true);
            }
            nitroWithUpgrade.text = nitroValue.ToString();
        }
        else
        {
            if (freeUpgradeCount > 0)
            {
                if (DailyRewardData.instance.freeUpgradeCount > 1)
                {
                    nitroUpgradePrice.text = string.Format(TextsData.GetText("free_upgrades"), freeUpgradeCount);
                }
                else
                {
                    nitroUpgradePrice.text = TextsData.GetText("free_upgrade");
                }
            }
            else
            {
                nitroUpgradePrice.text = Global.NumbersDivider(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeNitroPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro]);
            }
            nitroUpgrade.text = "+ " + Mathf.Round(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitroTime * CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeNitroAdd[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro] / 9.7f * 100f);

            for (int i = 0; i < nitroUIUpgrade.Length; i++)
            {
                nitroUIUpgrade[i].SetActive(true);
            }
            for (int i = 0; i < nitroUIUpgraded.Length; i++)
            {
                nitroUIUpgraded[i].SetActive(false);
            }
            nitroWithUpgrade.text = ((float)(nitroValue + Mathf.Round(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitroTime * CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeNitroAdd[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro] / 9.7f * 100f))).ToString();
        }
        // Same logic again for the tank level.
        for (int i = 0; i < tankSprites.Length; i++)
        {
            tankSprites[i].transform.localScale = new Vector3(1f, 1f, tankSprites[i].transform.localScale.z);
            if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity == i)
                iTween.FadeTo(tankSprites[i], iTween.Hash("alpha", 1f, "time", 0f));
            else
                iTween.FadeTo(tankSprites[i], iTween.Hash("alpha", 0f, "time", 0f));
        }
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity >= tankSprites.Length)
        {
            for (int i = 0; i < tankSprites.Length; i++)
            {
                iTween.FadeTo(tankSprites[i], iTween.Hash("alpha", 0f, "time", 0f));
            }
            iTween.FadeTo(tankSprites[tankSprites.Length - 1], iTween.Hash("alpha", 1f, "time", 0f));
        }
        if (carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity >= CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeCounts)
        {
            iTween.FadeTo(tankSprites[tankSprites.Length - 1], iTween.Hash("alpha", 1f, "time", 0f));
            for (int i = 0; i < tankUIUpgrade.Length; i++)
            {
                tankUIUpgrade[i].SetActive(false);
            }
            for (int i = 0; i < tankUIUpgraded.Length; i++)
            {
                tankUIUpgraded[i].SetActive(true);
            }
            tankWithUpgrade.text = tankValue.ToString();
        }
        else
        {
            if (freeUpgradeCount > 0)
            {
                if (DailyRewardData.instance.freeUpgradeCount > 1)
                {
                    tankUpgradePrice.text = string.Format(TextsData.GetText("free_upgrades"), freeUpgradeCount);
                }
                else
                {
                    tankUpgradePrice.text = TextsData.GetText("free_upgrade");
                }
            }
            else
            {
                tankUpgradePrice.text = Global.NumbersDivider(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeTankPrice[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity]);
            }
            // The tank increment is the next level's absolute amount over Global.maxTankCapacity.
            // For example, 10 / 80 * 100 = 12.5, and Mathf.Round gives 12 because halves round to
            // the even number.
            tankUpgrade.text = "+ " + Mathf.Round(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeTankAdd[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity] / Global.maxTankCapacity * 100f);

            for (int i = 0; i < tankUIUpgrade.Length; i++)
            {
                tankUIUpgrade[i].SetActive(true);
            }
            for (int i = 0; i < tankUIUpgraded.Length; i++)
            {
                tankUIUpgraded[i].SetActive(false);
            }

            tankWithUpgrade.text = (tankValue + Mathf.Round(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].upgradeTankAdd[carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity] / Global.maxTankCapacity * 100f)).ToString();
        }

        // The loops below light one star per level starting from index 0, so a level above the
        // star array length would index past its end.
        for (int i = 0; i < 3; i++)
        {
            speedStar[i].SetActive(false);
            nitroStar[i].SetActive(false);
            tankStar[i].SetActive(false);
        }
        for (int i = 0; i < carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].speed; i++)
        {
            speedStar[i].SetActive(true);
        }
        for (int i = 0; i < carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].nitro; i++)
        {
            nitroStar[i].SetActive(true);
        }
        for (int i = 0; i < carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].tankCapacity; i++)
        {
            tankStar[i].SetActive(true);
        }
        // Copies the skill sprites GaragePane currently shows. GaragePane's carSkill must be at
        // least as long as this carSkill array.
        decalSkill.sprite = GaragePane.instance.decalSkill.sprite;
        for (int i = 0; i < carSkill.Length; i++)
        {
            carSkill[i].sprite = GaragePane.instance.carSkill[i].sprite;
        }
        string specialType = CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].specialType;
        // A car whose special skill is locked shows unknownSkill. An unlocked car picks a sprite
        // by its specialType string.
        if (CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].specialUnlocked)
        {
            // A specialType matching none of these cases leaves upgradeSkill showing whatever
            // sprite it had before.
            switch (specialType)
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
        else
        {
            upgradeSkill.sprite = SpritesContainer.instance.unknownSkill;
        }

    }
}
