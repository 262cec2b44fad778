/*
 * Each frame, the progress pattern's texture offset moves by -1 per second on X, and the wheel
 * spins 200 degrees per second about Z.
 */
using UnityEngine;

public class LoadingAnim : MonoBehaviour {
	public Transform wheel;
	public Renderer ScaleProgressPattern;
	
	private float patternOffset;
	private float wheelSpeed=200f;

	void Start () {
	}
	
	void Update () {
		patternOffset+=1f*Time.deltaTime;
		ScaleProgressPattern.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(patternOffset*-1, 1));
		wheel.Rotate(new Vector3(0,0,wheelSpeed*Time.deltaTime));
	}

	
}
