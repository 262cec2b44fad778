/*
 * Manages the top bar shown in game and in the main menu. It fills the money, premium, level,
 * stars, level bar, tier and car name from global state once the loader has finished, and again
 * whenever the language changes. Each frame it stretches and scrolls the progress pattern to match
 * the level bar. A self-restarting coroutine loops the shop button shine.
 */
using UnityEngine;
using System.Collections;

//This script serves as a manager for Upper Belt - this one is visible during the game and the main menu

public class UpperBelt : MonoBehaviour
{
	public static UpperBelt instance;
	
	public GameObject backBtn;
	public GameObject optionsBtn;
	
	public SpriteRenderer tierSprite;
	public TextMesh tierShort;
	public TextMesh tierText;
	public TextMesh carsName;
	public GameObject levelBar;
	public TextMesh levelNr;
	public TextMesh allStars;
	
	public TextMesh money;
	public TextMesh premium;
	
	public GameObject shopButton;
	
	public Renderer ScaleProgressPattern;
	
	void Start ()
	{
		// instance is only set here and is cleared in OnDestroy, so code that reads it before
		// Start or after destruction gets null.
		instance = this;
		
		TextsData.languageChangedEvent += this.UpdateBelt;
		StartCoroutine("ShopButtonShine");
		StartCoroutine("WaitForLoader");
	}
	
	void OnDestroy()
	{
		instance = null;
		
		// This matches the subscription made in Start, so the event stops holding a reference to a
		// destroyed belt.
		TextsData.languageChangedEvent -= this.UpdateBelt;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	private IEnumerator WaitForLoader ()
	{
        // UpdateBelt reads ShopManager, PlayerLevelController and CarsData, so it waits frame by
        // frame for Global.loaderDone and then runs 0.1 s later.
        while (!Global.loaderDone)
            yield return null;
            
        Invoke("UpdateBelt", 0.1f);
	}
	
	public void SetBackBtn()
	{
		backBtn.SetActive(true);
		optionsBtn.SetActive(false);
	}
	
	public void SetOptionsBtn()
	{
		backBtn.SetActive(false);
		optionsBtn.SetActive(true);
	}
	
	void Update()
	{
		// The tiling follows the bar width. At full width (scale 1) the pattern repeats 7 times,
		// and at half width it repeats 3.5 times, so the pattern density stays the same.
		ScaleProgressPattern.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2((levelBar.transform.localScale.x) * 7.0f, 1.0f));
		
		// Grows by 1 per second without limit. It is negated when applied, so the pattern scrolls
		// in the negative direction.
		patternOffset += 1.0f * Time.deltaTime;
		ScaleProgressPattern.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(patternOffset * (-1.0f), 1.0f));
	}
	
	private float patternOffset;
	
	private IEnumerator ShopButtonShine()
	{
        float progress = 0.0f;
        // progress goes from 0 down to -1 at 0.5 per second, so one sweep takes about 2 seconds.
        // After a 1 second pause a new coroutine starts the next sweep.
        while(progress > -1.0f)
        {
            progress += Time.deltaTime * (-0.5f);
            shopButton.GetComponent<Renderer>().material.SetFloat("_Progress", progress);
            yield return null;
        }
        
        yield return new WaitForSeconds(1.0f);

        //do it over and over again
        StartCoroutine("ShopButtonShine");
	}
	
	/// <summary>
	/// The level bar scale is the fraction of the current level's experience range that has been
	/// reached. With levelLock[L-1]=100, levelLock[L]=250 and 175 exp, the scale is 75/150 = 0.5.
	/// Global.playerLevel must be at least 1, and levelLock must have an entry at that index.
	/// </summary>
	public void UpdateBelt()
	{
		//text fields
		money.text = Global.NumbersDivider(System.Convert.ToInt32(ShopManager.instance.GetMoney()));
		premium.text = Global.NumbersDivider(System.Convert.ToInt32(ShopManager.instance.GetPremium()));
		// The level shown is Global.playerLevel plus the offset stored in prefs.
		levelNr.text = (Global.playerLevel + PrefsManager.prefsContainer.playerLevelDif).ToString();
		allStars.text = Global.starsCollected.ToString();
		
        //level progress bar
        levelBar.transform.localScale = new Vector3(((float)Global.playerExp - (float)PlayerLevelController.instance.levelLock[Global.playerLevel - 1]) / (System.Convert.ToSingle(PlayerLevelController.instance.levelLock[Global.playerLevel] - PlayerLevelController.instance.levelLock[Global.playerLevel - 1])), 1.0f, 1.0f);

		//shorts and tiers
		int index = Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr);
		
		// A car whose tier array has more than one entry counts as an event car. It shows the
		// range tier[0] to tier[1] and sprite index 7, with no short label.
		bool carIsEvent = false;
		if(CarsData.instance.cars[index].tier.Length > 1)
		{
			carIsEvent = true;
		}

		int tierNumber = CarsData.instance.cars[index].tier[0];
		
		if(carIsEvent == false)
		{
			// Tier numbers start at 1: tier 3 uses sprite index 2 and the Roman numeral from
			// IntToRom.
			tierSprite.sprite = SpritesContainer.instance.tier[tierNumber - 1];
			tierText.text = string.Format(TextsData.GetText("upperBelt_car_tier"), tierNumber);
			tierShort.text = Global.IntToRom(tierNumber);
		}
		else
		{
			tierSprite.sprite = SpritesContainer.instance.tier[7];
			tierText.text = string.Format(TextsData.GetText("upperBelt_car_tiers"), tierNumber, CarsData.instance.cars[index].tier[1]);
			tierShort.text = string.Empty;
		}

		// The text key uses the 1-based car index, so index 0 reads "car1_name".
		carsName.text = TextsData.GetText("car" + (index + 1) + "_name");
	}
}
