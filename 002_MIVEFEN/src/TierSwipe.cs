/*
 * Lets the player drag a map strip sideways with the mouse, keeping the grabbed point under the
 * cursor, and moves mapCamera along with it at a reduced rate. On release, CheckDifference tells a
 * tap from a swipe. A short, small press raycasts for a TrackPin to select, while a swipe keeps
 * gliding and slows down. Any position past minX or maxX is eased back by MoveLeft or MoveRight.
 * Other callers can scroll to a track pin, the avatar or a tier lock, and Update shows a side
 * indicator when the avatar pin lies beyond either camera border.
 */
using UnityEngine;
using System.Collections;

public class TierSwipe : MonoBehaviour
{
	
	public Camera swipeCamera;
	public LayerMask lm;
	public float autoSwipeSpeed = 10f;
	public float minX = -8020f;
	public float maxX = 300f;
	public float border = 10f;
	
	public GameObject lMinBorder;
	public GameObject rMaxBorder;
	public float precise = 1f;
	
	public Transform mapCamera;
	public float backMultiplier = 0.065f;
	public GameObject lCameraBorder;
	public GameObject rCameraBorder;
	public GameObject playerTracking;
	
	/// <summary>
	/// The fixed x line the scroll-to coroutines bring a target to. It is only set here, so those
	/// loops end when the target's own x, re-read each step, crosses it.
	/// </summary>
	private float camPosX = -1f;
	
	/// <summary>
	/// move makes Update follow the cursor, and checkDif keeps CheckDifference sampling; both are
	/// true only between OnMouseDown and OnMouseUp.
	/// </summary>
	private bool move = false,checkDif = false;
	private Vector3 touchVec;
	private Transform tr;
	/// <summary>
	/// differenceX holds the grab offset used by Update, and timeDif holds the press time.
	/// CheckDifference declares its own firstX, secondX and differenceX, so it does not touch these
	/// fields.
	/// </summary>
	private float firstX, secondX, differenceX, timeDif;
	private float backCamStartX;
	private float playerTrackingStartX;
	private float playerTrackingScaleX;
	
	private RaycastHit hit;
	private int layerMask;
	
	private float avatarX;
	
	void  Start()
	{
		tr = transform;
		
		layerMask = lm.value;
		
		// The drag limits come from the border objects' local x and replace the inspector values.
		minX = lMinBorder.transform.localPosition.x;
		maxX = rMaxBorder.transform.localPosition.x;
		
		backCamStartX = mapCamera.transform.position.x;
		
		// The indicator starts hidden. Its start x and scale are kept so Update can mirror it to
		// the right side by negating both.
		playerTracking.SetActive (false);
		playerTrackingStartX = playerTracking.transform.position.x;
		playerTrackingScaleX = playerTracking.transform.localScale.x;
		
		// Parallax: with maxX 300, map x -700 and multiplier 0.065, the camera sits 1000 * 0.065 =
		// 65 left of its start; at maxX it sits exactly at its start.
		mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
	}

	public void  SetStartPos(float startPosX)
	{
		// Only x changes; mapCamera is not repositioned here.
		transform.position = new Vector3 (startPosX, transform.position.y, transform.position.z);
	}
	
	void  Update()
	{
	
		
		if (move)
		{
			touchVec = swipeCamera.ScreenToWorldPoint (Input.mousePosition);
			// Subtracting the offset taken in OnMouseDown keeps the grabbed point under the
			// cursor: a cursor at 150 with offset 20 puts the map at 130, and y and z stay fixed.
			touchVec.x = touchVec.x - differenceX;
			touchVec.y = tr.position.y;
			touchVec.z = tr.position.z;
			tr.position = touchVec;
			
			mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
		}
		
		avatarX = MainMap.instance.track[MainMap.instance.avatarPin].transform.position.x;
		
		// If the avatar is more than 30 units right of the right camera border, show the indicator
		// mirrored on that side; the next branch uses the original placement for the left side.
		if (avatarX > (rCameraBorder.transform.position.x + 30f) && !playerTracking.activeSelf)
		{
			playerTracking.SetActive (true);
			playerTracking.transform.position = new Vector3 (-playerTrackingStartX, playerTracking.transform.position.y, playerTracking.transform.position.z);
			playerTracking.transform.localScale = new Vector3 (-playerTrackingScaleX, playerTrackingScaleX, playerTrackingScaleX);
		}
		else if (avatarX < (lCameraBorder.transform.position.x - 30f) && !playerTracking.activeSelf)
		{
			playerTracking.SetActive (true);
			playerTracking.transform.position = new Vector3 (playerTrackingStartX, playerTracking.transform.position.y, playerTracking.transform.position.z);
			playerTracking.transform.localScale = new Vector3 (playerTrackingScaleX, playerTrackingScaleX, playerTrackingScaleX);
		}
		else if (playerTracking.activeSelf)
		{
			// Hidden again only once the avatar is back inside both borders widened by 30; while
			// it is shown, its side is not re-chosen.
			if (avatarX > (lCameraBorder.transform.position.x - 30f) && avatarX < (rCameraBorder.transform.position.x + 30f))
			{
				playerTracking.SetActive (false);
			}
		}
	}
	
	IEnumerator MoveLeft ()
	{
		// Steps toward +x by autoSwipeSpeed * deltaTime * 150 (10 * 0.016 * 150 = 24 units), then
		// snaps to minX to remove the overshoot of the last step.
		while (tr.position.x < minX)
		{
			tr.position += -Vector3.left * autoSwipeSpeed * Time.deltaTime * 150f;
			mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
		
			yield return new WaitForSeconds(0.01f);
		}

		tr.position = new Vector3 (minX, tr.position.y, tr.position.z);
		mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
		yield return null;
	}
	
	IEnumerator MoveRight ()
	{
		// Mirror of MoveLeft: steps toward -x while above maxX, then snaps to maxX.
		while (tr.position.x > maxX)
		{
			tr.position += Vector3.left * autoSwipeSpeed * Time.deltaTime * 150f;
			mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
		
			yield return new WaitForSeconds(0.01f);
		}

		tr.position = new Vector3 (maxX, tr.position.y, tr.position.z);
		mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
		yield return null;
	}
	
	public void MoveToTrack (int index, bool slow=false)
	{
		// StartCoroutine fails on an inactive object, so the request is dropped while the map is
		// hidden.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine (MoveToTrackPin(index,slow));
		}
	}
	
	public void MoveToAvatar ()
	{
		MIVEFEN.ExtendedInput.Navigation.NavigationManager.ForceNavigateTo(MainMap.instance.track[MainMap.instance.avatarPin], true);
		// Started by name, like MoveToSlow. OnMouseDown stops only CheckDifference, MoveLeft and
		// MoveRight, so these scrolls keep running during a drag.
		StartCoroutine ("MoveTo");
	}
	
	public void MoveToNewTrack ()
	{
		StartCoroutine ("MoveToSlow");
	}
	
	public void MoveToTier(int tierNr)
	{
		StartCoroutine(MoveToTierLock(tierNr));
	}
	
	IEnumerator MoveToTrackPin (int index, bool slow)
	{
		float trackX = MainMap.instance.track[index].transform.position.x;
		
		// Steps are not scaled by deltaTime: with the default speed, each step moves 10 * 6 = 60
		// or 10 * 20 = 200 units.
		float speed = (slow)?6f:20f;
		
		// If the target is right of camPosX, push the map toward -x until the target crosses it;
		// otherwise push it toward +x.
		if (trackX > camPosX)
		{
			while (camPosX < trackX)
			{
				tr.position += Vector3.left * autoSwipeSpeed * speed;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
				
				trackX = MainMap.instance.track[index].transform.position.x;
			
				yield return new WaitForSeconds(0.01f);
			}
		}
		else
		{
			while (camPosX > trackX)
			{
				tr.position -= Vector3.left * autoSwipeSpeed * speed;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
				
				trackX = MainMap.instance.track[index].transform.position.x;
				
				yield return new WaitForSeconds(0.01f);
			}
		}

		// Two extra frames pass before the coroutine ends.
		yield return null;
		yield return null;
	}
	
	IEnumerator MoveTo ()
	{
		float trackX = MainMap.instance.track[MainMap.instance.avatarPin].transform.position.x;
		
		if (trackX > camPosX)
		{
			while (camPosX < trackX)
			{
				tr.position += Vector3.left * autoSwipeSpeed * 20;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
				
				trackX = MainMap.instance.track[MainMap.instance.avatarPin].transform.position.x;
			
				yield return new WaitForSeconds(0.01f);
			}
		}
		else
		{
			while (camPosX > trackX)
			{
				tr.position -= Vector3.left * autoSwipeSpeed * 20;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
				
				trackX = MainMap.instance.track[MainMap.instance.avatarPin].transform.position.x;
				
				yield return new WaitForSeconds(0.01f);
			}
		}

		yield return null;
		yield return null;
	}
	
	IEnumerator MoveToSlow ()
	{
		float trackX = MainMap.instance.track[MainMap.instance.avatarPin].transform.position.x;
		if (trackX > camPosX)
		{
			while (camPosX < trackX)
			{
				tr.position += Vector3.left * autoSwipeSpeed * 6;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
				
				trackX = MainMap.instance.track[MainMap.instance.avatarPin].transform.position.x;
			
				yield return new WaitForSeconds(0.01f);
			}
		}
		else
		{
			while (camPosX > trackX)
			{
				tr.position -= Vector3.left * autoSwipeSpeed * 6;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
				
				trackX = MainMap.instance.track[MainMap.instance.avatarPin].transform.position.x;
				
				yield return new WaitForSeconds(0.01f);
			}
		}

		yield return null;
		yield return null;
	}
	
	IEnumerator MoveToTierLock (int tierNr)
	{
		float tierLockX = MainMap.instance.tierLockObj[tierNr].transform.position.x;
		if (tierLockX > camPosX)
		{
			while (camPosX < tierLockX)
			{
				tr.position += Vector3.left * autoSwipeSpeed * 20;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);

				tierLockX = MainMap.instance.tierLockObj[tierNr].transform.position.x;
			
				yield return new WaitForSeconds(0.01f);
			}
		}
		else
		{
			while (camPosX > tierLockX)
			{
				tr.position -= Vector3.left * autoSwipeSpeed * 20;
				mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
				
				tierLockX = MainMap.instance.tierLockObj[tierNr].transform.position.x;
				
				yield return new WaitForSeconds(0.01f);
			}
		}

		// The two-frame wait delays UnlockTier until after the last scroll step.
		yield return null;
		yield return null;
		
		MainMap.instance.UnlockTier (tierNr);
	}
	
	IEnumerator CheckDifference ()
	{
		float firstX = 0;
		float secondX = 0;
		float differenceX = 0;
		float difX = 0;
		// This local float holds the press start x, while the loop below reads the bool field
		// through this.
		float checkDif = 0f;
		bool diffPositive = false;
		
		firstX = tr.position.x;
		checkDif = firstX;
 		
		// Until OnMouseUp clears the field, the two latest sampled x values are kept, so after
		// release secondX - firstX is the movement of the final sample step.
		while(this.checkDif)
		{
			secondX = firstX;
			firstX = tr.position.x;
			
			yield return new WaitForSeconds(0.001f);
		}
		
		differenceX = secondX - firstX;
		// difX is the total distance moved since the press, while differenceX is only the last
		// step.
		difX = checkDif - firstX;
		if (difX < 0f)
		{
			difX = -difX;
		}
		
		// differenceX becomes a magnitude, and diffPositive records whether the last step went
		// toward +x, including a zero step.
		if (differenceX > 0f)
		{
			diffPositive = false;
		}
		else
		{
			diffPositive = true;
			differenceX = -differenceX;
		}
		
		// The press time stored by OnMouseDown becomes the press length.
		timeDif = Time.time - timeDif;
		
		// A press shorter than 1 second that moved less than 5 units counts as a tap: a ray from
		// the cursor, up to 500 units against lm, selects the TrackPin it hits, if any.
		if (timeDif < 1f && difX < 5f)
		{
			Ray ray = swipeCamera.ScreenPointToRay(Input.mousePosition);
			
			if (Physics.Raycast (ray, out hit, 500f, layerMask))
			{
				TrackPin pin = hit.transform.gameObject.GetComponent<TrackPin>();
				
				if (pin != null)
				{
					pin.SelectTrack();
				}
			}
		}
		else if (firstX > minX && firstX < maxX)
		{
			// Glide: the doubled last step moves autoSwipeSpeed * deltaTime * differenceX each
			// step and shrinks by deltaTime * 1000. With a last step of 30 and deltaTime 0.016, it
			// goes 60, 44, 28, 12, then 0, moving 23.04 units in total.
			differenceX *= 2;

			while(differenceX > precise)
			{
				if (diffPositive)
				{
					// Gliding stops once the map passes maxX + border, or minX - border in the
					// other direction.
					if (tr.position.x < (maxX+border))
					{
						tr.position += -Vector3.left * autoSwipeSpeed * Time.deltaTime * differenceX;
						mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
					}
					else
					{
						differenceX = 0f;
					}
				}
				else
				{
					if (tr.position.x > (minX-border))
					{
						tr.position += Vector3.left * autoSwipeSpeed * Time.deltaTime * differenceX;
						mapCamera.transform.position = new Vector3 (backCamStartX - ((maxX - tr.position.x) * backMultiplier), mapCamera.transform.position.y, mapCamera.transform.position.z);
					}
					else
					{
						differenceX = 0f;
					}
				}
				
				if (differenceX > 0f)
				{
					differenceX -= Time.deltaTime * 1000f;
					if (differenceX < 0f)
					{
						differenceX = 0f;
					}
				}
		
				yield return new WaitForSeconds(0.01f);
			}
			
			// A glide that ended outside the limits is eased back.
			if (tr.position.x < minX)
			{
				StartCoroutine ("MoveLeft");
			}
			else if (tr.position.x > maxX)
			{
				StartCoroutine ("MoveRight");
			}
		}

		yield return null;
	}
	
	void  OnMouseDown()
	{
		move = true;
		checkDif = true;
		
		// A new press cancels any glide or spring-back so they do not fight the drag.
		StopCoroutine ("CheckDifference");
		StopCoroutine ("MoveLeft");
		StopCoroutine ("MoveRight");
		
		touchVec = swipeCamera.ScreenToWorldPoint (Input.mousePosition);
		
		// The offset between the cursor and the map, kept constant by Update for the whole drag.
		differenceX = touchVec.x - tr.position.x;
		
		StartCoroutine ("CheckDifference");
		
		// This is set after StartCoroutine, which works because CheckDifference reads timeDif only
		// after release.
		timeDif = Time.time;
	}
	
	void  OnMouseUp()
	{
		move = false;
		checkDif = false;
		
		// Released outside the limits: spring back toward the nearest limit.
		if (tr.position.x < minX)
		{
			StartCoroutine ("MoveLeft");
		}
		else if (tr.position.x > maxX)
		{
			StartCoroutine ("MoveRight");
		}
	}
}
