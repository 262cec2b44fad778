/*
 * Drives the promo key popup: it shows the player's own public key, takes keys from other players
 * and reports the results. Refresh switches between the no-key and key item groups depending on
 * whether a public key is stored in PlayerPrefs, and shows one lock marker per used key. Entering
 * a key opens the touch keyboard; Update copies its text into newKey each frame and submits when
 * the keyboard finishes without being cancelled. Checking is left to promoKeyController, and
 * showError turns a result code into popup texts, increments failure counters and resets the
 * input. Both entry paths refuse once three keys are used.
 */
using UnityEngine;
using TouchScript.Gestures;

public class PromoKeyPopup : MonoBehaviour
{
	public static PromoKeyPopup instance;
	
	public PromoKeyController promoKeyController;

	public TextMesh playerPublicKeyText;
	public GameObject[] noKeyItems;
	public GameObject[] keyItems;

	public TextMesh newKeyText;

	public TextMesh errorTitle;
	public TextMesh errorText;
	
	private string playerPublicKey;
	
	/// <summary>
	/// The key being typed; showError clears it after every result.
	/// </summary>
	public string newKey = "";
	
	/// <summary>
	/// One marker per allowed key, matching the limit of 3 checked in EnterNewKey and SubmitNewKey.
	/// </summary>
	public GameObject[] keyLock = new GameObject[3];
	private int usedKeys;

	/// <summary>
	/// True while the keyboard text is being copied; Update clears it when the keyboard object is
	/// gone, and showError clears it after a result.
	/// </summary>
	private bool isKeyboard;
	private TouchScreenKeyboard keyboard;

	private bool keyboardDone = true;

	void Start()
	{
		instance = this;

		this.Refresh();
	}
	
	void OnDestroy()
	{
		instance = null;

		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}

	public void Refresh() {
		this.playerPublicKey = PlayerPrefs.GetString("playerPublicKey", "");

		if(this.playerPublicKey == "") { //If we dont have the public key
			//Show the "click generate" button
			for(int i = 0; i < this.noKeyItems.Length; i ++) {
				this.noKeyItems[i].SetActive(true);
			}
			//Hide the text
			for(int i = 0; i < this.keyItems.Length; i ++) {
				this.keyItems[i].SetActive(false);
			}
		}
		else {
			//Hide the button
			for(int i = 0; i < this.noKeyItems.Length; i ++) {
				this.noKeyItems[i].SetActive(false);
			}
			//Show the text
			for(int i = 0; i < this.keyItems.Length; i ++) {
				this.keyItems[i].SetActive(true);
			}
			this.playerPublicKeyText.text = this.playerPublicKey;
		}
		
		usedKeys = PrefsManager.prefsContainer.usedKeys;
		
		// Only turns markers on: usedKeys 2 activates keyLock[0] and keyLock[1].
		for(int i = 0; i < usedKeys; i ++) {
			this.keyLock[i].SetActive(true);
		}
	}

	public void GeneratePlayerKey() {
		this.promoKeyController.SavePlayerKey();
	}

	public void EnterNewKey() {

		if(usedKeys == 3) {
			this.showError(7);
		}
		else {
			isKeyboard = true;
			keyboardDone = false;
			keyboard = TouchScreenKeyboard.Open(this.newKey, TouchScreenKeyboardType.Default, false, false, false);
		}

	}

	public void SubmitNewKey() {
		
		if(usedKeys == 3) {
			this.showError(7);
		}
		else {
			FreeCarPane.instance.btnNewKeyPressed = true;
			this.promoKeyController.CheckNewKey(this.newKey);
		}
	}

	/// <summary>
	/// While isKeyboard is set, the typed text is copied every frame; a finished keyboard that was
	/// not cancelled submits the key, and a null keyboard stops the copying.
	/// </summary>
	void Update() {
		if(isKeyboard) {
			if(keyboard != null)
			{
				newKey = keyboard.text;
				newKeyText.text = newKey;
			}
			else
			{
				isKeyboard=false;
			}
			
			if(keyboard != null && keyboard.done){
				if(!keyboard.wasCanceled){
					SubmitNewKey();
				}
			}
		}
	}


	/// <summary>
	/// WrongKey counts every failure, and the three methods below each count one cause in its own
	/// PlayerPrefs entry; a missing entry starts from 0.
	/// </summary>
	public void WrongKey() {
		PlayerPrefs.SetInt("freeCarWrongKeys", PlayerPrefs.GetInt("freeCarWrongKeys", 0) + 1);
	}

	public void WrongKeyDoubled() {
		PlayerPrefs.SetInt("freeCarWrongKeyDoubled", PlayerPrefs.GetInt("freeCarWrongKeyDoubled", 0) + 1);
	}

	public void WrongKeyValidation() {
		PlayerPrefs.SetInt("freeCarWrongKeyValidation", PlayerPrefs.GetInt("freeCarWrongKeyValidation", 0) + 1);
	}

	public void WrongKeyPlayers() {
		PlayerPrefs.SetInt("freeCarWrongKeyPlayers", PlayerPrefs.GetInt("freeCarWrongKeyPlayers", 0) + 1);
	}
	

	public void CorrectKey() {
	}
	/// <summary>
	/// Codes: 1 key already used, 2 own key, 3 and 4 invalid key, 5 key accepted, 6 car received, 7
	/// limit reached, 8 cash received; codes 1 to 4 increment the failure counters. Code 5 shows 3
	/// minus usedKeys as the keys left, for example 2 after one used key, with car or cash wording
	/// chosen by whether the free car is owned. An unknown code changes no text but still resets
	/// the input and shows the popup.
	/// </summary>
	public void showError(int errorCode) {
		
		if(errorCode == 1) { //key already used
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_keyUsed");
			this.errorText.text = TextsData.GetText("popupDesc_promoKey_keyUsed");


			this.WrongKey();
			this.WrongKeyDoubled();
		}
		
		else if(errorCode == 2) { //key owned by player
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_ownKey");
			this.errorText.text = TextsData.GetText("popupDesc_promoKey_ownKey");
			
			this.WrongKey();
			this.WrongKeyPlayers();
		}

		else if(errorCode == 3) { //wrong key
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_wrongKey");
			this.errorText.text = TextsData.GetText("popupDesc_promoKey_wrongKey");

			
			this.WrongKey();
			this.WrongKeyValidation();
		}

		else if(errorCode == 4) { //error in reading key
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_wrongKey");
			this.errorText.text = TextsData.GetText("popupDesc_promoKey_wrongKey");
			
			this.WrongKey();
			this.WrongKeyValidation();
		}
		
		else if(errorCode == 5) { //correct key
			this.CorrectKey();
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_correctKey");
			
			if(FreeCarPane.instance.carOwned)
				this.errorText.text = string.Format(TextsData.GetText("popupDesc_promoKey_correctKey_cash"), (3 - usedKeys));
			else
				this.errorText.text = string.Format(TextsData.GetText("popupDesc_promoKey_correctKey_car"), (3 - usedKeys));
		}
		
		else if(errorCode == 6) { //received car
			this.CorrectKey();
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_carReceived");
			
			this.errorText.text = TextsData.GetText("popupDesc_promoKey_carReceived");
		}
		
		else if(errorCode == 7) {
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_unlocked");
			
			this.errorText.text = TextsData.GetText("popupDesc_promoKey_unlocked");
		}

		else if(errorCode == 8) {
			this.CorrectKey();
			this.errorTitle.text = TextsData.GetText("popupTitle_promoKey_cashReceived");
			
			this.errorText.text = TextsData.GetText("popupDesc_promoKey_cashReceived");
		}

		// Every result ends key entry and restores the placeholder text before the popup opens.
		isKeyboard=false;
		newKey = "";
		newKeyText.text = TextsData.GetText("promoKey_addKey");
		FreeCarPane.instance.ShowErrorPopup();
		
	}
}
