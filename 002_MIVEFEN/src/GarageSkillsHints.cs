/*
 * Builds and toggles the garage info hints for the selected car. SetTexts reads the active car,
 * its special and its decal from GaragePane, CarsData and DecalsData. It fills the car-skill,
 * decal and upgrade texts and records which hints have content in the have* flags. The Show*
 * methods then use those flags, along with the GarageTutorial state, to decide whether a tap opens
 * a hint. At most one hint is left open, because each opening path calls CloseAllHints first, and
 * tapping the hint that is already open closes it. SetTexts must run before the Show* calls for
 * the flags to match the current car.
 */
using UnityEngine;

public class GarageSkillsHints : MonoBehaviour {

	public static GarageSkillsHints instance;

	public GameObject decalHint;
	public GameObject[] carHint;
	public GameObject upgradeHint;

	public TextMesh decalHintText;
	public TextMesh[] carHintText;
	public TextMesh upgradeHintText;

	/// <summary>
	/// Each entry marks whether the car-hint slot with the same index got text in SetTexts;
	/// ShowCarHint refuses to open slots left false.
	/// </summary>
	public bool[] haveSkill=new bool[4];
	public bool haveDecalSkill;
	public bool haveUpgradeSkill;

	// Use this for initialization
	void Start () {
		instance=this;
	}

	void OnDestroy() {
		instance=null;
		Destroy (gameObject.GetComponent<Rigidbody>());
		Destroy (gameObject.GetComponent<Collider>());
		Destroy (gameObject);
		Destroy (this);
	}

	/// <summary>
	/// Ignored while the garage tutorial runs; otherwise it toggles, but it only opens when
	/// SetTexts found a decal skill.
	/// </summary>
	public void ShowDecalHint() {
		if(!GarageTutorial.instance.isGarageTutorial)
		{
			if(decalHint.activeSelf)
			{
				CloseAllHints();
			}
			else
			{
				if(haveDecalSkill)
				{
					CloseAllHints();
					decalHint.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Tapping the open slot closes it; an empty slot (haveSkill false) never opens.
	/// </summary>
	public void ShowCarHint(int nr) {
		if(carHint[nr].activeSelf)
		{
			CloseAllHints();
		}
		else
		{
			if(haveSkill[nr])
			{
				// During the garage tutorial a car hint opens only at step 1, and opening it moves
				// the tutorial on to step 2 through AfterSkill.
				if(!GarageTutorial.instance.isGarageTutorial || (GarageTutorial.instance.isGarageTutorial && GarageTutorial.instance.step==1))
				{
					if(GarageTutorial.instance.isGarageTutorial)
					{
						GarageTutorial.instance.AfterSkill();
					}

					CloseAllHints();
					carHint[nr].SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Unlike the other hints, this one opens without checking haveUpgradeSkill, because SetTexts
	/// always gives it text (either the special's value or the locked-special message).
	/// </summary>
	public void ShowUpgradeHint() {
		if(!GarageTutorial.instance.isGarageTutorial)
		{
			if(upgradeHint.activeSelf)
			{
				CloseAllHints();
			}
			else
			{

				CloseAllHints();
				upgradeHint.SetActive(true);
			}
		}
	}

	public void ShowCarHint1() {
		ShowCarHint(0);
	}

	public void ShowCarHint2() {
		ShowCarHint(1);
	}

	public void ShowCarHint3() {
		ShowCarHint(2);
	}

	public void ShowCarHint4() {
		ShowCarHint(3);
	}

	/// <summary>
	/// Hides every hint object unconditionally, so it is also safe to call when nothing is open.
	/// </summary>
	public void CloseAllHints() {
		decalHint.SetActive(false);
		for(int i=0; i<carHint.Length; i++)
		{
			carHint[i].SetActive(false);
		}
		upgradeHint.SetActive(false);
	}

	/// <summary>
	/// Rebuilds every hint text for the car currently shown in GaragePane and resets the have*
	/// flags first, so flags from a previously viewed car never carry over.
	/// </summary>
	public void SetTexts() {
		int carNumber=Global.AvailableCarToCar(GaragePane.instance.activeCarNr);
		string carSpecial=GaragePane.instance.carSpecial;
		haveDecalSkill=false;
		for(int i=0; i<4; i++)
		{
			haveSkill[i]=false;
		}
		haveUpgradeSkill=false;

		float value=CarsData.instance.cars[carNumber].specialValue;

		//Skills from car
		int nr=0; //count skills
		if(CarsData.instance.cars[carNumber].bonusLife>0 && carSpecial!="Extra_Life")
		{
			carHintText[nr].text=TextsData.GetText("garage_hint_extraLIfe");
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].cashModifier!=1 && carSpecial!="Cash_Multiplier")
		{
			// Multipliers are shown as a percent gain, e.g. cashModifier 1.25 gives 1.25*100-100 =
			// 25. Convert.ToInt32 rounds to the nearest integer instead of truncating, so a float
			// such as 14.9999 still shows 15.
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_cash"),System.Convert.ToInt32(CarsData.instance.cars[carNumber].cashModifier*100-100));
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].easyCombo>0 && carSpecial!="Easy_Combo")
		{
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_combo"),System.Convert.ToInt32(CarsData.instance.cars[carNumber].easyCombo*100-100));
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].easyNearMiss!=1 && carSpecial!="Easy_Near_Miss")
		{
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_nearMiss"),System.Convert.ToInt32(CarsData.instance.cars[carNumber].easyNearMiss*100-100));
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].headStart>0 && carSpecial!="Head_Start")
		{
			// Head start is passed to the text as its raw value, not as a percentage.
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_headStart"),(CarsData.instance.cars[carNumber].headStart));
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].moreCoins>0 && carSpecial!="More_Coins")
		{
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_coins"),System.Convert.ToInt32(CarsData.instance.cars[carNumber].moreCoins*100-100));
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].moreStars>0 && carSpecial!="More_Stars")
		{
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_stars"),System.Convert.ToInt32(CarsData.instance.cars[carNumber].moreStars*100-100));
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].oilBraking>0 && carSpecial!="Reduced_Slow_Down")
		{
			// Oil braking is shown as a plain percentage with no -100, e.g. 0.3 gives 30.
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_oil"),System.Convert.ToInt32(CarsData.instance.cars[carNumber].oilBraking*100));
			haveSkill[nr]=true;
			nr++;
		}
		if(CarsData.instance.cars[carNumber].pointsModifier!=1 && carSpecial!="Points_Multiplier")
		{
			carHintText[nr].text=string.Format(TextsData.GetText("garage_hint_points"),System.Convert.ToInt32(CarsData.instance.cars[carNumber].pointsModifier*100-100));
			haveSkill[nr]=true;
			nr++;
		}


		//Skills from decal
		int decalNumber=GaragePane.instance.carDecal;
		// A negative decal number means no decal, so haveDecalSkill stays false. Extra time takes
		// precedence over the cash bonus, and only one decal skill is shown.
		if(decalNumber>=0)
		{
			if(DecalsData.instance.extraTime[decalNumber]>0)
			{
				decalHintText.text=string.Format(TextsData.GetText("car_skill_time"),(DecalsData.instance.extraTime[decalNumber]));
				haveDecalSkill=true;
			}
			else if(DecalsData.instance.cashModifier[decalNumber]>0)
			{
				// Decal cash modifiers use the same percent-gain form, e.g. 1.2 gives (1.2-1)*100
				// = 20.
				decalHintText.text=string.Format(TextsData.GetText("car_skill_cash"),System.Convert.ToInt32((DecalsData.instance.cashModifier[decalNumber]-1)*100));
				haveDecalSkill=true;
			}
		}


		//Upgraded skills
		if(CarsData.instance.cars[carNumber].specialUnlocked)
		{
			// The upgrade text uses the car's specialValue with the same formula as the matching
			// car skill above.
			haveUpgradeSkill=true;
			switch(carSpecial)
			{
			case "Reduced_Slow_Down":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_oil"),System.Convert.ToInt32(value*100));
				break;
			case "Cash_Multiplier":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_cash"),System.Convert.ToInt32(value*100-100));
				break;
			case "Points_Multiplier":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_points"),System.Convert.ToInt32(value*100-100));
				break;
			case "More_Coins":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_coins"),System.Convert.ToInt32(value*100-100));
				break;
			case "More_Stars":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_stars"),System.Convert.ToInt32(value*100-100));
				break;
			case "Head_Start":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_headStart"),System.Convert.ToInt32(value));
				break;
			case "Easy_Near_Miss":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_nearMiss"),System.Convert.ToInt32(value*100-100));
				break;
			case "Easy_Combo":
				upgradeHintText.text=string.Format(TextsData.GetText("garage_hint_combo"),System.Convert.ToInt32(value*100-100));
				break;
			case "Extra_Life":
				upgradeHintText.text=TextsData.GetText("garage_hint_extraLIfe");
				break;
			}
		}
		else
		{
			// While the special is locked, the upgrade hint still gets a generic text, which is
			// why ShowUpgradeHint needs no flag check.
			upgradeHintText.text=TextsData.GetText("garage_hint_special");
		}
	}



}
