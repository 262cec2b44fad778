/*
 * Runs the menu scene. It tracks which full-screen pane is current, plus one pane to return to,
 * and opens or closes those panes through their singleton instances. The hardware Back key is
 * routed through a fixed priority chain of overlays before it reaches the pane itself. The popups
 * are generic: each Show method fills in the texts and stores delegates, and the button handlers
 * later invoke those delegates. Start waits for the loader, then LateStart runs 3.01 seconds later
 * and picks the first screen, the daily reward or the main map, crediting start balances once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MIVEFEN.Rater.Example;
using MIVEFEN.Rater.Standard;
using MIVEFEN.ExtendedInput;
using MIVEFEN.ExtendedInput.Navigation;

public class MenuController2 : MonoBehaviour {
	//---------------------------------------------
	//--Old references
	//---------------------------------------------
	
	public static MenuController2 instance;
	
	public GameObject upperBelt;
	public GameObject shop;
	public GameObject profile;
	public GameObject stageInfo;
	public GameObject bossStageInfo;
	public GameObject tempCamera;
	
	//--Popups
	public BuyPopupController popupBuy;
	public BuyPopupController popupBuy2;
	public TwoButtonsPopupController popupTwoButtons;
	public OneButtonPopupController popupOneButton;
	public NoCashPopup popupNoCash;
	
	
	public SpriteRenderer avatar; 
	public GameObject freeCar;
	public GameObject levelUp;
	
	public Sprite[] playerAvatar;
	public Sprite[] playerSmallAvatar;
	public Sprite[] bossAvatar;
	public Sprite[] bossSmallAvatar;
	
	/// <summary>
	/// Car index handed to GaragePane.Open by ShowGarageFromBelt and then reset, so it applies to
	/// one opening only; -1 is also the value every other Open call here passes.
	/// </summary>
	public int recommendetCar = -1;
	
	
	//--Delegates
	
	public delegate void EmptyDelegate();
	
	/// <summary>
	/// Shared by both buy popups, so the most recent ShowBuyPopup or ShowBuyPopup2 call decides
	/// what confirming does.
	/// </summary>
	EmptyDelegate buyConfirmAction;
	
	EmptyDelegate twoButtonsLeftAction;
	EmptyDelegate twoButtonsRightAction;
	
	EmptyDelegate oneButtonAction;
	
	EmptyDelegate noCashButtonsLeftAction;
	EmptyDelegate noCashButtonsRightAction;

	/// <summary>
	/// Premium amount the no-money flow works with; ShowNoMoneyPopup or ShowNoPremiumPopup sets it,
	/// and TryBuyPremium spends it.
	/// </summary>
	public int transferValue; 
    /// <summary>
    /// Filled by CheckDaily's TryParse; when parsing fails, TryParse leaves it at
    /// DateTime.MinValue.
    /// </summary>
    System.DateTime lockDateTimeLong;
	//-------------------------------------
	//--Panes
	//-------------------------------------
	
	public enum Pane {
		firstScreen = 0,
		dailyReward = 1,
		mainMap = 2,
		achievements = 3,
		garage = 4,
		customize = 5,
		options = 6,
		freeCar = 7,
		levelUp = 8,
		none = 9
	}
	
	Pane currentPane = Pane.none;
	Pane lastPane = Pane.none;
	
	/// <summary>
	/// Cleared when the two-button popup closes; noCarPopupActive is checked first, so at most one
	/// flag is cleared per close.
	/// </summary>
	bool noCarPopupActive = false;
	bool quitPopupActive = false;	
	
	
	/// <summary>
	/// Price and currency of the last buy or no-cash popup; CloseNoCashPopup reads swrveIsPremium
	/// to choose which balance it compares.
	/// </summary>
	int swrvePrice = 0;
	bool swrveIsPremium = false;
	
	
	//---------------------------------------------
	//--Unity references
	//---------------------------------------------
	
	void Start() {		
		instance = this;
		// Clears the star counts; the loop bound comes from stars, so tracksUnlocked must be at
		// least as long as stars.
		Global.starsCollected = 0;
		for (int i = 0; i < Global.stars.Length;i++){
			Global.stars[i] = 0;
			Global.tracksUnlocked[i] = 0;
		}		

		// Started by name, so renaming WaitForLoader breaks this call silently.
		StartCoroutine("WaitForLoader");
		Global.tutorial = false;

		// The counter wraps to 0 on reaching checkNewContent; with checkNewContent 3, successive
		// visits give 1, 2, then 3 becomes 0.
		Global.backToMenuCounter++;
		if(Global.backToMenuCounter == GameParameters.instance.checkNewContent){
			Global.backToMenuCounter = 0;
		}
		NavigationManager.Create(null);
	}
	
	
	
	//--When destroyed
	void OnDestroy() {		
		// Guarded because SoundManager.instance can be null when this runs.
		if(SoundManager.instance != null){
			SoundManager.instance.StopMenuMusic();
		}
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	
	IEnumerator WaitForLoader() {
		while (!Global.loaderDone) {
			yield return null;
		}
		// Invoked by name, so LateStart must keep this name; the 3.01 second delay is counted from
		// the moment the loader reports done.
		Invoke("LateStart", 3.01f);	
	}
	
	public void ShowLeaderboards(){
        Prime31.PlayGameServices.showLeaderboards();
	}

	/// <summary>
	/// The saved avatar index must be within playerAvatar; the same sprite is copied onto every
	/// track marker of the main map.
	/// </summary>
	public void SetAvatar(){
		avatar.sprite = instance.playerAvatar[PrefsManager.prefsContainer.avatar];     // avatar picture with player avatars
		// SETUP LEVEL AVATARS
		for(int i = 0; i < MainMap.instance.track.Length; i++){
			MainMap.instance.track[i].avatarSprite.sprite = instance.playerAvatar[PrefsManager.prefsContainer.avatar];
		}
	}
	
	private void LateStart() {
		Debug.Log("++MenuController2_LateSTART");
		Destroy(tempCamera);		
		avatar.sprite = instance.playerAvatar[PrefsManager.prefsContainer.avatar];  // avatar picture with player avatars

		// Written once; later launches find 1 and skip this.
		if(PlayerPrefs.GetInt("screenInchCheck",0)==0)
		{
			PlayerPrefs.SetInt("screenInchCheck",1);
		}

		// The start balances are credited only on the very first launch, while start is still 0. The
		// startBalances key keeps a relaunch from the first screen, where start is still 0, from
		// crediting them again.
		if(PlayerPrefs.GetInt("startBalances", PrefsManager.prefsContainer.start) == 0){
			PlayerPrefs.SetInt("startBalances", 1);
			ShopManager.instance.CreditBalance(GameParameters.instance.softStartAmount);
			ShopManager.instance.CreditPremiumBalance(GameParameters.instance.hardStartAmount);
		}
		
		// The first screen is shown only when chooseAvatar is on; start stays 0 until
		// BackFromFirstScreen sets it, so quitting there shows the first screen again on the next
		// launch.
		if(PrefsManager.prefsContainer.start == 0 && GameParameters.instance.chooseAvatar){
			currentPane = Pane.firstScreen;
			FirstScreen.instance.Open();
		}else{			
			// Without avatar choice, the first launch gets the default avatar and marks start at
			// once.
			if(PrefsManager.prefsContainer.start == 0){
				PrefsManager.prefsContainer.avatar = GameParameters.instance.defaultAvatar;
				PrefsManager.prefsContainer.start = 1;
				PrefsManager.instance.SavePrefs();
				SetAvatar();
			}
			// The session counter grows only on the main-map branch. With dailyRewardsSession 2,
			// launches one and two go to the map (counter 0→1→2), and the third can show the
			// reward if CheckDaily agrees.
			if(CheckDaily() && PlayerPrefs.GetInt("menuSession",0) >= GameParameters.instance.dailyRewardsSession){
				DailyRewardPane.instance.Open();
				currentPane = Pane.dailyReward;
			}else{	
				PlayerPrefs.SetInt("menuSession",PlayerPrefs.GetInt("menuSession",0)+1);
				SoundManager.instance.PlayMenuMusic();
				ShowMainMap();
				// Level-up is opened over the map, which stays open behind it.
				if(PrefsManager.prefsContainer.levelUp == 1 && Global.playerLevel != PlayerLevelController.instance.lastLvl){
					ShowLevelUp();
				}
				if(GaragePane.instance != null){
					GaragePane.instance.CanAffordNextCar();
				}
			}
		}
		// One-shot flag, cleared before the garage check and notifications run so that they happen
		// once per session start.
		if(PlayerPrefs.GetInt("sessionStart",0) == 1 ){
			
			PlayerPrefs.SetInt("sessionStart",0);
			
			GaragePane.instance.CheckPopularCarPropertie();
			
			Notifications.Set();
            
		}
	}

	/// <summary>
	/// Each call closes only one layer, the first one found in the order below.
	/// </summary>
	public void Back(){
		Debug.Log("MenuController2_back");
		
		// These ad-icon flags are set by ShowShop when the shop opens from the garage, and they
		// are handled on every Back, whichever layer closes. The UPDATE check runs before the
		// UpdateShop block that sets UPDATE again, so that value is consumed only on the next
		// Back.
		if(PlayerPrefs.GetInt("UPDATE")==1)
		{
			Adunion4Unity.Instance.HiddenVideoIcon();
			Adunion4Unity.Instance.ShowVideoIcon(PlayerPrefs.GetString("GarageAd"), "14", 95, 15, 325,160,true);
			PlayerPrefs.SetInt("UPDATE",0);
		}
		
		if(PlayerPrefs.GetInt("UpdateShop")==1)
		{
			PlayerPrefs.SetInt("UpdateShop",0);
			Adunion4Unity.Instance.ShowVideoIcon("1000CASH", "14", 75, 1, 325,160,true);
			PlayerPrefs.SetInt("UPDATE",1);
		}
		if(PlayerPrefs.GetInt("GragePane")==1)
		{
			PlayerPrefs.SetInt("GragePane",0);

			Adunion4Unity.Instance.ShowVideoIcon(PlayerPrefs.GetString("GarageAd"), "14", 95, 15, 325,160,true);
		}
		
		// Priority order: rater window, two-button, one-button, no-cash, then the two buy popups,
		// shop, profile, stage info, boss stage info, a remembered pane, and last the current
		// pane's own back.
		if(Rater.instance.raterWindow.activeSelf) {
			Debug.Log("MenuController2_back11----------------------");
			RaterPopup.instance.Later();
		}else if(popupTwoButtons.gameObject.activeSelf) {
			Debug.Log("MenuController2_back22");
			CloseTwoButtonPopup();
		}else if(popupOneButton.gameObject.activeSelf) {
			Debug.Log("MenuController2_back33");
			CloseOneButtonPopup();
		}else if(popupNoCash.gameObject.activeSelf) {
			Debug.Log("MenuController2_back44");
			CloseNoCashPopup();
		}else if(popupBuy.gameObject.activeSelf) {
			Debug.Log("MenuController2_back55");
			popupBuy.gameObject.SetActive(false);
		}else if(popupBuy2.gameObject.activeSelf) {
			Debug.Log("MenuController2_bac66k");
			popupBuy2.gameObject.SetActive(false);
		}else if(shop.activeSelf) {
			Debug.Log("MenuController2_back77");
			shop.SetActive(false);
			// Video is re-enabled on the map even with a stage info open, but the promo only when
			// neither stage info panel is open.
			if(currentPane == Pane.mainMap){
				InstantVideo.instance.SetCanShow(true);
				InstantVideo.instance.Show();
			}
			if(currentPane == Pane.mainMap && !stageInfo.activeSelf && !bossStageInfo.activeSelf){
				InstantVideo.CanShowPromo(true);
			}
			RefreshUpperBelt();
		}else if(profile.activeSelf) {
			Debug.Log("MenuController2_back88");
			profile.SetActive(false);
			RefreshUpperBelt();
		}else if(stageInfo.activeSelf) {
			Debug.Log("MenuController2_back99");
			InstantVideo.instance.SetCanShow(true);
			InstantVideo.instance.Show();
			StageInfo.instance.Disable();
			InstantVideo.CanShowPromo(true);
			RefreshUpperBelt();
		}else if(bossStageInfo.activeSelf) {
			Debug.Log("MenuController2_back10");
			BossStageInfo.instance.Disable();
			InstantVideo.CanShowPromo(true);
			RefreshUpperBelt();
		}else if(lastPane != Pane.none) {
			Debug.Log("MenuController2_back11");
			BackToPane();
		}else {
			BackFromPane();
		}
	}
	public void BackToMainMap(){
		Debug.Log("++MenuController2_BackToMainMap");
		// Repeats Back until the main map is current. A Back with no overlay open that leaves
		// currentPane as it was means the pane refused to close (the first screen, a daily reward
		// not yet spun, a rebind), and the walk stops there.
		while(currentPane != Pane.mainMap){
			Pane pane = currentPane;
			// Sampled before Back because Back closes the overlay. A step that only closes an
			// overlay leaves currentPane unchanged yet still counts as progress, so the loop goes
			// on.
			bool overlay = IsAnyPopupEnabled() || shop.activeSelf || profile.activeSelf || Rater.instance.raterWindow.activeSelf;
			Back();
			if(!overlay && currentPane == pane){
				break;
			}
		}		
	}
	
	
	/// <summary>
	/// Setting start to 1 and saving keeps LateStart from showing the first screen again.
	/// </summary>
	public void BackFromFirstScreen(){	
		PrefsManager.prefsContainer.start = 1;
		PrefsManager.instance.SavePrefs();
		FirstScreen.instance.Close();
		SoundManager.instance.PlayMenuMusic();
		ShowMainMap();
		if(PrefsManager.prefsContainer.levelUp == 1 && Global.playerLevel != PlayerLevelController.instance.lastLvl){
			ShowLevelUp();
		}
		
		FirstScreen.instance.Close();
	}

	/// <summary>
	/// Panes whose Back or CanClose returns false stay current, so the Back key is absorbed by the
	/// pane itself. On the main map the quit dialog opens instead of a pane change.
	/// </summary>
	private void BackFromPane() {
		switch(currentPane) {
			case Pane.dailyReward:
				if(DailyRewardPane.instance.CanClose()) {
					DailyRewardPane.instance.Close();
					currentPane = Pane.mainMap;
					MainMap.instance.Open();
					SoundManager.instance.PlayMenuMusic();
				}
				break;

			case Pane.mainMap:
				InstantVideo.instance.SetCanShow(false);
				// Left button cancels through CloseTwoButtonPopup; right button quits.
				ShowTwoButtonsPopup(TextsData.GetText("popupTitle_quit"),TextsData.GetText("popupDesc_quit"),TextsData.GetText("button_cancel"),TextsData.GetText("button_quit"),CloseTwoButtonPopup,CloseApp);
				quitPopupActive = true;
				break;

			case Pane.achievements:
				AchievementsPane.instance.Close();
				MainMap.instance.Open();
				currentPane = Pane.mainMap;
				break;
				
			case Pane.garage:
				if(GaragePane.instance.Back()) {
					GaragePane.instance.Close();
					MainMap.instance.Open();
					currentPane = Pane.mainMap;
				}
				break;
				
			case Pane.customize:
				GaragePane.instance.Close();
				MainMap.instance.Open();
				currentPane = Pane.mainMap;
				break;
				
			case Pane.options:
				if(OptionsPane.instance.Back()) {
					OptionsPane.instance.Close();
					MainMap.instance.Open();
					currentPane = Pane.mainMap;
				}
				break;
				
			case Pane.freeCar:
				if(FreeCarPane.instance.Back()) {
					FreeCarPane.instance.Close();
					MainMap.instance.Open();
					currentPane = Pane.mainMap;
				}
				break;
			case Pane.levelUp:
				// The map is not reopened because ShowLevelUp put this panel over it without
				// closing it.
				levelUp.SetActive(false);
				InstantVideo.CanShowPromo(true);
				currentPane = Pane.mainMap;
				break;
		}
	}
	
	/// <summary>
	/// lastPane is cleared only when the current pane agreed to close; after a refusal the return
	/// target survives for the next Back. Garage and customize both reopen through Open(-1).
	/// </summary>
	void BackToPane() {
		if(ClosePane()) {
			switch(lastPane) {
				case Pane.firstScreen:
					FirstScreen.instance.Open();
					currentPane = Pane.firstScreen;
					break;

				case Pane.dailyReward:
					DailyRewardPane.instance.Open();
					currentPane = Pane.dailyReward;
					break;
				
				case Pane.mainMap:
					MainMap.instance.Open();
					currentPane = Pane.mainMap;
					break;

				case Pane.achievements:
					AchievementsPane.instance.Open();
					currentPane = Pane.achievements;
					break;
					
				case Pane.garage:
					GaragePane.instance.Open(-1);
					currentPane = Pane.garage;
					break;
					
				case Pane.customize:
					GaragePane.instance.Open(-1);
					currentPane = Pane.customize;
					break;
					
				case Pane.options:
					OptionsPane.instance.Open();
					currentPane = Pane.options;
					break;
					
				case Pane.freeCar:
					FreeCarPane.instance.Open();
					currentPane = Pane.freeCar;
					break;
			}
			lastPane = Pane.none;
		}
	}
	
	//--Close one of panes
	bool ClosePane() {
		Debug.Log("++MenuController2_ClosePane");
		if(shop.activeSelf) {
			shop.SetActive(false);
		} else if(profile.activeSelf) {
			profile.SetActive(false);
		} 
		switch(currentPane) {
			case Pane.firstScreen:
				FirstScreen.instance.Close();
				return true;

			case Pane.dailyReward:
				if(DailyRewardPane.instance.CanClose()) {
					DailyRewardPane.instance.Close();
					return true;
				}else {
					return false;
				}

			case Pane.mainMap:
				MainMap.instance.Close();
				return true;

			case Pane.achievements:
				AchievementsPane.instance.Close();
				return true;

			case Pane.garage:
				if(GaragePane.instance.Back()) {
					GaragePane.instance.Close();
					return true;
				}else {
					return false;
				}

			case Pane.customize:
				GaragePane.instance.Close();
				return true;

			case Pane.options:
				if(OptionsPane.instance.Back()) {
					OptionsPane.instance.Close();
					return true;
				}else {
					return false;
				}

			case Pane.freeCar:
				if(FreeCarPane.instance.Back()) {
					FreeCarPane.instance.Close();
					return true;
				}else {
					return false;
				}
		}
		return true;
	}
	
	/// <summary>
	/// true shows the options button and false the back button; levelUp and none leave the belt as
	/// it is.
	/// </summary>
	void RefreshUpperBelt() {
		Debug.Log("++MenuController2_RefreshUpperBelt");
		switch(currentPane) {
			case Pane.firstScreen:
				HideUpperBelt();
				break;
				
			case Pane.dailyReward:
				HideUpperBelt();
				break;
				
			case Pane.mainMap:
				// On the map the options button appears only when no stage info or shop covers it.
				if(stageInfo.activeSelf) {
					ShowUpperBelt(false);					
				}else if(bossStageInfo.activeSelf) {
					ShowUpperBelt(false);					
				}else if(shop.activeSelf){
					ShowUpperBelt(false);
				}else{
					ShowUpperBelt(true);					
				}
				break;
				
			case Pane.achievements:
				ShowUpperBelt(false);				
				break;
				
			case Pane.garage:
				ShowUpperBelt(false);
				break;
				
			case Pane.customize:
				ShowUpperBelt(false);		
				break;
				
			case Pane.options:
				ShowUpperBelt(true);				
				break;
				
			case Pane.freeCar:
				ShowUpperBelt(false);				
				break;
		}
	}

	public void CloseApp() {
		Debug.Log("++MenuController2_CloseApp");
		Application.Quit();
	}
	
	public void ShowLevelUp() {
		Debug.Log("++MenuController2_ShowLevelUp");
		levelUp.SetActive(true);
		currentPane = Pane.levelUp;
	}

	public void ShowMainMap() {
		Debug.Log("++MenuController2_ShowMainMap");
		MainMap.instance.Open();
		currentPane = Pane.mainMap;
	}

	public void ShowUpperBelt(bool optionsBtn) {
		Debug.Log("MenuController__this.currentPane"+currentPane);
		Debug.Log("++MenuController2_ShowUpperBelt");
		upperBelt.SetActive(true);
		if(optionsBtn) {
			UpperBelt.instance.SetOptionsBtn();
		}else {
			UpperBelt.instance.SetBackBtn();
		}
	}
	
	public void HideUpperBelt() {
		upperBelt.SetActive(false);
	}

	/// <summary>
	/// These pane openers close the main map first, so they are meant to be called while the map is
	/// current.
	/// </summary>
	public void ShowAchievements() {
		Debug.Log("++MenuController2_ShowAchievements");
		MainMap.instance.Close();
		AchievementsPane.instance.Open();
		currentPane = Pane.achievements;
	}
	
	public void ShowCustomize() {
		MainMap.instance.Close();
		GaragePane.instance.OpenCustomize();
		currentPane = Pane.customize;	
	}
	
	/// <summary>
	/// The rater gets the first chance. When it shows, the garage stays closed and backWindow 2 is
	/// recorded, while the Garage pref is written either way.
	/// </summary>
	public void ShowGarage() {
		Debug.Log("++MenuController2_ShowGarage");
		PlayerPrefs.SetInt("Garage",1);
		if(StandardRaterBase<RaterController>.Instance.Show("show_apprater_2")) {
			InstantVideo.instance.SetCanShow(false);
			Rater.instance.backWindow = 2;

		}else {
			MainMap.instance.Close();
			GaragePane.instance.Open(-1);
			Adunion4Unity.Instance.ShowVideoIcon(PlayerPrefs.GetString("GarageAd"), "14", 95, 15, 325,160,true);
			currentPane = Pane.garage;
		}
	}

	/// <summary>
	/// Clears the popup and stage panels that could sit over the map. The current pane is saved in
	/// lastPane so that Back returns there; when already in garage or customize, nothing switches.
	/// </summary>
	public void ShowGarageFromBelt() {
		if(popupTwoButtons.gameObject.activeSelf) {
			CloseTwoButtonPopup();
			noCarPopupActive = false;
		}
		if(stageInfo.activeSelf){
			StageInfo.instance.Disable();
			InstantVideo.CanShowPromo(true);
		}
		if(bossStageInfo.activeSelf){
			BossStageInfo.instance.Disable();
			InstantVideo.CanShowPromo(true);
		}
		if(currentPane != Pane.garage && currentPane != Pane.customize){
			lastPane = currentPane;
			ClosePane();
			GaragePane.instance.Open(recommendetCar);
			recommendetCar = -1;
			currentPane = Pane.garage;
		}
	}
	

	
	//--Open Shop
	public void ShowShop() {
		Debug.Log("MenuController2__ShowSHOP");
		// Because && binds tighter than ||, this reads as four alternatives: any non-garage pane
		// always opens the shop, while garage or customize open it only when their own tutorial is
		// not running.
		if(GarageTutorial.instance != null && GarageTutorial.instance.isGarageTutorial == false && GarageTutorial.instance.isCustomizeTutorial == false 
		   || (currentPane == Pane.garage && GarageTutorial.instance.isGarageTutorial == false 
		   || (currentPane == Pane.customize && GarageTutorial.instance.isCustomizeTutorial == false 
		   || (currentPane != Pane.garage && currentPane != Pane.customize)))) {
			Debug.Log("MenuController2__ShowShop111--------------");
			// The trigger records where the shop was opened from, and only when no trigger is set
			// yet.
			if(currentPane == Pane.mainMap && Global.shopTrigger == string.Empty){//trigger
				Debug.Log("MenuController2__ShowShop222--------------");
				Global.shopTrigger = "topBarMap";
			}else if(currentPane == Pane.garage && GaragePane.instance.customize.activeSelf == false && Global.shopTrigger == string.Empty){
				Debug.Log("MenuController2__ShowShop333--------------");
				// The garage video icon is hidden here, and a flag tells Back which icon to
				// restore.
				Adunion4Unity.Instance.HiddenVideoIcon();
				if(PlayerPrefs.GetInt("UPDATE",0)==1)
				{
					PlayerPrefs.SetInt("UpdateShop",1);
				}else{
					PlayerPrefs.SetInt("GragePane",1);
				}
				
				Global.shopTrigger = "topBarGarage";
			}else if(currentPane == Pane.customize && Global.shopTrigger == string.Empty){
				Debug.Log("MenuController2__ShowShop444--------------");
				
				Global.shopTrigger = "topBarCustomize";
			}
			if(profile.activeSelf) {
				Debug.Log("MenuController2__ShowShop555--------------");
				profile.SetActive(false);
			}
			
			if(popupTwoButtons.gameObject.activeSelf) {
				Debug.Log("MenuController2__ShowShop666--------------");
				CloseTwoButtonPopup();
			}
			
			// An already open shop is closed and reopened below with the trigger topBarShop,
			// unless the no-cash popup is in front of it.
			if(shop.activeSelf == true 
				&& popupNoCash.gameObject.activeSelf == false) {
				Debug.Log("MenuController2__ShowShop777--------------");
				shop.SetActive(false);
				Global.shopTrigger = "topBarShop";
			}
			
			if(popupNoCash.gameObject.activeSelf) {
				Debug.Log("MenuController2__ShowShop888--------------");
				popupNoCash.gameObject.SetActive(false);
				if(shop.activeSelf == true) {
					Debug.Log("MenuController2__ShowShop999--------------");
					shop.SetActive(false);					
				}
			}
			
			//trigger
			Debug.Log("MenuController2__ShowShop000--------------");
			InstantVideo.instance.SetCanShow(false);
			shop.SetActive(true);
			ShowUpperBelt(false);
		}
	}
	
	//--Open Profile
	public void ShowProfile() {		
		if(shop.activeSelf) {
			shop.SetActive(false);			
		}
		profile.SetActive(true);
		ShowUpperBelt(false);
	}
	
	//--Show stage info
	public void ShowStageInfo() {
		InstantVideo.instance.SetCanShow(false);
		stageInfo.SetActive(true);
	}
		
	public void ShowBossStageInfo() {
		InstantVideo.instance.SetCanShow(false);
		bossStageInfo.SetActive(true);
	}
	

	//--Open Options
	public void ShowOptions() {
		MainMap.instance.Close();
		OptionsPane.instance.Open();
		currentPane = Pane.options;
	}
	
	public void ShowFreeCar() {
		MainMap.instance.Close();
		FreeCarPane.instance.Open();
		currentPane = Pane.freeCar;
	}
	
	//---------------------------
	//--Daily
	//---------------------------
	bool CheckDaily () {
		bool enable = false;
		string dateString = PrefsManager.prefsContainer.dailyReward;
		System.DateTime.TryParse(dateString, out lockDateTimeLong);
		if((lockDateTimeLong.DayOfYear + 1 == System.DateTime.Now.DayOfYear || (lockDateTimeLong.DayOfYear == 365 && System.DateTime.Now.DayOfYear == 1) || (lockDateTimeLong.DayOfYear == 366 && System.DateTime.Now.DayOfYear == 1) || dateString == string.Empty) && !Global.firstSession){   // day after
			enable = true;
		}else if(lockDateTimeLong.DayOfYear != System.DateTime.Now.DayOfYear && !Global.firstSession){    // two days without rewards
			
			PrefsManager.prefsContainer.dailyDay = 0;
			PrefsManager.instance.SavePrefs();
			enable = true;
		}
		
		return enable;
	}
	
	//--Back
	
	void Update() {
		// Ignored while ButtonController has buttons disabled.
		if(GameInput.IsKeyDown(GameKey.Back) && ButtonController.instance.btnEnabled) {
			Back();
		}
	} 

	public void ShowNoCarPopup(int tier){
		noCarPopupActive = true;
		InstantVideo.instance.SetCanShow(false);
		string content = string.Format(TextsData.GetText("popupDesc_noCar"), tier);
		// The tier is formatted into the text; the right button goes through ShowGarageFromBelt,
		// which also closes this popup.
		ShowTwoButtonsPopup(TextsData.GetText("popupTitle_noCar"),content,TextsData.GetText("button_cancel"),TextsData.GetText("button_changeCar"),CloseTwoButtonPopup,ShowGarageFromBelt);
	}
	
	public void ShowNoMoneyPopup(int value,int price){
		Debug.Log("MenuController2_ShowNoMoneyPopup_text=="+TextsData.GetText("popupTitle_noCash")+string.Format(TextsData.GetText("popupDesc_noCash"),transferValue*GameParameters.instance.premiumToSoft,transferValue)+TextsData.GetText("button_cancel")+string.Format(TextsData.GetText("button_noCashPopup_buy"), Mathf.CeilToInt(value/Convert.ToSingle(GameParameters.instance.premiumToSoft))));
		Debug.Log("MenuController2_ShowNoMoneyPopup");
		swrvePrice = price;
		// Premium needed for a soft shortfall, rounded up: value 2500 with premiumToSoft 100 gives
		// 25, and 2550 gives 26. The popup's right button offers a rewarded video through CreCash.
		transferValue = Mathf.CeilToInt(value/Convert.ToSingle(GameParameters.instance.premiumToSoft));
		ShowTwoButtonsPopup(TextsData.GetText("popupTitle_noCash"),"You need more Cash.Do you want watch a video to get 1000 Cash?",TextsData.GetText("button_cancel"),"ADS +1000",CloseTwoButtonPopup,CreCash);
		GaragePane.instance.eventPremiumPrice = transferValue;
	}
	
	public void TryBuyPremium(){
		Debug.Log("MenuController2_TryBuyPremium");
		// With enough premium, transferValue is converted at premiumToSoft (25 premium becomes
		// 2500 soft). Otherwise the shortfall is recorded (25 needed, 10 held gives 15) and the
		// no-premium popup leads to the shop.
		if(ShopManager.instance.GetPremium() >= transferValue){
			CloseTwoButtonPopupNoEvents();
			ShopManager.instance.DebitPremiumBalance(transferValue);
			ShopManager.instance.CreditBalance(transferValue*GameParameters.instance.premiumToSoft);
			GaragePane.instance.eventMissingPremium = 0;
		}else{
			CloseTwoButtonPopupNoEvents();
			Debug.Log("++MenuControllere2_trybuypreium=="+GaragePane.instance.eventMissingPremium+transferValue+TextsData.GetText("popupTitle_noPremium")+TextsData.GetText("popupDesc_noPremium")+TextsData.GetText("button_cancel")+TextsData.GetText("button_goToShop"));
			GaragePane.instance.eventMissingPremium = System.Convert.ToInt32(transferValue - ShopManager.instance.GetPremium());
			ShowNoCashPopup(transferValue,TextsData.GetText("popupTitle_noPremium"),TextsData.GetText("popupDesc_noPremium"),TextsData.GetText("button_cancel"),TextsData.GetText("button_goToShop"),CloseNoCashPopup,ShowShop);
		}
	}
	
	public void ShowNoPremiumPopup(int value){
		transferValue = value;
		// The recorded price is the requested value plus the premium already held: value 15 with
		// 10 held gives 25.
		swrvePrice = value+System.Convert.ToInt32(ShopManager.instance.GetPremium());
		swrveIsPremium = true;
		ShowNoCashPopup(value,TextsData.GetText("popupTitle_noPremium"),TextsData.GetText("popupDesc_noPremium"),TextsData.GetText("button_cancel"),TextsData.GetText("button_goToShop"),CloseNoCashPopup,ShowShop);
	}
	
	public void ShowNoPremiumDaily(){
		// Shows the amount of store purchase index 1, and the buy button starts purchase premium1.
		ShowTwoButtonsPopup(TextsData.GetText("popupTitle_noCashDaily"),string.Format(TextsData.GetText("popupDesc_noCashDaily"),StoreData.instance.storePurchase[1].currency_amount),TextsData.GetText("button_back"),TextsData.GetText("button_buy"),CloseTwoButtonPopup,BuyPremium);
	}
	
	public void ShowDoubleCashPopup(){
		InstantVideo.instance.SetCanShow(false);
		// OK goes through Back, which closes this one-button popup when no rater window or
		// two-button popup is in front of it.
		ShowOneButtonPopup(TextsData.GetText("popupTitle_doubleCash"),TextsData.GetText("popupDesc_doubleCash"),TextsData.GetText("button_ok"),Back);
	}
	
	public void ShowNoInternet(){
		InstantVideo.instance.SetCanShow(false);
		ShowOneButtonPopup(TextsData.GetText("popupTitle_noInternet"),TextsData.GetText("popupDesc_noInternet"),TextsData.GetText("button_ok"),Back);
	}
	
	public void BuyPremium(){
		ShopManager.instance.Buy(ShopManager.PurchaseType.premium1);
		// Back then closes the topmost layer, which is the daily popup when ShowNoPremiumDaily
		// opened it.
		Back();
	}
	
	//--Close popup
	void CloseTwoButtonPopup() {
		popupTwoButtons.gameObject.SetActive(false);
		RefreshUpperBelt();
		if(currentPane == Pane.mainMap && !stageInfo.activeSelf && !bossStageInfo.activeSelf){
			InstantVideo.CanShowPromo(true);
		}
		if(noCarPopupActive == true){
			noCarPopupActive = false;
		}else if(quitPopupActive == true){
			quitPopupActive = false;
		}
		// A no-cash or no-car cancel from the garage's upgrade view also cancels the pending
		// upgrade.
		if(currentPane == Pane.garage && GaragePane.instance.upgrades.activeSelf && !GaragePane.instance.customize.activeSelf) {
			GaragePane.instance.CancelUpgrade();
		}else if(currentPane == Pane.garage && !GaragePane.instance.upgrades.activeSelf  && !GaragePane.instance.customize.activeSelf 
				 && CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].premiumCar == 0){
			float value = Convert.ToSingle(ShopManager.instance.GetMoney())/Convert.ToSingle(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].price);  
		}
	}
	
	
	/// <summary>
	/// Same closing and flag handling as CloseTwoButtonPopup without the garage upgrade cancel;
	/// used after a premium conversion or a video reward.
	/// </summary>
	void CloseTwoButtonPopupNoEvents() {
		popupTwoButtons.gameObject.SetActive(false);
		RefreshUpperBelt();
		if(currentPane == Pane.mainMap && !stageInfo.activeSelf && !bossStageInfo.activeSelf){
			InstantVideo.CanShowPromo(true);
		}
		if(noCarPopupActive == true){
			noCarPopupActive = false;
		}else{
			if(quitPopupActive == true){
				quitPopupActive = false;
			}
		}
	}
	
	void CloseOneButtonPopup() {
		popupOneButton.gameObject.SetActive(false);
		RefreshUpperBelt();
		// Promo is allowed again only on the map with the shop closed.
		if(currentPane == Pane.mainMap && !shop.activeSelf){
			InstantVideo.CanShowPromo(true);
		}
	}
	
	public void CloseNoCashPopup() {
		popupNoCash.gameObject.SetActive(false);
		RefreshUpperBelt();
		if(currentPane == Pane.garage && GaragePane.instance.upgrades.activeSelf && !GaragePane.instance.customize.activeSelf) {
			GaragePane.instance.CancelUpgrade();
		}else if(currentPane == Pane.garage && !GaragePane.instance.upgrades.activeSelf  && !GaragePane.instance.customize.activeSelf){
			if(swrveIsPremium){
				float value = Convert.ToSingle(ShopManager.instance.GetPremium())/Convert.ToSingle(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].premium);
			}else{
				float value = Convert.ToSingle(ShopManager.instance.GetMoney())/Convert.ToSingle(CarsData.instance.cars[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)].price);  
			}

		}
	}
	
	/// <summary>
	/// Closes only the popup and refreshes the belt, with no garage handling.
	/// </summary>
	public void CloseNoCashPopup2() {
		popupNoCash.gameObject.SetActive(false);
		RefreshUpperBelt();
	}
	
	//--Buy confirm popup
	//-------------------------------------------
	public void ShowBuyPopup(string headline, string name, int price, EmptyDelegate completeAction) {
		swrvePrice = price;
		swrveIsPremium = false;
		popupBuy.gameObject.SetActive(true);
		popupBuy.SetTexts(headline, name, Global.NumbersDivider(price));
		buyConfirmAction = completeAction;
	}
	
	//--events
	void BuyPopupBack() {
		if(currentPane == Pane.garage && !GaragePane.instance.upgrades.activeSelf  && !GaragePane.instance.customize.activeSelf){
			float value = Convert.ToSingle(ShopManager.instance.GetMoney())/Convert.ToSingle(swrvePrice);
		}
		// Backing out of a buy popup in the upgrade view cancels that upgrade.
		if(currentPane == Pane.garage && GaragePane.instance.upgrades.activeSelf && !GaragePane.instance.customize.activeSelf) {
			GaragePane.instance.CancelUpgrade();
			float value = Convert.ToSingle(System.Convert.ToInt32(ShopManager.instance.GetMoney())/Convert.ToSingle(swrvePrice));
		}
		popupBuy.gameObject.SetActive(false);
	}
	
	void BuyPopupFinish() {
		popupBuy.gameObject.SetActive(false);
	}
	
	void BuyPopupConfirm() {
		if(currentPane == Pane.garage && !GaragePane.instance.upgrades.activeSelf  && !GaragePane.instance.customize.activeSelf){
			float value = Convert.ToSingle(ShopManager.instance.GetMoney())/Convert.ToSingle(swrvePrice);
		}
		// The action runs before the popup hides; a null action simply closes it.
		if(buyConfirmAction != null) {
			buyConfirmAction();
		}		
		BuyPopupFinish();
	} 
	
	
	
	//--Buy confirm 2 - more like a "NoPremium" popup
	//--------------------------
	public void ShowBuyPopup2(string headline, string name, int price, EmptyDelegate completeAction) {
		swrvePrice = price;
		swrveIsPremium = true;
		popupBuy2.gameObject.SetActive(true);
		popupBuy2.SetTexts(headline, name, Global.NumbersDivider(price));
		buyConfirmAction = completeAction;
	}
	
	void BuyPopup2Back() {
		popupBuy2.gameObject.SetActive(false);
		if(currentPane == Pane.garage && !GaragePane.instance.upgrades.activeSelf  && !GaragePane.instance.customize.activeSelf){
			float value = Convert.ToSingle(ShopManager.instance.GetPremium())/Convert.ToSingle(swrvePrice);
		}
	}
	
	void BuyPopup2Confirm() {
		if(currentPane == Pane.garage && !GaragePane.instance.upgrades.activeSelf  && !GaragePane.instance.customize.activeSelf){
			float value = Convert.ToSingle(ShopManager.instance.GetPremium())/Convert.ToSingle(swrvePrice);
		}
		if(buyConfirmAction != null) {
			buyConfirmAction();
		}		
		// The popup is hidden after the action, by the same method its back button uses.
		BuyPopup2Back();
	} 
	
	
	//--No cash popup
	//----------------------------------------
	public void ShowNoCashPopup(int value, string headline, string popupText, string leftButton, string rightButton, 
	                             EmptyDelegate leftAction, EmptyDelegate rightAction) {
		HideUpperBelt();
		// The value is passed to the popup before it is activated, and the upper belt is hidden
		// while it shows.
		popupNoCash.ShowPopup(value);
		popupNoCash.gameObject.SetActive(true);
		popupNoCash.headline.text = headline;
		popupNoCash.text.text = popupText;
		popupNoCash.left.text = leftButton;
		popupNoCash.right.text = rightButton;
		noCashButtonsLeftAction = leftAction;
		noCashButtonsRightAction = rightAction;
	}
	
	/// <summary>
	/// A null stored action makes the button do nothing, so the popup stays open.
	/// </summary>
	void NoCashButtonPopupLeft() {
		if(noCashButtonsLeftAction != null) {
			noCashButtonsLeftAction();
		}
	}
	
	void NoCashButtonPopupRight() {
		if(noCashButtonsRightAction != null) {
			noCashButtonsRightAction();
		}
	} 
	
	//--One button popup
	//----------------------------------------
	
	public void ShowOneButtonPopup(string headline, string popupText, string button, EmptyDelegate buttonAction) {
		HideUpperBelt();
		popupOneButton.gameObject.SetActive(true);
		popupOneButton.text.text = popupText;
		popupOneButton.button.text = button;
		popupOneButton.headline.text = headline;
		oneButtonAction = buttonAction;
	}
	
	
	//--Two button popup
	//----------------------------------------
	public void ShowTwoButtonsPopup(string headline, string popupText, string leftButton, string rightButton, 
	                                EmptyDelegate leftAction, EmptyDelegate rightAction) {
		HideUpperBelt();
		popupTwoButtons.gameObject.SetActive(true);
		popupTwoButtons.headline.text = headline;
		popupTwoButtons.text.text = popupText;
		popupTwoButtons.left.text = leftButton;
		popupTwoButtons.right.text = rightButton;
		twoButtonsLeftAction = leftAction;
		twoButtonsRightAction = rightAction;
	}
	
	void TwoButtonPopupRight() {
		if(twoButtonsRightAction != null) {
			twoButtonsRightAction();
		}
	}
	
	void TwoButtonPopupLeft() {
		if(twoButtonsLeftAction != null) {
			twoButtonsLeftAction();
		}
	} 
	
	
	//--Add one button popup
	//-------------------------------
	public void ShowOneButtonsPopup(string headline, string popupText, string midButton, EmptyDelegate midAction) {
		HideUpperBelt();
		popupOneButton.gameObject.SetActive(true);
		popupOneButton.headline.text = headline;
		popupOneButton.text.text = popupText;
		popupOneButton.button.text = midButton;
		oneButtonAction = midAction;
	}
	
	
	void OneButtonPopupMid() {
		if(oneButtonAction != null) {
			oneButtonAction();
		}
	} 

	
	//--Video
	//-------------------------------
	public void ShowVideoPopup(bool premium, int value) {
		// A value of 1 picks the singular text keys, and premium picks the premium keys; OK closes
		// through Back.
		if(premium){
			if(value == 1){
				instance.ShowOneButtonsPopup(TextsData.GetText("popupTitle_video_premium_single"),string.Format(TextsData.GetText("popupDesc_video_premium_single"),value),TextsData.GetText("button_ok"),Back);
			}else{
				instance.ShowOneButtonsPopup(TextsData.GetText("popupTitle_video_premium"),string.Format(TextsData.GetText("popupDesc_video_premium"),value),TextsData.GetText("button_ok"),Back);
			}
		}else{
			if(value == 1){
				instance.ShowOneButtonsPopup(TextsData.GetText("popupTitle_video_single"),string.Format(TextsData.GetText("popupDesc_video_single"),value),TextsData.GetText("button_ok"),Back);
			}else{
				instance.ShowOneButtonsPopup(TextsData.GetText("popupTitle_video"),string.Format(TextsData.GetText("popupDesc_video"),value),TextsData.GetText("button_ok"),Back);
			}
		}
	}

	
	//--Other funcitons
	//----------------------------------------------------
	public bool IsAnyPopupEnabled() {
		return popupBuy.isActiveAndEnabled || popupBuy2.isActiveAndEnabled || popupTwoButtons.isActiveAndEnabled ||
			popupOneButton.isActiveAndEnabled || popupNoCash.isActiveAndEnabled || 
		   levelUp.activeInHierarchy || stageInfo.activeInHierarchy || bossStageInfo.activeInHierarchy;
	}

	public bool isMainMap(){
		return currentPane == Pane.mainMap;
	}

	/// <summary>
	/// The balance is credited only when the ad callback fires, with the reward value derived from
	/// 1000, and the popup then closes without the garage upgrade cancel.
	/// </summary>
	public void CreCash()
	{

		int temp_cash=1000;
			Adunion4Unity.Instance.ShowVideoAd("20");
			AdVedioCallBack.Instance.SetCallback(()=>{
				ShopManager.instance.CreditBalance(InstantVideo.GetRewardValue(temp_cash));
				CloseTwoButtonPopupNoEvents();
			});
	}
}
