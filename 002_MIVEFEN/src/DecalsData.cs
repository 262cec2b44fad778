using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Globalization;

/************************************************************
 * Script used to hold all info while loading files about the decal skills
 ************************************************************/

public class DecalsData : MonoBehaviour
{
	public static DecalsData instance; // The instance
	private bool initialized = false; // True if data is already loaded

	/// <summary>
	/// These arrays have fixed length 12, so a data file with more than 12 rows after the header
	/// throws IndexOutOfRangeException.
	/// </summary>
	public int[] swrveId = new int[12];
	public float[] extraTime = new float[12];
	public float[] cashModifier = new float[12];
	public int[] currency = new int[12];
	// Init this script
	private void Start () 
	{	
		instance = this;
		DontDestroyOnLoad (gameObject);

		LoadData(); // Load data when script starts
	}
	
	// Load all decal skill data
	private void LoadData ()
	{	
		if (initialized)
			return;

		StringBuilder sb = new StringBuilder();
		sb.Append(Application.persistentDataPath);
		sb.Append("/DECAL_SKILLS.txt");		
		string filePath = sb.ToString();
		
		string[] linesFromFile = new string[0];

		if (File.Exists(filePath)) 
		{
			string filedata = File.ReadAllText(filePath);											
			linesFromFile = filedata.TrimEnd('\r', '\n').Split(new char[1] { '\n' });
		} 
		else // load file from resources
		{
			filePath = "text/DECAL_SKILLS";
			TextAsset file = (TextAsset)Resources.Load(filePath);
			linesFromFile = file.text.TrimEnd('\r', '\n').Split(new char[1] { '\n' });
		}

		// Line 0 is a header, and column 0 of each row is not read. Rows are stored by position,
		// so the file order decides which index each entry lands at.
		for (int i = 1; i < linesFromFile.Length; i++)
		{
			// Trailing line breaks are trimmed before splitting, so no empty last line is read.
			string[] values = linesFromFile[i].Split(new char[1] { '\t' });
			
			swrveId[i-1] = Convert.ToInt32(values[1]);
			extraTime[i-1] = Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
			cashModifier[i-1] = Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
			currency[i-1] = Convert.ToInt32(values[4]);
		}
	}
}
