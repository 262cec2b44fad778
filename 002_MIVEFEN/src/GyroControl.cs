/*
 * Turns device tilt into a steering value in the range -1 to 1. The singleton is spawned on first
 * access to Instance, which then runs Init to choose the gyroscope or the accelerometer and
 * StartGyro to start the matching per-frame coroutine. That coroutine writes rawX and a normalized
 * currentInput each frame for other scripts to poll. StopGyro halts the coroutines and disables
 * the gyroscope.
 */
using UnityEngine;
using System.Collections;

public class GyroControl : MonoBehaviour {


    private static GyroControl instance = null;

    private Gyroscope gyro;
    /// <summary>
    /// 1/60 divided by the kernel width 0.015 gives a filter factor of about 1.11; Mathf.Lerp
    /// clamps t to 1, so the filtered value takes the new sample in full each frame.
    /// </summary>
    private readonly float accelerometerUpdateInterval = 1.0f / 60.0f;
    private float lowPassKernelWidthInSeconds = 0.015f;
    private float lowPassFilterFactor = 1f;
    private Vector3 filteredAccelValue;
	 
    public float xLimit = 0.45f;
    public float currentInput;
    public float rawX = 0;
    
    private bool deviceHasGyro;
	private bool deviceHasAccel;

    private bool logState = true;

    public static GyroControl Instance
    {
        get {
            if(instance == null)
            {
                Create();                
            }
            return instance;
        }
    }

    /// <summary>
    /// Init must run before StartGyro, because StartGyro reads the device flags that Init sets.
    /// </summary>
    static void Create()
    {
        instance = CreationHelper.SpawnScriptInstance<GyroControl>(null);
        instance.Init();
        instance.StartGyro();
    }

    void OnDestroy() {
        instance = null;
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

    public void Init() {
		if( deviceHasGyro = SystemInfo.supportsGyroscope ){
			gyro = Input.gyro;
			gyro.updateInterval = accelerometerUpdateInterval;

			// Kept off here; GetGyroState turns it on when the coroutine starts.
			gyro.enabled = false;

			lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
		}
		else if( deviceHasAccel = SystemInfo.supportsAccelerometer ){
			lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
		}
    }

    public void StartGyro()
    {
		if( deviceHasGyro )
		{
			RestartCoroutine("GetGyroState");
			return;
		}
		
		if( deviceHasAccel )
		{
			RestartCoroutine("GetAccelState");
			return;
		}
    }

    public void StopGyro()
    {

        StopAllCoroutines();

        if( deviceHasGyro )
        {
            gyro.enabled = false;
        }

    }

    IEnumerator GetGyroState()
    {
        gyro.enabled = true;

        do
        {
            rawX = -gyro.gravity.y;
            
            // Example: with xLimit 0.45, rawX 0.225 gives 0.5, and rawX 0.9 clamps to 0.45, which
            // gives 1.
            currentInput = Mathf.Clamp(rawX, -xLimit, xLimit) / xLimit;

            yield return null;
        } while (true);

    }

	 
	IEnumerator GetAccelState()
    {
		float lag = Input.acceleration.x;
		
		yield return null;
		
        do
        {
            rawX = -Input.acceleration.y;
			
			lag = Mathf.Lerp( lag, rawX, lowPassFilterFactor );
			
            currentInput = Mathf.Clamp(lag, -xLimit, xLimit) / xLimit;

            yield return null;
        } while (true);

    }

    

    /// <summary>
    /// Stopping by name first prevents a second copy of the endless loop from running alongside the
    /// first.
    /// </summary>
    private void RestartCoroutine(string funcName)
    {
        StopCoroutine(funcName);
        StartCoroutine(funcName);
    }




}
