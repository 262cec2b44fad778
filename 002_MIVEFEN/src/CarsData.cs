/*
 * Builds the table of cars from three tab-separated tables: CARS, CAR_SKILLS and CARS_UPGRADES.
 * Each table is read from the persistent data folder when a file exists there and from the bundled
 * text resource otherwise. Awake sets the static instance and creates the acceleration and braking
 * curves. Start then calls LoadData, which needs those curves; it fills cars in row order, applies
 * skills and upgrades by car index, and lastly copies the available cars into availableCars.
 * Callers can check initialized, which turns true only after all three tables are applied.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class CarsData : MonoBehaviour
{
	public static CarsData instance;
	
	public CarData[] cars;
	
	// Decals
	public Texture[] decals;
	public Color[] decalColors;
	
	// Upgrades Light
	public Color[] colors;
	public Color[] specularColors;
	
	// Tiers
	public List<int> availableList = new List<int>();
	/// <summary>
	/// Holds the same cars as the indexes in availableList, in the same order. Its size comes from
	/// the count of available cars taken while parsing CARS.
	/// </summary>
	public CarData[] availableCars;

	// Wheel Prefabs
	public GameObject[] leftFrontPlayerTires;
	public GameObject[] rightFrontPlayerTires;
	public GameObject[] leftBackPlayerTires;
	public GameObject[] rightBackPlayerTires;
	
	public GameObject[] leftFrontGarageTires;
	public GameObject[] rightFrontGarageTires;
	public GameObject[] leftBackGarageTires;
	public GameObject[] rightBackGarageTires;

	/// <summary>
	/// One car's stats, prices and skill modifiers. The three [NonSerialized] ints are derived in
	/// LoadData from the last gear, the brake controller and turnSpeed. The 1f defaults on the
	/// modifiers remain when CAR_SKILLS names no matching skill.
	/// </summary>
	[Serializable]
	public class CarData
	{	
		[NonSerialized]
		public int maxSpeed;
		[NonSerialized]
		public int braking;
		[NonSerialized]
		public int steering;

		public int carNum;
		public int swrveId;
		public int upgradeCounts;

		public int[] upgradeSpeedPrice;
		public int[] upgradeNitroPrice;
		public int[] upgradeTankPrice;

		public float[] upgradeSpeedAdd;
		public float[] upgradeNitroAdd;
		public float[] upgradeTankAdd;

		public PlayerCarControl.Gear[] gears;
		public PlayerCarControl.BreakController brakeController;
		public float rotTimeLR = 0.15f;
		public float rotTimeF = 0.25f;
		public float rotTimeB = 0.1f;
		public float maxRotLR = 4f;
		public float maxCarRot = 6f;
		public float maxRotFB = 3f;
		public float turnSpeed;
		public int price;
		public int premium;
		// Tiers
		public int[] tier;
		public int levelLock;
		public string name;
		public int startColor;
		public int premiumCar;
		public float nitroTime;
		public float timeTo100;
		public int[] decalPrice;
		public int[] colorPrice = new int[8];
		public int starsLock;

		// Capacity
		public int tankCapacity;

		// Upgrade Hub positions
		public string garageName;
		
		// Token Shop
		public int bonusLife;
		public float cashModifier = 1f;
		public float expModifier = 1f;
		public float pointsModifier = 1f;
		public float oilBraking;
		public float moreCoins;
		public float moreStars;
		public float headStart;
		public float easyNearMiss = 1f;
		public float easyCombo;
		public string specialType;
		public float specialValue;
		public bool specialUnlocked;
	
		public bool available;
	}
	
	/// <summary>
	/// Awake runs before Start, so the curves exist by the time LoadData copies them into gears.
	/// The object must have a parent transform, because the parent is also kept across scene loads.
	/// </summary>
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(transform.parent.gameObject);
		
		// This is an ease-out shape: each key equals 1-(1-t)^2, so t=0.5 gives 0.75. The curve
		// rises fast at first and flattens toward 1.
		curveAcc = new AnimationCurve();
		curveAcc.AddKey(new Keyframe(0, 0));
		curveAcc.AddKey(new Keyframe(1, 1));
		curveAcc.AddKey(0.125f, 0.235f);
		curveAcc.AddKey(0.25f, 0.44f);
		curveAcc.AddKey(0.375f, 0.61f);
		curveAcc.AddKey(0.5f, 0.75f);
		curveAcc.AddKey(0.625f, 0.86f);
		curveAcc.AddKey(0.75f, 0.94f);
		curveAcc.AddKey(0.875f, 0.984f);
			
		// This is an ease-in shape: each key equals t^2, so t=0.5 gives 0.25. Each curve is a
		// single instance assigned to every gear or brake controller, so changing it affects all
		// cars.
		curveBrake = new AnimationCurve();
		curveBrake.AddKey(new Keyframe(0, 0));
		curveBrake.AddKey(new Keyframe(1, 1));
		curveBrake.AddKey(0.125f, 0.016f);
		curveBrake.AddKey(0.25f, 0.06f);
		curveBrake.AddKey(0.375f, 0.14f);
		curveBrake.AddKey(0.5f, 0.25f);
		curveBrake.AddKey(0.625f, 0.39f);
		curveBrake.AddKey(0.75f, 0.56f);
		curveBrake.AddKey(0.875f, 0.765f);
	}
	
	void Start()
	{
		LoadData();
	}
	
	AnimationCurve curveAcc;
	AnimationCurve curveBrake;
	[NonSerialized]
	public bool initialized = false;

	public void LoadData()
	{
		if (initialized) return;
		
		string filePath = Application.persistentDataPath + "/CARS.txt";
		string[] lines;
		
		// Trailing newlines are trimmed first, so a final empty line is not counted as a car. Row
		// 0 is the header, which gives cars one entry per data row; carNum equals the row index
		// minus 1.
		if (File.Exists(filePath))
		{
			string fileContent = File.ReadAllText(filePath);
			lines = fileContent.TrimEnd('\r', '\n').Split('\n');
		}
		else
		{
			filePath = "text/CARS";
			TextAsset t = Resources.Load(filePath) as TextAsset;
			lines = t.text.TrimEnd('\r', '\n').Split('\n');
		}
		cars = new CarData[lines.Length-1];
		int j = 0;
		
		for (int i = 1; i < lines.Length; i++)
		{
			cars[i-1] = new CarData();
			string[] values = lines[i].Split('\t');
			cars[i-1].carNum = i-1;
			cars[i-1].decalPrice = new int[12];
			cars[i-1].available = Convert.ToBoolean(values[0]);
			cars[i-1].swrveId = Convert.ToInt32(values[2]);
			int j2 = 0;
			// Column 3 gives the gear count, and each gear then takes five columns starting at 4,
			// in the order minVel, maxVel, timeToMax, minRPM, maxRPM. For example, gear 2 reads
			// columns 14 to 18. Brake columns start at 34, so six gears fill columns 4 to 33
			// exactly.
			cars[i-1].gears = new PlayerCarControl.Gear[Convert.ToInt32(values[3])];
				for (j2 = 0; j2 < cars[i-1].gears.Length; j2++)
				{
					cars[i-1].gears[j2] = new PlayerCarControl.Gear();
					cars[i-1].gears[j2].curve = curveAcc;
					cars[i-1].gears[j2].minVel = Convert.ToSingle(values[4+j2*5], CultureInfo.InvariantCulture);
					cars[i-1].gears[j2].maxVel = Convert.ToSingle(values[5+j2*5], CultureInfo.InvariantCulture);
					cars[i-1].gears[j2].timeToMax = Convert.ToSingle(values[6+j2*5], CultureInfo.InvariantCulture);
					cars[i-1].gears[j2].minRPM = Convert.ToSingle(values[7+j2*5], CultureInfo.InvariantCulture);
					cars[i-1].gears[j2].maxRPM = Convert.ToSingle(values[8+j2*5], CultureInfo.InvariantCulture);
				}
			cars[i-1].brakeController = new PlayerCarControl.BreakController();
			cars[i-1].brakeController.timeToMax = Convert.ToSingle(values[34], CultureInfo.InvariantCulture);
			cars[i-1].brakeController.minVel = Convert.ToSingle(values[35], CultureInfo.InvariantCulture);
			cars[i-1].brakeController.maxVel = Convert.ToSingle(values[36], CultureInfo.InvariantCulture);
			cars[i-1].brakeController.curve = curveBrake;
			cars[i-1].turnSpeed = Convert.ToSingle(values[37], CultureInfo.InvariantCulture);
			cars[i-1].price = Convert.ToInt32(values[38]);
			cars[i-1].premium = Convert.ToInt32(values[39]);
			
			// Tiers
			string[] tiers = values[40].Split(';');
			// Column 40 lists tiers separated by ';', so "1;3" gives tier {1, 3}.
			cars[i-1].tier = new int[tiers.Length];
			for(int j1 = 0; j1 < tiers.Length; j1++)
			{
				cars[i-1].tier[j1] = Convert.ToInt32(tiers[j1]);
			}
			// levelLock is set to 1 for every car, whatever the row holds.
			cars[i-1].levelLock = 1;
			cars[i-1].name = values[42];
			cars[i-1].rotTimeLR = Convert.ToSingle(values[43], CultureInfo.InvariantCulture);
			cars[i-1].rotTimeF = Convert.ToSingle(values[44], CultureInfo.InvariantCulture);
			cars[i-1].rotTimeB = Convert.ToSingle(values[45], CultureInfo.InvariantCulture);
			cars[i-1].maxRotLR = Convert.ToSingle(values[46], CultureInfo.InvariantCulture);
			cars[i-1].maxCarRot = Convert.ToSingle(values[47], CultureInfo.InvariantCulture);
			cars[i-1].maxRotFB = Convert.ToSingle(values[48], CultureInfo.InvariantCulture);
			cars[i-1].premiumCar = Convert.ToInt32(values[49]);
			cars[i-1].nitroTime = Convert.ToSingle(values[50], CultureInfo.InvariantCulture);
			cars[i-1].timeTo100 = Convert.ToSingle(values[51], CultureInfo.InvariantCulture);
			// Twelve decal prices come from columns 52 to 63, which puts starsLock at column 64.
			for (int j3 = 0; j3 < cars[i-1].decalPrice.Length; j3++)
			{
				cars[i-1].decalPrice[j3] = Convert.ToInt32(values[52+j3]);
			}
			cars[i-1].starsLock = Convert.ToInt32(values[64]);
			// Capacity
			cars[i-1].tankCapacity = Convert.ToInt32(values[65]);
			cars[i-1].garageName = values[66];
			cars[i-1].startColor = Convert.ToInt32(values[67]);
			
			// Saving Available Cars	

			if(cars[i-1].available)
			{
				// j counts available cars and is used later to size availableCars.
				j++;
				availableList.Add(i-1);
			}
		}
		// Skill rows map to cars by position: data row i fills cars[i-1] whatever its first column
		// says. CAR_SKILLS must therefore list cars in the same order as CARS.
		filePath = Application.persistentDataPath + "/CAR_SKILLS.txt";
		if (File.Exists(filePath))
		{
			string fileContent = File.ReadAllText(filePath);
			lines = fileContent.TrimEnd('\r', '\n').Split('\n');
		}
		else
		{
			filePath = "text/CAR_SKILLS";
			TextAsset t = Resources.Load(filePath) as TextAsset;
			lines = t.text.TrimEnd('\r', '\n').Split('\n');
		}
		for (int i = 1; i < lines.Length; i++)
		{
			string[] skillTypes = lines[i].Split('\t');
			// Skill name/value pairs start at column 1 and stop before the last two columns, which
			// hold the special type and value. With 9 columns, j2 takes 1, 3 and 5, so the pairs
			// read are (1,2), (3,4) and (5,6).
			for (int j2 = 1; j2 < skillTypes.Length-3; j2 += 2)
			{
				CheckSkillType(i-1, skillTypes[j2], skillTypes[j2+1]);
			}
			cars[i-1].specialType = skillTypes[skillTypes.Length-2];
			cars[i-1].specialValue = Convert.ToSingle(skillTypes[skillTypes.Length-1], CultureInfo.InvariantCulture);
			cars[i-1].specialUnlocked = false;
		}
		// These summary stats truncate to int, so a last-gear maxVel of 187.9 gives maxSpeed 187.
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].maxSpeed = (int)cars[i].gears[cars[i].gears.Length-1].maxVel;
			cars[i].braking = (int)cars[i].brakeController.maxVel;
			cars[i].steering = (int)cars[i].turnSpeed;
		}
		// Upgrades Data
		filePath = Application.persistentDataPath + "/CARS_UPGRADES.txt";
		if (File.Exists(filePath))
		{
			string fileContent = File.ReadAllText(filePath);
			lines = fileContent.TrimEnd('\r', '\n').Split('\n');
		}
		else
		{
			filePath = "text/CARS_UPGRADES";
			TextAsset t = Resources.Load(filePath) as TextAsset;
			lines = t.text.TrimEnd('\r', '\n').Split('\n');
		}
		// The first pass counts upgrade rows per car. Column 1 is a 1-based car ID, so ID 1 counts
		// toward cars[0].
		int cNum = 0;
		for (int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			cNum = Convert.ToInt32(values[1])-1;
			cars[cNum].upgradeCounts++;
		}
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].upgradeSpeedAdd = new float[cars[i].upgradeCounts];
			cars[i].upgradeSpeedPrice = new int[cars[i].upgradeCounts];
			cars[i].upgradeNitroAdd = new float[cars[i].upgradeCounts];
			cars[i].upgradeNitroPrice = new int[cars[i].upgradeCounts];
			cars[i].upgradeTankAdd = new float[cars[i].upgradeCounts];
			cars[i].upgradeTankPrice = new int[cars[i].upgradeCounts];
		}
		// The second pass reads upgradeCounts consecutive rows for each car, starting at cars[0],
		// so rows must be grouped by car in car order; the ID and order columns are not checked
		// here. For example, IDs 1,1,2 give cars[0] rows 1 and 2 and cars[1] row 3. The outer loop
		// has no increment because the inner loop advances i.
		cNum = 0;
		for (int i = 1; i < lines.Length;)
		{
			for (int j1 = 0; j1 < cars[cNum].upgradeCounts; j1++)
			{
				string[] values = lines[i].Split('\t');
				cars[cNum].upgradeSpeedAdd[j1] = Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
				cars[cNum].upgradeSpeedPrice[j1] = Convert.ToInt32(values[4]);
				cars[cNum].upgradeNitroAdd[j1] = Convert.ToSingle(values[5], CultureInfo.InvariantCulture);
				cars[cNum].upgradeNitroPrice[j1] = Convert.ToInt32(values[6]);
				cars[cNum].upgradeTankAdd[j1] = Convert.ToSingle(values[7], CultureInfo.InvariantCulture);
				cars[cNum].upgradeTankPrice[j1] = Convert.ToInt32(values[8]);
				i++;
			}
			cNum++;
		}
		//ID, Car_ID, Order, Speed_Add, Speed_Price, Nitro_Add, Nitro_Price, Tank_Add, Tank_Price
		availableCars = new CarData[j];
		int j4 = 0;
		for (int i = 0; i < cars.Length; i++)
		{
			if(cars[i].available)
			{
				availableCars[j4] = cars[i];
				j4++;
			}
		}

		// The flag is set last, so initialized is true only once every table has been applied.
		initialized = true;
	}
	
	/// <summary>
	/// Assigns one skill value to its field by exact name, and unknown names are ignored. An
	/// ignored or absent skill leaves the default in place: 1f for the multipliers and
	/// easyNearMiss, 0 elsewhere. Extra_Life parses as an int and the rest as invariant-culture
	/// floats.
	/// </summary>
	public void CheckSkillType(int carNum, string skillName, string skillValue)
	{
		switch (skillName)
		{
		case "Reduced_Slow_Down":
			cars[carNum].oilBraking = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "Cash_Multiplier":
			cars[carNum].cashModifier = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "Points_Multiplier":
			cars[carNum].pointsModifier = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "More_Coins":
			cars[carNum].moreCoins = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "More_Stars":
			cars[carNum].moreStars = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "Head_Start":
			cars[carNum].headStart = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "Easy_Near_Miss":
			cars[carNum].easyNearMiss = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "Easy_Combo":
			cars[carNum].easyCombo = Convert.ToSingle(skillValue, CultureInfo.InvariantCulture);
			break;
		case "Extra_Life":
			cars[carNum].bonusLife = Convert.ToInt32(skillValue);
			break;
		}
	}
	
	/// <summary>
	/// Maps indexes 0 to 24 to the text keys car1_name to car25_name through TextsData, so 9 gives
	/// car10_name. Any other index returns an empty string.
	/// </summary>
	public string GetName(int carNum)
	{
		string carName = string.Empty;
		switch (carNum)
		{
			case 0:
				carName = TextsData.GetText("car1_name");
				break;
			case 1:
				carName = TextsData.GetText("car2_name");
				break;
			case 2:
				carName = TextsData.GetText("car3_name");
				break;
			case 3:
				carName = TextsData.GetText("car4_name");
				break;
			case 4:
				carName = TextsData.GetText("car5_name");
				break;
			case 5:
				carName = TextsData.GetText("car6_name");
				break;
			case 6:
				carName = TextsData.GetText("car7_name");
				break;
			case 7:
				carName = TextsData.GetText("car8_name");
				break;
			case 8:
				carName = TextsData.GetText("car9_name");
				break;
			case 9:
				carName = TextsData.GetText("car10_name");
				break;
			case 10:
				carName = TextsData.GetText("car11_name");
				break;
			case 11:
				carName = TextsData.GetText("car12_name");
				break;
			case 12:
				carName = TextsData.GetText("car13_name");
				break;
			case 13:
				carName = TextsData.GetText("car14_name");
				break;
			case 14:
				carName = TextsData.GetText("car15_name");
				break;
			case 15:
				carName = TextsData.GetText("car16_name");
				break;
			case 16:
				carName = TextsData.GetText("car17_name");
				break;
			case 17:
				carName = TextsData.GetText("car18_name");
				break;
			case 18:
				carName = TextsData.GetText("car19_name");
				break;
			case 19:
				carName = TextsData.GetText("car20_name");
				break;
			case 20:
				carName = TextsData.GetText("car21_name");
				break;
			case 21:
				carName = TextsData.GetText("car22_name");
				break;
			case 22:
				carName = TextsData.GetText("car23_name");
				break;
			case 23:
				carName = TextsData.GetText("car24_name");
				break;
			case 24:
				carName = TextsData.GetText("car25_name");
				break;
		}
		return carName;
	}
}
