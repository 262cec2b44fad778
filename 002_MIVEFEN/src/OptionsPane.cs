/*
 * Runs the options panel, chiefly the choice among six control schemes formed by a steering value
 * (0, 1 or 2) and an acceleration flag (1 or 0). Open reads both values from the saved
 * preferences, resets every option button to unselected, and calls CheckSteering. CheckSteering
 * marks the button for the saved pair and applies it through the matching SetSteering method,
 * which redraws the buttons, sets the preview sprite and localized texts, and saves the pair.
 * Steering 2 also reveals the input binding group, whose no-controller label Update refreshes.
 * Back and BackButtonAction close the sub-views before the panel itself may close.
 */
using UnityEngine;
using MIVEFEN.ExtendedInput;

public class OptionsPane : MonoBehaviour
{
	public static OptionsPane instance;
	public GameObject pane;
	public GameObject steeringType;
	/// <summary>
	/// Working copy of the control scheme; SaveSteeringChange writes both values back to the
	/// preferences.
	/// </summary>
	private int steering, acceleration;
	private float startSoundValue;
	private float startMusicValue;
	private float startTiltSensitivity;
	/// <summary>
	/// Code 1 to 6 set by ChooseSteering for the current pair, in the same order as SetSteering1 to
	/// SetSteering6.
	/// </summary>
	private int startSteering;
	
	/// <summary>
	/// Parallel arrays indexed by option: selectBtn[i] is the unselected look and selectedBtn[i]
	/// the selected look of option i, and the code shows one of each pair at a time.
	/// </summary>
	public GameObject[] selectBtn;
	public GameObject[] selectedBtn;
	
	public Sprite[] steeringSprite;
	public SpriteRenderer currentSteering;
	
	public TextMesh steeringTitle, steeringDescription;
	
	public InputBindingWindow inputBindingWindow;
	public GameObject inputBindingGroup;
	public GameObject inputNoControllerLabel;
	public GameObject LanguageLabel;
	
	/// <summary>
	/// One-shot flag: the next Open shows the steering view directly and clears the flag.
	/// </summary>
	public bool chooseSteeringFirst;
	public TextMesh language;
	
	void Start()
	{
		OptionsPane.instance = this;
		pane.SetActive(false);
		// Subscribed here and removed in OnDestroy, so the labels follow language changes only
		// while this pane exists.
		TextsData.languageChangedEvent += SetText;

		//Code to disappear the local option
		if (TextsData.instance.localAvailable == false) {
			LanguageLabel.SetActive(false);
		}
		language.text = TextsData.GetText("options_langLocal");
	
	
	}

	void Update()
	{
		if(this.pane.activeSelf && this.inputBindingGroup.activeSelf)
		{
			// Checked every frame, but only while the binding controls are visible, so the label
			// follows controllers being connected or removed.
			inputNoControllerLabel.SetActive(GameInput.ConnectedControllerCount == 0);
		}
	}
	
	void OnDestroy()
	{
		OptionsPane.instance = null;
		
		TextsData.languageChangedEvent -= SetText;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	/// <summary>
	/// Re-running CheckSteering re-applies the current scheme, which fetches its title and
	/// description again in the new language.
	/// </summary>
	public void SetText()
	{
		language.text = TextsData.GetText("options_langLocal");
		CheckSteering();
	}
	
	public void Open()
	{
		// Sound, music and tilt values are captured again on every open.
		this.startSoundValue = PrefsManager.prefsContainer.soundValue;
		this.startMusicValue = PrefsManager.prefsContainer.musicValue;
		this.startTiltSensitivity = PrefsManager.prefsContainer.sensitivity;
		
		this.pane.SetActive(true);
		
		if(chooseSteeringFirst)
		{
			this.steeringType.SetActive(true);
			chooseSteeringFirst = false;
		}
		else
		{
			this.steeringType.SetActive(false);
		}
		
		if(MenuController2.instance != null) {
			MenuController2.instance.HideUpperBelt();
		}
		
		this.steering = PrefsManager.prefsContainer.steering;
		this.acceleration = PrefsManager.prefsContainer.acceleration;
		
		// Clears every selection before CheckSteering marks the saved one, so an earlier choice is
		// not left highlighted.
		for(int i=0; i<selectBtn.Length; i++)
		{
			this.selectBtn[i].SetActive(true);
			this.selectedBtn[i].SetActive(false);
		}
		
		CheckSteering();
	}

	/// <summary>
	/// Maps the pair to an option: steering 1 gives option 0 or 1, steering 0 gives 2 or 3, and
	/// steering 2 gives 4 or 5, with acceleration 1 choosing the lower index. Example: steering 0
	/// with acceleration 0 selects option 3 through SetSteering4. A pair outside these values marks
	/// nothing, but the binding group is still shown or hidden. Because each SetSteering method
	/// saves, this also writes the preferences.
	/// </summary>
	public void CheckSteering()
	{
		switch(this.steering)
		{
			case(1):
				switch(this.acceleration)
				{
					case(1):
						selectBtn[0].SetActive(false);
						selectedBtn[0].SetActive(true);
						SetSteering1();
						break;
					
					case(0):
						selectBtn[1].SetActive(false);
						selectedBtn[1].SetActive(true);
						SetSteering2();
						break;
				}
				break;
			
			case (0):
				switch(this.acceleration)
				{
					case(1):
						selectBtn[2].SetActive(false);
						selectedBtn[2].SetActive(true);
						SetSteering3();
						break;
					
					case(0):
						selectBtn[3].SetActive(false);
						selectedBtn[3].SetActive(true);
						SetSteering4();
						break;
				}
				break;

			case (2):
				switch(this.acceleration)
				{
					case(1):
						selectBtn[4].SetActive(false);
						selectedBtn[4].SetActive(true);
						SetSteering5();
						break;

					case(0):
						selectBtn[5].SetActive(false);
						selectedBtn[5].SetActive(true);
						SetSteering6();
						break;
				}
				break;
		}
		this.inputBindingGroup.SetActive(this.steering == 2);
	}
	
	/// <summary>
	/// Hides the panel and calls HideUpperBelt, the same call Open makes.
	/// </summary>
	public void Close()
	{
		this.pane.SetActive(false);
		MenuController2.instance.HideUpperBelt();

	}
	
	/// <summary>
	/// Records the current pair as code 1 to 6 in startSteering, then shows the steering view; a
	/// pair outside the six leaves the previous code in place.
	/// </summary>
	public void ChooseSteering()
	{
		if(this.steering == 1 && this.acceleration == 1)
		{
			startSteering = 1;
		}
		else if(this.steering == 1 && this.acceleration == 0)
		{
			startSteering = 2;
		}
		else if(this.steering == 0 && this.acceleration == 1)
		{
			startSteering = 3;
		}
		else if(this.steering == 0 && this.acceleration == 0)
		{
			startSteering = 4;
		}

		else if(this.steering == 2 && this.acceleration == 1)

		{
			
			
			startSteering = 5;
		}

		else if(this.steering == 2 && this.acceleration == 0)

		{
			
			
			startSteering = 6;
		}
		
		this.steeringType.SetActive(true);
	}
	
	
	/// <summary>
	/// Returns true only when no sub-view needed closing, so the caller may close the panel. With
	/// the steering view open, it re-runs Open, which hides that view once chooseSteeringFirst is
	/// spent. With the binding window open, it hides the window, except during a rebind, where the
	/// press is swallowed.
	/// </summary>
	public bool Back()
	{
		if(this.steeringType.activeSelf)
		{
			this.Open();
			return false;
		}
		
		if(this.inputBindingWindow.IsActive())
		{
			if(this.inputBindingWindow.IsRebinding())
			{
				
				return false;
				
			}
			else
			{
				this.inputBindingWindow.Hide();
				return false;
			}
			
		}
		
		return true;
	}
	
	/// <summary>
	/// SetSteering1 to SetSteering6 share one pattern: reset every button, set the pair, show the
	/// scheme's sprite and texts, mark its own button, then save.
	/// </summary>
	public void SetSteering1()
	{
		for(int i=0; i<selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(true);
			selectedBtn[i].SetActive(false);
		}
		
		steering = 1;
		acceleration =1;
		this.currentSteering.sprite = this.steeringSprite[0];
		this.steeringTitle.text = (TextsData.GetText("steering_buttons_man_acc"));
		this.steeringDescription.text = (TextsData.GetText("steering_buttons_man_acc_desc"));
		
		selectBtn[0].SetActive(false);
		selectedBtn[0].SetActive(true);

		SaveSteeringChange();
	}
	
	public void SetSteering2()
	{
		for(int i=0; i<selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(true);
			selectedBtn[i].SetActive(false);
		}
		
		steering = 1;
		acceleration = 0;
		this.currentSteering.sprite = this.steeringSprite[1];
		this.steeringTitle.text = (TextsData.GetText("steering_buttons_auto_acc"));
		this.steeringDescription.text = (TextsData.GetText("steering_buttons_auto_acc_desc"));
		
		selectBtn[1].SetActive(false);
		selectedBtn[1].SetActive(true);

		SaveSteeringChange();
	}

	public void SetSteering3()
	{
		for(int i=0; i<selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(true);
			selectedBtn[i].SetActive(false);
		}
		
		this.steering = 0;
		this.acceleration =1;
		this.currentSteering.sprite = this.steeringSprite[2];
		this.steeringTitle.text = (TextsData.GetText("steering_tilt_man_acc"));
		this.steeringDescription.text = (TextsData.GetText("steering_tilt_man_acc_desc"));
		
		selectBtn[2].SetActive(false);
		selectedBtn[2].SetActive(true);

		SaveSteeringChange();
	}

	public void SetSteering4()
	{
		for(int i=0; i<selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(true);
			selectedBtn[i].SetActive(false);
		}
		
		this.steering = 0;
		this.acceleration = 0;
		this.currentSteering.sprite = this.steeringSprite[3];
		this.steeringTitle.text = (TextsData.GetText("steering_tilt_auto_acc"));
		this.steeringDescription.text = (TextsData.GetText("steering_tilt_auto_acc_desc"));
		
		selectBtn[3].SetActive(false);
		selectedBtn[3].SetActive(true);

		SaveSteeringChange();
	}






	public void SetSteering5()
	{

		for(int i=0; i<selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(true);
			selectedBtn[i].SetActive(false);
		}
		
		steering = 2;
		acceleration =1;
		this.currentSteering.sprite = this.steeringSprite[4];
		this.steeringTitle.text = (TextsData.GetText("steering_pad_man_acc"));
		this.steeringDescription.text = (TextsData.GetText("steering_pad_man_acc_desc"));
		
		selectBtn[4].SetActive(false);
		selectedBtn[4].SetActive(true);
		SaveSteeringChange();
	}
	
	public void SetSteering6()
	{

		for(int i=0; i<selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(true);
			selectedBtn[i].SetActive(false);
		}
		
		steering = 2;
		acceleration = 0;
		this.currentSteering.sprite = this.steeringSprite[4];
		this.steeringTitle.text = (TextsData.GetText("steering_pad_auto_acc"));
		this.steeringDescription.text = (TextsData.GetText("steering_pad_auto_acc_desc"));
		
		selectBtn[5].SetActive(false);
		selectedBtn[5].SetActive(true);

		SaveSteeringChange();
	}





	
	public void RebindAction()
	{
		this.inputBindingWindow.Show();
	}
	
	/// <summary>
	/// Writes the pair and saves immediately, on every selection.
	/// </summary>
	public void SaveSteeringChange()
	{
		PrefsManager.prefsContainer.steering = this.steering;
		PrefsManager.prefsContainer.acceleration = this.acceleration;
		PrefsManager.instance.SavePrefs();
	}
	
	/// <summary>
	/// A back press during rebinding cancels key detection instead of closing anything; otherwise
	/// Back's result is discarded, so this method never closes the panel itself.
	/// </summary>
	public void BackButtonAction()
	{
		if(this.inputBindingWindow.IsRebinding()) {
			this.inputBindingWindow.CancelDetect();
		} else {
			this.Back();
		}
	}

	public void ChangeLang()
	{
		
		
		TextsData.instance.Reload();
		
	}

	public void Restore()

	{
		print("OpTIONSPANE_Restore");
		ShopManager.instance.Restore();
		
	}
	
}
