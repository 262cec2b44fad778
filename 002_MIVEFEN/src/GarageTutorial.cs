/*
 * Runs the two step-by-step tutorials in the garage: one for car skills and upgrades and one for
 * the customize pane. The step field holds the current stage. Each Show* method sets the step, the
 * hint text, the arrow and the tutorial collider, and Continue moves on from the steps that wait
 * for a plain tap. Other steps are advanced when other code calls the matching public method.
 * Completion is stored through PrefsManager so a finished tutorial does not start again.
 * GarageSkillsHints reads isGarageTutorial and step to block or advance its hints.
 */
using UnityEngine;

public class GarageTutorial : MonoBehaviour {

	public static GarageTutorial instance;

	
	/// <summary>
	/// Garage tutorial steps run from 1 to 7 and customize tutorial steps from 8 to 15. The
	/// collider is active at exactly the steps Continue handles (2, 3, 5, 6, 7, 8, 10, 13 and 15)
	/// and inactive at the steps that wait on another action.
	/// </summary>
	public int step;
	public GameObject hint;
	public TextMesh hintText;
	public GameObject tutorialCollider;
	public GameObject[] tutorialArrow;

	public bool isGarageTutorial;
	public bool isCustomizeTutorial;
	

	void Awake() {
		instance=this;
	}

	public void CheckTutorials() {
		// When the game parameters turn a tutorial off, it is marked done and saved before any
		// checks, so it is never shown later.
		if(PrefsManager.prefsContainer.garageTutorial==0 && !GameParameters.instance.tutorialGarage)
		{
			PrefsManager.prefsContainer.garageTutorial=1;
			PrefsManager.instance.SavePrefs();
		}
		if(PrefsManager.prefsContainer.customizeTutorial==0  && !GameParameters.instance.tutorialCustomize)
		{
			PrefsManager.prefsContainer.customizeTutorial=1;
			PrefsManager.instance.SavePrefs();
		}

		// Garage tutorial state is only touched while the customize pane is hidden, and customize
		// tutorial state only while it is shown, so each tutorial keeps its flag while the player
		// is in the other view.
		if(PrefsManager.prefsContainer.garageTutorial==0 && !GaragePane.instance.customize.activeSelf)
		{
			isGarageTutorial=true;
			ShowSkills();
		}
		else if(!GaragePane.instance.customize.activeSelf)
		{
			isGarageTutorial=false;
			tutorialCollider.SetActive(false);
			hint.SetActive(false);
			HideTutorialArrow();
		}

		if(PrefsManager.prefsContainer.customizeTutorial==0 && GaragePane.instance.customize.activeSelf)
		{
			isCustomizeTutorial=true;
			ShowPaint();
		}
		else if(GaragePane.instance.customize.activeSelf)
		{
			isCustomizeTutorial=false;
			tutorialCollider.SetActive(false);
			hint.SetActive(false);
			HideTutorialArrow();
		}
	}

	void OnDestroy() {
		instance=null;
		Destroy (gameObject.GetComponent<Rigidbody>());
		Destroy (gameObject.GetComponent<Collider>());
		Destroy (gameObject);
		Destroy (this);
	}

	public void HideAllHints() {
		hint.SetActive(false);
	}

	/// <summary>
	/// Maps a step to its arrow index; steps 2, 7, 8, 10 and 15 have no arrow. Step 14 uses index
	/// 9, so the array needs at least 10 entries.
	/// </summary>
	public void ShowTutorialArrow() {
		switch (step) {
		case 1:
			tutorialArrow[0].SetActive(true);
			break;
		case 3:
			tutorialArrow[1].SetActive(true);
			break;
		case 4:
			tutorialArrow[2].SetActive(true);
			break;
		case 5:
			tutorialArrow[3].SetActive(true);
			break;
		case 6:
			tutorialArrow[4].SetActive(true);
			break;
		case 9:
			tutorialArrow[5].SetActive(true);
			break;
		case 11:
			tutorialArrow[6].SetActive(true);
			break;
		case 12:
			tutorialArrow[7].SetActive(true);
			break;
		case 13:
			tutorialArrow[8].SetActive(true);
			break;
		case 14:
			tutorialArrow[9].SetActive(true);
			break;
		}
	}

	public void HideTutorialArrow() {
		for(int i=0; i<tutorialArrow.Length; i++)
		{
			tutorialArrow[i].SetActive(false);
		}
	}

	/// <summary>
	/// Entry point of the garage tutorial; GarageSkillsHints.ShowCarHint only acts in tutorial mode
	/// at this step 1.
	/// </summary>
	public void ShowSkills() {
		step=1;
		hintText.characterSize=1.5f;
		HideTutorialArrow();
		tutorialCollider.SetActive(false);
		hintText.alignment = TextAlignment.Center;
		hintText.text=TextsData.GetText("tutorial_garage_skills");
		hint.SetActive(true);
		ShowTutorialArrow();
		SoundManager.instance.PlayAchievementSound();

	}

	/// <summary>
	/// Called from GarageSkillsHints when the player opens a car hint at step 1; the collider then
	/// lets a tap move on through Continue.
	/// </summary>
	public void AfterSkill() {
		step=2;
		HideTutorialArrow();
		hintText.text=TextsData.GetText("tutorial_garage_skills_desc");
		tutorialCollider.SetActive(true);
	}

	/// <summary>
	/// Steps not listed here do nothing on a tap, because they wait for a specific action that
	/// calls their own Show* method.
	/// </summary>
	public void Continue() {
		switch (step) {
		case 2:
			ShowMaxUpgrade();
			break;
		case 3:
			ShowNextCarArrow();
			break;
		case 5:
			ShowSpeed();
			break;
		case 6:
			TutorialFinished();
			break;
		case 7:
			FinishGarageTutorial();
			break;
		case 8:
			ChangeColor();
			break;
		case 10:
			ShowChangeDecal();
			break;
		case 13:
			ShowBuyDecal();
			break;
		case 15:
			ShowCustomizeFinished();
			break;
		}
	}

	public void ShowMaxUpgrade() {
		step=3;
		tutorialCollider.SetActive(true);
		hintText.text=TextsData.GetText("tutorial_garage_special");
		ShowTutorialArrow();
	}
	
	public void ShowNextCarArrow() {
		step=4;
		HideTutorialArrow();
		hintText.text=TextsData.GetText("tutorial_garage_nextCar");
		ShowTutorialArrow();
		tutorialCollider.SetActive(false);
	}

	public void ShowNextCar() {
		step=5;
		HideTutorialArrow();
		hintText.text=TextsData.GetText("tutorial_garage_nexCarSkills");
		ShowTutorialArrow();
		tutorialCollider.SetActive(true);
	}

	public void ShowSpeed() {
		step=6;
		tutorialCollider.SetActive(true);
		HideTutorialArrow();
		hintText.text=TextsData.GetText("tutorial_garage_speed");
		hintText.alignment = TextAlignment.Left;
		hintText.characterSize=1.3f;
		ShowTutorialArrow();
	}

	public void TutorialFinished() {
		step=7;
		tutorialCollider.SetActive(true);
		HideTutorialArrow();
		hintText.text=TextsData.GetText("tutorial_garage_finished");
		hintText.alignment = TextAlignment.Center;
		hintText.characterSize=1.5f;

	}

	/// <summary>
	/// Ends the garage tutorial at step 7; step is left at 7, but isGarageTutorial false stops
	/// GarageSkillsHints from checking it.
	/// </summary>
	public void FinishGarageTutorial() {
		HideTutorialArrow();
		hint.SetActive(false);
		tutorialCollider.SetActive(false);
		PrefsManager.prefsContainer.garageTutorial=1;
		PrefsManager.instance.SavePrefs();
		isGarageTutorial=false;
	}

	public void ShowPaint() {
		step=8;
		tutorialCollider.SetActive(true);
		HideTutorialArrow();
		hintText.text=TextsData.GetText("tutorial_customize_paint");
		hintText.alignment = TextAlignment.Center;
		hint.SetActive(true);
		SoundManager.instance.PlayAchievementSound();
	}

	public void ChangeColor() {
		step=9;
		tutorialCollider.SetActive(false);
		hintText.text=TextsData.GetText("tutorial_customize_color");
		ShowTutorialArrow();
	}

	public void ShowDecal() {
		step=10;
		HideTutorialArrow();
		tutorialCollider.SetActive(true);
		hintText.text=TextsData.GetText("tutorial_customize_decal");
	}

	public void ShowChangeDecal() {
		step=11;
		HideTutorialArrow();
		tutorialCollider.SetActive(false);
		hintText.text=TextsData.GetText("tutorial_customize_nextDecal");
		ShowTutorialArrow();
	}

	public void ShowChangeDecalColor() {
		step=12;
		HideTutorialArrow();
		tutorialCollider.SetActive(false);
		hintText.text=TextsData.GetText("tutorial_customize_decalColor");
		ShowTutorialArrow();
	}

	public void ShowDecalSkill() {
		step=13;
		HideTutorialArrow();
		tutorialCollider.SetActive(true);
		hintText.text=TextsData.GetText("tutorial_customize_decalSkill");
		ShowTutorialArrow();
	}

	public void ShowBuyDecal() {
		step=14;
		HideTutorialArrow();
		tutorialCollider.SetActive(false);
		hintText.text=TextsData.GetText("tutorial_customize_buyDecal");
		ShowTutorialArrow();
	}

	public void ShowDecalBuyed() {
		step=15;
		HideTutorialArrow();
		tutorialCollider.SetActive(true);
		hintText.text=TextsData.GetText("tutorial_customize_decalBuyed");
	}

	/// <summary>
	/// Saves the customized car before marking the customize tutorial done, and then persists both.
	/// </summary>
	public void ShowCustomizeFinished() {
		tutorialCollider.SetActive(false);
		isCustomizeTutorial=false;
		hint.SetActive(false);
		CustomizeController.instance.SaveCarInfo();
		PrefsManager.prefsContainer.customizeTutorial=1;
		PrefsManager.instance.SavePrefs();
	}
}
