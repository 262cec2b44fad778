/*
 * Feeds keyboard or controller input into the in-game buttons and the player's steering.
 * RefreshKeys picks the device code that every key query uses. Update waits out startDelay, then,
 * while the game is ready, not over and not paused, copies nitro, throttle and brake state into
 * the buttons and triggers the camera button. In controller mode it drives padSteeringValue and
 * pauses with a popup when no controller remains. In keyboard mode it pauses once to offer a newly
 * connected controller.
 */
using MIVEFEN.ExtendedInput;
using UnityEngine;

public class GameInterfaceInputDeviceSupport : MonoBehaviour
{
	public TurnButton leftButton;
	public TurnButton rightButton;
	public TurnButton altRightButton;
	public GameBoolButton throttleButton;
	public GameBoolButton nitroButton;
	public GameBoolButton[] brakeButtons;
	public GameButton changeCamButton;
	public GameButton pauseButton;
	public float startDelay = 1f;
	public bool paused;
	private float steeringDeadzone = 0.1f;
	private bool padEnabled;
	private InputDeviceCode currentDevice;
	private bool askedAboutController;

	private void Start()
	{
		this.RefreshKeys(true);
		// If the global flag is already cleared, this instance starts as though it had already
		// asked, so the connected-controller popup is not offered again.
		this.askedAboutController = !Global.canAskAboutController;
	}

	public void RefreshKeys(bool withPad = true)
	{
		this.padEnabled = withPad;
		this.currentDevice = ((!this.padEnabled) ? InputDeviceCode.Keyboard : InputDeviceCode.AnyController);
	}

	private bool ShouldDispatchInput()
	{
		GameController gameController = GameController.instance;
		return !this.paused && gameController && gameController.gameReady && !gameController.gameOver && !gameController.isPaused;
	}

	private void Update()
	{
		if (this.startDelay > 0f)
		{
			this.startDelay -= Time.deltaTime;
			return;
		}
		if (!this.ShouldDispatchInput())
		{
			return;
		}
		this.nitroButton.SetControllerPressed(this.IsNitroDown());
		if (this.throttleButton.isActiveAndEnabled)
		{
			this.throttleButton.SetControllerPressed(this.IsThrottleDown());
		}
		bool flag = this.IsBrakeDown();
		for (int i = 0; i < this.brakeButtons.Length; i++)
		{
			GameBoolButton gameBoolButton = this.brakeButtons[i];
			if (gameBoolButton.isActiveAndEnabled)
			{
				gameBoolButton.SetControllerPressed(flag);
			}
		}
		if (this.IsCameraDown())
		{
			this.changeCamButton.NaviAccept();
		}
		if (this.padEnabled)
		{
			GameController.instance.playerObj.padSteeringValue = this.GetSteering();
			if (GameInput.ConnectedControllerCount == 0)
			{
				GameInterface.instance.Pause();
				GameInterface.instance.pauseWindow.GetComponent<PauseWindow>().ShowControllerDisconnectedPopup();
			}
		}
		else if (GameInput.ConnectedControllerCount > 0 && !this.askedAboutController && PrefsManager.prefsContainer.start == 1)
		{
			// Both flags are set before pausing, so neither this instance nor a later one raises
			// the connected popup again.
			this.askedAboutController = true;
			Global.canAskAboutController = false;
			GameInterface.instance.Pause();
			GameInterface.instance.pauseWindow.GetComponent<PauseWindow>().ShowControllerConnectedPopup();
		}
	}

	private void DoEditorSteering()
	{
		float steering = this.GetSteering();
		if (this.leftButton.isActiveAndEnabled)
		{
			this.leftButton.SetControllerPressed(steering < 0f);
		}
		if (this.rightButton.isActiveAndEnabled)
		{
			this.rightButton.SetControllerPressed(steering > 0f);
		}
		if (this.altRightButton.isActiveAndEnabled)
		{
			this.altRightButton.SetControllerPressed(steering > 0f);
		}
	}

	private float GetSteering()
	{
		float axis = GameInput.GetAxis(GameAxis.Horizontal, false);
		// Deadzone: values with magnitude up to 0.1 become 0. For example, 0.08 gives 0, exactly
		// 0.1 also gives 0, and -0.5 stays -0.5.
		return (Mathf.Abs(axis) <= this.steeringDeadzone) ? 0f : axis;
	}

	private bool IsNitroDown()
	{
		return GameInput.IsKeyPressed(GameKey.Nitro, this.currentDevice);
	}

	private bool IsThrottleDown()
	{
		return GameInput.IsKeyPressed(GameKey.Throttle, this.currentDevice);
	}

	private bool IsBrakeDown()
	{
		return GameInput.IsKeyPressed(GameKey.Brake, this.currentDevice);
	}

	private bool IsCameraDown()
	{
		return GameInput.IsKeyDown(GameKey.ChangeCam, this.currentDevice);
	}
}
