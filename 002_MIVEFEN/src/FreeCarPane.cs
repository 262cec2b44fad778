/*
 * Shows the free-car reward pane. Open hides both popups and reloads car availability. It then
 * either hands the car display to GaragePane or shows the cash alternative, and switches the key
 * row between key entry and the all-keys display. Back closes popups before it allows leaving, and
 * two ray sprites rotate while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FreeCarPane : MonoBehaviour
{
	public static FreeCarPane instance;

	public GameObject pane, errorPopup, newKeyPopup;
	public GameObject car, cash;
	public TextMesh cashText, cashText2;
	public bool carOwned;
	public TextMesh howToGet;
	public Transform rays, rays2;
	public GameObject[] enterKeyObj, allKeysObj;
	CarInfo[] carsInfo;
	public bool btnNewKeyPressed;

	void Start()
	{
		instance = this;

		pane.SetActive(false);
	}

	void OnDestroy()
	{
		instance = null;

		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	public void OnEnable() {
		StartCoroutine("RaysRotation");
	}
	
	public void OnDisable() {
		StopCoroutine("RaysRotation");
	}

	public void Open()
	{
		//Reset
		errorPopup.SetActive(false);
		newKeyPopup.SetActive(false);

		pane.SetActive(true);
		
		if (MenuController2.instance != null)
			MenuController2.instance.ShowUpperBelt(false);
		
		PromoKeyPopup.instance.Refresh();

		// Loads info for every car except the last one; freeCarID is 1-based, so the free car is
		// carsInfo[freeCarID - 1].
		carsInfo = new CarInfo[CarsData.instance.cars.Length - 1];
		for (int i = 0; i < carsInfo.Length; i++)
		{
			carsInfo[i] = CarInfo.Load(CarsData.instance.cars[i]);
		}
		// The car is shown while it is not yet available, or when all three keys are used and
		// keysPrizeCar is set; otherwise the pane offers the cash prize.
		if (!carsInfo[GameParameters.instance.freeCarID - 1].available || (PrefsManager.prefsContainer.usedKeys == 3 && PrefsManager.prefsContainer.keysPrizeCar))
		{
			ShowCar();
		} else {
			ShowCash();
		}
		
		// With three used keys, the key entry objects are swapped for the all-keys display.
		if (PrefsManager.prefsContainer.usedKeys == 3)
		{
			ShowPrizeReceived();
		} else {
			HidePrizeReceived();
		}
	}

	public void Close()
	{
		pane.SetActive(false);
		
		MenuController2.instance.HideUpperBelt();
	}
	
	public void ShowPrizeReceived() {
		for (int i = 0; i < enterKeyObj.Length; i++)
		{
			enterKeyObj[i].SetActive(false);
		}

		for (int i = 0; i < allKeysObj.Length; i++)
		{
			allKeysObj[i].SetActive(true);
		}
	}
	
	public void HidePrizeReceived() {
		for (int i = 0; i < enterKeyObj.Length; i++)
		{
			enterKeyObj[i].SetActive(true);
		}
		
		for (int i = 0; i < allKeysObj.Length; i++)
		{
			allKeysObj[i].SetActive(false);
		}
	}

	public void ShowNewKeyPopup() {
		MenuController2.instance.HideUpperBelt();
		
		newKeyPopup.SetActive(true);
		btnNewKeyPressed = false;
	}
	
	/// <summary>
	/// Returns false when it only closed a layer: the error popup is hidden, or the new-key popup
	/// is dismissed by running Open again, which hides it. true means the pane itself may close,
	/// after the garage's free car is hidden when it is not owned.
	/// </summary>
	public bool Back() {
		if (errorPopup.activeSelf) {
			errorPopup.SetActive(false);
			return false;
		}
		if (newKeyPopup.activeSelf) {
			Open();
			return false;
		}
		
		if (!carOwned) GaragePane.instance.HideFreeCar();
		return true;
	}

	/// <summary>
	/// Hides this pane's car and cash objects and lets GaragePane display the car. carOwned is
	/// false, so Back hides it again.
	/// </summary>
	public void ShowCar()
	{
		car.SetActive(false);
		cash.SetActive(false);
		cashText.gameObject.SetActive(false);

		carOwned = false;
		GaragePane.instance.ShowFreeCar();
	}
	
	public void ShowCash()
	{
		GaragePane.instance.HideFreeCar();
		car.SetActive(false);

		cash.SetActive(true);
		cashText.gameObject.SetActive(true);
		cashText.text = TextsData.GetText("freeCar_owned");
		cashText2.text = Global.NumbersDivider(GameParameters.instance.freeCarAlternativePrize);
		
		howToGet.text = string.Format(TextsData.GetText("freeCar_owned_keys"), GameParameters.instance.freeCarAlternativePrize);
		
		carOwned = true;
	}
	
	public void ShowErrorPopup() {
		errorPopup.SetActive(true);
	}
	
	/// <summary>
	/// Rotates the rays at -6 degrees per second and rays2 1.5 times faster in the other direction;
	/// after 10 s, rays is at -60 and rays2 at 90.
	/// </summary>
	IEnumerator RaysRotation() {
		float raysAngles = 0;
		// Ends when the object is deactivated, and OnDisable also stops it by name.
		while (gameObject.activeSelf) {
			raysAngles -= Time.deltaTime * 6f;
			rays.eulerAngles = new Vector3(0, 0, raysAngles);
			rays2.eulerAngles = new Vector3(0, 0, -1.5f * raysAngles);
			yield return null;
		}
	}
}
