using UnityEngine;
using System;

/// <summary>
/// Keeps the cash and gold balances (stored in PrefsManager.prefsContainer) and buys the shop's
/// real-money products through the pay bridge of Adunion4Unity.
/// </summary>
public class ShopManager : MonoBehaviour {

	public static ShopManager instance;

	/// <summary>
	/// doubleMoney is STORE row 0, premium1..premium6 are the gold packs in rows 1..6.
	/// </summary>
	public enum PurchaseType{doubleMoney = 0, premium1 = 1, premium2 = 2, premium3 = 3, premium4 = 4, premium5 = 5, premium6 = 6};

	void Awake(){
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void OnDestroy(){
		instance = null;
	}

	public decimal GetMoney(){
		return PrefsManager.prefsContainer.moneyBalance;
	}

	public decimal GetPremium(){
		return PrefsManager.prefsContainer.premiumBalance;
	}

	public void CreditBalance(decimal amount){
		PrefsManager.prefsContainer.moneyBalance += Convert.ToInt32(amount);
		PrefsManager.instance.SavePrefs();
		if (UpperBelt.instance != null){
			UpperBelt.instance.UpdateBelt();
		}
	}

	public void CreditPremiumBalance(decimal amount){
		PrefsManager.prefsContainer.premiumBalance += Convert.ToInt32(amount);
		PrefsManager.instance.SavePrefs();
		if (UpperBelt.instance != null){
			UpperBelt.instance.UpdateBelt();
		}
	}

	/// <summary>
	/// Returns false and leaves the balance as it is when it holds less than amount.
	/// </summary>
	public bool DebitBalance(decimal amount){
		if (GetMoney() < amount){
			return false;
		}
		PrefsManager.prefsContainer.moneyBalance -= Convert.ToInt32(amount);
		PrefsManager.instance.SavePrefs();
		return true;
	}

	public bool DebitPremiumBalance(decimal amount){
		if (GetPremium() < amount){
			return false;
		}
		PrefsManager.prefsContainer.premiumBalance -= Convert.ToInt32(amount);
		PrefsManager.instance.SavePrefs();
		return true;
	}

	/// <summary>
	/// The shown price is the text "price_" + product name (e.g. price_premium1) of the current
	/// language; without such a text the generic buy label is shown.
	/// </summary>
	public string GetPrice(PurchaseType type){
		string id = "price_" + type.ToString();
		if (TextsData.textsDict != null && TextsData.textsDict.ContainsKey(id)){
			return TextsData.GetText(id);
		}
		return TextsData.GetText("button_buy");
	}

	/// <summary>
	/// Gold given by a pack: currency_amount of its STORE row.
	/// </summary>
	public int GetReward(PurchaseType type){
		return StoreData.instance.storePurchase[(int)type].currency_amount;
	}

	/// <summary>
	/// Starts the payment; the product is credited only when the pay callback reports it paid.
	/// The pay id is the STORE row's swrve_id and the pay string the product name.
	/// </summary>
	public void Buy(PurchaseType type){
		Debug.Log("+++ShopManager_Buy==" + type);
		Adunion4Unity.Instance.Pay(StoreData.instance.storePurchase[(int)type].swrve_id, type.ToString());
		AdPayCallback.Instance.SetCallback(delegate(string payStr){
			if (payStr == type.ToString()){
				Purchased(type);
			}
		});
	}

	void Purchased(PurchaseType type){
		Debug.Log("+++ShopManager_Purchased==" + type);
		if (type == PurchaseType.doubleMoney){
			PrefsManager.prefsContainer.doubleMoney = 1;
			PrefsManager.instance.SavePrefs();
			if (ShopPaneController.instance != null){
				ShopPaneController.instance.UpdateButtons();
			}
			if (MenuController2.instance != null){
				MenuController2.instance.ShowDoubleCashPopup();
			} else if (GamePopupsController.instance != null){
				GamePopupsController.instance.ShowDoubleCashPopup();
			}
		} else {
			PlayerPrefs.SetInt("newPurchase", StoreData.instance.storePurchase[(int)type].swrve_id);
			CreditPremiumBalance(GetReward(type));
		}
		if (UpperBelt.instance != null){
			UpperBelt.instance.UpdateBelt();
		}
	}

	/// <summary>
	/// The pay bridge keeps no purchase history to ask for, so restoring shows what this device
	/// has saved: the one non-consumable, the cash doubler.
	/// </summary>
	public void Restore(){
		Debug.Log("+++ShopManager_Restore doubleMoney==" + PrefsManager.prefsContainer.doubleMoney);
		if (ShopPaneController.instance != null){
			ShopPaneController.instance.UpdateButtons();
		}
	}
}
