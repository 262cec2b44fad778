/*
 * Builds a five-character player key from the end of the device identifier and redeems up to three
 * keys entered by other players, granting a prize car or credit on the third. Each character maps
 * to a two-digit code in GetCharNumber, and a key's number is its five codes joined; a key is
 * valid only when that number is a multiple of mainValue. Start loads the used-key state from
 * PrefsManager and any stored key from PlayerPrefs. GeneratePlayerKey only fills fields, and
 * SavePlayerKey persists them. CheckNewKey checks entries against this state.
 */
using UnityEngine;
using System;

public class PromoKeyController : MonoBehaviour
{
	public string playerPublicKey = string.Empty;
	private string shortKey = string.Empty;
	private string shortKeyMod = string.Empty;
	private string individualKey;
	/// <summary>
	/// Count of redeemed keys, from 0 to 3; it also selects the next slot in usedKeysLong.
	/// </summary>
	private int usedKeys;
	/// <summary>
	/// Holds the key characters reversed, so index 0 is the last character and the least
	/// significant two-digit pair of playerCodeLong.
	/// </summary>
	private char[] keyChars = new char[5];
	private long[] usedKeysLong = new long[3];
	private long playerCodeLong;
	/// <summary>
	/// Every valid key number must divide evenly by this value.
	/// </summary>
	private int mainValue = 1031;
	private CarInfo[] carsInfo;
	private void Start()
	{
		if (PlayerPrefs.GetString("playerPublicKey", string.Empty) == string.Empty)
		{
			this.GeneratePlayerKey();
		}
		// Stored key numbers are strings, so each is parsed into the long array used for duplicate
		// checks.
		this.usedKeys = PrefsManager.prefsContainer.usedKeys;
		for (int i = 0; i < this.usedKeysLong.Length; i++)
		{
			string value = PrefsManager.prefsContainer.usedKeysLong[i];
			this.usedKeysLong[i] = Convert.ToInt64(value);
		}
		// A freshly generated key is not yet stored, so this block is skipped and the generated
		// fields stay until SavePlayerKey runs.
		if (PlayerPrefs.GetString("playerPublicKey", string.Empty) != string.Empty)
		{
			this.playerPublicKey = PlayerPrefs.GetString("playerPublicKey", string.Empty);
			this.playerCodeLong = Convert.ToInt64(PlayerPrefs.GetString("playerCodeLong", string.Empty));
		}
		// The array is one shorter than the car list, and CheckNewKey indexes it with freeCarID -
		// 1.
		this.carsInfo = new CarInfo[CarsData.instance.cars.Length - 1];
		for (int j = 0; j < this.carsInfo.Length; j++)
		{
			this.carsInfo[j] = CarInfo.Load(CarsData.instance.cars[j]);
		}
	}
	public void GeneratePlayerKey()
	{
		this.individualKey = SystemInfo.deviceUniqueIdentifier;
		// Runs five times from the last character backwards, prepending each one, so both strings
		// keep the identifier's order. If the identifier ends in "3a0f9", shortKey becomes "3a0f9"
		// and shortKeyMod becomes "0310001509".
		for (int i = this.individualKey.Length - 1; i > this.individualKey.Length - 6; i--)
		{
			char c = this.individualKey[i];
			this.shortKey = c + this.shortKey;
			this.shortKeyMod = this.GetCharNumber(c) + this.shortKeyMod;
		}
		for (int j = 0; j < this.keyChars.Length; j++)
		{
			// Reverses shortKey, so "3a0f9" gives keyChars '9','f','0','a','3'.
			this.keyChars[j] = this.shortKey[this.keyChars.Length - 1 - j];
		}
		this.playerCodeLong = Convert.ToInt64(this.shortKeyMod);
		// Counts upwards like an odometer whose digits are two-digit pairs limited to 0..35, until
		// the number divides by mainValue. A pair at 35 rolls back to '0' and carries into the
		// next character.
		while (this.playerCodeLong % (long)this.mainValue != 0L)
		{
			if (Convert.ToInt32(this.GetCharNumber(this.keyChars[0])) < 35)
			{
				this.playerCodeLong += 1L;
				int value = Convert.ToInt32(this.GetCharNumber(this.keyChars[0])) + 1;
				this.keyChars[0] = this.GetChar(value);
			}
			else if (Convert.ToInt32(this.GetCharNumber(this.keyChars[1])) < 35)
			{
				this.keyChars[0] = '0';
				// Adding 100 and then cutting to a multiple of 100 clears the lowest pair and
				// carries one into the next. For example, 310001535 becomes 310001635 and then
				// 310001600: 'f' becomes 'g' and 'z' becomes '0'.
				this.playerCodeLong += 100L;
				this.playerCodeLong = this.playerCodeLong / 100L * 100L;
				int value2 = Convert.ToInt32(this.GetCharNumber(this.keyChars[1])) + 1;
				this.keyChars[1] = this.GetChar(value2);
			}
			else if (Convert.ToInt32(this.GetCharNumber(this.keyChars[2])) < 35)
			{
				this.keyChars[0] = '0';
				this.keyChars[1] = '0';
				this.playerCodeLong += 10000L;
				this.playerCodeLong = this.playerCodeLong / 10000L * 10000L;
				int value3 = Convert.ToInt32(this.GetCharNumber(this.keyChars[2])) + 1;
				this.keyChars[2] = this.GetChar(value3);
			}
			else if (Convert.ToInt32(this.GetCharNumber(this.keyChars[3])) < 35)
			{
				this.keyChars[0] = '0';
				this.keyChars[1] = '0';
				this.keyChars[2] = '0';
				this.playerCodeLong += 1000000L;
				this.playerCodeLong = this.playerCodeLong / 1000000L * 1000000L;
				int value4 = Convert.ToInt32(this.GetCharNumber(this.keyChars[3])) + 1;
				this.keyChars[3] = this.GetChar(value4);
			}
			else if (Convert.ToInt32(this.GetCharNumber(this.keyChars[4])) < 35)
			{
				this.keyChars[0] = '0';
				this.keyChars[1] = '0';
				this.keyChars[2] = '0';
				this.keyChars[3] = '0';
				this.playerCodeLong += 100000000L;
				this.playerCodeLong = this.playerCodeLong / 100000000L * 100000000L;
				int value5 = Convert.ToInt32(this.GetCharNumber(this.keyChars[4])) + 1;
				this.keyChars[4] = this.GetChar(value5);
			}
		}
		// Reads the reversed array back, so the key appears in identifier order with the adjusted
		// characters.
		this.playerPublicKey = string.Concat(new string[]
		{
			this.keyChars[4].ToString(),
			this.keyChars[3].ToString(),
			this.keyChars[2].ToString(),
			this.keyChars[1].ToString(),
			this.keyChars[0].ToString()
		});
	}
	public void SavePlayerKey()
	{
		PlayerPrefs.SetString("playerPublicKey", this.playerPublicKey);
		// The number is saved as text because Start reads it back with Convert.ToInt64.
		PlayerPrefs.SetString("playerCodeLong", this.playerCodeLong.ToString());
		PromoKeyPopup.instance.Refresh();
	}
	public void CheckNewKey(string checkNewKey)
	{
		string empty = string.Empty;
		string empty2 = string.Empty;
		// The checks run in order: length, all zeros, parsing, already used, own key,
		// divisibility, then the redeem limit. Each failure shows its own popup code.
		if (checkNewKey.Length != 5)
		{
			PromoKeyPopup.instance.showError(4);
		}
		else if (checkNewKey == "00000")
		{
			// "00000" gives the number 0, which divides by mainValue, so it must be rejected here.
			PromoKeyPopup.instance.showError(3);
		}
		else
		{
			// This builds the number as in GeneratePlayerKey. Any character outside 0-9 and a-z
			// yields non-numeric text, so TryParse then fails.
			for (int i = checkNewKey.Length - 1; i > checkNewKey.Length - 6; i--)
			{
				char c = checkNewKey[i];
				empty = c + empty;
				empty2 = this.GetCharNumber(c) + empty2;
			}
			long num;
			if (!long.TryParse(empty2, out num))
			{
				PromoKeyPopup.instance.showError(3);
			}
			else if (num == this.usedKeysLong[0] || num == this.usedKeysLong[1] || num == this.usedKeysLong[2])
			{
				// Letters give the same code in either case, so a used key typed in other case
				// still matches here.
				PromoKeyPopup.instance.showError(1);
			}
			else if (num == this.playerCodeLong)
			{
				PromoKeyPopup.instance.showError(2);
			}
			else if (num % (long)this.mainValue != 0L)
			{
				PromoKeyPopup.instance.showError(3);
			}
			else if (this.usedKeys < 3)
			{
				// Once three keys are redeemed, no branch runs and only the final Refresh happens.
				this.usedKeys++;
				PrefsManager.prefsContainer.usedKeys = this.usedKeys;
				// The count is incremented first, so the first key fills slot 0. Prefs are saved
				// before the in-memory array changes.
				PrefsManager.prefsContainer.usedKeysLong[this.usedKeys - 1] = num.ToString();
				PrefsManager.instance.SavePrefs();
				this.usedKeysLong[this.usedKeys - 1] = num;
				// The third key triggers the prize, and keys one and two only confirm.
				if (this.usedKeys == 3)
				{
					if (FreeCarPane.instance.carOwned)
					{
						// If the car is already owned, the keysPrizeCar flag is cleared before the
						// credit prize is paid below.
						PrefsManager.prefsContainer.keysPrizeCar = false;
						PrefsManager.instance.SavePrefs();
					}
					MenuController2.instance.Back();
					if (!FreeCarPane.instance.carOwned)
					{
						PromoKeyPopup.instance.showError(6);
						SoundManager.instance.PlayFreeCarSound();
						// freeCarID is one-based relative to carsInfo.
						this.carsInfo[GameParameters.instance.freeCarID - 1].available = true;
						this.carsInfo[GameParameters.instance.freeCarID - 1].Save(GameParameters.instance.freeCarID - 1);
						GaragePane.instance.CheckIndicator();
						// highestCarBought is only raised, but highestCarBoughtGlobal is set to
						// this car in every case.
						if (GameParameters.instance.freeCarID - 1 > PrefsManager.prefsContainer.highestCarBought)
						{
							PrefsManager.prefsContainer.highestCarBought = GameParameters.instance.freeCarID - 1;
						}
						PrefsManager.prefsContainer.highestCarBoughtGlobal = GameParameters.instance.freeCarID - 1;
						PrefsManager.instance.SavePrefs();
					}
					else
					{
						// An owner of the car receives the alternative prize as credit instead.
						ShopManager.instance.CreditBalance((decimal)GameParameters.instance.freeCarAlternativePrize);
						PromoKeyPopup.instance.showError(8);
						SoundManager.instance.PlayFreeCarSound();
						if (GaragePane.instance != null)
						{
							GaragePane.instance.CanAffordNextCar();
						}
					}
				}
				else
				{
					MenuController2.instance.Back();
					PromoKeyPopup.instance.showError(5);
					SoundManager.instance.PlayFreeCarSound();
				}
			}
		}
		// Runs on every path, including errors, so the popup always shows current state.
		PromoKeyPopup.instance.Refresh();
	}
	/// <summary>
	/// Digits map to "00"-"09" and letters, in either case, to "10"-"35". The fixed width makes
	/// five characters always give ten digits. Any other character yields the non-numeric default.
	/// </summary>
	public string GetCharNumber(char c)
	{
		string result = "cos";
		if (c.Equals('1'))
		{
			result = "01";
		}
		else if (c.Equals('2'))
		{
			result = "02";
		}
		else if (c.Equals('3'))
		{
			result = "03";
		}
		else if (c.Equals('4'))
		{
			result = "04";
		}
		else if (c.Equals('5'))
		{
			result = "05";
		}
		else if (c.Equals('6'))
		{
			result = "06";
		}
		else if (c.Equals('7'))
		{
			result = "07";
		}
		else if (c.Equals('8'))
		{
			result = "08";
		}
		else if (c.Equals('9'))
		{
			result = "09";
		}
		else if (c.Equals('0'))
		{
			result = "00";
		}
		else if (c.Equals('a') || c.Equals('A'))
		{
			result = "10";
		}
		else if (c.Equals('b') || c.Equals('B'))
		{
			result = "11";
		}
		else if (c.Equals('c') || c.Equals('C'))
		{
			result = "12";
		}
		else if (c.Equals('d') || c.Equals('D'))
		{
			result = "13";
		}
		else if (c.Equals('e') || c.Equals('E'))
		{
			result = "14";
		}
		else if (c.Equals('f') || c.Equals('F'))
		{
			result = "15";
		}
		else if (c.Equals('g') || c.Equals('G'))
		{
			result = "16";
		}
		else if (c.Equals('h') || c.Equals('H'))
		{
			result = "17";
		}
		else if (c.Equals('i') || c.Equals('I'))
		{
			result = "18";
		}
		else if (c.Equals('j') || c.Equals('J'))
		{
			result = "19";
		}
		else if (c.Equals('k') || c.Equals('K'))
		{
			result = "20";
		}
		else if (c.Equals('l') || c.Equals('L'))
		{
			result = "21";
		}
		else if (c.Equals('m') || c.Equals('M'))
		{
			result = "22";
		}
		else if (c.Equals('n') || c.Equals('N'))
		{
			result = "23";
		}
		else if (c.Equals('o') || c.Equals('O'))
		{
			result = "24";
		}
		else if (c.Equals('p') || c.Equals('P'))
		{
			result = "25";
		}
		else if (c.Equals('q') || c.Equals('Q'))
		{
			result = "26";
		}
		else if (c.Equals('r') || c.Equals('R'))
		{
			result = "27";
		}
		else if (c.Equals('s') || c.Equals('S'))
		{
			result = "28";
		}
		else if (c.Equals('t') || c.Equals('T'))
		{
			result = "29";
		}
		else if (c.Equals('u') || c.Equals('U'))
		{
			result = "30";
		}
		else if (c.Equals('v') || c.Equals('V'))
		{
			result = "31";
		}
		else if (c.Equals('w') || c.Equals('W'))
		{
			result = "32";
		}
		else if (c.Equals('x') || c.Equals('X'))
		{
			result = "33";
		}
		else if (c.Equals('y') || c.Equals('Y'))
		{
			result = "34";
		}
		else if (c.Equals('z') || c.Equals('Z'))
		{
			result = "35";
		}
		return result;
	}
	/// <summary>
	/// Inverse of GetCharNumber for 0..35. Letters come back lowercase, and any other value gives
	/// '*'.
	/// </summary>
	public char GetChar(int c)
	{
		char result = '*';
		if (c.Equals(1))
		{
			result = '1';
		}
		else if (c.Equals(2))
		{
			result = '2';
		}
		else if (c.Equals(3))
		{
			result = '3';
		}
		else if (c.Equals(4))
		{
			result = '4';
		}
		else if (c.Equals(5))
		{
			result = '5';
		}
		else if (c.Equals(6))
		{
			result = '6';
		}
		else if (c.Equals(7))
		{
			result = '7';
		}
		else if (c.Equals(8))
		{
			result = '8';
		}
		else if (c.Equals(9))
		{
			result = '9';
		}
		else if (c.Equals(0))
		{
			result = '0';
		}
		else if (c.Equals(10))
		{
			result = 'a';
		}
		else if (c.Equals(11))
		{
			result = 'b';
		}
		else if (c.Equals(12))
		{
			result = 'c';
		}
		else if (c.Equals(13))
		{
			result = 'd';
		}
		else if (c.Equals(14))
		{
			result = 'e';
		}
		else if (c.Equals(15))
		{
			result = 'f';
		}
		else if (c.Equals(16))
		{
			result = 'g';
		}
		else if (c.Equals(17))
		{
			result = 'h';
		}
		else if (c.Equals(18))
		{
			result = 'i';
		}
		else if (c.Equals(19))
		{
			result = 'j';
		}
		else if (c.Equals(20))
		{
			result = 'k';
		}
		else if (c.Equals(21))
		{
			result = 'l';
		}
		else if (c.Equals(22))
		{
			result = 'm';
		}
		else if (c.Equals(23))
		{
			result = 'n';
		}
		else if (c.Equals(24))
		{
			result = 'o';
		}
		else if (c.Equals(25))
		{
			result = 'p';
		}
		else if (c.Equals(26))
		{
			result = 'q';
		}
		else if (c.Equals(27))
		{
			result = 'r';
		}
		else if (c.Equals(28))
		{
			result = 's';
		}
		else if (c.Equals(29))
		{
			result = 't';
		}
		else if (c.Equals(30))
		{
			result = 'u';
		}
		else if (c.Equals(31))
		{
			result = 'v';
		}
		else if (c.Equals(32))
		{
			result = 'w';
		}
		else if (c.Equals(33))
		{
			result = 'x';
		}
		else if (c.Equals(34))
		{
			result = 'y';
		}
		else if (c.Equals(35))
		{
			result = 'z';
		}
		return result;
	}
}
