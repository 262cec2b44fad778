using System.Collections;
using UnityEngine;

/// <summary>
/// Boss race.
/// </summary>
public class BossRace : MonoBehaviour
{

	#region Static Properties & Methods

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so readers must check for null once the race is gone.
	/// </summary>
	public static BossRace instance; // Static reference to self

	#endregion Static Properties & Methods

	#region Editable Properties & Methods

	public TextMesh[] placeText; // Place text for player and boss
	public Transform playerPos; // Player position transform component
	public Transform bossPos; // Boss positon transform component
	public SpriteRenderer playerSprite; // Player sprite
	public SpriteRenderer bossSprite; // Boss sprite
	public TextMesh[] raceReq; // Requirements text
	public TextMesh playerValue; // Player value text
	public TextMesh bossValue; // Boss value text
	public float currentBossValue; // Boss current value
	public int bossEndValue; // Boss end value

	#endregion Editable Properties & Methods

	#region Private Properties & Methods

	private float moveSpeed = 2f; // Speed of positions changing
	private float bossValuePesSec; // Value of boss points icreasing per second
	private bool gameStarted = false; // Flag reporting that game has been started

	private float startY1; // Temporary variable, defines for boss train
	private float startY2; // Temporary variable, defines for player train
	public bool playerFirst; // Flag, reporting if player is first
	public bool positionsDraw; // Flag, reporting if positions is equal and boss and player near each other

	/// <summary>
	/// Init defaults on scene start.
	/// </summary>
	private void Start()
	{
		instance = this; // Link self with a static instance

		// Remember start position of boss and player
		startY1 = bossPos.position.y;
		startY2 = playerPos.position.y;

		// Set requirement text
		for (int i = 0; i < raceReq.Length; i++)
		{
			raceReq[i].text = ConditionsChecker.instance.conditionShortText[0];
		}

		// Set needed sprites
		playerSprite.sprite = SpritesContainer.instance.playerAvatar;
		bossSprite.sprite = SpritesContainer.instance.bossAvatar;

		// Get end values of boss and round it up a little bit with a small randomizer
		bossEndValue = ConditionsChecker.instance.valueReq[0];
		// Scales the requirement by a random 0.95 to 1.05; a requirement of 1000 gives a target
		// from 950 to 1050.
		bossEndValue = System.Convert.ToInt32(bossEndValue * Random.Range(0.95f, 1.05f));
	}

	/// <summary>
	/// Destroy all components and self on destroy.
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
	/// Starts the race.
	/// </summary>
	public void StartRace()
	{
		// Get the value of points that the teacher needs to collect per second
		bossValuePesSec = (float)bossEndValue / GameController.instance.startMaxTime;

		// Set that the game has been started
		gameStarted = true;
	}

	/// <summary>
	/// Updates the start point values on the start.
	/// </summary>
	public void UpdateStartValue()
	{
		// Update player value
		ConditionsChecker.instance.UpdateConditions();
		playerValue.text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[0]);
	}

	/// <summary>
	/// Updates current boss points if game has been started.
	/// </summary>
	private void Update()
	{
		// Exit if game is in pause or non-active
		if (!GameController.instance.gameReady || GameController.instance.isPaused) return;

		// If game has started update boss points value
		if (gameStarted)
		{
			// Update the value
			if (currentBossValue < bossEndValue)
			{
				// Grows by frame time, so the rate is the same at any frame rate; it never goes
				// past bossEndValue.
				currentBossValue += bossValuePesSec * Time.deltaTime;
				// Limit the value by the end value
				if (currentBossValue > bossEndValue) currentBossValue = bossEndValue;
			}
		}
	}

	/// <summary>
	/// Checks conditions on each frame.
	/// </summary>
	private void LateUpdate()
	{
		// If player before - do changes
		if (ConditionsChecker.instance.currentValue[0] > System.Convert.ToInt32(currentBossValue)
			&& playerFirst == false)
		{
			ChangePositions();
			SetPositionsNumbers(false);
			// If player behind - do changes
		} else if (ConditionsChecker.instance.currentValue[0] < System.Convert.ToInt32(currentBossValue)
			&& playerFirst == true)
		{
			ChangePositions();
			SetPositionsNumbers(false);
			// If positions are similar, draw one number
		} else if (ConditionsChecker.instance.currentValue[0] == System.Convert.ToInt32(currentBossValue)
			&& playerFirst == false)
		{
			SetPositionsNumbers(true);
			// Support function, always draw them smilarly in a corner case
		} else if (positionsDraw)
		{
			SetPositionsNumbers(false);
		}

		// Update values of boss and player
		playerValue.text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[0]);
		bossValue.text = Global.NumbersDivider(System.Convert.ToInt32(currentBossValue));
	}

	/// <summary>
	/// Changes the positions.
	/// </summary>
	public void ChangePositions()
	{
		// Stopping both coroutines first keeps two movement loops from pushing the same transforms
		// in opposite directions.
		StopCoroutine("PlayerFirst");
		StopCoroutine("PlayerLast");

		playerFirst = !playerFirst;

		if (playerFirst) {
			// If player first - start this coroutine
			StartCoroutine("PlayerFirst");
		} else {
			// If player last - start this coroutine
			StartCoroutine("PlayerLast");
		}
	}

	/// <summary>
	/// Set the boss position lower than player
	/// </summary>
	public IEnumerator PlayerFirst()
	{
		// Moves each marker by moveSpeed per step until it passes the other's start height; it can
		// overshoot by up to one step.
		while (true) {
			// Check trains positions
			if (!(playerPos.position.y < startY1 || bossPos.position.y > startY2))
			{
				break;
			}
			// If player position is somewhere lower than the start, make it at the top of everything
			if (playerPos.position.y < startY1) {
				playerPos.position = new Vector3(playerPos.position.x, playerPos.position.y + moveSpeed, playerPos.position.z);
			}
			// If boss position is somewhere higher than the start, make it at the bottom of everything
			if (bossPos.position.y > startY2) {
				bossPos.position = new Vector3(bossPos.position.x, bossPos.position.y - moveSpeed, bossPos.position.z);
			}
			// In practice this waits at least one frame, so the swap runs at about one step per
			// frame.
			yield return new WaitForSeconds(0.01f);
		}
		yield return null;
	}

	/// <summary>
	/// Set the boss position higher than player
	/// </summary>
	public IEnumerator PlayerLast()
	{
		while (true)
		{
			// Check trains positions
			if (!(playerPos.position.y > startY2 || bossPos.position.y < startY1))
			{
				break;
			}
			// If player position is somewhere higher than the start, make it at the bottom of everything
			if (playerPos.position.y > startY2) {
				playerPos.position = new Vector3(playerPos.position.x, playerPos.position.y - moveSpeed, playerPos.position.z);
			}
			// If boss position is somewhere lower than the start, make it at the top of everything
			if (bossPos.position.y < startY1) {
				bossPos.position = new Vector3(bossPos.position.x, bossPos.position.y + moveSpeed, bossPos.position.z);
			}
			yield return new WaitForSeconds(0.01f);
		}
		yield return null;
	}

	/// <summary>
	/// Sets the positions numbers.
	/// </summary>
	/// <param name="draw">If set to <c>true</c> positions are drawn the same.</param>
	public void SetPositionsNumbers(bool draw)
	{
		if (draw)
		{
			positionsDraw = true;
			// Only the numbers change; which marker is on top shows who leads, so slot 0 is always
			// "1.".
			placeText[0].text = "1.";
			placeText[1].text = "1.";
		} else
		{
			positionsDraw = false;
			placeText[0].text = "1.";
			placeText[1].text = "2.";
		}
	}

	#endregion Private Properties & Methods
}
