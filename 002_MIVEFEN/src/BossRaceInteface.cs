using UnityEngine;

/// <summary>
/// Boss race end window.
/// </summary>
public class BossRaceInteface : MonoBehaviour
{

	#region Editable Properties & Methods

	public TextMesh score1; // Score text 1
	public TextMesh score2; // Score text 2
	public TextMesh[] stageReqShort; // Stage requirements
	public TextMesh[] placeText; // Places text
	public SpriteRenderer avatar1; // Avatar 1
	public SpriteRenderer avatar2; // Avatar 2

	#endregion Editable Properties & Methods

	#region Private Properties & Methods

	private int bossValue; // Boss value
	private int playerValue; // Player value

	public bool endGame; // Check if it is the end of the game

	/// <summary>
	/// Init defaults on scene start.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Auto-show in editor.
	/// </summary>
	private void OnEnable()
	{
		// Called every time the window is enabled, so scores are read from the race's state at
		// that moment.
		Show();
	}

	/// <summary>
	/// Show this window.
	/// </summary>
	public void Show()
	{
		// Checking if game still exists
		if (BossRace.instance != null)
		{
			// If game has been finished
			if (endGame)
			{
				// Get end value
				bossValue = BossRace.instance.bossEndValue;
				playerValue = ConditionsChecker.instance.currentValue[0];

				// If both values are the same then draw them similarry
				if (bossValue == playerValue)
				{
					placeText[0].text = "1.";
					placeText[1].text = "1.";
				} else
				{
					// If they are un-similar - set them differently
					placeText[0].text = "1.";
					placeText[1].text = "2.";
				}

				// Set values
				if (playerValue > bossValue) {
					score2.text = Global.NumbersDivider(bossValue);
					score1.text = Global.NumbersDivider(playerValue);
					avatar2.sprite = SpritesContainer.instance.bossAvatar;
					avatar1.sprite = SpritesContainer.instance.playerAvatar;
				} else
				{
					score2.text = Global.NumbersDivider(playerValue);
					score1.text = Global.NumbersDivider(bossValue);
					avatar1.sprite = SpritesContainer.instance.bossAvatar;
					avatar2.sprite = SpritesContainer.instance.playerAvatar;
				}

			} else {
				// Get current result value
				bossValue = System.Convert.ToInt32(BossRace.instance.currentBossValue);
				playerValue = ConditionsChecker.instance.currentValue[0];

				// If both values are the same then draw them similarry
				if (BossRace.instance.positionsDraw)
				{
					placeText[0].text = "1.";
					placeText[1].text = "1.";
				} else
				{
					// If they are un-similar - set them differently
					placeText[0].text = "1.";
					placeText[1].text = "2.";
				}

				// Set values
				if (BossRace.instance.playerFirst) {
					score2.text = Global.NumbersDivider(bossValue);
					score1.text = Global.NumbersDivider(playerValue);
					avatar2.sprite = SpritesContainer.instance.bossAvatar;
					avatar1.sprite = SpritesContainer.instance.playerAvatar;
				} else {
					score2.text = Global.NumbersDivider(playerValue);
					score1.text = Global.NumbersDivider(bossValue);
					avatar1.sprite = SpritesContainer.instance.bossAvatar;
					avatar2.sprite = SpritesContainer.instance.playerAvatar;
				}
			}

			// Get stage difficulty
			for (int i = 0; i < stageReqShort.Length; i++)
			{
				stageReqShort[i].text = ConditionsChecker.instance.conditionShortText[0];
			}
		}
	}

	#endregion Editable Properties & Methods

}
