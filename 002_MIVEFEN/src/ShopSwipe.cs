/*
 * Makes the object a horizontally draggable strip. While the mouse is held, Update keeps the strip
 * under the pointer. On release, CheckDifference treats the gesture either as a tap, passed on to
 * the Button or GameButton under the pointer, or as a fling that glides on and slows. MoveLeft and
 * MoveRight pull the strip back to minX or maxX when it ends past them, and OnMouseDown stops all
 * three coroutines before a new drag.
 */
using UnityEngine;
using System.Collections;

public class ShopSwipe : MonoBehaviour {

	public Camera swipeCamera;
	public LayerMask lm;


	public GameObject lMinBorder;
	public GameObject rMaxBorder;

	private bool move;
	private bool checkDif;
	private Vector3 touchVec;
	private Transform tr;

	private float firstX;
	private float secondX;
	private float differenceX;
	private float timeDif;
	private RaycastHit hit;
	private int layerMask;

	public float autoSwipeSpeed = 10.0f;

	public float minX = -8020f;
	public float maxX = 300f;
	public float border = 10.0f;
	public float precise = 1.0f;

	public Vector3 startPosOffset;

	// Use this for initialization
	void Start () {

		tr = transform;
		layerMask = lm.value;

		
		// The inspector values of minX and maxX are replaced here by the border objects' local x.
		minX = lMinBorder.transform.localPosition.x;
		maxX = rMaxBorder.transform.localPosition.x;
	}

	public void SetStartPos ( float startPosX )
	{
		transform.position = new Vector3 ( startPosX, transform.position.y, transform.position.z ) + startPosOffset;
	}

	// Update is called once per frame
	void Update () {
		if (move)
		{
			touchVec = swipeCamera.ScreenToWorldPoint (Input.mousePosition);
			touchVec.x = touchVec.x - differenceX;
			touchVec.y = tr.position.y;
			touchVec.z = tr.position.z;
			tr.position = touchVec;
		}
	}

	IEnumerator MoveLeft ()
	{
		while (true)
		{
			if (tr.position.x  < minX)
			{
				// −Vector3.left is +x, so MoveLeft raises x toward minX. Each step moves
				// autoSwipeSpeed·deltaTime·150 (10·0.016·150 = 24 units) and then snaps exactly to
				// minX.
				tr.position += - Vector3.left * autoSwipeSpeed * Time.deltaTime * 150f;
				yield return new WaitForSeconds (0.01f);
			}
			else
			{
				tr.position = new Vector3 (minX, tr.position.y, tr.position.z);
				yield return null;
				yield break;
			}
		}
	}

	IEnumerator MoveRight ()
	{
		while (true)
		{
			if (tr.position.x > maxX)
			{
				tr.position += Vector3.left * autoSwipeSpeed * Time.deltaTime * 150f;
				yield return new WaitForSeconds (0.01f);
			}
			else
			{
				tr.position = new Vector3 (maxX, tr.position.y, tr.position.z);
				yield return null;
				yield break;
			}
		}
	}



	IEnumerator CheckDifference ()
	{
		float lastX = 0f;
		float prevX = 0f;
		float delta = 0f;
		float distance = 0f;
		float startX = 0f;

		lastX = tr.position.x;
		startX = lastX;

		while (checkDif)
		{
			prevX = lastX;
			lastX = tr.position.x;
			yield return new WaitForSeconds (0.001f);
		}

		// delta is the last sampled step, where positive means x fell in a leftward drag; distance
		// is the total travel from press to release.
		delta = prevX - lastX;
		distance = startX - lastX;

		if (distance < 0)
			distance = -distance;
		
		bool fromLeft;

		if (delta > 0) // влево
		{
			fromLeft = false;
		}
		else // вправо
		{
			fromLeft = true;
			delta = -delta;
		}

		// timeDif held the press time from OnMouseDown and now holds the time elapsed since the
		// press.
		timeDif = Time.time - timeDif;

		// Less than a second held and under 5 units moved counts as a tap.
		if (timeDif < 1.0f && distance < 5f)
		{
			Ray ray = swipeCamera.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast (ray, out hit, 500.0f, layerMask))
			{
				Button btn = hit.transform.gameObject.GetComponent <Button> ();
				GameButton gameBtn = hit.transform.gameObject.GetComponent <GameButton> ();

				if (btn != null)
				{
					btn.OnTouchUp ();
				}
				
				if (gameBtn != null)
				{
					gameBtn.OnTouchUp ();
				}
			}

		}

		else if(lastX > minX && lastX < maxX)
		{
			// For a fling, the doubled delta decays by deltaTime·1000 per step. For example, 6 at
			// deltaTime 0.016 moves 6·10·0.016 = 0.96 units once and then drops to 0.
			delta *= 2.0f;

			while (delta > precise)
			{
				if (fromLeft)
				{
					if (tr.position.x < maxX + border)
					{

						tr.position += -Vector3.left * autoSwipeSpeed * Time.deltaTime * delta;
					}
					else
					{
						delta = 0f;
					}
				}
				else
				{
					if (tr.position.x > minX - border)
					{
						tr.position += Vector3.left * autoSwipeSpeed * Time.deltaTime * delta;
					}
					else
					{
						delta = 0f;
					}
				}
				
				delta -= Time.deltaTime * 1000.0f;
				if (delta < 0f) delta = 0f;
				yield return new WaitForSeconds (0.01f);
			}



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

	void OnMouseDown ()
	{
		move = true;
		checkDif = true;
		StopCoroutine ("CheckDifference");
		StopCoroutine ("MoveLeft");
		StopCoroutine ("MoveRight");
		touchVec = swipeCamera.ScreenToWorldPoint (Input.mousePosition);
		differenceX = touchVec.x - tr.position.x;
		StartCoroutine ("CheckDifference");
		timeDif = Time.time;
	}

	void OnMouseUp ()
	{
		move = false;
		checkDif = false;

		if (transform.position.x < minX)
		{
			StartCoroutine ("MoveLeft");
		}
		else if (tr.position.x - maxX > 44f)
		{
			StartCoroutine ("MoveRight");
		}
	}
}
