/*
 * Detects near misses and combos for the player car against registered traffic cars and road
 * traps. Callers register targets by integer key through the Add/Erase methods and call
 * CheckCloseOverTake with the player's collider and speed. Each call is in one of two phases.
 * While not overTaking, it scans the targets for one that overlaps sideways within a z-gap
 * threshold and latches it. While overTaking, it waits until the player's left edge clears the
 * target's right edge, then counts the near miss and updates combos, statistics, score and cash in
 * GameController, plays sounds and opens a combo window in overTakingTime. A combo closes on the
 * first call where overTakingTime is below zero.
 */
using UnityEngine;
using System.Collections.Generic;
   
public class OverTake : MonoBehaviour {
	public static OverTake instance;

	private GameObject[] cars;
	private TrafficCar[] carsT;
	/// <summary>
	/// Replaced in Awake when GameParameters exists; the z threshold is twice this value, so 0.6
	/// gives 1.2.
	/// </summary>
	public float overTakingDistance = 0.6f;
	public TrafficCar overTakingCar;
	public GameObject overTakingTrap;
	public Collider overTakingTrapColldier;	
	public bool overTaking = false;
	public int overTakedCurrent = 0;
	public int overTaked = 0;
	public int overTakedBasic = 0;
	public int overTakedVideo = 0;
	/// <summary>
	/// These counters are cumulative by speed band: a pass at 215 adds one to each of the three.
	/// </summary>
	public float overTakedOver130 = 0;
	public float overTakedOver170 = 0;
	public float overTakedOver210 = 0;
	public float overTakingTime = 0;
	public float overTakingTimePar;
	
	public float maxCombo = 0;
	public float maxCombo2 = 0;
	public float maxCombo3 = 0;
	/// <summary>
	/// The value of maxCombo when the current combo began; it is needed because maxCombo rises
	/// during the combo.
	/// </summary>
	private float maxComboBefore = 0;
	
	public Dictionary<int,TrafficCar> trafficDict = new Dictionary<int, TrafficCar>();
	public Dictionary<int,RoadTrap> trapDict = new Dictionary<int, RoadTrap>();
	
	private float zDeltaAbsL;
	private float zDeltaAbsR;
	private float zDeltaAbs;
	 
	
	private GameObject[] traps;
	private Collider[] trapCollider;
	private GameObject trapPar;
	
	
	
	void Awake () {
		instance = this;
		if(GameParameters.instance != null) {
			overTakingDistance = (GameParameters.instance.overtakeDistance);
			overTakingTimePar = (GameParameters.instance.overTakingTime);
		}
	}
	void OnDestroy()
	{
		instance = null;
		Destroy (gameObject.GetComponent<Rigidbody> ());
		Destroy (gameObject.GetComponent<Collider> ());
		Destroy (gameObject);
		Destroy (this);
	}
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, while Remove ignores a key that is absent.
	/// </summary>
	public void AddTraffic(int key,TrafficCar newTraffic) {
		trafficDict.Add(key, newTraffic);
	}
	public void EraseTraffic(int key) {
		trafficDict.Remove(key);
	}
	public void AddRoadTrap(int key,RoadTrap newRoadTrap) {
		trapDict.Add(key, newRoadTrap);
	}
	public void EraseRoadTrap(int key) {
		trapDict.Remove(key);
	}
	
	public void CheckCloseOverTake(Collider carCollider, float currentSpeed) {
		// Ranks a finished combo. Example: best was 10 and this combo reached 12, so maxCombo
		// already became 12 during it; 12>=12 moves the old second best to third and makes 10 the
		// second best.
		if(overTakingTime < 0 && overTakedCurrent > 0) {
			if(overTakedCurrent>=maxCombo) {
				maxCombo3 = maxCombo2;
				maxCombo2 = maxComboBefore;
			} else if(overTakedCurrent>=maxCombo2) {
				maxCombo3 = maxCombo2;
				maxCombo2 = overTakedCurrent;
			} else if(overTakedCurrent>maxCombo3) {
				maxCombo3 = overTakedCurrent;
			}
			GameController.instance.overTakeNum++;
			GameController.instance.overTakeSum += overTakedCurrent;
			overTakedCurrent = 0;
			SoundManager.instance.ResetComboPitch();
		}

        // Below this speed no detection happens, but a pending combo above is still closed.
        if (currentSpeed < GameParameters.instance.nearMissMinSpeed)
            return;



        if (!overTaking) {
				
			// When several cars qualify, the last one in iteration order is latched; the trap scan
			// that follows can also latch a trap in the same call.
			foreach (TrafficCar tc in trafficDict.Values) {
					if (tc != null) {
						// Sideways overlap tests only the player's right edge against the target's
						// x range.
						if (carCollider.bounds.max.x > tc.carCollider.bounds.min.x && carCollider.bounds.max.x < tc.carCollider.bounds.max.x) {
	                        
	                        zDeltaAbsL = Mathf.Abs(carCollider.bounds.min.z - tc.carCollider.bounds.max.z); //rear
							zDeltaAbsR = Mathf.Abs(carCollider.bounds.max.z - tc.carCollider.bounds.min.z); //front
							// Keeps the smaller of the rear and front gaps; a rear gap of 0.8 and
							// a front gap of 3.5 give 0.8.
							zDeltaAbsR = zDeltaAbsL>zDeltaAbsR?zDeltaAbsR:zDeltaAbsL;
							zDeltaAbs = zDeltaAbsR;
							
							
							if(GameController.instance.easyNearMiss!=0) {
								// A nonzero easyNearMiss scales the threshold: with 0.6 and 1.5,
								// it becomes 1.8.
								if(zDeltaAbs < (2f*overTakingDistance*GameController.instance.easyNearMiss)) {
									overTakingCar = tc;
									overTaking = true;
								}
							} else if(zDeltaAbs < (2f*overTakingDistance)) {
			                    overTakingCar = tc;
			                    overTaking = true;
			                }
						}
					}
				}
				
			foreach (RoadTrap rt in trapDict.Values) { 
					trapCollider = rt.collider;
	                if (trapCollider.Length > 0 && rt.canNearMiss) {
						for (int t = 0; t < trapCollider.Length; t++) {
							if (trapCollider[t] != null) {
								if (carCollider.bounds.max.x > trapCollider[t].bounds.min.x && carCollider.bounds.max.x < trapCollider[t].bounds.max.x) {
		                               
		                                zDeltaAbsL = Mathf.Abs(carCollider.bounds.min.z - trapCollider[t].bounds.max.z); //rear
										zDeltaAbsR = Mathf.Abs(carCollider.bounds.max.z - trapCollider[t].bounds.min.z); //front
										zDeltaAbsR = zDeltaAbsL>zDeltaAbsR?zDeltaAbsR:zDeltaAbsL;
										zDeltaAbs = zDeltaAbsR;
										
										
										if(GameController.instance.easyNearMiss!=0) {
											if(zDeltaAbs < (2f*overTakingDistance*GameController.instance.easyNearMiss)) {
												overTakingTrap = rt.gameObject;
												overTakingTrapColldier = trapCollider[t];
												overTaking = true;
												// Cleared when the trap is latched, so this trap
												// gives no further near miss until canNearMiss is
												// set again.
												rt.canNearMiss = false;
											}
										} else if(zDeltaAbs < (2f*overTakingDistance)) {
				                        overTakingTrap = rt.gameObject;
				                        overTakingTrapColldier = trapCollider[t];
				                        overTaking = true;
				                        rt.canNearMiss = false;
				                    }
								}
							}
						}
					}
				}

			} else {

				// The pass completes once the player's min.x exceeds the target's max.x, which
				// means the player has moved fully to its +x side.
				if ((overTakingCar != null && carCollider.bounds.min.x > overTakingCar.carCollider.bounds.max.x)
					|| (overTakingTrap != null && carCollider.bounds.min.x > overTakingTrapColldier.bounds.max.x)) {
						overTakedCurrent++;
						if(overTakedCurrent == 1) {
							maxComboBefore = maxCombo;
						}
						AchievementsManager.instance.AddCombo(overTakedCurrent);
						if(overTakedCurrent>=maxCombo) {
							maxCombo = overTakedCurrent;
						}
		
		
						GameController.instance.AddNearMiss();
						overTaked++;
						// Basic counts apply only before any continue; after a continue, only a
						// video continue is counted.
						if (GameController.instance.continueCounter == 0) {
							overTakedBasic++;
		                } else if (GameController.instance.videoContinue) {
		                    overTakedVideo++;
		                }
						AchievementsManager.instance.SetNearMiss((int) (currentSpeed));
						if (currentSpeed >= 210) {
							overTakedOver210++;
							overTakedOver170++;
							overTakedOver130++;
						} else if (currentSpeed >= 170) {
							overTakedOver170++;
							overTakedOver130++;
						} else if (currentSpeed >= 130) {
							overTakedOver130++;
						}

						
		
						SoundManager.instance.PlayOvertakeSound();
						
						SoundManager.instance.PlayCombo();
						
						int pointsOverTake = 0;
						int cashOverTake = 0;
						if (overTakingCar != null && overTakingCar.backward) {
							// Each factor is cast to int before multiplying: 50.7 becomes 50, so
							// combo 3 with a multiplier of 2 gives 300.
							pointsOverTake = (int)GameParameters.instance.pointsForNearMissCombo * overTakedCurrent * (int)GameParameters.instance.pointsForNearMissComboWrongWayMultiplier;
							GameController.instance.scoreOverTake += pointsOverTake;
							GameController.instance.overTakeComboSum += overTakedCurrent;
							cashOverTake = (int)GameParameters.instance.cashForNearMissCombo * overTakedCurrent * (int)GameParameters.instance.cashForNearMissComboWrongWayMultiplier;
							GameController.instance.cashOverTake += cashOverTake;
							if (GameController.instance.continueCounter == 0) {
								GameController.instance.cashOverTakeBasic += cashOverTake;
		                    } else if (GameController.instance.videoContinue) {
		                        GameController.instance.cashOverTakeVideo += cashOverTake;
		                    }
						} else {
							pointsOverTake = (int)GameParameters.instance.pointsForNearMissCombo * overTakedCurrent;
							GameController.instance.scoreOverTake += pointsOverTake;
							GameController.instance.overTakeComboSum += overTakedCurrent;
							cashOverTake = (int)GameParameters.instance.cashForNearMissCombo * overTakedCurrent;
							GameController.instance.cashOverTake += cashOverTake;
							if (GameController.instance.continueCounter == 0) {
								GameController.instance.cashOverTakeBasic += cashOverTake;
		                    } else if (GameController.instance.videoContinue) {
		                        GameController.instance.cashOverTakeVideo += cashOverTake;
		                    }
						}
		
						GameInterface.instance.showFloatingCombo(pointsOverTake);
		
		
						overTaking = false;
						overTakingCar = null;
						overTakingTrap = null;
						// Opens the combo window: 2.5 with easyCombo 2 gives 5.
						if(GameController.instance.easyCombo!=0) {
							overTakingTime = overTakingTimePar*GameController.instance.easyCombo;
						} else {
							overTakingTime = overTakingTimePar;
						}
				} else if(overTakingCar == null && overTakingTrap == null) {
					overTaking = false;
				}
			}
		
	}
}
