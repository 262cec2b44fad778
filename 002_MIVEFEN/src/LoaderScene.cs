/*
 * Loads Global.sceneToLoad asynchronously while the progress bar and a patterned texture follow
 * the load progress. Meanwhile a wheel spins and the hint text changes every 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class LoaderScene : MonoBehaviour
{
	
	public Transform loadingBar;
	public Renderer ScaleProgressPattern;
	public Transform wheel;
	public TextMesh hint;
	
	private float wheelSpeed = 200;
	private float patternOffset;
	private int hintNum;
	
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("Load");
		StartCoroutine("ShowHint");
	}
	
	IEnumerator ShowHint()
	{
		var newHint = 0;
		while(true)
		{
			// Redraws until the hint differs from the one shown, so the same hint never appears
			// twice in a row. Keys run from hint_0 to one less than the hint count.
			while(newHint == hintNum)
			{
				newHint = Random.Range(0,TextsData.instance.hints.Length);
			}
			hintNum = newHint;
			hint.text = TextsData.GetText("hint_" + newHint);
			yield return new WaitForSeconds(3f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	    wheel.Rotate(new Vector3(0,0, wheelSpeed*Time.deltaTime));
	
	}
	
	IEnumerator Load()
	{
    	Resources.UnloadUnusedAssets();

		var async = Application.LoadLevelAsync(Global.sceneToLoad);

		while (!async.isDone)
		{
			loadingBar.localScale = new Vector3(async.progress,1 ,1);
			
			// Tiling grows with progress, up to 7 repeats, so the pattern is not stretched. The
			// offset scrolls it left by 1 unit per second.
			ScaleProgressPattern.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(async.progress * 7f, 1));
			patternOffset += 1f * Time.deltaTime;
			ScaleProgressPattern.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(patternOffset * -1, 1));
			yield return null;
		}
	}
	
}
