/*
 * Runs a police chase: a car that trails the player along x, and a helicopter spotlight that
 * wanders, then locks onto the player and fires. StartTrack resets the state and starts named
 * coroutines. LateUpdate then moves the car each frame and updates an escape meter, which either
 * ends police mode or busts the player. HeliLight, HeliShoot and LateUpdate coordinate through the
 * shared fields duration, heliTime, followPlayer, shooting and canEscape. Every coroutine stalls
 * in 0.1 s waits while GameController.isPaused is set. StopTrack halts the coroutines and moves
 * the car and light away after 2.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class PoliceCar : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before Start runs and after this object
    /// is destroyed.
    /// </summary>
    public static PoliceCar instance;
    
    /// <summary>
    /// LateUpdate does nothing while this is false; StartTrack sets it, and both the escape branch
    /// and the catch branch clear it.
    /// </summary>
    public bool trackActive;

    public Transform tr;
    public Transform helicopter;
    public Transform helicopterLight;
    public Transform viewfinder;
    public Material viewfinderMat;

    public Transform[] wheelObjs;
    
    public float turnSpeed = 0.005f;
    float wheelSpeed = 1800f;
    /// <summary>
    /// PoliceCamera moves this between 0 and 4 in steps of 0.02.
    /// </summary>
    public float camDiff;
    /// <summary>
    /// Extra gap subtracted from the car's x behind the player; it grows toward escapeOn (escape)
    /// and falls toward catchOn (busted).
    /// </summary>
    public float escape;
    float escapeSpeed = 0.8f;
    /// <summary>
    /// Seconds accumulated in LateUpdate; past maxTime the speed-based meter stops, and with
    /// canEscape the meter drifts up by 3 per second.
    /// </summary>
    float escapeTime;
    float escapeOn = 3f;
    float catchOn = -3f;
    float maxTime = 30f;
    float escapeModifier = 50f;
    float escapeStartTime;
    public float policeDistance;
    float policeDistanceStart;
    float policeDistanceEnd;
    Vector3 playerPos;
    Quaternion playerRot;
    /// <summary>
    /// Base gap behind the player; StartTrack sets 15 and LateUpdate shrinks it at 2 per second, so
    /// the escape logic starts after about 2.5 s at 10.
    /// </summary>
    public float diff;
    public float maxTurn = 0.1f;
    public float maxRotate = 0.1f;
    public float lerpVal;
    public float helicopterX;
    public float helicopterZ;
    public float helicopterChange = 0.1f;
    public float duration;
    public bool followPlayer;
    public bool shooting;
    public bool canEscape = true;
    public float heliSpeed = 8f;
    public float heliSlowSpeed = 5f;
    public float heliCurrentSpeed;
    float positionDelay;
    /// <summary>
    /// These three lists form parallel queues of past player samples, appended and removed
    /// together, so they must stay the same length.
    /// </summary>
    List<float> distanceList = new List<float>();
    List<Vector3> positionList = new List<Vector3>();
    List<Quaternion> rotationList = new List<Quaternion>();

    float playerSpeed;
    /// <summary>
    /// Reference speed for the escape meter; it starts at the player's current speed and
    /// CheckMaxSpeed raises it toward maxSpeed.
    /// </summary>
    float playerCurrentMaxSpeed;
    float playerMaxSpeed;

    Vector3 newHeliPos;
    /// <summary>
    /// LateUpdate sets this to 1 when the light is about to reach its target; HeliLight then picks
    /// a new random target.
    /// </summary>
    float heliTime;
    
    float searchingTime = 3f;
    float followingTime = 2f;
    float viewfinderScaleTime = 0.05f;
    float shootSize = 4f;
    
    // Use this for initialization
    void Start()
    {
        // Tuning comes from Global and GameParameters, so GameParameters.instance must exist
        // before this Start runs.
        instance = this;
        tr = transform;
        
        escapeSpeed = Global.policeEscapeSpeed;
        escapeOn = Global.policeEscapeOn;
        catchOn = Global.policeCatchOn;
        maxTime = Global.policeMaxTime;
        escapeModifier = Global.escapeModifier;
        
        searchingTime = GameParameters.instance.searchingTime;
        followingTime = GameParameters.instance.followingTime;
        viewfinderScaleTime = GameParameters.instance.viewfinderScaleTime;
        shootSize = GameParameters.instance.shootSize;
    }

    void OnDestroy()
    {
        instance = null;
        
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Raises playerCurrentMaxSpeed to maxSpeed over the estimated time the player needs to reach
    /// top speed. That estimate is the last gear's timeToMax minus currentAccelerationTime, plus
    /// gear-change time multiplied by (gears.Length - gearIndex + 1).
    /// </summary>
    public IEnumerator CheckMaxSpeed()
    {
        var diff = GameController.instance.playerObj.gears[GameController.instance.playerObj.gears.Length - 1]
                       .timeToMax - GameController.instance.playerObj.currentAccelerationTime +
                   (GameController.instance.playerObj.gears.Length - GameController.instance.playerObj.gearIndex + 1) *
                   GameParameters.instance.timeToChangeGear;
        // Speed per second; each 0.1 s tick adds a tenth. Example: max 200, current 100, estimate
        // 10 s gives step 10, so +1 per tick and about 100 ticks.
        var step = (GameController.instance.playerObj.maxSpeed - GameController.instance.playerObj.currentSpeed) / diff;
        while (playerCurrentMaxSpeed < GameController.instance.playerObj.maxSpeed)
        {
            playerCurrentMaxSpeed += step / 10;

            // Clamp so the last tick never overshoots maxSpeed, which also ends the loop.
            if (playerCurrentMaxSpeed > GameController.instance.playerObj.maxSpeed)
            {
                playerCurrentMaxSpeed = GameController.instance.playerObj.maxSpeed;
            }
            yield return new WaitForSeconds(0.1f);

            while (GameController.instance.isPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        yield return null;
    }

    public void SetCam()
    {
        // Restarting by name keeps a single PoliceCamera running.
        StopCoroutine("PoliceCamera");
        StartCoroutine("PoliceCamera");
    }

    public void StartTrack()
    {
        // The viewfinder stays hidden until HeliShoot shows it.
        viewfinder.gameObject.SetActive(false);

        if (Global.playModeType != Global.PlayModeType.bonus)
        {
            StartCoroutine("ViewfinderPulse");
        }

        helicopterX = 0f;
        helicopterZ = 0f;

        escape = 0f;

        heliCurrentSpeed = heliSpeed;

        canEscape = true;

        playerPos = GameController.instance.playerObj.transform.position;
        // Shifts the light 15 units back on x on each call.
        helicopterLight.localPosition = new Vector3(helicopterLight.localPosition.x - 15f,
            helicopterLight.localPosition.y, helicopterLight.localPosition.z);

        // Start of the searching timer that HeliLight compares with searchingTime.
        duration = Time.time;
        shooting = false;
        followPlayer = false;

        playerMaxSpeed = GameController.instance.playerObj.maxSpeed;
        // CheckMaxSpeed is only needed when the player is below top speed.
        if (GameController.instance.playerObj.currentSpeed < playerMaxSpeed)
        {
            playerCurrentMaxSpeed = GameController.instance.playerObj.currentSpeed;
            StartCoroutine("CheckMaxSpeed");
        }
        else
        {
            playerCurrentMaxSpeed = playerMaxSpeed;
        }

        tr.eulerAngles = new Vector3(tr.eulerAngles.x, 90, tr.eulerAngles.z);

        diff = 15f;
        escapeStartTime = Time.time;
        trackActive = true;

        // Restarts PoliceCamera by name, as in SetCam, so only one copy runs.
        StopCoroutine("PoliceCamera");
        StartCoroutine("PoliceCamera");

        // Saved so policeDistance can add the distance covered during this chase when it ends.
        policeDistanceStart = GameController.instance.distanceTravelled;

        if (Global.playModeType != Global.PlayModeType.bonus)
        {
            StartCoroutine("HeliLight");
        }
    }

    public void StopTrack()
    {
        // Stops coroutines by name, which only works because they were started with string names.
        StopCoroutine("HeliLight");
        StopCoroutine("ViewfinderPulse");
        StopCoroutine("CheckMaxSpeed");
        StopCoroutine("HeliShoot");
        StopCoroutine("CountingSound");

        // LateStopTrack runs 2.5 s later.
        Invoke("LateStopTrack", 2.5f);
    }

    public void LateStopTrack()
    {
        // Translate uses local axes by default, so the car moves 20 units back along its own z.
        helicopterLight.Translate(new Vector3(-20, 0, 0));
        tr.Translate(new Vector3(0, 0, -20));
    }

    /// <summary>
    /// Polls every 0.1 s by starting a new copy of itself instead of looping, and the chain
    /// continues only while policeMode is on. Once searchingTime has passed since duration and no
    /// shot is running, it switches to following at the slower speed, starts HeliShoot in police
    /// mode and stops the chain.
    /// </summary>
    IEnumerator HeliLight()
    {
        if (Time.time - duration > searchingTime && !shooting)
        {
            followPlayer = true;
            heliCurrentSpeed = heliSlowSpeed;

            if (GameController.instance.policeMode)
            {
                StartCoroutine("HeliShoot");
            }
            yield break;

        }
        else if (heliTime >= 1f)
        {
            // The light reached its target, so a new random target is chosen.
            heliTime = 0f;
            helicopterX = Random.Range(-5f, 5f);
            helicopterZ = Random.Range(8.2f, -8.27f);
            
            yield return new WaitForSeconds(0.1f);

            while (GameController.instance.isPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (GameController.instance.policeMode)
            {
                StartCoroutine("HeliLight");
            }

            yield break;
        }
        else
        {
            yield return new WaitForSeconds(0.1f);

            while (GameController.instance.isPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (GameController.instance.policeMode)
            {
                StartCoroutine("HeliLight");
            }
        }
    }

    IEnumerator CountingSound()
    {
        // Each of these three cues plays once per run.
        bool eMPShootBefore = false;
        bool radioFire = false;
        bool eMPShoot = false;

        var time = 0.5f;
        while (true)
        {
            SoundManager.instance.PlayCountingSound();

            yield return new WaitForSeconds(time);

            while (GameController.instance.isPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // The interval shrinks by 0.8 per tick: 0.4, 0.32, 0.256, 0.2048, 0.164, 0.131. The
            // cues therefore play after the 2nd, 3rd and 6th ticks.
            time *= 0.8f;
            if (time < 0.4f && !eMPShootBefore)
            {
                eMPShootBefore = true;
                SoundManager.instance.PlayEmpShootBefore(0f);
            }
            if (time < 0.3f && !radioFire)
            {
                radioFire = true;
                SoundManager.instance.PlayRadioFire(0f);
            }
            if (time < 0.15f && !eMPShoot)
            {
                eMPShoot = true;
                SoundManager.instance.PlayEmpShoot(0f);
            }
        }
    }

    IEnumerator ViewfinderPulse()
    {
        while (true)
        {
            // A 0.001 s wait resumes on the next frame, so each fade takes about 20 frames.
            while (viewfinderMat.color.a > 0f)
            {
                viewfinderMat.color = new Color(1f, 1f, 1f, viewfinderMat.color.a - 0.05f);

                yield return new WaitForSeconds(0.001f); 

                while (GameController.instance.isPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            while (viewfinderMat.color.a < 1f)
            {
                viewfinderMat.color = new Color(1f, 1f, 1f, viewfinderMat.color.a + 0.05f);

                yield return new WaitForSeconds(0.001f);

                while (GameController.instance.isPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // After a full fade cycle with the viewfinder visible, the flag is saved as 1, so the
            // hint appears at most once across saved prefs.
            if (PrefsManager.prefsContainer.crosshairTutorial == 0 && viewfinder.gameObject.activeSelf)
            {
                PrefsManager.prefsContainer.crosshairTutorial = 1;
                PrefsManager.instance.SavePrefs();

                if (GameParameters.instance.tutorialEMP)
                {
                    TutorialController.instance.ShowCrosshairHint();
                }
            }
        }
    }

    IEnumerator HeliShoot()
    {
        // Starts enlarged; the shrink below runs 60 steps of 0.0125 from 1.25 to 0.5, for example
        // about 3 s at viewfinderScaleTime 0.05.
        viewfinder.localScale = new Vector3(1.25f, 1.25f, 1f);

        yield return new WaitForSeconds(followingTime);

        while (GameController.instance.isPaused)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // With shooting set, LateUpdate stops changing newHeliPos, so the light finishes moving to
        // its last target while the crosshair closes.
        followPlayer = false;
        shooting = true;
        viewfinder.gameObject.SetActive(true);
        StartCoroutine("CountingSound");
        
        while (viewfinder.transform.localScale.x > 0.5f)
        {
            viewfinder.localScale = new Vector3(viewfinder.localScale.x - 0.0125f, viewfinder.localScale.y - 0.0125f, viewfinder.localScale.z);

            yield return new WaitForSeconds(viewfinderScaleTime); 

            while (GameController.instance.isPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        viewfinder.gameObject.SetActive(false);
        // Also stopped by name here, ending the countdown cues when the crosshair closes.
        StopCoroutine("CountingSound");

        // playerPos is refreshed each frame in LateUpdate, so this tests the player's latest
        // position against the light.
        var distance = Vector3.Distance(playerPos, helicopterLight.position);

        if (distance < shootSize)
        {
            if (GameController.instance.policeMode)
            {
                Rocket.instance.FlyToPlayer();
                // After a hit the escape meter can no longer end the chase.
                canEscape = false;
            }
        }
        else
        {
            if (GameController.instance.policeMode)
            {
                if (GameController.instance.policeMode)
                {
                    // canEscape is cleared on a miss as well, so the player cannot escape after
                    // any shot. Resetting duration and restarting HeliLight begins a new search.
                    canEscape = false;
                    duration = Time.time;
                    StartCoroutine("HeliLight");

                    Rocket.instance.FlyMiss();

                    if (TutorialController.instance.lateEmpTutorial)
                    {
                        TutorialController.instance.lateEmpTutorial = false;
                    }
                }
            }
        }

        shooting = false;
    }

    /// <summary>
    /// After the delay, places the car with the same x formula as LateUpdate but takes z from
    /// newPos.
    /// </summary>
    IEnumerator UpdatePolice(Vector3 newPos, Quaternion newRot, float delay)
    {
        yield return new WaitForSeconds(delay);
        
        tr.position = new Vector3(playerPos.x - diff - GameController.instance.carCamera.nitroDelta - escape,
            playerPos.y, newPos.z);
        tr.rotation = newRot;

        yield return null;
    }

    public IEnumerator PoliceCamera()
    {
        // In police mode, ramps camDiff toward 4 and lerpVal toward 1 in 0.02 steps about once per
        // frame, then ends; the ramp-up does not clamp.
        if (GameController.instance.policeMode)
        {
            while (camDiff < 4f || lerpVal < 1f)
            {
                if (camDiff < 4f)
                {
                    camDiff += 0.02f;
                }

                if (lerpVal < 1f)
                {
                    lerpVal += 0.02f;
                }
                
                yield return new WaitForSeconds(0.001f);

                while (GameController.instance.isPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield break;
        }

        // Outside police mode, ramps both values down to 0 with clamping, then tells CamTest to
        // stop the police camera.
        while (camDiff > 0f || lerpVal > 0f)
        {
            if (camDiff > 0f)
            {
                camDiff -= 0.02f;
                if (camDiff < 0f)
                {
                    camDiff = 0f;
                }
            }

            if (lerpVal > 0f)
            {
                lerpVal -= 0.02f;
                if (lerpVal < 0f)
                {
                    lerpVal = 0f;
                }
            }
            
            yield return new WaitForSeconds(0.001f);

            while (GameController.instance.isPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        CamTest.instance.StopPoliceCam();
    }

    void LateUpdate()
    {
        if (!trackActive || !GameController.instance.policeMode || GameController.instance.isPaused ||
            GameController.instance.gameOver)
        {
            return;
        }

        foreach (Transform wheelObj in wheelObjs)
        {
            wheelObj.Rotate(wheelSpeed * Time.deltaTime, 0, 0);
        }

        playerPos = GameController.instance.playerObj.transform.position;
        // The helicopter keeps the player's x and is held at z 0.
        helicopter.position = new Vector3(playerPos.x, helicopter.position.y, 0f);
        playerRot = GameController.instance.playerObj.carAll.rotation;

        playerSpeed = GameController.instance.playerObj.currentSpeed;

        if (diff > 10f)
        {
            diff -= 2f * Time.deltaTime;
        }
        else
        {
            // The threshold is playerCurrentMaxSpeed × escapeSpeed. Example: max 100, escapeSpeed
            // 0.8, escapeModifier 50, player at 90 gives (10/5000)×100 = +0.2 per second; at 70 it
            // gives -0.2.
            if (playerSpeed > playerCurrentMaxSpeed * escapeSpeed && escapeTime <= maxTime)
            {
                if (playerSpeed > playerMaxSpeed)
                {
                    // Speed above maxSpeed counts only after being scaled by policeOverSpeedMod.
                    playerSpeed = playerMaxSpeed + (playerSpeed - playerMaxSpeed) * GameParameters.instance.policeOverSpeedMod;
                }
                escape += ((playerSpeed - playerCurrentMaxSpeed * escapeSpeed) /
                           (playerCurrentMaxSpeed * escapeModifier)) * 100f * Time.deltaTime;
            }
            else if (escapeTime <= maxTime)
            {
                escape -= ((playerCurrentMaxSpeed * escapeSpeed - playerSpeed) /
                           (playerCurrentMaxSpeed * escapeModifier)) * 100f * Time.deltaTime;
            }
            
            // Past maxTime without canEscape, escapeTime keeps growing and the meter stays frozen.
            if (escapeTime > maxTime && canEscape)
            {
                if (escape < escapeOn)
                {
                    escape += 3f * Time.deltaTime;
                }
            }
            else
            {
                escapeTime += Time.time - escapeStartTime;
                escapeStartTime = Time.time;
            }

            // Bonus mode never ends the chase by escape. Every escape adds to policeChaseBonus,
            // plus the basic counter when no continue was used or the video counter after a video
            // continue.
            if (escape >= escapeOn && canEscape && Global.playModeType != Global.PlayModeType.bonus)
            {
                escapeTime = 0f;
                escape = 0f;
                GameController.instance.StopPoliceMode();
                
                policeDistanceEnd = GameController.instance.distanceTravelled;
                policeDistance += policeDistanceEnd - policeDistanceStart;

                trackActive = false;
                GameController.instance.policeChaseBonus++;
                if (GameController.instance.continueCounter == 0)
                {
                    GameController.instance.policeChaseBonusBasic++;
                }
                else if (GameController.instance.videoContinue)
                {
                    GameController.instance.policeChaseBonusVideo++;
                }

                return;
            }
            if (escape <= catchOn && !GameController.instance.gameOver)
            {
                escapeTime = 0f;
                escape = 0f;
                GameController.instance.gameOver = true;
                GameController.instance.busted = true;
                GameController.instance.bustedResult = true;

                policeDistanceEnd = GameController.instance.distanceTravelled;
                policeDistance += policeDistanceEnd - policeDistanceStart;

                trackActive = false;

                // The catch screen is shown only when no bonus life remains.
                if (GameController.instance.bonusLife <= 0)
                {
                    GameController.instance.policeCatch.ShowPoliceCatch();  
                }
                
                return;
            }
        }

        // z is kept here; the sample queue below sets z and rotation.
        tr.position = new Vector3(playerPos.x - diff - GameController.instance.carCamera.nitroDelta - escape,
            playerPos.y, tr.position.z);


        // Following aims at the player's z with x 0, searching uses the random target, and while
        // shooting newHeliPos stays unchanged.
        if (followPlayer)
        {
            newHeliPos = new Vector3(0f, helicopterLight.position.y, playerPos.z);
        }
        else if (!shooting)
        {
            newHeliPos = new Vector3(helicopterX, helicopterLight.position.y, helicopterZ);
        }

        if (Global.playModeType != Global.PlayModeType.bonus)
        {
            helicopterLight.localPosition = Vector3.MoveTowards(helicopterLight.localPosition, newHeliPos,
                                            Time.deltaTime * heliCurrentSpeed);
        }

        // This predicts whether the next step would land on the target; it runs even in bonus
        // mode, where the light itself does not move.
        if (Vector3.MoveTowards(helicopterLight.localPosition, newHeliPos, Time.deltaTime * heliCurrentSpeed) ==
            newHeliPos)
        {
            heliTime = 1f;
        }

        positionList.Add(playerPos);
        rotationList.Add(playerRot);
        distanceList.Add(playerPos.x);

        if (distanceList.Count > 0)
        {
            var policePosition = tr.position;
            
            // Removes every sample whose x the car has passed, so the car ends with the z and
            // rotation of the latest one. Example: samples at x 100, 101 and 102 with the car at
            // 101.5 remove 100 and 101 and take z from 101.
            if (policePosition.x >= distanceList.First())
            {
                while (distanceList.Count > 0 &&
                       tr.position.x >= distanceList.First())
                {
                    tr.position = new Vector3(tr.position.x, tr.position.y,
                        positionList.First().z);
                    tr.rotation = rotationList.First();
                    
                    positionList.RemoveAt(0);
                    rotationList.RemoveAt(0);
                    distanceList.RemoveAt(0);
                }
            }
        }
    }
}
