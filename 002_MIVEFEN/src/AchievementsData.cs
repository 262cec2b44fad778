using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Loads achievement definitions once per object; every array below is indexed by achievement row,
/// header excluded, so all of them share one length.
/// </summary>
public class AchievementsData : MonoBehaviour
{
	public static AchievementsData instance;
	
	public string[] achievName;
	public string[] description;
	public int[] maxValue;
	public bool[] normalRace;
	public bool[] bossRace;
	public bool[] dailyRace;
	
	public int[] prize; // achievements and rewards in achievements menu
	public int[] googlePlayPrize; // achievements that appears only in Google Play Game

	void Start()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		LoadData();
	}
	
	bool initialized = false;

	void LoadData()
	{
		if (initialized) return;

		// A file saved in the data folder takes priority over the bundled resource of the same
		// table.
		string filePath = Application.persistentDataPath + "/ACHIEVEMENTS.txt";
		string[] lines;
		if (File.Exists(filePath))
		{
			string fileContent = File.ReadAllText(filePath);
			lines = fileContent.TrimEnd('\r', '\n').Split('\n');
		}
		else
		{
			filePath = "text/ACHIEVEMENTS";
			TextAsset t = Resources.Load(filePath) as TextAsset;
			lines = t.text.TrimEnd('\r', '\n').Split('\n');
		}		
		// Line 0 is the header, so arrays get one slot fewer than there are lines. Trailing
		// newlines are trimmed first so no empty last line is counted as a row.
		achievName = new string[lines.Length-1];
		description = new string[lines.Length-1];
		maxValue = new int[lines.Length-1];
		normalRace = new bool[lines.Length-1];
		bossRace = new bool[lines.Length-1];
		dailyRace = new bool[lines.Length-1];
		
		prize = new int[lines.Length-1];
		googlePlayPrize = new int[lines.Length-1];

		for (int i = 1; i < lines.Length; i++)
		{
			// Column 0 is never read; the used fields sit in columns 1 to 8.
			string[] values = lines[i].Split('\t');
			achievName[i-1] = values[1];
			// The table stores line breaks as a literal backslash-n pair, turned back into real
			// newlines here.
			description[i-1] = values[2].Replace("\\n", "\n");
			maxValue[i-1] = Convert.ToInt32(values[3]);
			// Convert.ToBoolean accepts "True" or "False" in any letter case and throws on
			// anything else.
			normalRace[i-1] = Convert.ToBoolean(values[4]);
			bossRace[i-1] = Convert.ToBoolean(values[5]);
			dailyRace[i-1] = Convert.ToBoolean(values[6]);
			
			prize[i-1] = Convert.ToInt32(values[7]);
			googlePlayPrize[i-1] = Convert.ToInt32(values[8]);
		}
	}

	bool StrToBool(string str)
	{
		bool result = false;
		switch (str)
		{
		case "TRUE":
			result = true;
			break;
		case "FALSE":
			result = false;
			break;
		}
		return result;
	}
}
