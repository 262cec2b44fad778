/*
 * Tracks a pressed state fed separately by touch and by a game controller.
 */
using UnityEngine;

public class GameBoolButton: Multitouchable {

	private bool buttonPressedByTouch;
	private bool buttonPressedByController;

	public bool IsPressed {
		get {
			// Either source keeps it pressed; releasing one does not clear the other.
			return buttonPressedByTouch || buttonPressedByController;
		}
	}

	public override void OnTouchDown(Vector3 touchPos) {
		buttonPressedByTouch = true;
	}

	public override void OnTouchUp() {
		buttonPressedByTouch = false;
	}

	public void SetControllerPressed(bool pressed) {
		buttonPressedByController = pressed;
	}
}
