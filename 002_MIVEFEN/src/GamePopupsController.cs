/*
 * Builds and routes the game's modal popups: buy confirmations, one- and two-button dialogs, the
 * no-cash dialog and the in-race boost purchases. Each Show method fills a popup's texts,
 * activates it and stores the button callbacks in delegate fields. The private button handlers
 * later invoke those delegates and usually hide the popup. Purchase methods check the premium or
 * soft balance and any free daily-reward count, then debit currency, set the matching
 * GameController flag and start the boost in Boosts. When funds are short, a popup offers a
 * rewarded video whose ad callback credits currency. A single static instance lets other scripts
 * reach these methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MIVEFEN.ExtendedInput;
using MIVEFEN.AudioFx;
using DG.Tweening;

/// <summary>
/// Scene singleton that owns the popup panels and the callbacks bound to their buttons; only one
/// popup's callbacks of each kind are kept, so showing a popup replaces the previous delegates.
/// </summary>
public class GamePopupsController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start and cleared in OnDestroy, so callers that run before this object's Start
    /// see no instance.
    /// </summary>
    public static GamePopupsController instance;
    public delegate void EmptyDelegate();

    public ShopPaneController shopPaneController;
    public BuyPopupController popupBuy;
    public BuyPopupController popupBuy2;
    public TwoButtonsPopupController popupTwoButtons;
    public OneButtonPopupController popupOneButton;
    public NoCashPopup popupNoCash;
    public GameObject animationSkip;

    /// <summary>
    /// Set by other code when a one-button popup was opened over the rater window; Back uses it to
    /// reopen the rater after closing that popup.
    /// </summary>
    public bool raterActive = false;

    /// <summary>
    /// Assigned by the buy and one-button Show methods; Back hides panels directly and does not
    /// call it.
    /// </summary>
    private EmptyDelegate backAction;
    /// <summary>
    /// Shared by both buy popups, so opening one replaces the pending confirm action of the other.
    /// </summary>
    private EmptyDelegate buyConfirmAction;
    private EmptyDelegate twoButtonsLeftAction;
    private EmptyDelegate twoButtonsRightAction;
    private EmptyDelegate oneButtonAction;

    private EmptyDelegate noCashButtonsLeftAction;
    private EmptyDelegate noCashButtonsRightAction;
    /// <summary>
    /// When true, closing the two-button popup records the "gpsLogin" preference once and resets
    /// the flag.
    /// </summary>
    private bool gpsPopup = false;

    /// <summary>
    /// Premium amount computed by ShowNoMoneyPopup and later spent by TryBuyPremium; the two calls
    /// must happen in that order or a stale value is used.
    /// </summary>
    private int transferValue;

    /// <summary>
    /// Not read or written anywhere else in this class.
    /// </summary>
    private bool skipping = false;

    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame so the platform back key closes popups through the same path as the
        // UI back button.
        if (GameInput.IsKeyDown(GameKey.Back))
        {
            Back();
        }
    }

    /// <summary>
    /// Clears the static reference first so no caller reaches this destroyed controller, then
    /// destroys the object's physics components, the object and the component.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Closes at most one layer per call, checked in priority order: the rater window (answered
    /// with Later), then no-cash, one-button, the shop pane, and finally the two-button popup.
    /// </summary>
    public void Back()
    {
        if (MIVEFEN.Rater.Example.Rater.instance.raterWindow.activeSelf)
        {
            Debug.Log("++GamePopupsController__back========================");
            MIVEFEN.Rater.Example.RaterPopup.instance.Later();
            return;
        }
        if (popupNoCash.gameObject.activeSelf)
        {
            popupNoCash.gameObject.SetActive(false);
        }
        else if (popupOneButton.gameObject.activeSelf)
        {
            popupOneButton.gameObject.SetActive(false);
            // Restores the rater window that the one-button popup was shown over, and clears the
            // flag so a second Back press does not reopen it.
            if (raterActive)
            {
                raterActive = false;
                MIVEFEN.Rater.Example.Rater.instance.raterWindow.SetActive(true);
            }
        }
        else if (shopPaneController.gameObject.activeSelf)
        {
            shopPaneController.gameObject.SetActive(false);
        }
        else if (popupTwoButtons.gameObject.activeSelf)
        {
            popupTwoButtons.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Converts a soft-currency amount into the premium amount that would cover it, rounding up.
    /// For example, with value 250 and premiumToSoft 100, 250 / 100 = 2.5 is stored as 3. The
    /// popup's right button then runs TryAdGet.
    /// </summary>
    public void ShowNoMoneyPopup(int value)
    {
        // Convert.ToSingle forces float division; with integer division, 250 / 100 would give 2
        // and fall short by one premium unit.
        transferValue = Mathf.CeilToInt(value / Convert.ToSingle(GameParameters.instance.premiumToSoft));
        ShowTwoButtonsPopup(TextsData.GetText("popupTitle_noCash"), "You Need More Cash！Watch a video can get 1000",
            TextsData.GetText("button_cancel"), "ADS + 1000", delegate { CloseTwoButtonPopup(); }, delegate { TryAdGet(); });
    }

    /// <summary>
    /// Spends the premium amount stored by ShowNoMoneyPopup and credits transferValue *
    /// premiumToSoft soft currency. For example, 3 premium at a rate of 100 gives 300 soft. If the
    /// balance is too low, the no-cash popup opens with a go-to-shop button instead.
    /// </summary>
    public void TryBuyPremium()
    {
        Debug.Log("++GamePopupsController_TryBuyPreMium===");
        if (ShopManager.instance.GetPremium() >= transferValue)
        {
            CloseTwoButtonPopup();
            // Clears the "newPurchase" marker whenever premium is spent; the same line appears
            // before every premium debit in this class.
            if (PlayerPrefs.GetInt("newPurchase", 0) != 0) PlayerPrefs.SetInt("newPurchase", 0);
            ShopManager.instance.DebitPremiumBalance(transferValue);
            ShopManager.instance.CreditBalance(transferValue * GameParameters.instance.premiumToSoft);
        }
        else
        {
            CloseTwoButtonPopup();
            ShowNoCashPopup(transferValue, TextsData.GetText("popupTitle_noPremium"), TextsData.GetText("popupDesc_noPremium"),
                TextsData.GetText("button_cancel"), TextsData.GetText("button_goToShop"), delegate { CloseNoCashPopup(); }, delegate { ShowShop(); });
        }
    }

    public void ShowNoPremiumPopup(int value)
    {
        // Same dialog as the else branch of TryBuyPremium, but the shortfall shown is whatever
        // value the caller passes.
        ShowNoCashPopup(value, TextsData.GetText("popupTitle_noPremium"), TextsData.GetText("popupDesc_noPremium"), TextsData.GetText("button_cancel"), TextsData.GetText("button_goToShop"), delegate { CloseNoCashPopup(); }, delegate { ShowShop(); });
    }

    /// <summary>
    /// Hides the no-cash popup first so it does not stay above the shop opened by GameInterface.
    /// </summary>
    public void ShowShop()
    {
        if (popupNoCash.gameObject.activeSelf)
        {
            popupNoCash.gameObject.SetActive(false);
        }

        GameInterface.instance.OpenResultShop();
    }

    public void ShowNoInternet()
    {
        // Switches off instant videos before showing the offline notice; the OK button then goes
        // through Back, which closes this popup.
        InstantVideo.instance.SetCanShow(false);
        ShowOneButtonPopup(TextsData.GetText("popupTitle_noInternet"), TextsData.GetText("popupDesc_noInternet"),
            TextsData.GetText("button_ok"), delegate { Back(); });
    }

    public void CloseNoCashPopup()
    {
        popupNoCash.gameObject.SetActive(false);
    }

    public void CloseOneButtonPopup()
    {
        popupOneButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The price is shown as text only; nothing is debited here. The caller's completeAction runs
    /// only when BuyPopupConfirm is invoked.
    /// </summary>
    public void ShowBuyPopup(string headline, string name, int price, EmptyDelegate completeAction)
    {
        popupBuy.gameObject.SetActive(true);
        popupBuy.SetTexts(headline, name, price.ToString());
        backAction = BuyPopupBack;
        buyConfirmAction = completeAction;
    }

    private void BuyPopupBack()
    {
        popupBuy.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the stored action before hiding the popup, so the action can still read the popup's
    /// state.
    /// </summary>
    private void BuyPopupConfirm()
    {
        if (buyConfirmAction != null) buyConfirmAction();
        BuyPopupBack();
    }

    /// <summary>
    /// Passes the amount to the NoCashPopup component before activating its object, then sets the
    /// labels and stores the two button actions.
    /// </summary>
    public void ShowNoCashPopup(int value, string headline, string popupText, string leftButton, string rightButton, EmptyDelegate leftAction, EmptyDelegate rightAction)
    {

        popupNoCash.ShowPopup(value);
        popupNoCash.gameObject.SetActive(true);
        popupNoCash.headline.text = headline;
        popupNoCash.text.text = popupText;
        popupNoCash.left.text = leftButton;
        popupNoCash.right.text = rightButton;
        noCashButtonsLeftAction = leftAction;
        noCashButtonsRightAction = rightAction;
    }

    public void ShowBuyPopup2(string headline, string name, int price, EmptyDelegate completeAction)
    {
        popupBuy2.gameObject.SetActive(true);
        popupBuy2.SetTexts(headline, name, price.ToString());
        backAction = BuyPopup2Back;
        buyConfirmAction = completeAction;
    }

    private void BuyPopup2Back()
    {
        popupBuy2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same pattern as BuyPopupConfirm, but hides the second buy panel.
    /// </summary>
    private void BuyPopup2Confirm()
    {
        if (buyConfirmAction != null) buyConfirmAction();
        BuyPopup2Back();
    }

    /// <summary>
    /// Unlike the two-button handlers, the no-cash handlers do not hide the popup themselves; the
    /// stored actions are expected to do it, as CloseNoCashPopup and ShowVideo do.
    /// </summary>
    private void NoCashButtonPopupLeft()
    {
        if (noCashButtonsLeftAction != null) noCashButtonsLeftAction();
    }

    private void NoCashButtonPopupRight()
    {
        if (noCashButtonsRightAction != null) noCashButtonsRightAction();
    }

    /// <summary>
    /// The stored action runs before the popup is hidden. An action that opens the two-button popup
    /// again would therefore be hidden straight away by the next line.
    /// </summary>
    private void TwoButtonPopupRight()
    {
        if (twoButtonsRightAction != null) twoButtonsRightAction();
        popupTwoButtons.gameObject.SetActive(false);
    }

    private void TwoButtonPopupLeft()
    {
        if (twoButtonsLeftAction != null) twoButtonsLeftAction();
        popupTwoButtons.gameObject.SetActive(false);
    }

    private void OneButtonPopup()
    {
        if (oneButtonAction != null) oneButtonAction();
        popupOneButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the same action as OneButtonPopup but leaves the popup open.
    /// </summary>
    private void OneButtonPopupMid()
    {
        if (oneButtonAction != null) oneButtonAction();
    }

    private void ShowTwoButtonsPopup(string headline, string popupText, string leftButton, string rightButton, EmptyDelegate leftAction, EmptyDelegate rightAction)
    {
        popupTwoButtons.gameObject.SetActive(true);
        popupTwoButtons.text.text = popupText;
        popupTwoButtons.headline.text = headline;
        popupTwoButtons.left.text = leftButton;
        popupTwoButtons.right.text = rightButton;
        twoButtonsLeftAction = leftAction;
        twoButtonsRightAction = rightAction;
    }

    /// <summary>
    /// The button action is also stored as backAction, so both paths share one callback.
    /// </summary>
    public void ShowOneButtonPopup(string headline, string popupText, string button, EmptyDelegate buttonAction)
    {
        popupOneButton.gameObject.SetActive(true);
        popupOneButton.text.text = popupText;
        popupOneButton.button.text = button;
        popupOneButton.headline.text = headline;
        oneButtonAction = buttonAction;
        backAction = buttonAction;
    }

    /// <summary>
    /// Every two-button dialog here closes through this method, so the gpsPopup preference write
    /// happens whichever dialog is dismissed.
    /// </summary>
    private void CloseTwoButtonPopup()
    {
        popupTwoButtons.gameObject.SetActive(false);
        if (gpsPopup)
        {
            gpsPopup = false;
            PlayerPrefs.SetInt("gpsLogin", 1);
        }
    }

    public void ShowFailedPurchase()
    {
        string text = TextsData.GetText("popupDesc_purchaseFailed");
        ShowOneButtonPopup(TextsData.GetText("popupTitle_purchaseFailed"), text,
            TextsData.GetText("button_back"), delegate { CloseOneButtonPopup(); });
    }

    // buying continue after stage end
    public void TryToBuyContinue()
    {
        Debug.Log("++GamePopupsController_TryBuyContinue===");
        CloseTwoButtonPopup();
        // daily, score mode
        if (Global.playModeType == Global.PlayModeType.bonus)
        {
            if (ShopManager.instance.GetPremium() >= (DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice +
                GameController.instance.continueCounter * DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd))
            {
                BuyContinue();
            }
            else
            {
                ShowNoPremiumP2(Convert.ToInt32((DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice +
                    GameController.instance.continueCounter * DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd) - ShopManager.instance.GetPremium()));
                // Set after the popup opens so later shop code can tell the visit came from a
                // missing continue payment.
                Global.shopTrigger = "continueMissing";
            }
        }
        // boss, standart modes
        else
        {
            if (ShopManager.instance.GetPremium() >= (TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice +
               GameController.instance.continueCounter * TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd))
            {
                BuyContinue();
            }
            else
            {
                ShowNoPremiumP2(Convert.ToInt32((TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice +
                    GameController.instance.continueCounter * TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd) - ShopManager.instance.GetPremium()));
                Global.shopTrigger = "continueMissing";
            }
        }
    }

    /// <summary>
    /// Recomputes the price instead of taking it as a parameter. The game resumes only when
    /// DebitPremiumBalance returns true, so a failed debit leaves the stage ended.
    /// </summary>
    public void BuyContinue()
    {
        if (PlayerPrefs.GetInt("newPurchase", 0) != 0) PlayerPrefs.SetInt("newPurchase", 0);
        if (Global.playModeType == Global.PlayModeType.bonus)
        {
            if (ShopManager.instance.DebitPremiumBalance(DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice +
                    GameController.instance.continueCounter * DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd))
            {
                GameController.instance.ContinueGame();
            }
        }
        else
        {
            if (ShopManager.instance.DebitPremiumBalance(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice +
                    GameController.instance.continueCounter * TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd))
            {
                GameController.instance.ContinueGame();
            }
        }
    }

    // buying magnet during race
    public void TryToBuyMagnet()
    {
        Debug.Log("++GamePopupsController_TryBuyMagnet===");
        if (!Boosts.instance.locked)
        {
            if (ShopManager.instance.GetPremium() >= TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].coinMagnetPrice ||
                DailyRewardData.instance.coinMagnetCount > 0)
            {
                BuyMagnet();
            }
            else
            {
                ShowNoPremiumP2(Convert.ToInt32(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].coinMagnetPrice - ShopManager.instance.GetPremium()));
                Global.shopTrigger = "buyBoostMissing";
            }
        }
    }

    /// <summary>
    /// Uses a free daily-reward magnet when one is left and otherwise debits the premium price. It
    /// then sets the GameController flag, reports the boost and starts it; SelectBoost index 2
    /// matches the number ContinueBuyRandom uses for the magnet.
    /// </summary>
    public void BuyMagnet()
    {
        SoundManager.instance.PlayBuyCarSound();
        if (DailyRewardData.instance.coinMagnetCount <= 0)
        {
            if (PlayerPrefs.GetInt("newPurchase", 0) != 0) PlayerPrefs.SetInt("newPurchase", 0);
            ShopManager.instance.DebitPremiumBalance(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].coinMagnetPrice);
        }
        else
        {
            DailyRewardData.instance.DecreaseCoinMagnet();
        }
        GameController.instance.coinMagnetBoost = true;
        BoostBought("coin_magnet");
        Boosts.instance.CoinMagnet();
        Boosts.instance.animations.SelectBoost(2);
    }

    // buying double combo during race
    public void TryToBuyCashMultiplier()
    {
        if (!Boosts.instance.locked)
        {
            if (ShopManager.instance.GetPremium() >= TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].cashMultiplierPrice ||
                DailyRewardData.instance.cashMultiplierCount > 0)
            {
                BuyCashMultiplier();
            }
            else
            {
                ShowNoPremiumP2(Convert.ToInt32(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].cashMultiplierPrice - ShopManager.instance.GetPremium()));
                Global.shopTrigger = "buyBoostMissing";
            }
        }
    }

    /// <summary>
    /// Same flow as BuyMagnet for the cash multiplier. It starts Boosts.DoubleCombo with animation
    /// index 3.
    /// </summary>
    public void BuyCashMultiplier()
    {
        SoundManager.instance.PlayBuyCarSound();
        if (DailyRewardData.instance.cashMultiplierCount <= 0)
        {
            if (PlayerPrefs.GetInt("newPurchase", 0) != 0) PlayerPrefs.SetInt("newPurchase", 0);
            ShopManager.instance.DebitPremiumBalance(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].cashMultiplierPrice);
        }
        else
        {
            DailyRewardData.instance.DecreaseCashMultiplier();
        }
        GameController.instance.cashMultiplier = true;
        BoostBought("cash_multiplier");
        Boosts.instance.DoubleCombo();
        Boosts.instance.animations.SelectBoost(3);

    }

    // buying less traffic during race
    public void TryToBuyTurbo()
    {
        if (!Boosts.instance.locked)
        {
            if (ShopManager.instance.GetPremium() >= TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].turboPrice ||
                DailyRewardData.instance.turboCount > 0)
            {
                BuyTurbo();
            }
            else
            {
                ShowNoPremiumP2(Convert.ToInt32(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].turboPrice - ShopManager.instance.GetPremium()));
                Global.shopTrigger = "buyBoostMissing";
            }
        }
    }

    /// <summary>
    /// Same flow as BuyMagnet for turbo. It starts Boosts.LessTraffic with animation index 1.
    /// </summary>
    public void BuyTurbo()
    {
        SoundManager.instance.PlayBuyCarSound();
        if (DailyRewardData.instance.turboCount <= 0)
        {
            if (PlayerPrefs.GetInt("newPurchase", 0) != 0) PlayerPrefs.SetInt("newPurchase", 0);
            ShopManager.instance.DebitPremiumBalance(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].turboPrice);
        }
        else
        {
            DailyRewardData.instance.DecreaseTurbo();
        }
        GameController.instance.turbo = true;
        BoostBought("turbo");
        Boosts.instance.LessTraffic();
        Boosts.instance.animations.SelectBoost(1);
    }

    // buying faster nitro refill during race
    public void TryToBuyFasterNitroRefill()
    {

        // This boost is priced in soft currency, so the balance check uses GetMoney and a
        // shortfall leads to the soft-currency dialog.
        if (!Boosts.instance.locked)
        {
            if (ShopManager.instance.GetMoney() >= TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].fasterNitroRefillPrice ||
                DailyRewardData.instance.fasterNitroRefillCount > 0)
            {
                BuyFasterNitroRefill();
            }
            else
            {
                ShowNoMoneyPopup(Convert.ToInt32(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].fasterNitroRefillPrice - ShopManager.instance.GetPremium()));
                Global.shopTrigger = "buyBoostMissing";
            }
        }
    }

    /// <summary>
    /// Debits soft currency through DebitBalance and clears "newPurchaseSoft" instead of the
    /// premium marker. It starts Boosts.EasyCombo with animation index 4.
    /// </summary>
    public void BuyFasterNitroRefill()
    {
        SoundManager.instance.PlayBuyCarSound();
        if (DailyRewardData.instance.fasterNitroRefillCount <= 0)
        {
            if (PlayerPrefs.GetInt("newPurchaseSoft", 0) != 0) PlayerPrefs.SetInt("newPurchaseSoft", 0);
            ShopManager.instance.DebitBalance(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].fasterNitroRefillPrice);
        }
        else
        {
            DailyRewardData.instance.DecreaseFasterNitroRefill();
        }
        GameController.instance.fasterNitroRefill = true;
        BoostBought("faster_nitro_refill");
        Boosts.instance.EasyCombo();
        Boosts.instance.animations.SelectBoost(4);
    }

    // buying random boost during race
    public void TryToBuyRandom()
    {
        Debug.Log("++TryBuyRandom===");
        if (!Boosts.instance.locked)
        {
            Adunion4Unity.Instance.ShowVideoAd("18");
            AdVedioCallBack.Instance.SetCallback(() =>
            {
                BuyRandom();
                return;
            });           
        }
    }

    /// <summary>
    /// Chooses which chance table the random pick uses. The first-pick table applies only on the
    /// player's first random boost, and only while at least one boost is still unowned. Either way
    /// the first-boost flag is set and saved, so the first-pick table is used at most once.
    /// </summary>
    public void BuyRandom()
    {
        SoundManager.instance.PlayBuyCarSound();

        // Stops a pending three-second hide started by an earlier ContinueBuyRandom, so it cannot
        // hide the skip button being shown now. Stopping by name works because that coroutine is
        // started by name.
        StopCoroutine("HideAnimationsSkip");
        animationSkip.SetActive(true);

        float[] boostsChance = new float[4];
        float openedBoosts = 0;
        // openedBoosts is only a test for whether any boost is still unowned; the first-pick table
        // below still holds the chances of owned boosts too.
        if (!GameController.instance.coinMagnetBoost) openedBoosts += BoostsData.instance.coinMagnet.boostChanceFirst;
        if (!GameController.instance.cashMultiplier) openedBoosts += BoostsData.instance.cashMultiplier.boostChanceFirst;
        if (!GameController.instance.turbo) openedBoosts += BoostsData.instance.turbo.boostChanceFirst;
        if (!GameController.instance.fasterNitroRefill) openedBoosts += BoostsData.instance.fasterNitroRefill.boostChanceFirst;
        if (PrefsManager.prefsContainer.firstRandomBoost == 0 && openedBoosts > 0)
        {
            PrefsManager.prefsContainer.firstRandomBoost = 1;
            PrefsManager.instance.SavePrefs();

            boostsChance[0] = BoostsData.instance.coinMagnet.boostChanceFirst;
            boostsChance[1] = BoostsData.instance.cashMultiplier.boostChanceFirst;
            boostsChance[2] = BoostsData.instance.turbo.boostChanceFirst;
            boostsChance[3] = BoostsData.instance.fasterNitroRefill.boostChanceFirst;
        }
        else
        {
            if (PrefsManager.prefsContainer.firstRandomBoost == 0)
            {
                PrefsManager.prefsContainer.firstRandomBoost = 1;
                PrefsManager.instance.SavePrefs();
            }
            boostsChance[0] = BoostsData.instance.coinMagnet.boostChance;
            boostsChance[1] = BoostsData.instance.cashMultiplier.boostChance;
            boostsChance[2] = BoostsData.instance.turbo.boostChance;
            boostsChance[3] = BoostsData.instance.fasterNitroRefill.boostChance;
        }
        if (PlayerPrefs.GetInt("newPurchase", 0) != 0) PlayerPrefs.SetInt("newPurchase", 0);
        ContinueBuyRandom(boostsChance);
    }

    /// <summary>
    /// Builds a mode label and a one-based place number from the current play mode. Bonus races use
    /// the daily race index and other modes use Global.currentMode; the results stay local to this
    /// method.
    /// </summary>
    public void BoostBought(string boostName)
    {
        string mode;
        string place;
        if (Global.playModeType == Global.PlayModeType.bonus)
        {
            mode = "score";
            place = (PrefsManager.prefsContainer.currentDailyRace + 1).ToString();
        }
        else
        {
            if (Global.isBoss) mode = "boss"; else mode = "standart";
            place = ((Global.currentMode + 1)).ToString();
        }
    }

    /// <summary>
    /// Invoked three seconds after a random pick. It starts the boost and unlocks Boosts so the Try
    /// methods accept purchases again.
    /// </summary>
    public void SelectCoinMagnet()
    {
        Boosts.instance.CoinMagnet();
        Boosts.instance.locked = false;
    }

    public void SelectDoubleCombo()
    {
        Boosts.instance.DoubleCombo();
        Boosts.instance.locked = false;
    }

    public void SelectLessTraffic()
    {
        Boosts.instance.LessTraffic();
        Boosts.instance.locked = false;
    }

    public void SelectEasyCombo()
    {
        Boosts.instance.EasyCombo();
        Boosts.instance.locked = false;
    }

    /// <summary>
    /// Stops the random-boost animation early and hides the skip button. The Select method
    /// scheduled with Invoke still runs on its own timer.
    /// </summary>
    public void SkipAnims()
    {
        Debug.Log("++GamePopusController_SkipAnims+++++");
        Boosts.instance.animations.StopAnims();
        animationSkip.SetActive(false);
    }

    /// <summary>
    /// Hides the skip button after three seconds, the same delay as the Invoke that activates the
    /// chosen boost.
    /// </summary>
    public IEnumerator HideAnimationsSkip()
    {
        yield return new WaitForSeconds(3f);
        animationSkip.SetActive(false);
    }

    /// <summary>
    /// Weighted pick over four slots: magnet, cash multiplier, turbo and faster nitro refill. A
    /// draw in [0, sum) falls into the slot whose cumulative range contains it. For example, with
    /// chances 10, 20, 30 and 40, a draw of 25 lands in slot 1 (10 ≤ 25 &lt; 30). If the drawn
    /// boost is already active, the loop draws again.
    /// </summary>
    public void ContinueBuyRandom(float[] boostsChance)
    {
        bool boostChoosed = false;
        float summAllchance = 0;
        for (int i = 0; i < boostsChance.Length; i++)
            summAllchance += boostsChance[i];
        // next choosing logic to choose opened boosts and shows different animations
        int boostNumber = 1; 

        Boosts.instance.Random();
        StartCoroutine("HideAnimationsSkip");

        while (!boostChoosed)
        {
            var chance = UnityEngine.Random.Range(0, summAllchance);
            // Locks the boost buttons until the delayed Select call unlocks them, so a direct
            // purchase cannot overlap the random reveal.
            Boosts.instance.locked = true;
            if (chance < boostsChance[0])
            {
                if (!GameController.instance.coinMagnetBoost)
                {
                    GameController.instance.coinMagnetBoost = true;
                    BoostBought("coin_magnet");
                    // Only the flag is set right away. The boost itself starts three seconds
                    // later, when the reveal animation ends.
                    Invoke("SelectCoinMagnet", 3);
                    boostChoosed = true;
                    boostNumber = 2;
                }
            }
            else if ((chance >= boostsChance[0]) && (chance < (boostsChance[0] + boostsChance[1])))
            {
                if (!GameController.instance.cashMultiplier)
                {
                    GameController.instance.cashMultiplier = true;
                    BoostBought("cash_multiplier");
                    Invoke("SelectDoubleCombo", 3);
                    boostChoosed = true;
                    boostNumber = 3;
                }
            }
            else if ((chance >= (boostsChance[0] + boostsChance[1])) && (chance < (boostsChance[0] + boostsChance[1] + boostsChance[2])))
            {
                if (!GameController.instance.turbo)
                {
                    GameController.instance.turbo = true;
                    BoostBought("turbo");
                    Invoke("SelectLessTraffic", 3);
                    boostChoosed = true;
                    boostNumber = 1;
                }
            }
            else if ((chance >= (boostsChance[0] + boostsChance[1] + boostsChance[2])) && (chance < (boostsChance[0] + boostsChance[1] + boostsChance[2] + boostsChance[3])))
            {
                if (!GameController.instance.fasterNitroRefill)
                {
                    GameController.instance.fasterNitroRefill = true;
                    BoostBought("faster_nitro_refill");
                    Invoke("SelectEasyCombo", 3);
                    boostChoosed = true;
                    boostNumber = 4;
                }
            }
        }
        Boosts.instance.animations.RandomClick(boostNumber);

    }

    // no adds popup
    public void ShowNoVideoPopup()
    {
        // Uses Back as the OK action, which hides the one-button popup and reopens the rater
        // window if raterActive is set.
        ShowOneButtonPopup(TextsData.GetText("popupTitle_noVideo"), TextsData.GetText("popupDesc_noVideo"),
            TextsData.GetText("button_ok"), delegate { Back(); });
    }

    // no double cash popup
    public void ShowDoubleCashPopup()
    {
        ShowOneButtonPopup(TextsData.GetText("popupTitle_doubleCash"), TextsData.GetText("popupDesc_doubleCash"),
            TextsData.GetText("button_ok"), delegate { Back(); });
    }

    // no steering popup
    public void ShowNoGyroPopup()
    {
        // Yes switches the tutorial to on-screen steering keys, and No keeps tilt steering; both
        // first close the dialog.
        ShowTwoButtonsPopup(TextsData.GetText("popupTitle_noGyro"), TextsData.GetText("popupDesc_noGyro"),
            TextsData.GetText("popup_noGyro_button_yes"), TextsData.GetText("popup_noGyro_button_no"), delegate { SetTutorialSteeringButtons(); }, delegate { SetTutorialSteeringTilt(); });
    }

    // Buy continue
    public void ShowBuyContinue()
    {
        // Yes goes to TryToBuyContinue, which closes this dialog before checking the balance.
        ShowTwoButtonsPopup(TextsData.GetText("popupTitle_buyContinue"), TextsData.GetText("popupDesc_buyContinue"),
            "YES", "NO", delegate { TryToBuyContinue(); }, delegate { CloseTwoButtonPopup(); });
    }


    // tutorial steering
    public void SetTutorialSteeringButtons()
    {
        // The dialog is closed before TutorialController is called, so the tutorial changes apply
        // with no popup open.
        CloseTwoButtonPopup();
        TutorialController.instance.SetSteeringKeys();
        TutorialController.instance.LateSteeringChange();
    }

    public void SetTutorialSteeringTilt()
    {
        CloseTwoButtonPopup();
        TutorialController.instance.LateHideSteeringPopup();
    }


    public void ShowQuitPopup()
    {
        ShowTwoButtonsPopup(TextsData.GetText("popupTitle_quit"), TextsData.GetText("popupDesc_quit"),
            TextsData.GetText("button_cancel"), TextsData.GetText("button_quit"), delegate { CloseTwoButtonPopup(); }, delegate { CloseApp(); });
    }

    public void CloseApp()
    {
        Application.Quit();
    }


    /// <summary>
    /// Premium-shortfall dialog whose right button plays a rewarded video through ShowVideo instead
    /// of opening the shop.
    /// </summary>
    public void ShowNoPremiumP2(int value)
    {
        ShowNoCashPopup(value, TextsData.GetText("popupTitle_noPremium"),
                "You Need More Golds,Watch a video can get 5 golds",
                TextsData.GetText("button_cancel"), "ADS +5 golds", delegate { CloseNoCashPopup(); }, delegate { ShowVideo(); });
    }

    /// <summary>
    /// Hides the no-cash popup, plays video ad "20" and registers a callback that credits 5 premium
    /// and shows the reward popup with its first argument true.
    /// </summary>
    public void ShowVideo()
    {
        if (popupNoCash.gameObject.activeSelf)
        {
            popupNoCash.gameObject.SetActive(false);
        }
        Adunion4Unity.Instance.ShowVideoAd("20");
        AdVedioCallBack.Instance.SetCallback(() =>
        {          
            var getNumber = 5;
            ShopManager.instance.CreditPremiumBalance(Mathf.CeilToInt(getNumber));
            MenuController2.instance.ShowVideoPopup(true, Mathf.CeilToInt(getNumber));
            return;
        });    
    }

    /// <summary>
    /// Closes the two-button dialog, then plays video ad "20". The callback credits soft currency
    /// through InstantVideo.GetRewardValue(1000) and shows the reward popup with its first argument
    /// false.
    /// </summary>
    public void TryAdGet()
    {
        CloseTwoButtonPopup();
        Adunion4Unity.Instance.ShowVideoAd("20");
        AdVedioCallBack.Instance.SetCallback(() =>
        {
            var getNumber = 1000;
            // GetRewardValue is called twice with the same argument, once for the credit and once
            // for the amount displayed.
            ShopManager.instance.CreditBalance(InstantVideo.GetRewardValue(getNumber));
            MenuController2.instance.ShowVideoPopup(false, InstantVideo.GetRewardValue(getNumber));
        });
    }
}
