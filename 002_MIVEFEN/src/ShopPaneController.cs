/*
 * Runs the shop screen, which has two panes: a premium pane that sells premium currency and a
 * double-money upgrade through ShopManager.Buy, and a money pane that trades premium currency for
 * the soft-currency packs in StoreData entries 8 to 13. OnEnable picks the pane, fills the price
 * labels and sets the double-money buttons. Each TryBuy handler either starts a store purchase or
 * opens a confirmation popup whose callback, the matching LateBuy, moves both balances. The static
 * instance and Global.shopTrigger are shared with other screens.
 */
using UnityEngine;
using System;

public class ShopPaneController : MonoBehaviour {

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the first Start and after
    /// destruction; code reaching the shop through it has to check for null.
    /// </summary>
    public static ShopPaneController instance;

    public GameObject MoneyPane;
    public GameObject PremiumPane;
    public TextMesh[] price;
    public GameObject[] doubleCashBtnGold;
    public GameObject[] doubleCashBtnDark;
    public ShopSwipe swipe;

    /// <summary>
    /// One-shot request to open on the money pane: set it true before the object is enabled and
    /// OnEnable clears it again, so any later opening falls back to the premium pane.
    /// </summary>
    public bool softPriority;

    void Start ()
    {
        instance = this;
    }

    void OnDestroy ()
    {
        instance = null;

        Destroy (gameObject.GetComponent<Rigidbody> ());
        Destroy (gameObject.GetComponent<Collider> ());

        Destroy (gameObject);
        Destroy (this);
    }

    void OnEnable ()
    {
        // выбор панели
        if (!softPriority)
        {
            // Default branch: with softPriority false the premium pane is the one shown.
            MoneyPane.SetActive (false);
            PremiumPane.SetActive (true);
        }
        else
        {
            MoneyPane.SetActive (true);
            PremiumPane.SetActive (false);
        }

        // Labels are refilled on every enable, so reopening the shop after network reachability
        // changes switches between store prices and the fallback text.
        UpdatePrices();

        // активация кнопок
        UpdateButtons ();

        // покупка при недостатке денег
        if (Global.shopTrigger != string.Empty)
        {
        }

        // Cleared only after the pane choice above, so the money-pane request affects this opening
        // alone.
        softPriority = false;
    }

    /// <summary>
    /// On closing, the garage may re-check affordability, and Global.shopTrigger is cleared unless
    /// it holds "buySoftMissing". TryBuy2 to TryBuy7 set that marker when premium currency falls
    /// short, so it survives the shop closing while any other trigger value is dropped.
    /// </summary>
    void OnDisable ()
    {
        // попап за машину при достаточном/достпном балансе
        if (Boosts.instance == null && GaragePane.instance != null)
        {
            // Runs only when no Boosts screen exists and a garage does, letting the garage react
            // to a balance that may have grown while the shop was open.
            GaragePane.instance.CanAffordNextCar ();
        }

        // потлучение бабок из магаза во время отображения окна покупки бабок на другую валюту
        if (Global.shopTrigger != "buySoftMissing")
            Global.shopTrigger = string.Empty;
    }

    /// <summary>
    /// Gold buttons show while the double-money upgrade is unowned (doubleMoney == 0), dark ones
    /// once it is owned. Both arrays are indexed with the same i, so they must be parallel and of
    /// equal length: the first loop runs over the gold array's length, the second over the dark
    /// array's.
    /// </summary>
    public void UpdateButtons ()
    {
        // удваиваем баланс
        if (PrefsManager.prefsContainer.doubleMoney == 0)
        {
            for (int i = 0; i < doubleCashBtnGold.Length; i++)
            {
                doubleCashBtnGold [i].SetActive (true);
                doubleCashBtnDark [i].SetActive (false);
            }
        }
        else
        {
            for (int i = 0; i < doubleCashBtnDark.Length; i++)
            {
                doubleCashBtnGold [i].SetActive (false);
                doubleCashBtnDark [i].SetActive (true);
            }
        }
    }

    /// <summary>
    /// Switches panes while the shop stays open; the active pane also decides what TryBuy2 to
    /// TryBuy7 do.
    /// </summary>
    public void ShowMoneyPane ()
    {
        MoneyPane.SetActive (true);
        PremiumPane.SetActive (false);
    }

    public void ShowPremiumPane ()
    {
        MoneyPane.SetActive (false);
        PremiumPane.SetActive (true);
    }

    /// <summary>
    /// With any network reachability, labels 0 and 1 both show the double-money price and labels 2
    /// to 7 show premium1 to premium6, so price needs at least eight entries in that order. Without
    /// a network, every label in the array, whatever its length, shows the localised "button_buy"
    /// text instead.
    /// </summary>
    public void UpdatePrices()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            price [0].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.doubleMoney);
            price [1].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.doubleMoney);

            price [2].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.premium1);
            price [3].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.premium2);
            price [4].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.premium3);
            price [5].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.premium4);
            price [6].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.premium5);
            price [7].text = ShopManager.instance.GetPrice (ShopManager.PurchaseType.premium6);
        }
        else
        {
            for (int i = 0; i < price.Length; i++)
            {
                price[i].text = TextsData.GetText( "button_buy" );
            }
        }
    }

    /// <summary>
    /// Sets the swipe strip's x to the negative of the item's local x plus
    /// ShopSwipe.startPosOffset, bringing the item to where the strip's origin was. For example, an
    /// item at local x 40 puts the strip at x −40 before the offset.
    /// </summary>
    public void ItemSelected ( GameObject item )
    {
        swipe.SetStartPos (-item.transform.localPosition.x );
    }

    /// <summary>
    /// Returns true without checking anything, so the IsInternet conditions in the TryBuy handlers
    /// do not stop a purchase.
    /// </summary>
    public bool IsInternet ()
    {
        return true;
    }

    /// <summary>
    /// Buys the double-money upgrade only while doubleMoney is 0, so a tap after it has been bought
    /// does nothing.
    /// </summary>
    public void TryBuy1 ()
    {
        if ( IsInternet () && PrefsManager.prefsContainer.doubleMoney == 0 )
        {
            ShopManager.instance.Buy (ShopManager.PurchaseType.doubleMoney);
        }
    }

    /// <summary>
    /// The same button means two things. On the money pane it trades premium currency for the
    /// soft-currency pack at storePurchase[8]; on the premium pane it starts the store purchase of
    /// premium1. TryBuy3 to TryBuy7 repeat this with entries 9 to 13 and premium2 to premium6.
    /// </summary>
    public void TryBuy2 ()
    {
        if (MoneyPane.activeSelf)
        {
            // A balance exactly equal to hard_cost is enough. The confirmation goes to
            // MenuController2 when it exists, otherwise to GamePopupsController; with neither
            // present nothing is shown. LateBuy2 runs only if the player confirms.
            if (ShopManager.instance.GetPremium () >= StoreData.instance.storePurchase[8].hard_cost)
            {
                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[8].hard_cost, LateBuy2 
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[8].hard_cost, LateBuy2 
                    );
                }
            }
            else
            {
                // Set before the popup so that OnDisable keeps the marker when the shop closes.
                Global.shopTrigger = "buySoftMissing";

                if (MenuController2.instance != null)
                {
                    // The popup is given the missing amount, cost minus balance: a hard_cost of 50
                    // with 35 premium passes 15.
                    MenuController2.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[8].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[8].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
            }
        }
        else if (IsInternet ())
        {
            ShopManager.instance.Buy (ShopManager.PurchaseType.premium1);
        }
    }

    /// <summary>
    /// Confirmation callback for TryBuy2. The balance check happens in TryBuy2 before the popup is
    /// offered and is not repeated here. It records the pack's swrve_id under "newPurchaseSoft" and
    /// zeroes "newPurchase" if it is set. It then debits hard_cost from the premium balance and
    /// credits currency_amount to the soft balance.
    /// </summary>
    public void LateBuy2 ()
    {
        PlayerPrefs.SetInt ("newPurchaseSoft", StoreData.instance.storePurchase [8].swrve_id);


        if (
            PlayerPrefs.GetInt ("newPurchase", 0) != 0
        )
            PlayerPrefs.SetInt ("newPurchase", 0);

        // The debit and the credit read the same storePurchase[8] entry the popup showed, so the
        // confirmed price and the charge come from one record.
        ShopManager.instance.DebitPremiumBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[8].hard_cost)
        );
        ShopManager.instance.CreditBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[8].currency_amount)
        );
    }

    /// <summary>
    /// Same flow as TryBuy2, using storePurchase[9], LateBuy3 and premium2.
    /// </summary>
    public void TryBuy3 ()
    {
        if (MoneyPane.activeSelf)
        {
            if (ShopManager.instance.GetPremium () >= StoreData.instance.storePurchase[9].hard_cost)
            {
                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[9].hard_cost, LateBuy3 
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[9].hard_cost, LateBuy3 
                    );
                }
            }
            else
            {
                // Shortfall path as in TryBuy2; the missing amount is computed from
                // storePurchase[9].
                Global.shopTrigger = "buySoftMissing";

                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[9].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[9].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
            }
        }
        else if (IsInternet ())
        {
            ShopManager.instance.Buy (ShopManager.PurchaseType.premium2);
        }
    }

    /// <summary>
    /// Same steps as LateBuy2, applied to storePurchase[9].
    /// </summary>
    public void LateBuy3 ()
    {
        PlayerPrefs.SetInt ("newPurchaseSoft", StoreData.instance.storePurchase [9].swrve_id);


        if (
            PlayerPrefs.GetInt ("newPurchase", 0) != 0
        )
            PlayerPrefs.SetInt ("newPurchase", 0);

        ShopManager.instance.DebitPremiumBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[9].hard_cost)
        );
        ShopManager.instance.CreditBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[9].currency_amount)
        );
    }

    /// <summary>
    /// Same flow as TryBuy2, using storePurchase[10], LateBuy4 and premium3.
    /// </summary>
    public void TryBuy4 ()
    {
        if (MoneyPane.activeSelf)
        {
            if (ShopManager.instance.GetPremium () >= StoreData.instance.storePurchase[10].hard_cost)
            {
                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[10].hard_cost, LateBuy4 
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[10].hard_cost, LateBuy4 
                    );
                }
            }
            else
            {
                // Shortfall path; the missing amount comes from storePurchase[10].
                Global.shopTrigger = "buySoftMissing";

                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[10].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[10].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
            }
        }
        else if (IsInternet ())
        {
            ShopManager.instance.Buy (ShopManager.PurchaseType.premium3);
        }
    }

    /// <summary>
    /// Same steps as LateBuy2, applied to storePurchase[10].
    /// </summary>
    public void LateBuy4 ()
    {
        PlayerPrefs.SetInt ("newPurchaseSoft", StoreData.instance.storePurchase [10].swrve_id);


        if (
            PlayerPrefs.GetInt ("newPurchase", 0) != 0
        )
            PlayerPrefs.SetInt ("newPurchase", 0);

        ShopManager.instance.DebitPremiumBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[10].hard_cost)
        );
        ShopManager.instance.CreditBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[10].currency_amount)
        );
    }

    /// <summary>
    /// Same flow as TryBuy2, using storePurchase[11], LateBuy5 and premium4.
    /// </summary>
    public void TryBuy5 ()
    {
        if (MoneyPane.activeSelf)
        {
            if (ShopManager.instance.GetPremium () >= StoreData.instance.storePurchase[11].hard_cost)
            {
                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[11].hard_cost, LateBuy5 
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[11].hard_cost, LateBuy5 
                    );
                }
            }
            else
            {
                // Shortfall path; the missing amount comes from storePurchase[11].
                Global.shopTrigger = "buySoftMissing";

                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[11].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[11].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
            }
        }
        else if (IsInternet ())
        {
            ShopManager.instance.Buy (ShopManager.PurchaseType.premium4);
        }
    }

    /// <summary>
    /// Same steps as LateBuy2, applied to storePurchase[11].
    /// </summary>
    public void LateBuy5 ()
    {
        PlayerPrefs.SetInt ("newPurchaseSoft", StoreData.instance.storePurchase [11].swrve_id);


        if (
            PlayerPrefs.GetInt ("newPurchase", 0) != 0
        )
            PlayerPrefs.SetInt ("newPurchase", 0);

        ShopManager.instance.DebitPremiumBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[11].hard_cost)
        );
        ShopManager.instance.CreditBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[11].currency_amount)
        );
    }

    /// <summary>
    /// Same flow as TryBuy2, using storePurchase[12], LateBuy6 and premium5.
    /// </summary>
    public void TryBuy6 ()
    {
        if (MoneyPane.activeSelf)
        {
            if (ShopManager.instance.GetPremium () >= StoreData.instance.storePurchase[12].hard_cost)
            {
                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[12].hard_cost, LateBuy6 
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[12].hard_cost, LateBuy6 
                    );
                }
            }
            else
            {
                // Shortfall path; the missing amount comes from storePurchase[12].
                Global.shopTrigger = "buySoftMissing";

                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[12].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[12].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
            }
        }
        else if (IsInternet ())
        {
            ShopManager.instance.Buy (ShopManager.PurchaseType.premium5);
        }
    }

    /// <summary>
    /// Same steps as LateBuy2, applied to storePurchase[12].
    /// </summary>
    public void LateBuy6 ()
    {
        PlayerPrefs.SetInt ("newPurchaseSoft", StoreData.instance.storePurchase [12].swrve_id);


        if (
            PlayerPrefs.GetInt ("newPurchase", 0) != 0
        )
            PlayerPrefs.SetInt ("newPurchase", 0);

        ShopManager.instance.DebitPremiumBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[12].hard_cost)
        );
        ShopManager.instance.CreditBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[12].currency_amount)
        );
    }

    /// <summary>
    /// Same flow as TryBuy2, using storePurchase[13], LateBuy7 and premium6.
    /// </summary>
    public void TryBuy7 ()
    {
        if (MoneyPane.activeSelf)
        {
            if (ShopManager.instance.GetPremium () >= StoreData.instance.storePurchase[13].hard_cost)
            {
                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[13].hard_cost, LateBuy7 
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowBuyPopup2 (
                        TextsData.GetText ("popupTitle_buy"), "buy cash", StoreData.instance.storePurchase[13].hard_cost, LateBuy7 
                    );
                }
            }
            else
            {
                // Shortfall path; the missing amount comes from storePurchase[13].
                Global.shopTrigger = "buySoftMissing";

                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[13].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
                else if ( GamePopupsController.instance != null )
                {
                    GamePopupsController.instance.ShowNoPremiumPopup (
                        Convert.ToInt32 (Convert.ToDecimal (StoreData.instance.storePurchase[13].hard_cost) - ShopManager.instance.GetPremium ())
                    );
                }
            }
        }
        else if (IsInternet ())
        {
            ShopManager.instance.Buy (ShopManager.PurchaseType.premium6);
        }
    }

    /// <summary>
    /// Same steps as LateBuy2, applied to storePurchase[13].
    /// </summary>
    public void LateBuy7 ()
    {
        PlayerPrefs.SetInt ("newPurchaseSoft", StoreData.instance.storePurchase [13].swrve_id);

        if (
            PlayerPrefs.GetInt ("newPurchase", 0) != 0
        )
            PlayerPrefs.SetInt ("newPurchase", 0);

        // Premium is taken first, then soft currency is added, both from storePurchase[13].
        ShopManager.instance.DebitPremiumBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[13].hard_cost)
        );
        ShopManager.instance.CreditBalance (
            Convert.ToDecimal (StoreData.instance.storePurchase[13].currency_amount)
        );
    }
}
