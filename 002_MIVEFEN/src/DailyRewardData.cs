/*
 * Loads the daily reward table into a singleton that survives scene loads and keeps the player's
 * counts of five reward items in step with PrefsManager. Start first copies the saved counts
 * through UpdateRewards. LoadData then reads DAILY_REWARD.txt from the persistent data folder or,
 * failing that, the bundled text/DAILY_REWARD resource. Each data row becomes one DailyReward with
 * six type/value/chance slots and two spin prices, and CheckBags then relabels some coin and
 * premium slots as bags by comparing their values. The Increase and Decrease methods change one
 * in-memory count, copy it into PrefsManager.prefsContainer and save the prefs at once.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

/************************************************************
 * Script used to hold all info while loading files about daily rewards
 ************************************************************/

public class DailyRewardData : MonoBehaviour
{
	public static DailyRewardData instance; // The instance

	public DailyReward[] daily; // Store loaded daily reward data in this array

	/// <summary>
	/// These counts mirror PrefsManager.prefsContainer: UpdateRewards reads them from it, and each
	/// Increase or Decrease call writes them back.
	/// </summary>
	public int freeUpgradeCount;
	public int coinMagnetCount;
	public int turboCount;
	public int fasterNitroRefillCount;
	public int cashMultiplierCount;
	private bool initialized = false; // True if data is already loaded

	// Init this script
	private void Start () 
	{
		instance = this;
		DontDestroyOnLoad (gameObject);

		UpdateRewards();
		LoadData(); // Load data when script starts
	}

	// Load all daily reward data
	private void LoadData ()
	{	
		if (initialized)
			return;

		StringBuilder sb = new StringBuilder();
		sb.Append(Application.persistentDataPath);
		sb.Append("/DAILY_REWARD.txt");		
		string filePath = sb.ToString();
		
		string[] linesFromFile = new string[0];

		if (File.Exists(filePath)) 
		{
			string filedata = File.ReadAllText(filePath);											
			// This table is not trimmed first; RemoveEmptyEntries instead drops blank pieces
			// anywhere, including the one after a final newline, so they never count as days.
			linesFromFile = filedata.Split(new char[1] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		} 
		else // load file from resources
		{
			filePath = "text/DAILY_REWARD";
			TextAsset file = (TextAsset)Resources.Load(filePath);
			linesFromFile = file.text.Split(new char[1] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		}
		
		// Line 0 is a header. Each remaining line is one day, and empty lines are skipped when
		// splitting.
		daily = new DailyReward[linesFromFile.Length-1];
		
		for (int i=1; i<linesFromFile.Length; i++) // Read all days that are defined in the data files
		{			
			// Column 0 is the day, columns 1 to 18 hold six triples of type, value and chance, and
			// columns 19 and 20 hold the two spin prices, so a row needs at least 21 fields.
			string[] values = linesFromFile[i].Split(new char[1] { '\t' });
			daily[i-1] = new DailyReward();
			daily[i-1].day = Convert.ToInt32(values[0]);

			for (int j = 0; j < 6; j++)
			{
				// Slot j reads columns j*3+1 to j*3+3; for j = 2 that is the type in column 7, the
				// value in 8 and the chance in 9.
				daily[i-1].rewardType[j] = GetRewardType(values[j*3+1]);
				daily[i-1].rewardValue[j] = Convert.ToInt32(values[j*3+2]);
				daily[i-1].rewardChance[j] = Convert.ToInt32(values[j*3+3]);
			}

			daily[i-1].SpinPrice2 = Convert.ToInt32(values[19]);
			daily[i-1].SpinPrice3 = Convert.ToInt32(values[20]);

			// Runs only after all six slots of the day are filled, since it compares values across
			// them.
			CheckBags(i-1);
		}
	}

	/// <summary>
	/// Never returns a bag type; those come only from CheckBags. Unrecognised text, including a
	/// name in different letter case, falls back to coins.
	/// </summary>
	public RewardType GetRewardType (string rewardString)
	{
		switch (rewardString)
		{
			case "Coins" : return RewardType.coins;
			case "Premium" : return RewardType.premium;
			case "Free Upgrade" : return RewardType.freeUpgrade;
			case "Coin Magnet" : return RewardType.coinMagnet;
			case "Turbo" : return RewardType.turbo;
			case "Faster Nitro Refill" : return RewardType.fasterNitroRefill;
			case "Cash Multiplier" : return RewardType.cashMultiplier;
		}
		return RewardType.coins;
	}

	/// <summary>
	/// Within one day, every coins slot after the first is compared with the first coins slot
	/// found, whose index stays fixed in tempCoins. The slot with the larger value becomes
	/// coinsBag, and on a tie the first slot does. Example: coins 100 in slot 1 and coins 500 in
	/// slot 4 make slot 4 a coinsBag while slot 1 stays coins. The premium pass works the same way
	/// with premiumBag, and values are left unchanged.
	/// </summary>
	public void CheckBags (int dailyNum)
	{
		int tempCoins = -1;
		// One coins bag per day is available
		for (int i = 0; i < 6; i ++)
		{
			if (daily[dailyNum].rewardType[i] == RewardType.coins)
			{
				if (tempCoins >= 0)
				{
					if (daily[dailyNum].rewardValue[i] > daily[dailyNum].rewardValue[tempCoins])
					{
						daily[dailyNum].rewardType[i] = RewardType.coinsBag;
					}
					else
					{
						daily[dailyNum].rewardType[tempCoins] = RewardType.coinsBag;
					}
				}
				else
				{
					tempCoins = i;
				}
			}	
		}

		int tempPricemium = -1;
		// One premium bag per day is available
		for (int i = 0; i < 6; i ++)
		{
			if (daily[dailyNum].rewardType[i] == RewardType.premium)
			{
				if (tempPricemium >= 0)
				{
					if (daily[dailyNum].rewardValue[i] > daily[dailyNum].rewardValue[tempPricemium])
					{
						daily[dailyNum].rewardType[i] = RewardType.premiumBag;
					}
					else
					{
						daily[dailyNum].rewardType[tempPricemium] = RewardType.premiumBag;
					}
				}
				else
				{
					tempPricemium = i;
				}
			}	
		}
	}
	
	// Defines type of reward
	public enum RewardType { coins, premium, freeUpgrade, coinMagnet, turbo, fasterNitroRefill, cashMultiplier, coinsBag, premiumBag }
	
	// Defines all parts of the object file
	[Serializable] 
	public class DailyReward
	{
		public int day;
		public RewardType[] rewardType = new RewardType[6];
		public int[] rewardValue = new int[6];
		public int[] rewardChance = new int[6];
		public int SpinPrice2;
		public int SpinPrice3;
	}


	/// <summary>
	/// Start calls this before loading the table, so the Increase and Decrease methods start from
	/// the saved counts.
	/// </summary>
	public void UpdateRewards()
	{
		freeUpgradeCount = PrefsManager.prefsContainer.freeUpgradeCount;
		coinMagnetCount = PrefsManager.prefsContainer.coinMagnetCount;
		turboCount = PrefsManager.prefsContainer.turboCount;
		fasterNitroRefillCount = PrefsManager.prefsContainer.fasterNitroRefillCount;
		cashMultiplierCount = PrefsManager.prefsContainer.cashMultiplierCount;
	}

	public void IncreaseFreeUpgrade ()
	{
		freeUpgradeCount++;
		PrefsManager.prefsContainer.freeUpgradeCount = freeUpgradeCount;
		PrefsManager.instance.SavePrefs();
	}

	/// <summary>
	/// Nothing here stops the count at zero: from 0 it becomes -1, and that value is saved.
	/// </summary>
	public void DecreaseFreeUpgrade ()
	{
		freeUpgradeCount--;
		PrefsManager.prefsContainer.freeUpgradeCount = freeUpgradeCount;
		PrefsManager.instance.SavePrefs();
	}
	
	public void IncreaseCoinMagnet ()
	{
		coinMagnetCount++;
		PrefsManager.prefsContainer.coinMagnetCount = coinMagnetCount;
		PrefsManager.instance.SavePrefs();
	}

	public void DecreaseCoinMagnet ()
	{
		coinMagnetCount--;
		PrefsManager.prefsContainer.coinMagnetCount = coinMagnetCount;
		PrefsManager.instance.SavePrefs();
	}
	
	public void IncreaseTurbo ()
	{
		turboCount++;
		PrefsManager.prefsContainer.turboCount = turboCount;
		PrefsManager.instance.SavePrefs();
	}

	public void DecreaseTurbo ()
	{
		turboCount--;
		PrefsManager.prefsContainer.turboCount = turboCount;
		PrefsManager.instance.SavePrefs();
	}
	
	public void IncreaseFasterNitroRefill ()
	{
		fasterNitroRefillCount++;
		PrefsManager.prefsContainer.fasterNitroRefillCount = fasterNitroRefillCount;
		PrefsManager.instance.SavePrefs();
	}
	
	public void DecreaseFasterNitroRefill ()
	{
		fasterNitroRefillCount--;
		PrefsManager.prefsContainer.fasterNitroRefillCount = fasterNitroRefillCount;
		PrefsManager.instance.SavePrefs();
	}
	
	public void IncreaseCashMultiplier ()
	{
		cashMultiplierCount++;
		PrefsManager.prefsContainer.cashMultiplierCount = cashMultiplierCount;
		PrefsManager.instance.SavePrefs();
	}
	
	public void DecreaseCashMultiplier ()
	{
		cashMultiplierCount--;
		PrefsManager.prefsContainer.cashMultiplierCount = cashMultiplierCount;
		PrefsManager.instance.SavePrefs();
	}
}
