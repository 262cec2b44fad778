/*
 * Builds the store's purchase table when the component starts. It reads a tab-separated text
 * table, preferring STORE.txt in the app's persistent data folder and otherwise the bundled
 * text/STORE resource, and turns each data row into a Purchase. Start publishes the component
 * through the static instance field before loading, and the initialized flag makes the load run at
 * most once per component. Three lookup methods map the shop, label and graphics cells to enums,
 * each falling back to a default for text it does not recognise.
 */
using System;
using System.IO;
using UnityEngine;

public class StoreData : MonoBehaviour
{
	private void Start()
	{
		// Each Start overwrites the shared instance, so with several components, instance refers
		// to the one started last.
		StoreData.instance = this;
		this.LoadData();
	}

	private void LoadData()
	{
		if (!this.initialized)
		{
			this.initialized = true;
			string filePath = Application.persistentDataPath + "/STORE.txt";
			string[] lines;
			if (File.Exists(filePath))
			{
				string fileContent = File.ReadAllText(filePath);
				// Splitting on the line feed alone leaves a carriage return at the end of every
				// row but the last when the text uses CRLF breaks; the swrve_id check below
				// depends on this.
				lines = fileContent.TrimEnd(new char[] { '\r', '\n' }).Split(new char[] { '\n' });
			}
			else
			{
				filePath = "text/STORE";
				TextAsset textAsset = Resources.Load(filePath) as TextAsset;
				lines = textAsset.text.TrimEnd(new char[] { '\r', '\n' }).Split(new char[] { '\n' });
			}
			// The first two lines are skipped as headings, so a table with fewer than two lines
			// makes this length negative and throws; trailing line breaks are trimmed before
			// splitting, so they add no empty last row.
			this.storePurchase = new StoreData.Purchase[lines.Length - 2];
			for (int i = 2; i < lines.Length; i++)
			{
				// Column index 0 is never read, since the counter is advanced before each use. A
				// row needs at least thirteen tab-separated cells, up to swrve_id at index 12, or
				// the indexing throws.
				string[] values = lines[i].Split(new char[] { '\t' });
				int column = 0;
				this.storePurchase[i - 2] = new StoreData.Purchase();
				column++;
				this.storePurchase[i - 2].box_id = Convert.ToInt32(values[column]);
				column++;
				this.storePurchase[i - 2].shop = this.GetShop(values[column]);
				// Skips three columns this parser never reads: hard_cost sits in the seventh column
				// (index 6), after box_id at index 1 and shop at index 2.
				column += 4;
				// An empty hard_cost cell becomes 0, while the header2 and currency_amount cells
				// below mark "no value" with the literal text NULL instead.
				if (values[column] != string.Empty)
				{
					this.storePurchase[i - 2].hard_cost = Convert.ToInt32(values[column]);
				}
				else
				{
					this.storePurchase[i - 2].hard_cost = 0;
				}
				column++;
				this.storePurchase[i - 2].header1 = values[column];
				column++;
				if (values[column] != "NULL")
				{
					this.storePurchase[i - 2].header2 = values[column];
				}
				else
				{
					this.storePurchase[i - 2].header2 = string.Empty;
				}
				column++;
				if (values[column] != "NULL")
				{
					this.storePurchase[i - 2].currency_amount = Convert.ToInt32(values[column]);
				}
				else
				{
					this.storePurchase[i - 2].currency_amount = 0;
				}
				column++;
				this.storePurchase[i - 2].label = this.GetLabel(values[column]);
				column++;
				this.storePurchase[i - 2].graphics_id = this.GetGraphic(values[column]);
				column++;
				// A blank last cell on a CRLF row holds just the carriage return and maps to 0. A
				// number followed by a carriage return still converts, because integer parsing
				// allows trailing whitespace.
				if (values[column] == "\r")
				{
					this.storePurchase[i - 2].swrve_id = 0;
				}
				else
				{
					this.storePurchase[i - 2].swrve_id = Convert.ToInt32(values[column]);
				}
			}
		}
	}

	/// <summary>
	/// Comparison is exact and case-sensitive: only HARD yields HARD, while SOFT, null, empty or
	/// any other text such as hard yields the SOFT default. The loop body always breaks on its
	/// first pass.
	/// </summary>
	public StoreData.ShopType GetShop(string shopStr)
	{
		StoreData.ShopType result = StoreData.ShopType.SOFT;
		while (true) {
			if (string.IsNullOrEmpty(shopStr) || !(shopStr == "HARD"))
			{
				if (string.IsNullOrEmpty(shopStr) || !(shopStr == "SOFT"))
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
	/// Returns the matching LabelType for the four exact names, and the NULL default for null,
	/// empty or unknown text.
	/// </summary>
	public StoreData.LabelType GetLabel(string labelStr)
	{
		StoreData.LabelType result = StoreData.LabelType.NULL;
		while (true) {
			if (string.IsNullOrEmpty(labelStr) || !(labelStr == "MOST_POPULAR"))
			{
				if (string.IsNullOrEmpty(labelStr) || !(labelStr == "BEST_OFFER"))
				{
					if (string.IsNullOrEmpty(labelStr) || !(labelStr == "X2"))
					{
						if (string.IsNullOrEmpty(labelStr) || !(labelStr == "NULL"))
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
	/// Matches the twelve exact enum names; anything else, such as PREMIUM_7 or lowercase text,
	/// returns the MONEY_1 default.
	/// </summary>
	public StoreData.GraphicsType GetGraphic(string graphicStr)
	{
		StoreData.GraphicsType result = StoreData.GraphicsType.MONEY_1;
		while (true) {
			if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_1"))
			{
				if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_2"))
				{
					if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_3"))
					{
						if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_4"))
						{
							if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_5"))
							{
								if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "PREMIUM_6"))
								{
									if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_1"))
									{
										if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_2"))
										{
											if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_3"))
											{
												if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_4"))
												{
													if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_5"))
													{
														if (string.IsNullOrEmpty(graphicStr) || !(graphicStr == "MONEY_6"))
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

	/// <summary>
	/// Set as soon as LoadData begins, so later calls do nothing even if that first load threw
	/// partway.
	/// </summary>
	public bool initialized;

	/// <summary>
	/// Replaced on load with one entry per data row, in table order; for example, a 12-line table
	/// gives 10 purchases.
	/// </summary>
	public StoreData.Purchase[] storePurchase;

	public enum ShopType
	{
		HARD,
		SOFT
	}

	/// <summary>
	/// Serializable lets Unity show and store these entries as part of the component.
	/// </summary>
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
