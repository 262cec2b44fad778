/*
 * Runs a collectible's life: it spins slowly and removes itself, flagging a miss, once the car's
 * collider is more than 14 units past it in x. With the magnet boost, a coin inside magnetRadius
 * chases the car with rising speed, and one close enough is collected through the player's
 * CollectCoin. CoinCollected plays a fuel or coin sound by tag, detaches the particles, and
 * shrinks and lifts the coin until both are destroyed.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour
{
	public Transform tr;
	
	public GameObject particles;

	/// <summary>
	/// Set by CoinCollected; it stops all magnet handling in Update.
	/// </summary>
	public bool collected;

    public bool follow;
	
	public Vector3 playerPosition;
	
	public bool magnetAvailable;

    /// <summary>
    /// Chase speed, which grows every frame while following.
    /// </summary>
    public float startSpeed = 40;
	
	public float distance;
	
	void Start ()
	{
		tr = transform;
		
		StartCoroutine ("RotateCoin");
	}

	void Update ()
	{
		// Magnet handling runs only for magnet-enabled coins while the boost is active and the
		// coin is not yet collected.
		if (!magnetAvailable || !GameController.instance.coinMagnetBoost || collected)
		{
			return;
		}

		distance = Vector3.Distance (tr.position, GameController.instance.playerObj.transform.position);

		// Pickup radius grows with car speed: 2.5 + speed / 190, so at speed 190 it is 3.5 units.
		if (distance < 2.5f + GameController.instance.playerObj.currentSpeed/190 && magnetAvailable)
		{
			// The magnet turns the box off, so the car counts the star here as a collision would.
			GameController.instance.playerObj.CollectCoin (gameObject);
		}

		if (GameController.instance.coinMagnetBoost && Vector3.Distance(tr.position, GameController.instance.playerObj.transform.position) < BoostsData.instance.magnetRadius && !follow)
		{
			follow = true;
			// Stopping the spin also stops the missed-coin check, so a chasing coin can't be
			// counted as missed.
			StopCoroutine ("RotateCoin");
		}

		if (follow)
		{
			// The target keeps the coin's height, so the chase moves only in x and z.
			playerPosition = new Vector3 (GameController.instance.playerObj.transform.position.x, tr.position.y, GameController.instance.playerObj.transform.position.z);
			
			tr.position = Vector3.MoveTowards (tr.position, playerPosition, Time.deltaTime*startSpeed);

			// Keeps the coin from falling behind the car in x.
			if (tr.position.x < GameController.instance.playerObj.transform.position.x)
			{
				tr.position = new Vector3 (GameController.instance.playerObj.transform.position.x, tr.position.y, tr.position.z);
			}

			// The increase happens per frame and is not scaled by frame time; at speed 120 each
			// frame adds 4.
			startSpeed += GameController.instance.playerObj.currentSpeed/30f;
		}
	}

	IEnumerator RotateCoin ()
	{
		while (true)
		{
			tr.Rotate (Vector3.up, 2);

			if (GameController.instance.playerObj != null)
			{
				// offset − 4 > 10 means the collider's back edge is more than 14 units past the
				// coin.
				float offset = GameController.instance.playerObj.carCollider.bounds.min.x - tr.position.x;
				if (offset-4 > 10)
				{
					GameController.instance.coinMissed = true;
					Destroy (gameObject);
				}
			}
			yield return new WaitForSeconds (0.01f);
		}
	}

	public void CoinCollected ()
	{
		follow = false;
		collected = true;
		StopCoroutine ("RotateCoin");
		if (particles != null)
		{
			particles.SetActive(true);
			// Detached particles stay in place while the coin flies off; CollectCoin destroys them
			// at the end.
			particles.transform.parent = null;
		}
		StartCoroutine ("CollectCoin");
		if (gameObject.tag != "Fuel")
		{
			SoundManager.instance.PlayCoinCollectSound ();
		}
		else
		{
			SoundManager.instance.PlayFuelSound ();
		}
	}

	IEnumerator CollectCoin ()
	{
		// Each step spins 14°, rises 0.4 along the coin's own up axis and scales by 0.9; from
		// scale 1 this takes 29 steps to drop below 0.05.
		while (tr.localScale.x > 0.05)
		{
			tr.Rotate (Vector3.up, 14);
			tr.Translate (Vector3.up*0.4f);
			
			tr.localScale = new Vector3 (tr.localScale.x*0.9f, tr.localScale.y*0.9f, tr.localScale.z*0.9f);
			
			yield return new WaitForSeconds (0.01f);
		}
		
		Destroy (particles);
		Destroy (gameObject);
	}
}
