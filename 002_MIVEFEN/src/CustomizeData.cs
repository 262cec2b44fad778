/*
 * Loads customization rows from the bundled text/customize resource only. Data row i lands at
 * index i-1 of three parallel arrays, filled from columns 0 to 2.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class CustomizeData : MonoBehaviour
{
	public static CustomizeData instance;


	
	/// <summary>
	/// Each array has a fixed 30 slots, so the table can hold at most 30 data rows.
	/// </summary>
	public int[] priceType = new int[30];
	public int[] price = new int[30];
	public int[] bonusType = new int[30];

	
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

		
		string filePath = "text/customize";
		
		TextAsset t = Resources.Load(filePath) as TextAsset;
		string[] lines = t.text.TrimEnd('\r', '\n').Split('\n');
		
		for (int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			priceType[i-1] = Convert.ToInt32(values[0]);
			price[i-1] = Convert.ToInt32(values[1]);
			bonusType[i-1] = Convert.ToInt32(values[2]);
		}
		initialized = true;
	}


}
