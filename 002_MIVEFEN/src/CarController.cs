/*
 * Drives one car each frame: it moves the car forward along its local z axis, sets its heading
 * from the turn input and direction, keeps its z position between the outer lines of the first and
 * last tracks, and spins its wheels. Nothing happens while the car is not moving or the game is
 * paused.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
	[System.NonSerialized]
	public float currentSpeed;
	[System.NonSerialized]
	public bool backward;
	public float maxSpeed;
	[System.NonSerialized]
	public float turnValue;
	/// <summary>
	/// Its bounds size on z is used as the car's width when clamping against the track lines.
	/// </summary>
	public Collider carCollider;
	public Transform[] wheelObjs;
	public float wheelSpeed;
	public bool wheelRotate;
	public float turnSpeed = 10f;
	public bool isMoving = true;
	private Transform tr;
	/// <summary>
	/// The transform is cached on the first LateUpdate, because Awake is empty.
	/// </summary>
	private bool initialized;

	private void Awake()
	{
	}

	public virtual void LateUpdate()
	{
		if (!initialized)
		{
			initialized = true;
			tr = base.transform;
		}
		if (isMoving && !GameController.instance.isPaused)
		{
			// Global.GetUnitySpeed converts currentSpeed before it is scaled by the frame time.
			tr.Translate(new Vector3(0f, 0f, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));
			// The yaw is turnValue times turnSpeed, added to 90 when going forward or 270 when
			// going backward. For example, turnValue 0.5 with turnSpeed 10 gives a yaw of 95 while
			// going forward.
			tr.rotation = Quaternion.Euler(tr.rotation.x, turnValue * turnSpeed + ((!backward) ? 90 : 270), tr.rotation.z);
			// The car's lower z edge may not pass 1.8 below the first track's left line. If it
			// does, it is moved back onto that limit.
			if (tr.position.z - carCollider.bounds.size.z / 2f > GameController.instance.tracks[0].leftLine.transform.position.z - 1.8f)
			{
				Vector3 position = tr.position;
				Vector3 position2 = GameController.instance.tracks[0].leftLine.transform.position;
				position.z = position2.z + carCollider.bounds.size.z / 2f - 1.8f;
				tr.position = position;
			}
			// The car's upper z edge may not fall below 1.8 above the last track's right line.
			if (tr.position.z + carCollider.bounds.size.z / 2f < GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + 1.8f)
			{
				Vector3 position3 = base.transform.position;
				Vector3 position4 = GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position;
				position3.z = position4.z - carCollider.bounds.size.z / 2f + 1.8f;
				tr.position = position3;
			}
			Transform[] array = wheelObjs;
			foreach (Transform transform in array)
			{
				// Empty wheel slots are skipped. Each wheel turns by wheelSpeed degrees per
				// second, around local x by default or around local z when wheelRotate is set.
				if (transform != null)
				{
					if (!wheelRotate)
					{
						transform.Rotate(wheelSpeed * Time.deltaTime, 0f, 0f);
					}
					else
					{
						transform.Rotate(0f, 0f, wheelSpeed * Time.deltaTime);
					}
				}
			}
		}
	}
}
