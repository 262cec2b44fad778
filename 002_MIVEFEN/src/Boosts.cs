/*
 * Runs the boost selection pane shown before a race, pausing the game controller as soon as it
 * starts. UpdateFreeBoosts decides for each of the four boosts whether a free, buy or no button is
 * shown. It reads the free counts from DailyRewardData, the prices from the current stage and the
 * already-active flags from GameController. Each selection method calls Random first, which
 * refreshes those buttons, and then hides that boost's buy objects, shows its check mark and
 * increments activeBoosts. In tutorial mode the pane waits for the loader and then hides itself
 * through Race.
 */
using UnityEngine;
using System.Collections;

public class Boosts : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start and cleared in OnDestroy, so it is null before this pane's Start has run.
	/// </summary>
	public static Boosts instance = null;
	public GameObject[] coinMagnetBuy;
	public GameObject[] cashMultiplierBuy;
	public GameObject[] turboBuy;
	public GameObject[] fasterNitroRefillBuy;
	public GameObject[] randomBuy;
	
	public GameObject coinMagnetCheck;
	public GameObject cashMultiplierCheck;
	public GameObject turboCheck;
	public GameObject fasterNitroRefillCheck;
	public GameObject randomCheck;
	
	public TextMesh coinMagnetPrice;
	public TextMesh cashMultiplierPrice;
	public TextMesh turboPrice;
	public TextMesh fasterNitroRefillPrice;
	public TextMesh randomPrice;
	
	public TextMesh coinMagnetFree;
	public TextMesh cashMultiplierFree;
	public TextMesh turboFree;
	public TextMesh fasterNitroRefillFree;
	
	public SpriteRenderer[] icons;
	public GameObject[] descriptions;
	
	/// <summary>
	/// Incremented by each selection method after its call to Random, so Random always sees the
	/// count from before the current pick.
	/// </summary>
	public int activeBoosts = 0;
	
	public bool locked = false;
	
	public Boost_Pane_Animations animations;
	
	public GameObject[] cashIcon;
	public GameObject[] btnBuy;
	public GameObject[] btnFree;
	
	public TextMesh cashMultiDescription;
	
	bool info;
	/// <summary>
	/// Cached copies of the DailyRewardData counts, reloaded on every UpdateFreeBoosts call.
	/// </summary>
	int coinMagnetCount;
	int cashMultiplierCount;
	int turboCount;
	int fasterNitroRefillCount;
	
	void Start ()
	{
		instance = this;
		// The pause is set before anything else, so the pane's setup runs with the game already
		// paused.
		GameController.instance.isPaused = true;
		UpdateFreeBoosts();
		if (Global.tutorial) {
			StartCoroutine("WaitForLoader");
		}
	}

	/// <summary>
	/// Checks Global.loaderDone once per frame and invokes Race only after it turns true, so the
	/// pane stays up while loading continues.
	/// </summary>
	private IEnumerator WaitForLoader ()
	{
		while (!Global.loaderDone) {
			yield return new WaitForSeconds(0f);
		}
		
		Invoke("Race", 0f);
	   
	}
	
	void OnDestroy()
	{
		instance = null;
		Destroy(this.gameObject.GetComponent<Rigidbody>());
		Destroy(this.gameObject.GetComponent<Collider>());
		Destroy(this.gameObject);
		Destroy(this);
	}
	
	/// <summary>
	/// Index 0 of btnBuy and btnFree is coin magnet, 1 cash multiplier, 2 turbo and 3 faster nitro
	/// refill. A positive free count shows only the free button, with the count in the text when it
	/// is above one. A zero count hides both buttons if GameController already has that boost, and
	/// otherwise shows the buy button.
	/// </summary>
	public void UpdateFreeBoosts()
	{
		coinMagnetCount = DailyRewardData.instance.coinMagnetCount;
		cashMultiplierCount = DailyRewardData.instance.cashMultiplierCount;
		turboCount = DailyRewardData.instance.turboCount;
		fasterNitroRefillCount = DailyRewardData.instance.fasterNitroRefillCount;
		
		// The multiplier is shown as a percentage bonus: a cashMultiplierValue of 1.5 gives (1.5 -
		// 1) * 100 = 50.
		cashMultiDescription.text = string.Format(TextsData.GetText("boost_cash"), (BoostsData.instance.cashMultiplierValue - 1f) * 100);
		
		if (coinMagnetCount > 0) {
			btnBuy[0].SetActive(false);
			btnFree[0].SetActive(true);
			if (coinMagnetCount > 1) {
				coinMagnetFree.text = string.Format (TextsData.GetText("free_boosts"), (int)coinMagnetCount);
			}
			else {
				coinMagnetFree.text = TextsData.GetText("free_boost");
			}
		}
		else {
			if (GameController.instance.coinMagnetBoost) {
				btnBuy[0].SetActive(false);
				btnFree[0].SetActive(false);
			}
			else {
				btnBuy[0].SetActive(true);
				btnFree[0].SetActive(false);
			}
			
			
			
			// The price label is only rewritten when no free copies exist, and the stage is looked
			// up by Global.currentMode converted to an int.
			coinMagnetPrice.text = TracksData.instance.stage[System.Convert.ToInt32(Global.currentMode)].coinMagnetPrice.ToString();
		}
		
		if (cashMultiplierCount > 0) {
			btnBuy[1].SetActive(false);
			btnFree[1].SetActive(true);
			if (cashMultiplierCount > 1) {
				cashMultiplierFree.text = string.Format (TextsData.GetText("free_boosts"), (int)cashMultiplierCount);
			}
			else {
				cashMultiplierFree.text = TextsData.GetText("free_boost");
			}
		}
		else {
			if (GameController.instance.cashMultiplier) {
				btnBuy[1].SetActive(false);
				btnFree[1].SetActive(false);
			}
			else {
				btnBuy[1].SetActive(true);
				btnFree[1].SetActive(false);
			}
			
			
			
			cashMultiplierPrice.text = TracksData.instance.stage[System.Convert.ToInt32(Global.currentMode)].cashMultiplierPrice.ToString();
		}
		
		if (turboCount > 0) {
			btnBuy[2].SetActive(false);
			btnFree[2].SetActive(true);
			if (turboCount > 1) {
				turboFree.text = string.Format (TextsData.GetText("free_boosts"), (int)turboCount);
			}
			else {
				turboFree.text = TextsData.GetText("free_boost");
			}
		}
		else {
			if (GameController.instance.turbo) {
				btnBuy[2].SetActive(false);
				btnFree[2].SetActive(false);
			}
			else {
				btnBuy[2].SetActive(true);
				btnFree[2].SetActive(false);
			}
			
			
			
			turboPrice.text = TracksData.instance.stage[System.Convert.ToInt32(Global.currentMode)].turboPrice.ToString();
		}
		
		if (fasterNitroRefillCount > 0) {
			btnBuy[3].SetActive(false);
			btnFree[3].SetActive(true);
			if (fasterNitroRefillCount > 1) {
				fasterNitroRefillFree.text = string.Format (TextsData.GetText("free_boosts"), (int)fasterNitroRefillCount);
			}
			else {
				fasterNitroRefillFree.text = TextsData.GetText("free_boost");
			}
		}
		else {
			if (GameController.instance.fasterNitroRefill) {
				btnBuy[3].SetActive(false);
				btnFree[3].SetActive(false);
			}
			else {
				btnBuy[3].SetActive(true);
				btnFree[3].SetActive(false);
			}
			
			
			
			fasterNitroRefillPrice.text = "     " + TracksData.instance.stage[System.Convert.ToInt32(Global.currentMode)].fasterNitroRefillPrice.ToString();
		}
		
		
		randomPrice.text = "  ADS GET";
	}
	
	/// <summary>
	/// Random runs before activeBoosts++, so it tests the count from before this pick.
	/// </summary>
	public void CoinMagnet ()
	{
		Random();
		
		for (int i = 0; i < coinMagnetBuy.Length; i++) {
			coinMagnetBuy[i].SetActive(false);
		}
		coinMagnetCheck.SetActive(true);
		activeBoosts++;
	}
	
	public void DoubleCombo ()
	{
		Random();
		
		for (int i = 0; i < cashMultiplierBuy.Length; i++) {
			cashMultiplierBuy[i].SetActive(false);
		}
		cashMultiplierCheck.SetActive(true);
		activeBoosts++;
	}
	
	public void LessTraffic ()
	{
		Random();
		
		for (int i = 0; i < turboBuy.Length; i++) {
			turboBuy[i].SetActive(false);
		}
		turboCheck.SetActive(true);
		activeBoosts++;
	}
	
	public void EasyCombo ()
	{
		Random();
		
		for (int i = 0; i < fasterNitroRefillBuy.Length; i++) {
			fasterNitroRefillBuy[i].SetActive(false);
		}
		fasterNitroRefillCheck.SetActive(true);
		activeBoosts++;
	}
	
	/// <summary>
	/// Refreshes the buttons, then marks the random boost as checked once at least two boosts were
	/// counted before the current pick. For example, choosing a third boost runs this with
	/// activeBoosts at 2, which hides every randomBuy object and shows randomCheck.
	/// </summary>
	public void Random ()
	{
		UpdateFreeBoosts();
		
		if (activeBoosts >= 2) {
			for (int i = 0; i < randomBuy.Length; i++) {
				randomBuy[i].SetActive(false);
			}
			randomCheck.SetActive(true);
		}
	}
	
	/// <summary>
	/// Outside the tutorial this starts the race, hands the boosts to the interface and enables the
	/// interface. In every case it hides the pane.
	/// </summary>
	void Race ()
	{
		if (!Global.tutorial) {
			GameController.instance.FirstStart ();
			GameInterface.instance.SetBoosts ();
			GameInterface.instance.EnableInterface();
		}
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Toggles info mode by dimming every icon to 20 percent alpha and showing its description, or
	/// by restoring full alpha and hiding them. descriptions is indexed with the icons loop, so it
	/// needs at least as many entries as icons.
	/// </summary>
	public void InfoButton ()
	{
		if (!info) {
			for (int i = 0; i < icons.Length; i++) {
				icons[i].color = new Color(1f, 1f, 1f, 0.2f);
				descriptions[i].SetActive(true);
			}
			
			info = true;
		}
		else {
			for (int i = 0; i < icons.Length; i++) {
				icons[i].color = new Color(1f, 1f, 1f, 1f);
				descriptions[i].SetActive(false);
			}
			
			info = false;
		}
	}
}
