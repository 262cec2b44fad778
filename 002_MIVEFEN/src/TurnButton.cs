/*
 * Steers the player left or right while pressed by touch or controller, eases the matching arrow
 * sprite's scale, and steers back toward zero on release. Multitouch events and
 * SetControllerPressed set separate flags; IsPressed is true when either is set, and RefreshTurn
 * writes Global.turning and Global.turnToZero from it. Every frame, Update picks its limits from
 * GameController based on CamTest.instance.cam3 and pushes playerObj.turnValue toward plus or
 * minus maxTurn. While Global.turnToZero is set, it drives turnValue back to zero instead.
 */
using UnityEngine;

public class TurnButton : Multitouchable {
	public enum TurnSide {left=0,right=1};
	public TurnSide turnSide;
	
	bool grow;
	
	private const float maxTime = 0.75f;
	
	/// <summary>
	/// Touch and controller are tracked separately, so releasing one does not cancel a press still
	/// held through the other.
	/// </summary>
	bool buttonPressedByTouch;
	bool buttonPressedByController;

	public bool IsPressed {
		get {
			return buttonPressedByTouch || buttonPressedByController;
		}
	}
	
	public override void OnTouchDown(Vector3 touchPos) {
		buttonPressedByTouch = true;
		RefreshTurn();
	}
	
	public override void OnTouchUp() {
		buttonPressedByTouch = false;
		RefreshTurn();
	}
	
	public void SetControllerPressed(bool pressed)
	{
		buttonPressedByController = pressed;
		RefreshTurn();
	}
	
	/// <summary>
	/// Called on every press-state change; only the combined IsPressed decides the two Global
	/// flags.
	/// </summary>
	private void RefreshTurn()
	{
		if(IsPressed)
		{
			Global.turnToZero = false;
			Global.turning = true;
		}
		else
		{
			Global.turnToZero = true;
			Global.turning = false;
		}
	}
	
	float maxTurn;
	float turnSpeed2;

	void Update() {
		// cam3 selects the second set of limits and speeds, and these are re-read every frame, so
		// changes to GameController take effect at once.
		if(!CamTest.instance.cam3) {
			maxTurn = GameController.instance.maxTurn1_GUI;
			turnSpeed2 = GameController.instance.turnSpeed2_1GUI;
			turnToZeroSpeed = GameController.instance.turnToZeroSpeed1_GUI;
		} else {
			maxTurn = GameController.instance.maxTurn2_GUI;
			turnSpeed2 = GameController.instance.turnSpeed2_2GUI;
			turnToZeroSpeed = GameController.instance.turnToZeroSpeed2_GUI;
		} 
		
		if(IsPressed == true) {
			if(turnSide == TurnSide.left) {
				// While pressed, the arrow shrinks at 2 units per second and stops at 0.7. Going
				// from 1 to 0.7 takes 0.3/2 = 0.15 s, and on release it grows back to 1 at the
				// same rate.
				if(GameInterface.instance.leftArrowSprite.transform.localScale.x > 0.7f) {
					GameInterface.instance.leftArrowSprite.transform.localScale = new Vector3(GameInterface.instance.leftArrowSprite.transform.localScale.x - Time.deltaTime*2f, GameInterface.instance.leftArrowSprite.transform.localScale.y - Time.deltaTime*2f, GameInterface.instance.leftArrowSprite.transform.localScale.z);
					if(GameInterface.instance.leftArrowSprite.transform.localScale.x < 0.7f) {
						GameInterface.instance.leftArrowSprite.transform.localScale = new Vector3(0.7f, 0.7f, GameInterface.instance.leftArrowSprite.transform.localScale.z);
					}
				}
				
				// turnValue moves toward -maxTurn at turnSpeed2 per second and is clamped there;
				// with maxTurn 1 and turnSpeed2 4, it goes from 0 to -1 in 0.25 s. With
				// steeringType 4 it jumps to the limit at once.
				if(GameController.instance.playerObj.turnValue > -maxTurn) {
					if(GameController.instance.steeringType != 4) {
						GameController.instance.playerObj.turnValue -= turnSpeed2*Time.deltaTime;
						Global.turnToZero = false;
						if(GameController.instance.playerObj.turnValue < -maxTurn) {
							GameController.instance.playerObj.turnValue = -maxTurn;
						}
					} else {
						Global.turnToZero = false;
						GameController.instance.playerObj.turnValue = -maxTurn;
					}
				}
			} else if(turnSide == TurnSide.right) {
				if(GameInterface.instance.rightArrowSprite.transform.localScale.x > 0.7f) {
					GameInterface.instance.rightArrowSprite.transform.localScale = new Vector3(GameInterface.instance.rightArrowSprite.transform.localScale.x - Time.deltaTime*2f, GameInterface.instance.rightArrowSprite.transform.localScale.y - Time.deltaTime*2f, GameInterface.instance.rightArrowSprite.transform.localScale.z);
					if(GameInterface.instance.rightArrowSprite.transform.localScale.x < 0.7f) {
						GameInterface.instance.rightArrowSprite.transform.localScale = new Vector3(0.7f, 0.7f, GameInterface.instance.rightArrowSprite.transform.localScale.z);
					}
				// The auto-acceleration arrow copies the right arrow's scale, but only on frames
				// where that scale is still changing.
				GameInterface.instance.rightArrowAutoAccSprite.transform.localScale = GameInterface.instance.rightArrowSprite.transform.localScale;
				}
				
				if(GameController.instance.playerObj.turnValue < maxTurn) {
					if(GameController.instance.steeringType != 4) {
						GameController.instance.playerObj.turnValue += turnSpeed2*Time.deltaTime;
						Global.turnToZero = false;
						if(GameController.instance.playerObj.turnValue > maxTurn) {
							GameController.instance.playerObj.turnValue = maxTurn;
						}
					} else {
						Global.turnToZero = false;
						GameController.instance.playerObj.turnValue = maxTurn;
					}
				}
			}
		} else {
			// When released, only the arrow scale is eased back here; steering is returned by the
			// turnToZero block below.
			if(turnSide == TurnSide.left) {
				if(GameInterface.instance.leftArrowSprite.transform.localScale.x < 1f) {
					GameInterface.instance.leftArrowSprite.transform.localScale = new Vector3(GameInterface.instance.leftArrowSprite.transform.localScale.x + Time.deltaTime*2f, GameInterface.instance.leftArrowSprite.transform.localScale.y + Time.deltaTime*2f, GameInterface.instance.leftArrowSprite.transform.localScale.z);
					if(GameInterface.instance.leftArrowSprite.transform.localScale.x > 1f) {
						GameInterface.instance.leftArrowSprite.transform.localScale = new Vector3(1f, 1f, GameInterface.instance.leftArrowSprite.transform.localScale.z);
					}
				}
			} else if(turnSide == TurnSide.right) {
				if(GameInterface.instance.rightArrowSprite.transform.localScale.x < 1f) {
					GameInterface.instance.rightArrowSprite.transform.localScale = new Vector3(GameInterface.instance.rightArrowSprite.transform.localScale.x + Time.deltaTime*2f, GameInterface.instance.rightArrowSprite.transform.localScale.y + Time.deltaTime*2f, GameInterface.instance.rightArrowSprite.transform.localScale.z);
					if(GameInterface.instance.rightArrowSprite.transform.localScale.x > 1f) {
						GameInterface.instance.rightArrowSprite.transform.localScale = new Vector3(1f, 1f, GameInterface.instance.rightArrowSprite.transform.localScale.z);
					}
					GameInterface.instance.rightArrowAutoAccSprite.transform.localScale = GameInterface.instance.rightArrowSprite.transform.localScale;
				}
			}
		}

		// grow is true when turnValue is positive, so the value is pushed down toward zero;
		// otherwise it is pushed up. Reaching zero clamps the value and clears turnToZero. With
		// turnValue 0.5 and turnToZeroSpeed 2, the return takes 0.25 s.
		if(Global.turnToZero == true) {
			grow = GameController.instance.playerObj.turnValue > 0f;
			if(GameController.instance.steeringMod != 2) {
				if(grow == true) {
					GameController.instance.playerObj.turnValue -= Time.deltaTime*turnToZeroSpeed;
					if(GameController.instance.playerObj.turnValue <= 0f) {
						GameController.instance.playerObj.turnValue = 0f;
						Global.turnToZero = false;
					}
				} else {
					GameController.instance.playerObj.turnValue += Time.deltaTime*turnToZeroSpeed;
					if(GameController.instance.playerObj.turnValue >= 0f) {
						GameController.instance.playerObj.turnValue = 0f;
						Global.turnToZero = false;
					}
				}
			} else {
				// With steeringMod 2, the target z comes from GetSteerPos once per return.
				// turnValue changes only while the player's z has not yet passed that target in
				// the direction grow implies, and turnLock is set during that time.
				if(!turnToZeroPosChecked) {
					turnToZeroPosChecked = true;
					turnToZeroDestination = GameController.instance.playerObj.GetSteerPos(GameController.instance.playerObj.gameObject.transform.position.z);
				} 
				if(grow == true) {
					if(GameController.instance.playerObj.gameObject.transform.position.z < turnToZeroDestination) {
						GameController.instance.playerObj.turnLock = true;
						GameController.instance.playerObj.turnValue -= Time.deltaTime*turnToZeroSpeed;
						if(GameController.instance.playerObj.turnValue <= 0f) {
							GameController.instance.playerObj.turnValue = 0f;
							Global.turnToZero = false;
						}
					}
				} else {
					if(GameController.instance.playerObj.gameObject.transform.position.z > turnToZeroDestination) {
						GameController.instance.playerObj.turnLock = true;
						GameController.instance.playerObj.turnValue += Time.deltaTime*turnToZeroSpeed;
						if(GameController.instance.playerObj.turnValue >= 0f) {
							GameController.instance.playerObj.turnValue = 0f;
							Global.turnToZero = false;
						}
					}
				}
			}
		} else {
			// Clearing the check makes the next return fetch a fresh target z; turnLock is
			// released whenever no return is pending.
			turnToZeroPosChecked = false;
			if(GameController.instance.playerObj!=null) {
				GameController.instance.playerObj.turnLock = false;
			}
		}
	}
	
	/// <summary>
	/// Captured once per return by the steeringMod 2 path and compared against the player's z.
	/// </summary>
	float turnToZeroDestination;
	bool turnToZeroPosChecked;
	/// <summary>
	/// Set at the start of every Update from the camera-dependent GameController values before the
	/// return logic uses it.
	/// </summary>
	float turnToZeroSpeed;
}
