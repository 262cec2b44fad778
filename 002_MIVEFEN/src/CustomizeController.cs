/*
 * Lets the player change the active garage car's paint, decal and decal color, previewing each
 * choice on the car's material and storing it in that car's CarInfo. OnEnable loads all CarInfo,
 * reads the car's current choices and applies them. The Next and Previous methods step an index
 * and call SelectColor or SelectDecal, which update arrows, pagination, buttons and material
 * values. A purchase goes from TryBuyDecal to BuyDecal, the popup callback, and then to
 * FinishBuyDecal. While GarageTutorial.isCustomizeTutorial is set, only the tutorial's expected
 * step is accepted and saves are skipped.
 */
using UnityEngine;
using System;

public class CustomizeController : MonoBehaviour {
	
    public static CustomizeController instance;
    public GameObject lArrowColor;
    public GameObject rArrowColor;
    public GameObject lArrowDecal;
    public GameObject rArrowDecal;
    public GameObject lArrowDecalColor;
    public GameObject rArrowDecalColor;
	
	public GameObject decalsBuyBtn;
	public GameObject decalsBuyPremiumBtn;
	public GameObject decalsEquipBtn;
	
    public GameObject colorBall;

    public Material colorBallMat;
    public GameObject decalColorBall;
    public SpriteRenderer decalBall;
    public Sprite[] decalsSprite;
	
	public GameObject buyDecal;
	public GameObject buyPremiumDecal;
	public GameObject selectBtn;
	public GameObject selectedBtn;
	
	public TextMesh BuyDecalBtnPrice;
	public TextMesh BuyDecalPremiumBtnPrice;
	
    public SpriteRenderer[] pagination;
    public SpriteRenderer decalSkill;
    public TextMesh decalSkillText;

    float price;

    /// <summary>
    /// One CarInfo per CarsData.cars entry except the last, rebuilt by RefreshCarInfo. It is
    /// indexed by car index, not by available-car number.
    /// </summary>
    CarInfo[] carsInfo;

    /// <summary>
    /// A decal index of -1 means no decal. Pagination slot i+1 belongs to decal i, so slot 0 stands
    /// for "none".
    /// </summary>
    int selectedColorIndex;
    int selectedDecalIndex;
    int selectedDecalColorIndex;

    int colorsNum;
    int decalsNum;

    int activeCarNr;
    GarageCar selectedCar;

    int startColor;
    
    void OnEnable()
    {
        RefreshCarInfo();
        colorBallMat = colorBall.GetComponent<Renderer>().material;

        // Prefs hold an available-car number; AvailableCarToCar turns it into the index used by
        // carsInfo and GaragePane.cars.
        activeCarNr = Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr);

        selectedColorIndex = carsInfo[activeCarNr].color;
        startColor = selectedColorIndex;
        selectedDecalIndex = carsInfo[activeCarNr].decal;
        selectedDecalColorIndex = carsInfo[activeCarNr].decalColor;
        selectedCar = GaragePane.instance.cars[activeCarNr].GetComponent<GarageCar>();

        colorsNum = CarsData.instance.colors.Length;
        decalsNum = CarsData.instance.decals.Length;

        if(selectedColorIndex>=0) SelectColor();
        SelectDecal();
        GaragePane.instance.UpdateCarText();
    }
	
	void OnDisable()
	{
		if(GaragePane.instance != null) GaragePane.instance.CanAffordNextCar();
	}

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        // Menu keys step decals only when the matching arrow is shown and no popup is open.
        // SelectDecal hides the arrows at the ends of the range.
        if (MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.MenuLeft) && lArrowDecal.activeSelf == true)
        {
            if(!MenuController2.instance.IsAnyPopupEnabled())
            {
                PreviousDecal();
            }
        }
        else if (MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.MenuRight) && rArrowDecal.activeSelf == true)
        {
            if(!MenuController2.instance.IsAnyPopupEnabled())
            {
                NextDecal();
            }
        }
    }
	
	void OnDestroy()
	{
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}

    /// <summary>
    /// Hides the left arrow at the first color and the right arrow at the last, so the arrows
    /// cannot step outside the colors array.
    /// </summary>
    public void SelectColor()
    {
        if (selectedColorIndex == 0)
        {
            lArrowColor.SetActive(false);
            rArrowColor.SetActive(true);
        }
        else if (selectedColorIndex == colorsNum - 1)
        {
            lArrowColor.SetActive(true);
            rArrowColor.SetActive(false);
        }
        else
        {
            lArrowColor.SetActive(true);
            rArrowColor.SetActive(true);
        }
		
		// Paint and specular color go to the car material, and the paint color also goes to the
		// preview ball. The index is then stored in CarInfo, which is saved only outside the
		// tutorial.
		selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[selectedColorIndex]);
		selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[selectedColorIndex]);
		colorBallMat.SetColor("_Color", CarsData.instance.colors[selectedColorIndex]);
		
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].color = selectedColorIndex;
        if (!GarageTutorial.instance.isCustomizeTutorial) carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
    }

    public void SelectDecal()
    {
        // Decal indexes run from -1 (none) to decalsNum-1, so the left arrow hides at -1 rather
        // than at 0.
        if (selectedDecalIndex == -1)
        {
            lArrowDecal.SetActive(false);
            rArrowDecal.SetActive(true);
        }
        else if (selectedDecalIndex == decalsNum - 1)
        {
            lArrowDecal.SetActive(true);
            rArrowDecal.SetActive(false);
        }
        else
        {
            lArrowDecal.SetActive(true);
            rArrowDecal.SetActive(true);
        }

        if (selectedDecalColorIndex == 0)
        {
            lArrowDecalColor.SetActive(false);
            rArrowDecalColor.SetActive(true);
        }			
        else if (selectedDecalColorIndex == colorsNum - 1)
        {
            lArrowDecalColor.SetActive(true);
            rArrowDecalColor.SetActive(false);
        }
        else
        {
            lArrowDecalColor.SetActive(true);
            rArrowDecalColor.SetActive(true);
        }
		
		// The selected slot gets sprite 0 for "none" or a soft-currency decal, and sprite 3 for a
		// premium decal. The loop gives the other decal slots sprite 1 for soft and 2 for premium.
		// Example: with decal 0 soft and decal 1 premium, selecting decal 1 gives slot 1 sprite 1
		// and slot 2 sprite 3. Slot 0 changes only when -1 is selected or left.
		if(selectedDecalIndex == -1) pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[0];
		else if(DecalsData.instance.currency[selectedDecalIndex] == 0) pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[0];
		else pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[3];
		
		// Reads currency[i] for i up to pagination.Length-2, so DecalsData.currency must have at
		// least that many entries.
		for(int i = 0; i < pagination.Length -1; i++)
		{
			if(DecalsData.instance.currency[i] == 0 && i != selectedDecalIndex) pagination[i + 1].sprite = GaragePane.instance.paginationSprite[1];
			else if(i != selectedDecalIndex) pagination[i + 1].sprite = GaragePane.instance.paginationSprite[2];
		}
        

        // A negative decal index takes the else branch and clears the decal texture.
        if (selectedDecalIndex >= 0 && selectedColorIndex < CarsData.instance.decalColors.Length)
        {
            selectedCar.carRenderer.material.SetTexture("_Decal", CarsData.instance.decals[selectedDecalIndex]);
        }
        else
        {
            selectedCar.carRenderer.material.SetTexture("_Decal", null);
        }
		selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[selectedColorIndex]);
		selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[selectedColorIndex]);
        selectedCar.carRenderer.material.SetColor("_DecalColor", CarsData.instance.decalColors[selectedDecalColorIndex]);
        // A zero-time tween sets the decal color ball at once.
        iTween.ColorTo(decalColorBall, iTween.Hash("color", CarsData.instance.decalColors[selectedDecalColorIndex], "time", 0f, "easetype", "linear"));
		
		// The equipped check comes first, so an equipped decal always shows "selected". After
		// that, "none", owned or zero-price decals show "select". Otherwise a buy button appears
		// for soft currency (currency 0) or premium.
		if(carsInfo[activeCarNr].decal == selectedDecalIndex)
		{
			selectedBtn.SetActive(true);
			selectBtn.SetActive(false);
			
			buyDecal.SetActive(false);
			buyPremiumDecal.SetActive(false);
		}
		
		else if(selectedDecalIndex == -1 || carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decals[selectedDecalIndex] || CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex] == 0)
		{
			selectedBtn.SetActive(false);
			selectBtn.SetActive(true);
			
			buyDecal.SetActive(false);
			buyPremiumDecal.SetActive(false);
		}
		
		else if(DecalsData.instance.currency[selectedDecalIndex] == 0)
		{
			selectedBtn.SetActive(false);
			selectBtn.SetActive(false);
			
			buyDecal.SetActive(true);
			buyPremiumDecal.SetActive(false);
			
            // During the tutorial the price reads free; TryBuyDecal at step 14 then finishes
            // without debiting.
            if (GarageTutorial.instance.isCustomizeTutorial)
            {
                BuyDecalBtnPrice.text = TextsData.GetText("price_free");
            }
            else
            {
                BuyDecalBtnPrice.text = Global.NumbersDivider(CarsData.instance.cars[activeCarNr].decalPrice[selectedDecalIndex]);
            }
    }
		else
		{
			selectedBtn.SetActive(false);
			selectBtn.SetActive(false);
			
			buyDecal.SetActive(false);
			buyPremiumDecal.SetActive(true);
			
			BuyDecalPremiumBtnPrice.text = Global.NumbersDivider(CarsData.instance.cars[activeCarNr].decalPrice[selectedDecalIndex]);
		}
		
        // Extra time takes precedence over the cash modifier. Cash is shown as a percentage bonus:
        // a modifier of 1.25 displays 25.
        if (selectedDecalIndex >= 0)
        {
            if (DecalsData.instance.extraTime[selectedDecalIndex] > 0)
            {
                decalSkill.sprite = SpritesContainer.instance.extraTime;
                decalSkillText.text = string.Format(TextsData.GetText("decal_skill_extraTime"), DecalsData.instance.extraTime[selectedDecalIndex]);
            }
            else if (DecalsData.instance.cashModifier[selectedDecalIndex] > 0)
            {
                decalSkill.sprite = SpritesContainer.instance.cashMultiplier;
                decalSkillText.text = string.Format(TextsData.GetText("decal_skill_cash"), Convert.ToInt32((DecalsData.instance.cashModifier[selectedDecalIndex] - 1) * 100));
            }
            else
            {
                decalSkill.sprite = SpritesContainer.instance.emptySkill;
                decalSkillText.text = TextsData.GetText("decal_skill_locked");
            }
        }
        else
        {
            decalSkill.sprite = SpritesContainer.instance.emptySkill;
            decalSkillText.text = TextsData.GetText("decal_skill_locked");
        }
	
        // Only the decal color is stored here. Browsing decals does not change the equipped decal,
        // which is set by FinishBuyDecal, EquipDecal or SelectDecal(int).
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalColor = selectedDecalColorIndex;
        if (!GarageTutorial.instance.isCustomizeTutorial) carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
	}

    /// <summary>
    /// During the customize tutorial this works only at step 9, and then the tutorial moves on to
    /// the decal view.
    /// </summary>
    public void NextColor()
    {
        if (!GarageTutorial.instance.isCustomizeTutorial || GarageTutorial.instance.step == 9) 
        {
            selectedColorIndex++;
            SelectColor();

            if (GarageTutorial.instance.step == 9) GarageTutorial.instance.ShowDecal();
        }
    }

    public void PreviousColor()
    {
        if(!GarageTutorial.instance.isCustomizeTutorial && !GarageTutorial.instance.isCustomizeTutorial)
        {
            selectedColorIndex--;
            SelectColor();
        }
    }

    public void NextDecal()
    {
        if (!GarageTutorial.instance.isCustomizeTutorial || GarageTutorial.instance.step == 11) 
        {
			
            // Before stepping, the slot being left gets its unselected sprite (1 for "none" or
            // soft, 2 for premium). SelectDecal's loop never touches slot 0, so this step matters
            // most there.
            if(selectedDecalIndex == -1) pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[1];
			else if(DecalsData.instance.currency[selectedDecalIndex] == 0) pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[1];
			else pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[2];
			
            selectedDecalIndex++;
            SelectDecal();
            if (GarageTutorial.instance.isCustomizeTutorial) GarageTutorial.instance.ShowChangeDecalColor();
        }
    }

    public void PreviousDecal()
    {
        if (!GarageTutorial.instance.isCustomizeTutorial)
        {
            if(selectedDecalIndex == -1) pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[1];
			else if(DecalsData.instance.currency[selectedDecalIndex] == 0) pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[1];
			else pagination[selectedDecalIndex + 1].sprite = GaragePane.instance.paginationSprite[2];

            selectedDecalIndex--;
            SelectDecal();
        }
    }

    /// <summary>
    /// A decal color change reuses SelectDecal to refresh the arrows and material. At tutorial step
    /// 12 it moves on to the skill explanation.
    /// </summary>
    public void NextDecalColor()
    {
        if (!GarageTutorial.instance.isCustomizeTutorial || GarageTutorial.instance.step == 12) 
        {
            selectedDecalColorIndex++;
            SelectDecal();
            if (GarageTutorial.instance.isCustomizeTutorial && GarageTutorial.instance.step == 12) GarageTutorial.instance.ShowDecalSkill();
        }
    }

    public void PreviousDecalColor()
    {
        if (!GarageTutorial.instance.isCustomizeTutorial)
        {
            selectedDecalColorIndex--;
            SelectDecal();
        }
    }

    public void TryBuyColor()
    {

    }

    public void BuyColor()
    {
    }

    /// <summary>
    /// Equipping a color also removes the decal (-1) and marks that color as owned.
    /// </summary>
    public void EquipColor()
    {
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].color = selectedColorIndex;

        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decal = -1;
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].colors[selectedColorIndex] = true;
        if (!GarageTutorial.instance.isCustomizeTutorial) carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
        SelectColor();
    }

    /// <summary>
    /// At tutorial step 14 the decal is granted for free. Otherwise the balance in the decal's
    /// currency is checked: enough money opens a buy popup with BuyDecal as its callback, and too
    /// little shows the shortfall. Example: a price of 500 with 320 owned shows 180.
    /// </summary>
    public void TryBuyDecal()
    {
        if (GarageTutorial.instance.isCustomizeTutorial && GarageTutorial.instance.step == 14)
        {
            FinishBuyDecal();
            GarageTutorial.instance.ShowDecalBuyed();
        }
        else if (!GarageTutorial.instance.isCustomizeTutorial)
        {
			if(DecalsData.instance.currency[selectedDecalIndex] == 0)
			{
				if (ShopManager.instance.GetMoney() >= CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex])
				{
					MenuController2.instance.ShowBuyPopup(TextsData.GetText("popupTitle_buy"), TextsData.GetText("popupDesc_buy_decal"), CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex], BuyDecal);
				}
				else
				{
					// The soft-currency popup gets both the shortfall and the full price; the
					// premium popup gets only the shortfall. shopTrigger records why the shop may
					// be opened.
					MenuController2.instance.ShowNoMoneyPopup(Convert.ToInt32(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex] - ShopManager.instance.GetMoney()) , Convert.ToInt32( CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex]));
					Global.shopTrigger = "buyDecalMissing";
				}
			}
			else
			{
				if (ShopManager.instance.GetPremium() >= CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex])
				{
					MenuController2.instance.ShowBuyPopup2(TextsData.GetText("popupTitle_buy"), TextsData.GetText("popupDesc_buy_decal"), CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex], BuyDecal);
				}
				else
				{
					MenuController2.instance.ShowNoPremiumPopup(Convert.ToInt32(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex] - ShopManager.instance.GetPremium()));
					Global.shopTrigger = "buyDecalMissing";
				}
			}
		}
    }
    
    /// <summary>
    /// Debits the decal's currency. On success it clears that currency's new-purchase flag and
    /// finishes the purchase. A failed debit changes nothing else.
    /// </summary>
    public void BuyDecal()
    {
		if(DecalsData.instance.currency[selectedDecalIndex] == 0)
		{
			if(ShopManager.instance.DebitBalance(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex]))
			{
                if (PlayerPrefs.GetInt("newPurchaseSoft", 0) != 0)
                {
                    PlayerPrefs.SetInt("newPurchaseSoft", 0);
                }
				FinishBuyDecal();
			}
		}
		else
		{
			if(ShopManager.instance.DebitPremiumBalance(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decalPrice[selectedDecalIndex]))
			{
                if (PlayerPrefs.GetInt("newPurchase", 0) != 0)
                {
                    PlayerPrefs.SetInt("newPurchase", 0);
                }
				FinishBuyDecal();
			}
		}
    }
    
    /// <summary>
    /// Marks the decal as owned and equipped and saves outside the tutorial. It then refreshes the
    /// currency belt, and SelectDecal switches the buttons to the equipped state.
    /// </summary>
    public void FinishBuyDecal()
    {
		carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decal = selectedDecalIndex;
		carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decals[selectedDecalIndex] = true;
		if (!GarageTutorial.instance.isCustomizeTutorial) carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
        UpperBelt.instance.UpdateBelt();
        SelectDecal();
    }

    public void EquipDecal()
    {
        if(!GarageTutorial.instance.isCustomizeTutorial)
        {
            carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decal = selectedDecalIndex;
            // Equipping "none" (-1) sets the decal without touching ownership, since decals has no
            // slot for it.
            if(selectedDecalIndex >= 0)carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decals[selectedDecalIndex] = true;
            if (!GarageTutorial.instance.isCustomizeTutorial) carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
            SelectDecal();
        }
    }

    /// <summary>
    /// Applies a decal directly, without refreshing arrows or buttons; special cars ignore it.
    /// decalIndex must be 0 or more, because it indexes CarsData.decals.
    /// </summary>
    public void SelectDecal(int decalIndex)
    {
        if (selectedCar.special) return;
        selectedDecalIndex = decalIndex;
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].decal = selectedDecalIndex;
        if (!GarageTutorial.instance.isCustomizeTutorial) carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
        selectedCar.carRenderer.material.SetColor("_Color", CarsData.instance.colors[selectedColorIndex]);
        selectedCar.carRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[selectedColorIndex]);
        selectedCar.carRenderer.material.SetTexture("_Decal", CarsData.instance.decals[selectedDecalIndex]);
    }

    public void RefreshCarInfo()
    {
        // One entry shorter than CarsData.cars, so the last car entry gets no CarInfo.
        carsInfo = new CarInfo[CarsData.instance.cars.Length - 1];
        for (int i = 0; i < carsInfo.Length; i++)
        {
            carsInfo[i] = CarInfo.Load(CarsData.instance.cars[i]);
        }
    }

    public void SaveCarInfo()
    {
        carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].Save();
    }
}
