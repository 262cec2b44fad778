/*
 * Drags this object vertically with the mouse and, after release, moves it back inside limits set
 * by the two border objects. OnMouseDown stores the offset between pointer and object, and Update
 * applies that offset each frame while move is set. OnMouseUp clears the flags and starts MoveUp
 * or MoveDown when the object is past a limit. CheckDifference is started on press and reads
 * checkDif. It forwards short taps to a Button under the pointer and glides the object at a speed
 * that decays each step.
 */
using UnityEngine;

public class SwipeVertical : MonoBehaviour
{
	public Camera		swipeCamera;
	public float		autoSwipeSpeed = 10.0f;
	public float		minY = -8020.0f;
	public float		maxY = 300.0f;
	public float		border = 10.0f;
	public float		precise = 1.0f;
	public LayerMask	lm;
	public GameObject	uMinBorder;
	public GameObject	dMaxBorder;
	
	bool		move = false;
	bool		checkDif;
	Vector3		touchVec;
	Transform	tr;
	float		firstY;
	float		secondY;
	float		differenceY;
	float		timeDif;
	RaycastHit	hit;
	int			layerMask;
	
	void Start()
	{
		tr = transform;
		layerMask = lm.value;
		// The inspector values of minY and maxY are overwritten by the border objects' local Y, so
		// moving those objects changes the limits.
		minY = uMinBorder.transform.localPosition.y;
		maxY = dMaxBorder.transform.localPosition.y;
	}
	
	public void SetStartPos(float startPosY)
	{
		// set start Position on Y
		transform.position = new Vector3(transform.position.x, startPosY, transform.position.z);
	}
	
	void Update()
	{
		if(move)
		{
			touchVec = swipeCamera.ScreenToWorldPoint(Input.mousePosition);
			// Subtracting the offset stored on press keeps the grabbed point under the pointer
			// instead of snapping the object's centre to it, while X and Z stay fixed.
			touchVec.y -= differenceY;
			touchVec.x = tr.position.x;
			touchVec.z = tr.position.z;
			tr.position = touchVec;
		}
	}
	
	System.Collections.IEnumerator MoveUp()
	{		
		while(tr.position.y < minY)
		{
			// Negating Vector3.down moves upward at about 150 × autoSwipeSpeed units per second,
			// and the assignment after the loop clamps any overshoot to minY.
			tr.position += -Vector3.down * autoSwipeSpeed * Time.deltaTime * 150;
			yield return new WaitForSeconds(0.01f);
		}
		tr.position = new Vector3(tr.position.x, minY, tr.position.z);
	}
	
	System.Collections.IEnumerator MoveDown()
	{		
		while(tr.position.y > maxY)
		{
			tr.position += Vector3.down * autoSwipeSpeed * Time.deltaTime * 150;
			yield return new WaitForSeconds(0.01f);
		}
		tr.position = new Vector3(tr.position.x, maxY, tr.position.z);
	}
	
	System.Collections.IEnumerator CheckDifference()
	{
		float prevPosY = 0;
		float difference = 0;
		float difPos = 0;
		float startPos = 0;
		bool dir = false;
		
		startPos = tr.position.y;
		difPos = startPos;
		
		while(!checkDif)
		{
			difference = prevPosY - startPos;
			difPos = difPos - startPos;
			
			if(difPos < 0)
			{
				difPos = -difPos;
			}
			
			if(difference > 0)
			{
				dir = false;
			}
			else
			{
				dir = true;
				difference = -difference;
			}
			
			// Subtracts the stored timeDif from the current time. Under one second with under 5
			// units of travel counts as a tap, which calls OnTouchUp on a Button hit by a 500-unit
			// ray in the lm layers.
			timeDif = Time.time - timeDif;
			if(timeDif < 1)
			{
				if(difPos < 5)
				{
					Ray ray = swipeCamera.ScreenPointToRay(Input.mousePosition);
					if(Physics.Raycast(ray, out hit, 500, layerMask))
					{
						Button scr = hit.transform.gameObject.GetComponent<Button>();
						if(scr != null)
						{
							scr.OnTouchUp();
						}
					}
					break;
				}
			}
			
			if(startPos > minY && startPos < maxY)
			{
				difference *= 2;
				break;
			}
			
			prevPosY = startPos;
			startPos = tr.position.y;
			
			yield return new WaitForSeconds(0.001f);
		}
		
		while(difference > precise)
		{
			if(dir)
			{
				if(tr.position.y < maxY + border)
				{
					tr.position += -Vector3.down * autoSwipeSpeed * Time.deltaTime * difference;
				}
			}
			else
			{
				if(tr.position.y > minY - border)
				{
					tr.position += Vector3.down * autoSwipeSpeed * Time.deltaTime * difference;
				}
			}
			
			// The glide speed drops by 1000 per second, so 300 becomes 284 after a 0.016 s frame.
			// It is clamped at zero so the loop ends.
			difference -= Time.deltaTime * 1000;
			
			if(difference < 0)
			{
				difference = 0;
			}
			
			yield return new WaitForSeconds(0.01f);
		}
		
		if(tr.position.y < minY)
		{
			StartCoroutine("MoveUp");
		}
		else if(tr.position.y > maxY)
		{
			StartCoroutine("MoveDown");
		}
	}
	
	void OnMouseDown()
	{
		move = true;
		checkDif = true;
		// Stopping by name only affects coroutines started by name, so MoveUp and MoveDown
		// are always started by name.
		StopCoroutine("CheckDifference");
		StopCoroutine("MoveUp");
		StopCoroutine("MoveDown");
		touchVec = swipeCamera.ScreenToWorldPoint(Input.mousePosition);
		differenceY = touchVec.y - tr.position.y;
		StartCoroutine("CheckDifference");
		timeDif = Time.time;
	}
	
	void OnMouseUp()
	{
		move = false;
		checkDif = false;
		
		if(tr.position.y < minY)
		{
			StartCoroutine("MoveUp");
		}
		else if(tr.position.y > maxY)
		{
			StartCoroutine("MoveDown");
		}
	}
}
