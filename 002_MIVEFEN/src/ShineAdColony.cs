using UnityEngine;
using System.Collections;

/// <summary>
/// A shine that sweeps across its panel over and over once started.
/// </summary>
public class ShineAdColony : MonoBehaviour
{
	public bool started;

	public float startX = -2f;
	public float endX = 2f;
	public float time = 0.6f;
	public float delay = 2f;

	public void StartShining()
	{
		started = true;
		StartCoroutine(Shine());
	}

	IEnumerator Shine()
	{
		while (true) {
			transform.localPosition = new Vector3(startX, transform.localPosition.y, transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash("x", endX, "islocal", true, "time", time, "easetype", "linear"));
			yield return new WaitForSeconds(time + delay);
		}
	}
}
