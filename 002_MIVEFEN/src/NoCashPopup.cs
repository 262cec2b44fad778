/*
 * Shows a purchase offer when the player lacks premium currency, choosing one of six premium packs
 * by the amount missing. ShowPopup records the missing amount, hides every offer panel, and then
 * SetPurchasePopup fills in the chosen panel's price and reward text from ShopManager and stores
 * that pack's store id in purchaseSwrveId. When the garage screen exists it is flagged, and if its
 * upgrades view is open it gets the same id. Each BuyN method is wired to one panel and passes the
 * matching pack type to ShopManager.Buy, and ClosePopup hands closing back to whichever popup
 * controller exists.
 */
using UnityEngine;

public class NoCashPopup : MonoBehaviour
{
	public TextMesh headline, text, left, right;
	public GameObject[] purchasePopup;
	public TextMesh[] price;
	public TextMesh[] amount;
	public int premiumValue;
	
	/// <summary>
	/// Static, so it holds the store id of the last offered pack across instances and can be read
	/// without a reference to this popup.
	/// </summary>
	public static int purchaseSwrveId;
	/// <summary>
	/// The missing amount passed to the latest ShowPopup, kept static alongside purchaseSwrveId.
	/// </summary>
	public static int missingPremium;

	void Start()
	{
	}
	
	public void ShowPopup(int value)
	{
		this.premiumValue = value;
		
		// Hiding every panel first matters because SetPurchasePopup only activates one panel and
		// never deactivates the others, so a panel from an earlier call would otherwise stay
		// visible.
		CloseAllPurchases();
		SetPurchasePopup(value);
		
		NoCashPopup.missingPremium = value;
	}
	
	public void CloseAllPurchases()
	{
		for(int i=0; i<this.purchasePopup.Length; i++)
		{
			this.purchasePopup[i].SetActive(false);
		}
	}

	/// <summary>
	/// Tiers are tested in order against storePurchase[1..5].currency_amount, and the first whose
	/// amount is at least value wins; panel and text indices are one lower than store indices.
	/// Example: with amounts 100, 300 and 800 for tiers 1 to 3, a value of 250 fails 100, passes
	/// 300, and shows panel 1 with id 2. Anything above tier 5's amount falls through to the sixth
	/// pack, store index 6.
	/// </summary>
	public void SetPurchasePopup(int value){
	
		int id;
		
		// Captured once, so the flag set here and the id written at the end both depend on the
		// same garage check.
		bool garageMoney = (GaragePane.instance != null);
		if (garageMoney){
			GaragePane.instance.eventPurchaseShowed=true;

		}

		if(value <= StoreData.instance.storePurchase[1].currency_amount)
		{
			
			this.price[0].text =  ShopManager.instance.GetPrice(ShopManager.PurchaseType.premium1);
			this.amount[0].text = ShopManager.instance.GetReward(ShopManager.PurchaseType.premium1).ToString();
			this.purchasePopup[0].SetActive(true);
			id = 1;
			purchaseSwrveId=StoreData.instance.storePurchase[1].swrve_id;
		}
		else if(value <= StoreData.instance.storePurchase[2].currency_amount)
		{
			this.price[1].text = ShopManager.instance.GetPrice(ShopManager.PurchaseType.premium2);
			this.amount[1].text = ShopManager.instance.GetReward(ShopManager.PurchaseType.premium2).ToString();
			this.purchasePopup[1].SetActive(true);	
			id=2;
			purchaseSwrveId=StoreData.instance.storePurchase[2].swrve_id;
		}
		else if(value <= StoreData.instance.storePurchase[3].currency_amount)
		{
			this.price[2].text = ShopManager.instance.GetPrice(ShopManager.PurchaseType.premium3);
			this.amount[2].text = ShopManager.instance.GetReward(ShopManager.PurchaseType.premium3).ToString();
			this.purchasePopup[2].SetActive(true);	
			id = 3;
			purchaseSwrveId=StoreData.instance.storePurchase[3].swrve_id;
		}
		else if(value <= StoreData.instance.storePurchase[4].currency_amount)
		{
			this.price[3].text = ShopManager.instance.GetPrice(ShopManager.PurchaseType.premium4);
			this.amount[3].text = ShopManager.instance.GetReward(ShopManager.PurchaseType.premium4).ToString();
			this.purchasePopup[3].SetActive(true);
			id=4;
			purchaseSwrveId=StoreData.instance.storePurchase[4].swrve_id;
		}
		else if(value <= StoreData.instance.storePurchase[5].currency_amount)
		{
			this.price[4].text = ShopManager.instance.GetPrice(ShopManager.PurchaseType.premium5);
			this.amount[4].text = ShopManager.instance.GetReward(ShopManager.PurchaseType.premium5).ToString();
			this.purchasePopup[4].SetActive(true);
			id=5;
			purchaseSwrveId=StoreData.instance.storePurchase[5].swrve_id;
		}
		else
		{
			this.price[5].text = ShopManager.instance.GetPrice(ShopManager.PurchaseType.premium6);
			this.amount[5].text = ShopManager.instance.GetReward(ShopManager.PurchaseType.premium6).ToString();
			this.purchasePopup[5].SetActive(true);
			id=6;
			purchaseSwrveId=StoreData.instance.storePurchase[6].swrve_id;
		}	
		
		// id was set by whichever branch ran, so the garage receives the same store id as
		// purchaseSwrveId, but only while its upgrades view is active.
		if (garageMoney && GaragePane.instance.upgrades.activeSelf){
		 	GaragePane.instance.eventPurchaseID= (StoreData.instance.storePurchase[id].swrve_id);
		}
	}
	
	/// <summary>
	/// MenuController2 is checked first; the game popups controller is used only when no menu
	/// controller exists, and nothing happens when neither exists.
	/// </summary>
	public void ClosePopup()
	{
		
		// Here close the NoMoney popup in case of using the generic coding
		if(MenuController2.instance != null) {
			MenuController2.instance.CloseNoCashPopup();
		}else if(GamePopupsController.instance != null) {
			GamePopupsController.instance.CloseNoCashPopup();
		}
	}
	
	/// <summary>
	/// Buy1 to Buy6 each log the stored missing amount and buy the pack shown on the panel with the
	/// same number.
	/// </summary>
	public void Buy1()
	{
		Debug.Log("NocashPopup_buy1_premiumValue== premium1=="+this.premiumValue+ShopManager.PurchaseType.premium1);
		ShopManager.instance.Buy(ShopManager.PurchaseType.premium1);
	}
	
	public void Buy2()
	{
			Debug.Log("NocashPopup_buy2_premiumValue== premium2=="+this.premiumValue+ShopManager.PurchaseType.premium2);
		ShopManager.instance.Buy(ShopManager.PurchaseType.premium2);
	}
	
	public void Buy3()
	{
	Debug.Log("NocashPopup_buy3_premiumValue== premium3=="+this.premiumValue+ShopManager.PurchaseType.premium3);
		ShopManager.instance.Buy(ShopManager.PurchaseType.premium3);
	}
	
	public void Buy4()
	{
	 		Debug.Log("NocashPopup_buy4_premiumValue== premium4=="+this.premiumValue+ShopManager.PurchaseType.premium4);
		ShopManager.instance.Buy(ShopManager.PurchaseType.premium4);
	}
	
	public void Buy5()
	{
		Debug.Log("NocashPopup_buy5_premiumValue== premium5=="+this.premiumValue+ShopManager.PurchaseType.premium5);
		ShopManager.instance.Buy(ShopManager.PurchaseType.premium5);
	}
	
	public void Buy6()
	{
		Debug.Log("NocashPopup_buy6_premiumValue== premium6=="+this.premiumValue+ShopManager.PurchaseType.premium6);
		ShopManager.instance.Buy(ShopManager.PurchaseType.premium6);
	}
	
}
