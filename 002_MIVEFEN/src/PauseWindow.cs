/*
 * Shows the pause panel's stage badge and progress toward up to three stage conditions, all read
 * from ConditionsChecker. Start registers the static instance, subscribes Refresh to language
 * changes, and writes the stage number, tier sprite and condition labels; OnDestroy removes the
 * subscription. Each time the panel is enabled, OnEnable asks ConditionsChecker to recompute,
 * picks the bonus, boss or standard layout, and fills the value texts and bars. The controller
 * popup methods toggle their popups and hand control to GameInterface.
 */
using UnityEngine;
using UnityEngine.UI;
using InputPack;

public class PauseWindow : MonoBehaviour {

	public static PauseWindow instance;

    public SpriteRenderer stageSprite;
    public TextMesh stageNr;

    /// <summary>
    /// condition, currentValue and bar are indexed by condition row; Start and Refresh write three
    /// labels, so each array needs at least three entries.
    /// </summary>
    public TextMesh[] condition;
    public TextMesh[] currentValue;
    public Transform[] bar;

    public Sprite[] tierSprite;
    public GameObject[] stageElements;
    public GameObject[] bonusElements;

    public GameObject optiionsBtnEnabled;
    public GameObject optiionsBtnDisabled;

    public GameObject exitBtnEnabled;
    public GameObject exitBtnDisabled;

    public GameObject standardRace;
    public GameObject bossRace;

    /// <summary>
    /// Scratch values for the row being filled in OnEnable; they carry no meaning between calls.
    /// </summary>
    private int tempCurrentValue;
    private int tempReq;

    public GameObject controllerConnectedPopup;
    public GameObject controllerDisconnectedPopup;

    void Start () {
    	instance = this;

		TextsData.languageChangedEvent += Refresh;
        // The displayed stage is one-based, so currentMode 0 shows "1"; mapNr is one-based too, so
        // mapNr 1 picks tierSprite[0].
        stageNr.text = (Global.currentMode + 1f).ToString();
        stageSprite.sprite = tierSprite[(TracksData.instance.stage[System.Convert.ToInt32(Global.currentMode)].mapNr - 1)];

        for (int i = 0; i < 3; i++)
        {
            condition[i].text = ConditionsChecker.instance.conditionText[i];
        }
    }

    void OnDestroy()
    {
    	instance = null;
        TextsData.languageChangedEvent -= Refresh;
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Re-reads the three condition labels, so a language switch shows without reopening the panel.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < 3; i++)
        {
            condition[i].text = ConditionsChecker.instance.conditionText[i];
        }
    }

    void OnEnable()
    {
        // Progress is recomputed first so the values read below match the current race.
        ConditionsChecker.instance.UpdateConditions();

        if (Global.tutorial)
        {
            optiionsBtnEnabled.SetActive(false);
            optiionsBtnDisabled.SetActive(true);

            exitBtnEnabled.SetActive(false);
            exitBtnDisabled.SetActive(true);
        }
        else
        {
            optiionsBtnEnabled.SetActive(true);
            optiionsBtnDisabled.SetActive(false);

            exitBtnEnabled.SetActive(true);
            exitBtnDisabled.SetActive(false);
        }

        int howManyConditions;

        if (Global.playModeType == Global.PlayModeType.bonus)
        {
            howManyConditions = 1;

            for (int k = 0; k < stageElements.Length; k++)
            {
                stageElements[k].SetActive(false);
            }

            for (int k = 0; k < bonusElements.Length; k++)
            {
                bonusElements[k].SetActive(true);
            }

            bossRace.SetActive(false);
            standardRace.SetActive(true);
        }
        else if (Global.isBoss)
        {
            howManyConditions = 1;

            bossRace.SetActive(true);
            standardRace.SetActive(false);
        }
        else
        {
            howManyConditions = 3;

            for (int k = 0; k < stageElements.Length; k++)
            {
                stageElements[k].SetActive(true);
            }

            for (int k = 0; k < bonusElements.Length; k++)
            {
                bonusElements[k].SetActive(false);
            }

            bossRace.SetActive(false);
            standardRace.SetActive(true);
        }

        for (int i = 0; i < howManyConditions; i++)
        {
			tempCurrentValue = ConditionsChecker.instance.currentValue[i];

			// In a boss race the requirement comes from BossRace.currentBossValue, converted to an
			// int, instead of valueReq.
			if (Global.isBoss){
				tempReq = System.Convert.ToInt32(BossRace.instance.currentBossValue);
			}
			else{
				tempReq = ConditionsChecker.instance.valueReq[i];
			}

            // A completed condition is shown as full: current is set to the requirement, so the
            // text reads req / req and the bar scale is 1.
            if (ConditionsChecker.instance.star[i])
            {
                tempCurrentValue = tempReq;
            }

            currentValue[i].text = Global.NumbersDivider(tempCurrentValue) + " / " + Global.NumbersDivider(tempReq);
            // The bar's x scale is the completed fraction, for example 1500 of 3000 gives 0.5;
            // converting the requirement to float keeps the division from truncating to zero.
            bar[i].localScale = new Vector3(tempCurrentValue / System.Convert.ToSingle(tempReq), 1f, 1f);
        }
    }

    public void ShowControllerConnectedPopup ()
    {
        controllerConnectedPopup.SetActive(true);
    }

    private void IgnoreControllerAction ()
    {
        controllerConnectedPopup.SetActive(false);
        GameInterface.instance.Pause();
    }

    private void SetControllerAction ()
    {
        GameInterface.instance.optionsPane.SetSteering5();
        controllerConnectedPopup.SetActive(false);
        GameInterface.instance.Pause();
        Global.canAskAboutController = true;
    }
    public void ShowControllerDisconnectedPopup ()
    {
        controllerDisconnectedPopup.SetActive(true);
    }

    public void HideControllerDisconnectedPopup ()
    {
        controllerDisconnectedPopup.SetActive(false);
    }

    private void GoToSteeringSettingsAction ()
    {
        HideControllerDisconnectedPopup();
        GameInterface.instance.OpenOptions();
    }

}
