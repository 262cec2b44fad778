using UnityEngine;
using System;
using System.IO;
using System.Text;

/************************************************************
 * Script used to hold all info while loading files
 ************************************************************/

public class LettersData : MonoBehaviour
{
	public static LettersData instance; // The instance
	
	public string[] words3;
	public string[] words4;
	public string[] words5;
	public string[] words6;
	public string[] words7;
	
	private bool initialized = false;
			

	// Init this script
	private void Start () 
	{
		// Unlike the other loaders, this object is not kept across scene loads; OnDestroy clears
		// the static reference.
		instance = this;
		LoadData(); // Load data when script starts
	}
	
	private void OnDestroy ()
	{
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}

		
	private void LoadData ()
	{
		if (initialized)
		return;
		
		// The flag is set before reading, so a failed load is not retried by a later call.
		initialized = true;
		
		StringBuilder sb = new StringBuilder();
		sb.Append(Application.persistentDataPath);
		sb.Append("/MISSION_WORDS.txt");		
		string filePath = sb.ToString();
		
		string[] linesFromFile = new string[0];

		if (File.Exists(filePath)) 
		{
			string filedata = File.ReadAllText(filePath);											
			linesFromFile = filedata.Split(new char[1] { '\n' });
		} 
		else // load file from resources
		{
			filePath = "text/MISSION_WORDS";
			TextAsset file = (TextAsset)Resources.Load(filePath);
			linesFromFile = file.text.Split(new char[1] { '\n' });
		}
		
		// There is no header row here, unlike the other tables: every non-blank line, starting at 0,
		// must hold a word and its letter count.
		for (int i=0; i<linesFromFile.Length; i++) // Add all words that are defined in the data files
		{
			if (linesFromFile[i].Trim().Length == 0)
				continue;
			string[] values = linesFromFile[i].Split('\t');
			// A trailing '\r' on the count column is accepted, because Convert.ToInt32 allows
			// surrounding whitespace. Counts outside 3 to 7 are dropped by AddWord.
			AddWord(values[0], values[1]);
		}
	}
	
	/// <summary>
	/// Returns a copy one element longer, with newWord last. This makes loading N words quadratic
	/// in copies.
	/// </summary>
	private string[] NewWord (string[] wordsArray, string newWord)
	{
		string[] allWordsSaved = new string[wordsArray.Length];
		for(int i = 0; i < wordsArray.Length; i ++)
			allWordsSaved[i] = wordsArray[i];
		wordsArray = new string[allWordsSaved.Length + 1];
		for(int i = 0; i < allWordsSaved.Length; i ++)
			wordsArray[i] = allWordsSaved[i];   // put old words in the array
		wordsArray[wordsArray.Length - 1] = newWord;   //add new word to the end
		return wordsArray;
	}
	
	private void AddWord (string word, string lettersNum)
	{
		int letters = Convert.ToInt32(lettersNum);
		switch(letters)
		{
		// The Length check assumes the array is not null. A serialized public string[] field on a
		// MonoBehaviour is normally initialised to an empty array.
		case 3: if(words3.Length > 0)
			{
				words3 = NewWord(words3, word);
			}
			else
			{
				words3 = new string[1];
				words3[0] = word;
			}
			break;
			
		case 4: if(words4.Length > 0)
			{
				words4 = NewWord(words4, word);
			}
			else
			{
				words4 = new string[1];
				words4[0] = word;
			}
			break;
			
		case 5: if(words5.Length > 0)
			{
				words5 = NewWord(words5, word);
			}
			else
			{
				words5 = new string[1];
				words5[0] = word;
			}
			break;
			
		case 6: if(words6.Length > 0)
			{
				words6 = NewWord(words6, word);
			}
			else
			{
				words6 = new string[1];
				words6[0] = word;
			}
			break;
			
		case 7: if(words7.Length > 0)
			{
				words7 = NewWord(words7, word);
			}
			else
			{
				words7 = new string[1];
				words7[0] = word;
			}
			break;
		}
	}
}
