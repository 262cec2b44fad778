/*
 * Keeps the player's level in step with experience points using a threshold table. This persistent
 * singleton waits for Global.loaderDone, then copies the saved experience into Global.playerExp,
 * loads the table and computes the level; AddExp later raises the experience and recomputes. The
 * table is read from a tab-separated file in the persistent data folder, or from a bundled text
 * resource when that file is absent. CheckLevel writes the level, the experience and the per-level
 * price flags back to the preferences and saves them.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class PlayerLevelController : MonoBehaviour
{
	public static PlayerLevelController instance;
	
	public int[] levelLock;
	public int[] unlockedCars;
	public int[] unlockedStages;
	public int[] premiumCoins;
	
	public int lastLvl;
	
	private bool initialized = false;
	
	private int levelDif;
	
	void Start()
	{
		instance = this;
		
		DontDestroyOnLoad(gameObject);
		StartCoroutine("WaitForLoader");
	}
	
	void OnDestroy()
	{
		instance = null;

		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	/// <summary>
	/// Polls once per frame, so LateStart never runs before the loader has finished.
	/// </summary>
	IEnumerator WaitForLoader()
	{
		while(!Global.loaderDone)
		{
			yield return null;
		}
		
		this.Invoke("LateStart", 0.0f);
	}
	
	/// <summary>
	/// LoadData must run before CheckLevel, because CheckLevel reads levelLock.
	/// </summary>
	private void LateStart(){
		Global.playerExp = PrefsManager.prefsContainer.playerExp;
		
		this.LoadData();
		this.CheckLevel();
	}
	
	
	/// <summary>
	/// The level is i+1 for the i where levelLock[i] &lt;= exp &lt; levelLock[i+1]; experience at
	/// or above the last threshold gives level 100. Example: thresholds 0, 100 and 250 with exp 150
	/// give i = 1 and level 2.
	/// </summary>
	public void CheckLevel(){
	
		for(int i=0; i<levelLock.Length-1; i++)
		{
			if(Global.playerExp >= levelLock[i] && Global.playerExp < levelLock[i+1])
			{
				
				Global.playerLevel = i+1;
				
				
				
				
				// When the experience equals the saved value but the level differs, the drop
				// (saved minus computed) is added to playerLevelDif; for example, saved 5 and
				// computed 3 adds 2.
				if(Global.playerExp == PrefsManager.prefsContainer.playerExp && Global.playerLevel != PrefsManager.prefsContainer.playerLevel) {//level Down
					
						PrefsManager.prefsContainer.playerLevelDif += PrefsManager.prefsContainer.playerLevel -  Global.playerLevel;
				}
				PrefsManager.prefsContainer.playerLevel = i + 1;
			}
		}

		if(Global.playerExp >= levelLock[levelLock.Length-1])
		{
			Global.playerLevel = 100;
			PrefsManager.prefsContainer.playerLevel = 100;
		}
			
		// Every price entry up to the current level that is still 0 becomes 1.
		for(int i = 0; i < Global.playerLevel; i++)
		{

			if(PrefsManager.prefsContainer.levelPrice[i] == 0)
			{
				PrefsManager.prefsContainer.levelPrice[i] = 1;
			}
		}
		PrefsManager.prefsContainer.playerExp = Global.playerExp;
		PrefsManager.instance.SavePrefs();
	}
	
	public void SaveCurrentLevel(){
		lastLvl = Global.playerLevel;
	}
	

	public void AddExp(int exp)
	{
		Global.playerExp += exp;
			
		
		// CheckLevel then copies the new experience into the preferences and saves again.
		PrefsManager.instance.SavePrefs();
		
		this.CheckLevel();
	}
	
	/// <summary>
	/// lvl is 1-based, and any nonzero entry counts as unlocked.
	/// </summary>
	public bool checkCarUnlocked(int lvl){
		if(unlockedCars[lvl-1] != 0){
			return true;
		}else{
			return false;
		}
	}
	
	public bool checkStageUnlocked(int lvl){
		if(unlockedStages[lvl-1] != 0){
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Runs once per instance. The first line is a header and is skipped, so each array has one
	/// entry per following line. Column 2 fills levelLock and column 3 fills premiumCoins, and an
	/// empty cell becomes 0. Trailing line breaks are trimmed first, so a final newline adds no
	/// empty row.
	/// </summary>
	public void LoadData()
	{
		if(this.initialized)
			return;
		
		this.initialized = true;
		string dataPath;
		
		string[] lines;
		dataPath = Application.persistentDataPath + "/" + "PLAYER_LEVEL.txt";
		if(File.Exists(dataPath))
		{
			string textdir = File.ReadAllText(dataPath);
			lines = textdir.TrimEnd(new char[] {'\r', '\n'}).Split(new char[] {'\n'});
		}
		else
		{
			dataPath = "text/PLAYER_LEVEL";
			TextAsset text = Resources.Load(dataPath) as TextAsset;
			lines = text.text.TrimEnd(new char[] {'\r', '\n'}).Split(new char[] {'\n'});
		}
		
		levelLock = new int[lines.Length-1];
		unlockedCars = new int[lines.Length-1];
		unlockedStages = new int[lines.Length-1];
		premiumCoins = new int[lines.Length-1];
		
		for(int i=1; i<lines.Length; i++)
		{
			string[] values = lines[i].Split(new char[] {'\t'});
			
			if(values[2] != string.Empty)
			{
				levelLock[i-1] = Convert.ToInt32(values[2]);
			}
			else
			{
				levelLock[i-1] = 0;
			}
			
			
			if(values[3] != string.Empty)
			{
				premiumCoins[i-1] = Convert.ToInt32(values[3]);
			}
			else
			{
				premiumCoins[i-1] = 0;
			}
		}
	}
}
