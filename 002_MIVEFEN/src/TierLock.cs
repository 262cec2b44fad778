/*
 * Fills a tier panel with star progress and shows it in its locked or unlocked look. SetValues
 * reads stars per tier from Global, the star requirement from TiersData, the unlock flag from
 * PrefsManager and one track's stars from MainMap, writes the texts, then calls SetUnlock.
 * SetUnlock shows or hides parts mostly by setting the alpha of black text and material colours
 * rather than deactivating objects.
 */
using UnityEngine;

public class TierLock : MonoBehaviour
{
	public GameObject	tierLockedText;
	public GameObject	tierNrText;
	public GameObject	detailsText;
	public GameObject	infoText;
	public GameObject	infoText2;
	public GameObject	star;
	public GameObject	lockObj;
	public GameObject[]	cloudsLock;
	public GameObject	starsCheck;
	public GameObject	starsCheckEmpty;
	public GameObject	completePreviousCheck;
	public GameObject	completePreviousCheckEmpty;
	public TextMesh		starsCollectedText;
	public TextMesh		starsNeed;
	public TextMesh		tierPercent;
	public TextMesh		tierTracks;
	public TextMesh		previousTracks;
	public int			tierNr;
	
	void Start()
	{
	}
	
	public void SetValues()
	{
		int starsCollected = 0;
		int starsLock = 0;
		string txt;
		
		// Tier 0 skips the lock section and gets only its percent and track texts. Other tiers
		// compare the previous tier's stars with their own requirement.
		if(tierNr > 0)
		{
			starsCollected = Global.stars[tierNr - 1];
			starsLock = TiersData.instance.starsLock[tierNr];
			// Prepends a zero when Global.starsCollected is below 10, so 7 collected against a
			// lock of 20 shows 07/20.
			if(Global.starsCollected < 10)
			{
				txt = "0" + starsCollected;
			}
			else
			{
				txt = "" + starsCollected;
			}
			txt += "/" + starsLock;
			starsCollectedText.text = txt;
			
			if(starsCollected >= starsLock)
			{
				starsNeed.text = TextsData.GetText("tierLock_stars_achieved");
			}
			else
			{
				// Fills the format with the stars still missing, for example 20 − 7 = 13.
				starsNeed.text = string.Format(TextsData.GetText("tierLock_stars_need"), (starsLock - starsCollected));
			}
			
			// Enough stars alone only ticks starsCheck. The unlocked look also needs a non-zero
			// tierUnlocked flag saved for this tier.
			if(starsCollected >= starsLock && PrefsManager.prefsContainer.tierUnlocked[tierNr] != 0)
			{
				SetUnlock(true);
			}
			else
			{
				SetUnlock(false);
			}
			
			if(starsCollected >= starsLock)
			{
				starsCheck.SetActive(true);
			}
			else
			{
				starsCheck.SetActive(false);
			}
			
			// Checks track index tierNr × 15 − 1, which is 14 for tier 1, and ticks
			// completePreviousCheck when that track has any star.
			if(MainMap.instance.track[(tierNr * 15) - 1].starsCollected > 0)
			{
				completePreviousCheck.SetActive(true);
			}
			else
			{
				completePreviousCheck.SetActive(false);
			}
		}
		
		// Divides this tier's stars by 41 and rounds to a whole percent with Convert.ToInt32, so
		// 20 stars give 48.78 and show 49. The panel number shown is tierNr + 1.
		float tierP = (float)Global.stars[tierNr] / 41.0f;
		tierP = System.Convert.ToInt32(tierP * 100);
		tierPercent.text = string.Format(TextsData.GetText("tierLock_tierPercent"), (tierNr + 1), tierP);
		tierTracks.text = string.Format(TextsData.GetText("tierLock_tierTracks"), Global.tracksUnlocked[tierNr]);
	}
	
	/// <summary>
	/// Alpha 0 hides and alpha 1 shows each black TextMesh, and the iTween colour calls on the star
	/// and clouds use a time of 0.
	/// </summary>
	public void SetUnlock(bool unlock)
	{
		if(unlock)
		{
			tierLockedText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			tierNrText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			detailsText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			infoText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			infoText2.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			iTween.ColorTo(star, iTween.Hash("a", 0f, "time", 0f, "easetype", "linear"));
			lockObj.SetActive(false);
			for(int i = 0; i < cloudsLock.Length; i++)
			{
				iTween.ColorTo(cloudsLock[i], iTween.Hash("a", 0f, "time", 0f, "easetype", "linear"));
			}
			starsCollectedText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			starsNeed.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			tierPercent.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			tierTracks.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			// Only the unlocked branch hides the check marks and previousTracks. The locked branch
			// leaves them as they were.
			starsCheck.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
			starsCheckEmpty.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
			completePreviousCheck.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
			completePreviousCheckEmpty.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
			previousTracks.gameObject.SetActive(false);
		}
		else
		{
			tierLockedText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			tierNrText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			// detailsText stays transparent in both looks.
			detailsText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			infoText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			infoText2.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			iTween.ColorTo(star, iTween.Hash("a", 1f, "time", 0f, "easetype", "linear"));
			lockObj.SetActive(true);
			for(int i = 0; i < cloudsLock.Length; i++)
			{
				iTween.ColorTo(cloudsLock[i], iTween.Hash("a", 1f, "time", 0f, "easetype", "linear"));
			}
			starsCollectedText.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			starsNeed.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
			tierPercent.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
			tierTracks.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
		}
	}
}
