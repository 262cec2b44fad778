using System;
using System.IO;
using UnityEngine;

public class StoreData : MonoBehaviour
{
	/// <summary>
	/// Sets the shared instance before loading, so other objects can reach it from their own Start;
	/// it is left unset if loading throws.
	/// </summary>
	private void Start()
	{
		StoreData.instance = this;
		this.LoadData();
	}

	private void LoadData()
	{
		// The initialized flag makes loading run once per instance, even if Start is called again.
		bool flag = this.initialized;
		if (!flag)
		{
			this.initialized = true;
			// A copy saved in persistent data takes priority over the table bundled under
			// Resources.
			string text = Application.persistentDataPath + "/STORE.txt";
			string[] array;
			bool flag2 = File.Exists(text);
			if (flag2)
			{
				string text2 = File.ReadAllText(text);
				array = text2.TrimEnd(new char[] { '\r', '\n' }).Split(new char[] { '\n' });
			}
			else
			{
				text = "text/STORE";
				TextAsset textAsset = Resources.Load(text) as TextAsset;
				array = textAsset.text.TrimEnd(new char[] { '\r', '\n' }).Split(new char[] { '\n' });
			}
			// The first two lines are skipped as headings, so a table with fewer than two lines
			// makes this length negative and throws; trailing line breaks are trimmed before
			// splitting, so they add no empty last row.
			this.storePurchase = new StoreData.Purchase[array.Length - 2];
			for (int i = 2; i < array.Length; i++)
			{
				string[] array2 = array[i].Split(new char[] { '\t' });
				int num = 0;
				this.storePurchase[i - 2] = new StoreData.Purchase();
				num++;
				this.storePurchase[i - 2].box_id = Convert.ToInt32(array2[num]);
				num++;
				this.storePurchase[i - 2].shop = this.GetShop(array2[num]);
				// Skips three columns this parser never reads: hard_cost sits in the sixth column
				// (index 5), after box_id at index 1 and shop at index 2.
				num += 4;
				// An empty cost counts as zero, unlike the "NULL" convention used by later
				// columns.
				bool flag3 = array2[num] != string.Empty;
				if (flag3)
				{
					this.storePurchase[i - 2].hard_cost = Convert.ToInt32(array2[num]);
				}
				else
				{
					this.storePurchase[i - 2].hard_cost = 0;
				}
				num++;
				this.storePurchase[i - 2].header1 = array2[num];
				num++;
				// The literal text "NULL" in the table marks an absent second heading or currency
				// amount; an empty cell here is not treated the same way and would throw in
				// Convert.ToInt32.
				bool flag4 = array2[num] != "NULL";
				if (flag4)
				{
					this.storePurchase[i - 2].header2 = array2[num];
				}
				else
				{
					this.storePurchase[i - 2].header2 = string.Empty;
				}
				num++;
				bool flag5 = array2[num] != "NULL";
				if (flag5)
				{
					this.storePurchase[i - 2].currency_amount = Convert.ToInt32(array2[num]);
				}
				else
				{
					this.storePurchase[i - 2].currency_amount = 0;
				}
				num++;
				this.storePurchase[i - 2].label = this.GetLabel(array2[num]);
				num++;
				this.storePurchase[i - 2].graphics_id = this.GetGraphic(Convert.ToString(array2[num]));
				num++;
				// The last column still carries the '\r' of a CRLF line ending, since only '\n' is
				// split on; a bare "\r" means the column was empty, so the id becomes 0.
				bool flag6 = array2[num] == "\r";
				if (flag6)
				{
					this.storePurchase[i - 2].swrve_id = 0;
				}
				else
				{
					this.storePurchase[i - 2].swrve_id = Convert.ToInt32(array2[num]);
				}
			}
		}
	}

	/// <summary>
	/// Any text other than exactly "HARD" gives SOFT, including null and empty.
	/// </summary>
	public StoreData.ShopType GetShop(string shopStr)
	{
		StoreData.ShopType result = StoreData.ShopType.SOFT;
		while (true) {
			bool flag = string.IsNullOrEmpty(shopStr) || !(shopStr == "HARD");
			if (flag)
			{
				bool flag2 = string.IsNullOrEmpty(shopStr) || !(shopStr == "SOFT");
				if (flag2)
				{
					break;
				}
				result = StoreData.ShopType.SOFT;
			}
			else
			{
				result = StoreData.ShopType.HARD;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Unknown, null or empty text yields LabelType.NULL; matching is exact and case-sensitive.
	/// </summary>
	public StoreData.LabelType GetLabel(string labelStr)
	{
		StoreData.LabelType result = StoreData.LabelType.NULL;
		while (true) {
			bool flag = string.IsNullOrEmpty(labelStr) || !(labelStr == "MOST_POPULAR");
			if (flag)
			{
				bool flag2 = string.IsNullOrEmpty(labelStr) || !(labelStr == "BEST_OFFER");
				if (flag2)
				{
					bool flag3 = string.IsNullOrEmpty(labelStr) || !(labelStr == "X2");
					if (flag3)
					{
						bool flag4 = string.IsNullOrEmpty(labelStr) || !(labelStr == "NULL");
						if (flag4)
						{
							break;
						}
						result = StoreData.LabelType.NULL;
					}
					else
					{
						result = StoreData.LabelType.X2;
					}
				}
				else
				{
					result = StoreData.LabelType.BEST_OFFER;
				}
			}
			else
			{
				result = StoreData.LabelType.MOST_POPULAR;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Unknown, null or empty text falls back to MONEY_1. If this value comes from the last column,
	/// a trailing '\r' would prevent a match.
	/// </summary>
	public StoreData.GraphicsType GetGraphic(string graphicStr)
	{
		StoreData.GraphicsType result = StoreData.GraphicsType.MONEY_1;
		while (true) {
			bool flag = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_1");
			if (flag)
			{
				bool flag2 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_2");
				if (flag2)
				{
					bool flag3 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_3");
					if (flag3)
					{
						bool flag4 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_4");
						if (flag4)
						{
							bool flag5 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_5");
							if (flag5)
							{
								bool flag6 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_6");
								if (flag6)
								{
									bool flag7 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_1");
									if (flag7)
									{
										bool flag8 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_2");
										if (flag8)
										{
											bool flag9 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_3");
											if (flag9)
											{
												bool flag10 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_4");
												if (flag10)
												{
													bool flag11 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_5");
													if (flag11)
													{
														bool flag12 = string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_6");
														if (flag12)
														{
															break;
														}
														result = StoreData.GraphicsType.MONEY_6;
													}
													else
													{
														result = StoreData.GraphicsType.MONEY_5;
													}
												}
												else
												{
													result = StoreData.GraphicsType.MONEY_4;
												}
											}
											else
											{
												result = StoreData.GraphicsType.MONEY_3;
											}
										}
										else
										{
											result = StoreData.GraphicsType.MONEY_2;
										}
									}
									else
									{
										result = StoreData.GraphicsType.MONEY_1;
									}
								}
								else
								{
									result = StoreData.GraphicsType.PREMIUM_6;
								}
							}
							else
							{
								result = StoreData.GraphicsType.PREMIUM_5;
							}
						}
						else
						{
							result = StoreData.GraphicsType.PREMIUM_4;
						}
					}
					else
					{
						result = StoreData.GraphicsType.PREMIUM_3;
					}
				}
				else
				{
					result = StoreData.GraphicsType.PREMIUM_2;
				}
			}
			else
			{
				result = StoreData.GraphicsType.PREMIUM_1;
			}
			break;
		}
		return result;
	}

	public static StoreData instance;

	public bool initialized;

	public StoreData.Purchase[] storePurchase;

	public enum ShopType
	{
		HARD,
		SOFT
	}

	[Serializable]
	public class Purchase
	{
		public int box_id;

		public StoreData.ShopType shop;

		public int hard_cost;

		public string header1;

		public string header2;

		public int currency_amount;

		public StoreData.LabelType label;

		public StoreData.GraphicsType graphics_id;

		public int swrve_id;
	}

	public enum LabelType
	{
		MOST_POPULAR,
		BEST_OFFER,
		X2,
		NULL
	}

	public enum GraphicsType
	{
		PREMIUM_1,
		PREMIUM_2,
		PREMIUM_3,
		PREMIUM_4,
		PREMIUM_5,
		PREMIUM_6,
		MONEY_1,
		MONEY_2,
		MONEY_3,
		MONEY_4,
		MONEY_5,
		MONEY_6
	}
}
