using UnityEngine;
using System;


	
/// <summary>
/// Interface description for the iCloud key/value API implemented in C# 
/// </summary>
public static class iCloudBinding {
	/// <summary>
	/// Runs before the first use of any member and creates the listener only if none is already
	/// present in the scene.
	/// </summary>
	static iCloudBinding() {
		if( UnityEngine.Object.FindObjectOfType( typeof(iCloudEvents) ) == null ) {
			GameObject go = new GameObject( "iCloudEventListener" );
			go.AddComponent<iCloudEvents>();
			UnityEngine.Object.DontDestroyOnLoad( go );
		}
	}


	public static void Init() {
	}


	public static void SetInt(string key, int value) {
	}


	public static void SetFloat(string key, float value) {
	}


	public static void SetString(string key, string value) {
	}


	public static void DeleteKey(string key) {
	}


	public static void DeleteAll() {
	}


	public static bool HasKey(string key) {
		return PlayerPrefs.HasKey( key );
	}


	public static int GetInt(string key, int defaultValue = 0) {
		return PlayerPrefs.GetInt( key, defaultValue );
	}


	public static float GetFloat(string key, float defaultValue = 0) {
		return PlayerPrefs.GetFloat( key, defaultValue );
	}


	public static string GetString(string key, string defaultValue = "") {
		return PlayerPrefs.GetString( key, defaultValue );
	}


	public static void Save() {
	}

	public static void UseICloudPrompt(){
	}

	public static void UseICloudPrompt(string title, string question, string iCloudBtn, string localBtn){
	}
}
