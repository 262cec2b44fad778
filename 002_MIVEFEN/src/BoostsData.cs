/*
 * Loads tuning for five boosts from a tab-separated table, reading BOOSTS.txt from the persistent
 * data folder when it exists and the bundled text/BOOSTS resource otherwise. The last started
 * instance is published through the static field. Each boost row fills one Boost record and a few
 * row-specific tuning fields on this component, so readers should wait until Start has run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class BoostsData : MonoBehaviour
{
	public static BoostsData instance;
	
	public Boost coinMagnet = new Boost();
	public Boost turbo = new Boost();
	public Boost fasterNitroRefill = new Boost();
	public Boost cashMultiplier = new Boost();
	public Boost randomBoost = new Boost();

	public float magnetRadius;
	public float turboTimeToMax;
	public float turboMaxSpeed;
	public float nitroRefillAuto;
	public float nitroRefillNearMiss;
	public float cashMultiplierValue;

	void Start()
	{
		instance = this;
		
		LoadData();
	}

	void OnDestroy()
	{
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}

	bool initialized = false;

	void LoadData()
	{
		if (initialized) return;
		// The flag is set before any parsing, so later calls return at once even if the first call
		// failed partway.
		initialized = true;

		string filePath = Application.persistentDataPath + "/BOOSTS.txt";
		string[] lines;

		// A file in the persistent data folder takes precedence over the bundled asset. Lines are
		// split on '\n' only and are not trimmed. Row 0 is the header, and rows 1 to 5 are read by
		// fixed position.
		if (File.Exists(filePath))
		{
			string fileContent = File.ReadAllText(filePath);
			lines = fileContent.Split('\n');
		}
		else
		{
			filePath = "text/BOOSTS";
			TextAsset t = Resources.Load(filePath) as TextAsset;
			lines = t.text.Split('\n');
		}

		// coin magnet
		string[] values = lines[1].Split('\t');
		// In every boost row, column 1 holds boostCurrency and columns 8 and 9 hold the two chance
		// values, while columns 2 to 7 each belong to one boost. Floats parse with the invariant
		// culture, so a '.' decimal point works under any device locale.
		coinMagnet.boostCurrency = Convert.ToInt32(values[1]);
		magnetRadius = Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
		coinMagnet.boostChance = Convert.ToSingle(values[8], CultureInfo.InvariantCulture);
		coinMagnet.boostChanceFirst = Convert.ToSingle(values[9], CultureInfo.InvariantCulture);

		// turbo
		values = lines[2].Split('\t');
		turbo.boostCurrency = Convert.ToInt32(values[1]);
		turboTimeToMax = Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
		turboMaxSpeed = Convert.ToSingle(values[4], CultureInfo.InvariantCulture);
		turbo.boostChance = Convert.ToSingle(values[8], CultureInfo.InvariantCulture);
		turbo.boostChanceFirst = Convert.ToSingle(values[9], CultureInfo.InvariantCulture);

		// faster nitro refill
		values = lines[3].Split('\t');
		fasterNitroRefill.boostCurrency = Convert.ToInt32(values[1]);
		nitroRefillAuto = Convert.ToSingle(values[5], CultureInfo.InvariantCulture);
		nitroRefillNearMiss = Convert.ToSingle(values[6], CultureInfo.InvariantCulture);
		fasterNitroRefill.boostChance = Convert.ToSingle(values[8], CultureInfo.InvariantCulture);
		fasterNitroRefill.boostChanceFirst = Convert.ToSingle(values[9], CultureInfo.InvariantCulture);

		// x2 cash
		values = lines[4].Split('\t');
		cashMultiplier.boostCurrency = Convert.ToInt32(values[1]);
		cashMultiplierValue = Convert.ToSingle(values[7], CultureInfo.InvariantCulture);
		cashMultiplier.boostChance = Convert.ToSingle(values[8], CultureInfo.InvariantCulture);
		cashMultiplier.boostChanceFirst = Convert.ToSingle(values[9], CultureInfo.InvariantCulture);

		// random boost
		values = lines[5].Split('\t');
		// Only the currency column is read for this row, so the random boost's chance fields stay
		// at 0.
		randomBoost.boostCurrency = Convert.ToInt32(values[1]);
	}

	/// <summary>
	/// Plain holder shared by all five boosts. Tuning that differs per boost lives in the separate
	/// float fields instead.
	/// </summary>
	public class Boost
	{
		public int boostCurrency;
		public float boostChance;
		public float boostChanceFirst;
	}
}
