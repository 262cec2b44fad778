/*
 * Holds one car's saved customisation, upgrades and unlock flags, and converts them to and from a
 * dot-separated string in PrefsManager's carsInfo list. Load builds an instance from that string,
 * or from defaults when nothing is stored. It also grants the car's special bonus on the CarData
 * object once all three upgrades reach the car's upgrade count.
 */
using UnityEngine;

public class CarInfo
{
	public string name;
	public int color;
	public int tire;
	public int speed;
	public int nitro;
	public int tankCapacity;
	public int decal;
	public int decalColor;
	public bool[] colors;
	public bool[] tires;
	public bool[] decals;
	public bool[] decalColors;
	public bool available;

	/// <summary>
	/// Load sets this static to the car number it last read.
	/// </summary>
	public static int carNum;

	public void Save()
	{
		string text = GetText();
		// Global.AvailableCarToCar maps the garage's active car index to a carsInfo slot.
		// Save(int) takes the slot directly instead.
		PrefsManager.prefsContainer.carsInfo[Global.AvailableCarToCar(GaragePane.instance.activeCarNr)] = text;
		PrefsManager.instance.SavePrefs();
	}

	public void Save(int carNum)
	{
		PrefsManager.prefsContainer.carsInfo[carNum] = GetText();
		PrefsManager.instance.SavePrefs();
	}

	/// <summary>
	/// The layout is eight scalars: color, tire, decal, decalColor, speed, nitro, tankCapacity and
	/// an available flag. These are followed by one 0/1 flag for each color, tire, decal and decal
	/// color. For example, color 2, decal -1, speed 3 and available gives "2.0.-1.0.3.0.0.1" plus
	/// the flags.
	/// </summary>
	public string GetText()
	{
		string text = color.ToString();
		text = text + "." + tire;
		text = text + "." + decal;
		text = text + "." + decalColor;
		text = text + "." + speed;
		text = text + "." + nitro;
		text = text + "." + tankCapacity;
		text = text + "." + ((!available) ? "0" : "1");
		for (int i = 0; i < colors.Length; i++)
		{
			text = text + "." + ((!colors[i]) ? "0" : "1");
		}
		for (int j = 0; j < tires.Length; j++)
		{
			text = text + "." + ((!tires[j]) ? "0" : "1");
		}
		for (int k = 0; k < decals.Length; k++)
		{
			text = text + "." + ((!decals[k]) ? "0" : "1");
		}
		for (int l = 0; l < decalColors.Length; l++)
		{
			text = text + "." + ((!decalColors[l]) ? "0" : "1");
		}
		return text;
	}

	public static CarInfo Load(CarsData.CarData carData)
	{
		CarInfo carInfo = new CarInfo();
		carNum = carData.carNum;
		carInfo.name = carData.name;
		carInfo.colors = new bool[8];
		carInfo.tires = new bool[13];
		carInfo.decals = new bool[12];
		carInfo.decalColors = new bool[8];
		string text = PrefsManager.prefsContainer.carsInfo[carNum];
		if (text != string.Empty && text != null)
		{
			// The first eight parts are indexed without a length check, so a stored string must
			// have at least eight parts. A part that fails to parse leaves the field at 0.
			string[] parts = text.Split('.');
			int.TryParse(parts[0], out carInfo.color);
			int.TryParse(parts[1], out carInfo.tire);
			int.TryParse(parts[2], out carInfo.decal);
			int.TryParse(parts[3], out carInfo.decalColor);
			int.TryParse(parts[4], out carInfo.speed);
			int.TryParse(parts[5], out carInfo.nitro);
			int.TryParse(parts[6], out carInfo.tankCapacity);
			int result = 0;
			int.TryParse(parts[7], out result);
			carInfo.available = result == 1;
			int colorCount = 8;
			for (int i = 0; i < carInfo.colors.Length; i++)
			{
				// The flag blocks start at offsets 8, 16, 29 and 41. Flags missing from a shorter
				// string default to false.
				if (i < colorCount && 8 + i < parts.Length)
				{
					int.TryParse(parts[8 + i], out result);
					carInfo.colors[i] = result == 1;
				}
				else
				{
					carInfo.colors[i] = false;
				}
			}
			int tireCount = 13;
			for (int j = 0; j < carInfo.tires.Length; j++)
			{
				if (j < tireCount && 8 + colorCount + j < parts.Length)
				{
					int.TryParse(parts[8 + colorCount + j], out result);
					carInfo.tires[j] = result == 1;
				}
				else
				{
					carInfo.tires[j] = false;
				}
			}
			int decalCount = 12;
			for (int k = 0; k < carInfo.decals.Length; k++)
			{
				if (k < decalCount && 8 + colorCount + tireCount + k < parts.Length)
				{
					int.TryParse(parts[8 + colorCount + tireCount + k], out result);
					carInfo.decals[k] = result == 1;
				}
				else
				{
					carInfo.decals[k] = false;
				}
			}
			int decalColorCount = 8;
			for (int l = 0; l < carInfo.decalColors.Length; l++)
			{
				if (l < decalColorCount && 8 + colorCount + tireCount + decalCount + l < parts.Length)
				{
					int.TryParse(parts[8 + colorCount + tireCount + decalCount + l], out result);
					carInfo.decalColors[l] = result == 1;
				}
				else
				{
					carInfo.decalColors[l] = false;
				}
			}
		}
		else
		{
			// When nothing is stored, the one-based startColor becomes a zero-based index and
			// decal is set to -1. The car starts available only if both its price and its premium
			// are 0.
			carInfo.color = CarsData.instance.cars[carNum].startColor - 1;
			carInfo.tire = 0;
			carInfo.decal = -1;
			carInfo.decalColor = 0;
			carInfo.speed = 0;
			carInfo.nitro = 0;
			carInfo.tankCapacity = 0;
			carInfo.available = carData.price == 0 && carData.premium == 0;
			for (int m = 0; m < carInfo.colors.Length; m++)
			{
				carInfo.colors[m] = false;
			}
			for (int n = 0; n < carInfo.tires.Length; n++)
			{
				carInfo.tires[n] = false;
			}
			for (int o = 0; o < carInfo.decals.Length; o++)
			{
				carInfo.decals[o] = false;
			}
			for (int p = 0; p < carInfo.decalColors.Length; p++)
			{
				carInfo.decalColors[p] = false;
			}
		}
		// The bonus is granted only when speed, nitro and tankCapacity all equal upgradeCounts.
		// Setting specialUnlocked first stops a later Load on the same CarData from adding it
		// again. An unmatched specialType still sets the flag but adds nothing.
		if (!carData.specialUnlocked && carData.upgradeCounts == carInfo.speed && carData.upgradeCounts == carInfo.nitro && carData.upgradeCounts == carInfo.tankCapacity)
		{
			carData.specialUnlocked = true;
			switch (carData.specialType)
			{
			case "Reduced_Slow_Down":
				carData.oilBraking += carData.specialValue;
				break;
			case "Cash_Multiplier":
				carData.cashModifier += carData.specialValue;
				break;
			case "Points_Multiplier":
				carData.pointsModifier += carData.specialValue;
				break;
			case "More_Coins":
				carData.moreCoins += carData.specialValue;
				break;
			case "More_Stars":
				carData.moreStars += carData.specialValue;
				break;
			case "Head_Start":
				carData.headStart += carData.specialValue;
				break;
			case "Easy_Near_Miss":
				carData.easyNearMiss += carData.specialValue;
				break;
			case "Easy_Combo":
				carData.easyCombo += carData.specialValue;
				break;
			case "Extra_Life":
				// Convert.ToInt32 rounds specialValue to the nearest integer.
				carData.bonusLife += System.Convert.ToInt32(carData.specialValue);
				break;
			}
		}
		return carInfo;
	}
}
