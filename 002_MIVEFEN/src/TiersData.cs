using UnityEngine;
using System.IO;
using System;

/// <summary>
/// Loads the star counts needed to unlock each tier from a tab-separated table. The counts are in
/// file row order, and a copy in persistent data comes before the bundled resource.
/// </summary>
public class TiersData : MonoBehaviour
{
	public static TiersData instance;

	private bool initialized = false;

	[Header("Stars lock for every tier")]
	public int[] starsLock;


	[Header ("Tier title colors")]
	public Color[] colors;

	private void Start()
	{
		instance = this;
		// Kept across scene loads, and instance always points to the newest copy.
		DontDestroyOnLoad(gameObject);

		LoadData();

	}

	private void LoadData(){

		if (initialized) {
			return;
		}

		string filePath = Application.persistentDataPath + "/TIERS.txt";
		string[] lines;

		if(File.Exists(filePath)){
			string tsv = File.ReadAllText(filePath);
			lines = tsv.Split('\n');
		}else{
			filePath = "text/TIERS";
			TextAsset tsvText = Resources.Load(filePath) as TextAsset;
			lines = tsvText.text.Split('\n');
		}

		// One entry per line after the header. Blank lines, such as the one a trailing newline
		// adds, are dropped before parsing.
		lines = Array.FindAll(lines, l => l.Trim().Length > 0);
		starsLock = new int[lines.Length-1];

		for (int i = 1; i < lines.Length; ++i) {
			string[] line = lines [i].Split ('\t');

			// Only the second column is read; its value is the star count.
			starsLock[i-1] = Convert.ToInt32(line[1]);
		} 

	}

}
