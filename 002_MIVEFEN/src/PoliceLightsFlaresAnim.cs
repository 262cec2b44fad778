/*
 * Flashes red and blue lights by driving each renderer's _TintColor alpha from a sine of level
 * time, and lets the vignette and camera object groups be toggled on and off. When
 * Device.HasLowFillrate() is true, the vignettes start hidden.
 */
using UnityEngine;

public class PoliceLightsFlaresAnim : MonoBehaviour {
	
	public Renderer policeRed;
	public Renderer policeBlue;

	public GameObject[] vignetteObjects;
	public GameObject[] cameraObjects;

	[Range(0f,1f)]
	public float redAlpha = 0.5f;
	[Range(0f,1f)]
	public float blueAlpha = 0.5f;
	
	string propName = "_TintColor";
	
	// Use this for initialization
	void Start () {
		if (Device.HasLowFillrate())
		{
		    foreach (GameObject go in vignetteObjects) 
				go.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The 2π offset is a full turn, so red follows sin(7t). Blue, offset by π, is its
		// negative, so the two alternate, and one cycle takes 2π/7, about 0.9 s.
		redAlpha = Mathf.Sin(2f*Mathf.PI + 7f*Time.timeSinceLevelLoad);
		blueAlpha = Mathf.Sin(1f*Mathf.PI + 7f*Time.timeSinceLevelLoad);

		policeRed.material.SetColor(propName,new Color(1f,0f,0f,redAlpha));
		
		policeBlue.material.SetColor(propName,new Color(0f,0f,1f,blueAlpha));
	}
	
	void OnEnable()
	{
	}

	public void ToggleVignettes()
	{
		foreach (GameObject go in vignetteObjects) 
			go.SetActive(!go.activeSelf);
	}

	public void TogglePoliceCam()
	{
		foreach (GameObject go in cameraObjects) 
			go.SetActive(!go.activeSelf);
	}
}
